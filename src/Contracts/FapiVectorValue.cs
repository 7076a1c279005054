/*
 * Holds unsigned entries that share one bit width; two are equal when the widths match and the
 * entries match in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    public class FapiVectorValue : FapiValue
    {
        public FapiVectorValue(List<uint> values, uint bitCount)
            : base(bitCount)
        {
            Values = values;
        }

        public IReadOnlyCollection<uint> Values { get; }

        public override bool Equals(object obj)
        {
            var other = obj as FapiVectorValue;
            return other != null && other.BitCount == BitCount && other.Values.SequenceEqual(Values);
        }

        public override int GetHashCode()
        {
            // Hashes only the count and the width, so {3, 4} and {3, 5} at 8 bits collide but stay
            // unequal.
            return HashCode.Combine(Values.Count, BitCount);
        }
    }
}
