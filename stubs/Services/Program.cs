// Starts the stand-ins for this product's own services (see DALService.cs) on this machine, on the
// addresses the client libraries' settings name, and keeps them until "quit" is typed.
using System;
using System.ServiceModel;
using System.Threading;

namespace Renrelor.Services.StandIn
{
    public static class Program
    {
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
            var dal = Open(new DALService(), typeof(Renrelor.DAL.Client.RenrelorService.ICommunicationsService), Renrelor.DAL.Common.BaseCommunication.NetTcpAddress);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
            }
            if (line == null)
                Thread.Sleep(Timeout.Infinite);
            dal.Close();
        }
    }
}
