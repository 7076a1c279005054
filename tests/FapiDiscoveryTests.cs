/*
 * Checks the discovery requests FapiDiscovery builds, how their answers are parsed, and which
 * malformed answers are rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;
using Xunit;
using static DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests.RequestWords;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests
{
    public class FapiDiscoveryTests
    {
        private static readonly FapiDiscovery _discovery = new FapiDiscovery();

        /// <summary>
        /// Each discovery request holds exactly one item, in slot 1; Single throws otherwise.
        /// </summary>
        private static FapiRequestData Item(FapiRequest request)
        {
            return Items(request, ProgramSlot.Slot1AndIndependent).Single();
        }

        /// <summary>
        /// Packs a service descriptor word: size from bit 16, type from bit 8, and the service id
        /// in the low byte.
        /// </summary>
        private static uint Descriptor(uint size, uint type, uint serviceId)
        {
            return (size << 16) | (type << 8) | serviceId;
        }

        [Fact]
        public void Discovery_AnsweredRequests_GiveServicesCountAndVersion()
        {
            var services = _discovery.GetDiscoveryRequest(2, 4);
            var count = _discovery.GetServiceCountRequest();
            var version = _discovery.GetFapiProtocolVersionRequest();
            // Function 1 at bit 27, with the two arguments at bits 19 and 11; the count request is
            // function 13 and the version request an all-zero word.
            Assert.Equal(new[] { (1u << 27) | (2u << 19) | (4u << 11) }, Words(Item(services).RequestStream));
            Assert.Equal(new[] { 13u << 27 }, Words(Item(count).RequestStream));
            Assert.Equal(new[] { 0u }, Words(Item(version).RequestStream));
            Answer(Item(services), Descriptor(16, 1, 2), Descriptor(32, 2, 3), Descriptor(8, 3, 4));
            // 0x105 parses to 5, so bit 8 is not part of the count.
            Answer(Item(count), 0x105);
            Answer(Item(version), 2);

            var dto = _discovery.ParseServicesRequest(services);

            Assert.Equal(0, dto.ResultCode);
            // Descriptor takes size before type, while the tuple lists type before size.
            Assert.Equal(new[] { (1, 16, 2), (2, 32, 3), (3, 8, 4) }, dto.Services.Select(s => (s.ValueType, s.ValueSize, s.ServiceId)));
            Assert.Equal(5, _discovery.ParseServiceCountRequest(count));
            // Holds only because the supported version equals the 2 answered above.
            Assert.Equal(_discovery.GetSupportedProtocolVersion(), _discovery.ParseFapiProtocolVersionRequest(version));
        }

        [Fact]
        public void ParseServicesRequest_ErrorWord_EndsWithItsCodeAndTheServicesBefore()
        {
            var request = _discovery.GetDiscoveryRequest(0, 2);
            // The word 0x80000007 stops parsing with result code 7; only the service before it is
            // kept and the one after it is ignored.
            Answer(Item(request), Descriptor(16, 1, 2), 0x80000007, Descriptor(8, 3, 4));

            var dto = _discovery.ParseServicesRequest(request);

            Assert.Equal(7, dto.ResultCode);
            Assert.Equal(2, Assert.Single(dto.Services).ServiceId);
        }

        [Fact]
        public void ParseServicesRequest_PartWordOrMissingSlot_Throws()
        {
            RegularRequest Request(ProgramSlot slot, int answerLength) => new RegularRequest(new Dictionary<ProgramSlot, FapiDataSet>
            {
                [slot] = DataSet(Workmode.Independent, 0, new FapiRequestData(new byte[4], new byte[answerLength]))
            });

            // A 6-byte answer is not a whole number of words and throws, and a request with no
            // slot 1 group throws as well.
            Assert.Throws<ArgumentOutOfRangeException>(() => _discovery.ParseServicesRequest(Request(ProgramSlot.Slot1AndIndependent, 6)));
            Assert.Throws<ArgumentException>(() => _discovery.ParseServicesRequest(Request((ProgramSlot) 2, 4)));
        }
    }
}
