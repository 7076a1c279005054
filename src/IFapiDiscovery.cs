/*
 * Builds discovery requests and parses their answers in pairs: a service index range to a
 * FapiServiceDto, the service count, and the protocol version, plus the version supported locally.
 */
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public interface IFapiDiscovery
    {
        FapiRequest GetDiscoveryRequest(uint indexFrom, uint indexTo);
        FapiRequest GetServiceCountRequest();
        FapiRequest GetFapiProtocolVersionRequest();

        FapiServiceDto ParseServicesRequest(FapiRequest request);
        int ParseServiceCountRequest(FapiRequest request);
        int ParseFapiProtocolVersionRequest(FapiRequest request);
        int GetSupportedProtocolVersion();
    }
}
