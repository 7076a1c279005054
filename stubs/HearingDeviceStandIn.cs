// Stand-in for the hearing device, not the device itself: it keeps the values written to it and
// answers the requests the example sends, decoded from their request words. Nothing else of the
// device is rebuilt here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Stubs
{
    /// <summary>
    /// Answers protocol version, set, get, select, close and lock requests; values are kept by
    /// service and identifier.
    /// </summary>
    public class HearingDeviceStandIn
    {
        private readonly Dictionary<(uint Service, uint Identifier), uint> _values = new Dictionary<(uint Service, uint Identifier), uint>();
        private readonly int _protocolVersion;
        private uint _sequenceCounter;

        public HearingDeviceStandIn(int protocolVersion)
        {
            _protocolVersion = protocolVersion;
        }

        public byte[] Answer(byte[] request)
        {
            var header = BitConverter.ToUInt32(request, 0);
            var key = ((header >> 19) & 0xFF, (header >> 11) & 0xFF);
            // Bit 10 marks a value that travels in a second word.
            var longForm = (header & (1u << 10)) != 0;
            switch ((FapiProtocolFunctions) (header >> 27))
            {
                case FapiProtocolFunctions.Version:
                    return BitConverter.GetBytes(_protocolVersion);
                case FapiProtocolFunctions.SetInput:
                    _values[key] = longForm ? BitConverter.ToUInt32(request, 4) : header & 0x3FF;
                    return new byte[] { 0 };
                case FapiProtocolFunctions.GetInput:
                case FapiProtocolFunctions.GetOutput:
                    _values.TryGetValue(key, out var value);
                    return Words(longForm ? new[] { 0u, value } : new[] { value & 0x7FFFFFFF });
                case FapiProtocolFunctions.SelectProgram:
                case FapiProtocolFunctions.Lock:
                    return new byte[] { 0 };
                case FapiProtocolFunctions.Close:
                    // Result code in bits 0..7, the sequence counter in bits 8..23.
                    return Words(new[] { ++_sequenceCounter << 8 });
                default:
                    throw new NotSupportedException("The stand-in does not answer function " + (header >> 27));
            }
        }

        private static byte[] Words(uint[] words)
        {
            return words.SelectMany(BitConverter.GetBytes).ToArray();
        }
    }
}
