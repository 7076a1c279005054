/*
 * Contract for turning a FapiId into one XElement and reading it back.
 */
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal interface IFapiIdXmlSerializer
    {
        XElement Serialize(FapiId id);

        FapiId Deserialize(XElement element);
    }
}
