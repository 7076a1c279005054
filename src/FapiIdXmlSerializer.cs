/*
 * Converts FAPI identities to a "FapiId" XML element and back. A vector-element id is written with
 * the same element name, plus a VectorIndex attribute. Reading chooses the id kind from the Type
 * attribute, and each kind's attributes are read as required.
 */
using System;
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class FapiIdXmlSerializer : IFapiIdXmlSerializer
    {
        public XElement Serialize(FapiId id)
        {
            var vectorElementId = id as VectorElementFapiId;
            // The vector-element test comes first because VectorElementFapiId passes as a FapiId
            // here. Tested the other way round, its index would be dropped.
            return vectorElementId != null ? SerializeVectorElementId(vectorElementId) : SerializeFapiId(id);
        }

        public FapiId Deserialize(XElement element)
        {
            var type = XmlAttributeParser.ParseAttributeToType(element, true);
            // The switch matches the type's simple name only, so its namespace plays no part. Any
            // other name throws.
            switch (type.Name)
            {
                case "FapiId":
                    return DeserializeFapiId(element);
                case "VectorElementFapiId":
                    return DeserializeVectorElementId(element);
                default:
                    throw new Exception("Unknown id-type " + type.FullName);
            }
        }

        private static XElement SerializeFapiId(FapiId id)
        {
            return new XElement(
                "FapiId",
                new XAttribute("Type", XmlTypeNameProvider.GetTypeName(id)),
                new XAttribute("Service", id.Service),
                new XAttribute("Identifier", id.Identifier),
                new XAttribute("FapiRequestMode", id.Mode));
        }

        private static XElement SerializeVectorElementId(VectorElementFapiId id)
        {
            // Same attributes as SerializeFapiId, plus the element's index within the vector.
            return new XElement(
                "FapiId",
                new XAttribute("Type", XmlTypeNameProvider.GetTypeName(id)),
                new XAttribute("Service", id.Service),
                new XAttribute("Identifier", id.Identifier),
                new XAttribute("FapiRequestMode", id.Mode),
                new XAttribute("VectorIndex", id.Index));
        }

        private static FapiId DeserializeFapiId(XElement fapiIdElement)
        {
            var service = XmlAttributeParser.ParseAttributeToUInt(fapiIdElement, "Service", true);
            var identifier = XmlAttributeParser.ParseAttributeToUInt(fapiIdElement, "Identifier", true);
            var requestMode = XmlAttributeParser.ParseAttributeToEnum<FapiRequestMode>(fapiIdElement, "FapiRequestMode", true);
            return new FapiId(service, identifier, requestMode);
        }

        private static VectorElementFapiId DeserializeVectorElementId(XElement vectorElementFapiIdElement)
        {
            var service = XmlAttributeParser.ParseAttributeToUInt(vectorElementFapiIdElement, "Service", true);
            var identifier = XmlAttributeParser.ParseAttributeToUInt(vectorElementFapiIdElement, "Identifier", true);
            var requestMode = XmlAttributeParser.ParseAttributeToEnum<FapiRequestMode>(vectorElementFapiIdElement, "FapiRequestMode", true);
            var vectorIndex = XmlAttributeParser.ParseAttributeToUInt(vectorElementFapiIdElement, "VectorIndex", true);
            return new VectorElementFapiId(service, identifier, requestMode, vectorIndex);
        }
    }
}
