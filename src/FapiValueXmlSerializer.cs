/*
 * Routes FapiValue subtypes to the injected scalar, vector or command-parameter serializer, held
 * for the instance's life. Serialize picks a serializer from the runtime type. Deserialize picks
 * one from the simple name of the type stored in the element's Type attribute, which the scalar
 * and vector serializers write through XmlTypeNameProvider.
 */
using System;
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class FapiValueXmlSerializer : IFapiValueXmlSerializer
    {
        private readonly IFapiCommandParametersXmlSerializer _fapiCommandParametersXmlSerializer;
        private readonly IFapiVectorValueXmlSerializer _fapiVectorValueXmlSerializer;
        private readonly IFapiScalarValueXmlSerializer _fapiScalarValueXmlSerializer;

        public FapiValueXmlSerializer(IFapiCommandParametersXmlSerializer fapiCommandParametersXmlSerializer, IFapiVectorValueXmlSerializer fapiVectorValueXmlSerializer, IFapiScalarValueXmlSerializer fapiScalarValueXmlSerializer)
        {
            _fapiCommandParametersXmlSerializer = fapiCommandParametersXmlSerializer;
            _fapiVectorValueXmlSerializer = fapiVectorValueXmlSerializer;
            _fapiScalarValueXmlSerializer = fapiScalarValueXmlSerializer;
        }

        public XElement Serialize(FapiValue value)
        {
            // The checks run scalar, then vector, then command parameters, so a subclass goes to
            // the first of these it derives from.
            var scalar = value as FapiScalarValue;
            if(scalar != null)
                return _fapiScalarValueXmlSerializer.Serialize(scalar);

            var vector = value as FapiVectorValue;
            if (vector != null)
                return _fapiVectorValueXmlSerializer.Serialize(vector);

            var parameters = value as FapiCommandParameters;
            if(parameters != null)
                return _fapiCommandParametersXmlSerializer.Serialize(parameters);

            // Any other subtype ends here; a null value also reaches this line, and GetType then
            // throws NullReferenceException.
            throw new Exception("Unknown value-type " + value.GetType().FullName);
        }

        public FapiValue Deserialize(XElement element)
        {
            var type = element.ParseAttributeToType();
            // The match uses type.Name only, so once the stored name resolves, its namespace and
            // assembly play no further part.
            switch (type.Name)
            {
                case nameof(FapiScalarValue):
                    return _fapiScalarValueXmlSerializer.Deserialize(element);
                case nameof(FapiVectorValue):
                    return _fapiVectorValueXmlSerializer.Deserialize(element);
                case nameof(FapiCommandParameters):
                    return _fapiCommandParametersXmlSerializer.Deserialize(element);
                default:
                    throw new Exception("Unknown value-type " + type.FullName);
            }
        }
    }
}
