/*
 * Contract for turning a FapiScalarValue into one XElement and reading it back.
 */
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal interface IFapiScalarValueXmlSerializer
    {
        XElement Serialize(FapiScalarValue value);

        FapiScalarValue Deserialize(XElement element);
    }
}
