/*
 * Close protocol function that also reports a SequenceCounter.
 */
namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public interface IFapiCloseProtocolFunction : IFapiProtocolFunction
    {
        uint SequenceCounter { get; }
    }
}
