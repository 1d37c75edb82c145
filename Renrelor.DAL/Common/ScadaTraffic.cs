/*
 * Holds one captured industrial-control packet as a data contract, built from the probe's text
 * fields by a single constructor. The constructor copies the address, protocol and payload strings
 * unchanged. It turns ports and header numbers into integers with TryParse, so malformed or null
 * text never throws. ProbeHostname is not set by the constructor and stays null until a caller
 * assigns it. No classification runs; the object only carries values.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// One captured industrial-control packet. Each numeric field stays 0 when its string does not
    /// parse.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ScadaTraffic
    {
        #region Fields

        /// <summary>
        /// Not assigned by the constructor. IsRequired only demands that the element be present
        /// when a message is read back, so a null value is still written on sending.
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
        public DateTime Timestamp { get; set; }

        [DataMember(IsRequired = true)]
        public string FUNC_CODE { get; set; }

        [DataMember(IsRequired = true)]
        public string REF_NUMBER { get; set; }

        [DataMember(IsRequired = true)]
        public string DATA { get; set; }

        [DataMember(IsRequired = true)]
        public string PADDING { get; set; }

        [DataMember(IsRequired = true)]
        public long LENGTH { get; set; }

        [DataMember(IsRequired = true)]
        public long UNIT_ID { get; set; }

        [DataMember(IsRequired = true)]
        public int TRANS_ID { get; set; }

        [DataMember(IsRequired = true)]
        public int PROTO_ID { get; set; }

        /// <summary>
        /// Kept as the caller's text, unlike the ports and header numbers, and not checked against
        /// any list of protocols.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Protocol { get; set; }
       
        #endregion

        /// <summary>
        /// Every value except the timestamp arrives as a string, so raw capture fields can be
        /// passed straight in. A null string for a numeric value simply fails to parse.
        /// </summary>
        public ScadaTraffic(
                                DateTime timestamp, 
                                string sourceIP,
                                string destinationIP, 
                                string sourceMAC, 
                                string destinationMAC, 
                                string sourcePort, 
                                string destinationPort,
                                string protocol,
                                string transId,
                                string protoId,
                                string length,
                                string unitId,
                                string funcCode,
                                string refNumber,
                                string data,
                                string padding
                            )
        {
            this.Timestamp = timestamp;
            this.SourceIP = sourceIP;
            this.DestinationIP = destinationIP;
            this.SourceMAC = sourceMAC;
            this.DestinationMAC = destinationMAC;

            // TryParse sets port to 0 on failure, but the property is assigned only on success, so
            // it keeps its default of 0.
            int port = 0;
            if (int.TryParse(sourcePort, out port))
            {
                this.SourcePort = port;
            }

            // Reusing port is harmless because each property is set only inside the branch of its
            // own successful parse. Example: sourcePort "502" and destinationPort "x" give 502 and
            // 0.
            if (int.TryParse(destinationPort, out port))
            {
                this.DestinationPort = port;
            }
            this.Protocol = protocol;

            // LENGTH and UNIT_ID are long but are parsed as int. A value outside the int range
            // fails to parse and leaves the field at 0.
            int parsedValue = 0;
            if (int.TryParse(transId, out parsedValue))
            {
                this.TRANS_ID = parsedValue;
            }

            if (int.TryParse(protoId, out parsedValue))
            {
                this.PROTO_ID = parsedValue;
            }

            // No range check is applied. Example: length "-5" parses and is stored as -5.
            if (int.TryParse(length, out parsedValue))
            {
                this.LENGTH = parsedValue;
            }

            if (int.TryParse(unitId, out parsedValue))
            {
                this.UNIT_ID = parsedValue;
            }
            
            // These four stay exactly as received; nothing here parses or validates them.
            this.FUNC_CODE = funcCode;
            this.REF_NUMBER = refNumber;
            this.DATA = data;
            this.PADDING = padding;
        }
    }
}
