/*
 * Builds the request for a FAPI command and reads its reply. The request is one 32-bit header
 * word, followed by data words into which the parameter values are packed. Either constructor
 * fixes the parameter list. SerializeRequest fills the header, then feeds each value to
 * AddToRequestStream, which shares a word counter and a bit offset with it, and joins the words
 * into one byte array. ParseAnswer keeps only the reply's first byte, as the result code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    /// <summary>
    /// Represents a "command protocol function" on FAPI service level, i.e. a command with its parameters.
    /// </summary>
    internal class FapiCommandProtocolFunction : FapiProtocolFunctionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FapiCommandProtocolFunction" /> class.
        /// </summary>
        public FapiCommandProtocolFunction(UInt32 service, UInt32 commandId, IReadOnlyCollection<UInt32> commandParameterValues, UInt32 bitSize)
            : base(FapiProtocolFunctions.Command, 0x01)
        {
            _service = service;
            _commandId = commandId;
            // Every value gets the same bit width, and ToList takes a snapshot, so later changes
            // to the caller's collection don't reach the request.
            _commandDataDescriptions = commandParameterValues.Select(value => new FapiCommandDataDescription(value, bitSize)).ToList();
        }

        public FapiCommandProtocolFunction(UInt32 service, UInt32 commandId, IReadOnlyCollection<FapiCommandDataDescription> commandDataDescriptions)
            : base(FapiProtocolFunctions.Command, 0x01)
        {
            _service = service;
            _commandId = commandId;
            // This keeps the given collection itself, and each description carries its own bit
            // width.
            _commandDataDescriptions = commandDataDescriptions;

        }

        private readonly IReadOnlyCollection<FapiCommandDataDescription> _commandDataDescriptions;
        private readonly UInt32 _service;
        private readonly UInt32 _commandId;

        /// <summary>
        /// Serialize this instance for sending it over the wire.
        /// </summary>
        public override byte[] SerializeRequest()
        {
            var headerData = new RequestStreamElement32();

            // SetValue takes a field width, then a bit position, as AddToRequestStream also passes
            // them. The header holds the function in bits 27–31, the service in 19–26, the command
            // in 11–18 and the data-word count in 5–10.
            headerData.SetValue(5, 27, (UInt32)_function); //Function
            headerData.SetValue(8, 19, _service); //Service
            headerData.SetValue(8, 11, _commandId); //Command
            headerData.SetValue(6, 5, (UInt32)_commandDataDescriptions.Count); //Data words

            // With no parameters, the request is the header word alone, with a count of 0.
            if (_commandDataDescriptions.Count == 0)
            {
                return headerData.ToStream();
            }

            var requestStreamElements = new List<RequestStreamElement32>();

            // valueOffset is the next free bit in the current data word. wordCount counts data
            // words, which differs from the parameter count once several values share a word.
            int valueOffset = 0;
            UInt32 wordCount = 0;
            foreach (var fapiCommandDataDescription in _commandDataDescriptions)
            {
                AddToRequestStream(fapiCommandDataDescription, ref wordCount, ref valueOffset, requestStreamElements);
            }

            // Replaces the parameter count written above with the number of packed words. For
            // example, three 16-bit values give 16+16 in one word and the third in a new word, so
            // the count is 2 and the stream is 12 bytes.
            headerData.SetValue(6, 5, wordCount);

            requestStreamElements.Insert(0, headerData);

            byte[] requestStream = new byte[requestStreamElements.Count * 4];
            int offset = 0;
            foreach (var stream in requestStreamElements)
            {
                Buffer.BlockCopy(stream.ToStream(), 0, requestStream, offset, 4);
                offset += 4;
            }

            return requestStream;
        }

        private static void AddToRequestStream(FapiCommandDataDescription fapiCommandDataDescription, ref UInt32 wordCount, ref int valueOffset, IList<RequestStreamElement32> requestStreamElements)
        {
            // A new word starts for the first value, or when the value would run past bit 31. For
            // example, offset 20 plus width 16 is 36, so that value starts at bit 0 of a fresh
            // word.
            if (requestStreamElements.Count == 0 || fapiCommandDataDescription.BitSize + valueOffset > 32)
            {
                requestStreamElements.Add(new RequestStreamElement32());
                wordCount++;
                valueOffset = 0;
            }

            requestStreamElements[requestStreamElements.Count - 1].SetValue((int)fapiCommandDataDescription.BitSize, valueOffset, fapiCommandDataDescription.Value);
            valueOffset += (int)fapiCommandDataDescription.BitSize;
        }

        /// <summary>
        /// Verifies the answer given from the hardware device and extracts this information.
        /// </summary>
        public override void ParseAnswer(byte[] answer)
        {
            // The reply may be shorter than ExpectedAnswerLength but not longer.
            if (answer.Length > ExpectedAnswerLength) throw new ArgumentException("Array too large");
            ResultCode = (uint)(FapiProtocolFunctionResult)answer[0];
        }
    }
}
