namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// Travels in a 1-bit field. Invalidate and Check are the modes by their use.
    /// </summary>
    public enum AuthenticationMode
    {
        PasswordOnly = 0,
        MutualAuthentication = 1,
        Invalidate = PasswordOnly,
        Check = MutualAuthentication
    }
}
