// Stand-in for the NGS Core service, this product's own server that commands network switches and
// is not in these files. It commands nothing: it prints and keeps each call with its arguments.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Renrelor.DAL.Common;

namespace Renrelor.Services.StandIn
{
    /// <summary>
    /// The operations of Renrelor.NGS.Core.Client/NGSCoreService/Reference.cs, as the service
    /// side sees them.
    /// </summary>
    [ServiceContract(Name = "ICommunicationsService", Namespace = "http://tempuri.org/", SessionMode = SessionMode.Required)]
    public interface INGSCoreService
    {
        [OperationContract(Action = "http://tempuri.org/ICommunicationsService/BuildNewMACTable", ReplyAction = "http://tempuri.org/ICommunicationsService/BuildNewMACTableResponse")]
        void BuildNewMACTable(int switchId);

        [OperationContract(Action = "http://tempuri.org/ICommunicationsService/EnableDisableSwitchPort", ReplyAction = "http://tempuri.org/ICommunicationsService/EnableDisableSwitchPortResponse")]
        void EnableDisableSwitchPort(int switchId, string portId, bool disablePort);

        [OperationContract(Action = "http://tempuri.org/ICommunicationsService/SendNotificationToTargerViaNGS", ReplyAction = "http://tempuri.org/ICommunicationsService/SendNotificationToTargerViaNGSResponse")]
        void SendNotificationToTargerViaNGS(string ngsName, int targetId, ExceptionEntity exception);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class NGSCoreService : INGSCoreService
    {
        public readonly List<string> Calls = new List<string>();

        private void Record(string call)
        {
            lock (Calls)
                Calls.Add(call);
            Console.WriteLine("NGS: " + call);
        }

        public void BuildNewMACTable(int switchId)
        {
            Record(string.Format("BuildNewMACTable({0})", switchId));
        }

        public void EnableDisableSwitchPort(int switchId, string portId, bool disablePort)
        {
            Record(string.Format("EnableDisableSwitchPort({0}, {1}, {2})", switchId, portId, disablePort));
        }

        public void SendNotificationToTargerViaNGS(string ngsName, int targetId, ExceptionEntity exception)
        {
            Record(string.Format("SendNotificationToTargerViaNGS({0}, {1}, {2})", ngsName, targetId, exception == null ? "null" : exception.ToString()));
        }
    }
}
