/*
 * Common base for protocol functions. It keeps the function code that subclasses write into each
 * request and the byte count an answer should have. It also keeps a ResultCode that starts at 0
 * and is set by ParseAnswer.
 */
namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public abstract class FapiProtocolFunctionBase : IFapiProtocolFunction
    {
        protected FapiProtocolFunctionBase(FapiProtocolFunctions function, uint expectedAnswerLength)
        {
            _function = function;
            ExpectedAnswerLength = expectedAnswerLength;
            ResultCode = 0;
        }

        protected FapiProtocolFunctions _function { get; }
        public uint ExpectedAnswerLength { get; protected set; }
        public uint ResultCode { get; protected set; }

        public abstract byte[] SerializeRequest();
        public abstract void ParseAnswer(byte[] answer);

    }
}
