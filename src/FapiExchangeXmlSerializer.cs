/*
 * Converts a FapiExchange to and from XML text. The layout is a FapiExchange root holding one
 * ProgramSlots element, with one ProgramSlot per dictionary entry. Each slot's Name attribute is
 * the entry key and its content is that entry's data set XML. Data sets are handled by the
 * injected serializer, which the public constructor builds from the chain of id, value and data
 * serializers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public class FapiExchangeXmlSerializer
    {
        private readonly IFapiDataSetXmlSerializer _fapiDataSetXmlSerializer;

        public FapiExchangeXmlSerializer()
            : this(new FapiDataSetXmlSerializer(new FapiDataXmlSerializer(
                new FapiIdXmlSerializer(),
                new FapiValueXmlSerializer(new FapiCommandParametersXmlSerializer(),
                    new FapiVectorValueXmlSerializer(),
                    new FapiScalarValueXmlSerializer()))))
        {
        }

        internal FapiExchangeXmlSerializer(IFapiDataSetXmlSerializer fapiDataSetXmlSerializer)
        {
            _fapiDataSetXmlSerializer = fapiDataSetXmlSerializer;
        }

        public string Serialize(FapiExchange exchange)
        {
            var programSlots =
                exchange.Data.Select(w => new XElement("ProgramSlot",
                    new XAttribute("Name", w.Key),
                    _fapiDataSetXmlSerializer.Serialize(w.Value)));
            var programSlotsElement = new XElement("ProgramSlots", programSlots);

            var fapiExchangeXml = new XDocument(
                new XElement("FapiExchange", programSlotsElement));
            var stringBuilder = new StringBuilder();
            // XDocument.Save writes a declaration, which names UTF-16 because that is the
            // StringWriter's encoding.
            fapiExchangeXml.Save(new StringWriter(stringBuilder));
            return stringBuilder.ToString();
        }

        public FapiExchange Deserialize(string s)
        {
            var dataSetDictionary = new Dictionary<ProgramSlot, FapiDataSet>();
            var xmlDoc = XDocument.Parse(s);
            var programSlotsElement = xmlDoc.Root.Elements("ProgramSlots");
            // Descendants finds ProgramSlot elements at any depth below ProgramSlots. Each one
            // needs a Name that parses as a ProgramSlot and a FapiDataSet child.
            foreach (var programSlotElement in programSlotsElement.Descendants("ProgramSlot"))
            {
                var programSlot = XmlAttributeParser.ParseAttributeToEnum<ProgramSlot>(programSlotElement, "Name");
                var dataSetElement = programSlotElement.Element("FapiDataSet");
                // Dictionary.Add throws ArgumentException if two slots have the same name.
                dataSetDictionary.Add(programSlot, _fapiDataSetXmlSerializer.Deserialize(dataSetElement));
            }
            return new FapiExchange(dataSetDictionary);
        }
    }
}
