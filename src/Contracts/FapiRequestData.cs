using DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// An item together with the request bytes sent for it and the buffer its answer is read into.
    /// Two are equal by FapiRequestDataEqualityComparer, so a request is sent once per group.
    /// </summary>
    public class FapiRequestData : FapiData
    {
        private static readonly FapiRequestDataEqualityComparer _equalityComparer = new FapiRequestDataEqualityComparer();

        public FapiRequestData(FapiId identity, FapiValue value, byte[] requestStream, byte[] answerStream)
            : base(identity, value)
        {
            RequestStream = requestStream;
            AnswerStream = answerStream;
        }

        /// <summary>
        /// A raw protocol-function request, with the placeholder identity and value of the
        /// framing requests.
        /// </summary>
        public FapiRequestData(byte[] requestStream, byte[] answerStream)
            : this(new FapiId(0, 0, FapiRequestMode.ProtocolFunction), new FapiScalarValue(0, 4), requestStream, answerStream)
        {
        }

        public byte[] RequestStream { get; }
        public byte[] AnswerStream { get; }

        public override bool Equals(object obj)
        {
            return _equalityComparer.Equals(this, obj as FapiRequestData);
        }

        public override int GetHashCode()
        {
            return _equalityComparer.GetHashCode(this);
        }
    }
}
