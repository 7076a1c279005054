using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;
using Xunit;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests
{
    public class FapiSerializerTests
    {
        private static readonly FapiSerializer _serializer = new FapiSerializer(new FapiProtocolFunctionFactory());

        internal static uint[] Words(byte[] stream)
        {
            return Enumerable.Range(0, stream.Length / 4).Select(i => BitConverter.ToUInt32(stream, i * 4)).ToArray();
        }

        internal static FapiDataSet DataSet(Workmode workmode, uint programNumber, params FapiData[] data)
        {
            return new FapiDataSet(data, workmode, programNumber);
        }

        [Fact]
        public void Serialize_ReadAndWriteInIndependentSlot_FramesThemWithSelectAndClose()
        {
            var exchange = new FapiExchange(new Dictionary<ProgramSlot, FapiDataSet>
            {
                [ProgramSlot.Independent] = DataSet(Workmode.Independent, 1,
                    new FapiData(new FapiId(3, 7, FapiRequestMode.SetClientInput), new FapiScalarValue(100, 16)),
                    new FapiData(new FapiId(3, 8, FapiRequestMode.Input), new FapiScalarValue(0, 16)))
            });

            var request = _serializer.Serialize(exchange);

            var items = request.Data[ProgramSlot.Independent].Data.Cast<FapiRequestData>().ToList();
            Assert.Equal(new[] { FapiRequestMode.SelectProgram, FapiRequestMode.SetClientInput, FapiRequestMode.Input, FapiRequestMode.Close },
                         items.Select(i => i.Identity.Mode));
            Assert.Equal(new[] { 0x70000001u }, Words(items[0].RequestStream));
            Assert.Equal(new[] { (2u << 27) | (3u << 19) | (7u << 11) | 100u }, Words(items[1].RequestStream));
            Assert.Equal(new[] { (5u << 27) | (3u << 19) | (8u << 11) }, Words(items[2].RequestStream));
            Assert.Equal(new[] { 0x78000001u }, Words(items[3].RequestStream));
            Assert.Equal(new[] { 1, 1, 4, 4 }, items.Select(i => i.AnswerStream.Length));
        }
    }
}
