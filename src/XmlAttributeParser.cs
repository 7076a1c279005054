/*
 * Extension methods that read one XML attribute and convert it. Each follows the same rule: a
 * present attribute is converted, and conversion errors propagate to the caller. A missing
 * attribute throws unless throwException is false; in that case the type's default is returned,
 * which is 0, null or an empty array.
 */
using System;
using System.Xml.Linq;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal static class XmlAttributeParser
    {
        public static T ParseAttributeToEnum<T>(this XElement element, string name, bool throwException = true)
        {
            var attribute = element.Attribute(name);
            if (attribute != null)
            {
                // Enum.Parse is case-sensitive and accepts either a member name or a numeric
                // string.
                return (T)Enum.Parse(typeof(T), attribute.Value);
            }

            if (throwException)
            {
                throw new System.Exception("Missing attribute " + name);
            }

            return default(T);
        }

        public static Type ParseAttributeToType(this XElement element, bool throwException = true)
        {
            if (element == null)
                throw new System.ArgumentNullException(nameof(element));

            var attribute = element.Attribute("Type");
            if (attribute != null)
            {
                // Type.GetType with a plain string returns null rather than throwing when the name
                // cannot be resolved; the name normally comes from XmlTypeNameProvider in
                // assembly-qualified form.
                return Type.GetType(attribute.Value);
            }

            if (throwException)
            {
                throw new System.Exception("Missing type-attribute");
            }

            return null;
        }

        public static int ParseAttributeToInt(this XElement element, string name, bool throwException = true)
        {
            var attribute = element.Attribute(name);
            if (attribute != null)
            {
                // Convert.ToInt32 uses the current culture and throws FormatException or
                // OverflowException on bad text.
                return System.Convert.ToInt32(attribute.Value);
            }

            if (throwException)
            {
                throw new System.Exception("Missing attribute " + name);
            }

            return 0;
        }

        public static uint ParseAttributeToUInt(this XElement element, string name, bool throwException = true)
        {
            var attribute = element.Attribute(name);
            if (attribute != null)
            {
                // A negative number such as -1 throws OverflowException.
                return System.Convert.ToUInt32(attribute.Value);
            }

            if (throwException)
            {
                throw new System.Exception("Missing attribute " + name);
            }

            return 0;
        }

        public static string[] ParseAttributeToArray(this XElement element, string name, char separator = ',', bool throwException = true)
        {
            var attribute = element.Attribute(name);
            if (attribute != null)
            {
                // Split keeps empty entries: "1,2" gives two items, and "" gives one empty string.
                return attribute.Value.Split(separator);
            }

            if (throwException)
            {
                throw new System.Exception("Missing attribute " + name);
            }
            return new string[0];
        }
    }
}
