/*
 * Writes one value to a service input. Small values travel inside the single request word. Larger
 * values set a flag and follow in a second word. The reply is one byte holding the result code.
 */
using System;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class SetInputProtocolFunction : FapiProtocolFunctionBase
    {
        /// <summary>
        /// Largest value that fits the 10-bit field of the request word.
        /// </summary>
        private const uint _max10Bit = 1023;

        public SetInputProtocolFunction(uint serviceId, uint valueId, uint value)
            : this(serviceId, valueId, value, FapiProtocolFunctions.SetInput)
        {
        }
        /// <summary>
        /// Lets subclasses reuse the fields and the reply parsing under another function code.
        /// </summary>
        protected SetInputProtocolFunction(uint serviceId, uint valueId, uint value, FapiProtocolFunctions function)
            : base(function, 1)
        {
            ServiceId = serviceId;
            ValueId = valueId;
            Value = value;
        }

        public uint ServiceId { get; }
        public uint ValueId { get; }
        public uint Value { get; }

        public override byte[] SerializeRequest()
        {
            var valueLarger10Bit = Value > _max10Bit;
            var element = new RequestStreamElement32(0);
            element.SetValue(5, 27, (uint) _function, "unknown");
            element.SetValue(8, 19, ServiceId, "unknown");
            element.SetValue(8, 11, ValueId, "unknown");
            // Bit 10 tells the device whether the value follows in a second word.
            element.SetValue(1, 10, (uint) (valueLarger10Bit ? 1 : 0), "unknown");
            // A value of 1023 is sent in bits 0-9 of a 4-byte request. A value of 1024 produces an
            // 8-byte request whose first word leaves bits 0-9 at zero.
            if (!valueLarger10Bit)
            {
                element.SetValue(10, 0, Value, "unknown");
                return element.ToStream();
            }

            // The second word carries the full 32-bit value.
            var valueElement = new RequestStreamElement32(Value);
            var requestStream = new byte[2*sizeof (UInt32)];
            Buffer.BlockCopy(element.ToStream(), 0, requestStream, 0, sizeof (UInt32));
            Buffer.BlockCopy(valueElement.ToStream(), 0, requestStream, sizeof (UInt32), sizeof (UInt32));
            return requestStream;
        }
        public override void ParseAnswer(byte[] answer)
        {
            if (answer.Length > ExpectedAnswerLength)
                throw new ArgumentException("Array too large");

            ResultCode = answer[0];

        }

    }
}
