/*
 * Builds request bytes, parses answer bytes, and reports the expected answer length and the result
 * code.
 */
namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public interface IFapiProtocolFunction
    {
        byte[] SerializeRequest();
        void ParseAnswer(byte[] answer);
        uint ExpectedAnswerLength { get; }
        uint ResultCode { get; }
    }
}
