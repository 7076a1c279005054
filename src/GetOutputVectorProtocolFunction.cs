/*
 * Reads a whole output vector. The vector length and the bit width of each value decide how many
 * answer words are expected and how they are unpacked.
 */
namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class GetOutputVectorProtocolFunction : GetVectorProtocolFunction
    {
        public GetOutputVectorProtocolFunction(uint serviceId, uint valueId, uint vectorSize, uint valueBitSize)
            : base(serviceId, valueId, vectorSize, valueBitSize, FapiProtocolFunctions.GetOutputVector)
        {
        }
    }
}
