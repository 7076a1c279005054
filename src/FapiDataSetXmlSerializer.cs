/*
 * Converts a FapiDataSet to and from a FapiDataSet element that carries the work mode and program
 * number as attributes and the data items inside a FapiDatas child. Each item is passed to the
 * injected IFapiDataXmlSerializer, so that serializer alone decides how a FapiData element looks.
 */
using System.Linq;
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class FapiDataSetXmlSerializer : IFapiDataSetXmlSerializer
    {
        private readonly IFapiDataXmlSerializer _fapiDataXmlSerializer;

        public FapiDataSetXmlSerializer(IFapiDataXmlSerializer fapiDataXmlSerializer)
        {
            _fapiDataXmlSerializer = fapiDataXmlSerializer;
        }

        public XElement Serialize(FapiDataSet dataSet)
        {
            // Items are written in list order, and Deserialize reads the FapiData children back in
            // document order, so a round trip keeps their order.
            return new XElement("FapiDataSet",
                new XAttribute("Workmode", dataSet.WorkingMode),
                new XAttribute("ProgramNumber", dataSet.ProgramNumber),
                new XElement("FapiDatas", dataSet.Data.Select(_fapiDataXmlSerializer.Serialize)));
        }

        public FapiDataSet Deserialize(XElement dataSetElement)
        {
            var workMode = XmlAttributeParser.ParseAttributeToEnum<Workmode>(dataSetElement, "Workmode", true);
            var programNumber = XmlAttributeParser.ParseAttributeToUInt(dataSetElement, "ProgramNumber", true);

            // If the FapiDatas child is absent, Element returns null and the Elements call below
            // throws NullReferenceException.
            var dataElement = dataSetElement.Element("FapiDatas");
            var fapiDataList =
                dataElement.Elements("FapiData").Select(_fapiDataXmlSerializer.Deserialize).ToList();

            return new FapiDataSet(fapiDataList, workMode, programNumber);
        }
    }
}
