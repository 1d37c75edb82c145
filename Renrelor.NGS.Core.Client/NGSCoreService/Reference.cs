namespace Renrelor.NGS.Core.Client.NGSCoreService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NGSCoreService.ICommunicationsService", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface ICommunicationsService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/BuildNewMACTable", ReplyAction="http://tempuri.org/ICommunicationsService/BuildNewMACTableResponse")]
        void BuildNewMACTable(int switchId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/BuildNewMACTable", ReplyAction="http://tempuri.org/ICommunicationsService/BuildNewMACTableResponse")]
        System.Threading.Tasks.Task BuildNewMACTableAsync(int switchId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/EnableDisableSwitchPort", ReplyAction="http://tempuri.org/ICommunicationsService/EnableDisableSwitchPortResponse")]
        void EnableDisableSwitchPort(int switchId, string portId, bool disablePort);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/EnableDisableSwitchPort", ReplyAction="http://tempuri.org/ICommunicationsService/EnableDisableSwitchPortResponse")]
        System.Threading.Tasks.Task EnableDisableSwitchPortAsync(int switchId, string portId, bool disablePort);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/SendNotificationToTargerViaNGS", ReplyAction="http://tempuri.org/ICommunicationsService/SendNotificationToTargerViaNGSResponse")]
        void SendNotificationToTargerViaNGS(string ngsName, int targetId, Renrelor.DAL.Common.ExceptionEntity exception);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/SendNotificationToTargerViaNGS", ReplyAction="http://tempuri.org/ICommunicationsService/SendNotificationToTargerViaNGSResponse")]
        System.Threading.Tasks.Task SendNotificationToTargerViaNGSAsync(string ngsName, int targetId, Renrelor.DAL.Common.ExceptionEntity exception);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CommunicationsServiceClient : System.ServiceModel.ClientBase<Renrelor.NGS.Core.Client.NGSCoreService.ICommunicationsService>, Renrelor.NGS.Core.Client.NGSCoreService.ICommunicationsService {
        
        public CommunicationsServiceClient() {
        }
        
        public CommunicationsServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CommunicationsServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CommunicationsServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CommunicationsServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void BuildNewMACTable(int switchId) {
            base.Channel.BuildNewMACTable(switchId);
        }
        
        public System.Threading.Tasks.Task BuildNewMACTableAsync(int switchId) {
            return base.Channel.BuildNewMACTableAsync(switchId);
        }
        
        public void EnableDisableSwitchPort(int switchId, string portId, bool disablePort) {
            base.Channel.EnableDisableSwitchPort(switchId, portId, disablePort);
        }
        
        public System.Threading.Tasks.Task EnableDisableSwitchPortAsync(int switchId, string portId, bool disablePort) {
            return base.Channel.EnableDisableSwitchPortAsync(switchId, portId, disablePort);
        }
        
        public void SendNotificationToTargerViaNGS(string ngsName, int targetId, Renrelor.DAL.Common.ExceptionEntity exception) {
            base.Channel.SendNotificationToTargerViaNGS(ngsName, targetId, exception);
        }
        
        public System.Threading.Tasks.Task SendNotificationToTargerViaNGSAsync(string ngsName, int targetId, Renrelor.DAL.Common.ExceptionEntity exception) {
            return base.Channel.SendNotificationToTargerViaNGSAsync(ngsName, targetId, exception);
        }
    }
}
