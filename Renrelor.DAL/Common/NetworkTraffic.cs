/*
 * Builds a serializable record of one observed network flow from raw capture fields and assigns it
 * a traffic category. The constructor copies the fields, parses the two port strings and picks a
 * protocol name. It then runs the classification stages in order. An explicit category id ends the
 * process at once; otherwise rate, protocol-name and URL rules run, and the component lookup, port
 * rules, protocol-name lists and broadcast or multicast tests apply only while the category is
 * still Unknown. The IPDriver argument switches several rules on or off, and
 * GetServerCameraCategory and IsMulticast serve these stages by writing or testing the same
 * CategoryId.
 */
namespace Renrelor.DAL.Common 
{
    using System;
    using System.Runtime.Serialization;
    using Renrelor.DAL.Common;
    using System.ServiceModel;
    using static Renrelor.DAL.Common.Enums;

    [Serializable]
    [DataContract]
    public class NetworkTraffic
    {
         #region Fields

        /// <summary>
        /// Every contract member is marked IsRequired, so DataContractSerializer rejects input that
        /// lacks any of them.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string ProbeHostname { get; set; }

        [DataMember(IsRequired = true)]
        public string SourceIP { get; set; }

        [DataMember(IsRequired = true)]
        public string DestinationIP { get; set; }

        [DataMember(IsRequired = true)]
        public string SourceMAC { get; set; }

        [DataMember(IsRequired = true)]
        public string DestinationMAC { get; set; }

        [DataMember(IsRequired = true)]
        public int SourcePort { get; set; }

        [DataMember(IsRequired = true)]
        public int DestinationPort { get; set; }

        [DataMember(IsRequired = true)]
        public int ProtocolId { get; set; }

        [DataMember(IsRequired = true)]
        public DateTime StartTimeAction { get; set; }

        [DataMember(IsRequired = true)]
        public DateTime EndTimeAction { get; set; }

        [DataMember(IsRequired = true)]
        public int NumberOfRepetition { get; set; }

        [DataMember(IsRequired = true)]
        public string HTTP_URL { get; set; }

        [DataMember(IsRequired = true)]
        public string HTTP_UA { get; set; }

        [DataMember(IsRequired = true)]
        public string DNS_QUERY { get; set; }

        [DataMember(IsRequired = true)]
        public string DNS_NUM_ANSWERS { get; set; }

        [DataMember(IsRequired = true)]
        public long InBytes { get; set; }

        [DataMember(IsRequired = true)]
        public long OutBytes { get; set; }

        /// <summary>
        /// Total bytes in both directions; it is not a DataMember, so it is computed on read rather
        /// than serialized, and the rate rules in the constructor use it.
        /// </summary>
        public long Throughput { get { return InBytes + OutBytes; } }

        [DataMember(IsRequired = true)]
        public int InPackets { get; set; }

        [DataMember(IsRequired = true)]
        public int OutPackets { get; set; }

        [DataMember(IsRequired = true)]
        public int Protocol { get; set; }

        [DataMember(IsRequired = true)]
        public string ProtocolName { get; set; }

        [DataMember(IsRequired = true)]
        public string L7ProtocolName { get; set; }

        [DataMember(IsRequired = true)]
        public string HTTP_RET_CODE { get; set; }
        
        [DataMember(IsRequired = true)]
        public string SRC_IP_COUNTRY { get; set; }

        [DataMember(IsRequired = true)]
        public string SRC_IP_CITY { get; set; }

        [DataMember(IsRequired = true)]
        public string DST_IP_COUNTRY { get; set; }

        [DataMember(IsRequired = true)]
        public string DST_IP_CITY { get; set; }

        [DataMember(IsRequired = true)]
        public string SSDP_USN { get; set; }

        [DataMember(IsRequired = true)]
        public string SSDP_SERVER { get; set; }

        [DataMember(IsRequired = true)]
        public string SSDP_METHOD { get; set; }

        /// <summary>
        /// Holds Unknown until a classification stage sets it; later stages test for Unknown to
        /// decide whether they run.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Enums.Catgories CategoryId {get; set;}

        /// <summary>
        /// Set only by the explicit-category path or by rules that name a sub-kind, such as
        /// Factory_Default or LDAP; otherwise it stays null.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string CategoryExtraData { get; set; }

        [DataMember(IsRequired = true)]
        public string NETBIOS_QUERY_NAME { get; set; }

        [DataMember(IsRequired = true)]
        public string NETBIOS_QUERY_TYPE { get; set; }

        [DataMember(IsRequired = true)]
        public string NETBIOS_RESPONSE { get; set; }

        [DataMember(IsRequired = true)]
        public string NETBIOS_QUERY_OS { get; set; }

        #endregion

        /// <summary>
        /// Ports and the category id arrive as text; protocolEntity and protocolName are read
        /// unconditionally, so both must be non-null.
        /// </summary>
        public NetworkTraffic(IPDriver edgeDeviceDriver, 
                                string sourceIP, 
                                string destinationIP, 
                                string sourceMAC, 
                                string destinationMAC, 
                                string sourcePort, 
                                string destinationPort,  
                                ProtocolEntity protocolEntity, 
                                string protocolName,
                                DateTime startTime,
                                DateTime endTime,
                                int numberOfRepetition,
                                string httpUrl,
                                string httpUA,
                                string httpRetCode,
                                string dnsQuery,
                                string dnsNumAnswers,
                                long inBytes,
                                long outBytes,
                                int inPackets,
                                int outPackets,
                                int protocol,
                                string sourceIPCountry,
                                string sourceIPCity,
                                string destinationIPCountry,
                                string destinationIPCity,
                                string ssdp_USN,
                                string ssdp_SERVER,
                                string ssdp_METHOD,
                                string strCategoryId,
                                string categoryExtraData,
                                string netbiosQueryName,
                                string netbiosQueryType,
                                string netbiosResponse,
                                string netbiosQueryOS)
        {
            this.SourceIP = sourceIP;
            this.DestinationIP = destinationIP;
            this.SourceMAC = sourceMAC;
            this.DestinationMAC = destinationMAC;
            this.ProtocolId = protocolEntity.ID;
            this.StartTimeAction = startTime;
            this.EndTimeAction = endTime;
            this.NumberOfRepetition = numberOfRepetition;

            int port;
            // A port string that does not parse as an int leaves that port at 0; e.g. an empty
            // destination port gives DestinationPort 0, which matches none of the port rules
            // below.
            if (int.TryParse(sourcePort, out port))
            {
                this.SourcePort = port;
            }

            if (int.TryParse(destinationPort, out port))
            {
                this.DestinationPort = port;
            }

            this.HTTP_URL = httpUrl;
            this.HTTP_UA = httpUA;
            this.DNS_QUERY = dnsQuery;
            this.DNS_NUM_ANSWERS = dnsNumAnswers;
            this.InBytes = inBytes;
            this.OutBytes = outBytes;
            this.InPackets = inPackets;
            this.OutPackets = outPackets;
            this.Protocol = protocol;
            // L7ProtocolName always takes the entity's protocol, while ProtocolName below takes it
            // only as a fallback.
            this.L7ProtocolName = protocolEntity.Protocol;
            this.HTTP_RET_CODE = httpRetCode;

            // A capture reporting UNKNOWN in any letter case falls back to the entity's protocol
            // name; every later name-based rule reads the result.
            if (protocolName.ToUpper() == "UNKNOWN")
            {
                this.ProtocolName = protocolEntity.Protocol;
            }
            else
            {
                this.ProtocolName = protocolName;
            }
            this.SRC_IP_COUNTRY = sourceIPCountry;
            this.SRC_IP_CITY = sourceIPCity;
            this.DST_IP_COUNTRY = destinationIPCountry;
            this.DST_IP_CITY = destinationIPCity;

            this.SSDP_USN = ssdp_USN;
            this.SSDP_SERVER = ssdp_SERVER;
            this.SSDP_METHOD = ssdp_METHOD;
            this.NETBIOS_QUERY_NAME = netbiosQueryName;
            this.NETBIOS_QUERY_TYPE = netbiosQueryType;
            this.NETBIOS_RESPONSE = netbiosResponse;
            this.NETBIOS_QUERY_OS = netbiosQueryOS;


            // Unknown is the starting value that each later stage checks.
            this.CategoryId = Enums.Catgories.Unknown;
            int iCategoryId;
            // A numeric category id supplied with the flow wins outright: any integer is cast to
            // the enum as is and its extra data is kept, and the return skips every rule below,
            // including the component lookups. A null, empty or non-numeric id falls through to
            // classification.
            if (!string.IsNullOrEmpty(strCategoryId) && int.TryParse(strCategoryId, out iCategoryId))
            {
                this.CategoryId = (Enums.Catgories)iCategoryId;
                this.CategoryExtraData = categoryExtraData;
                return;
            }

            // First rate rule: with a driver, Protocol 6, port 80 on either side, no user agent or
            // URL, and no return code or a code of 0, the flow counts as Video if it lasted over
            // 30 seconds and bytes times 8 per second divided by 1024 exceed 10.
            if (edgeDeviceDriver != null)
            {
                if (Protocol == 6)
                {
                    if ((this.SourcePort == 80) || (this.DestinationPort == 80))
                    {
                        if (string.IsNullOrEmpty(HTTP_UA) && string.IsNullOrEmpty(HTTP_URL))
                        {
                            if (string.IsNullOrEmpty(HTTP_RET_CODE) || HTTP_RET_CODE == "0")
                            {
                                double duration = endTime.Subtract(startTime).TotalSeconds;
                                // Example: 60 seconds and 100,000 bytes give 100000 × 8 / 60 /
                                // 1024 ≈ 13.0, which is above 10, so the flow is Video; the same
                                // bytes over 120 seconds give about 6.5 and leave the category
                                // unchanged.
                                if (duration > 30 && (((double)this.Throughput * 8) / duration / 1024) > 10)
                                {
                                    this.CategoryId = Catgories.Video;
                                }
                            }
                        }
                    }
                }
            }
            // Runs whatever category was set above, so an HTTP URL match can replace the Video
            // chosen by the rate rule. The match is on ProtocolName exactly as stored, unlike the
            // upper-cased comparison further down.
            switch (this.ProtocolName)
            {
                case "RTP":
                case "RTSP":
                case "RTCP":
                    this.CategoryId = Catgories.Video;
                    break;
                case "UDP":
                    // Same duration and rate test as the port-80 rule, applied to any flow named
                    // UDP when a driver is given.
                    if (edgeDeviceDriver != null)
                    {
                        double duration = endTime.Subtract(startTime).TotalSeconds;
                        if (duration > 30 && (((double)this.Throughput * 8) / duration / 1024) > 10)
                        {
                            this.CategoryId = Catgories.Video;
                        }
                    }
                    break;
                case "HTTP":
                    // The driver's URL checks run in this order and the first match wins, so a URL
                    // matching both the factory-default and the restart patterns is tagged
                    // Factory_Default. No match leaves the category as it was.
                    if (edgeDeviceDriver != null && !string.IsNullOrEmpty(HTTP_URL))
                    {
                        if (edgeDeviceDriver.CheckIfFactoryDefaultRegexMatch(HTTP_URL))
                        {
                            this.CategoryExtraData = "Factory_Default";
                            this.CategoryId = Catgories.Maintenance;
                        }
                        else if (edgeDeviceDriver.CheckIfDeviceRestartRegexMatch(HTTP_URL))
                        {
                            this.CategoryExtraData = "Device_Restart";
                            this.CategoryId = Catgories.Maintenance;
                        }
                        else if (edgeDeviceDriver.CheckIfPTZCommandsRegexMatch(HTTP_URL))
                        {
                            this.CategoryId = Catgories.Comand;
                        }
                        else if (edgeDeviceDriver.CheckIfFirmwareUpdateRegexMatch(HTTP_URL))
                        {
                            this.CategoryExtraData = "Firmware_Update";
                            this.CategoryId = Catgories.Maintenance;
                        }
                        else if (edgeDeviceDriver.CheckIfUserNameRegexMatch(HTTP_URL))
                        {
                            this.CategoryExtraData = "UserName";
                            this.CategoryId = Catgories.Configuration;
                        }
                        else if (edgeDeviceDriver.CheckIfPrivacyMaskRegexMatch(HTTP_URL))
                        {
                            this.CategoryExtraData = "PrivacyMask";
                            this.CategoryId = Catgories.Configuration;
                        }
                        else if (edgeDeviceDriver.CheckIfFpsUpdateRegexMatch(HTTP_URL))
                        {
                            this.CategoryExtraData = "Fps";
                            this.CategoryId = Catgories.Configuration;
                        }
                        else if (edgeDeviceDriver.CheckIfBitrateUpdateRegexMatch(HTTP_URL))
                        {
                            this.CategoryExtraData = "Bitrate";
                            this.CategoryId = Catgories.Configuration;
                        }
                        else if (edgeDeviceDriver.CheckIfResolutionUpdateRegexMatch(HTTP_URL))
                        {
                            this.CategoryExtraData = "Resolution";
                            this.CategoryId = Catgories.Configuration;
                        }
                        else if (edgeDeviceDriver.CheckIfConfigurationCommandsRegexMatch(HTTP_URL))
                        {
                            this.CategoryId = Catgories.Configuration;
                        }
                        else if (edgeDeviceDriver.IsRegexMatch(HTTP_URL, "(group=Alarm.Status|command/alarmdata.cgi[?]interval|stw-cgi/eventstatus.cgi)"))
                        {
                            // Reached when the URL contains any one of the three alarm paths
                            // listed in the pattern.
                            this.CategoryId = Catgories.Alarm;
                        }
                        else if (edgeDeviceDriver.IsRegexMatch(HTTP_URL, "/cgi-bin/keep_alive[?](((.*)mode=(.*)protocol=rtp)|((.*)protocol=rtp(.*)mode=))"))
                        {
                            // Reached for a keep_alive request whose query holds mode= and
                            // protocol=rtp in either order.
                            this.CategoryId = Catgories.Video;
                            this.CategoryExtraData = "HTTP keep alive";
                        }
                    }
                    break;
            }

            // Second stage, only for flows still Unknown: it looks up the components registered
            // for each endpoint's IP and MAC. Either lookup may yield null, and every use below
            // allows for that.
            if (this.CategoryId == Catgories.Unknown)
            {
                AllowedComponentEntity sourceComponent = DAL.Client.DALManager.GetInstance().Queries.GetIPComponent(this.SourceIP, this.SourceMAC);
                AllowedComponentEntity destinationComponent = DAL.Client.DALManager.GetInstance().Queries.GetIPComponent(this.DestinationIP, this.DestinationMAC);

                // Both calls only ever set Alarm, so their order does not matter; the destination
                // call runs even when the source already matched.
                GetServerCameraCategory(edgeDeviceDriver, sourceComponent, SourcePort);
                GetServerCameraCategory(edgeDeviceDriver, destinationComponent, DestinationPort);
                // These port rules run after the recorder check and overwrite an Alarm it set:
                // port 636 or 389 on either side gives LDAP and 1433 gives SQL Access, both as
                // Protocol_Weakness.
                if (Protocol == 6)
                {
                    if ((this.SourcePort == 636) || (this.SourcePort == 389) || (this.DestinationPort == 636) || (this.DestinationPort == 389))
                    {
                        this.CategoryExtraData = "LDAP";
                        this.CategoryId = Catgories.Protocol_Weakness;
                    }
                    else if ((this.SourcePort == 1433) || (this.DestinationPort == 1433))
                    {
                        this.CategoryExtraData = "SQL Access";
                        this.CategoryId = Catgories.Protocol_Weakness;
                    }
                    else if (edgeDeviceDriver == null)
                    {
                        // Applies only without a driver, so it never overlaps
                        // GetServerCameraCategory, which needs one. A flow between two components
                        // of the vendor compared here, on port 5500, 4502 or 4503 at either end,
                        // is marked Protocol_Weakness with no extra data.
                        if ((sourceComponent != null) && (destinationComponent != null) && 
                            (sourceComponent.Vendor == (int)Camera_vendors.Axis) && (destinationComponent.Vendor == (int)Camera_vendors.Axis))
                        {
                            if ((SourcePort == 5500) || (SourcePort == 4502) || (SourcePort == 4503)
                                || (DestinationPort == 5500) || (DestinationPort == 4502) || (DestinationPort == 4503))
                            {
                                this.CategoryId = Enums.Catgories.Protocol_Weakness;
                            }
                        }
                    }
                }
            }

            // Third stage matches the upper-cased protocol name. Any name starting with DNS is
            // checked first, then fixed lists for weakness, remote-access, SMB and discovery
            // protocols; names not listed stay Unknown.
            if (this.CategoryId == Catgories.Unknown)
            {
                if (this.ProtocolName.ToUpper().StartsWith("DNS"))
                {
                    this.CategoryId = Enums.Catgories.Protocol_Weakness;
                }
                else
                {
                    switch(this.ProtocolName.ToUpper())
                    {
                        case "DHCP":
                        case "FTP_CONTROL":
                        case "FTP_CTRL":
                        case "FTP_DATA":
                        case "DCE_RPC":
                        case "ICMP":
                        case "SNMP":
                        case "NTP":
                        case "NETBIOS":
                        case "LLMNR":
                        case "LDAP":
                            this.CategoryId = Enums.Catgories.Protocol_Weakness;
                            break;
                        case "RDP":
                        case "TEAMVIEWER":
                        case "SSH":
                        case "TELNET":
                            this.CategoryId = Enums.Catgories.Remote;
                            break;
                        case "SMB":
                            this.CategoryId = Enums.Catgories.Attack;
                            break;
                        case "UPNP":
                        case "SSDP":
                        case "WS-DISCOVERY":
                            this.CategoryId = Enums.Catgories.Info_Disclosure;
                            break;

                    }
                }
            }

            // Last stage works on the raw address arguments, not on the component lookup.
            if (this.CategoryId == Catgories.Unknown)
            {
                if (sourceIP.EndsWith(".255") || destinationIP.EndsWith(".255"))
                {
                    this.CategoryId = Catgories.Broadcast;
                    return;
                }

                // Otherwise either endpoint in a multicast range makes the flow Multicast; if
                // neither matches, CategoryId stays Unknown.
                if (this.IsMulticast(sourceIP) || this.IsMulticast(destinationIP))
                {
                    this.CategoryId = Enums.Catgories.Multicast;
                }
            }

        }


        /// <summary>
        /// Returns false for any string that IPAddress.TryParse rejects, and true for an IPv6
        /// multicast address.
        /// </summary>
        private bool IsMulticast(string strIP)
        {
            System.Net.IPAddress iPAddress;
            if (System.Net.IPAddress.TryParse(strIP, out iPAddress))
            {
                if (iPAddress.IsIPv6Multicast)
                {
                    return true;
                }

                byte[] address = iPAddress.GetAddressBytes();

                if (address[0] >= 224 && address[0] <= 239)
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Sets Alarm for a flow touching a video-recorder component on vendor-specific ports. It
        /// needs both a driver and a component, does nothing otherwise, and leaves CategoryId
        /// unchanged when no port matches.
        /// </summary>
        private void GetServerCameraCategory(IPDriver edgeDeviceDriver, AllowedComponentEntity component, int port )
        {
            if (edgeDeviceDriver != null && component != null && component.ComponentType == (int)ComponentTypes.VideoRecorder)
            {
                // Ports 1818 and 31004 count as Alarm only when the driver's upper-cased vendor
                // name equals the one compared here, and the return then skips the vendor switch;
                // for other drivers these ports still go on to the switch.
                if (port == 1818 || port == 31004)
                {
                    if (edgeDeviceDriver.VendorName.ToUpper() == "PANASONIC")
                    {
                        this.CategoryId = Enums.Catgories.Alarm;
                        return;
                    }
                }

                if (component.Vendor.HasValue)
                {
                    // Each listed vendor value has its own alarm port or ports; a component of any
                    // other vendor sets nothing.
                    switch (component.Vendor.Value)
                    {
                        case (int)Camera_vendors.Axis:
                            if (port == 5050)
                            {
                                this.CategoryId = Enums.Catgories.Alarm;
                            }
                            break;
                        case (int)Camera_vendors.Avigilon:
                            if (port == 1234)
                            {
                                this.CategoryId = Enums.Catgories.Alarm;
                            }
                            break;
                        case (int)Camera_vendors.Milestone:
                            if (port == 2555)
                            {
                                this.CategoryId = Enums.Catgories.Alarm;
                            }

                            if (port == 15555)
                            {
                                this.CategoryId = Enums.Catgories.Alarm;
                            }

                            if (port == 15557)
                            {
                                this.CategoryId = Enums.Catgories.Alarm;
                            }
                            break;
                    }
                }
            }
        }
    }
}
