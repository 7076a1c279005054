using System.Collections.Generic;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// The data sets of one exchange with the device, by program slot.
    /// </summary>
    public class FapiExchange
    {
        public FapiExchange(IDictionary<ProgramSlot, FapiDataSet> data)
        {
            Data = data;
        }

        public IDictionary<ProgramSlot, FapiDataSet> Data { get; }
    }
}
