/*
 * Checks how FapiExchangeAssignment copies answered request items back into the FapiData objects
 * of the exchange they came from. One test runs the full path: serialize, fill answer buffers,
 * deserialize, then assign. The others feed Assign already-answered RegularRequest sets built with
 * Scalar. They cover slot lookup, fallback to the Independent set, placeholders for special modes
 * and the mismatches that throw.
 */
using System;
using System.Collections.Generic;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;
using Xunit;
using static DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests.RequestWords;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests
{
    public class FapiExchangeAssignmentTests
    {
        private static readonly FapiExchangeAssignment _assignment = new FapiExchangeAssignment();

        /// <summary>
        /// Builds an item that looks already answered: an Input in group 1 with a 16-bit value and
        /// ErrorCode 0, so Assign can be tested without the serializer and deserializer.
        /// </summary>
        private static FapiData Scalar(uint identifier, uint value)
        {
            return new FapiData(new FapiId(1, identifier, FapiRequestMode.Input), new FapiScalarValue(value, 16)) { ErrorCode = 0 };
        }

        [Fact]
        public void Assign_AfterSerializeAndDeserialize_PutsAnswersIntoExchange()
        {
            var write = new FapiData(new FapiId(1, 3, FapiRequestMode.SetClientInput), new FapiScalarValue(7, 16));
            var element = new FapiData(new VectorElementFapiId(1, 6, FapiRequestMode.Output, 2), new FapiScalarValue(0, 16));
            // The serializer merges an Independent Store set with the Active set in slot 2 into
            // one slot 2 group. The answers for write and Get(1) therefore come back under slot 2,
            // and Assign must route them to the Independent set.
            var exchange = new FapiExchange(new Dictionary<ProgramSlot, FapiDataSet>
            {
                [ProgramSlot.Independent] = DataSet(Workmode.Store, 1, write, Get(1)),
                [(ProgramSlot) 2] = DataSet(Workmode.Active, 2, Get(4)),
                [(ProgramSlot) 3] = DataSet(Workmode.Store, 3, Get(5), element)
            });
            var factory = new FapiProtocolFunctionFactory();
            var request = new FapiSerializer(factory).Serialize(exchange);
            foreach (var data in request.Data.Values)
            {
                foreach (var item in data.Data)
                {
                    // Getters are answered with identifier times ten, so each value check traces
                    // to one item: Get(1) gives 10, Get(4) 40, Get(5) 50, and the vector element
                    // with identifier 6 gives 60. Every other item gets 0.
                    Answer(item, item.IsGetter() ? item.Identity.Identifier * 10 : 0);
                }
            }
            new FapiDeserializer(factory).Deserialize(request);

            _assignment.Assign(exchange, request);

            Assert.Equal(0, write.ErrorCode);
            Assert.Equal(new FapiScalarValue(10, 16), exchange.Data[ProgramSlot.Independent].Data[1].Value);
            Assert.Equal(new FapiScalarValue(40, 16), exchange.Data[(ProgramSlot) 2].Data[0].Value);
            Assert.Equal(new FapiScalarValue(50, 16), exchange.Data[(ProgramSlot) 3].Data[0].Value);
            Assert.Equal(new FapiScalarValue(60, 16), element.Value);
            Assert.Equal(0, element.ErrorCode);
        }

        [Fact]
        public void Assign_IdMissingFromSlot_FallsBackToIndependentSetAfterSlotOwnItems()
        {
            var independent = DataSet(Workmode.Independent, 1, Get(1), Get(2));
            var active = DataSet(Workmode.Active, 2, Get(1));
            var exchange = new FapiExchange(new Dictionary<ProgramSlot, FapiDataSet> { [ProgramSlot.Independent] = independent, [(ProgramSlot) 2] = active });
            // The request's slot 2 answers carry identifiers 1 and 2, but the Active set holds
            // only identifier 1, so identifier 2 has to be found in the Independent set.
            var request = new RegularRequest(new Dictionary<ProgramSlot, FapiDataSet> { [(ProgramSlot) 2] = DataSet(Workmode.Active, 2, Scalar(1, 5), Scalar(2, 6)) });

            _assignment.Assign(exchange, request);

            Assert.Equal(new FapiScalarValue(5, 16), active.Data[0].Value);
            // The Independent Get(1) stays 0 because the slot's own item takes the answer for
            // identifier 1 first.
            Assert.Equal(new FapiScalarValue(0, 16), independent.Data[0].Value);
            Assert.Equal(new FapiScalarValue(6, 16), independent.Data[1].Value);
        }

        [Fact]
        public void Assign_SpecialRequestMode_AddsPlaceholderThatTakesTheAnswer()
        {
            var target = DataSet(Workmode.Independent, 1);
            var exchange = new FapiExchange(new Dictionary<ProgramSlot, FapiDataSet> { [ProgramSlot.Independent] = target });
            // An EnvironmentalData answer has no counterpart in the empty target set, so Assign
            // adds one placeholder carrying the answer's identity and value.
            var answer = new FapiData(new FapiId(0, 0, FapiRequestMode.EnvironmentalData), new FapiScalarValue(9, 16)) { ErrorCode = 0 };
            var request = new RegularRequest(new Dictionary<ProgramSlot, FapiDataSet> { [ProgramSlot.Independent] = DataSet(Workmode.Independent, 1, answer) });

            _assignment.Assign(exchange, request);

            var placeholder = Assert.Single(target.Data);
            Assert.Equal(answer.Identity, placeholder.Identity);
            Assert.Equal(new FapiScalarValue(9, 16), placeholder.Value);
        }

        [Fact]
        public void Assign_SlotOrIdNotMatched_Throws()
        {
            FapiExchange Exchange(ProgramSlot slot, params FapiData[] data) =>
                new FapiExchange(new Dictionary<ProgramSlot, FapiDataSet> { [slot] = DataSet(Workmode.Independent, 1, data) });
            RegularRequest Request(ProgramSlot slot, params FapiData[] data) =>
                new RegularRequest(new Dictionary<ProgramSlot, FapiDataSet> { [slot] = DataSet(Workmode.Independent, 1, data) });

            // Each call breaks one match and must throw ArgumentOutOfRangeException. This one
            // answers slot 3, which the exchange lacks, and the next sends a second answer with no
            // item to take it.
            Assert.Throws<ArgumentOutOfRangeException>(() => _assignment.Assign(Exchange(ProgramSlot.Independent, Get(1)), Request((ProgramSlot) 3, Scalar(1, 5))));
            Assert.Throws<ArgumentOutOfRangeException>(() => _assignment.Assign(Exchange(ProgramSlot.Independent, Get(1)), Request(ProgramSlot.Independent, Scalar(1, 5), Scalar(2, 6))));
            // Here the exchange item Get(2) is left without any answer.
            Assert.Throws<ArgumentOutOfRangeException>(() => _assignment.Assign(Exchange(ProgramSlot.Independent, Get(1), Get(2)), Request(ProgramSlot.Independent, Scalar(1, 5))));
            var vector = new FapiData(new FapiId(1, 1, FapiRequestMode.Input), new FapiVectorValue(new List<uint> { 5 }, 16));
            // A vector answer for a scalar Get is rejected as well.
            Assert.Throws<ArgumentOutOfRangeException>(() => _assignment.Assign(Exchange(ProgramSlot.Independent, Get(1)), Request(ProgramSlot.Independent, vector)));
        }
    }
}
