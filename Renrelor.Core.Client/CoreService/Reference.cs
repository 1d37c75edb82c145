#pragma warning disable 1591

namespace Renrelor.Core.Client.CoreService {
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CommunicationsServiceClient : System.ServiceModel.DuplexClientBase<ICommunicationsService>, ICommunicationsService {

        /// <remarks/>
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }

        /// <remarks/>
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }

        /// <remarks/>
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        /// <remarks/>
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }

        /// <remarks/>
        public CommunicationsServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }

        /// <remarks/>
        public void Subscribe(string strApplicationName) {
            base.Channel.Subscribe(strApplicationName);
        }

        /// <remarks/>
        public void Unsubscribe(string strApplicationName) {
            base.Channel.Unsubscribe(strApplicationName);
        }

        /// <remarks/>
        public void ClientReportAlive(string strApplicationName) {
            base.Channel.ClientReportAlive(strApplicationName);
        }

        /// <remarks/>
        public System.Collections.Generic.List<string> GetFilesInTimeRange(System.DateTime StartPeriod, System.DateTime EndPeriod, bool includeHTTP) {
            return base.Channel.GetFilesInTimeRange(StartPeriod, EndPeriod, includeHTTP);
        }

        /// <remarks/>
        public System.Collections.Generic.List<Renrelor.DAL.Common.NetworkTraffic> GetNetworkTrafficsFromFile(string fileName, string ipFilter, string macFilter) {
            return base.Channel.GetNetworkTrafficsFromFile(fileName, ipFilter, macFilter);
        }

        /// <remarks/>
        public System.Collections.Generic.List<Renrelor.DAL.Common.ScadaTraffic> GetScadaTrafficsFromFile(string fileName, string ipFilter, string macFilter) {
            return base.Channel.GetScadaTrafficsFromFile(fileName, ipFilter, macFilter);
        }

        /// <remarks/>
        public Renrelor.DAL.Common.HttpTraffic GetHTTPTrafficsFromFile(string fileName) {
            return base.Channel.GetHTTPTrafficsFromFile(fileName);
        }
    }
}

#pragma warning restore 1591
