using System;
using System.Collections.Generic;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    /// <summary>
    /// Authentication protocol function
    /// </summary>
    internal class AuthenticationProtocolFunction : FapiProtocolFunctionBase, IFapiAuthenticationProtocolFunction
    {
        /// <summary>
        /// Builds the authentication request and parses the result code, and for mutual
        /// authentication the returned 64-byte K_H_G.
        /// </summary>
        private readonly AuthenticationMode _mode;
        private readonly byte[] _certificate;
        private readonly byte[] _k_c_G;
        private readonly byte[] _k_c_G_sign;

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationProtocolFunction"/> class.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public AuthenticationProtocolFunction(AuthenticationMode mode)
            : base(FapiProtocolFunctions.Authentication, CalculateExpectedAnswerLength(mode))
        {
            _mode = mode;
        }

        /// <summary>
        /// Mutual authentication.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="certificate">The certificate.</param>
        /// <param name="kCG">The k_C_G.</param>
        /// <param name="kCGSign">The k_C_G_sign.</param>
        public AuthenticationProtocolFunction(AuthenticationMode mode, byte[] certificate, byte[] kCG, byte[] kCGSign)
            :this(mode)
        {
            // The chained constructor has already set the mode; this constructor also stores the
            // three byte arrays for mutual authentication.
            _mode = mode;
            _certificate = certificate;
            _k_c_G = kCG;
            _k_c_G_sign = kCGSign;
        }

        /// <summary>
        /// Calculates the length of the expected answer.
        /// </summary>
        /// <param name="mode">The mode.</param>
        private static uint CalculateExpectedAnswerLength(AuthenticationMode mode)
        {
            // Mutual authentication expects a 4-byte status word followed by 64 bytes, for 68 in
            // all; other modes expect only the 4-byte word.
            return mode == AuthenticationMode.MutualAuthentication ? 4U + 64U : 4U;
        }

        /// <summary>
        /// Gets the k_H_G.
        /// </summary>
        /// <value>
        /// The k_H_G.
        /// </value>
        public byte[] K_H_G { get; private set; }

        public AuthenticationMode Mode
        {
            get { return _mode; }
        }

        /// <summary>
        /// Serializes the request.
        /// </summary>
        public override byte[] SerializeRequest()
        {
            var requestStream = new RequestStreamElement32(0);

            // The function id and the mode are packed into a single 32-bit header element.
            requestStream.SetValue(5, 27, (uint)_function);
            requestStream.SetValue(1, 0, (uint)_mode);

            var result = new List<byte>();

            result.AddRange(requestStream.ToStream());

            // Only mutual authentication appends certificate, k_C_G and its signature after the
            // header, in that order; all three must be non-null here.
            if (_mode == AuthenticationMode.MutualAuthentication)
            {
                result.AddRange(_certificate);
                result.AddRange(_k_c_G);
                result.AddRange(_k_c_G_sign);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Parses the answer.
        /// </summary>
        /// <param name="answer">The answer.</param>
        public override void ParseAnswer(byte[] answer)
        {
            // Answers longer than the expected length are rejected; shorter ones are not checked
            // here.
            if(answer.Length > ExpectedAnswerLength)
                throw new ArgumentException("Array too large");
            // In password-only mode the answer is not read and the result is always zero.
            if (_mode == AuthenticationMode.PasswordOnly)
            {
                ResultCode = uint.MinValue;
            }
            else
            {
                var raw = BitConverter.ToUInt32(answer, 0);
                // The top bit flags failure; when it is zero, bytes 4 to 67 hold K_H_G.
                ResultCode = raw >> 31;
                if (ResultCode == 0)
                {
                    K_H_G = new byte[64];
                    Buffer.BlockCopy(answer, 4, K_H_G, 0, 64);
                }
                else
                {
                    // On failure the low 31 bits form the code, e.g. raw 0x80000005 gives
                    // ResultCode 5.
                    ResultCode = raw & 0x7FFFFFFF;
                }
            }
        }
    }
}
