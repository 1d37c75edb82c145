/*
 * Holds one SNMP MIB record with an ID, name, description and path. Its only constructor passes
 * the three text values through Encryptor.DecryptTextWithExtraKey once before storing them, and
 * every member is required in the data contract.
 */
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;
namespace Renrelor.DAL.Common
{
    [DataContract]
    public class SNMPMIBEntity : Entity
    {
        #region Fields
        private int m_Id;
        private string m_Name;
        private string m_Description;
        private string m_Path;
        #endregion

        /// <summary>
        /// Only this path goes through Encryptor. The setters store values as given, so a value
        /// assigned through a property is kept exactly as passed. There is no parameterless
        /// constructor.
        /// </summary>
        public SNMPMIBEntity(int id, string name, string description, string path)
        {
            m_EntityType = Enums.EntityTypes.SNMPMIB;
            m_Id = id;
            m_Name = Encryptor.DecryptTextWithExtraKey(name);
            m_Description = Encryptor.DecryptTextWithExtraKey(description);
            m_Path = Encryptor.DecryptTextWithExtraKey(path);
        }

        #region Properties
        [DataMember(IsRequired = true)]
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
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
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }
        #endregion

        #region Ovveride Functions
        /// <summary>
        /// Tag plus Id only, so the decrypted text never appears in it.
        /// </summary>
        public override string ToString()
        {
            return "SNMPMIB;" + m_Id;
        }

        /// <summary>
        /// Boxed int key.
        /// </summary>
        public override object GetEntityKey()
        {
            return m_Id;
        }
        #endregion
    }
}
