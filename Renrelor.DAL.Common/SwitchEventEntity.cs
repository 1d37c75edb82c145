/*
 * Records one switch event as required data members: the switch id, the event time, integer
 * protocol and status codes, and a text content. The full constructor chains to the parameterless
 * one to set the entity type. The event id is left for the setter, and the entity is keyed by that
 * id as Int64.
 */
using System;
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;

namespace Renrelor.DAL.Common
{
	[DataContract]
	public class SwitchEventEntity : Entity
	{
		#region Fields
		private int m_nID;
		/// <summary>
		/// The switch is referred to by id only; no switch object is held.
		/// </summary>
		private int m_nSwitchId;
		private DateTime m_Time;
		private int m_Protocol;
		private int m_Status;
		private string m_Content;
		#endregion
		
		#region Constructors
		/// <summary>
		/// Sets the entity type; the parameterised constructor calls this one first.
		/// </summary>
		public SwitchEventEntity()
		{
			m_EntityType = Enums.EntityTypes.SwitchEvent;
		}

		/// <summary>
		/// Leaves the id at zero; the time is stored as given, without
		/// converting its kind.
		/// </summary>
		public SwitchEventEntity(int switchId, DateTime time, int protocol, int status, string content) : this()
		{
			m_nSwitchId = switchId;
			m_Time = time;
			m_Protocol = protocol;
			m_Status = status;
			m_Content = content;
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
		public int SwitchId
		{
			get { return m_nSwitchId; }
			set { m_nSwitchId = value; }
		}
		
		[DataMember(IsRequired = true)]
		public DateTime Time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int Protocol
		{
			get { return m_Protocol; }
			set { m_Protocol = value; }
		}
		
		[DataMember(IsRequired = true)]
		public int Status
		{
			get { return m_Status; }
			set { m_Status = value; }
		}
		
		[DataMember(IsRequired = true)]
		public string Content
		{
            get { return m_Content; }
            set { m_Content = value; }
		}
		#endregion
		
		#region Overrides
		public override string ToString()
		{
			// Id 12, switch 4 and content "up" give "SwitchEvent;12;4;up". A null content prints
			// as empty.
			return "SwitchEvent;" + m_nID + ";" +m_nSwitchId+";"+m_Content;
		}
		
		public override object GetEntityKey()
		{
			// Boxed as Int64, like the other id-keyed entities here.
			return (Int64)m_nID;
		}
		#endregion
	}
}
