/*
 * Contract for turning a FapiData into one XElement and reading it back from one.
 */
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal interface IFapiDataXmlSerializer
    {
        XElement Serialize(FapiData data);

        FapiData Deserialize(XElement dataElement);
    }
}
