/*
 * Accumulates network traffic records into time-of-day counters split into slots
 * AVERAGE_MINUTE_INTERVAL minutes wide, and answers queries over them. ComponentProfile holds one
 * total TrafficCounter plus one per protocol id and one per category. AddNetworkTraffic feeds each
 * record into all three, and the Get methods read one slot or sum a range of slots, including
 * ranges that wrap past midnight. TrafficCounter is the shared store of slot-to-bytes and
 * slot-to-flow-count maps, while NetworkAddressTrafficCounter keeps running byte totals per
 * protocol and category with no time slots. The copy constructors build scaled copies, dividing
 * every value by div and rounding up, and GetProfileTrafficCounters turns the counters into
 * text-encoded entities.
 */
using Renrelor.DAL.Common;
using static Renrelor.DAL.Common.Enums;
using System;
using System.Collections.Generic;

namespace Renrelor.DAL.Client
{
    public class ComponentProfile
    {
        /// <summary>
        /// Slot width in minutes. A slot key is the number of minutes since midnight, rounded down
        /// to a multiple of this value; for example, 14:37 gives 877, which becomes 870. Adds and
        /// queries both compute keys from this value, so it must not change once data has been
        /// added.
        /// </summary>
        public static int AVERAGE_MINUTE_INTERVAL = 10;

        /// <summary>
        /// Counts all traffic regardless of protocol or category. The object also serves as its own
        /// lock in the add and clear methods.
        /// </summary>
        private TrafficCounter m_TotalTrafficCounter;
        /// <summary>
        /// Keyed by a string address. Within this class the map is only created, copied and
        /// exposed.
        /// </summary>
        private Dictionary<string, NetworkAddressTrafficCounter> m_SharedNetworkAddresses;
        /// <summary>
        /// Keyed by protocol id. An entry is created the first time traffic with that id arrives
        /// and is removed only by DeleteProtocol.
        /// </summary>
        private Dictionary<int, TrafficCounter> m_ProtocolTrafficCounter;
        /// <summary>
        /// Keyed by category. Entries are created on first traffic in that category and are never
        /// removed here.
        /// </summary>
        private Dictionary<Renrelor.DAL.Common.Enums.Catgories, TrafficCounter> m_CategoryTrafficCounter;

        public ComponentProfile()
        {
            m_ProtocolTrafficCounter = new Dictionary<int, TrafficCounter>();
            m_CategoryTrafficCounter = new Dictionary<Renrelor.DAL.Common.Enums.Catgories, TrafficCounter>();
            m_TotalTrafficCounter = new TrafficCounter();
            m_SharedNetworkAddresses = new Dictionary<string, NetworkAddressTrafficCounter>();
        }

        /// <summary>
        /// Builds a new profile whose maps are new dictionaries holding scaled copies of the source
        /// counters, so later adds to either profile do not affect the other. Every value is
        /// divided by div and rounded up; for example, 25 bytes with div 10 become 3.
        /// </summary>
        public ComponentProfile(ComponentProfile componentProfile, int div)
        {
            m_SharedNetworkAddresses = new Dictionary<string, NetworkAddressTrafficCounter>();
            foreach (var item in componentProfile.SharedNetworkAddresses)
            {
                m_SharedNetworkAddresses.Add(item.Key, new NetworkAddressTrafficCounter(item.Value, div));
            }
            m_TotalTrafficCounter = new TrafficCounter(componentProfile.TotalTrafficCounter, div);
            m_ProtocolTrafficCounter = new Dictionary<int, TrafficCounter>();
            m_CategoryTrafficCounter = new Dictionary<Renrelor.DAL.Common.Enums.Catgories, TrafficCounter>();
            foreach (var item in componentProfile.ProtocolTrafficCounter)
            {
                m_ProtocolTrafficCounter.Add(item.Key, new TrafficCounter(item.Value, div));
            }

            foreach (var item in componentProfile.CategoryTrafficCounter)
            {
                m_CategoryTrafficCounter.Add(item.Key, new TrafficCounter(item.Value, div));
            }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers that change it change this
        /// profile.
        /// </summary>
        public Dictionary<string, NetworkAddressTrafficCounter> SharedNetworkAddresses
        {
            get
            {
                return m_SharedNetworkAddresses;
            }
        }

        public TrafficCounter TotalTrafficCounter
        {
            get
            {
                return m_TotalTrafficCounter;
            }
        }

        public Dictionary<int, TrafficCounter> ProtocolTrafficCounter
        {
            get
            {
                return m_ProtocolTrafficCounter;
            }
        }

        public Dictionary<Renrelor.DAL.Common.Enums.Catgories, TrafficCounter> CategoryTrafficCounter
        {
            get
            {
                return m_CategoryTrafficCounter;
            }
        }

        /// <summary>
        /// Records one traffic record as one flow plus its Throughput bytes in the total counter,
        /// the counter for its protocol and the counter for its category.
        /// </summary>
        public void AddNetworkTraffic(Renrelor.DAL.Common.NetworkTraffic networkTraffic)
        {
            // Only the hour and minute of EndTimeAction are used, so records from different days
            // that share a time of day add into the same slot. For example, 23:59 gives 1439,
            // which becomes slot 1430.
            int averageTime = (((networkTraffic.EndTimeAction.Hour * 60 + networkTraffic.EndTimeAction.Minute) / AVERAGE_MINUTE_INTERVAL) * AVERAGE_MINUTE_INTERVAL);
            lock (m_TotalTrafficCounter)
            {
                m_TotalTrafficCounter.AddBitrate(averageTime, networkTraffic.Throughput);
                m_TotalTrafficCounter.AddFlow(averageTime);
            }
            // The two per-key dictionaries are locked around their insert-or-update steps, as is
            // the total counter above.
            lock (m_ProtocolTrafficCounter)
            {
                // Insert-or-update: a new protocol id gets an empty counter before its slot is
                // incremented.
                if (!m_ProtocolTrafficCounter.ContainsKey(networkTraffic.ProtocolId))
                {
                    m_ProtocolTrafficCounter.Add(networkTraffic.ProtocolId, new TrafficCounter());
                }

                m_ProtocolTrafficCounter[networkTraffic.ProtocolId].AddBitrate(averageTime, networkTraffic.Throughput);
                m_ProtocolTrafficCounter[networkTraffic.ProtocolId].AddFlow(averageTime);
            }

            lock (m_CategoryTrafficCounter)
            {
                if (!m_CategoryTrafficCounter.ContainsKey(networkTraffic.CategoryId))
                {
                    m_CategoryTrafficCounter.Add(networkTraffic.CategoryId, new TrafficCounter());
                }

                m_CategoryTrafficCounter[networkTraffic.CategoryId].AddBitrate(averageTime, networkTraffic.Throughput);
                m_CategoryTrafficCounter[networkTraffic.CategoryId].AddFlow(averageTime);
            }
        }

        /// <summary>
        /// Resets one slot to zero in the total counter and in every protocol and category counter,
        /// using the same locks as AddNetworkTraffic. timeInMinute must already be a slot key,
        /// because the lookup needs an exact key match; 875 matches nothing when the stored key is
        /// 870. Slots are zeroed, not removed, so they still appear in exports and range sums.
        /// </summary>
        public void ClearNetworkTraffic(int timeInMinute)
        {
            lock (m_TotalTrafficCounter)
            {
                m_TotalTrafficCounter.ClearBitrate(timeInMinute);
                m_TotalTrafficCounter.ClearFlow(timeInMinute);
            }

            lock (m_ProtocolTrafficCounter)
            {
                foreach (var item in m_ProtocolTrafficCounter)
                {
                    item.Value.ClearBitrate(timeInMinute);
                    item.Value.ClearFlow(timeInMinute);
                }
            }

            lock (m_CategoryTrafficCounter)
            {
                foreach (var item in m_CategoryTrafficCounter)
                {
                    item.Value.ClearBitrate(timeInMinute);
                    item.Value.ClearFlow(timeInMinute);
                }
            }
        }

        /// <summary>
        /// Returns the total bytes in the slot containing time, divided by the slot width to give
        /// bytes per minute by integer division; for example, 2505 bytes in slot 870 give 250. A
        /// slot with no data gives 0.
        /// </summary>
        public long GetAverageBitrate(DateTime time)
        {
            long averageBitrate = 0;
            int averageTime = (((time.Hour * 60 + time.Minute) / AVERAGE_MINUTE_INTERVAL) * AVERAGE_MINUTE_INTERVAL);
            if (m_TotalTrafficCounter.Bitrate.ContainsKey(averageTime))
            {
                averageBitrate = m_TotalTrafficCounter.Bitrate[averageTime];
            }
            return averageBitrate / AVERAGE_MINUTE_INTERVAL;
        }

        /// <summary>
        /// Works like GetAverageBitrate but reads only the counter for protocolId.
        /// </summary>
        public long GetAverageBitrateForProtocol(DateTime time, int protocolId)
        {
            long averageBitrate = 0;
            int averageTime = (((time.Hour * 60 + time.Minute) / AVERAGE_MINUTE_INTERVAL) * AVERAGE_MINUTE_INTERVAL);
            // A protocol never seen or deleted gives 0.
            if (m_ProtocolTrafficCounter.ContainsKey(protocolId) && m_ProtocolTrafficCounter[protocolId].Bitrate.ContainsKey(averageTime))
            {
                averageBitrate = m_ProtocolTrafficCounter[protocolId].Bitrate[averageTime];
            }
            return averageBitrate / AVERAGE_MINUTE_INTERVAL;
        }

        /// <summary>
        /// Sums raw bytes over every slot from the start slot through the end slot, both inclusive,
        /// without dividing by the slot width. An endTime at or before startTime gives 0.
        /// </summary>
        private long GetBitrate(DateTime startTime, DateTime endTime, TrafficCounter trafficCounter)
        {
            long averageBitrate = 0;
            if (endTime > startTime)
            {
                int averageStartTime = (((startTime.Hour * 60 + startTime.Minute) / AVERAGE_MINUTE_INTERVAL) * AVERAGE_MINUTE_INTERVAL);
                int averageEndTime = (((endTime.Hour * 60 + endTime.Minute) / AVERAGE_MINUTE_INTERVAL) * AVERAGE_MINUTE_INTERVAL);
                // When both times fall in the same ten-minute slot a whole day apart, every slot in
                // the counter is summed. A shorter span in one slot reads that slot below.
                if (averageStartTime == averageEndTime && (endTime - startTime).TotalMinutes >= AVERAGE_MINUTE_INTERVAL)
                {
                    foreach (var item in trafficCounter.Bitrate)
                    {
                        averageBitrate += item.Value;
                    }
                }
                else if (averageEndTime >= averageStartTime)
                {
                    // The start slot is at or before the end slot on the clock. For example, 10:05
                    // to 10:42 sums slots 600, 610, 620, 630 and 640, and the partially covered
                    // end slots count whole. A span of under ten minutes inside one slot, such as
                    // 10:01 to 10:08, reads only slot 600.
                    int averageTime = averageStartTime;
                    while (averageTime <= averageEndTime)
                    {
                        if (trafficCounter.Bitrate.ContainsKey(averageTime))
                        {
                            averageBitrate += trafficCounter.Bitrate[averageTime];
                        }
                        // Slots with no key are skipped, so gaps add nothing.
                        averageTime += AVERAGE_MINUTE_INTERVAL;
                    }
                }
                else
                {
                    // The end slot is earlier on the clock than the start slot, so the range wraps
                    // past midnight. This first loop sums from the start slot up to the last slot
                    // of the day, 1440 minus the width, which is 1430. For example, 23:45 to 00:15
                    // sums 1420 and 1430 here, then 0 and 10 below.
                    for (int averageTime = averageStartTime; averageTime <= 1440 - AVERAGE_MINUTE_INTERVAL; averageTime += AVERAGE_MINUTE_INTERVAL)
                    {
                        if (trafficCounter.Bitrate.ContainsKey(averageTime))
                        {
                            averageBitrate += trafficCounter.Bitrate[averageTime];
                        }
                    }

                    // Second half of the wrap: sums from slot 0 through the end slot inclusive.
                    int averageTimeFromZero = 0;
                    while (averageTimeFromZero <= averageEndTime)
                    {
                        if (trafficCounter.Bitrate.ContainsKey(averageTimeFromZero))
                        {
                            averageBitrate += trafficCounter.Bitrate[averageTimeFromZero];
                        }
                        averageTimeFromZero += AVERAGE_MINUTE_INTERVAL;
                    }
                }
            }

            return averageBitrate;
        }

        /// <summary>
        /// Applies the range rules of the private overload to the total counter.
        /// </summary>
        public long GetBitrate(DateTime startTime, DateTime endTime)
        {
            return GetBitrate(startTime, endTime, m_TotalTrafficCounter);
        }

        /// <summary>
        /// Applies the same range rules to one category's counter. A category with no recorded
        /// traffic gives 0.
        /// </summary>
        public long GetBitrateForCategory(DateTime startTime, DateTime endTime, Renrelor.DAL.Common.Enums.Catgories category)
        {
            long averageBitrate = 0;
            if (m_CategoryTrafficCounter.ContainsKey(category))
            {
                averageBitrate = GetBitrate(startTime, endTime, m_CategoryTrafficCounter[category]);
            }
            return averageBitrate;
        }

        /// <summary>
        /// Returns the flow count in the slot containing time. Unlike the bitrate reads, it is not
        /// divided by the slot width.
        /// </summary>
        public long GetNumberOfFlows(DateTime time)
        {
            long numberOfFlows = 0;
            int averageTime = (((time.Hour * 60 + time.Minute) / AVERAGE_MINUTE_INTERVAL) * AVERAGE_MINUTE_INTERVAL);
            if (m_TotalTrafficCounter.Flows.ContainsKey(averageTime))
            {
                numberOfFlows = m_TotalTrafficCounter.Flows[averageTime];
            }
            return numberOfFlows;
        }

        /// <summary>
        /// Counts flows over the same slot range and with the same three cases as the private
        /// GetBitrate, but reading Flows; for example, 23:45 to 00:15 sums the flow counts of slots
        /// 1420, 1430, 0 and 10.
        /// </summary>
        public long GetNumberOfFlows(DateTime startTime, DateTime endTime, TrafficCounter trafficCounter)
        {
            long numberOfFlows = 0;
            if (endTime > startTime)
            {
                int averageStartTime = (((startTime.Hour * 60 + startTime.Minute) / AVERAGE_MINUTE_INTERVAL) * AVERAGE_MINUTE_INTERVAL);
                int averageEndTime = (((endTime.Hour * 60 + endTime.Minute) / AVERAGE_MINUTE_INTERVAL) * AVERAGE_MINUTE_INTERVAL);
                // A same-slot span a whole day long sums all flow slots of the counter, matching
                // the bitrate rule.
                if (averageStartTime == averageEndTime && (endTime - startTime).TotalMinutes >= AVERAGE_MINUTE_INTERVAL)
                {
                    foreach (var item in trafficCounter.Flows)
                    {
                        numberOfFlows += item.Value;
                    }
                }
                else if (averageEndTime >= averageStartTime)
                {
                    // The start slot is at or before the end slot: a plain inclusive walk in steps
                    // of the slot width.
                    int averageTime = averageStartTime;
                    while (averageTime <= averageEndTime)
                    {
                        if (trafficCounter.Flows.ContainsKey(averageTime))
                        {
                            numberOfFlows += trafficCounter.Flows[averageTime];
                        }
                        averageTime += AVERAGE_MINUTE_INTERVAL;
                    }
                }
                else
                {
                    // The range wraps past midnight: first sums from the start slot to slot 1430.
                    for (int averageTime = averageStartTime; averageTime <= 1440 - AVERAGE_MINUTE_INTERVAL; averageTime += AVERAGE_MINUTE_INTERVAL)
                    {
                        if (trafficCounter.Flows.ContainsKey(averageTime))
                        {
                            numberOfFlows += trafficCounter.Flows[averageTime];
                        }
                    }

                    // Then sums from slot 0 through the end slot.
                    int averageTimeFromZero = 0;
                    while (averageTimeFromZero <= averageEndTime)
                    {
                        if (trafficCounter.Flows.ContainsKey(averageTimeFromZero))
                        {
                            numberOfFlows += trafficCounter.Flows[averageTimeFromZero];
                        }
                        averageTimeFromZero += AVERAGE_MINUTE_INTERVAL;
                    }
                }
            }

            return numberOfFlows;
        }

        /// <summary>
        /// Applies the range rules to the total counter.
        /// </summary>
        public long GetNumberOfFlows(DateTime startTime, DateTime endTime)
        {
            return GetNumberOfFlows(startTime, endTime, m_TotalTrafficCounter);
        }

        /// <summary>
        /// Applies the range rules to one category's counter. A category with no traffic gives 0.
        /// </summary>
        public long GetNumberOfFlowsForCategory(DateTime startTime, DateTime endTime, Renrelor.DAL.Common.Enums.Catgories category)
        {
            long numberOfFlows = 0;
            if (m_CategoryTrafficCounter.ContainsKey(category))
            {
                numberOfFlows = GetNumberOfFlows(startTime, endTime, m_CategoryTrafficCounter[category]);
            }
            return numberOfFlows;
        }

        /// <summary>
        /// Returns the raw flow count in the protocol's slot containing time, not divided by the
        /// slot width.
        /// </summary>
        public long GetNumberOfFlowsForProtocol(DateTime time, int protocolId)
        {
            long numberOfFlows = 0;
            int averageTime = (((time.Hour * 60 + time.Minute) / AVERAGE_MINUTE_INTERVAL) * AVERAGE_MINUTE_INTERVAL);
            // Same rule as above: an unknown protocolId gives 0.
            if (m_ProtocolTrafficCounter.ContainsKey(protocolId) && m_ProtocolTrafficCounter[protocolId].Flows.ContainsKey(averageTime))
            {
                numberOfFlows = m_ProtocolTrafficCounter[protocolId].Flows[averageTime];
            }
            return numberOfFlows;
        }

        /// <summary>
        /// Walks the protocol list from the DALManager instance and keeps the names of protocols
        /// that have a counter here. The result follows that list's order, and ids that have
        /// counters but are absent from that list are left out.
        /// </summary>
        public List<string> GetProtocolList()
        {
            List<string> protocols = new List<string>();
            foreach (var protocol in DALManager.GetInstance().Queries.Protocols)
            {
                if (m_ProtocolTrafficCounter.ContainsKey(protocol.ID))
                {
                    protocols.Add(protocol.Protocol);
                }
            }
            return protocols;
        }

        /// <summary>
        /// Drops all slot history for the protocol. A missing id is a no-op, and later traffic with
        /// the same id starts a fresh counter.
        /// </summary>
        public void DeleteProtocol(int protocolId)
        {
            lock (m_ProtocolTrafficCounter)
            {
                if (m_ProtocolTrafficCounter.ContainsKey(protocolId))
                {
                    m_ProtocolTrafficCounter.Remove(protocolId);
                }
            }
        }

        /// <summary>
        /// Divides and rounds up, and a positive value whose quotient rounds to 0 is raised to 1.
        /// For example, 25 with div 10 gives 3, and 0 gives 0.
        /// </summary>
        private long GetCeilingValue(double value, double div)
        {
            long ceilValue = (long)Math.Ceiling(value / div);
            if ((ceilValue == 0) && (value > 0))
            {
                ceilValue = 1;
            }
            return ceilValue;
        }

        /// <summary>
        /// Returns one entity for the total counter, one per protocol and one per category, in
        /// dictionary enumeration order. Each entity carries two comma-separated lists of
        /// slot-value pairs, for bytes and for flows, both scaled by div. For example, Bitrate
        /// {600: 25, 610: 4} with div 10 becomes "600-3,610-1". An empty counter yields empty
        /// strings.
        /// </summary>
        public List<Entity> GetProfileTrafficCounters(EntityTypes entityType, string ipAddress, string mac, long div)
        {
            List<Entity> entities = new List<Entity>();
            string throughputs = string.Empty;
            string flows = string.Empty;
            foreach (var item in m_TotalTrafficCounter.Bitrate)
            {
                // The separator is added only when the string is already non-empty, so the first
                // pair has no leading comma.
                throughputs += string.Format("{0}{1}-{2}", string.IsNullOrEmpty(throughputs) ? "" : ",", item.Key, this.GetCeilingValue(item.Value, div));
            }

            foreach (var item in m_TotalTrafficCounter.Flows)
            {
                flows += string.Format("{0}{1}-{2}", string.IsNullOrEmpty(flows) ? "" : ",", item.Key, this.GetCeilingValue(item.Value, div));
            }

            // The total entity uses -1 in the id argument.
            entities.Add(new ProfileTrafficCounterEntity(entityType, ipAddress, mac, -1, throughputs, flows));

            // Protocol entities use the protocol id itself in the id argument.
            foreach (var trafficCounter in m_ProtocolTrafficCounter)
            {
                // Both strings are reset for each counter so its pairs do not carry over from the
                // previous entity.
                throughputs = string.Empty;
                flows = string.Empty;
                foreach (var item in trafficCounter.Value.Bitrate)
                {
                    throughputs += string.Format("{0}{1}-{2}", string.IsNullOrEmpty(throughputs) ? "" : ",", item.Key, this.GetCeilingValue(item.Value, div));
                }

                foreach (var item in trafficCounter.Value.Flows)
                {
                    flows += string.Format("{0}{1}-{2}", string.IsNullOrEmpty(flows) ? "" : ",", item.Key, this.GetCeilingValue(item.Value, div));
                }

                entities.Add(new ProfileTrafficCounterEntity(entityType, ipAddress, mac, trafficCounter.Key, throughputs, flows));
            }

            foreach (var trafficCounter in m_CategoryTrafficCounter)
            {
                throughputs = string.Empty;
                flows = string.Empty;
                foreach (var item in trafficCounter.Value.Bitrate)
                {
                    throughputs += string.Format("{0}{1}-{2}", string.IsNullOrEmpty(throughputs) ? "" : ",", item.Key, this.GetCeilingValue(item.Value, div));
                }

                foreach (var item in trafficCounter.Value.Flows)
                {
                    flows += string.Format("{0}{1}-{2}", string.IsNullOrEmpty(flows) ? "" : ",", item.Key, this.GetCeilingValue(item.Value, div));
                }

                // Category entities use the category value plus 10000 in the same id argument; for
                // example, category 3 gives 10003. This keeps category ids apart from protocol ids
                // as long as those stay below 10000.
                entities.Add(new ProfileTrafficCounterEntity(entityType, ipAddress, mac, (int)trafficCounter.Key + 10000, throughputs, flows));
            }

            return entities;
        }

        /// <summary>
        /// Sums the flow counts of every slot in the total counter, across all times of day.
        /// </summary>
        public long GetTotalNumberOfFlows()
        {
            return m_TotalTrafficCounter.GetTotalNumberOfFlows();
        }
    }

    /// <summary>
    /// Keeps running byte totals per protocol id and per category with no time slots, plus a stored
    /// IsNetworkAllowed flag that is only set and copied here.
    /// </summary>
    public class NetworkAddressTrafficCounter
    {
        public Dictionary<int, long> ProtocolBitrateCounter { get; private set; }

        public Dictionary<Renrelor.DAL.Common.Enums.Catgories, long> CategoryBitrateCounter { get; private set; }

        public bool IsNetworkAllowed { get; set; }

        /// <summary>
        /// Computed from the protocol map alone. AddNetworkTraffic adds the same throughput to both
        /// maps, so the two sums agree while the maps are filled only through that method.
        /// </summary>
        public long TotalBitrate
        {
            get
            {
                long totalBitrate = 0;
                foreach (var item in ProtocolBitrateCounter)
                {
                    totalBitrate += item.Value;
                }
                return totalBitrate;
            }
        }

        public NetworkAddressTrafficCounter(bool isNetworkAllowed)
        {
            this.IsNetworkAllowed = isNetworkAllowed;
            this.ProtocolBitrateCounter = new Dictionary<int, long>();
            this.CategoryBitrateCounter = new Dictionary<Renrelor.DAL.Common.Enums.Catgories, long>();
        }

        /// <summary>
        /// Both maps are copied, scaled by div.
        /// </summary>
        public NetworkAddressTrafficCounter(NetworkAddressTrafficCounter networkAddressTrafficCounter, int div)
        {
            this.IsNetworkAllowed = networkAddressTrafficCounter.IsNetworkAllowed;
            this.ProtocolBitrateCounter = new Dictionary<int, long>();
            foreach (var item in networkAddressTrafficCounter.ProtocolBitrateCounter)
            {
                // Each total is divided by div and rounded up; for example, 1001 with div 10 gives
                // 101.
                this.ProtocolBitrateCounter.Add(item.Key, (long)Math.Ceiling((double)item.Value / div));
            }
            this.CategoryBitrateCounter = new Dictionary<Renrelor.DAL.Common.Enums.Catgories, long>();
            foreach (var item in networkAddressTrafficCounter.CategoryBitrateCounter)
            {
                this.CategoryBitrateCounter.Add(item.Key, (long)Math.Ceiling((double)item.Value / div));
            }
        }

        /// <summary>
        /// Adds the record's Throughput to its protocol total and to its category total, creating
        /// an entry the first time a key is seen. No flow count or lock is kept here.
        /// </summary>
        public void AddNetworkTraffic(NetworkTraffic networkTraffic)
        {
            if (!ProtocolBitrateCounter.ContainsKey(networkTraffic.ProtocolId))
            {
                ProtocolBitrateCounter.Add(networkTraffic.ProtocolId, networkTraffic.Throughput);
            }
            else
            {
                ProtocolBitrateCounter[networkTraffic.ProtocolId] += networkTraffic.Throughput;
            }

            if (!CategoryBitrateCounter.ContainsKey(networkTraffic.CategoryId))
            {
                CategoryBitrateCounter.Add(networkTraffic.CategoryId, networkTraffic.Throughput);
            }
            else
            {
                CategoryBitrateCounter[networkTraffic.CategoryId] += networkTraffic.Throughput;
            }
        }
    }

    /// <summary>
    /// Two maps from a slot key to a value: bytes in Bitrate and a record count in Flows. Keys are
    /// whatever the caller passes, and ComponentProfile passes slot-floored minutes.
    /// </summary>
    public class TrafficCounter
    {
        public Dictionary<int, long> Bitrate { get; private set; }

        public Dictionary<int, long> Flows { get; private set; }

        public TrafficCounter()
        {
            Bitrate = new Dictionary<int, long>();
            Flows = new Dictionary<int, long>();
        }

        /// <summary>
        /// Copies both maps, dividing each value by div and rounding up; for example, a flow count
        /// of 3 with div 2 gives 2.
        /// </summary>
        public TrafficCounter(TrafficCounter trafficCounter, int div)
        {
            Bitrate = new Dictionary<int, long>();
            Flows = new Dictionary<int, long>();
            foreach (var item in trafficCounter.Bitrate)
            {
                Bitrate.Add(item.Key, (long)Math.Ceiling((double)item.Value / div));
            }
            foreach (var item in trafficCounter.Flows)
            {
                Flows.Add(item.Key, (long)Math.Ceiling((double)item.Value / div));
            }
        }

        /// <summary>
        /// Adds bytes to the slot, creating the slot with that value if it is absent.
        /// </summary>
        public void AddBitrate(int timeInMinute, long bytes)
        {
            if (Bitrate.ContainsKey(timeInMinute))
            {
                Bitrate[timeInMinute] += bytes;
            }
            else
            {
                Bitrate.Add(timeInMinute, bytes);
            }
        }

        /// <summary>
        /// Each call counts one flow; the first call for a slot creates it with 1.
        /// </summary>
        public void AddFlow(int timeInMinute)
        {
            if (Flows.ContainsKey(timeInMinute))
            {
                Flows[timeInMinute]++;
            }
            else
            {
                Flows.Add(timeInMinute, 1);
            }
        }

        /// <summary>
        /// Sets an existing slot to 0 rather than removing it. A missing slot is ignored and is not
        /// created.
        /// </summary>
        public void ClearBitrate(int timeInMinute)
        {
            if (Bitrate.ContainsKey(timeInMinute))
            {
                Bitrate[timeInMinute] = 0;
            }
        }

        /// <summary>
        /// Sets an existing slot to 0 rather than removing it. A missing slot is ignored.
        /// </summary>
        public void ClearFlow(int timeInMinute)
        {
            if (Flows.ContainsKey(timeInMinute))
            {
                Flows[timeInMinute] = 0;
            }
        }

        /// <summary>
        /// Sums the flow counts of every slot, with no time filter.
        /// </summary>
        public long GetTotalNumberOfFlows()
        {
            long returnValue = 0;
            foreach (var item in Flows)
            {
                returnValue += item.Value;
            }
            return returnValue;
        }

        /// <summary>
        /// Sums the bytes of every slot, with no time filter.
        /// </summary>
        public long GetTotalNumberOfBitrate()
        {
            long returnValue = 0;
            foreach (var item in Bitrate)
            {
                returnValue += item.Value;
            }
            return returnValue;
        }
    }
}
