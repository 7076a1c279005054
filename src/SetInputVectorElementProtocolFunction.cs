/*
 * Set-input request for one element of a vector value: the base stores service, value id and value
 * with the SetInputVectorElement code, and this class adds the element index and its own request
 * encoding.
 */
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class SetInputVectorElementProtocolFunction : SetInputProtocolFunction
    {
        public uint VectorIndex { get; }

        public SetInputVectorElementProtocolFunction(uint service, uint valueId, uint index, uint value) : base(
            service, valueId, value, FapiProtocolFunctions.SetInputVectorElement)
        {
            VectorIndex = index;
        }

        public override byte[] SerializeRequest()
        {
            // Function code, service id, value id and index all share this first 32-bit word.
            var headerElement = new RequestStreamElement32(0);
            headerElement.SetValue(5, 27, (uint) _function); //Function
            headerElement.SetValue(8, 19, ServiceId); //Service Id
            headerElement.SetValue(8, 11, ValueId); //Value Id
            headerElement.SetValue(6, 5, VectorIndex); //Index

            var valueElement = new RequestStreamElement32(Value);

            // The request is 8 bytes, with the header word at offset 0 and the value word at
            // offset 4.
            var buffer = new byte[8];
            System.Buffer.BlockCopy(headerElement.ToStream(), 0, buffer, 0, 4);
            System.Buffer.BlockCopy(valueElement.ToStream(), 0, buffer, 4, 4);

            return buffer;
        }
    }
}
