/*
 * Protocol function that returns its result as a list of uint values.
 */
using System.Collections.Generic;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public interface IFapiGetProtocolFunction : IFapiProtocolFunction
    {
        List<uint> ReturnValue { get; }
    }
}
