/*
 * Describes a component type by name, description and image file name as a data contract with
 * required members, keyed by an integer ID widened to long.
 */
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class ComponentTypeEntity : Entity
    {
        #region Fields
        protected int m_nID;
        protected string m_Name;
        protected string m_Description;
        private string m_ImageFileName;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets the entity type. The three-argument constructor chains here to get it.
        /// </summary>
        public ComponentTypeEntity()
        {
            m_EntityType = Enums.EntityTypes.ComponentType;
        }

        /// <summary>
        /// Leaves ID at 0, so a type built this way has key 0 until ID is assigned.
        /// </summary>
        public ComponentTypeEntity(string name, string description, string imageFileName) : this()
        {
            m_Name = name;
            m_Description = description;
            m_ImageFileName = imageFileName;
        }
        #endregion

        #region Properties
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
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
        [DataMember(IsRequired = true)]
        public string ImageFileName
        {
            get { return m_ImageFileName; }
            set { m_ImageFileName = value; }
        }
        #endregion

        /// <summary>
        /// Returns the ID boxed as long, so the key's runtime type is long even though ID is an
        /// int.
        /// </summary>
        public override object GetEntityKey()
        {
            return (long)m_nID;
        }
    }
}
