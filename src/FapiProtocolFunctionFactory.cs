/*
 * Picks the protocol function object for a FapiData request. Get requests branch on the id's mode,
 * and set requests need SetClientInput. Within each mode, the value's shape decides the command: a
 * scalar value with a vector-element id reads or writes one element, a scalar otherwise is a plain
 * scalar, and a vector value covers the whole vector. Close and authentication commands are built
 * from fixed settings or the given bytes.
 */
using System;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public class FapiProtocolFunctionFactory : IFapiProtocolFunctionFactory
    {
        public IFapiGetProtocolFunction CreateGetCommand(FapiData fapiData)
        {
            if (fapiData == null)
            {
                throw new ArgumentNullException("fapiData", "fapiData cannot be null");
            }

            // Only Output and Input are handled. Every other mode, including SetClientInput,
            // throws.
            switch (fapiData.Identity.Mode)
            {
                case FapiRequestMode.Output:
                    return CreateGetOutputCommand(fapiData);

                case FapiRequestMode.Input:
                    return CreateGetInputCommand(fapiData);

                default:
                    throw new ArgumentException("FapiRequestMode is not supported", "fapiData");
            }
        }

        public IFapiProtocolFunction CreateSetCommand(FapiData fapiData)
        {
            // Unlike CreateGetCommand, this has no null test before reading Identity.
            if (fapiData.Identity.Mode != FapiRequestMode.SetClientInput)
            {
                throw new ArgumentException("FapiRequestMode must be SetClientInput", "fapiData");
            }

            return CreateSetInputCommand(fapiData);
        }

        public IFapiCloseProtocolFunction CreateCloseCommand(FapiData fapiRequestData)
        {
            // The argument is not read. Every close request is JustClose with program number 0.
            var actionType = FapiProtocolFunctionQualifiersForClose.JustClose;
            uint programNumber = 0;
            return new CloseProtocolFunction(actionType, programNumber);
        }

        public IFapiAuthenticationProtocolFunction CreateAuthenticationCommand(byte[] certificate, byte[] kCg, byte[] kCgSign)
        {
            return new AuthenticationProtocolFunction(AuthenticationMode.Check, certificate, kCg, kCgSign);
        }

        public IFapiAuthenticationProtocolFunction CreateInvalidateAuthenticationCommand()
        {
            // Invalidation sends three empty byte arrays in place of the certificate and keys.
            return new AuthenticationProtocolFunction(AuthenticationMode.Invalidate, new byte[0], new byte[0], new byte[0]);
        }

        private IFapiGetProtocolFunction CreateGetInputCommand(FapiData fapiData)
        {
            // The scalar test runs first, so a vector-element id paired with a vector value still
            // goes to the whole-vector command.
            if (fapiData.Value is FapiScalarValue)
            {
                if (fapiData.Identity is VectorElementFapiId)
                    return CreateGetInputVectorElementCommand(fapiData);

                return CreateGetInputScalarCommand(fapiData);
            }

            if (fapiData.Value is FapiVectorValue)
            {
                return CreateGetInputVectorCommand(fapiData);
            }

            // Value types other than scalar and vector are rejected.
            throw new ArgumentException("FapiValue Type is not supported", "fapiData");
        }

        private IFapiProtocolFunction CreateSetInputCommand(FapiData fapiData)
        {
            if (fapiData.Value is FapiScalarValue)
            {
                if (fapiData.Identity is VectorElementFapiId)
                    return CreateSetInputVectorElementCommand(fapiData);

                return CreateSetInputScalarCommand(fapiData);
            }

            if (fapiData.Value is FapiVectorValue)
            {
                return CreateSetInputVectorCommand(fapiData);
            }

            throw new ArgumentException("FapiValue Type is not supported", "fapiData");
        }


        private IFapiGetProtocolFunction CreateGetOutputCommand(FapiData fapiData)
        {
            if (fapiData.Value is FapiScalarValue)
            {
                if (fapiData.Identity is VectorElementFapiId)
                    return CreateGetOutputVectorElementCommand(fapiData);

                return CreateGetOutputScalarCommand(fapiData);
            }

            if (fapiData.Value is FapiVectorValue)
            {
                return CreateGetOutputVectorCommand(fapiData);
            }

            throw new ArgumentException("FapiValue Type is not supported", "fapiData");
        }

        private IFapiProtocolFunction CreateSetInputScalarCommand(FapiData fapiData)
        {
            var value = ((FapiScalarValue)fapiData.Value).Value;
            return new SetInputProtocolFunction(fapiData.Identity.Service, fapiData.Identity.Identifier, value);
        }

        private IFapiGetProtocolFunction CreateGetInputScalarCommand(FapiData fapiData)
        {
            // The flag is true from 32 bits up: BitCount 32 gives true, 31 and 16 give false.
            return new GetInputProtocolFunction(fapiData.Identity.Service, fapiData.Identity.Identifier,
                                                ((FapiScalarValue)fapiData.Value).BitCount > 31);
        }

        private IFapiGetProtocolFunction CreateGetOutputScalarCommand(FapiData fapiData)
        {
            return new GetOutputProtocolFunction(fapiData.Identity.Service, fapiData.Identity.Identifier,
                                                 ((FapiScalarValue)fapiData.Value).BitCount > 31);
        }

        private static IFapiProtocolFunction CreateSetInputVectorElementCommand(FapiData fapiData)
        {
            var scalarValue = (FapiScalarValue)fapiData.Value;
            // The element index comes from the vector-element id, and the value comes from the
            // scalar.
            return new SetInputVectorElementProtocolFunction(fapiData.Identity.Service, fapiData.Identity.Identifier, ((VectorElementFapiId)fapiData.Identity).Index, scalarValue.Value);
        }

        private static IFapiGetProtocolFunction CreateGetInputVectorElementCommand(FapiData fapiData)
        {
            var scalarValue = (FapiScalarValue)fapiData.Value;
            return new GetInputVectorElementProtocolFunction(fapiData.Identity.Service, fapiData.Identity.Identifier, ((VectorElementFapiId)fapiData.Identity).Index, scalarValue.BitCount > 31);
        }

        private static IFapiGetProtocolFunction CreateGetOutputVectorElementCommand(FapiData fapiData)
        {
            var scalarValue = (FapiScalarValue)fapiData.Value;
            return new GetOutputVectorElementProtocolFunction(fapiData.Identity.Service, fapiData.Identity.Identifier, ((VectorElementFapiId)fapiData.Identity).Index, scalarValue.BitCount > 31);
        }

        private IFapiProtocolFunction CreateSetInputVectorCommand(FapiData fapiData)
        {
            var vectorValue = (FapiVectorValue)fapiData.Value;
            // The set command gets the element width and all values. The scalar set above passes
            // no width.
            return new SetInputVectorProtocolFunction(fapiData.Identity.Service, fapiData.Identity.Identifier, vectorValue.BitCount, vectorValue.Values);
        }

        private IFapiGetProtocolFunction CreateGetInputVectorCommand(FapiData fapiData)
        {
            var vectorValue = (FapiVectorValue)fapiData.Value;
            // The number of elements to read is taken from the size of the value passed in. For
            // example, a vector value holding 8 entries asks for 8 elements of BitCount bits each.
            return new GetInputVectorProtocolFunction(fapiData.Identity.Service, fapiData.Identity.Identifier, (uint)vectorValue.Values.Count, vectorValue.BitCount);
        }

        private IFapiGetProtocolFunction CreateGetOutputVectorCommand(FapiData fapiData)
        {
            var vectorValue = (FapiVectorValue)fapiData.Value;
            return new GetOutputVectorProtocolFunction(fapiData.Identity.Service, fapiData.Identity.Identifier, (uint)vectorValue.Values.Count, vectorValue.BitCount);
        }
    }
}
