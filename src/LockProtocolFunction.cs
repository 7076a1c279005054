/*
 * Sends a lock or unlock request and reads a one-byte result code in reply. The request word holds
 * the function code and the requested state in bit 0.
 */
using System;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class LockProtocolFunction : FapiProtocolFunctionBase
    {
        private readonly bool _lockState;

        public LockProtocolFunction(bool lockState) : base(FapiProtocolFunctions.Lock, 1)
        {
            _lockState = lockState;
        }

        public override byte[] SerializeRequest()
        {
            var element = new RequestStreamElement32(0);
            element.SetValue(5, 27, (uint) _function, "unknown");
            element.SetValue(1, 0, (uint) (_lockState ? 1 : 0), "unknown");
            return element.ToStream();
        }

        public override void ParseAnswer(byte[] answer)
        {
            // Answers longer than one byte are rejected, and the first byte of the answer becomes
            // ResultCode.
            if (answer.Length > ExpectedAnswerLength)
                throw new ArgumentException("Answer buffer larger than expected", nameof(answer));

            ResultCode = answer[0];

        }


    }
}
