/*
 * Switches the device to a given program number and reads a one-byte result code in reply.
 */
using System;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class SelectProgramProtocolFunction : FapiProtocolFunctionBase
    {
        private readonly uint _programNumber;

        public SelectProgramProtocolFunction(uint programNumber) : base(FapiProtocolFunctions.SelectProgram, 1)
        {
            _programNumber = programNumber;
        }

        public override byte[] SerializeRequest()
        {
            var element = new RequestStreamElement32(0);
            element.SetValue(5, 27, (uint) _function, "unknown");
            // The program number has a 4-bit field at bit 0, which leaves room for 0 to 15.
            element.SetValue(4, 0, _programNumber, "unknown");
            return element.ToStream();
        }

        public override void ParseAnswer(byte[] answer)
        {
            // Longer answers are rejected, and the first byte of the answer is taken as
            // ResultCode.
            if (answer.Length > ExpectedAnswerLength)
                throw new ArgumentException("Array too large");

            ResultCode = answer[0];

        }

    }
}
