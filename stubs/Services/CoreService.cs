// Stand-in for the Core service, this product's own server, which is not in these files. It serves
// the contract in Renrelor.Core.Client/CoreService/ICommunicationsService.cs: it pushes
// notifications (rows of the DAL stand-in's Notification table) to its subscribers, and reads the
// traffic files of one folder, building each flow through the project's own traffic classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Renrelor.Core.Client.CoreService;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.Services.StandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CoreService : ICommunicationsService
    {
        private readonly object m_Lock = new object();
        private readonly Dictionary<object, ICommunicationsServiceCallback> m_Clients = new Dictionary<object, ICommunicationsServiceCallback>();
        private readonly DALService m_DAL;
        private readonly string m_Folder;

        /// <param name="dal">Where the notifications are read.</param>
        /// <param name="folder">The traffic files: flows (*.csv), SCADA packets (*.scada.csv) and HTTP exchanges (*.http).</param>
        public CoreService(DALService dal, string folder)
        {
            m_DAL = dal;
            m_Folder = folder;
        }

        private static object Session
        {
            get { return (object)OperationContext.Current.SessionId ?? OperationContext.Current.Channel; }
        }

        public void Subscribe(string strApplicationName)
        {
            lock (m_Lock)
                m_Clients[Session] = OperationContext.Current.GetCallbackChannel<ICommunicationsServiceCallback>();
            Console.WriteLine("Core: {0} subscribed", strApplicationName);
        }

        public void Unsubscribe(string strApplicationName)
        {
            lock (m_Lock)
                m_Clients.Remove(Session);
            Console.WriteLine("Core: {0} unsubscribed", strApplicationName);
        }

        public void ClientReportAlive(string strApplicationName)
        {
        }

        /// <summary>
        /// Pushes the Notification row with that id to every subscriber; returns how many got it.
        /// </summary>
        public int Notify(string sourceIP, int notificationId, string level)
        {
            int total;
            var notification = (NotificationEntity)m_DAL.GetData(out total, new EntityKey(EntityTypes.Notification, notificationId), 1).FirstOrDefault();
            if (notification == null)
                return 0;
            List<KeyValuePair<object, ICommunicationsServiceCallback>> clients;
            lock (m_Lock)
                clients = m_Clients.ToList();
            int sent = 0;
            foreach (var client in clients)
            {
                try
                {
                    client.Value.OnNotificationAction(sourceIP, notification, level);
                    sent++;
                }
                catch (Exception)
                {
                    lock (m_Lock)
                        m_Clients.Remove(client.Key);
                }
            }
            return sent;
        }

        public List<string> GetFilesInTimeRange(DateTime StartPeriod, DateTime EndPeriod, bool includeHTTP)
        {
            return Directory.GetFiles(m_Folder)
                .Where(f => includeHTTP || !f.EndsWith(".http"))
                .Where(f => File.GetLastWriteTimeUtc(f) >= StartPeriod.ToUniversalTime() && File.GetLastWriteTimeUtc(f) <= EndPeriod.ToUniversalTime())
                .Select(Path.GetFileName).OrderBy(f => f).ToList();
        }

        public List<NetworkTraffic> GetNetworkTrafficsFromFile(string fileName, string ipFilter, string macFilter)
        {
            return Read<NetworkTraffic>(fileName, ipFilter, macFilter);
        }

        public List<ScadaTraffic> GetScadaTrafficsFromFile(string fileName, string ipFilter, string macFilter)
        {
            return Read<ScadaTraffic>(fileName, ipFilter, macFilter);
        }

        /// <summary>
        /// The file holds one "Property=value" line per member of HttpTraffic.
        /// </summary>
        public HttpTraffic GetHTTPTrafficsFromFile(string fileName)
        {
            var traffic = new HttpTraffic();
            foreach (string line in File.ReadAllLines(Path.Combine(m_Folder, Path.GetFileName(fileName))))
            {
                int split = line.IndexOf('=');
                PropertyInfo property = split > 0 ? typeof(HttpTraffic).GetProperty(line.Substring(0, split).Trim()) : null;
                if (property != null)
                    property.SetValue(traffic, Convert.ChangeType(line.Substring(split + 1), property.PropertyType, CultureInfo.InvariantCulture));
            }
            return traffic;
        }

        /// <summary>
        /// A CSV file whose header names the parameters of the traffic class's constructor; a
        /// parameter with no column gets null or 0. For a flow, protocolEntity names an L7
        /// protocol of the DAL's Protocol table, and the edge-device driver is the one the DAL
        /// gives the source or the destination. Rows are kept when the source or destination IP
        /// (MAC) is the filter; an empty filter keeps all.
        /// </summary>
        private List<T> Read<T>(string fileName, string ipFilter, string macFilter)
        {
            string[] lines = File.ReadAllLines(Path.Combine(m_Folder, Path.GetFileName(fileName))).Where(l => l.Trim().Length > 0).ToArray();
            List<string> header = lines[0].Split(',').Select(h => h.Trim()).ToList();
            ConstructorInfo constructor = typeof(T).GetConstructors()[0];
            var result = new List<T>();
            foreach (string line in lines.Skip(1))
            {
                string[] values = line.Split(',');
                Func<string, string> value = name => header.IndexOf(name) >= 0 && header.IndexOf(name) < values.Length && values[header.IndexOf(name)].Length > 0 ? values[header.IndexOf(name)] : null;
                if (!Keep(value("sourceIP"), value("destinationIP"), ipFilter) || !Keep(value("sourceMAC"), value("destinationMAC"), macFilter))
                    continue;
                var arguments = constructor.GetParameters().Select(p => Argument(p, value)).ToArray();
                result.Add((T)constructor.Invoke(arguments));
            }
            return result;
        }

        private static bool Keep(string source, string destination, string filter)
        {
            return string.IsNullOrEmpty(filter) || filter == source || filter == destination;
        }

        private static object Argument(ParameterInfo parameter, Func<string, string> value)
        {
            DALManager.DALQueries queries = DALManager.GetInstance().Queries;
            if (parameter.ParameterType == typeof(IPDriver))
                return queries.GetIPDriver(value("sourceIP"), value("sourceMAC")) ?? queries.GetIPDriver(value("destinationIP"), value("destinationMAC"));
            if (parameter.ParameterType == typeof(ProtocolEntity))
            {
                ProtocolEntity protocol;
                string name = value(parameter.Name) ?? "UNKNOWN";
                return queries.DictionaryProtocols.TryGetValue(name.ToUpper(), out protocol) ? protocol : new ProtocolEntity(name);
            }
            string text = value(parameter.Name);
            if (parameter.ParameterType == typeof(string))
                return text;
            if (parameter.ParameterType == typeof(DateTime))
                return text == null ? DateTime.MinValue : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            return text == null ? Activator.CreateInstance(parameter.ParameterType) : Convert.ChangeType(text, parameter.ParameterType, CultureInfo.InvariantCulture);
        }
    }
}
