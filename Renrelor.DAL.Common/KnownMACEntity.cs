/*
 * Describes a known hardware address prefix with a display name and a description, as a
 * serializable Entity whose key is the prefix string.
 */
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class KnownMACEntity : Entity
    {
        #region Fields
        private string m_Prefix;
        private string m_Name;
        private string m_Description;
        #endregion


        #region Constructors
        /// <summary>
        /// Sets only the KnownMAC entity type. The prefix, name and description stay null until
        /// they are set.
        /// </summary>
        public KnownMACEntity()
        {
            m_EntityType = Enums.EntityTypes.KnownMAC;
        }
        #endregion


        #region Parameters
        [DataMember(IsRequired = true)]
        public string Prefix
        {
            get { return m_Prefix; }
            set { m_Prefix = value; }
        }

        [DataMember(IsRequired = true)]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        [DataMember(IsRequired = true)]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        #endregion


        #region Functions

        /// <summary>
        /// Joins the tag, prefix and description with semicolons. A null field becomes empty text,
        /// so null values give "KnownMAC;;".
        /// </summary>
        public override string ToString()
        {
            return ("KnownMAC;" + m_Prefix + ";" + m_Description);
        }

        /// <summary>
        /// The key is the Prefix string, so two entries with the same prefix have equal keys.
        /// </summary>
        public override object GetEntityKey()
        {
            return m_Prefix;
        }

        #endregion

    }
}
