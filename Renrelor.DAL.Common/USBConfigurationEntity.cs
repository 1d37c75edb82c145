/*
 * Describes one USB device entry as required data members: id, description, serial number, and
 * enable and authorize flags. Only the parameterless constructor exists, and it sets just the
 * entity type, so everything else comes through the setters. The entity is keyed by its id as
 * Int64.
 */
using System;
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;

namespace Renrelor.DAL.Common
{
	[DataContract]
	public class USBConfigurationEntity : Entity
	{
		#region Fields
		private int m_nID;
		private string m_Description;
		private string m_SerialNumber;
		private bool m_IsEnable;
		/// <summary>
		/// A separate flag from m_IsEnable; nothing here ties authorizing to enabling.
		/// </summary>
		private bool m_IsAuthorize;
		#endregion
		
		#region Constructors
		public USBConfigurationEntity()
		{
			this.m_EntityType = Enums.EntityTypes.USBConfiguration;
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
		public string SerialNumber
		{
			get { return m_SerialNumber; }
			set { m_SerialNumber = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool IsEnable
		{
			get { return m_IsEnable; }
			set { m_IsEnable = value; }
		}
		
		[DataMember(IsRequired = true)]
		public bool IsAuthorize
		{
			get { return m_IsAuthorize; }
			set { m_IsAuthorize = value; }
		}
		#endregion
		
		#region Overrides
		public override string ToString()
		{
			// Id 2 with Description "Stick" gives "USBConfiguration;2;Stick".
			return "USBConfiguration;" + m_nID + ";" + m_Description;
		}
		
		public override object GetEntityKey()
		{
			return (Int64)m_nID;
		}
		#endregion
	}
}
