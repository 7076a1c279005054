/*
 * Builds a FapiRequest from the data of a FapiExchange.
 */
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public interface IFapiSerializer
    {
        FapiRequest Serialize(FapiExchange data);
    }
}
