/*
 * Produces assembly-qualified type names, so the stored names include the assembly identity and
 * Type.GetType can resolve them.
 */
using System;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public static class XmlTypeNameProvider
    {
        /// <summary>
        /// Uses the runtime type, so a subclass yields its own name.
        /// </summary>
        public static string GetTypeName(object value)
        {
            return value.GetType().AssemblyQualifiedName;
        }

        public static string GetTypeName(Type type)
        {
            return type.AssemblyQualifiedName;
        }
    }
}
