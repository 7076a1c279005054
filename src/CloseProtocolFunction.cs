using System;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    /// <summary>
    /// Represents a "close protocol function" on FAPI service level, i.e. connection closing and close request.
    /// </summary>
    internal class CloseProtocolFunction : FapiProtocolFunctionBase, IFapiCloseProtocolFunction
    {
        private readonly FapiProtocolFunctionQualifiersForClose _actionType;

        private readonly UInt32 _programNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="CloseProtocolFunction"/> class.
        /// </summary>
        public CloseProtocolFunction(FapiProtocolFunctionQualifiersForClose actionType, UInt32 programNumber)
            : base(FapiProtocolFunctions.Close, 4)
        {
            _actionType = actionType;
            _programNumber = programNumber;
            SequenceCounter = 0;
        }

        /// <summary>
        /// Serialize this instance for sending it over the wire.
        /// </summary>
        public override byte[] SerializeRequest()
        {
            var data = new RequestStreamElement32();
            // Request word layout: function in bits 27..31, action type in bits 4..6, program
            // number in bits 0..3.
            data.SetValue(5, 27, (ulong)_function); // Function
            data.SetValue(3, 4, (ulong)_actionType); // Action type
            // Only the low 4 bits of the program number fit, so values above 15 cannot be sent as
            // they are.
            data.SetValue(4, 0, _programNumber);

            return data.ToStream();
        }

        /// <summary>
        /// Gets the sequence counter from the hardware device.
        /// </summary>
        public UInt32 SequenceCounter { get; private set; }

        /// <summary>
        /// Verifies the answer given from the hardware device and extracts this information.
        /// </summary>
        /// <param name="answer">The answer.</param>
        /// <exception cref="System.ArgumentException">Answer buffer larger than expected - answer</exception>
        public override void ParseAnswer(byte[] answer)
        {
            // Shorter answers pass this check but BitConverter needs at least 4 bytes, so they
            // throw ArgumentException there.
            if (answer.Length > ExpectedAnswerLength) throw new ArgumentException("Answer buffer larger than expected", "answer");
            var answerStreamElement = new RequestStreamElement32(BitConverter.ToUInt32(answer, 0));
            // Answer word: result code in bits 0..7, sequence counter in bits 8..23.
            ResultCode = (uint)(FapiProtocolFunctionResult)answerStreamElement.GetValue(8, 0);
            SequenceCounter = (uint)answerStreamElement.GetValue(16, 8);
        }
    }
}
