namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// One item of an exchange: what is asked for, its value, and the device's error code once
    /// answered. The kind of item follows from the request mode of its identity.
    /// </summary>
    public class FapiData
    {
        public FapiData(FapiId identity, FapiValue value)
        {
            Identity = identity;
            Value = value;
        }

        public FapiId Identity { get; }
        public FapiValue Value { get; set; }
        public int? ErrorCode { get; set; }

        public bool IsSetter()
        {
            return Identity.Mode == FapiRequestMode.SetClientInput;
        }

        public bool IsGetter()
        {
            return Identity.Mode == FapiRequestMode.Input || Identity.Mode == FapiRequestMode.Output;
        }

        public bool IsCommand()
        {
            return Identity.Mode == FapiRequestMode.Command;
        }

        public bool IsSelectProgram()
        {
            return Identity.Mode == FapiRequestMode.SelectProgram;
        }

        public bool IsClose()
        {
            return Identity.Mode == FapiRequestMode.Close;
        }

        public bool IsLockUnlock()
        {
            return Identity.Mode == FapiRequestMode.Lock || Identity.Mode == FapiRequestMode.Unlock;
        }

        public bool IsProtocolFunction()
        {
            return Identity.Mode == FapiRequestMode.ProtocolFunction;
        }
    }
}
