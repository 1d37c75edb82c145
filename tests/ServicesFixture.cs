/*
 * Starts the in-process DAL, core and NGS services, plus the DAL and core client singletons, once
 * for all classes in the Services collection, and aborts the hosts at the end. Allowed components
 * are written before the DAL client initializes. The DAL host opens before that client connects,
 * and the core service is given the DAL service and a fresh temporary traffic folder. WaitFor
 * polls a condition every 100 ms, and ByNameOrderer sorts test cases by method name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Renrelor.Core.Client;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using Renrelor.Services.StandIn;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;
using System.Linq;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.Tests
{
    /// <summary>
    /// Hosts the service stand-ins on the addresses the shipped settings name and starts the
    /// client managers once, as a program would.
    /// </summary>
    public class ServicesFixture : IDisposable
    {
        /// <summary>
        /// Public so tests can inspect the services, for example DAL.SubscribedClients.
        /// </summary>
        public readonly DALService DAL = new DALService();
        public readonly NGSCoreService NGS = new NGSCoreService();
        public readonly string TrafficFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        public CoreService Core;
        /// <summary>
        /// Not readonly because DALTests aborts DALHost and assigns a newly opened one.
        /// </summary>
        public ServiceHost DALHost, CoreHost, NGSHost;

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
            // The folder must exist before CoreService is given it.
            Directory.CreateDirectory(TrafficFolder);
            Core = new CoreService(DAL, TrafficFolder);
            CoreHost = OpenCore();
            NGSHost = Program.Open(NGS, typeof(INGSCoreService), Program.Address(typeof(Renrelor.NGS.Core.Client.NGSCoreClient)));
            CoreManager.GetInstance().Initialize("localhost");
            // It subscribes in the background: Mono can't open one channel from two threads at once.
            WaitFor(() => CoreManager.GetInstance().IsCoreServiceRunning());
        }

        public ServiceHost OpenCore()
        {
            // The address comes from Program.Address for the CoreManager type.
            return Program.Open(Core, typeof(Renrelor.Core.Client.CoreService.ICommunicationsService), Program.Address(typeof(CoreManager)));
        }

        public ServiceHost OpenDAL()
        {
            return Program.Open(DAL, typeof(Renrelor.DAL.Client.RenrelorService.ICommunicationsService), BaseCommunication.NetTcpAddress);
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            // Checks up to seconds × 10 times with 100 ms sleeps, about 20 seconds by default. The
            // last check decides the result, so a condition that turns true during the final sleep
            // still returns true.
            for (int i = 0; i < seconds * 10 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        public void Dispose()
        {
            // Hosts are aborted without waiting for clients, and the traffic folder is removed
            // with its contents.
            DALHost.Abort();
            CoreHost.Abort();
            NGSHost.Abort();
            Directory.Delete(TrafficFolder, true);
        }
    }

    /// <summary>Runs a class's tests in the order of their names.</summary>
    public class ByNameOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // Sorts by method name only, and OrderBy keeps equal names in their incoming order.
            return testCases.OrderBy(t => t.TestMethod.Method.Name);
        }
    }

    /// <summary>
    /// Classes marked with this collection share one ServicesFixture instance, and xUnit runs their
    /// tests one after another, not in parallel.
    /// </summary>
    [CollectionDefinition("Services")]
    public class ServicesCollection : ICollectionFixture<ServicesFixture>
    {
    }
}
