/*
 * Compares request data by identity and value through the base FapiData comparer, then also by the
 * exact bytes of the request and answer streams.
 */
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public class FapiRequestDataEqualityComparer : IEqualityComparer<FapiRequestData>
    {
        private readonly FapiDataEqualityComparer _equalityComparer = new FapiDataEqualityComparer();

        public bool Equals(FapiRequestData x, FapiRequestData y)
        {
            return _equalityComparer.Equals(x, y) &&
                   x.RequestStream.SequenceEqual(y.RequestStream) &&
                   x.AnswerStream.SequenceEqual(y.AnswerStream);
        }

        public int GetHashCode(FapiRequestData data)
        {
            var hashCode = _equalityComparer.GetHashCode(data);
            // Only the stream lengths enter the hash; this still agrees with Equals, since equal
            // byte sequences have equal lengths.
            hashCode = (hashCode*397) ^ data.RequestStream.Length;
            hashCode = (hashCode*397) ^ data.AnswerStream.Length;
            return hashCode;
        }
    }
}
