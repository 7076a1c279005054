/*
 * Reads one element of an input vector. It reuses the base answer parsing but writes its own
 * request word, which carries an element index.
 */
using System;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal sealed class GetInputVectorElementProtocolFunction : GetProtocolFunctionBase
    {
        public GetInputVectorElementProtocolFunction(uint serviceId, uint valueId, uint index, bool valueLarger31Bit)
            : base(serviceId, valueId, valueLarger31Bit, FapiProtocolFunctions.GetInputVectorElement)
        {
            _index = index;
        }

        private readonly uint _index;

        public override byte[] SerializeRequest()
        {
            var element = new RequestStreamElement32(0);
            element.SetValue(5, 27, (uint)_function, "unknown");
            element.SetValue(8, 19, ServiceId, "unknown");
            element.SetValue(8, 11, ValueId, "unknown");
            // The index has a 6-bit field at bit 5, so indices 0 to 63 fit.
            element.SetValue(6, 5, _index, "unknown");
            // The wide-answer flag sits at bit 4 here, not at bit 10 as in the base request,
            // because the index occupies bits 5-10.
            element.SetValue(1, 4, (uint)(ExpectedAnswerLength == sizeof(UInt32) ? 0 : 1), "unknown");
            return element.ToStream();
        }
    }
}
