/*
 * Builds and parses the discovery exchanges for service count, service listing and protocol
 * version. Each Get...Request method wraps one protocol function's serialized request in a
 * RegularRequest. That request holds a single data set in Slot1AndIndependent, with Independent
 * work mode and program number 0. Next to it sits a zero-filled answer buffer sized to the
 * function's expected answer length. The matching Parse... method creates a new function of the
 * same kind, feeds it the answer stream of the first data item in that slot, and returns the
 * function's result. No state is kept between calls, so requests and parses are linked only
 * through this slot layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public class FapiDiscovery : IFapiDiscovery
    {
        private const int _supportedProtocolVersion = 2;

        public FapiRequest GetDiscoveryRequest(uint indexFrom, uint indexTo)
        {
            return BuildRequest(new DiscoverServicesProtocolFunction(indexFrom, indexTo));
        }

        public FapiRequest GetServiceCountRequest()
        {
            return BuildRequest(new GetServiceCountProtocolFunction());
        }

        public FapiRequest GetFapiProtocolVersionRequest()
        {
            return BuildRequest(new VersionProtocolFunction());
        }

        /// <summary>
        /// Parses the fapi request.
        /// </summary>
        /// <param name="request">The request.</param>
        public FapiServiceDto ParseServicesRequest(FapiRequest request)
        {
            // A fixed range from 0 to 1 is used here, whatever range the parsed request was built
            // with.
            const uint indexFrom = 0;
            const uint indexTo = 1;

            var function = new DiscoverServicesProtocolFunction(indexFrom, indexTo);

            ParseAnswer(function, request);

            return function.Services;
        }

        /// <summary>
        /// Parses the fapi service count.
        /// </summary>
        /// <param name="request">The request.</param>
        public int ParseServiceCountRequest(FapiRequest request)
        {
            var function = new GetServiceCountProtocolFunction();
            ParseAnswer(function, request);
            return function.Count;
        }

        public int ParseFapiProtocolVersionRequest(FapiRequest request)
        {
            var function = new VersionProtocolFunction();
            ParseAnswer(function, request);
            return function.Version;
        }

        public int GetSupportedProtocolVersion()
        {
            return _supportedProtocolVersion;
        }

        private static FapiRequest BuildRequest(IFapiProtocolFunction command)
        {
            // The single slot and single data item built here are the layout that ParseAnswer
            // later expects.
            return new RegularRequest(new Dictionary<ProgramSlot, FapiDataSet>
            {
                {
                    ProgramSlot.Slot1AndIndependent, new FapiDataSet(new List<FapiData>
                    {
                        new FapiRequestData(command.SerializeRequest(), new byte[command.ExpectedAnswerLength])
                    }, Workmode.Independent, 0)
                }
            });
        }

        private static void ParseAnswer(IFapiProtocolFunction function, FapiRequest request)
        {
            // A missing slot and an empty data set are both reported as ArgumentException before
            // the item is cast or parsed.
            if (!request.Data.ContainsKey(ProgramSlot.Slot1AndIndependent))
            {
                throw new ArgumentException("Request does not contain key ProgramSlot.Slot1AndIndependent.");
            }
            var dataSet = request.Data[ProgramSlot.Slot1AndIndependent].Data.ToList();

            if (!dataSet.Any())
            {
                throw new ArgumentException("Sequence contains no elements");
            }

            // Only the first data item is parsed, and it must be a FapiRequestData, otherwise the
            // cast throws InvalidCastException.
            var data = (FapiRequestData)dataSet.First();
            function.ParseAnswer(data.AnswerStream);
        }
    }
}
