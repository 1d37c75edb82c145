using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using Renrelor.Services.StandIn;
using Xunit;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.Tests
{
    /// <summary>
    /// Hosts the service stand-ins on the addresses the shipped settings name and starts the
    /// client managers once, as a program would.
    /// </summary>
    public class ServicesFixture : IDisposable
    {
        public readonly DALService DAL = new DALService();
        public ServiceHost DALHost;

        public ServicesFixture()
        {
            // The DAL client reads its allowed components once, when it starts.
            DAL.SetData(ModificationType.Add, EntityTypes.AllowedComponent, new Entity[]
            {
                new AllowedComponentEntity { IPAddress = "10.0.0.5", MAC = "00408C112233", ComponentType = (int)AllowedComponentType.Camera, Vendor = 1001 },
                new AllowedComponentEntity { IPAddress = "10.0.0.9", MAC = "00408CAABBCC", ComponentType = (int)AllowedComponentType.Server, Vendor = 1018 },
            });
            DALHost = OpenDAL();
            DALManager.GetInstance().Initialize("localhost", true);
        }

        public ServiceHost OpenDAL()
        {
            return Program.Open(DAL, typeof(Renrelor.DAL.Client.RenrelorService.ICommunicationsService), BaseCommunication.NetTcpAddress);
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            for (int i = 0; i < seconds * 10 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        public void Dispose()
        {
            DALHost.Abort();
        }
    }

    [CollectionDefinition("Services")]
    public class ServicesCollection : ICollectionFixture<ServicesFixture>
    {
    }
}
