namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// Result code of a protocol function's answer; any value other than Success is the device's
    /// error code.
    /// </summary>
    public enum FapiProtocolFunctionResult
    {
        Success = 0
    }
}
