using System.Collections.Generic;
using System.Linq;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// The items of one program slot, with the work mode and program number they are sent with.
    /// </summary>
    public class FapiDataSet
    {
        public FapiDataSet(IEnumerable<FapiData> data, Workmode workingMode, uint programNumber)
        {
            Data = data.ToList();
            WorkingMode = workingMode;
            ProgramNumber = programNumber;
        }

        public IList<FapiData> Data { get; }
        public Workmode WorkingMode { get; }
        public uint ProgramNumber { get; }
    }
}
