/*
 * Shared request and answer handling for reads of a single value from a service. The request is
 * one word naming the function, service and value, with bit 10 telling whether an 8-byte answer is
 * expected. ParseAnswer checks the exact length. It then either takes an error code from the first
 * word or fills ReturnValue with one value.
 */
using System;
using System.Collections.Generic;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal abstract class GetProtocolFunctionBase : FapiProtocolFunctionBase, IFapiGetProtocolFunction
    {
        protected GetProtocolFunctionBase(uint serviceId, uint valueId, bool valueLarger31Bit,
            FapiProtocolFunctions function)
            : this(serviceId, valueId, function, (uint)(valueLarger31Bit ? 2*sizeof (UInt32) : sizeof (UInt32)))
        {
        }

        protected GetProtocolFunctionBase(uint serviceId, uint valueId, FapiProtocolFunctions function,
            uint expectedAnswerSize)
            : base(function, expectedAnswerSize)
        {
            ServiceId = serviceId;
            ValueId = valueId;
            // The list starts empty so ReturnValue is never null, even after an error answer
            // leaves it unchanged.
            ReturnValue = new List<uint>();
        }

        public uint ServiceId { get; }
        public uint ValueId { get; }
        public List<uint> ReturnValue { get; protected set; }

        public override byte[] SerializeRequest()
        {
            var element = new RequestStreamElement32(0);
            element.SetValue(5, 27, (uint) _function, "unknown");
            element.SetValue(8, 19, ServiceId, "unknown");
            element.SetValue(8, 11, ValueId, "unknown");
            element.SetValue(1, 10, (uint) (ExpectedAnswerLength == sizeof (UInt32) ? 0 : 1), "unknown");
            return element.ToStream();
        }
        public override void ParseAnswer(byte[] answer)
        {

            if (answer.Length != ExpectedAnswerLength)
                throw new ArgumentException("Array length incorrect");

            var element = new RequestStreamElement32(BitConverter.ToUInt32(answer, 0));
            // Bit 31 of the first word flags an error, and its low 31 bits are then the result
            // code rather than a value.
            var isError = element.GetValue(1, 31) != 0;
            if (isError)
            {
                ResultCode = (uint)element.GetValue(31, 0);
            }
            else
            {
                // With a 4-byte answer the value is limited to the low 31 bits. With 8 bytes, the
                // second word supplies all 32 bits and the first word only carries the status bit.
                if (ExpectedAnswerLength == sizeof (UInt32))
                    ReturnValue = new List<uint>() {(uint) element.GetValue(31, 0)};
                else
                {
                    var valueElement = new RequestStreamElement32(BitConverter.ToUInt32(answer, sizeof(UInt32)));
                    ReturnValue = new List<uint>() { (uint)valueElement.GetValue(32, 0) };
                }
                ResultCode = 0;
            }
        }
        /// <summary>
        /// Reverses the byte order inside each 4-byte group, so 1,2,3,4,5,6,7,8 becomes
        /// 4,3,2,1,8,7,6,5. A length not divisible by four makes the last Array.Reverse call throw.
        /// </summary>
        protected static void ReverseWordWise(byte[] array)
        {
            for (var i = 0; i < array.Length; i += sizeof (UInt32))
            {
                Array.Reverse(array, i, sizeof (UInt32));
            }
        }

   }
}
