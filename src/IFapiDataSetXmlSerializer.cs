/*
 * Contract for turning a FapiDataSet into one XElement and reading it back from one.
 */
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal interface IFapiDataSetXmlSerializer
    {
        XElement Serialize(FapiDataSet dataSet);

        FapiDataSet Deserialize(XElement dataSetElement);
    }
}
