/*
 * Converts FapiCommandParameters to and from XML. Serialize writes a FapiValue element tagged with
 * the command's type name, with one Parameter child per parameter holding its type name, value and
 * bit size. Deserialize reads back only the Value and BitSize of each Parameter, so the Type
 * attributes written here are not used when rebuilding and the result is always the
 * FapiCommandParameters type itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class FapiCommandParametersXmlSerializer : IFapiCommandParametersXmlSerializer
    {
        public XElement Serialize(FapiCommandParameters command)
        {
            var result =
                new XElement("FapiValue", new XAttribute("Type", XmlTypeNameProvider.GetTypeName(command)));

            // A null or empty parameter list yields just the FapiValue element with its Type
            // attribute and no children.
            if (command.Parameters == null || command.Parameters.Count == 0)
                return result;

            foreach (var actionParameter in command.Parameters)
            {
                var parameterElement = new XElement("Parameter",
                    new XAttribute("Type", XmlTypeNameProvider.GetTypeName(actionParameter)),
                    new XAttribute("Value", actionParameter.Value),
                    new XAttribute("BitSize", actionParameter.BitSize));

                result.Add(parameterElement);
            }

            return result;
        }

        public FapiCommandParameters Deserialize(XContainer element)
        {
            // Only direct Parameter children are read, in document order.
            var list = element.Elements("Parameter").Select(ParseAttributeToFapiCommandDataDescription).ToList();

            // The parameters object is created through Activator with the parsed list as its
            // single constructor argument.
            return
                (FapiCommandParameters)
                    Activator.CreateInstance(typeof (FapiCommandParameters), list.Count == 0
                        ? new List<FapiCommandDataDescription>()
                        : list);
        }

        private static FapiCommandDataDescription ParseAttributeToFapiCommandDataDescription(XElement element)
        {
            var value = element.Attribute("Value");
            var bitSize = element.Attribute("BitSize");
            // A missing Value or BitSize attribute throws NullReferenceException here, and text
            // that is not a number in the uint range, such as "-1", makes Convert.ToUInt32 throw.
            return new FapiCommandDataDescription(Convert.ToUInt32(value.Value), Convert.ToUInt32(bitSize.Value));
        }
    }
}
