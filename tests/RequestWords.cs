using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests
{
    /// <summary>
    /// Shared by the tests: builds and serializes data sets, reads request bytes as words and
    /// writes answer words into answer buffers, as the device's transport would.
    /// </summary>
    internal static class RequestWords
    {
        public static uint[] Words(byte[] stream)
        {
            return Enumerable.Range(0, stream.Length / 4).Select(i => BitConverter.ToUInt32(stream, i * 4)).ToArray();
        }

        /// <summary>
        /// Copies the words into the answer buffer, cut to its length (a one-byte answer takes the
        /// low byte of the first word).
        /// </summary>
        public static void Answer(FapiData data, params uint[] words)
        {
            var answer = ((FapiRequestData) data).AnswerStream;
            Array.Copy(words.SelectMany(BitConverter.GetBytes).ToArray(), answer, answer.Length);
        }

        public static List<FapiRequestData> Items(FapiRequest request, ProgramSlot slot)
        {
            return request.Data[slot].Data.Cast<FapiRequestData>().ToList();
        }

        public static FapiDataSet DataSet(Workmode workmode, uint programNumber, params FapiData[] data)
        {
            return new FapiDataSet(data, workmode, programNumber);
        }

        public static FapiRequest SerializeIndependent(Workmode workmode, params FapiData[] data)
        {
            return new FapiSerializer(new FapiProtocolFunctionFactory()).Serialize(new FapiExchange(new Dictionary<ProgramSlot, FapiDataSet>
            {
                [ProgramSlot.Independent] = DataSet(workmode, 1, data)
            }));
        }

        public static FapiData Get(uint identifier, uint bitCount = 16)
        {
            return new FapiData(new FapiId(1, identifier, FapiRequestMode.Input), new FapiScalarValue(0, bitCount));
        }
    }
}
