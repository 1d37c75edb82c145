/*
 * Holds a security user as required data members: id, login name, password, first and last name,
 * the id of its security group and a permanence flag. The full constructor chains to the
 * parameterless one to set the entity type, then stores the values. The entity is keyed by its id
 * as Int64.
 */
using System;
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;

namespace Renrelor.DAL.Common
{
	[DataContract]
	public class SecurityUserEntity : Entity
	{
		#region Fields
		private int m_nID;
		private string m_UserName;
		private string m_Password;
		private string m_FirstName;
		private string m_LastName;
		/// <summary>
		/// The group is referred to by its id value only, with no group object held, so nothing
		/// here checks that the group exists.
		/// </summary>
		private int m_SecurityGroupId;
		private bool m_IsPermenent;
		#endregion
		
		#region Constructors
		/// <summary>
		/// Sets the entity type; the parameterised constructor calls this one first.
		/// </summary>
		public SecurityUserEntity()
		{
			m_EntityType = Enums.EntityTypes.SecurityUser;
		}

		/// <summary>
		/// Leaves the id at zero; the password is stored exactly as
		/// passed, with no decryption.
		/// </summary>
		public SecurityUserEntity(string userName, string password, string firstName, string lastName,int securityGroupId, bool isPermenent) : this()
		{
            m_UserName = userName;
            m_Password = password;
            m_FirstName = firstName;
            m_LastName = lastName;
            m_SecurityGroupId = securityGroupId;
            m_IsPermenent = isPermenent;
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
		public string UserName
		{
			get { return m_UserName; }
			set { m_UserName = value; }
		}
		
		[DataMember(IsRequired = true)]
		public string Password
		{
			get { return m_Password; }
			set { m_Password = value; }
		}
		
		[DataMember(IsRequired = true)]
		public string FirstName
		{
			get { return m_FirstName; }
			set { m_FirstName = value; }
		}
		
		[DataMember(IsRequired = true)]
		public string LastName
		{
			get { return m_LastName; }
			set { m_LastName = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int SecurityGroupId
		{
			get { return m_SecurityGroupId; }
			set { m_SecurityGroupId = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool IsPermenent
		{
			get { return m_IsPermenent; }
			set { m_IsPermenent = value; }
		}
		#endregion
		
		#region Overrides
		public override string ToString()
		{
			// Only the id and login name are printed, not the password or names. Id 7 with user
			// "ops" gives "SecurityUser;7;ops".
			return "SecurityUser;" + m_nID + ";" + m_UserName;
		}
		
		public override object GetEntityKey()
		{
			// Boxed as Int64, like the other id-keyed entities here.
			return (Int64)m_nID;
		}
		#endregion
	}
}
