/*
 * The concrete request type; it only hands its data sets by slot to FapiRequest.
 */
using System.Collections.Generic;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    public class RegularRequest : FapiRequest
    {
        public RegularRequest(IDictionary<ProgramSlot, FapiDataSet> data)
            : base(data)
        {
        }
    }
}
