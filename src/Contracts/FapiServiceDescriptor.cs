namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// One service the device offers, as read from a discovery answer word.
    /// </summary>
    public class FapiServiceDescriptor
    {
        public FapiServiceDescriptor(int valueType, int valueSize, int serviceId)
        {
            ValueType = valueType;
            ValueSize = valueSize;
            ServiceId = serviceId;
        }

        public int ValueType { get; }
        public int ValueSize { get; }
        public int ServiceId { get; }
    }
}
