// Starts the stand-ins for this product's own services (DALService.cs, CoreService.cs,
// NGSCoreService.cs) on this machine, on the addresses the client libraries' settings name. Type
// "notify <source IP> <Notification id> <level>" to push a notification, "quit" to stop.
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using Renrelor.DAL.Client;

namespace Renrelor.Services.StandIn
{
    public static class Program
    {
        /// <summary>
        /// The NetTcpAddress setting of the library that holds the type, on this machine.
        /// </summary>
        public static string Address(Type clientType)
        {
            return ConfigurationManager.OpenExeConfiguration(clientType.Assembly.Location).AppSettings.Settings["NetTcpAddress"].Value.Replace("%hostManager%", "localhost");
        }

        public static ServiceHost Open(object service, Type contract, string address)
        {
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(contract, Renrelor.DAL.Common.BaseCommunication.NetTcpBinding, address.Replace("%hostManager%", "localhost"));
            host.Open();
            Console.WriteLine("{0} listening on {1}", service.GetType().Name, address.Replace("%hostManager%", "localhost"));
            return host;
        }

        public static void Main(string[] args)
        {
            var dal = new DALService();
            var dalHost = Open(dal, typeof(Renrelor.DAL.Client.RenrelorService.ICommunicationsService), Address(typeof(Renrelor.DAL.Common.Entity)));
            // The Core service reads protocols and devices through the DAL, as a client of it.
            DALManager.GetInstance().Initialize("localhost", false);
            var core = new CoreService(dal, ConfigurationManager.AppSettings["TrafficFilesFolder"]);
            var coreHost = Open(core, typeof(Renrelor.Core.Client.CoreService.ICommunicationsService), Address(typeof(Renrelor.Core.Client.CoreManager)));
            var ngsHost = Open(new NGSCoreService(), typeof(INGSCoreService), Address(typeof(Renrelor.NGS.Core.Client.NGSCoreClient)));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int id;
                if (words.Length == 4 && words[0] == "notify" && int.TryParse(words[2], out id))
                    Console.WriteLine("Core: notification {0} sent to {1} clients", id, core.Notify(words[1], id, words[3]));
                else if (words.Length > 0)
                    Console.WriteLine("notify <source IP> <Notification id> <level> | quit");
            }
            if (line == null)
                Thread.Sleep(Timeout.Infinite);
            ngsHost.Close();
            coreHost.Close();
            dalHost.Close();
            Environment.Exit(0);
        }
    }
}
