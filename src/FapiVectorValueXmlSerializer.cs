/*
 * Converts a FapiVectorValue to and from a FapiValue element, storing the elements as one
 * comma-separated Values attribute, e.g. 3,0,7.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class FapiVectorValueXmlSerializer : IFapiVectorValueXmlSerializer
    {
        public XElement Serialize(FapiVectorValue value)
        {
            return new XElement("FapiValue",
                new XAttribute("Type", XmlTypeNameProvider.GetTypeName(value)),
                new XAttribute("Values", SerializeArray(value.Values)),
                new XAttribute("BitCount", value.BitCount));
        }

        public FapiVectorValue Deserialize(XElement element)
        {
            var bitCount = element.ParseAttributeToUInt("BitCount");
            var values = element.ParseAttributeToArray("Values");
            // Splitting "" gives one blank entry, so an empty vector round-trips to an empty list;
            // any blank entry, as in 1,,2, empties the whole list.
            var v = values.Any(System.String.IsNullOrWhiteSpace) ? new uint[] {} : values.Select(uint.Parse);
            // Select is lazy, so uint.Parse runs during ToList, and non-numeric text throws there.
            return (FapiVectorValue)Activator.CreateInstance(typeof(FapiVectorValue), v.ToList(), bitCount);
        }

        private static string SerializeArray(System.Collections.Generic.IEnumerable<uint> values, char separator = ',')
        {
            return System.String.Join(separator.ToString(), values);
        }
    }
}
