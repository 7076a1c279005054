/*
 * Reads a vector whose values are packed several to a 32-bit word. The word count is derived from
 * the vector size and bit width, and it sets both the expected answer length and the count field
 * in the request. The answer starts with a status word. If that word does not flag an error, the
 * following words are unpacked low bits first until the requested number of values is collected.
 */
using System;
using System.Collections.Generic;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal abstract class GetVectorProtocolFunction : GetProtocolFunctionBase
    {
        private readonly uint _valueBitSize;
        private readonly uint _vectorSize;

        protected GetVectorProtocolFunction(uint serviceId, uint valueId,
            uint vectorSize, uint valueBitSize, FapiProtocolFunctions function)
            : base(serviceId, valueId, function,
                CalculateAnswerLength(vectorSize, valueBitSize)*sizeof (UInt32))
        {
            _valueBitSize = valueBitSize;
            _vectorSize = vectorSize;
            // This only sets capacity. The list starts empty and ParseAnswer appends to it, so
            // each call adds values after any already present.
            ReturnValue = new List<uint>((int)vectorSize);
        }

        public override byte[] SerializeRequest()
        {
            var element = new RequestStreamElement32(0);
            element.SetValue(5, 27, (uint)_function, "unknown");
            element.SetValue(8, 19, ServiceId, "unknown");
            element.SetValue(8, 11, ValueId, "unknown");
            var numberElements = CalculateAnswerLength(_vectorSize, _valueBitSize);
            // The count sent includes the leading status word, for example 4 for five 12-bit
            // values, and the field is 6 bits wide.
            element.SetValue(6, 5, numberElements, "unknown");

            return element.ToStream();
        }
        private static uint ValuesPerStreamElement32(uint valueBitSize)
        {
            if (valueBitSize > 32) throw new ArgumentException("value size greater than 32bit");
            if (valueBitSize == 0) throw new ArgumentException("value with zero bit is invalid");
            // Values never span two words. For example, 12-bit values give floor(32/12) = 2 per
            // word, leaving 8 bits unused.
            return Convert.ToUInt32(Math.Floor((double) 32/valueBitSize));
        }
        private static uint CalculateAnswerLength(uint vectorSize, uint valueBitSize)
        {
            // One word is added for the status word at the start of the answer. Five 12-bit values
            // need ceil(5/2) = 3 data words, so 4 words or 16 bytes in all.
            return Convert.ToUInt32(Math.Ceiling(vectorSize/(double) ValuesPerStreamElement32(valueBitSize))) + 1;
        }
        private static bool IsError(RequestStreamElement32 element)
        {
            return element.GetValue(1, 31) != 0;
        }
        public override void ParseAnswer(byte[] answer)
        {
            //one additional unsignificant frame returned in every answer

            if (answer.Length != ExpectedAnswerLength)
                throw new ArgumentException("Array length incorrect");

            var element = new RequestStreamElement32(BitConverter.ToUInt32(answer, 0));

            if (IsError(element))
            {
                ResultCode = (uint)element.GetValue(31, 0);
            }
            else
            {
                // The loop starts at word 1 because word 0 is the status word already checked.
                for (var i = 1; i < ExpectedAnswerLength/sizeof (UInt32); i++)
                {
                    var valueElement = new RequestStreamElement32(BitConverter.ToUInt32(answer, i*sizeof (UInt32)));
                    for (var j = 0; j < ValuesPerStreamElement32(_valueBitSize); j++)
                    {
                        // Filling stops once vectorSize values are collected, so padding slots in
                        // the last word are skipped. For five 12-bit values, word 3 yields only
                        // value 4.
                        if ((i-1)*ValuesPerStreamElement32(_valueBitSize) + j >= _vectorSize) break;
                        // Value j of a word sits at offset j times the bit width, so 12-bit values
                        // are read from bits 0 and 12.
                        var value = valueElement.GetValue((int)_valueBitSize, j * (int)_valueBitSize);
                        ReturnValue.Add((uint)value);
                    }
                }

                ResultCode = 0;
            }
        }



    }
}
