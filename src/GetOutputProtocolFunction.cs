/*
 * Reads one output value, where the flag picks a 4-byte answer or an 8-byte answer for values
 * wider than 31 bits.
 */
namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal sealed class GetOutputProtocolFunction : GetProtocolFunctionBase
    {
        public GetOutputProtocolFunction(uint serviceId, uint valueId, bool valueLarger31Bit)
            : base(serviceId, valueId, valueLarger31Bit, FapiProtocolFunctions.GetOutput)
        {
        }
    }
}
