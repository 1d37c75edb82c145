/*
 * Describes one protector host as required data members: id, host name, description, credentials,
 * the NGS configuration it uses, an enable flag, the last activity time and an offline flag. Only
 * the parameterless constructor exists, so callers fill in everything else through the setters.
 * The entity is keyed by its id as Int64.
 */
using System;
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;

namespace Renrelor.DAL.Common
{
	[DataContract]
	public class ProtectorEntity : Entity
	{
		#region Fields
		private int m_nID;
		private string m_HostName;
		private string m_Description;
		private string m_UserName;
		private string m_Password;
		/// <summary>
		/// Holds the whole NGSConfigurationEntity, so serializing a protector also serializes its
		/// NGS settings. It is null until assigned.
		/// </summary>
		private NGSConfigurationEntity m_NGS;
		private bool m_IsEnable;
		private DateTime m_LastActivity;
		/// <summary>
		/// Stored independently of LastActivity, which stays DateTime.MinValue until set; nothing
		/// here derives one from the other.
		/// </summary>
		private bool m_IsOffline;
		#endregion
		
		#region Constructors
		public ProtectorEntity()
		{
			this.m_EntityType = Enums.EntityTypes.Protector;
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
		public string HostName
		{
			get { return m_HostName; }
			set { m_HostName = value; }
		}
		
		[DataMember(IsRequired = true)]
		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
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
		public NGSConfigurationEntity NGS
		{
			get { return m_NGS; }
			set { m_NGS = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool IsEnable
		{
			get { return m_IsEnable; }
			set { m_IsEnable = value; }
		}
		
		[DataMember(IsRequired = true)]
		public DateTime LastActivity
		{
			get { return m_LastActivity; }
			set { m_LastActivity = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool IsOffline
		{
			get { return m_IsOffline; }
			set { m_IsOffline = value; }
		}
		#endregion
		
		#region Overrides
		public override string ToString()
		{
			// Id 4 with Description "Gate" gives "Protector;4;Gate", and a null description prints
			// as empty.
			return "Protector;" + m_nID + ";" + m_Description;
		}
		
		public override object GetEntityKey()
		{
			return (Int64)m_nID;
		}
		#endregion
	}
}
