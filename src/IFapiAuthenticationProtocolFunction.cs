/*
 * Authentication protocol function that also exposes the K_H_G bytes and its AuthenticationMode.
 */
namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    using FapiFramework.Contracts;

    public interface IFapiAuthenticationProtocolFunction : IFapiProtocolFunction
    {
        byte[] K_H_G { get; }
        AuthenticationMode Mode { get; }
    }
}
