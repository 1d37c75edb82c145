using static Renrelor.DAL.Common.Enums;
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// Data contract for a user-defined traffic rule. Two rules count as equal when they share the
    /// same source, destination and protocol.
    /// </summary>
    [DataContract]
    public class UserDefinedRuleEntity : Entity
    {
        #region Fields

        private int m_nID = default(int);
        private bool m_Enabled;
        private string m_strSource;
        private string m_strDestination;
        private int? m_nDestinationPort;
        private int? m_nSourcePort;
        private int m_nProtocol;
        private string m_strPluginField;
        private string m_strContent;
        private string m_strDescription;

        #endregion

        public UserDefinedRuleEntity()
        {
            m_EntityType = Enums.EntityTypes.UserDefinedRule;
        }

        /// <summary>
        /// Ports are kept only when protocol is 1 or lower. For a higher protocol both ports stay
        /// null, whatever was passed. The property setters do not apply this rule.
        /// </summary>
        public UserDefinedRuleEntity(bool enabled,
                                      string source,
                                      string destination,
                                      int protocol,
                                      int? sourcePort,
                                      int? destinationPort,
                                      string pluginField,
                                      string content,
                                      string description) : this()
        {
            m_Enabled = enabled;
            m_strSource = source;
            m_strDestination = destination;
            m_nProtocol = protocol;
            // For example, protocol 1 with ports 80 and 443 keeps both, while protocol 2 with the
            // same ports stores null for both.
            if (m_nProtocol <= 1)
            {
                m_nDestinationPort = destinationPort;
                m_nSourcePort = sourcePort;
            }
            m_strPluginField = pluginField;
            m_strContent = content;
            m_strDescription = description;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the entity ID.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }

        /// <summary>
        /// Gets or sets the Enabled value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Gets or sets the Source value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Source
        {
            get { return m_strSource; }
            set { m_strSource = value; }
        }

        /// <summary>
        /// Gets or sets the destination value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Destination
        {
            get { return m_strDestination; }
            set { m_strDestination = value; }
        }

        /// <summary>
        /// Gets or sets the source port value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int? SourcePort
        {
            get { return m_nSourcePort; }
            set { m_nSourcePort = value; }
        }

        /// <summary>
        /// Gets or sets the destination port value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int? DestinationPort
        {
            get { return m_nDestinationPort; }
            set { m_nDestinationPort = value; }
        }

        /// <summary>
        /// Gets or sets the protocol value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int Protocol
        {
            get { return m_nProtocol; }
            set { m_nProtocol = value; }
        }


        /// <summary>
        /// Gets or sets the plugin field value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string PluginField
        {
            get { return m_strPluginField; }
            set { m_strPluginField = value; }
        }

        /// <summary>
        /// Gets or sets the content value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Content
        {
            get { return m_strContent; }
            set { m_strContent = value; }
        }

        /// <summary>
        /// Gets or sets the description value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        #endregion

        public override string ToString()
        {
            // Produces, for example, "UserDefinedRule;7;a;b;1" for ID 7.
            return String.Concat("UserDefinedRule;", m_nID, ";", m_strSource, ";", m_strDestination, ";", m_nProtocol);
        }

        /// <summary>
        /// Ignores ID, ports, content and the enabled flag, so two rules that differ only in port
        /// are equal. GetHashCode uses the same three fields.
        /// </summary>
        public override bool Equals(Object obj)
        {
            UserDefinedRuleEntity objToCompare = obj as UserDefinedRuleEntity;

            // If parameter is null return false.
            if (objToCompare == null)
            {
                return false;
            }

            // The string comparisons are ordinal and case-sensitive; two null values compare
            // equal.
            if (this.Source == objToCompare.Source && this.Destination == objToCompare.Destination 
                && this.Protocol == objToCompare.Protocol)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return (Source ?? "").GetHashCode() ^ (Destination ?? "").GetHashCode() ^ Protocol.GetHashCode();
        }

        /// <summary>
        /// Key is the ID boxed as long, independent of the fields used by Equals.
        /// </summary>
        public override Object GetEntityKey()
        {
            return (long)m_nID;
        }        

    }
}
