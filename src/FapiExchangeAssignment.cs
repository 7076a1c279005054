/*
 * Copies results from a FapiRequest back into the matching items of a FapiExchange, slot by slot.
 * Every source slot must also exist in the target. For each slot, placeholder items are first
 * added for special request modes the source uses but the target lacks. The target items are then
 * indexed by FapiId and value type, and Value and ErrorCode are copied from each source item into
 * its match. An item with no match in its own slot falls back to the target's Slot1AndIndependent
 * items. An item that matches neither, or whose value type is missing, raises
 * ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public class FapiExchangeAssignment : IFapiExchangeAssignment
    {
        public void Assign(FapiExchange target, FapiRequest source)
        {
            // The independent list is taken once before the loop, but as a reference, so
            // placeholders later added to Slot1AndIndependent are still in it when its map is
            // built. If the target lacks that slot, the empty list means no fallback exists.
            var independentData = target.Data.ContainsKey(ProgramSlot.Slot1AndIndependent) ? 
                target.Data[ProgramSlot.Slot1AndIndependent].Data : new List<FapiData>();

            foreach (var programSlot in source.Data.Keys)
            {
                if (target.Data.ContainsKey(programSlot))
                {
                    // Each of the four modes gets at most one placeholder, with id 0, 0, that
                    // mode, and a 16-bit scalar value of 0, so the target holds an item of that
                    // mode for the source data to match.
                    AddDataForSpecialRequestMode(source, target, programSlot, FapiRequestMode.EnvironmentalData);
                    AddDataForSpecialRequestMode(source, target, programSlot, FapiRequestMode.EnvironmentalDataWithCStatus);
                    AddDataForSpecialRequestMode(source, target, programSlot, FapiRequestMode.UnprocessedData);
                    AddDataForSpecialRequestMode(source, target, programSlot, FapiRequestMode.UnprocessedAndProcessedData);

                    // The source slot's items decide what must be assigned, and the independent
                    // items serve only as a fallback.
                    AssignDataSet(target.Data[programSlot].Data, source.Data[programSlot].Data, independentData);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("target", string.Format("Programslot {0} not present in target", programSlot));
                }
            }
        }

        private static void AddDataForSpecialRequestMode(FapiRequest source, FapiExchange target, ProgramSlot programSlot, FapiRequestMode requestMode)
        {
            if (source.Data[programSlot].Data.Any(d => d.Identity.Mode == requestMode) && target.Data[programSlot].Data.All(d => d.Identity.Mode != requestMode))
            {
                target.Data[programSlot].Data.Add(new FapiData(new FapiId(0, 0, requestMode), new FapiScalarValue(0, 16)));   
            }
        }

        private static void AssignDataSet(IEnumerable<FapiData> targetData, IEnumerable<FapiData> sourceDataSet, IList<FapiData> independentData)
        {
            // A target slot whose data list is null is skipped, and its source items are then not
            // checked at all.
            if (targetData == null)
            {
                return;
            }
            var targetMap = CreateMap(targetData);
            var independentMap = CreateMap(independentData);

            // The select, close, lock and unlock items the serializer frames each group with have
            // no counterpart in the exchange.
            AssignDataSet(targetMap, sourceDataSet.Where(d => !d.IsSelectProgram() && !d.IsClose() && !d.IsLockUnlock()).ToList(), independentMap);
        }

        private static IDictionary<FapiId, IDictionary<Type, FapiData>> CreateMap(IEnumerable<FapiData> targetData)
        {
            var map = new Dictionary<FapiId, IDictionary<Type, FapiData>>();

            foreach (var data in targetData)
            {
                IDictionary<Type, FapiData> targetsByType;
                // Items are grouped by identity and then by the runtime type of their value, so
                // one FapiId with a scalar item and an item of another value type gives one entry
                // holding two types.
                if (!map.TryGetValue(data.Identity, out targetsByType))
                {
                    targetsByType = new Dictionary<Type, FapiData>();

                    map.Add(data.Identity, targetsByType);   
                }

                // When both identity and value type repeat, the first item is kept and later
                // duplicates receive no values.
                if (!targetsByType.ContainsKey(data.Value.GetType()))
                {
                    targetsByType[data.Value.GetType()] = data;    
                }
            }

            return map;
        }

        /// <summary>
        /// Assigns data items according to their identity, falling back to the independent values
        /// </summary>
        private static void AssignDataSet(
            IDictionary<FapiId, IDictionary<Type, FapiData>> targetMap,
            ICollection<FapiData> source,
            IDictionary<FapiId, IDictionary<Type, FapiData>> independentMap)
        {
            // Every target identity in the slot must appear among the filtered source items, so a
            // target item that the source lacks is an error rather than being left unchanged. The
            // independent map is not checked this way.
            if (IsAnyTargetKeyMissingFromSource(targetMap, source))
            {
                throw new ArgumentOutOfRangeException("targetMap");
            }            

            foreach (var data in source)
            {
                // A target in the item's own slot takes precedence over the independent slot when
                // both hold the identity.
                if (targetMap.ContainsKey(data.Identity))
                {
                    AssignData(targetMap, data);
                }
                else if (independentMap.ContainsKey(data.Identity))
                {
                    AssignData(independentMap, data);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("source", string.Format("FapiId {0} is not present in target", data.Identity));
                }
            }
        }

        private static void AssignData(IDictionary<FapiId, IDictionary<Type, FapiData>> targetMap, FapiData item)
        {
            FapiData target;
            var type = item.Value.GetType();
            // A matching identity with a different value type still fails, because values are
            // never converted between types.
            if (!targetMap[item.Identity].TryGetValue(type, out target))
            {
                throw new ArgumentOutOfRangeException("item", string.Format("FapiId {0} with FapiValue of type {1} is not present in target", item.Identity, type.Name));
            }
            target.Value = item.Value;
            target.ErrorCode = item.ErrorCode;
        }

        private static bool IsAnyTargetKeyMissingFromSource(IDictionary<FapiId, IDictionary<Type, FapiData>> targetMap, IEnumerable<FapiData> source)
        {
            // Identities are compared with Equals, as the dictionary lookups also use FapiId
            // equality, and the check scans the source once for each target key.
            return targetMap.Keys.Any(id => !source.Any(data => Equals(data.Identity, id)));
        }
    }
}
