/*
 * Contract for turning a FapiVectorValue into one XElement and reading it back.
 */
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal interface IFapiVectorValueXmlSerializer
    {
        XElement Serialize(FapiVectorValue value);

        FapiVectorValue Deserialize(XElement element);
    }
}
