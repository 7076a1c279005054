/*
 * Reads a whole input vector. The vector length and the bit width of each value decide how many
 * answer words are expected and how they are unpacked.
 */
namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class GetInputVectorProtocolFunction : GetVectorProtocolFunction
    {
        public GetInputVectorProtocolFunction(uint serviceId, uint valueId, uint vectorSize, uint valueBitSize)
            : base(serviceId, valueId, vectorSize, valueBitSize, FapiProtocolFunctions.GetInputVector)
        {
        }
    }
}
