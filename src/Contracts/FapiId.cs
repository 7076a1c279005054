using System;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts
{
    /// <summary>
    /// Names one value or command of a device service and how it is requested; ids with the same
    /// type and fields are equal.
    /// </summary>
    public class FapiId
    {
        public FapiId(uint service, uint identifier, FapiRequestMode mode)
        {
            Service = service;
            Identifier = identifier;
            Mode = mode;
        }

        public uint Service { get; }
        public uint Identifier { get; }
        public FapiRequestMode Mode { get; }

        public override bool Equals(object obj)
        {
            var other = obj as FapiId;
            return other != null && other.GetType() == GetType() && other.Service == Service &&
                   other.Identifier == Identifier && other.Mode == Mode;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Service, Identifier, Mode);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", Service, Identifier, Mode);
        }
    }
}
