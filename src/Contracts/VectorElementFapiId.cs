/*
 * Extends an id with an element index that takes part in equality and hashing.
 */
using System;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// Names one element of a vector value by its index.
    /// </summary>
    public class VectorElementFapiId : FapiId
    {
        public VectorElementFapiId(uint service, uint identifier, FapiRequestMode mode, uint index)
            : base(service, identifier, mode)
        {
            Index = index;
        }

        public uint Index { get; }

        public override bool Equals(object obj)
        {
            // The cast cannot fail here, because base.Equals already required the exact same type,
            // so a plain FapiId never equals an element id.
            return base.Equals(obj) && ((VectorElementFapiId) obj).Index == Index;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(base.GetHashCode(), Index);
        }
    }
}
