/*
 * Converts a FapiScalarValue to and from a FapiValue element with Type, Value and BitCount
 * attributes; Type is written for the dispatching value serializer and is not read back here.
 */
using System;
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class FapiScalarValueXmlSerializer : IFapiScalarValueXmlSerializer
    {
        public XElement Serialize(FapiScalarValue value)
        {
            return new XElement("FapiValue",
                new XAttribute("Type", XmlTypeNameProvider.GetTypeName(value)),
                new XAttribute("Value", value.Value),
                new XAttribute("BitCount", value.BitCount));
        }

        public FapiScalarValue Deserialize(XElement element)
        {
            var bitCount = element.ParseAttributeToUInt("BitCount");
            var value = element.ParseAttributeToUInt("Value");
            // Reflection picks the constructor taking (value, bitCount) in that order; a missing
            // or non-numeric attribute has already thrown above.
            return (FapiScalarValue) Activator.CreateInstance(typeof (FapiScalarValue), value, bitCount);
        }
    }
}
