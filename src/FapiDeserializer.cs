/*
 * Fills in device answers on a request that has already been sent. For each data item in every
 * data set, it picks a protocol function that matches the item's kind, has it parse the item's
 * AnswerStream, and writes the function's result code into ErrorCode. Set, get and close functions
 * come from the injected factory, while command, select-program, lock and authentication functions
 * are built directly. Get requests also replace Value with the parsed return data, close stores
 * the sequence counter, and authentication stores the ephemeral key, all changed in place on the
 * request.
 */
using System;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public class FapiDeserializer : IFapiDeserializer
    {
        private readonly IFapiProtocolFunctionFactory _protocolFunctionFactory;

        public FapiDeserializer(IFapiProtocolFunctionFactory protocolFunctionFactory)
        {
            _protocolFunctionFactory = protocolFunctionFactory;
        }

        public void Deserialize(FapiRequest fapiRequest)
        {
            if (fapiRequest == null)
                throw new ArgumentNullException("fapiRequest", "fapiRequest cannot be null");

            foreach (var fapiDataSet in fapiRequest.Data.Values)
                foreach (var fapiData in fapiDataSet.Data)
                {
                    // The checks run in a fixed order, so an item that matches several predicates
                    // is handled by the first one, and an item that matches none is left
                    // untouched. Every branch casts to FapiRequestData, so the items must be of
                    // that type.
                    if (fapiData.IsSetter())
                        ParseSetRequest((FapiRequestData) fapiData);
                    else if (fapiData.IsGetter()) ParseGetRequest((FapiRequestData) fapiData);
                    else if (fapiData.IsCommand()) ParseCommand((FapiRequestData) fapiData);
                    else if (fapiData.IsSelectProgram()) ParseSelectProgram((FapiRequestData) fapiData);
                    else if (fapiData.IsClose()) ParseClose((FapiRequestData) fapiData);
                    else if (fapiData.IsLockUnlock()) ParseLocking((FapiRequestData) fapiData);
                    else if (fapiData.IsProtocolFunction()) ParseProtocolFunction((FapiRequestData) fapiData);
                }
        }

        /// <summary>
        /// Set answers yield only a result code, so ErrorCode is the only field updated.
        /// </summary>
        private void ParseSetRequest(FapiRequestData fapiRequestData)
        {
            var protocolFunction = _protocolFunctionFactory.CreateSetCommand(fapiRequestData);

            protocolFunction.ParseAnswer(fapiRequestData.AnswerStream);
            fapiRequestData.ErrorCode = (int)protocolFunction.ResultCode;
        }

        private void ParseGetRequest(FapiRequestData fapiRequestData)
        {
            // Dispatches on the runtime type of the request's current Value, which decides whether
            // one value or a list is read back; any other value type throws.
            if (fapiRequestData.Value is FapiScalarValue)
                ParseGetScalarValueRequest(fapiRequestData);
            else if (fapiRequestData.Value is FapiVectorValue)
                ParseGetVectorRequest(fapiRequestData);
            else
                throw new ArgumentException("FapiValue Type is not supported");
        }

        private static void ParseCommand(FapiRequestData fapiRequestData)
        {
            FapiCommandProtocolFunction protocolFunction;
            // When the value is FapiCommandParameters, its parameter list is passed on. Otherwise
            // the value is cast to FapiVectorValue, and any other type makes that cast throw
            // InvalidCastException.
            var parameters = fapiRequestData.Value as FapiCommandParameters;
            if (parameters != null)
                protocolFunction =
                    new FapiCommandProtocolFunction(fapiRequestData.Identity.Service, fapiRequestData.Identity.Identifier,
                        parameters.Parameters);
            else
                protocolFunction =
                    new FapiCommandProtocolFunction(fapiRequestData.Identity.Service, fapiRequestData.Identity.Identifier,
                        ((FapiVectorValue) fapiRequestData.Value).Values, fapiRequestData.Value.BitCount);
            protocolFunction.ParseAnswer(fapiRequestData.AnswerStream);
            fapiRequestData.ErrorCode = (int)protocolFunction.ResultCode;
        }

        private void ParseProtocolFunction(FapiRequestData fapiData)
        {
            // FapiAuthenticationRequestData is the only supported protocol-function request; its
            // Mode is passed to the function that parses the answer.
            var requestData = fapiData as FapiAuthenticationRequestData;

            if (requestData == null)
                throw new ArgumentException("FapiRequestData with unsupported protocol function");
            var authenticationProtocolFunction = new AuthenticationProtocolFunction(requestData.Mode);

            authenticationProtocolFunction.ParseAnswer(requestData.AnswerStream);

            requestData.ErrorCode = (int)authenticationProtocolFunction.ResultCode;

            // The key read from the answer is copied onto the request so the caller can use it.
            requestData.EphemeralKey = authenticationProtocolFunction.K_H_G;
        }

        private static void ParseSelectProgram(FapiRequestData fapiRequestData)
        {
            var protocolFunction = new SelectProgramProtocolFunction(0);

            protocolFunction.ParseAnswer(fapiRequestData.AnswerStream);
            fapiRequestData.ErrorCode = (int)protocolFunction.ResultCode;
        }

        private void ParseClose(FapiRequestData fapiRequestData)
        {
            var protocolFunction = _protocolFunctionFactory.CreateCloseCommand(fapiRequestData);

            protocolFunction.ParseAnswer(fapiRequestData.AnswerStream);

            fapiRequestData.ErrorCode = (int)protocolFunction.ResultCode;
            // The answer's sequence counter replaces Value as a scalar of 16 bits
            // (sizeof(ushort)*8 = 2*8).
            fapiRequestData.Value = new FapiScalarValue(protocolFunction.SequenceCounter, sizeof(ushort)*8);
        }

        private static void ParseLocking(FapiRequestData fapiRequestData)
        {
            var protocolFunction = new LockProtocolFunction(false);

            protocolFunction.ParseAnswer(fapiRequestData.AnswerStream);
            fapiRequestData.ErrorCode = (int) protocolFunction.ResultCode;
        }

        private void ParseGetScalarValueRequest(FapiRequestData fapiRequestData)
        {
            var protocolFunction = _protocolFunctionFactory.CreateGetCommand(fapiRequestData);

            protocolFunction.ParseAnswer(fapiRequestData.AnswerStream);

            // On a non-zero result code the old Value is kept and only ErrorCode is set, so
            // callers must check ErrorCode before using Value.
            if (IsResultCodeError(protocolFunction.ResultCode))
            {
                fapiRequestData.ErrorCode = (int) protocolFunction.ResultCode;    
                return;
            }
            // Only the first returned value is used, keeping the bit count of the original request
            // value; ErrorCode 0 marks success.
            fapiRequestData.Value = new FapiScalarValue(protocolFunction.ReturnValue.First(), fapiRequestData.Value.BitCount);
            fapiRequestData.ErrorCode = 0;
        }

        private static bool IsResultCodeError(uint code)
        {
            // Zero means success, and any other code counts as an error.
            return code != 0;
        }

        private void ParseGetVectorRequest(FapiRequestData fapiRequestData)
        {
            var protocolFunction = _protocolFunctionFactory.CreateGetCommand(fapiRequestData);

            protocolFunction.ParseAnswer(fapiRequestData.AnswerStream);

            if (IsResultCodeError(protocolFunction.ResultCode))
            {
                fapiRequestData.ErrorCode = (int) protocolFunction.ResultCode;
                return;
            }
            // All returned values become the new vector, with the bit count taken from the
            // request's previous Value.
            fapiRequestData.Value = new FapiVectorValue(protocolFunction.ReturnValue, fapiRequestData.Value.BitCount);
            fapiRequestData.ErrorCode = 0;
        }
    }
}
