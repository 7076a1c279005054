namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// The shared settings go with slot 1 under either name; other programs are their numbers
    /// cast to ProgramSlot.
    /// </summary>
    public enum ProgramSlot
    {
        Slot1AndIndependent = 1,
        Independent = Slot1AndIndependent
    }
}
