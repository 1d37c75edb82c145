namespace Renrelor.DAL.Client.RenrelorService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="RenrelorService.ICommunicationsService", CallbackContract=typeof(ICommunicationsServiceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface ICommunicationsService {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommunicationsService/Subscribe")]
        void Subscribe(string strApplicationName, bool isClient);

        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommunicationsService/Unsubscribe")]
        void Unsubscribe(string strApplicationName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommunicationsService/UpdateTablesChanged")]
        void UpdateTablesChanged(Renrelor.DAL.Common.Enums.EntityTypes[] lstTablesChanged, Renrelor.DAL.Common.Entity[] entityList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/ClientReportAlive", ReplyAction="http://tempuri.org/ICommunicationsService/ClientReportAliveResponse")]
        void ClientReportAlive(string strApplicationName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/GetData", ReplyAction="http://tempuri.org/ICommunicationsService/GetDataResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.TimeRangeKey))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.EventKey))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.EntityTypes[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.EntityTypes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Entity[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Entity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.ProtocolEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.UserDefinedRuleEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.NotificationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.NotificationEntity.ExceptionRule[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.NotificationEntity.ExceptionRule))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.EventTypes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.RuleConditions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.ExceptionType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.SerialCommunicationEntity[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.SerialCommunicationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.CommunicationTypes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.NetworkTrafficEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.ReferenceProfileEventsEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.ReferenceProfileEvents))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.EventEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.IncompleteProfileEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.ExceptionEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.Severity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.Status))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.DashboardExceptionEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.ExceptionEntity[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.ExceptionCommentEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.ProfileTrafficCounterEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.AllowedComponentEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.ComponentTypeEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.CameraVendorInformationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.CameraDeviceType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.VendorTypeEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.VendorSDKEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.TopDataEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.TCPCommunicationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.NGSConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.NGSProtocolTypes))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.SwitchConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.SwitchCommunicationMethod))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.SwitchEventEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.SwitchMACEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.SystemProbeEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.SecurityGroupEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.SecurityPermissions[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.SecurityPermissions))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.SecurityUserEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.SystemThroughputEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.NetworkRangeEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.KnownMACEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.LicenseEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.GeneralSettingEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.DefaultDashboard))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.EventTypes[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.ProtectorEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.USBConfigurationEntity))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.TCPCommunicationEntity[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Renrelor.DAL.Common.Enums.ModificationType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<int, long>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        Renrelor.DAL.Common.Entity[] GetData(out int totalEntry, Renrelor.DAL.Common.EntityKey entityKey, int numberOfRrequiredEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/SetData", ReplyAction="http://tempuri.org/ICommunicationsService/SetDataResponse")]
        Renrelor.DAL.Common.Enums.EntityTypes[] SetData(Renrelor.DAL.Common.Enums.ModificationType modificationType, Renrelor.DAL.Common.Enums.EntityTypes entityTypes, Renrelor.DAL.Common.Entity[] entityList);
        
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/BackupDatabase", ReplyAction="http://tempuri.org/ICommunicationsService/BackupDatabaseResponse")]
        bool BackupDatabase(string path);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ICommunicationsServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommunicationsService/OnTableChanged")]
        void OnTableChanged(Renrelor.DAL.Common.Enums.EntityTypes message);
    }
}
