namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// An authentication request; its answer gives the ephemeral key.
    /// </summary>
    public class FapiAuthenticationRequestData : FapiRequestData
    {
        public FapiAuthenticationRequestData(AuthenticationMode mode, byte[] requestStream, byte[] answerStream)
            : base(requestStream, answerStream)
        {
            Mode = mode;
        }

        public AuthenticationMode Mode { get; }
        public byte[] EphemeralKey { get; set; }
    }
}
