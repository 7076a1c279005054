/*
 * Copies data from a FapiRequest into an existing FapiExchange target.
 */
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public interface IFapiExchangeAssignment
    {
        void Assign(FapiExchange target, FapiRequest source);
    }
}
