namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// What a request does with its item: read, write, run a command, or frame and control the
    /// exchange.
    /// </summary>
    public enum FapiRequestMode
    {
        Input,
        Output,
        SetClientInput,
        Command,
        SelectProgram,
        Close,
        Lock,
        Unlock,
        ProtocolFunction,
        EnvironmentalData,
        EnvironmentalDataWithCStatus,
        UnprocessedData,
        UnprocessedAndProcessedData
    }
}
