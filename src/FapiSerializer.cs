/*
 * Turns a FapiExchange, a map from program slot to data set, into a RegularRequest whose per-slot
 * lists of serialized device requests are framed with program-control commands. Serialize first
 * builds at most one entry for the active program, then one per inactive dependent slot. Each
 * entry passes through AddControlInformation, which wraps its ordinary items in a select and close
 * pair, appends command items after the close, and adds lock and unlock requests from the
 * working-mode flags. Every item carries its serialized request bytes and an answer buffer sized
 * to the protocol function's expected answer length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public class FapiSerializer : IFapiSerializer
    {
        /// <summary>
        /// Used only by CreateRequestData, to build protocol functions for setter and getter items.
        /// </summary>
        private readonly IFapiProtocolFunctionFactory _protocolFunctionFactory;

        public FapiSerializer(IFapiProtocolFunctionFactory protocolFunctionFactory)
        {
            _protocolFunctionFactory = protocolFunctionFactory;
        }

        public FapiRequest Serialize(FapiExchange exchangeData)
        {
            if (exchangeData == null)
            {
                throw new ArgumentNullException("exchangeData", "exchangeData cannot be null");
            }

            // The active entry is added before the inactive ones. Dictionary.Add throws if an
            // inactive slot key equals the program number the active entry was stored under.
            var requestDict = new Dictionary<ProgramSlot, FapiDataSet>();

            AddActiveDataSet(exchangeData, requestDict);
            AddInactiveDataSets(exchangeData, requestDict);
            return new RegularRequest(requestDict);
        }

        private void AddInactiveDataSets(FapiExchange exchangeData, IDictionary<ProgramSlot, FapiDataSet> requestDict)
        {
            var inactiveDataSets = GetInactiveDataSets(exchangeData);

            foreach (var dataSet in inactiveDataSets)
            {
                // An inactive slot uses its own key both as the program to select and as the
                // program to store into on close.
                IList<FapiRequestData> requestedData = dataSet.Value.Data.Select(CreateRequestData).ToList();

                IList<FapiRequestData> data = AddControlInformation(requestedData, dataSet.Value.WorkingMode, (uint)dataSet.Key,
                                                   (uint)dataSet.Key);

                requestDict.Add(dataSet.Key, new FapiDataSet(data, dataSet.Value.WorkingMode, dataSet.Value.ProgramNumber));
            }
        }

        private void AddActiveDataSet(FapiExchange exchangeData, IDictionary<ProgramSlot, FapiDataSet> requestDict)
        {
            // Four cases follow: independent plus active dependent are merged into one entry,
            // either one alone gets its own entry, and neither adds nothing.
            var containsIndependentDataSet = exchangeData.Data.ContainsKey(ProgramSlot.Independent);
            // GetIndependentDataSet is deferred through Select, so CreateRequestData runs only
            // when a branch enumerates it.
            var independentDataSet = GetIndependentDataSet(exchangeData);
            // SingleOrDefault throws InvalidOperationException when more than one dependent slot
            // has the Active flag, and gives null when none has it.
            var activeDependentDataSet = GetActiveDependentDataSet(exchangeData);

            if (containsIndependentDataSet && activeDependentDataSet != null)
            {
                // The merged entry takes the union of both working-mode flags, so for example Lock
                // on the independent set and Store|Active on the dependent set yield
                // Lock|Store|Active.
                Workmode workmode = exchangeData.Data[ProgramSlot.Independent].WorkingMode | activeDependentDataSet.WorkingMode;
                // Union drops items that compare equal, keeping independent items first, and the
                // merged entry is stored under the active program's number rather than under the
                // Independent slot.
                IList<FapiRequestData> requestData = independentDataSet.Union(activeDependentDataSet.Data.Select(CreateRequestData)).ToList();
                IList<FapiRequestData> fapiRequestData = AddControlInformation(requestData, workmode, activeDependentDataSet.ProgramNumber,
                                                                               activeDependentDataSet.ProgramNumber);
                requestDict.Add((ProgramSlot)activeDependentDataSet.ProgramNumber,
                                new FapiDataSet(fapiRequestData, workmode, activeDependentDataSet.ProgramNumber));
            }
            else if (containsIndependentDataSet)
            {
                Workmode workmode = exchangeData.Data[ProgramSlot.Independent].WorkingMode;
                List<FapiRequestData> requestData = independentDataSet.ToList();
                IList<FapiRequestData> fapiRequestData = AddControlInformation(requestData, workmode, (uint)ProgramSlot.Independent,
                                                                               (uint) ProgramSlot.Independent);
                requestDict.Add(ProgramSlot.Independent, new FapiDataSet(fapiRequestData, workmode, (uint) ProgramSlot.Independent));
            }
            else if (activeDependentDataSet != null)
            {
                Workmode workmode = activeDependentDataSet.WorkingMode;
                List<FapiRequestData> requestData = activeDependentDataSet.Data.Select(CreateRequestData).ToList();
                IList<FapiRequestData> fapiRequestData = AddControlInformation(requestData, workmode, activeDependentDataSet.ProgramNumber,
                                                                               activeDependentDataSet.ProgramNumber);
                requestDict.Add((ProgramSlot)activeDependentDataSet.ProgramNumber,
                                new FapiDataSet(fapiRequestData, workmode, activeDependentDataSet.ProgramNumber));
            }

        }

        private IEnumerable<FapiRequestData> GetIndependentDataSet(FapiExchange exchangeData)
        {
            // Returns an empty array so callers can enumerate without checking for the slot.
            if (!exchangeData.Data.ContainsKey(ProgramSlot.Independent)) { return new FapiRequestData[0];}
            return exchangeData.Data[ProgramSlot.Independent].Data.Select(CreateRequestData);
        }

        private static IEnumerable<KeyValuePair<ProgramSlot, FapiDataSet>> GetInactiveDataSets(FapiExchange exchangeData)
        {
            // ToList materialises the selection, so the caller's later writes to its own
            // dictionary do not disturb this enumeration.
            return exchangeData.Data.Where(pair => (pair.Value.WorkingMode & Workmode.Active) == 0 && pair.Key != ProgramSlot.Independent)
                               .ToList();
        }

        private static FapiDataSet GetActiveDependentDataSet(FapiExchange exchangeData)
        {
            return exchangeData.Data.Where(pair => (pair.Value.WorkingMode & Workmode.Active) != 0 && pair.Key != ProgramSlot.Independent)
                               .Select(pair => pair.Value)
                               .SingleOrDefault();
        }

        /// <summary>
        /// Output order is lock, select, ordinary items, close, commands, unlock. For example, with
        /// Lock|Unlock, two setters and one command the result is [Lock, Select, set1, set2, Close,
        /// cmd, Unlock].
        /// </summary>
        private static IList<FapiRequestData> AddControlInformation(IList<FapiRequestData> requestData, Workmode workmode,
                                                                    uint workingProgramNumber, uint programNumberForStorage)
        {
            // Both lists are new, so AddOpenClose's inserts never change the caller's list.
            List<FapiRequestData> normalRequestData = requestData.Where(r=> !r.IsCommand()).ToList();
            List<FapiRequestData> commandRequestData = requestData.Where(r => r.IsCommand()).ToList();

            var result = new List<FapiRequestData>();
            // Without ordinary items no select or close is emitted, so a command-only list is sent
            // without program framing.
            if (normalRequestData.Count != 0)
            {
                AddOpenClose(normalRequestData, workmode, workingProgramNumber, programNumberForStorage);

                result.AddRange(normalRequestData);
            }

            if (commandRequestData.Count != 0)
            {
                result.AddRange(commandRequestData);
            }

            if (workmode.HasFlag(Workmode.Lock))
            {
                // Inserted at index 0 after everything else is built, so the lock comes before the
                // select command.
                result.Insert(0, CreateLockRequest(true));
            }
            if (workmode.HasFlag(Workmode.Unlock))
            {
                result.Add(CreateLockRequest(false));
            }
            return result;
        }

        private static FapiRequestData CreateLockRequest(bool lockState)
        {
            var protocolFunction = new LockProtocolFunction(lockState);
            byte[] request = protocolFunction.SerializeRequest();
            // The zero-filled buffer has room for the device's reply, whose length the protocol
            // function defines.
            var answer = new byte[protocolFunction.ExpectedAnswerLength];
            return new FapiRequestData(new FapiId(0, 0, lockState? FapiRequestMode.Lock: FapiRequestMode.Unlock),new FapiScalarValue(0,4),request,answer);
        }

        private static void AddOpenClose(IList<FapiRequestData> data, Workmode workmode, uint workingProgramNumber, uint programNumberForStorage)
        {
            // Selecting the working program must come first so the following reads and writes act
            // on it, and the close must come last.
            data.Insert(0, CreateSelectCommand(workingProgramNumber));
            data.Add(CreateCloseCommand(workmode, programNumberForStorage));
        }

        private static FapiRequestData CreateSelectCommand(uint workingProgramNumber)
        {
            var protocolFunction = new SelectProgramProtocolFunction(workingProgramNumber);
            byte[] request = protocolFunction.SerializeRequest();
            var answer = new byte[protocolFunction.ExpectedAnswerLength];
            return new FapiRequestData(new FapiId(0, 0, FapiRequestMode.SelectProgram),
                                       new FapiScalarValue(0, 4), request, answer);
        }

        private static FapiRequestData CreateCloseCommand(Workmode workmode, uint programNumberForStorage)
        {
            // The qualifier starts as JustClose, and each of the Store, Active and EvaluateStatic
            // flags ORs in its own bit. For example Store|Active gives JustClose|Store|Activate.
            var qualifier = FapiProtocolFunctionQualifiersForClose.JustClose;
            if (workmode.HasFlag(Workmode.Temporary))
            {
                qualifier = FapiProtocolFunctionQualifiersForClose.JustClose;
            }
            if (workmode.HasFlag(Workmode.Store))
            {
                qualifier |= FapiProtocolFunctionQualifiersForClose.Store;
            }
            if (workmode.HasFlag(Workmode.Active))
            {
                qualifier |= FapiProtocolFunctionQualifiersForClose.Activate;
            }
            if (workmode.HasFlag(Workmode.EvaluateStatic))
            {
                qualifier |= FapiProtocolFunctionQualifiersForClose.EvaluateStatic;
            }
            // The close carries the storage program number, which the callers set equal to the
            // selected program.
            var protocolFunction = new CloseProtocolFunction(qualifier, programNumberForStorage);
            byte[] request = protocolFunction.SerializeRequest();
            var answer = new byte[protocolFunction.ExpectedAnswerLength];
            return new FapiRequestData(new FapiId(0, 0, FapiRequestMode.Close), new FapiScalarValue(0, 16), request, answer);
        }

        private FapiRequestData CreateRequestData(FapiData data)
        {
            IFapiProtocolFunction protocolFunction = null;

            // The setter check runs before the getter and command checks, so an item that
            // satisfies several predicates becomes a set command.
            if (data.IsSetter())
            {
                protocolFunction = _protocolFunctionFactory.CreateSetCommand(data);
            }
            else if (data.IsGetter())
            {
                protocolFunction = _protocolFunctionFactory.CreateGetCommand(data);
            }
            else if (data.IsCommand())
            {
                // Command values are either FapiCommandParameters or, otherwise, a
                // FapiVectorValue. Any other non-null value type makes the cast below throw
                // InvalidCastException.
                var commandParameters = data.Value as FapiCommandParameters;
                if(commandParameters!= null)
                {
                    protocolFunction = new FapiCommandProtocolFunction(data.Identity.Service,
                                                                   data.Identity.Identifier,
                                                                   commandParameters.Parameters);
                }
                else
                {
                    protocolFunction = new FapiCommandProtocolFunction(data.Identity.Service,
                                                                   data.Identity.Identifier,
                                                                   ((FapiVectorValue)data.Value).Values,
                                                                   ((FapiVectorValue)data.Value).BitCount);
                }
            }

            // Reached when the item is none of setter, getter or command, or when the factory
            // returned null.
            if (protocolFunction == null) throw new ArgumentNullException("command", "Could not create FAPI command representation");

            byte[] request = protocolFunction.SerializeRequest();
            var answer = new byte[protocolFunction.ExpectedAnswerLength];
            // The original identity and value are kept beside the serialized bytes, so each answer
            // can be matched back to the data it came from.
            return new FapiRequestData(data.Identity, data.Value, request, answer);
        }
    }
}
