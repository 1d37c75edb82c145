/*
 * Describes a numbered IP address range, given by start and end address strings, together with a
 * description and a physical-security flag. It is a serializable Entity keyed by its number.
 */
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class NetworkRangeEntity : Entity
    {
        #region Fields
        private int m_nID;
        private string m_Description;
        private string m_StartIPAddress;
        private string m_EndIPAddress;
        private Boolean m_IsPhysicalSecurityNetwork;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets only the NetworkRange entity type. The ID starts at 0 and the other fields start at
        /// their type defaults.
        /// </summary>
        public NetworkRangeEntity()
        {
            m_EntityType = Enums.EntityTypes.NetworkRange;
        }
        #endregion

        #region Parameters
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }

        [DataMember(IsRequired = true)]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// Stored as raw text. Nothing here parses the address or checks that the start comes
        /// before the end.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string StartIPAddress
        {
            get { return m_StartIPAddress; }
            set { m_StartIPAddress = value; }
        }

        [DataMember(IsRequired = true)]
        public string EndIPAddress
        {
            get { return m_EndIPAddress; }
            set { m_EndIPAddress = value; }
        }

        [DataMember(IsRequired = true)]
        public Boolean IsPhysicalSecurityNetwork
        {
            get { return m_IsPhysicalSecurityNetwork; }
            set { m_IsPhysicalSecurityNetwork = value; }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Joins the tag, ID and description with semicolons. For example, ID 4 with description
        /// "Lab" gives "NetworkRange;4;Lab".
        /// </summary>
        public override string ToString()
        {
            return string.Format("NetworkRange;{0};{1}", m_nID,m_Description);
        }

        /// <summary>
        /// The int ID is widened and boxed as a long. A boxed long does not equal a boxed int
        /// holding the same number, so callers comparing keys must use long.
        /// </summary>
        public override object GetEntityKey()
        {
            return (long)m_nID;
        }
        #endregion
    }

}
