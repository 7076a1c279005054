/*
 * Runs a write-and-read exchange and a protocol version query against HearingDeviceStandIn, then
 * prints the results. The exchange is serialized to a request, Send fills every answer buffer, the
 * deserializer reads values and error codes into the request's items, and Assign is then called
 * with exchange and request. The printed values come from the exchange's own items, so Send must
 * run before Deserialize and both before Assign.
 */
using System;
using System.Collections.Generic;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Stubs;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer.Example
{
    /// <summary>
    /// Writes and reads a value through the device stand-in, then prints the exchange as XML.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var factory = new FapiProtocolFunctionFactory();
            var discovery = new FapiDiscovery();
            var device = new HearingDeviceStandIn(discovery.GetSupportedProtocolVersion());

            var write = new FapiData(new FapiId(1, 2, FapiRequestMode.SetClientInput), new FapiScalarValue(1500, 16));
            var read = new FapiData(new FapiId(1, 2, FapiRequestMode.Input), new FapiScalarValue(0, 16));
            var programRead = new FapiData(new FapiId(1, 2, FapiRequestMode.Output), new FapiScalarValue(0, 16));
            // HearingDeviceStandIn keys its values by service and identifier, not by program, so
            // the slot 2 read of (1, 2) looks up the same entry as the slot 1 write.
            var exchange = new FapiExchange(new Dictionary<ProgramSlot, FapiDataSet>
            {
                [ProgramSlot.Independent] = new FapiDataSet(new[] { write, read }, Workmode.Lock | Workmode.Unlock, 1),
                [(ProgramSlot) 2] = new FapiDataSet(new[] { programRead }, Workmode.Active, 2)
            });

            var request = new FapiSerializer(factory).Serialize(exchange);
            Send(request, device, true);
            new FapiDeserializer(factory).Deserialize(request);
            new FapiExchangeAssignment().Assign(exchange, request);

            Console.WriteLine("Written: {0}", ((FapiScalarValue) write.Value).Value);
            Console.WriteLine("Read back (independent): {0}, error code {1}", ((FapiScalarValue) read.Value).Value, read.ErrorCode);
            Console.WriteLine("Read back (program 2): {0}, error code {1}", ((FapiScalarValue) programRead.Value).Value, programRead.ErrorCode);

            // The device was built with the supported version, so both printed numbers are the
            // same.
            var versionRequest = discovery.GetFapiProtocolVersionRequest();
            Send(versionRequest, device, false);
            Console.WriteLine("Device protocol version: {0}, supported: {1}",
                discovery.ParseFapiProtocolVersionRequest(versionRequest), discovery.GetSupportedProtocolVersion());

            Console.WriteLine(new FapiExchangeXmlSerializer().Serialize(exchange));
        }

        /// <summary>
        /// Sends each request to the device and copies its answer into the answer buffer, as a
        /// transport would.
        /// </summary>
        private static void Send(FapiRequest request, HearingDeviceStandIn device, bool print)
        {
            foreach (var group in request.Data)
            {
                foreach (FapiRequestData item in group.Value.Data)
                {
                    if (print)
                    {
                        // The slot prints as its number, 1 for Independent, and the request bytes
                        // print as dash-separated hex.
                        Console.WriteLine("Program {0}, {1}: {2}", (uint) group.Key, item.Identity.Mode, BitConverter.ToString(item.RequestStream));
                    }
                    var answer = device.Answer(item.RequestStream);
                    // Copies exactly AnswerStream.Length bytes: a longer answer is cut, and one
                    // shorter than the buffer makes Array.Copy throw.
                    Array.Copy(answer, item.AnswerStream, item.AnswerStream.Length);
                }
            }
        }
    }
}
