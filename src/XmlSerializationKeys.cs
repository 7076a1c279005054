/*
 * Shared string names for XML elements and attributes. The value serializers write "FapiValue",
 * "Type", "Value", "Values" and "BitCount" as literals, so a rename here must be made there too,
 * or existing XML stops matching.
 */
namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    /// <summary>
    /// No access modifier is given, so the class is internal to its assembly.
    /// </summary>
    class XmlSerializationKeys
    {
        /// <summary>
        /// The stored string is Workmode, which differs from the constant's name.
        /// </summary>
        public const string WorkingModeKey = "Workmode";
        public const string ProgramNumberKey = "ProgramNumber";
        public const string FapiDataSetKey = "FapiDataSet";
        public const string FapiDatasKey = "FapiDatas";
        public const string FapiDataKey = "FapiData";
        public const string ProgramSlotKey = "ProgramSlot";
        public const string ProgramSlotsKey= "ProgramSlots";
        public const string NameKey = "Name";
        /// <summary>
        /// ParseAttributeToType reads this same attribute name.
        /// </summary>
        public const string TypeKey = "Type";
        public const string ServiceKey = "Service";
        public const string IdentifierKey = "Identifier";
        public const string FapiRequestModeKey = "FapiRequestMode";
        public const string VectorIndex = "VectorIndex";
        public const string FapiIdKey = "FapiId";
        public const string FapiValueKey = "FapiValue";
        public const string BitCountKey = "BitCount";
        public const string BitSizeKey = "BitSize";
        public const string ValueKey = "Value";
        public const string RequestBufferKey = "RequestBuffer";
        public const string AnswerBufferKey = "AnswerBuffer";
        public const string ValuesKey = "Values";
        public const string ErrorCodeKey = "ErrorCode";
        public const string CommandParameterKey = "Parameter";
        public const string FapiExchangeKey = "FapiExchange";
    }
}
