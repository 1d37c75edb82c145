/*
 * Holds a security group as required data members: id, name, description, a permanence flag and
 * the list of permissions it grants. The full constructor chains to the parameterless one to set
 * the entity type, then stores the values. The entity is keyed by its id as Int64.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;

namespace Renrelor.DAL.Common
{
	[DataContract]
	public class SecurityGroupEntity : Entity
	{
		#region Fields
		private int m_nID;
		private string m_Name;
		private string m_Description;
		private bool m_IsPermenent;
		/// <summary>
		/// Null after the parameterless constructor. The property returns this same list, so
		/// callers edit it in place, and duplicate permissions are not filtered out.
		/// </summary>
		private List<Enums.SecurityPermissions> m_SecurityPermissions;
		#endregion
		
		#region Constructors
		public SecurityGroupEntity()
		{
			this.m_EntityType = Enums.EntityTypes.SecurityGroup;
		}

		/// <summary>
		/// Sets the entity type through the parameterless constructor; the permission list
		/// is stored by reference, so later changes to it by the caller show here.
		/// </summary>
		public SecurityGroupEntity(int id,string name,string description,bool isPermenent,List<Enums.SecurityPermissions> securityPermissions) : this()
		{
            m_nID = id;
            m_Name = name;
            m_Description = description;
            m_IsPermenent = isPermenent;
            m_SecurityPermissions = securityPermissions;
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
		public bool IsPermenent
		{
			get { return m_IsPermenent; }
			set { m_IsPermenent = value; }
		}
		
		[DataMember(IsRequired = true)]
		public List<Enums.SecurityPermissions> SecurityPermissions
		{
			get { return m_SecurityPermissions; }
			set { m_SecurityPermissions = value; }
		}
		#endregion
		
		#region Overrides
		public override string ToString()
		{
			// Id 3, name "Admins" and an empty description give "SecurityGroup;3;Admins;". Null
			// fields also print as empty.
			return "SecurityGroup;" + m_nID + ";" + m_Name +";"+ m_Description;
		}
		
		public override object GetEntityKey()
		{
			// Boxed as Int64, like the other id-keyed entities here.
			return (Int64)m_nID;
		}
		#endregion
	}
}
