/*
 * Compares FapiData items by Identity and Value, so two distinct objects with equal identity and
 * value count as equal. The hash mixes the same two parts, which keeps it consistent with Equals.
 */
using System.Collections.Generic;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public class FapiDataEqualityComparer : IEqualityComparer<FapiData>
    {
        public bool Equals(FapiData x, FapiData y)
        {
            if (x == null && y == null)
                return true;
            if (x == null || y == null)
                return false;
            if (ReferenceEquals(x, y))
                return true;
            return x.Identity.Equals(y.Identity) && x.Value.Equals(y.Value);
        }

        public int GetHashCode(FapiData data)
        {
            var hashCode = data.Identity?.GetHashCode() ?? 0;
            // Multiplying by 397 before the XOR keeps swapped identity and value hashes from
            // giving the same result.
            hashCode = (hashCode*397) ^ (data.Value?.GetHashCode() ?? 0);
            return hashCode;
        }
    }
}
