/*
 * Fills the answer buffers of serialized requests by hand and checks what FapiDeserializer writes
 * into each request item: values, error codes and the sequence counter.
 */
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;
using Xunit;
using static DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests.RequestWords;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests
{
    public class FapiDeserializerTests
    {
        private static readonly FapiDeserializer _deserializer = new FapiDeserializer(new FapiProtocolFunctionFactory());

        [Fact]
        public void Deserialize_AnsweredGroup_FillsValuesErrorCodesAndSequenceCounter()
        {
            // Four items under Lock, Unlock and Store serialize to eight request items, so the
            // answers below are matched by position, not by item.
            var request = SerializeIndependent(Workmode.Lock | Workmode.Unlock | Workmode.Store,
                Get(1),
                new FapiData(new FapiId(1, 2, FapiRequestMode.Output), new FapiScalarValue(0, 32)),
                new FapiData(new FapiId(1, 3, FapiRequestMode.SetClientInput), new FapiScalarValue(5, 16)),
                new FapiData(new FapiId(2, 1, FapiRequestMode.Command), new FapiCommandParameters(new List<FapiCommandDataDescription> { new FapiCommandDataDescription(1, 8) })));
            var items = Items(request, ProgramSlot.Independent);
            // The Output item of (1, 2) is function 8, with the service at bit 19, the identifier
            // at bit 11 and bit 10 set; its 32-bit value, 0xFFFFFFF0, is read whole from the
            // second answer word.
            Assert.Equal(new[] { (8u << 27) | (1u << 19) | (2u << 11) | (1u << 10) }, Words(items[3].RequestStream));
            // Single-word answers 2 and 3 become error codes; 7 << 8 leaves result code 0 in the
            // low byte and yields 7 as a 16-bit value.
            uint[][] answers = { new[] { 0u }, new[] { 0u }, new[] { 42u }, new[] { 0u, 0xFFFFFFF0u }, new[] { 2u }, new[] { 7u << 8 }, new[] { 3u }, new[] { 0u } };
            for (var i = 0; i < items.Count; i++)
            {
                Answer(items[i], answers[i]);
            }

            _deserializer.Deserialize(request);

            Assert.Equal(new int?[] { 0, 0, 0, 0, 2, 0, 3, 0 }, items.Select(i => i.ErrorCode));
            Assert.Equal(new FapiScalarValue(42, 16), items[2].Value);
            Assert.Equal(new FapiScalarValue(0xFFFFFFF0, 32), items[3].Value);
            Assert.Equal(new FapiScalarValue(7, 16), items[5].Value);
        }

        [Fact]
        public void Deserialize_ErrorAnswer_KeepsValueAndSetsErrorCode()
        {
            var scalar = Get(1);
            var vector = new FapiData(new FapiId(1, 2, FapiRequestMode.Input), new FapiVectorValue(new List<uint> { 4, 4 }, 8));
            var request = SerializeIndependent(Workmode.Independent, scalar, vector);
            var items = Items(request, ProgramSlot.Independent);
            // Every item first gets two zero words, then items 1 and 2 get error words.
            items.ForEach(i => Answer(i, 0, 0));
            Answer(items[1], 0x80000005);
            Answer(items[2], 0x80000006, 0);

            _deserializer.Deserialize(request);

            // 0x80000005 has the top bit set, giving error code 5, and the item keeps its original
            // value object rather than a parsed one.
            Assert.Equal(5, items[1].ErrorCode);
            Assert.Same(scalar.Value, items[1].Value);
            Assert.Equal(6, items[2].ErrorCode);
            Assert.Same(vector.Value, items[2].Value);
        }
    }
}
