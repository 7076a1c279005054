using System.Collections.Generic;
using System.Linq;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// The parameters of a command, each with its own bit size, so the list itself has no bit
    /// count.
    /// </summary>
    public class FapiCommandParameters : FapiValue
    {
        public FapiCommandParameters(List<FapiCommandDataDescription> parameters)
            : base(0)
        {
            Parameters = parameters;
        }

        public IReadOnlyCollection<FapiCommandDataDescription> Parameters { get; }

        public override bool Equals(object obj)
        {
            var other = obj as FapiCommandParameters;
            return other != null && other.Parameters.SequenceEqual(Parameters);
        }

        public override int GetHashCode()
        {
            return Parameters.Count;
        }
    }
}
