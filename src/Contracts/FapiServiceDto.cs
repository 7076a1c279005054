using System.Collections.Generic;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// The result of a discovery: its result code and the services read before it.
    /// </summary>
    public class FapiServiceDto
    {
        public FapiServiceDto(int resultCode, List<FapiServiceDescriptor> services)
        {
            ResultCode = resultCode;
            Services = services;
        }

        public int ResultCode { get; }
        public IReadOnlyList<FapiServiceDescriptor> Services { get; }
    }
}
