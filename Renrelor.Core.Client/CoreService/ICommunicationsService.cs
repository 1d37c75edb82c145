namespace Renrelor.Core.Client.CoreService {
    using System.Collections.Generic;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CoreService.ICommunicationsService", CallbackContract=typeof(ICommunicationsServiceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface ICommunicationsService {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommunicationsService/Subscribe")]
        void Subscribe(string strApplicationName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommunicationsService/Unsubscribe")]
        void Unsubscribe(string strApplicationName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/ClientReportAlive", ReplyAction="http://tempuri.org/ICommunicationsService/ClientReportAliveResponse")]
        void ClientReportAlive(string strApplicationName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/GetFilesInTimeRange", ReplyAction="http://tempuri.org/ICommunicationsService/GetFilesInTimeRangeResponse")]
        List<string> GetFilesInTimeRange(System.DateTime StartPeriod, System.DateTime EndPeriod, bool includeHTTP);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/GetNetworkTrafficsFromFile", ReplyAction="http://tempuri.org/ICommunicationsService/GetNetworkTrafficsFromFileResponse")]
        List<Renrelor.DAL.Common.NetworkTraffic> GetNetworkTrafficsFromFile(string fileName, string ipFilter, string macFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/GetScadaTrafficsFromFile", ReplyAction="http://tempuri.org/ICommunicationsService/GetScadaTrafficsFromFileResponse")]
        List<Renrelor.DAL.Common.ScadaTraffic> GetScadaTrafficsFromFile(string fileName, string ipFilter, string macFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICommunicationsService/GetHTTPTrafficsFromFile", ReplyAction="http://tempuri.org/ICommunicationsService/GetHTTPTrafficsFromFileResponse")]
        Renrelor.DAL.Common.HttpTraffic GetHTTPTrafficsFromFile(string fileName);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ICommunicationsServiceCallback
    {
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ICommunicationsService/OnNotificationAction")]
        void OnNotificationAction(string sourceIP, Renrelor.DAL.Common.NotificationEntity notification, string level);
    }
}
