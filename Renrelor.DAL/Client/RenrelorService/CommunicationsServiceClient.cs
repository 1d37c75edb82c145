namespace Renrelor.DAL.Client.RenrelorService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CommunicationsServiceClient : System.ServiceModel.DuplexClientBase<ICommunicationsService>, ICommunicationsService {
        
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public void Subscribe(string strApplicationName, bool isClient) {
            base.Channel.Subscribe(strApplicationName, isClient);
        }
        
        public void Unsubscribe(string strApplicationName) {
            base.Channel.Unsubscribe(strApplicationName);
        }
        
        public void UpdateTablesChanged(Renrelor.DAL.Common.Enums.EntityTypes[] lstTablesChanged, Renrelor.DAL.Common.Entity[] entityList) {
            base.Channel.UpdateTablesChanged(lstTablesChanged, entityList);
        }
        
        public void ClientReportAlive(string strApplicationName) {
            base.Channel.ClientReportAlive(strApplicationName);
        }
        
        public Renrelor.DAL.Common.Entity[] GetData(out int totalEntry, Renrelor.DAL.Common.EntityKey entityKey, int numberOfRrequiredEntry) {
            return base.Channel.GetData(out totalEntry, entityKey, numberOfRrequiredEntry);
        }
        
        public Renrelor.DAL.Common.Enums.EntityTypes[] SetData(Renrelor.DAL.Common.Enums.ModificationType modificationType, Renrelor.DAL.Common.Enums.EntityTypes entityTypes, Renrelor.DAL.Common.Entity[] entityList) {
            return base.Channel.SetData(modificationType, entityTypes, entityList);
        }
        
        public bool BackupDatabase(string path) {
            return base.Channel.BackupDatabase(path);
        }
    }
}
