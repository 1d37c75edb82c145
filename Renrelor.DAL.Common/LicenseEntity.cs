/*
 * Turns a decoded LicenseData into a serializable entity that carries the licence limits, a
 * readable status text and a flag for whether more edge devices are mapped than allowed. The
 * constructor copies the values, derives the status text from the version and dates, and sets the
 * flag; UpdateNumberOfActuallyMapped later recomputes only the flag. Every property is a required
 * data member. DataContractSerializer does not run constructors, so a deserialized instance keeps
 * the status text it was sent with instead of recomputing it.
 */
using System;
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;
using Renrelor.LicenseManager;

namespace Renrelor.DAL.Common
{
	[DataContract]
	public class LicenseEntity : Entity
	{
        #region Fields
        protected string m_LicenseString;
        protected string m_Version;
        protected DateTime m_StartTime;
        protected int m_Days;
        private int m_NumberOfAllowEdgeDevices;
        private int m_NumberOfAllowNGS;
        private int m_NumberOfNetworkPorts;
        private int m_NumberOfCollectors;
        private int m_NumberOfConcurrentClients;
        private int m_NumberOfUSBProtectors;
        private bool m_ActiveMode;
        private bool m_Monitoring;
        private bool m_SDK;
        private bool m_LicenseElementsExceeded;
        private int m_CurrentConnectedClients;

		#endregion
		
		#region Constructors

		/// <summary>
		/// Any exception inside the try is swallowed, including the one from a null license. Fields
		/// copied before the throw keep their values, and the status text stays at its default.
		/// </summary>
		public LicenseEntity(LicenseData license, int numberOfActuallyMapped)
		{
			string strLicense = "License Invalid";
			try
			{
				m_EntityType = Enums.EntityTypes.License;
                m_Version = license.Version;
                m_StartTime = license.StartTime;
                m_Days = license.Days;
                m_NumberOfAllowEdgeDevices = license.NumberOfAllowEdgeDevices;
                m_NumberOfAllowNGS = license.NumberOfAllowNGS;
                m_NumberOfNetworkPorts = license.NumberOfNetworkPorts;
                m_NumberOfCollectors = license.NumberOfCollectors;
                m_NumberOfConcurrentClients = license.NumberOfConcurrentClients;
                m_NumberOfUSBProtectors = license.NumberOfUSBProtectors;
                m_ActiveMode = license.ActiveMode;
                m_Monitoring = license.Monitoring;
                m_SDK = license.SDK;
				
				// The test is strictly greater: with 10 edge devices allowed, 10 mapped gives
				// false and 11 gives true.
				m_LicenseElementsExceeded =  (numberOfActuallyMapped > m_NumberOfAllowEdgeDevices);

                const string LIC_VERSION = "2.0";
                // Only version "2.0" gets a date check, compared ordinally. Any other version, or
                // a null one, leaves the text as "License Invalid".
                if (m_Version == LIC_VERSION)
                {
                    // The licence is valid while the start is not in the future and fewer than
                    // Days days, partial days included, have passed. For example, start 1 Jan,
                    // Days 30 and now 15 Jan give 14 < 30, so it is valid. Days of zero or less
                    // always reads as expired. DateTime comparison ignores Kind, so StartTime is
                    // compared as if it were UTC.
                    if (m_StartTime <= DateTime.UtcNow && DateTime.UtcNow.Subtract(m_StartTime).TotalDays < m_Days )
                    {
                        // The end date is StartTime plus Days, so the example above shows 31/01.
                        // The "/" in the format is replaced by the current culture's date
                        // separator.
                        strLicense = "License Expiration Date " + m_StartTime.AddDays(m_Days).ToString("dd/MM/yyyy"); 
                    }
                    else
                    {
                        strLicense = "License Expired";
                    }
                }
			}
			catch{}
			// This runs after the try so that the default, or whichever text was reached, is
			// stored even when a step threw.
			m_LicenseString = strLicense;
		}

		#endregion
		
		#region Properties
		[DataMember(IsRequired = true)]
        public string LicenseString
		{
            get { return m_LicenseString; }
            set { m_LicenseString = value; }
		}
		
		[DataMember(IsRequired = true)]
		public string Version
		{
			get { return m_Version; }
			set { m_Version = value; }
		}
		
		[DataMember(IsRequired = true)]
		public DateTime StartTime
		{
			get { return m_StartTime; }
			set { m_StartTime = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int Days
		{
			get { return m_Days; }
			set { m_Days = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int NumberOfAllowEdgeDevices
		{
			get { return m_NumberOfAllowEdgeDevices; }
			set { m_NumberOfAllowEdgeDevices = value; }
		}

        [DataMember(IsRequired = true)]
        public int NumberOfAllowNGS
        {
            get { return m_NumberOfAllowNGS; }
            set { m_NumberOfAllowNGS = value; }
        }
		
		[DataMember(IsRequired = true)]
		public int NumberOfNetworkPorts
		{
			get { return m_NumberOfNetworkPorts; }
			set { m_NumberOfNetworkPorts = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int NumberOfCollectors
		{
			get { return m_NumberOfCollectors; }
			set { m_NumberOfCollectors = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int NumberOfConcurrentClients
		{
			get { return m_NumberOfConcurrentClients; }
			set { m_NumberOfConcurrentClients = value; }
		}

        [DataMember(IsRequired = true)]
        public int NumberOfUSBProtectors
        {
            get { return m_NumberOfUSBProtectors; }
            set { m_NumberOfUSBProtectors = value; }
        }
		
		[DataMember(IsRequired = true)]
		public bool ActiveMode
		{
			get { return m_ActiveMode; }
			set { m_ActiveMode = value; }
		}

		[DataMember(IsRequired = true)]
		public bool Monitoring
		{
			get { return m_Monitoring; }
			set { m_Monitoring = value; }
		}

		[DataMember(IsRequired = true)]
		public bool SDK
		{
			get { return m_SDK; }
			set { m_SDK = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool LicenseElementsExceeded
		{
			get { return m_LicenseElementsExceeded; }
			set { m_LicenseElementsExceeded = value; }
		}
		
		/// <summary>
		/// The constructor does not set this and Equals does not compare it; it stays 0 until
		/// assigned.
		/// </summary>
		[DataMember(IsRequired = true)]
		public int CurrentConnectedClients
		{
			get { return m_CurrentConnectedClients; }
			set { m_CurrentConnectedClients = value; }
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Uses the same strictly-greater rule as the constructor. The status text and the limits
		/// are left untouched.
		/// </summary>
		public void UpdateNumberOfActuallyMapped(int numberOfActuallyMapped)
		{
            m_LicenseElementsExceeded = (numberOfActuallyMapped > m_NumberOfAllowEdgeDevices);
		}
		#endregion
		
		#region Overrides
		/// <summary>
		/// The key is the status text. It changes whenever LicenseString is set, and two licences
		/// with the same expiry text share a key.
		/// </summary>
		public override object GetEntityKey()
		{
			return m_LicenseString;
		}

		/// <summary>
		/// Compares the version, dates, limits and flags. LicenseString and CurrentConnectedClients
		/// are not compared, so two entities that differ only in those count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj is LicenseEntity)
			{
				LicenseEntity v = obj as LicenseEntity;
                return this.Version == v.Version
                    && this.StartTime == v.StartTime
                    && this.Days == v.Days
                    && this.NumberOfAllowEdgeDevices == v.NumberOfAllowEdgeDevices
                    && this.NumberOfAllowNGS == v.NumberOfAllowNGS
                    && this.NumberOfCollectors == v.NumberOfCollectors
                    && this.NumberOfConcurrentClients == v.NumberOfConcurrentClients
                    && this.NumberOfNetworkPorts == v.NumberOfNetworkPorts
                    && this.NumberOfUSBProtectors == v.NumberOfUSBProtectors
                    && this.ActiveMode == v.ActiveMode
                    && this.Monitoring == v.Monitoring
                    && this.SDK == v.SDK
                    && this.LicenseElementsExceeded == v.LicenseElementsExceeded;
			}
			// Null and any object of another type are never equal.
			return false;
		}
		#endregion
	}
}
