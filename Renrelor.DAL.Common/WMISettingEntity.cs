/*
 * Holds the WMI settings as required data members: an enable flag, credentials and an optional
 * port. The full constructor decrypts both credential strings with the extra key "WMISetting"
 * before storing them. The parameterless constructor and the setters store what they are given
 * without decrypting.
 */
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;

namespace Renrelor.DAL.Common
{[DataContract]
	public class WMISettingEntity : Entity
	{
		#region Fields
		private int m_Id;
		private bool m_Enabled;
		private string m_UserName;
		private string m_Password;
		/// <summary>
		/// Nullable, so "no port" is kept apart from port 0.
		/// </summary>
		private int? m_Port;
		#endregion
		
		#region Constructors
		/// <summary>
		/// Sets the entity type, as the parameterised constructor does.
		/// </summary>
		public WMISettingEntity()
		{
			m_EntityType = Enums.EntityTypes.WMISetting;
		}

		/// <summary>
		/// This constructor does not chain to the parameterless one, so it sets the entity type
		/// itself. Any exception thrown by a decrypt call escapes the constructor.
		/// </summary>
		public WMISettingEntity(int id, bool enabled, string userName, string password, int? port)
		{
			m_EntityType = Enums.EntityTypes.WMISetting;
			m_Id = id;
			m_Enabled = enabled;
			m_UserName=Renrelor.DAL.Common.Base.Encryptor.DecryptTextWithExtraKey(userName,"WMISetting");
			m_Password=Renrelor.DAL.Common.Base.Encryptor.DecryptTextWithExtraKey(password,"WMISetting");
			m_Port = port;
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
		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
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
		public int? Port
		{
			get { return m_Port; }
			set { m_Port = value; }
		}
		#endregion
		
		#region Overrides
		public override string ToString()
		{
			return "WMISetting;" + m_Id;
		}
		
		public override object GetEntityKey()
		{
			// Returns the id boxed as an int, not as an Int64.
			return m_Id;
		}
		#endregion
	}
}
