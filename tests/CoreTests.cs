using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using MilestoneVanguardPlugin;
using MilestoneVanguardPlugin.Admin;
using VideoOS.Platform.Background;
using Renrelor.Core.Client;
using Renrelor.DAL.Common;
using Renrelor.NGS.Core.Client;
using Xunit;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.Tests
{
    /// <summary>The last test disposes the CoreManager, so the tests run in the order of their names.</summary>
    [Collection("Services")]
    [TestCaseOrderer("Renrelor.Tests.ByNameOrderer", "Renrelor.Tests")]
    public class CoreTests
    {
        private readonly ServicesFixture m_Services;

        public CoreTests(ServicesFixture services)
        {
            m_Services = services;
        }

        /// <summary>
        /// Writes the file, then sets its last write time, which the listing by time is checked
        /// against; without SetLastWriteTimeUtc each file would carry the moment the test ran.
        /// </summary>
        private string Write(string name, DateTime time, params string[] lines)
        {
            string path = Path.Combine(m_Services.TrafficFolder, name);
            File.WriteAllLines(path, lines);
            File.SetLastWriteTimeUtc(path, time);
            return name;
        }

        [Fact]
        public void A_TrafficFilesAreListedByTimeAndReadThroughTheTrafficClasses()
        {
            CoreManager core = CoreManager.GetInstance();
            DateTime hour = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);
            // The file stamped exactly at the range start is expected in the listing, so the start
            // of the range counts as inside it.
            Write("flows-1000.csv", hour,
                "sourceIP,destinationIP,sourceMAC,destinationMAC,sourcePort,destinationPort,protocolEntity,protocolName,startTime,endTime,inBytes,protocol",
                "10.5.0.1,10.5.0.2,M1,M2,5000,554,RTSP,RTSP,2026-12-01T10:00:00,2026-12-01T10:01:00,1000,6",
                "10.5.0.3,10.5.0.255,M3,FF,137,137,NETBIOS,X,2026-12-01T10:00:00,2026-12-01T10:00:01,10,17");
            Write("scada-1000.scada.csv", hour.AddMinutes(5),
                "timestamp,sourceIP,destinationIP,sourceMAC,destinationMAC,sourcePort,destinationPort,protocol,transId,funcCode",
                "2026-12-01T10:05:00,10.6.0.1,10.6.0.2,S1,S2,40000,502,MODBUS,7,3");
            Write("page-1000.http", hour.AddMinutes(10), "SourceIP=10.5.0.1", "DestinationIP=10.5.0.2", "SourcePort=40000", "ActionTime=2026-12-01T10:10:00", "Request=GET /index.html");
            // Stamped two hours before the range, so it must be left out of both listings.
            Write("flows-0800.csv", hour.AddHours(-2), "sourceIP");

            // With false, the .http file is expected to be left out. The two CSV files are
            // expected in time order: 10:00, then 10:05.
            Assert.Equal(new[] { "flows-1000.csv", "scada-1000.scada.csv" }, core.GetFilesInTimeRange(hour, hour.AddHours(1), false));
            // With true, the .http file stamped at 10:10 is expected in the listing as well,
            // giving three files.
            Assert.Equal(3, core.GetFilesInTimeRange(hour, hour.AddHours(1), true).Count);

            // Empty strings are expected to act as no filter, since both rows come back.
            List<NetworkTraffic> flows = core.GetNetworkTrafficsFromFile("flows-1000.csv", "", "");
            Assert.Equal(Catgories.Video, flows[0].CategoryId);
            Assert.Equal(Catgories.Broadcast, flows[1].CategoryId);
            Assert.Equal(554, flows[0].DestinationPort);
            Assert.Equal(new[] { "10.5.0.3" }, core.GetNetworkTrafficsFromFile("flows-1000.csv", "10.5.0.255", null).Select(f => f.SourceIP));
            // A null address together with the MAC M2, which is the first row's destination MAC,
            // is expected to return only that row.
            Assert.Equal(new[] { "10.5.0.1" }, core.GetNetworkTrafficsFromFile("flows-1000.csv", null, "M2").Select(f => f.SourceIP));
            Assert.Empty(core.GetNetworkTrafficsFromFile("flows-1000.csv", "10.9.9.9", null));

            // Single() also checks that exactly one packet matches 10.6.0.2.
            ScadaTraffic packet = core.GetScadaTrafficsFromFile("scada-1000.scada.csv", "10.6.0.2", "").Single();
            Assert.Equal(7, packet.TRANS_ID);
            Assert.Equal("MODBUS", packet.Protocol);
            HttpTraffic page = core.GetHTTPTrafficsFromFile("page-1000.http");
            Assert.Equal("GET /index.html", page.Request);
            Assert.Equal(40000, page.SourcePort);
            // A file that doesn't exist is expected to give null rather than throw.
            Assert.Null(core.GetHTTPTrafficsFromFile("missing.http"));
        }

        [Fact]
        public void B_NGSCallsReachTheServiceAndAnUnreachableHostThrows()
        {
            var ngs = new NGSCoreClient("localhost");
            ngs.EnableDisableSwitchPort(3, "Gi0/7", true);
            ngs.BuildNewMACTable(3);
            ngs.SendNotificationToTargerViaNGS("ngs-1", 9, new ExceptionEntity { Id = 42, Severity = Severity.Error, Status = Status.New });
            // The stub's Calls list grows across tests, so only its last three entries are
            // compared. The lock matches the one Record takes. The expected strings follow the
            // stub's formatting, where the bool prints as True.
            lock (m_Services.NGS.Calls)
                Assert.Equal(new[] { "EnableDisableSwitchPort(3, Gi0/7, True)", "BuildNewMACTable(3)", "SendNotificationToTargerViaNGS(ngs-1, 9, Exception;42)" }, m_Services.NGS.Calls.Skip(m_Services.NGS.Calls.Count - 3));
            // Names under .invalid never resolve, so both calls are expected to fail.
            Assert.ThrowsAny<Exception>(() => new NGSCoreClient("unreachable.invalid").EnableDisableSwitchPort(3, "Gi0/7", false));
            Assert.ThrowsAny<Exception>(() => new NGSCoreClient("unreachable.invalid").BuildNewMACTable(3));
        }

        [Fact]
        public void C_ThePluginsBackgroundPartLogsTheNotificationsOfTheConfiguredServer()
        {
            // Catches events of Info and above in memory. BasicConfigurator attaches the appender
            // to the root logger so the plug-in's log lines land in it.
            var log = new MemoryAppender { Threshold = Level.Info };
            BasicConfigurator.Configure(log);
            var plugin = new MilestoneVanguardPluginDefinition();
            plugin.Init();
            BackgroundPlugin background = plugin.BackgroundPlugins.Single();
            try
            {
                // Init runs first with no item configured, which is expected to log that no server
                // is set.
                background.Init();
                Assert.Contains(log.GetEvents(), e => e.RenderedMessage == "No Vanguard server is configured yet.");
                var item = plugin.ItemNodes.Single().ItemManager.CreateItem("Vanguard");
                item.Properties[MilestoneVanguardPluginItemManager.AddressProperty] = "localhost";
                // Init runs a second time after the item has its address, and is then expected to
                // reach the server on localhost.
                background.Init();
                // The DAL needs notification 78 before Core can resolve that id when Notify is
                // called.
                m_Services.DAL.SetData(ModificationType.Add, EntityTypes.Notification, new Entity[] { new NotificationEntity { ID = 78, ExceptionName = "Port scan", Severity = Severity.Warning, ExceptionType = ExceptionType.Elements } });
                // Retried until at least one client receives it, because the background part's
                // subscription may not be in place right after Init.
                Assert.True(ServicesFixture.WaitFor(() => m_Services.Core.Notify("10.0.0.8", 78, "Medium") > 0));
                Assert.True(ServicesFixture.WaitFor(() => log.GetEvents().Any(e => e.RenderedMessage == "Vanguard notification from 10.0.0.8: Port scan (Medium)")));
            }
            finally
            {
                background.Close();
                // Resetting the repository removes the memory appender, so later tests don't log
                // into it.
                LogManager.GetRepository().ResetConfiguration();
            }
        }

        [Fact]
        public void D_NotificationsArriveAfterARestartUntilTheManagerIsDisposed()
        {
            CoreManager core = CoreManager.GetInstance();
            Assert.True(ServicesFixture.WaitFor(() => core.IsCoreServiceRunning()));
            m_Services.DAL.SetData(ModificationType.Add, EntityTypes.Notification, new Entity[] { new NotificationEntity { ID = 77, ExceptionName = "Camera offline", Severity = Severity.Error, ExceptionType = ExceptionType.Elements } });
            var received = new List<string>();
            // The handler may run on another thread while WaitFor reads the list, so both sides
            // lock it.
            CoreManager.NotificationActionEventHandler handler = (ip, notification, level) => { lock (received) received.Add(ip + " " + notification.ExceptionName + " " + level); };
            core.OnNotificationActionChanged += handler;

            Assert.Equal(1, m_Services.Core.Notify("10.0.0.5", 77, "High"));
            Assert.True(ServicesFixture.WaitFor(() => { lock (received) return received.Contains("10.0.0.5 Camera offline High"); }));

            // Aborting the host drops the connection without a clean close, so the manager has to
            // notice the loss by itself.
            m_Services.CoreHost.Abort();
            bool stopped = ServicesFixture.WaitFor(() => !core.IsCoreServiceRunning(), 40);
            // The host is reopened before stopped is asserted, so a failed assert can't leave the
            // Core service down.
            m_Services.CoreHost = m_Services.OpenCore();
            Assert.True(stopped);
            Assert.True(ServicesFixture.WaitFor(() => core.IsCoreServiceRunning()));
            // Retried, because Notify reaches no client until the manager has reconnected.
            Assert.True(ServicesFixture.WaitFor(() => m_Services.Core.Notify("10.0.0.6", 77, "Low") == 1));
            Assert.True(ServicesFixture.WaitFor(() => { lock (received) return received.Contains("10.0.0.6 Camera offline Low"); }));

            Assert.True(core.IsValidHostManager("localhost"));
            Assert.False(core.IsValidHostManager("unreachable.invalid"));

            // Disposing the shared manager is the step that forces this test to run last.
            core.Dispose();
            Assert.False(core.IsCoreServiceRunning());
            // After Dispose, no client is expected to be left to receive the notification.
            Assert.Equal(0, m_Services.Core.Notify("10.0.0.7", 77, "Low"));
        }
    }
}
