/*
 * Bundles dashboard exception figures as a data contract: a list of exception entities plus counts
 * of info, warning and error items, all required members.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class DashboardExceptionEntity : Entity
    {
        #region Fields
        private List<ExceptionEntity> m_TopException;
        private int m_NumberOfInfo;
        private int m_NumberOfWarning;
        private int m_NumberOfError;
        #endregion

        #region Constructors
        /// <summary>
        /// Starting the list empty means a new instance returns an empty TopException rather than
        /// null. The setter can still replace it with null.
        /// </summary>
        public DashboardExceptionEntity()
        {
            m_EntityType = Enums.EntityTypes.DashboardException;
            m_TopException = new List<ExceptionEntity>();
        }
        #endregion

        #region Properties
        [DataMember(IsRequired = true)]
        public List<ExceptionEntity> TopException
        {
            get { return m_TopException; }
            set { m_TopException = value; }
        }
        [DataMember(IsRequired = true)]
        public int NumberOfInfo
        {
            get { return m_NumberOfInfo; }
            set { m_NumberOfInfo = value; }
        }
        [DataMember(IsRequired = true)]
        public int NumberOfWarning
        {
            get { return m_NumberOfWarning; }
            set { m_NumberOfWarning = value; }
        }
        [DataMember(IsRequired = true)]
        public int NumberOfError
        {
            get { return m_NumberOfError; }
            set { m_NumberOfError = value; }
        }
        #endregion
        #region Ovveride Functions
        public override string ToString()
        {
            return "DashboardException;";
        }

        /// <summary>
        /// Returns 0 for every instance, so all dashboard summaries share one key, and the ToString
        /// tag carries no identifier either.
        /// </summary>
        public override object GetEntityKey()
        {
            return 0;
        }
        #endregion
    }
}
