using System;
using Renrelor.DAL.Common;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    // Base type for every record sent over WCF. Each concrete entity has to be listed as a
    // KnownType here, or the DataContract serializer rejects it when it is passed as an Entity.
    [DataContract]
    [KnownType(typeof(ProtocolEntity))]
    [KnownType(typeof(UserDefinedRuleEntity))]
    [KnownType(typeof(NotificationEntity))]
    [KnownType(typeof(NetworkTrafficEntity))]
    [KnownType(typeof(ReferenceProfileEventsEntity))]
    [KnownType(typeof(EventEntity))]
    [KnownType(typeof(IncompleteProfileEntity))]
	[KnownType(typeof(ExceptionEntity))]
    [KnownType(typeof(DashboardExceptionEntity))]
	[KnownType(typeof(ExceptionCommentEntity))]
	[KnownType(typeof(ProfileTrafficCounterEntity))] 
    [KnownType(typeof(AllowedComponentEntity))]
	[KnownType(typeof(ComponentTypeEntity))] 
	[KnownType(typeof(CameraVendorInformationEntity))]
	[KnownType(typeof(VendorTypeEntity))]
	[KnownType(typeof(VendorSDKEntity))]
    [KnownType(typeof(TopDataEntity))]
    [KnownType(typeof(SerialCommunicationEntity))]
    [KnownType(typeof(TCPCommunicationEntity))]
    [KnownType(typeof(NGSConfigurationEntity))]
    [KnownType(typeof(SwitchConfigurationEntity))]
    [KnownType(typeof(SwitchEventEntity))]
    [KnownType(typeof(SwitchMACEntity))]
    [KnownType(typeof(SystemProbeEntity))]
    [KnownType(typeof(SecurityGroupEntity))]
    [KnownType(typeof(SecurityUserEntity))]
    [KnownType(typeof(SystemThroughputEntity))]
    [KnownType(typeof(NetworkRangeEntity))]
    [KnownType(typeof(KnownMACEntity))]
    [KnownType(typeof(LicenseEntity))]
    [KnownType(typeof(SNMPMIBEntity))]
    [KnownType(typeof(SNMPSettingEntity))]
    [KnownType(typeof(SysLogSettingEntity))]
    [KnownType(typeof(WMISettingEntity))]
    [KnownType(typeof(WindowsEventLogEntity))]
    [KnownType(typeof(GeneralSettingEntity))]
    [KnownType(typeof(ProtectorEntity))]
    [KnownType(typeof(USBConfigurationEntity))]
    public abstract class Entity
    {
        /// <summary>
        /// The field and the property are both data members with the same name, so keep this in
        /// mind when changing either one.
        /// </summary>
        [DataMember(IsRequired = true)]
        protected Enums.EntityTypes m_EntityType;

        [DataMember(IsRequired = true)]
        public Enums.EntityTypes EntityType { get => m_EntityType; set => m_EntityType = value; }
        /// <summary>
        /// Returns null by default. Entities that can be looked up by key override this.
        /// </summary>
        public virtual object GetEntityKey()
        {
            return null;
        }
    }

    /// <summary>
    /// Identifies a single record by its table type and key. The key is an object, so any derived
    /// key types that can be placed in it must be declared as KnownType.
    /// </summary>
    [DataContract]     
    [KnownType(typeof(TimeRangeKey))]
    [KnownType(typeof(EventKey))]
    public class EntityKey
    {
        [DataMember]
        public Enums.EntityTypes entityType;
        [DataMember]
        public object key;

        /// <summary>
        /// Get the key of a table that is defined with a <type, null> key
        /// That parameter format wasn't removed in case we will add some complex table that will be using only FromDate and ToDate keys
        /// </summary>
        /// <param name="entType">
        /// Specify the entity type (the entity's table ID)
        /// </param>
        public EntityKey(Enums.EntityTypes entType)
        {
            entityType = entType;
            key = null;
        }

        /// <summary>
        /// Get the key of a table that is defined with a <type, long> key
        /// That parameter format wasn't removed in case we will add some complex table that will be defined with less than 
        /// three keys 
        /// </summary>
        /// <param name="entType">
        /// Specify the entity type (the entity's table ID)
        /// </param>
        /// <param name="key">
        /// Specify the entity's table key
        /// </param>
        public EntityKey(Enums.EntityTypes entType, long key)
        {
            entityType = entType;
            this.key = key;
        }

        /// <summary>
        /// Get the key of a table that is defined with a <type, string> key
        /// </summary>
        /// <param name="entType">
        /// Specify the entity type (the entity's table ID)
        /// </param>
        /// <param name="key">
        /// Specify the entity's table key
        /// </param>
        public EntityKey(Enums.EntityTypes entType, string key)
        {
            entityType = entType;
            this.key = key;
        }

        public override string ToString()
        {
            try
            {
                if (key != null)
                {
                    return "type=" + entityType.ToString() + ", key=" + key.ToString();
                }
                else
                {
                    return "type=" + entityType.ToString() + ", key=null";
                }
            }
            catch
            {
                // Only reached if the key's own ToString throws.
                return "type=null, key=null";
            }
        }

        /// <summary>
        /// Two keys are equal if the types and the keys match. Of keys that hold null, only plain
        /// type-only keys equal each other; a time-range or event key equals only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            EntityKey otherKey = obj as EntityKey;
            if (otherKey == null)
                return false;
            else if (otherKey.entityType == entityType && otherKey.key!= null && otherKey.key.Equals(key))
                return true;
            else if (otherKey.entityType == entityType && otherKey.key == null && key == null && GetType() == typeof(EntityKey) && obj.GetType() == typeof(EntityKey))
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Built from the same type and key that Equals compares.
            return entityType.GetHashCode() ^ (key == null ? 0 : key.GetHashCode());
        }
    }
}
