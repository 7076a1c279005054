/*
 * Turns FapiData objects into a "FapiData" XML element and back. The id and the value are
 * delegated to the two injected serializers, and their elements are looked up by name when
 * reading. Request data also carries its raw request and answer bytes as two extra child elements.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class FapiDataXmlSerializer : IFapiDataXmlSerializer
    {
        private readonly IFapiIdXmlSerializer _fapiIdXmlSerializer;
        private readonly IFapiValueXmlSerializer _fapiValueXmlSerializer;

        public FapiDataXmlSerializer(IFapiIdXmlSerializer fapiIdXmlSerializer, IFapiValueXmlSerializer fapiValueXmlSerializer)
        {
            _fapiIdXmlSerializer = fapiIdXmlSerializer;
            _fapiValueXmlSerializer = fapiValueXmlSerializer;
        }

        public XElement Serialize(FapiData data)
        {
            var type = new XAttribute("Type", XmlTypeNameProvider.GetTypeName(data));
            // GetValueOrDefault writes the default when no error code is set, so the attribute is
            // always present.
            var errorCode = new XAttribute("ErrorCode", data.ErrorCode.GetValueOrDefault());
            var fapiIdElement = _fapiIdXmlSerializer.Serialize(data.Identity);
            var fapiValue = _fapiValueXmlSerializer.Serialize(data.Value);
            var fapiRequestData = data as FapiRequestData;
            // The "as" test also catches types derived from FapiRequestData, so they get the
            // buffer elements too.
            if (fapiRequestData != null) return SerializeFapiRequestData(fapiRequestData, type, errorCode, fapiIdElement, fapiValue);
            return new XElement("FapiData", type, errorCode, fapiIdElement, fapiValue);
        }

        public FapiData Deserialize(XElement dataElement)
        {
            var type = XmlAttributeParser.ParseAttributeToType(dataElement, true);
            var errorCode = XmlAttributeParser.ParseAttributeToInt(dataElement, "ErrorCode", true);

            var fapiId = DeserializeId(dataElement);
            var fapiValue = DeserializeValue(dataElement);

            // Only the exact type FapiRequestData reads buffers. Any other type, including one
            // derived from it, is built by Activator, which needs a constructor taking the id and
            // the value.
            if (type == typeof (FapiRequestData))
            {
                var fapiRequestData = DeserializeFapiRequestData(dataElement, fapiId, fapiValue);
                // The error code is set after construction because neither constructor path takes
                // it.
                fapiRequestData.ErrorCode = errorCode;
                return fapiRequestData;
            }

            var fapiData = (FapiData) Activator.CreateInstance(type, fapiId, fapiValue);
            fapiData.ErrorCode = errorCode;
            return fapiData;
        }

        private static XElement SerializeFapiRequestData(FapiRequestData fapiRequestData, XAttribute type, XAttribute errorCode, XElement fapiIdElement, XElement fapiValue)
        {
            // The bytes are written as comma-separated decimal numbers: bytes 1 and 200 become
            // "1,200".
            var requestBuffer = new XElement("RequestBuffer", new XAttribute("Value", string.Join(",", fapiRequestData.RequestStream)));
            var answerBuffer = new XElement("AnswerBuffer", new XAttribute("Value", string.Join(",", fapiRequestData.AnswerStream)));
            return new XElement("FapiData", type, errorCode, fapiIdElement, fapiValue, requestBuffer, answerBuffer);
        }

        private FapiId DeserializeId(XElement element)
        {
            var idElement = element.Element("FapiId");
            return _fapiIdXmlSerializer.Deserialize(idElement);
        }

        private FapiValue DeserializeValue(XElement element)
        {
            var dataElement = element.Element("FapiValue");
            return _fapiValueXmlSerializer.Deserialize(dataElement);
        }

        private FapiRequestData DeserializeFapiRequestData(XContainer element, FapiId fapiId, FapiValue fapiValue)
        {
            var requestBufferElement = element.Element("RequestBuffer");
            var requestValues = XmlAttributeParser.ParseAttributeToArray(requestBufferElement, "Value", ',', false);
            // byte.Parse accepts only 0–255 per token, so a token such as "256" throws here.
            var requestBuffer = requestValues.Select(n => byte.Parse(n)).ToArray();

            var answerBufferElement = element.Element("AnswerBuffer");
            var answerValues = XmlAttributeParser.ParseAttributeToArray(answerBufferElement, "Value", ',', false);
            var answerBuffer = answerValues.Select(n => byte.Parse(n)).ToArray();

            return new FapiRequestData(fapiId, fapiValue, requestBuffer, answerBuffer);
        }
    }
}
