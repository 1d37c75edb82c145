/*
 * Holds one NGS connection setup as required data members: serial port parameters, credentials,
 * the protocol, a query interval, an enable flag and a list of monitored ids. Both constructors
 * set the entity type. The entity is printed and keyed by its integer id. ProtectorEntity holds an
 * instance of this type in its NGS property, so it is serialized nested inside a protector as well
 * as on its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;

namespace Renrelor.DAL.Common
{
	[DataContract]
	public class NGSConfigurationEntity : Entity
	{
		#region Fields
		/// <summary>
		/// Both constructors leave this at 0; only the ID setter changes it, and ToString and
		/// GetEntityKey read it.
		/// </summary>
		private int m_nID;
		private string m_Description;
		private string m_UserName;
		/// <summary>
		/// Stored and serialized exactly as set. Unlike the setting entities below, nothing here
		/// decrypts it.
		/// </summary>
		private string m_Password;
		private string m_ComPort;
		private int m_BoundRate;
		private int m_DataBit;
		private int m_Parity;
		/// <summary>
		/// Held as a double, so fractional stop-bit values are kept as given.
		/// </summary>
		private double m_StopBit;
		private int m_FlowControl;
		private bool m_IsEnable;
		private int m_TimeBetweenQueries;
		private Enums.NGSProtocolTypes m_ProtocolType;
		/// <summary>
		/// Null after the parameterless constructor until MonitordList is set. The getter hands out
		/// this same list, so edits made by callers change the entity directly.
		/// </summary>
		private List<int> m_MonitordList;
		#endregion
		
		#region Constructors
		/// <summary>
		/// Sets the entity type; the parameterised constructor calls this one first.
		/// </summary>
		public NGSConfigurationEntity()
		{
			m_EntityType = Enums.EntityTypes.NGSConfiguration;
		}

		/// <summary>
		/// Leaves the id at zero; credentials are stored as passed and
		/// the monitored list is kept by reference.
		/// </summary>
		public NGSConfigurationEntity(string description, string userName, string password, string comPort, int boundRate, int dataBit, int parity, double stopBit, int flowControl, Enums.NGSProtocolTypes protocolType,
			List<int> monitordList, bool isEnable, int timeBetweenQueries) : this()
		{
			m_Description = description;
			m_UserName = userName;
			m_Password = password;
			m_ComPort = comPort;
			m_BoundRate = boundRate;
			m_DataBit = dataBit;
			m_Parity = parity;
			m_StopBit = stopBit;
			m_FlowControl = flowControl;
			m_ProtocolType = protocolType;
			m_MonitordList = monitordList;
			m_IsEnable = isEnable;
			m_TimeBetweenQueries = timeBetweenQueries;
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
		public string ComPort
		{
			get { return m_ComPort; }
			set { m_ComPort = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int BoundRate
		{
			get { return m_BoundRate; }
			set { m_BoundRate = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int DataBit
		{
			get { return m_DataBit; }
			set { m_DataBit = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int Parity
		{
			get { return m_Parity; }
			set { m_Parity = value; }
		}
		
		[DataMember(IsRequired = true)]
		public double StopBit
		{
			get { return m_StopBit; }
			set { m_StopBit = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int FlowControl
		{
			get { return m_FlowControl; }
			set { m_FlowControl = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool IsEnable
		{
			get { return m_IsEnable; }
			set { m_IsEnable = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int TimeBetweenQueries
		{
			get { return m_TimeBetweenQueries; }
			set { m_TimeBetweenQueries = value; }
		}
		
		[DataMember(IsRequired = true)]
		public Enums.NGSProtocolTypes ProtocolType
		{
			get { return m_ProtocolType; }
			set { m_ProtocolType = value; }
		}
		
		[DataMember(IsRequired = true)]
		public  List<int> MonitordList
		{
			get { return m_MonitordList; }
			set { m_MonitordList = value; }
		}
		#endregion
		
		#region Overrides
		/// <summary>
		/// Concatenation turns a null description into an empty string. ID 5 with Description
		/// "Main" gives "NGSConfiguration;5;Main", and with a null description it gives
		/// "NGSConfiguration;5;".
		/// </summary>
		public override string ToString()
		{
			return "NGSConfiguration;" + m_nID + ";" + m_Description;
		}

		/// <summary>
		/// The id is boxed as Int64, so a boxed int with the same value is not equal to this key
		/// under object.Equals.
		/// </summary>
		public override object GetEntityKey()
		{
			return (Int64)m_nID;
		}
		#endregion
	}
}
