/*
 * Deserializes a FapiRequest in place; the method returns nothing.
 */
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public interface IFapiDeserializer
    {
        void Deserialize(FapiRequest fapiRequest);
    }
}
