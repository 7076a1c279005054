using System;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// How a data set is applied; the flags combine.
    /// </summary>
    [Flags]
    public enum Workmode
    {
        Independent = 0,
        Active = 1,
        Temporary = 2,
        Store = 4,
        EvaluateStatic = 8,
        Lock = 16,
        Unlock = 32
    }
}
