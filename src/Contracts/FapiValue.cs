namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// A value sent to or read from the device, with the bit width of each of its entries.
    /// </summary>
    public abstract class FapiValue
    {
        protected FapiValue(uint bitCount)
        {
            BitCount = bitCount;
        }

        public uint BitCount { get; }
    }
}
