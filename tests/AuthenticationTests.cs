/*
 * Checks the authentication requests from FapiProtocolFunctionFactory: the words they send, the
 * answer length they expect, and how a success or failure answer reaches both the function and the
 * request data after deserializing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;
using Xunit;
using static DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests.RequestWords;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests
{
    public class AuthenticationTests
    {
        private static readonly FapiProtocolFunctionFactory _factory = new FapiProtocolFunctionFactory();

        /// <summary>
        /// Wraps one item in a slot 1 group and deserializes it; the returned object is the one the
        /// deserializer filled in place.
        /// </summary>
        private static FapiAuthenticationRequestData Deserialize(IFapiAuthenticationProtocolFunction function, byte[] answer)
        {
            var data = new FapiAuthenticationRequestData(function.Mode, function.SerializeRequest(), answer);
            new FapiDeserializer(_factory).Deserialize(new RegularRequest(new Dictionary<ProgramSlot, FapiDataSet>
            {
                [ProgramSlot.Independent] = DataSet(Workmode.Independent, 1, data)
            }));
            return data;
        }

        [Fact]
        public void Authentication_SuccessAnswer_GivesKeyToFunctionAndRequestData()
        {
            var function = _factory.CreateAuthenticationCommand(new byte[] { 1, 2, 3, 4 }, new byte[] { 5, 6 }, new byte[] { 7 });
            var request = function.SerializeRequest();
            var key = Enumerable.Range(1, 64).Select(i => (byte) i).ToArray();
            var answer = new byte[4].Concat(key).ToArray();

            Assert.Equal(AuthenticationMode.MutualAuthentication, function.Mode);
            // Function 12 sits at bit 27 and bit 0 carries the mode, 1 for mutual authentication;
            // the three byte arrays follow the header word in order.
            Assert.Equal((12u << 27) | 1u, BitConverter.ToUInt32(request, 0));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7 }, request.Skip(4));
            // 68 bytes: a 4-byte result word and the 64-byte key taken from the bytes after it.
            Assert.Equal(68u, function.ExpectedAnswerLength);
            function.ParseAnswer(answer);
            Assert.Equal(0u, function.ResultCode);
            Assert.Equal(key, function.K_H_G);
            var data = Deserialize(function, answer);
            Assert.Equal(0, data.ErrorCode);
            Assert.Equal(key, data.EphemeralKey);
        }

        [Fact]
        public void InvalidateAuthentication_FourByteAnswer_Parses()
        {
            var function = _factory.CreateInvalidateAuthenticationCommand();

            Assert.Equal(AuthenticationMode.PasswordOnly, function.Mode);
            // With PasswordOnly, value 0, the mode bit stays clear and the answer is the result
            // word alone.
            Assert.Equal(new[] { 12u << 27 }, Words(function.SerializeRequest()));
            Assert.Equal(4u, function.ExpectedAnswerLength);
            Assert.Equal(0, Deserialize(function, new byte[4]).ErrorCode);
        }

        [Fact]
        public void Authentication_FailureBit_GivesCodeAndNoKey()
        {
            var function = _factory.CreateAuthenticationCommand(new byte[0], new byte[0], new byte[0]);
            var answer = new byte[68];
            // The top bit marks failure and the low bits give code 5; the key bytes after it are
            // then not taken.
            BitConverter.GetBytes(0x80000005u).CopyTo(answer, 0);

            var data = Deserialize(function, answer);

            Assert.Equal(5, data.ErrorCode);
            Assert.Null(data.EphemeralKey);
        }

        [Fact]
        public void Deserialize_ProtocolFunctionThatIsNoAuthentication_Throws()
        {
            // A service count request is a protocol function but not an authentication, and the
            // deserializer rejects it.
            var request = new FapiDiscovery().GetServiceCountRequest();

            Assert.Throws<ArgumentException>(() => new FapiDeserializer(_factory).Deserialize(request));
        }
    }
}
