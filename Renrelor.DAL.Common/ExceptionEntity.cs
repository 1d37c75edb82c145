/*
 * Records one exception as a data contract keyed by Id: reference number, time, severity, status,
 * name, IP and MAC, and the IDs of its events. The full constructor stores each argument as given,
 * including the list reference, while the parameterless one sets only the entity type and an Id of
 * 1. SiteIP has no DataMember and sits outside the contract.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class ExceptionEntity : Entity
    {
        #region Fields
        private int m_Id;
        private string m_RefNumber;
        private DateTime m_Time;
        private Enums.Severity m_Severity;
        private Enums.Status m_Status;
        private string m_ExceptionName;
        private string m_IP;
        private string m_MAC;
        /// <summary>
        /// Null after the parameterless constructor. The full constructor keeps the caller's list,
        /// so both sides see later changes.
        /// </summary>
        private List<int> m_EventsId;
        #endregion

        #region Constructors
        /// <summary>
        /// Id starts at 1, as in EventEntity, and EventsId stays null.
        /// </summary>
        public ExceptionEntity()
        {
            m_EntityType = Enums.EntityTypes.Exception;
            m_Id = 1;
        }
        public ExceptionEntity(int id, string refNumber, DateTime time, Enums.Severity severity,
            Enums.Status status, string exceptionName, string ip, string mac, List<int> eventsId)
        {
            m_EntityType = Enums.EntityTypes.Exception;
            m_Time = time;
            m_Id = id;
            m_RefNumber = refNumber;
            m_Severity = severity;
            m_Status = status;
            m_ExceptionName = exceptionName;
            m_IP = ip;
            m_MAC = mac;
            m_EventsId = eventsId;
        }
        #endregion

        #region Properties
        [DataMember(IsRequired = true)]
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        [DataMember(IsRequired = true)]
        public string RefNumber
        {
            get { return m_RefNumber; }
            set { m_RefNumber = value; }
        }
        [DataMember(IsRequired = true)]
        public DateTime Time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }
        [DataMember(IsRequired = true)]
        public Enums.Severity Severity
        {
            get { return m_Severity; }
            set { m_Severity = value; }
        }
        [DataMember(IsRequired = true)]
        public Enums.Status Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }
        [DataMember(IsRequired = true)]
        public string ExceptionName
        {
            get { return m_ExceptionName; }
            set { m_ExceptionName = value; }
        }
        [DataMember(IsRequired = true)]
        public string IP
        {
            get { return m_IP; }
            set { m_IP = value; }
        }
        [DataMember(IsRequired = true)]
        public string MAC
        {
            get { return m_MAC; }
            set { m_MAC = value; }
        }
        [DataMember(IsRequired = true)]
        public List<int> EventsId
        {
            get { return m_EventsId; }
            set { m_EventsId = value; }
        }
        /// <summary>
        /// An auto-property without DataMember, so the serializer skips it and its value is lost in
        /// any serialized copy.
        /// </summary>
        public string SiteIP { get; set; }
        #endregion

        #region Ovveride Functions
        /// <summary>
        /// Example: Id 7 gives Exception;7.
        /// </summary>
        public override string ToString()
        {
            return "Exception;" + m_Id;
        }

        /// <summary>
        /// Boxed int key, like EventEntity and unlike the long keys of AllowedComponentEntity.
        /// </summary>
        public override object GetEntityKey()
        {
            return m_Id;
        }
        #endregion
    }
}
