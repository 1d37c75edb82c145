/*
 * Serializable data contract linking a name to a component type ID. Both constructors fix the
 * entity type to VendorType, and the numeric ID serves as the entity key.
 */
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class VendorTypeEntity : Entity
    {
        #region serializable members
        /// <summary>
        /// The ID and name are protected so derived classes can set them directly. The component
        /// type ID is private and reachable only through its property.
        /// </summary>
        protected int m_nID;
        private int m_nComponentTypeId;
        protected string m_Name;
        #endregion serializable members

        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return this.m_nID; }
            set { this.m_nID = value; }
        }

        [DataMember(IsRequired = true)]
        public string Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }

        [DataMember(IsRequired = true)]
        public int ComponentTypeId
        {
            get { return this.m_nComponentTypeId; }
            set { this.m_nComponentTypeId = value; }
        }

        public VendorTypeEntity()
        {
            m_EntityType = EntityTypes.VendorType;
        }

        /// <summary>
        /// Sets the entity type through the parameterless constructor.
        /// </summary>
        public VendorTypeEntity(string name, int componentTypeId) : this()
        {
            m_Name = name;
            m_nComponentTypeId = componentTypeId;
        }

        /// <summary>
        /// The int ID is widened to long before boxing, so the key matches boxed long values only.
        /// </summary>
        override public object GetEntityKey()
        {
            return (long)m_nID;
        }
    }
}
