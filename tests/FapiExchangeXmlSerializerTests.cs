/*
 * Round-trips exchanges and serialized requests through FapiExchangeXmlSerializer. It checks that
 * slots, work modes, program numbers, items, error codes and runtime item types come back
 * unchanged. Exchange() spreads a scalar with an error code, a vector element, a vector and
 * command parameters over two slots, so four value kinds pass through the XML. Malformed XML must
 * be rejected with a message naming the problem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;
using Xunit;
using static DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests.RequestWords;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Tests
{
    public class FapiExchangeXmlSerializerTests
    {
        private static readonly FapiExchangeXmlSerializer _xmlSerializer = new FapiExchangeXmlSerializer();

        private static FapiExchange Exchange()
        {
            return new FapiExchange(new Dictionary<ProgramSlot, FapiDataSet>
            {
                [ProgramSlot.Independent] = DataSet(Workmode.Active | Workmode.Store, 1,
                    new FapiData(new FapiId(1, 2, FapiRequestMode.Input), new FapiScalarValue(300, 16)) { ErrorCode = 3 },
                    new FapiData(new VectorElementFapiId(1, 3, FapiRequestMode.Output, 4), new FapiScalarValue(5, 32)),
                    new FapiData(new FapiId(1, 4, FapiRequestMode.SetClientInput), new FapiVectorValue(new List<uint> { 6, 7 }, 8))),
                [(ProgramSlot) 2] = DataSet(Workmode.Temporary, 2,
                    new FapiData(new FapiId(2, 5, FapiRequestMode.Command), new FapiCommandParameters(new List<FapiCommandDataDescription>
                    {
                        new FapiCommandDataDescription(8, 20), new FapiCommandDataDescription(9, 4)
                    })))
            });
        }

        /// <summary>
        /// Compares two exchanges slot by slot with the given item comparer. An expected item with
        /// no ErrorCode must read back as 0, not null. Each item must keep its runtime type, so
        /// request items read back as FapiRequestData.
        /// </summary>
        private static void AssertSameExchange<T>(FapiExchange expected, FapiExchange actual, IEqualityComparer<T> comparer) where T : FapiData
        {
            Assert.Equal(expected.Data.Keys.OrderBy(k => k), actual.Data.Keys.OrderBy(k => k));
            foreach (var slot in expected.Data.Keys)
            {
                Assert.Equal(expected.Data[slot].WorkingMode, actual.Data[slot].WorkingMode);
                Assert.Equal(expected.Data[slot].ProgramNumber, actual.Data[slot].ProgramNumber);
                Assert.Equal(expected.Data[slot].Data.Cast<T>(), actual.Data[slot].Data.Cast<T>(), comparer);
                Assert.Equal(expected.Data[slot].Data.Select(d => (int?) (d.ErrorCode ?? 0)), actual.Data[slot].Data.Select(d => d.ErrorCode));
                Assert.Equal(expected.Data[slot].Data.Select(d => d.GetType()), actual.Data[slot].Data.Select(d => d.GetType()));
            }
        }

        [Fact]
        public void Exchange_StoredAsXml_ReadsBackEqual()
        {
            var exchange = Exchange();

            var readBack = _xmlSerializer.Deserialize(_xmlSerializer.Serialize(exchange));

            AssertSameExchange(exchange, readBack, new FapiDataEqualityComparer());
        }

        [Fact]
        public void SerializedRequest_StoredAsXml_ReadsBackWithItsBytes()
        {
            var request = new FapiSerializer(new FapiProtocolFunctionFactory()).Serialize(Exchange());
            // Fills the second Independent item's answer buffer before storing, so the round trip
            // is checked with answer bytes present.
            Answer(request.Data[ProgramSlot.Independent].Data[1], 300);

            var readBack = _xmlSerializer.Deserialize(_xmlSerializer.Serialize(request));

            AssertSameExchange(request, readBack, new FapiRequestDataEqualityComparer());
        }

        [Fact]
        public void Deserialize_MissingAttributeOrUnknownValueType_Throws()
        {
            var xml = _xmlSerializer.Serialize(Exchange());
            // Only slot 2's set has program number 2, so exactly one attribute is removed.
            var withoutProgramNumber = xml.Replace(" ProgramNumber=\"2\"", "");
            // Replaces the scalar value's type name with the name given to string, which the
            // reader must report as an unknown value type.
            var unknownValueType = xml.Replace(XmlTypeNameProvider.GetTypeName(typeof(FapiScalarValue)), XmlTypeNameProvider.GetTypeName(typeof(string)));

            // Assert.Throws matches the exact type, so the reader must throw a plain Exception
            // here, not a subclass.
            Assert.Contains("ProgramNumber", Assert.Throws<Exception>(() => _xmlSerializer.Deserialize(withoutProgramNumber)).Message);
            Assert.Contains("Unknown value-type", Assert.Throws<Exception>(() => _xmlSerializer.Deserialize(unknownValueType)).Message);
        }
    }
}
