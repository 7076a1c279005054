/*
 * Asks the device how many services it has. The request carries only the function code, and the
 * count is read from the 4-byte answer.
 */
using System;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class GetServiceCountProtocolFunction : FapiProtocolFunctionBase
    {
        public GetServiceCountProtocolFunction()
            : base(FapiProtocolFunctions.GetServicesCount, 4)
        {
        }

        public int Count { get; private set; }

        public override byte[] SerializeRequest()
        {
            var element = new RequestStreamElement32(0);
            element.SetValue(5, 27, (uint) _function, "unknown");
            return element.ToStream();
        }
        public override void ParseAnswer(byte[] answer)
        {
            // Only the low 8 bits are kept, so the count ranges from 0 to 255. An answer shorter
            // than 4 bytes makes BitConverter throw.
            Count = BitConverter.ToInt32(answer, 0) & 0xff;

        }
    }
}
