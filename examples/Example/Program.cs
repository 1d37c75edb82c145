// The libraries' example: run it against the service stand-ins (stubs/Services) on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "localhost";
            DALManager dal = DALManager.GetInstance();
            dal.Initialize(host, true);
            Console.WriteLine("DAL service running: {0}", dal.Queries.IsDALServiceRunning());

            var changed = new ManualResetEvent(false);
            dal.OnDataBaseChanged += table => { Console.WriteLine("Table changed: {0}", table); changed.Set(); };

            dal.Queries.SetData(ModificationType.Add, EntityTypes.Protocol, new List<Entity> { new ProtocolEntity { Protocol = "RTSP" }, new ProtocolEntity { Protocol = "HTTP" } });
            changed.WaitOne(5000);
            foreach (ProtocolEntity protocol in dal.Queries.Protocols)
                Console.WriteLine("Protocol {0}: {1}", protocol.ID, protocol.Protocol);

            string error;
            SecurityUserEntity user = dal.IsValidUserNameAndPassword(host, "admin", "admin", out error);
            Console.WriteLine("Login: {0}", user == null ? error : user.UserName);

            string backup = Path.Combine(Path.GetTempPath(), "renrelor-backup.xml");
            Console.WriteLine("Backup to {0}: {1}", backup, dal.Queries.BackupDatabase(backup));

            dal.Dispose();
            return 0;
        }
    }
}
