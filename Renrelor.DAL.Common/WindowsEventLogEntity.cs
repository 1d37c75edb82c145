/*
 * Holds the Windows event log collection settings as required data members: an enable flag, an
 * authentication flag, credentials, an optional port and four per-log flags. The full constructor
 * decrypts the user name and password with the extra key "WindowsEventLog" and copies everything
 * else as given. The parameterless constructor and the setters store raw values, so credentials
 * assigned through properties are not decrypted. The entity is printed and keyed by its id alone.
 */
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;

namespace Renrelor.DAL.Common
{[DataContract]
	public class WindowsEventLogEntity : Entity
	{
		#region Fields
		private int m_Id;
		private bool m_Enabled;
		/// <summary>
		/// Stored as given. The constructor decrypts the credentials whether or not this flag is
		/// set.
		/// </summary>
		private bool m_AuthenticationEnabled;
		private string m_UserName;
		private string m_Password;
		private int? m_Port;
		/// <summary>
		/// These four flags are independent of each other and of m_Enabled; nothing here combines
		/// them.
		/// </summary>
		private bool m_AplicationEnabled;
		private bool m_SecurityEnabled;
		private bool m_SetupEnabled;
		private bool m_SystemEnabled;
		#endregion
		
		#region Constructors
		/// <summary>
		/// Sets the entity type, as the parameterised constructor does.
		/// </summary>
		public WindowsEventLogEntity()
		{
			m_EntityType = Enums.EntityTypes.WindowsEventLog;
		}

		/// <summary>
		/// This constructor does not chain to the parameterless one, so it sets the entity type
		/// itself. Any exception thrown by a decrypt call escapes before the later fields are
		/// assigned.
		/// </summary>
		public WindowsEventLogEntity(int id, bool enabled, bool authenticationEnabled, string userName, string password,  int? port, bool aplicationEnabled, bool securityEnabled, bool setupEnabled, bool systemEnabled)
		{
			m_EntityType = Enums.EntityTypes.WindowsEventLog;
			m_Id = id;
			m_Enabled = enabled;
			m_AuthenticationEnabled = authenticationEnabled;
			m_UserName=Renrelor.DAL.Common.Base.Encryptor.DecryptTextWithExtraKey(userName,"WindowsEventLog");
			m_Password=Renrelor.DAL.Common.Base.Encryptor.DecryptTextWithExtraKey(password,"WindowsEventLog");
			m_Port = port;
			m_AplicationEnabled = aplicationEnabled;
			m_SecurityEnabled = securityEnabled;
			m_SetupEnabled = setupEnabled;
			m_SystemEnabled = systemEnabled;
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
		public bool AuthenticationEnabled
		{
			get { return m_AuthenticationEnabled; }
			set { m_AuthenticationEnabled = value; }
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
		
		[DataMember(IsRequired = true)]
		public bool AplicationEnabled
		{
			get { return m_AplicationEnabled; }
			set { m_AplicationEnabled = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool SecurityEnabled
		{
			get { return m_SecurityEnabled; }
			set { m_SecurityEnabled = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool SetupEnabled
		{
			get { return m_SetupEnabled; }
			set { m_SetupEnabled = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool SystemEnabled
		{
			get { return m_SystemEnabled; }
			set { m_SystemEnabled = value; }
		}
		#endregion
		
		#region Overrides
		public override string ToString()
		{
			// Only the id is printed, for example "WindowsEventLog;1", so neither credentials nor
			// flags appear.
			return "WindowsEventLog;" + m_Id;
		}
		
		public override object GetEntityKey()
		{
			// Returns the id boxed as an int, not as an Int64.
			return m_Id;
		}
		#endregion
	}
}
