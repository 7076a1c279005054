/*
 * Converts FapiCommandParameters to XML and back; Deserialize accepts any XContainer, not only an
 * XElement.
 */
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal interface IFapiCommandParametersXmlSerializer
    {
        XElement Serialize(FapiCommandParameters command);

        FapiCommandParameters Deserialize(XContainer element);
    }
}
