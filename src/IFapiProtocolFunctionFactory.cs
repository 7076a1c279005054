/*
 * Creates protocol functions: get, set and close from a FapiData, authentication from a
 * certificate with the kCg and kCgSign bytes, and an authentication invalidation that takes no
 * input.
 */
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public interface IFapiProtocolFunctionFactory
    {
        IFapiGetProtocolFunction CreateGetCommand(FapiData fapiData);
        IFapiProtocolFunction CreateSetCommand(FapiData fapiData);
        IFapiCloseProtocolFunction CreateCloseCommand(FapiData fapiData);
        IFapiAuthenticationProtocolFunction CreateAuthenticationCommand(byte[] certificate, byte[] kCg, byte[] kCgSign);
        IFapiAuthenticationProtocolFunction CreateInvalidateAuthenticationCommand();
    }
}
