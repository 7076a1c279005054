/*
 * Requests the protocol version: the request is a single 32-bit word holding only the function
 * code, and the answer is read as one Int32.
 */
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class VersionProtocolFunction : FapiProtocolFunctionBase
    {
        public VersionProtocolFunction() : base(FapiProtocolFunctions.Version, 4)
        {

        }

        public int Version { get; private set; }

        public override byte[] SerializeRequest()
        {
            var element = new RequestStreamElement32(0);
            element.SetValue(5, 27, (uint)_function); //Function

            return element.ToStream();
        }

        public override void ParseAnswer(byte[] answer)
        {
            // Reads four bytes at offset 0 in host byte order; a shorter answer makes BitConverter
            // throw.
            Version = System.BitConverter.ToInt32(answer, 0);
        }
    }
}
