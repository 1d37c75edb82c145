/*
 * Checks how the NetworkTraffic constructor assigns a category to a flow from its protocol name,
 * protocol number, ports, duration, URL, destination address and vendor driver. It also checks
 * that a category passed as text overrides all of these. The class joins the Services collection
 * so the shared fixture is created first, because the recorder case relies on the component it
 * seeds. The constructor only has to accept that fixture.
 */
using System;
using System.Collections.Generic;
using Renrelor.DAL.Common;
using Xunit;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.Tests
{
    [Collection("Services")]
    public class NetworkTrafficTests
    {
        public NetworkTrafficTests(ServicesFixture services)
        {
        }

        private static NetworkTraffic Flow(IPDriver driver, string protocolName, int protocol, int sourcePort, int destinationPort, string url = null, string destinationIP = "10.9.0.2", string category = null, int seconds = 60, long bytes = 90000)
        {
            DateTime start = DateTime.UtcNow;
            return new NetworkTraffic(driver, "10.9.0.1", destinationIP, "AA", "BB", sourcePort.ToString(), destinationPort.ToString(), new ProtocolEntity("L7") { ID = 3 }, protocolName,
                start, start.AddSeconds(seconds), 1, url, null, null, null, null, bytes, 0, 1, 1, protocol, null, null, null, null, null, null, null, category, "extra", null, null, null, null);
        }

        [Fact]
        public void FlowsAreClassified()
        {
            var driver = new IPDriver(new List<VendorSDKEntity> { new VendorSDKEntity { FactoryDefault = "factorydefault\\.cgi", PTZCommands = "ptz\\.cgi" } }, "Axis");
            Assert.Equal(Catgories.Video, Flow(null, "RTSP", 6, 5000, 554).CategoryId);
            // From port 80 to a high port with a vendor driver, the 60-second flow counts as
            // Video, while the same bytes over 20 seconds stay Unknown.
            Assert.Equal(Catgories.Video, Flow(driver, "TCP", 6, 80, 40000).CategoryId);
            Assert.Equal(Catgories.Unknown, Flow(driver, "TCP", 6, 80, 40000, seconds: 20).CategoryId);
            // A URL matching the SDK's factory-default pattern gives Maintenance with
            // Factory_Default as extra data, and the PTZ pattern gives Comand.
            NetworkTraffic reset = Flow(driver, "HTTP", 6, 40000, 80, "/axis-cgi/factorydefault.cgi");
            Assert.Equal(Catgories.Maintenance, reset.CategoryId);
            Assert.Equal("Factory_Default", reset.CategoryExtraData);
            Assert.Equal(Catgories.Comand, Flow(driver, "HTTP", 6, 40000, 80, "/axis-cgi/com/ptz.cgi").CategoryId);
            // TDS to port 1433 and a UDP DNS query fall into the same category by protocol name.
            Assert.Equal(Catgories.Protocol_Weakness, Flow(null, "TDS", 6, 40000, 1433).CategoryId);
            Assert.Equal(Catgories.Protocol_Weakness, Flow(null, "DNS_QUERY", 17, 40000, 53).CategoryId);
            Assert.Equal(Catgories.Remote, Flow(null, "SSH", 6, 40000, 22).CategoryId);
            Assert.Equal(Catgories.Broadcast, Flow(null, "X", 17, 40000, 9, destinationIP: "10.9.0.255").CategoryId);
            Assert.Equal(Catgories.Multicast, Flow(null, "X", 17, 40000, 9, destinationIP: "239.1.1.1").CategoryId);
            // A category number given as text wins over the SSH rule, and CategoryExtraData then
            // takes the passed extra text, unlike the derived Maintenance case above.
            NetworkTraffic given = Flow(null, "SSH", 6, 40000, 22, category: ((int)Catgories.Events).ToString());
            Assert.Equal(Catgories.Events, given.CategoryId);
            Assert.Equal("extra", given.CategoryExtraData);
        }

        [Fact]
        public void RecorderAlarmPortsDependOnTheComponentVendor()
        {
            // 10.0.0.9 is a server (video recorder) of vendor 1018 (Avigilon) in the fixture's data.
            var driver = new IPDriver(new List<VendorSDKEntity>(), "Avigilon");
            DateTime start = DateTime.UtcNow;
            // Each flow is UDP with zero bytes and zero duration, sent to the seeded recorder's IP
            // and MAC; only the destination port varies.
            Func<int, NetworkTraffic> toRecorder = port => new NetworkTraffic(driver, "10.9.0.1", "10.0.0.9", "AA", "00408CAABBCC", "40000", port.ToString(), new ProtocolEntity("L7") { ID = 3 }, "X",
                start, start, 1, null, null, null, null, null, 0, 0, 1, 1, 17, null, null, null, null, null, null, null, null, null, null, null, null, null);
            // Port 1234 counts as Alarm for this recorder, while 5050 stays Unknown.
            Assert.Equal(Catgories.Alarm, toRecorder(1234).CategoryId);
            Assert.Equal(Catgories.Unknown, toRecorder(5050).CategoryId);
        }
    }
}
