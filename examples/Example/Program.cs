// The libraries' example: run it against the service stand-ins (stubs/Services) on this machine.
// Arguments: the host (localhost) and the stand-in's traffic folder, where it writes a flow file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Renrelor.Core.Client;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using Renrelor.NGS.Core.Client;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.Example
{
    public static class Program
    {
        /// <summary>
        /// Calls each client library once against the services on the given host and prints every
        /// result. It returns 0 whether or not the notification arrives.
        /// </summary>
        public static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "localhost";
            string trafficFolder = args.Length > 1 ? args[1] : "traffic";

            DALManager dal = DALManager.GetInstance();
            dal.Initialize(host, true);
            Console.WriteLine("DAL service running: {0}", dal.Queries.IsDALServiceRunning());

            var changed = new ManualResetEvent(false);
            // The handler is attached before SetData so that a change notice caused by this write
            // can be caught. The wait of up to 5 s lets the notice arrive before the protocols are
            // read back, and its result is ignored.
            dal.OnDataBaseChanged += table => { Console.WriteLine("Table changed: {0}", table); changed.Set(); };
            dal.Queries.SetData(ModificationType.Add, EntityTypes.Protocol, new List<Entity> { new ProtocolEntity("RTSP"), new ProtocolEntity("HTTP") });
            changed.WaitOne(5000);
            foreach (ProtocolEntity protocol in dal.Queries.Protocols)
                Console.WriteLine("Protocol {0}: {1}", protocol.ID, protocol.Protocol);

            CoreManager core = CoreManager.GetInstance();
            core.Initialize(host);
            var notified = new ManualResetEvent(false);
            core.OnNotificationActionChanged += (ip, notification, level) => { Console.WriteLine("Notification from {0}: {1} ({2})", ip, notification.ExceptionName, level); notified.Set(); };
            dal.Queries.SetData(ModificationType.Add, EntityTypes.Notification, new List<Entity> { new NotificationEntity { ID = 1, ExceptionName = "Camera offline", Severity = Severity.Error, ExceptionType = ExceptionType.Elements } });
            Console.WriteLine("Waiting for a notification: type \"notify 10.0.0.5 1 High\" in the stand-ins.");
            Console.WriteLine(notified.WaitOne(60000) ? "Notification received." : "No notification came.");

            Directory.CreateDirectory(trafficFolder);
            File.WriteAllLines(Path.Combine(trafficFolder, "example.csv"), new[]
            {
                "sourceIP,destinationIP,sourceMAC,destinationMAC,sourcePort,destinationPort,protocolEntity,protocolName,startTime,endTime,inBytes,protocol",
                "10.0.0.5,10.0.0.9,00408C112233,00408CAABBCC,5000,554,RTSP,RTSP," + DateTime.UtcNow.AddMinutes(-1).ToString("s") + "," + DateTime.UtcNow.ToString("s") + ",90000,6",
            });
            foreach (string file in core.GetFilesInTimeRange(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1), false))
            {
                Console.WriteLine("Traffic file {0}", file);
                foreach (NetworkTraffic flow in core.GetNetworkTrafficsFromFile(file, "", ""))
                    Console.WriteLine("  {0}:{1} -> {2}:{3} {4}: {5}", flow.SourceIP, flow.SourcePort, flow.DestinationIP, flow.DestinationPort, flow.ProtocolName, flow.CategoryId);
            }

            new NGSCoreClient(host).EnableDisableSwitchPort(1, "Gi0/5", true);
            Console.WriteLine("Asked to disable port Gi0/5 of switch 1.");

            string error;
            // A null user means the login failed, and error then holds the reason that gets
            // printed.
            SecurityUserEntity user = dal.IsValidUserNameAndPassword(host, "admin", "admin", out error);
            Console.WriteLine("Login: {0}", user == null ? error : user.UserName);

            string backup = Path.Combine(Path.GetTempPath(), "renrelor-backup.xml");
            Console.WriteLine("Backup to {0}: {1}", backup, dal.Queries.BackupDatabase(backup));

            // Core is disposed before the DAL, the reverse of their start-up order.
            core.Dispose();
            dal.Dispose();
            return 0;
        }
    }
}
