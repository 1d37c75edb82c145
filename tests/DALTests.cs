/*
 * Drives the DAL client singleton, DALManager, against the DAL service that ServicesFixture hosts.
 * It covers reconnection after the host is aborted, the client cache and how change notifications
 * refresh it, and the true or false SetData derives from the service's answer. It also covers
 * keyed queries, login refusals, backup, device lookup by vendor and address, and component
 * profiles built from traffic counters. Every test shares the one service and client through the
 * Services collection, so rows written by one test stay visible to the others. OtherClient opens a
 * second connection that writes without going through the client's cache, and delayed effects are
 * polled with ServicesFixture.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Renrelor.DAL.Client;
using Renrelor.DAL.Client.RenrelorService;
using Renrelor.DAL.Common;
using Xunit;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.Tests
{
    [Collection("Services")]
    public class DALTests
    {
        private readonly ServicesFixture m_Services;
        /// <summary>
        /// Read from the singleton on each use rather than stored, so the tests use whatever
        /// instance the fixture initialized.
        /// </summary>
        private DALManager.DALQueries Queries { get { return DALManager.GetInstance().Queries; } }

        /// <summary>
        /// xUnit injects the shared fixture because the class belongs to the Services collection.
        /// </summary>
        public DALTests(ServicesFixture services)
        {
            m_Services = services;
        }

        /// <summary>
        /// An empty callback lets OtherClient open the duplex channel; the notifications it
        /// receives are ignored.
        /// </summary>
        private class Callback : ICommunicationsServiceCallback
        {
            public void OnTableChanged(EntityTypes message) { }
        }

        /// <summary>Another program's connection to the same service.</summary>
        private static CommunicationsServiceClient OtherClient()
        {
            // Replacing the placeholder with localhost and using the shared binding points this
            // second client at the fixture's DAL host.
            return new CommunicationsServiceClient(new InstanceContext(new Callback()), BaseCommunication.NetTcpBinding, new EndpointAddress(BaseCommunication.NetTcpAddress.Replace("%hostManager%", "localhost")));
        }

        [Fact]
        public void ConnectsAndSubscribesAgainAfterTheServiceRestarts()
        {
            Assert.True(ServicesFixture.WaitFor(() => Queries.IsDALServiceRunning()));
            // Abort drops the host at once without a graceful close, so the client's connection
            // breaks without notice.
            m_Services.DALHost.Abort();
            // The heartbeat finds the service gone.
            bool stopped = ServicesFixture.WaitFor(() => !Queries.IsDALServiceRunning(), 40);
            // The host is reopened before the assert, so a failed check cannot leave the shared
            // service down for later tests.
            m_Services.DALHost = m_Services.OpenDAL();
            Assert.True(stopped);
            // The timer subscribes again.
            Assert.True(ServicesFixture.WaitFor(() => Queries.IsDALServiceRunning() && m_Services.DAL.SubscribedClients > 0));
        }

        [Fact]
        public void WritesAreReadBackThroughTheCacheAndAChangeInvalidatesIt()
        {
            var protocol = new ProtocolEntity("MODBUS");
            Assert.True(Queries.SetData(ModificationType.Add, EntityTypes.Protocol, new List<Entity> { protocol }));
            // Reading the whole Protocol table and picking the row by name yields the ID the
            // service assigned, which must be positive.
            ProtocolEntity stored = (ProtocolEntity)Queries.GetData(new EntityKey(EntityTypes.Protocol)).Cast<ProtocolEntity>().Single(p => p.Protocol == "MODBUS");
            Assert.True(stored.ID > 0);
            Assert.Equal(EntityTypes.Protocol, stored.EntityType);
            stored.Protocol = "MODBUS/TCP";
            Assert.True(Queries.SetData(ModificationType.Update, EntityTypes.Protocol, new List<Entity> { stored }));
            // The cached Protocols list may still show the old name until the change notification
            // arrives, hence the wait.
            Assert.True(ServicesFixture.WaitFor(() => Queries.Protocols.Any(p => p.Protocol == "MODBUS/TCP")));
            // A key that carries an ID narrows the read to that single row.
            Assert.Single(Queries.GetData(new EntityKey(EntityTypes.Protocol, stored.ID)));

            var mac = new KnownMACEntity { Prefix = "00408C", Name = "AxisComm" };
            Assert.True(Queries.SetData(ModificationType.Add, EntityTypes.KnownMAC, new List<Entity> { mac }));
            // KnownMACs is read without a lock and may be dropped by a notification meanwhile.
            Assert.True(ServicesFixture.WaitFor(() => Queries.KnownMACs?.Any(k => k.Prefix == "00408C") == true));
            Assert.True(Queries.SetData(ModificationType.Delete, EntityTypes.KnownMAC, new List<Entity> { mac }));
            // Comparing with false keeps polling while KnownMACs is null, so only a loaded list
            // without the prefix ends the wait.
            Assert.True(ServicesFixture.WaitFor(() => Queries.KnownMACs?.Any(k => k.Prefix == "00408C") == false));
        }

        [Fact]
        public void AWriteByAnotherClientRaisesOnDataBaseChanged()
        {
            var changed = new List<EntityTypes>();
            // The handler may run on a notification thread, so the list is locked both when it is
            // filled and when it is read.
            ChangedDataBaseEventHandler handler = table => { lock (changed) changed.Add(table); };
            DALManager.GetInstance().OnDataBaseChanged += handler;
            try
            {
                var other = OtherClient();
                var rows = new Entity[] { new VendorTypeEntity("Avigilon", 1) };
                // SetData alone does not refresh other clients, as the cache test below shows.
                // Reporting the returned tables through UpdateTablesChanged is what raises
                // OnDataBaseChanged here.
                EntityTypes[] tables = other.SetData(ModificationType.Add, EntityTypes.VendorType, rows);
                other.UpdateTablesChanged(tables, rows);
                Assert.True(ServicesFixture.WaitFor(() => { lock (changed) return changed.Contains(EntityTypes.VendorType); }));
                Assert.Contains(Queries.VendorTypes, v => v.Name == "Avigilon");
                other.Abort();
            }
            finally
            {
                // Unsubscribing in finally keeps the handler off the singleton for later tests
                // even when an assertion fails.
                DALManager.GetInstance().OnDataBaseChanged -= handler;
            }
        }

        [Fact]
        public void CachedTablesAnswerUntilTheServiceReportsAChange()
        {
            var other = OtherClient();
            // Loads every cacheable table, so the counts below are answered from the cache.
            Assert.True(Queries.InitializeAllCacheTable());
            Queries.SetData(ModificationType.Add, EntityTypes.SystemProbe, new List<Entity> { new SystemProbeEntity() });
            int cached = Queries.SystemProbes.Count;
            // The list handed out now is kept to show that the later refresh does not alter it.
            List<Entity> held = Queries.GetData(new EntityKey(EntityTypes.SystemProbe));
            // Written without telling the clients: the cache still answers.
            other.SetData(ModificationType.Add, EntityTypes.SystemProbe, new Entity[] { new SystemProbeEntity() });
            // The count is unchanged although the service now holds one more row.
            Assert.Equal(cached, Queries.SystemProbes.Count);
            // Events are not cacheable (NotCacheableTable), so they are always read anew.
            int events = Queries.GetEvents(new EventKey()).Count;
            // A single new event must raise the next fresh read by exactly one.
            other.SetData(ModificationType.Add, EntityTypes.Event, new Entity[] { new EventEntity(0, EventTypes.NewDevice, "10.1.1.1", "AA", DateTime.UtcNow, "", "") });
            Assert.Equal(events + 1, Queries.GetEvents(new EventKey()).Count);
            // Reporting the table, even with no rows, makes the client reload it, so the cached
            // count becomes cached + 1.
            other.UpdateTablesChanged(new[] { EntityTypes.SystemProbe }, new Entity[0]);
            Assert.True(ServicesFixture.WaitFor(() => Queries.SystemProbes.Count == cached + 1));
            // Rows handed out before the change stay as they were.
            Assert.Equal(cached, held.Count);
            other.Abort();
        }

        [Fact]
        public void SetDataReportsTheTablesTheServiceChanged()
        {
            // null from the service (sequence markers): done.
            Assert.True(Queries.StartSequenceOfOperationsOnTheDB());
            Assert.True(Queries.EndSequenceOfOperationsOnTheDB());
            // An empty answer: nothing was written (the licence can't be changed).
            Assert.False(Queries.SetData(ModificationType.Update, EntityTypes.License, new List<Entity> { Queries.GetLicense() }));
            // A non-write with no rows never reaches the service.
            Assert.True(Queries.SetData(ModificationType.Add, EntityTypes.TopData, null));
            // The same Add with one row is sent to the service and must also report success.
            Assert.True(Queries.SetData(ModificationType.Add, EntityTypes.TopData, new List<Entity> { new TopDataEntity() }));
        }

        [Fact]
        public void KeyedQueriesNarrowTheRowsAndReportTheTotal()
        {
            DateTime now = DateTime.UtcNow;
            var exceptions = new List<Entity>();
            // Ids 100 to 104 lie 0 to 4 minutes in the past; 100 and 101 are Error and the rest
            // Info. The sixth row, three days old, falls outside the one-hour range.
            for (int i = 0; i < 5; i++)
                exceptions.Add(new ExceptionEntity(100 + i, "R" + i, now.AddMinutes(-i), i < 2 ? Severity.Error : Severity.Info, Status.New, "Camera offline", "10.2.0." + i, "MAC" + i, new List<int>()));
            exceptions.Add(new ExceptionEntity(200, "OLD", now.AddDays(-3), Severity.Error, Status.New, "Old", "10.2.0.9", "MAC9", new List<int>()));
            Assert.True(Queries.SetData(ModificationType.Add, EntityTypes.Exception, exceptions));

            int total;
            var range = new TimeRangeKey(EntityTypes.Exception, now.AddHours(-1), now.AddHours(1));
            // With a limit of 3, total still counts all 5 rows in range, and the rows come newest
            // first: 100 at now, then 101 and 102.
            List<ExceptionEntity> newest = Queries.GetExceptions(range, 3, out total);
            Assert.Equal(5, total);
            Assert.Equal(new[] { 100, 101, 102 }, newest.Select(e => e.Id));
            // Filtering on Error severity keeps only 100 and 101.
            range.Severity = (short)Severity.Error;
            Assert.Equal(2, Queries.GetExceptions(range, 10, out total).Count);
            // Rows saved as New still match NewOpen, keeping the same two, while Close matches
            // none.
            range.Status = (short)Status.NewOpen;
            Assert.Equal(2, Queries.GetExceptions(range, 10, out total).Count);
            range.Status = (short)Status.Close;
            Assert.Empty(Queries.GetExceptions(range, 10, out total));
            // GetExceptionList takes no row limit and returns all five rows in the hour.
            Assert.Equal(5, Queries.GetExceptionList(now.AddHours(-1), now.AddHours(1)).Count);

            Queries.SetData(ModificationType.Add, EntityTypes.Event, new List<Entity>
            {
                new EventEntity(300, EventTypes.PortScanning, "10.3.0.1", "EV1", now, "scan", "", true),
                new EventEntity(301, EventTypes.NewDevice, "10.3.0.1", "EV1", now, "new", "", false),
            });
            Assert.Equal(300, Queries.GetEvent(300).Id);
            // Both events share the IP, and Active=true keeps only 300, the one built with true as
            // its last argument.
            var eventKey = new EventKey { IP = "10.3.0.1", Active = true };
            Assert.Equal(new[] { 300 }, Queries.GetEvents(eventKey).Select(e => e.Id));

            Queries.SetData(ModificationType.Add, EntityTypes.SwitchEvent, new List<Entity>
            {
                new SwitchEventEntity(7, now, 1, 1, "port 3 down"), new SwitchEventEntity(7, now.AddSeconds(-1), 1, 0, "port 3 up"),
            });
            // Both switch events fall in the last minute, so the limit of 1 returns one row while
            // total reports 2.
            Assert.Single(Queries.GetSwitchEvents(new TimeRangeKey(EntityTypes.SwitchEvent, now.AddMinutes(-1), now), 1, out total));
            Assert.Equal(2, total);

            Queries.SetData(ModificationType.Add, EntityTypes.ExceptionComment, new List<Entity>
            {
                new ExceptionCommentEntity(100, now, "admin", "checked"), new ExceptionCommentEntity(101, now, "admin", "other"),
            });
            // Comments are filtered by exception id, which leaves out the comment on 101.
            Assert.Equal(new[] { "checked" }, Queries.GetExceptionComments(100).Select(c => c.Comment));
        }

        [Fact]
        public void LoginIsRefusedByTheLicenceAndAnUnreachableHostSaysSo()
        {
            string error;
            // A null return means refusal, with the reason in error. The local service refuses
            // because of its concurrent-client limit, and the .invalid name, reserved never to
            // resolve, cannot be reached.
            Assert.Null(DALManager.GetInstance().IsValidUserNameAndPassword("localhost", "admin", "admin", out error));
            Assert.Equal("Failed to login to DAL Service. Number Of Concurrent Clients Limit!", error);
            Assert.Null(DALManager.GetInstance().IsValidUserNameAndPassword("unreachable.invalid", "admin", "admin", out error));
            Assert.Equal("The specified server is not reachable", error);
        }

        [Fact]
        public void BackupWritesTheRows()
        {
            Queries.SetData(ModificationType.Add, EntityTypes.NetworkRange, new List<Entity> { new NetworkRangeEntity() });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // The backup must contain the type names of stored rows, including the licence row.
            Assert.True(Queries.BackupDatabase(path));
            string text = File.ReadAllText(path);
            Assert.Contains("NetworkRangeEntity", text);
            Assert.Contains("LicenseEntity", text);
            // A folder below the backup file itself cannot be created, so BackupDatabase returns
            // false rather than throwing.
            Assert.False(Queries.BackupDatabase(Path.Combine(path, "no", "such", "folder")));
            File.Delete(path);
        }

        [Fact]
        public void DevicesAreLookedUpByVendorAndAddress()
        {
            // The IDs are set explicitly so the SDK rows and the fixture's allowed components
            // (vendors 1001 and 1018) can refer to them.
            Queries.SetData(ModificationType.Add, EntityTypes.VendorType, new List<Entity> { new VendorTypeEntity("Axis", 1) { ID = 1001 }, new VendorTypeEntity("Onvif", 1) { ID = 1099 } });
            Queries.SetData(ModificationType.Add, EntityTypes.VendorSDK, new List<Entity> { new VendorSDKEntity { VendorId = 1001, Restart = "restart\\.cgi" }, new VendorSDKEntity { VendorId = 1099, Restart = "onvif/reboot" } });
            Queries.SetData(ModificationType.Add, EntityTypes.KnownMAC, new List<Entity> { new KnownMACEntity { Prefix = "ACCC8E", Name = "AxisComm" } });

            IPDriver byVendor = Queries.GetIPDriver(1001, true);
            Assert.Equal("Axis", byVendor.VendorName);
            // With true, the vendor 1001 driver also matches onvif/reboot, which is the restart
            // pattern of the 1099 entry.
            Assert.True(byVendor.CheckIfDeviceRestartRegexMatch("/onvif/reboot"));
            // An unknown vendor id gives null.
            Assert.Null(Queries.GetIPDriver(4242, false));

            Assert.Equal("Axis", Queries.GetIPDriver("10.0.0.5", "00408C112233").VendorName);
            Assert.Null(Queries.GetIPDriver("10.0.0.9", "00408CAABBCC"));
            // ACCC8E010203 resolves to vendor 1001 through the ACCC8E known-MAC row added above,
            // and an unlisted prefix gives null.
            Assert.Equal(1001, Queries.GetComponentIdWithVendor("ACCC8E010203").Vendor);
            Assert.Null(Queries.GetComponentIdWithVendor("FFFFFF010203"));
            // A vendor prefix added later is found for an address looked up before.
            Queries.SetData(ModificationType.Add, EntityTypes.KnownMAC, new List<Entity> { new KnownMACEntity { Prefix = "FFFFFF", Name = "AxisComm" } });
            Assert.True(ServicesFixture.WaitFor(() => Queries.GetComponentIdWithVendor("FFFFFF010203") != null));
            // IP and MAC must both match a seeded component, so the same IP with an unknown MAC
            // gives null.
            Assert.Equal("10.0.0.9", Queries.GetIPComponent("10.0.0.9", "00408CAABBCC").IPAddress);
            Assert.Null(Queries.GetIPComponent("10.0.0.9", "000000000000"));
            // A device allowed later is found too.
            Queries.SetData(ModificationType.Add, EntityTypes.AllowedComponent, new List<Entity> { new AllowedComponentEntity("10.0.0.7", (int)AllowedComponentType.Camera, DateTime.UtcNow) { MAC = "ACCC8E070707", Vendor = 1001 } });
            Assert.True(ServicesFixture.WaitFor(() => Queries.GetIPComponent("10.0.0.7", "ACCC8E070707") != null));
        }

        [Fact]
        public void ComponentProfilesAreBuiltFromTrafficAndCounters()
        {
            // Only IP and MAC are set, and they tie the component to the traffic and counter rows
            // below.
            var component = new AllowedComponentEntity { IPAddress = "10.4.0.1", MAC = "PROFILE1" };
            Queries.SetData(ModificationType.Add, EntityTypes.NetworkTraffic, new List<Entity>
            {
                new NetworkTrafficEntity(EntityTypes.NetworkTraffic, "10.4.0.1", "PROFILE1", "10.4.0.2", "PEER", new Dictionary<int, long> { { 5, 100 } }),
                new NetworkTrafficEntity(EntityTypes.NetworkTraffic, "10.4.0.1", "PROFILE1", "10.4.0.2", "PEER", new Dictionary<int, long> { { 5, 50 }, { 6, 1 } }),
                new NetworkTrafficEntity(EntityTypes.NetworkTraffic, "10.4.0.3", "CLIENT", "10.4.0.1", "PROFILE1", new Dictionary<int, long> { { 5, 20 } }),
            });
            // The fourth argument selects the counter: -1 the total, 5 protocol 5, and 10000 plus
            // a category value that category. The two strings are slot-value pairs for bitrates
            // and flows, giving 2000 in total bitrate slot 2 and 3 in flow slot 1.
            Queries.SetData(ModificationType.Add, EntityTypes.ProfileTrafficCounter, new List<Entity>
            {
                new ProfileTrafficCounterEntity(EntityTypes.ProfileTrafficCounter, "10.4.0.1", "PROFILE1", -1, "1-1000,2-2000", "1-3,junk"),
                new ProfileTrafficCounterEntity(EntityTypes.ProfileTrafficCounter, "10.4.0.1", "PROFILE1", 5, "1-10", "1-1"),
                new ProfileTrafficCounterEntity(EntityTypes.ProfileTrafficCounter, "10.4.0.1", "PROFILE1", 10000 + (int)Catgories.Video, "1-7", ""),
            });
            ComponentProfile profile = Queries.GetComponentProfile(component);
            Assert.Equal(150, profile.SharedNetworkAddresses["10.4.0.2-PEER"].ProtocolBitrateCounter[5]);
            Assert.Equal(2000, profile.TotalTrafficCounter.Bitrate[2]);
            Assert.Equal(3, profile.TotalTrafficCounter.Flows[1]);
            Assert.Equal(10, profile.ProtocolTrafficCounter[5].Bitrate[1]);
            Assert.Equal(7, profile.CategoryTrafficCounter[Catgories.Video].Bitrate[1]);
            // Traffic the component receives counts too.
            Assert.Equal(20, profile.SharedNetworkAddresses["10.4.0.3-CLIENT"].ProtocolBitrateCounter[5]);
            // A few minutes read their own slot; a whole day reads every slot.
            DateTime morning = DateTime.Today.AddHours(10);
            // The five minutes from ten o'clock hit a slot with no value, giving 0. A whole day
            // adds slots 1 and 2 of the total, 1000 + 2000 = 3000.
            Assert.Equal(0, profile.GetBitrate(morning, morning.AddMinutes(5)));
            Assert.Equal(0, profile.GetNumberOfFlows(morning, morning.AddMinutes(5)));
            Assert.Equal(3000, profile.GetBitrate(morning, morning.AddDays(1)));
            // A protocol never seen gives nothing.
            Assert.Equal(0, profile.GetAverageBitrateForProtocol(morning, 99));
            Assert.Equal(0, profile.GetNumberOfFlowsForProtocol(morning, 99));
            // A scaled copy keeps both maps of each peer.
            Assert.Empty(new ComponentProfile(profile, 2).SharedNetworkAddresses["10.4.0.2-PEER"].CategoryBitrateCounter);

            // The temporary profile skips counters that don't parse; the profile itself fails on them.
            Queries.SetData(ModificationType.Add, EntityTypes.TempProfileTrafficCounter, new List<Entity>
            {
                new ProfileTrafficCounterEntity(EntityTypes.TempProfileTrafficCounter, "10.4.0.1", "PROFILE1", -1, "1-5,x-9,2-", "3-4"),
            });
            // Of the pairs 1-5, x-9 and 2-, only 1-5 is kept, so slot 1 is the only bitrate key,
            // and the peers still come from the traffic rows.
            ComponentProfile temp = Queries.GetTempComponentProfile(component);
            Assert.Equal(new[] { 1 }, temp.TotalTrafficCounter.Bitrate.Keys);
            Assert.True(temp.SharedNetworkAddresses.ContainsKey("10.4.0.3-CLIENT"));
            Queries.SetData(ModificationType.Add, EntityTypes.ProfileTrafficCounter, new List<Entity>
            {
                new ProfileTrafficCounterEntity(EntityTypes.ProfileTrafficCounter, "10.4.0.1", "PROFILE1", 6, "x-9", ""),
            });
            // The same unparsable pair in a regular counter row makes GetComponentProfile throw
            // FormatException.
            Assert.Throws<FormatException>(() => Queries.GetComponentProfile(component));
        }
    }
}
