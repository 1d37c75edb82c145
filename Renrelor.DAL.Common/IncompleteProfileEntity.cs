/*
 * Holds the thresholds and switches for raising throughput and flow-count exceptions: on/off flags
 * for the low, medium and high throughput checks and for the low and high flow-count checks, the
 * numeric limits for each, a reference time, and a minimum gap between exceptions. It is a
 * serializable data contract derived from Entity, and its entity type is fixed to
 * IncompleteProfile. The full constructor copies its arguments into fields unchanged. The
 * properties then read and replace those fields directly, with no range checks and no check that
 * low, medium and high limits are in order.
 */
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// Every public property is a required data member, so DataContractSerializer rejects a payload
    /// that lacks any of them. It also creates the object without calling either constructor.
    /// </summary>
    [DataContract]
    public class IncompleteProfileEntity : Entity
    {
        #region Fields

        /// <summary>
        /// Returned by both Id and GetEntityKey. The parameterless constructor sets it to 1.
        /// </summary>
        private int m_Id;
        private Boolean m_IsLowThroughputExceptionEnabled;
        private Boolean m_IsMediumThroughputExceptionEnabled;
        private Boolean m_IsHighThroughputExceptionEnabled;
        private Boolean m_IsLowFlowsCountEnabled;
        private Boolean m_IsHighFlowsCountEnabled;
        private int m_LowThroughput;
        private int m_LowElementThroughput;
        private int m_MediumThroughput;
        private int m_MediumElementThroughput;
        private int m_HighElementThroughput;
        private int m_LowFlowCount;
        private int m_LowElementFlowCount;
        private int m_HighElementFlowCount;
        /// <summary>
        /// Stored as a plain int. Nothing in this class sets its unit or valid range.
        /// </summary>
        private int m_ReferenceTime;
        private int m_MinimumTimeBetweenException;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an object with the IncompleteProfile entity type and Id 1. All flags start false
        /// and all limits start at 0 until they are set through the properties.
        /// </summary>
        public IncompleteProfileEntity()
        {
            m_EntityType = Enums.EntityTypes.IncompleteProfile;
            m_Id = 1;
        }

        /// <summary>
        /// Fifteen arguments after the id are matched by position, and ten of them are ints and
        /// five are bools. Passing two of the same type in swapped order compiles without error and
        /// silently exchanges, for example, the low and medium limits.
        /// </summary>
        public IncompleteProfileEntity(int id, Boolean isLowThroughputExceptionEnabled
                                     , Boolean isMediumThroughputExceptionEnabled
                                     , Boolean isHighThroughputExceptionEnabled
                                     , Boolean isLowFlowsCountEnabled
                                     , Boolean isHighFlowsCountEnabled
                                     , int lowThroughput
                                     , int lowElementThroughput
                                     , int mediumThroughput
                                     , int mediumElementThroughput
                                     , int highElementThroughput
                                     , int lowFlowCount
                                     , int lowElementFlowCount
                                     , int highElementFlowCount
                                     , int referenceTime
                                     , int minimumTimeBetweenException)
        {
            // The entity type is set here as well as in the parameterless constructor, so both
            // ways of building the object give the same type tag.
            m_EntityType = Enums.EntityTypes.IncompleteProfile;
            m_Id = id;
            m_IsLowThroughputExceptionEnabled = isLowThroughputExceptionEnabled;
            m_IsMediumThroughputExceptionEnabled = isMediumThroughputExceptionEnabled;
            m_IsHighThroughputExceptionEnabled = isHighThroughputExceptionEnabled;
            m_IsLowFlowsCountEnabled = isLowFlowsCountEnabled;
            m_IsHighFlowsCountEnabled = isHighFlowsCountEnabled;
            m_LowThroughput = lowThroughput;
            m_LowElementThroughput = lowElementThroughput;
            m_MediumThroughput = mediumThroughput;
            m_MediumElementThroughput = mediumElementThroughput;
            m_HighElementThroughput = highElementThroughput;
            m_LowFlowCount = lowFlowCount;
            m_LowElementFlowCount = lowElementFlowCount;
            m_HighElementFlowCount = highElementFlowCount;
            m_ReferenceTime = referenceTime;
            m_MinimumTimeBetweenException = minimumTimeBetweenException;
        }
        #endregion

        #region Parameters


        /// <summary>
        /// Writable key. Changing it also changes what GetEntityKey and ToString return.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        /// <summary>
        /// Each Is...Enabled flag is stored on its own, apart from the numeric limits. Turning a
        /// check off here leaves its limit values in place.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Boolean IsLowThroughputExceptionEnabled
        {
            get { return m_IsLowThroughputExceptionEnabled; }
            set { m_IsLowThroughputExceptionEnabled = value; }
        }

        [DataMember(IsRequired = true)]
        public Boolean IsMediumThroughputExceptionEnabled
        {
            get { return m_IsMediumThroughputExceptionEnabled; }
            set { m_IsMediumThroughputExceptionEnabled = value; }
        }

        [DataMember(IsRequired = true)]
        public Boolean IsHighThroughputExceptionEnabled
        {
            get { return m_IsHighThroughputExceptionEnabled; }
            set { m_IsHighThroughputExceptionEnabled = value; }
        }

        [DataMember(IsRequired = true)]
        public Boolean IsLowFlowsCountEnabled
        {
            get { return m_IsLowFlowsCountEnabled; }
            set { m_IsLowFlowsCountEnabled = value; }
        }

        [DataMember(IsRequired = true)]
        public Boolean IsHighFlowsCountEnabled
        {
            get { return m_IsHighFlowsCountEnabled; }
            set { m_IsHighFlowsCountEnabled = value; }
        }

        /// <summary>
        /// Limits are plain ints that accept negative and zero values. Any checking of their range
        /// or order has to happen outside this class.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int LowThroughput
        {
            get { return m_LowThroughput; }
            set { m_LowThroughput = value; }
        }

        [DataMember(IsRequired = true)]
        public int LowElementThroughput
        {
            get { return m_LowElementThroughput; }
            set { m_LowElementThroughput = value; }
        }

        [DataMember(IsRequired = true)]
        public int MediumThroughput
        {
            get { return m_MediumThroughput; }
            set { m_MediumThroughput = value; }
        }

        [DataMember(IsRequired = true)]
        public int MediumElementThroughput
        {
            get { return m_MediumElementThroughput; }
            set { m_MediumElementThroughput = value; }
        }

        [DataMember(IsRequired = true)]
        public int HighElementThroughput
        {
            get { return m_HighElementThroughput; }
            set { m_HighElementThroughput = value; }
        }

        [DataMember(IsRequired = true)]
        public int LowFlowCount
        {
            get { return m_LowFlowCount; }
            set { m_LowFlowCount = value; }
        }

        [DataMember(IsRequired = true)]
        public int LowElementFlowCount
        {
            get { return m_LowElementFlowCount; }
            set { m_LowElementFlowCount = value; }
        }

        [DataMember(IsRequired = true)]
        public int HighElementFlowCount
        {
            get { return m_HighElementFlowCount; }
            set { m_HighElementFlowCount = value; }
        }

        [DataMember(IsRequired = true)]
        public int ReferenceTime
        {
            get { return m_ReferenceTime; }
            set { m_ReferenceTime = value; }
        }

        [DataMember(IsRequired = true)]
        public int MinimumTimeBetweenException
        {
            get { return m_MinimumTimeBetweenException; }
            set { m_MinimumTimeBetweenException = value; }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Produces the type tag and the Id separated by a semicolon. For example, an Id of 1 gives
        /// "IncompleteProfile;1".
        /// </summary>
        public override string ToString()
        {
            return string.Format("IncompleteProfile;{0}", m_Id);
        }

        /// <summary>
        /// Returns the Id boxed as an int, so comparisons of entity keys must use an int rather
        /// than a long.
        /// </summary>
        public override object GetEntityKey()
        {
            return m_Id;
        }
        #endregion
    }
}
