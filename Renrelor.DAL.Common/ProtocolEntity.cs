/*
 * Serializable data contract pairing a numeric ID with a protocol name string. Both constructors
 * fix the entity type to Protocol, GetEntityKey exposes the ID as a boxed long, and ToString joins
 * a type tag, the ID and the name with semicolons.
 */
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class ProtocolEntity : Entity
    {
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return this.m_nID; }
            set { this.m_nID = value; }
        }

        [DataMember(IsRequired = true)]
        public string Protocol
        {
            get { return this.m_strProtocol; }
            set { this.m_strProtocol = value; }
        }

        public ProtocolEntity()
        {
            m_EntityType = EntityTypes.Protocol;
        }
        /// <summary>
        /// Sets the entity type through the parameterless constructor.
        /// </summary>
        public ProtocolEntity(string protocol) : this()
        {
            m_strProtocol = protocol;
        }

        /// <summary>
        /// ID 2 and protocol "TCP" give "Protocol;2;TCP"; a null name leaves the string ending in a
        /// semicolon.
        /// </summary>
        public override string ToString()
        {
            return "Protocol;" + m_nID + ";" + m_strProtocol;
        }
        
        override public object GetEntityKey()
        {
            return (long)m_nID;
        }

        #region serializable members
        private int m_nID;
        private string m_strProtocol;
        #endregion serializable members
    }
}
