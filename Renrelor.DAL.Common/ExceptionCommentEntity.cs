/*
 * Records a comment left on an exception, holding the exception's ID, the time, the handler's name
 * and the text, as a data contract with required members keyed by Id.
 */
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class ExceptionCommentEntity : Entity
    {
        #region Fields
        private int m_Id;
        private int m_ExceptionId;
        private DateTime m_Time;
        private string m_HandledBy;
        private string m_Comment;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets only the entity type. Id, ExceptionId and Time keep their defaults of 0, 0 and
        /// DateTime.MinValue.
        /// </summary>
        public ExceptionCommentEntity()
        {
            m_EntityType = Enums.EntityTypes.ExceptionComment;
        }

        /// <summary>
        /// Does not take or set Id, so a comment built here has key 0 until Id is assigned. It sets
        /// the entity type itself instead of chaining to the parameterless constructor.
        /// </summary>
        public ExceptionCommentEntity(int exceptionId, DateTime time, string handledBy, string comment)
        {
            m_EntityType = Enums.EntityTypes.ExceptionComment;
            m_Time = time;
            m_ExceptionId = exceptionId;
            m_HandledBy = handledBy;
            m_Comment = comment;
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
        public int ExceptionId
        {
            get { return m_ExceptionId; }
            set { m_ExceptionId = value; }
        }
        [DataMember(IsRequired = true)]
        public DateTime Time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }
        [DataMember(IsRequired = true)]
        public string HandledBy
        {
            get { return m_HandledBy; }
            set { m_HandledBy = value; }
        }
        [DataMember(IsRequired = true)]
        public string Comment
        {
            get { return m_Comment; }
            set { m_Comment = value; }
        }

        #endregion

        #region Ovveride Functions
        /// <summary>
        /// Tag plus Id. For example, Id 3 gives ExceptionComment;3, and a comment not yet assigned
        /// an Id gives ExceptionComment;0.
        /// </summary>
        public override string ToString()
        {
            return "ExceptionComment;" + m_Id;
        }

        /// <summary>
        /// Boxes Id as an int, as EventEntity does.
        /// </summary>
        public override object GetEntityKey()
        {
            return m_Id;
        }
        #endregion
    }
}
