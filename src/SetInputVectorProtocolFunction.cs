/*
 * Writes a vector of values to a service input. VectorPackingHelper packs the values several per
 * word after a header word holding the function, service, value id and word count. Reply parsing
 * is inherited and expects a one-byte result code.
 */
using System;
using System.Collections.Generic;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class SetInputVectorProtocolFunction : SetInputProtocolFunction
    {
        private readonly uint _valueBitSize;
        private readonly IReadOnlyCollection<uint> _values;

        /// <summary>
        /// Computes floor(32/bits), for example 2 for 12-bit values. There is no range check, and a
        /// width of 0 makes Convert.ToUInt32 throw on an infinite value.
        /// </summary>
        public uint ValuesPerStreamElement32
            => Convert.ToUInt32(Math.Floor((double) 32/_valueBitSize));

        public SetInputVectorProtocolFunction(uint serviceId, uint valueId, uint valueBitSize, IReadOnlyCollection<uint> values)
            : base(serviceId, valueId, 0, FapiProtocolFunctions.SetInputVector)
        {
            _valueBitSize = valueBitSize;
            _values = values;
        }

        public override byte[] SerializeRequest()
        {
            var elementHeader = new RequestStreamElement32(0);
            elementHeader.SetValue(5, 27, (uint)_function, "unknown");
            elementHeader.SetValue(8, 19, ServiceId, "unknown");
            elementHeader.SetValue(8, 11, ValueId, "unknown");
            // Counts data words only, for example ceil(5/2) = 3 for five 12-bit values, and an
            // empty collection gives 0.
            var numberElements = Convert.ToUInt32(Math.Ceiling(_values.Count / (double) ValuesPerStreamElement32));
            elementHeader.SetValue(6, 5, numberElements, "unknown");

            return VectorPackingHelper.CreatePackedByteStreamForVectorRepresentation(
                        elementHeader, _values, numberElements, _valueBitSize, ValuesPerStreamElement32);
        }

    }
}
