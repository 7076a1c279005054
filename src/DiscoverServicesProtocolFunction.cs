/*
 * Asks the device for descriptors of a range of services and turns the reply into a
 * FapiServiceDto. The request is one word holding the function code and the first and last index.
 * The expected reply reserves one 4-byte word per index. ParseAnswer reads the reply word by word
 * and collects a descriptor from each ordinary word. It stops when a word with bit 31 set delivers
 * a nonzero result code, then stores the list and that code in Services.
 */
using System;
using System.Collections.Generic;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class DiscoverServicesProtocolFunction : FapiProtocolFunctionBase
    {
        /// <summary>
        /// The answer length is one word per requested index, so indices 2 to 5 expect 4 words,
        /// which is 16 bytes.
        /// </summary>
        public DiscoverServicesProtocolFunction(uint indexFrom, uint indexTo)
            : base(FapiProtocolFunctions.DiscoverServices, (indexTo - indexFrom + 1)*sizeof(UInt32))
        {
            if (indexFrom > indexTo)
                throw new ArgumentException("IndexFrom is larger than IndexTo");

            _indexFrom = indexFrom;
            _indexTo = indexTo;
        }

        private readonly uint _indexFrom;
        private readonly uint _indexTo;

        public FapiServiceDto Services { get; private set; }

        public override byte[] SerializeRequest()
        {
            var element = new RequestStreamElement32(0);
            // Fields are given as width then offset: a 5-bit function code at bit 27, then two
            // 8-bit indices at bits 19 and 11.
            element.SetValue(5, 27, (uint) _function, "unknown");
            element.SetValue(8, 19, _indexFrom, "unknown");
            element.SetValue(8, 11, _indexTo, "unknown");
            return element.ToStream();
        }
        public override void ParseAnswer(byte[] answer)
        {
            
            if (answer.Length % 4 != 0)
            {
                // Services is filled with an empty list before the throw, so a caller that catches
                // the exception still finds it non-null.
                Services = new FapiServiceDto(72,
                    new List<FapiServiceDescriptor>());
                throw new ArgumentOutOfRangeException(nameof(answer), $"incorrect answer-length {answer.Length}");
            }

            var serviceList = new List<FapiServiceDescriptor>();
            for (var i = 0; i < answer.Length; i += 4)
            {
                var element = BitConverter.ToUInt32(answer, i);
                var parsedAnswer = ParseAnswerWord(element);
                // A terminator word whose low byte is 0 yields neither a descriptor nor a code, so
                // the loop simply continues past it.
                if (parsedAnswer.Item1 != null) serviceList.Add(parsedAnswer.Item1);
                // A nonzero code ends parsing early, and any words after it are ignored.
                if (parsedAnswer.Item2 != 0)
                {
                    Services = new FapiServiceDto(parsedAnswer.Item2, serviceList);
                    return;
                }
            }
            // This is reached when no word carried a nonzero code, including for an empty answer,
            // and the result code is then 0.
            Services = new FapiServiceDto(0, serviceList);
        }
        private static Tuple<FapiServiceDescriptor, int> ParseAnswerWord(UInt32 input)
        {
            var stream = new RequestStreamElement32(input);
            var flag = stream.IsBitSet(31);
            if (flag)
            {
                var result = (int) stream.GetValue(8, 0);
                return new Tuple<FapiServiceDescriptor, int>(null, result);
            }
            // Ordinary words hold the value size in bits 16-23, the value type in bits 8-15 and
            // the service id in bits 0-7.
            var valueSize = (int)stream.GetValue(8,16);
            var valueType = (int)stream.GetValue(8, 8);
            var serviceId = (int) stream.GetValue(8, 0);
            return new Tuple<FapiServiceDescriptor, int>(new FapiServiceDescriptor(valueType, valueSize, serviceId), 0);
        }

    }
}
