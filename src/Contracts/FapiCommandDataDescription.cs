using System;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// One command parameter and the number of bits it takes in the request.
    /// </summary>
    public class FapiCommandDataDescription
    {
        public FapiCommandDataDescription(uint value, uint bitSize)
        {
            Value = value;
            BitSize = bitSize;
        }

        public uint Value { get; }
        public uint BitSize { get; }

        public override bool Equals(object obj)
        {
            var other = obj as FapiCommandDataDescription;
            return other != null && other.Value == Value && other.BitSize == BitSize;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Value, BitSize);
        }
    }
}
