using System;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// One 32-bit word of a request or an answer, written and read as bit fields given by width
    /// and offset from the least significant bit.
    /// </summary>
    public class RequestStreamElement32
    {
        private uint _value;

        public RequestStreamElement32()
            : this(0)
        {
        }

        public RequestStreamElement32(uint value)
        {
            _value = value;
        }

        /// <summary>
        /// Writes the low <paramref name="bits"/> of value at offset and keeps the other bits; a
        /// value wider than its field is truncated. The name only labels the field.
        /// </summary>
        public void SetValue(int bits, int offset, ulong value, string name = null)
        {
            var mask = Mask(bits) << offset;
            _value = (uint) ((_value & ~mask) | ((value << offset) & mask));
        }

        public ulong GetValue(int bits, int offset)
        {
            return (_value >> offset) & Mask(bits);
        }

        public bool IsBitSet(int bit)
        {
            return GetValue(1, bit) != 0;
        }

        /// <summary>
        /// The four bytes of the word in the order BitConverter.ToUInt32 reads them back.
        /// </summary>
        public byte[] ToStream()
        {
            return BitConverter.GetBytes(_value);
        }

        private static ulong Mask(int bits)
        {
            return (1UL << bits) - 1;
        }
    }
}
