/*
 * Checks which fields the two equality comparers look at, and that equal items hash alike.
 */
using System.Collections.Generic;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;
using Xunit;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests
{
    public class EqualityComparerTests
    {
        [Fact]
        public void FapiDataEqualityComparer_ComparesIdentityAndValueAndHashesEqualItemsAlike()
        {
            var comparer = new FapiDataEqualityComparer();
            var item = new FapiData(new FapiId(1, 2, FapiRequestMode.Input), new FapiVectorValue(new List<uint> { 3, 4 }, 8)) { ErrorCode = 0 };
            // Only the error code differs, 0 against 7, and the items still compare equal, so
            // answers do not change equality.
            var equal = new FapiData(new FapiId(1, 2, FapiRequestMode.Input), new FapiVectorValue(new List<uint> { 3, 4 }, 8)) { ErrorCode = 7 };

            Assert.True(comparer.Equals(item, equal));
            Assert.Equal(comparer.GetHashCode(item), comparer.GetHashCode(equal));
            // Same service, identifier and mode, but FapiId equality requires the exact type, so
            // an element id is unequal.
            Assert.False(comparer.Equals(item, new FapiData(new VectorElementFapiId(1, 2, FapiRequestMode.Input, 0), item.Value)));
            // The mode is part of identity: Input and Output of (1, 2) differ.
            Assert.False(comparer.Equals(item, new FapiData(new FapiId(1, 2, FapiRequestMode.Output), item.Value)));
            Assert.False(comparer.Equals(item, new FapiData(item.Identity, new FapiVectorValue(new List<uint> { 3, 5 }, 8))));
        }

        [Fact]
        public void FapiRequestDataEqualityComparer_AlsoComparesRequestAndAnswerBytes()
        {
            var comparer = new FapiRequestDataEqualityComparer();
            var id = new FapiId(1, 2, FapiRequestMode.Input);
            var value = new FapiScalarValue(3, 16);
            var item = new FapiRequestData(id, value, new byte[] { 1, 2 }, new byte[] { 3 });

            // Fresh arrays with the same bytes compare equal, so request and answer bytes are
            // compared by content, not by reference.
            Assert.True(comparer.Equals(item, new FapiRequestData(id, value, new byte[] { 1, 2 }, new byte[] { 3 })));
            Assert.Equal(comparer.GetHashCode(item), comparer.GetHashCode(new FapiRequestData(id, value, new byte[] { 1, 2 }, new byte[] { 3 })));
            // One differing byte in the request, the answer or the value is enough to make the
            // items unequal.
            Assert.False(comparer.Equals(item, new FapiRequestData(id, value, new byte[] { 1, 9 }, new byte[] { 3 })));
            Assert.False(comparer.Equals(item, new FapiRequestData(id, value, new byte[] { 1, 2 }, new byte[] { 4 })));
            Assert.False(comparer.Equals(item, new FapiRequestData(id, new FapiScalarValue(4, 16), new byte[] { 1, 2 }, new byte[] { 3 })));
        }
    }
}
