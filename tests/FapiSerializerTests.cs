/*
 * Pins down the request bytes FapiSerializer writes for each kind of item, reading the streams
 * back as 32-bit words. Expected words are written as bit fields: a mode code at bit 27, group at
 * 19, identifier at 11, a word count or vector index at 5, and a value or number in the low bits.
 * The tests also fix how items are ordered and framed by select and close, where lock, unlock and
 * commands go, and how the Independent set merges into the active slot. A final test checks that
 * packed vector answers deserialize back into values.
 */
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;
using Xunit;
using static DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests.RequestWords;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests
{
    public class FapiSerializerTests
    {
        private static readonly FapiProtocolFunctionFactory _factory = new FapiProtocolFunctionFactory();
        private static readonly FapiSerializer _serializer = new FapiSerializer(_factory);

        [Fact]
        public void Serialize_ReadAndWriteInIndependentSlot_FramesThemWithSelectAndClose()
        {
            var request = SerializeIndependent(Workmode.Independent,
                new FapiData(new FapiId(3, 7, FapiRequestMode.SetClientInput), new FapiScalarValue(100, 16)),
                new FapiData(new FapiId(3, 8, FapiRequestMode.Input), new FapiScalarValue(0, 16)));

            var items = Items(request, ProgramSlot.Independent);
            Assert.Equal(new[] { FapiRequestMode.SelectProgram, FapiRequestMode.SetClientInput, FapiRequestMode.Input, FapiRequestMode.Close },
                         items.Select(i => i.Identity.Mode));
            // 0x70000001 equals (14u << 27) | 1, and 0x78000001 equals (15u << 27) | 1. These are
            // the select and close forms the other tests write with shifts.
            Assert.Equal(new[] { 0x70000001u }, Words(items[0].RequestStream));
            // The value 100 fits in the low bits of the set word, so no payload word follows.
            Assert.Equal(new[] { (2u << 27) | (3u << 19) | (7u << 11) | 100u }, Words(items[1].RequestStream));
            Assert.Equal(new[] { (5u << 27) | (3u << 19) | (8u << 11) }, Words(items[2].RequestStream));
            Assert.Equal(new[] { 0x78000001u }, Words(items[3].RequestStream));
            // Select and the set are answered with one byte each; the read and close are answered
            // with a full word.
            Assert.Equal(new[] { 1, 1, 4, 4 }, items.Select(i => i.AnswerStream.Length));
        }

        [Fact]
        public void Serialize_LockedGroup_OrdersLockSelectReadsCloseCommandsUnlock()
        {
            var request = SerializeIndependent(Workmode.Lock | Workmode.Unlock,
                new FapiData(new FapiId(2, 9, FapiRequestMode.Command), new FapiVectorValue(new List<uint> { 1 }, 8)),
                Get(1));

            var items = Items(request, ProgramSlot.Independent);
            // Lock opens the group and Unlock ends it, and the read sits inside select and close.
            // The command goes after close, outside that frame, even though it was listed first.
            Assert.Equal(new[] { FapiRequestMode.Lock, FapiRequestMode.SelectProgram, FapiRequestMode.Input, FapiRequestMode.Close, FapiRequestMode.Command, FapiRequestMode.Unlock },
                         items.Select(i => i.Identity.Mode));
            // Lock carries 1 in its low bits; Unlock carries nothing.
            Assert.Equal(new[] { (16u << 27) | 1u }, Words(items[0].RequestStream));
            Assert.Equal(new[] { 16u << 27 }, Words(items[5].RequestStream));
        }

        [Fact]
        public void Serialize_Commands_PackEachFormAndGoOutUnframed()
        {
            var request = SerializeIndependent(Workmode.Store,
                new FapiData(new FapiId(2, 9, FapiRequestMode.Command), new FapiVectorValue(new List<uint> { 1, 2, 3 }, 16)),
                new FapiData(new FapiId(2, 10, FapiRequestMode.Command), new FapiCommandParameters(new List<FapiCommandDataDescription>
                {
                    new FapiCommandDataDescription(5, 20), new FapiCommandDataDescription(6, 10), new FapiCommandDataDescription(7, 8)
                })));

            var items = Items(request, ProgramSlot.Independent);
            // A set holding only commands gets no select or close.
            Assert.All(items, i => Assert.Equal(FapiRequestMode.Command, i.Identity.Mode));
            // Three 16-bit values pack two per word: 0x00020001 holds 1 and 2 << 16, and 3 takes a
            // second word, so the count field is 2.
            Assert.Equal(new[] { (11u << 27) | (2u << 19) | (9u << 11) | (2u << 5), 0x00020001u, 3u }, Words(items[0].RequestStream));
            // Parameters pack by their own widths. The 20-bit 5 and the 10-bit 6 fill 30 bits of
            // the first word, and the 8-bit 7 does not fit the 2 bits left, so it starts a second
            // word, giving a count of 2.
            Assert.Equal(new[] { (11u << 27) | (2u << 19) | (10u << 11) | (2u << 5), 5u | (6u << 20), 7u }, Words(items[1].RequestStream));
        }

        /// <summary>
        /// The close qualifier at bit 4 follows the work mode flags. Store gives 1 and Active gives
        /// 2, EvaluateStatic with Store and Active gives 7, and Independent and Temporary give 0.
        /// </summary>
        [Theory]
        [InlineData(Workmode.Independent, 0u)]
        [InlineData(Workmode.Temporary, 0u)]
        [InlineData(Workmode.Store, 1u)]
        [InlineData(Workmode.Active, 2u)]
        [InlineData(Workmode.EvaluateStatic | Workmode.Store | Workmode.Active, 7u)]
        public void Serialize_CloseQualifier_FollowsWorkmode(Workmode workmode, uint qualifier)
        {
            var close = Items(SerializeIndependent(workmode, Get(1)), ProgramSlot.Independent).Last();

            Assert.Equal(new[] { (15u << 27) | (qualifier << 4) | 1u }, Words(close.RequestStream));
        }

        [Fact]
        public void Serialize_IndependentAndActiveSets_MergeIntoActiveGroupWithDuplicateOnce()
        {
            var request = _serializer.Serialize(new FapiExchange(new Dictionary<ProgramSlot, FapiDataSet>
            {
                [ProgramSlot.Independent] = DataSet(Workmode.Store, 1, Get(1), Get(2)),
                [(ProgramSlot) 2] = DataSet(Workmode.Active, 2, Get(2), Get(4)),
                [(ProgramSlot) 3] = DataSet(Workmode.Temporary, 5, Get(5))
            }));

            // The Independent set gets no slot of its own in the request; its items join the
            // Active group in slot 2.
            Assert.Equal(new[] { (ProgramSlot) 2, (ProgramSlot) 3 }, request.Data.Keys.OrderBy(k => k));
            var active = Items(request, (ProgramSlot) 2);
            // Identifier 2 is in both sets but is sent once; the zeros are the select and close
            // around the group.
            Assert.Equal(new uint[] { 0, 1, 2, 4, 0 }, active.Select(i => i.Identity.Identifier));
            Assert.Equal(new[] { (14u << 27) | 2u }, Words(active[0].RequestStream));
            // Qualifier 3 is the merged work mode Store | Active.
            Assert.Equal(new[] { (15u << 27) | (3u << 4) | 2u }, Words(active[4].RequestStream));
            Assert.Equal(Workmode.Store | Workmode.Active, request.Data[(ProgramSlot) 2].WorkingMode);
            var inactive = Items(request, (ProgramSlot) 3);
            Assert.Equal(new uint[] { 0, 5, 0 }, inactive.Select(i => i.Identity.Identifier));
            // The select carries 3, the slot, not the set's program number 5.
            Assert.Equal(new[] { (14u << 27) | 3u }, Words(inactive[0].RequestStream));
            Assert.Equal(new[] { (15u << 27) | 3u }, Words(inactive[2].RequestStream));
        }

        [Fact]
        public void Serialize_Sets_UseShortFormUpTo1023AndLongFormAbove()
        {
            var request = SerializeIndependent(Workmode.Independent,
                new FapiData(new FapiId(1, 3, FapiRequestMode.SetClientInput), new FapiScalarValue(1023, 16)),
                new FapiData(new FapiId(1, 4, FapiRequestMode.SetClientInput), new FapiScalarValue(1024, 16)),
                new FapiData(new VectorElementFapiId(1, 5, FapiRequestMode.SetClientInput, 6), new FapiScalarValue(9, 16)));

            var items = Items(request, ProgramSlot.Independent);
            // Up to 1023 the value fits in the set word's low ten bits.
            Assert.Equal(new[] { (2u << 27) | (1u << 19) | (3u << 11) | 1023u }, Words(items[1].RequestStream));
            // 1024 needs an eleventh bit, so bit 10 flags the long form and the value follows in
            // its own word.
            Assert.Equal(new[] { (2u << 27) | (1u << 19) | (4u << 11) | (1u << 10), 1024u }, Words(items[2].RequestStream));
            // A vector element set uses mode code 4, puts index 6 in the field at bit 5 and sends
            // the value in a following word.
            Assert.Equal(new[] { (4u << 27) | (1u << 19) | (5u << 11) | (6u << 5), 9u }, Words(items[3].RequestStream));
        }

        [Fact]
        public void Serialize_Vectors_PackWholeValuesPerWordInSetAndGet()
        {
            var request = SerializeIndependent(Workmode.Independent,
                new FapiData(new FapiId(1, 6, FapiRequestMode.SetClientInput), new FapiVectorValue(new List<uint> { 1, 2, 3, 4, 5, 6, 7 }, 10)),
                new FapiData(new FapiId(1, 7, FapiRequestMode.Output), new FapiVectorValue(new List<uint>(new uint[7]), 10)));

            var items = Items(request, ProgramSlot.Independent);
            // Seven 10-bit values pack three per word (30 bits), which leaves 7 alone in the third
            // word, so the count is 3.
            Assert.Equal(new[] { (3u << 27) | (1u << 19) | (6u << 11) | (3u << 5), 1u | (2u << 10) | (3u << 20), 4u | (5u << 10) | (6u << 20), 7u },
                         Words(items[1].RequestStream));
            var get = items[2];
            // The get of seven 10-bit values asks for 4 answer words, one more than the three
            // packed value words.
            Assert.Equal(new[] { (9u << 27) | (1u << 19) | (7u << 11) | (4u << 5) }, Words(get.RequestStream));
            // The answer's first word is 0, and the next three hold 11 to 17 in the same
            // three-per-word layout.
            Answer(get, 0, 11u | (12u << 10) | (13u << 20), 14u | (15u << 10) | (16u << 20), 17u);
            // The other items are given zero answers before Deserialize runs over the whole
            // request.
            Answer(items[0], 0);
            Answer(items[1], 0);
            Answer(items[3], 0);

            new FapiDeserializer(_factory).Deserialize(request);

            Assert.Equal(new uint[] { 11, 12, 13, 14, 15, 16, 17 }, ((FapiVectorValue) get.Value).Values);
        }
    }
}
