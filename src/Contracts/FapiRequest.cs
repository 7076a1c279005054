using System.Collections.Generic;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// An exchange whose items are request data, ready to be sent.
    /// </summary>
    public abstract class FapiRequest : FapiExchange
    {
        protected FapiRequest(IDictionary<ProgramSlot, FapiDataSet> data)
            : base(data)
        {
        }
    }
}
