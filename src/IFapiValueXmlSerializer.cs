/*
 * Contract for turning any FapiValue into one XElement and reading it back.
 */
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal interface IFapiValueXmlSerializer
    {
        XElement Serialize(FapiValue value);

        FapiValue Deserialize(XElement element);
    }
}
