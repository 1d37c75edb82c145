// Stand-in for the DAL service, this product's own server, which is not in these files. It serves
// the contract in Renrelor.DAL/Client/RenrelorService/Reference.cs and keeps every table in
// memory. It holds no licence: its License table allows no concurrent client and refuses writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using Renrelor.DAL.Client.RenrelorService;
using Renrelor.DAL.Common;
using Renrelor.LicenseManager;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.Services.StandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = int.MaxValue)]
    public class DALService : ICommunicationsService
    {
        private readonly object m_Lock = new object();
        private readonly Dictionary<EntityTypes, List<Entity>> m_Tables = new Dictionary<EntityTypes, List<Entity>>();
        private readonly Dictionary<object, ICommunicationsServiceCallback> m_Clients = new Dictionary<object, ICommunicationsServiceCallback>();

        public DALService()
        {
            m_Tables[EntityTypes.License] = new List<Entity> { new LicenseEntity(new LicenseData(), 0) };
        }

        public int SubscribedClients
        {
            get { lock (m_Lock) return m_Clients.Count; }
        }

        private static object Session
        {
            get { return (object)OperationContext.Current.SessionId ?? OperationContext.Current.Channel; }
        }

        private List<Entity> Table(EntityTypes type)
        {
            List<Entity> table;
            if (!m_Tables.TryGetValue(type, out table))
                m_Tables[type] = table = new List<Entity>();
            return table;
        }

        public void Subscribe(string strApplicationName, bool isClient)
        {
            lock (m_Lock)
            {
                m_Clients[Session] = OperationContext.Current.GetCallbackChannel<ICommunicationsServiceCallback>();
                ((LicenseEntity)m_Tables[EntityTypes.License][0]).CurrentConnectedClients = m_Clients.Count;
            }
            Console.WriteLine("DAL: {0} subscribed", strApplicationName);
        }

        public void Unsubscribe(string strApplicationName)
        {
            lock (m_Lock)
            {
                m_Clients.Remove(Session);
                ((LicenseEntity)m_Tables[EntityTypes.License][0]).CurrentConnectedClients = m_Clients.Count;
            }
            Console.WriteLine("DAL: {0} unsubscribed", strApplicationName);
        }

        public void ClientReportAlive(string strApplicationName)
        {
        }

        public void UpdateTablesChanged(EntityTypes[] lstTablesChanged, Entity[] entityList)
        {
            List<KeyValuePair<object, ICommunicationsServiceCallback>> clients;
            lock (m_Lock)
                clients = m_Clients.ToList();
            foreach (var client in clients)
            {
                try
                {
                    foreach (EntityTypes table in lstTablesChanged)
                        client.Value.OnTableChanged(table);
                }
                catch (Exception)
                {
                    lock (m_Lock)
                        m_Clients.Remove(client.Key);
                }
            }
        }

        public Entity[] GetData(out int totalEntry, EntityKey entityKey, int numberOfRrequiredEntry)
        {
            List<Entity> rows;
            lock (m_Lock)
                rows = Table(entityKey.entityType).Where(row => Matches(entityKey, row)).ToList();
            if (entityKey is TimeRangeKey || entityKey is EventKey)
                rows = rows.OrderByDescending(Time).ToList();
            totalEntry = rows.Count;
            return rows.Take(Math.Max(0, numberOfRrequiredEntry)).ToArray();
        }

        public EntityTypes[] SetData(ModificationType modificationType, EntityTypes entityTypes, Entity[] entityList)
        {
            if (modificationType == ModificationType.StartSequenceOfOperationsOnTheDB || modificationType == ModificationType.EndSequenceOfOperationsOnTheDB)
                return null;
            if (entityTypes == EntityTypes.License)
                return new EntityTypes[0];

            bool changed = false;
            lock (m_Lock)
            {
                List<Entity> table = Table(entityTypes);
                foreach (Entity entity in entityList ?? new Entity[0])
                {
                    int index = table.FindIndex(row => SameValue(row.GetEntityKey(), entity.GetEntityKey()));
                    switch (modificationType)
                    {
                        case ModificationType.Add:
                            AssignId(table, entity);
                            table.Add(entity);
                            changed = true;
                            break;
                        case ModificationType.Update:
                            if (index >= 0)
                            {
                                table[index] = entity;
                                changed = true;
                            }
                            break;
                        case ModificationType.Delete:
                            if (index >= 0)
                            {
                                table.RemoveAt(index);
                                changed = true;
                            }
                            break;
                    }
                }
                if (modificationType == ModificationType.DeleteTable)
                {
                    changed = table.Count > 0;
                    table.Clear();
                }
            }
            return changed ? new[] { entityTypes } : new EntityTypes[0];
        }

        public bool BackupDatabase(string path)
        {
            try
            {
                Entity[] rows;
                lock (m_Lock)
                    rows = m_Tables.Values.SelectMany(t => t).ToArray();
                using (var stream = File.Create(path))
                    new DataContractSerializer(typeof(Entity[])).WriteObject(stream, rows);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("DAL: backup to {0} failed: {1}", path, e.Message);
                return false;
            }
        }

        #region Row matching

        private static object Member(Entity row, params string[] names)
        {
            foreach (string name in names)
            {
                var property = row.GetType().GetProperty(name);
                if (property != null)
                    return property.GetValue(row);
            }
            return null;
        }

        private static DateTime Time(Entity row)
        {
            return (DateTime?)Member(row, "Time", "TimeAction") ?? DateTime.MinValue;
        }

        private static bool SameValue(object a, object b)
        {
            if (a == null || b == null)
                return false;
            if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string) && !(a is DateTime))
                return Convert.ToInt64(a) == Convert.ToInt64(b);
            return a.Equals(b);
        }

        private static bool Matches(EntityKey entityKey, Entity row)
        {
            var range = entityKey as TimeRangeKey;
            if (range != null)
            {
                DateTime time = Time(row);
                return time >= range.RangeStart && time <= range.RangeEnd
                    && (range.Severity == null || SameValue(Member(row, "Severity"), range.Severity))
                    && (range.Status == null || SameValue(Member(row, "Status"), range.Status)
                        || range.Status == (short)Status.NewOpen && (SameValue(Member(row, "Status"), Status.New) || SameValue(Member(row, "Status"), Status.Open)))
                    && (range.Type == null || SameValue(Member(row, "Type"), range.Type))
                    && (range.IPAddress == null || range.IPAddress.Equals(Member(row, "IP", "SourceIP", "IPAddress")))
                    && (range.FreeText == null || row.GetType().GetProperties().Any(p => p.PropertyType == typeof(string)
                        && ((string)p.GetValue(row) ?? "").IndexOf(range.FreeText, StringComparison.OrdinalIgnoreCase) >= 0));
            }
            var eventKey = entityKey as EventKey;
            if (eventKey != null)
            {
                return (eventKey.EventType == null || SameValue(Member(row, "Type"), eventKey.EventType))
                    && (eventKey.IP == null || eventKey.IP.Equals(Member(row, "SourceIP")))
                    && (eventKey.MAC == null || eventKey.MAC.Equals(Member(row, "SourceMAC")))
                    && (eventKey.Active == null || eventKey.Active.Equals(Member(row, "Active")))
                    && (eventKey.FromTime == null || Time(row) >= eventKey.FromTime);
            }
            if (entityKey.key == null)
                return true;
            if (row is ExceptionCommentEntity)
                return SameValue(((ExceptionCommentEntity)row).ExceptionId, entityKey.key);
            return SameValue(row.GetEntityKey(), entityKey.key);
        }

        /// <summary>
        /// A new row whose numeric key is still 0 gets the next free id, as an identity column
        /// would give it.
        /// </summary>
        private static void AssignId(List<Entity> table, Entity entity)
        {
            var property = entity.GetType().GetProperty("ID") ?? entity.GetType().GetProperty("Id");
            if (property == null || !property.CanWrite || !SameValue(entity.GetEntityKey(), 0))
                return;
            long next = table.Select(row => SameValue(row.GetEntityKey(), 0) ? 0 : Convert.ToInt64(row.GetEntityKey())).DefaultIfEmpty(0).Max() + 1;
            property.SetValue(entity, Convert.ChangeType(next, property.PropertyType));
        }

        #endregion
    }
}
