/*
 * One unsigned value with its bit width; two are equal only when value and width both match, so 42
 * in 16 bits is not 42 in 32 bits.
 */
using System;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    public class FapiScalarValue : FapiValue
    {
        public FapiScalarValue(uint value, uint bitCount)
            : base(bitCount)
        {
            Value = value;
        }

        public uint Value { get; }

        public override bool Equals(object obj)
        {
            var other = obj as FapiScalarValue;
            return other != null && other.Value == Value && other.BitCount == BitCount;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Value, BitCount);
        }
    }
}
