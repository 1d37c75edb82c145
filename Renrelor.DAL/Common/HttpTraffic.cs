/*
 * Carries one HTTP exchange between two endpoints as a data contract: the addresses, MACs and
 * ports of both sides, the time of the action, and the request and response with their content.
 */
namespace Renrelor.DAL.Common
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class HttpTraffic
    {
        /// <summary>
        /// Every member is IsRequired, so DataContractSerializer rejects a message missing any of
        /// them; ports are plain ints here, unlike the port strings NetworkTraffic parses.
        /// </summary>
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
        public DateTime ActionTime { get; set; }

        [DataMember(IsRequired = true)]
        public string Request { get; set; }

        [DataMember(IsRequired = true)]
        public string RequestContent { get; set; }

        [DataMember(IsRequired = true)]
        public string Response { get; set; }

        [DataMember(IsRequired = true)]
        public string ResponseContent { get; set; }
    }
}
