/*
 * Calls a remote communications service over net.tcp to rebuild a switch's MAC table, enable or
 * disable a switch port, or send a notification to a target. The constructor resolves the service
 * address once; each method then opens its own client on that address, makes one call and closes
 * it.
 */
using Renrelor.DAL.Common;
using Renrelor.NGS.Core.Client.NGSCoreService;
using log4net;
using System;
using System.ServiceModel;


namespace Renrelor.NGS.Core.Client
{
    /// <summary>
    /// Asks WCF to run any callbacks on this type concurrently, on whatever thread they arrive on,
    /// without going through a captured synchronization context.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class NGSCoreClient
    {
        private static readonly ILog m_logger = LogManager.GetLogger(typeof(NGSCoreClient));

        /// <summary>
        /// Resolved endpoint address, fixed at construction and shared by all three calls.
        /// </summary>
        private string m_HostManager;


        public NGSCoreClient(string hostManager)
        {
            // Replaces every placeholder in the shared template address with the given host; a
            // null host removes the placeholder.
            m_HostManager = BaseCommunication.NetTcpAddress.Replace("%hostManager%", hostManager);
        }

        public void BuildNewMACTable(int switchId)
        {
            try
            {
                // A new channel per call, closed after it; any failure, including an unreachable
                // service, is logged and rethrown, so callers know the switch was not changed.
                CommunicationsServiceClient client = new CommunicationsServiceClient(BaseCommunication.NetTcpBinding, new EndpointAddress(m_HostManager));
                client.BuildNewMACTable(switchId);
                // Close shuts the channel down gracefully; if Close itself throws, that failure is
                // also logged and rethrown.
                client.Close();
            }
            catch (Exception ex)
            {
                m_logger.Error("BuildNewMACTable function thrown Exception: ", ex);
                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Like the other calls, rethrows when the service call fails.
        /// </summary>
        public void EnableDisableSwitchPort(int switchId, string portId, bool disablePort)
        {
            try
            {
                CommunicationsServiceClient client = new CommunicationsServiceClient(BaseCommunication.NetTcpBinding, new EndpointAddress(m_HostManager));
                client.EnableDisableSwitchPort(switchId, portId, disablePort);
                client.Close();
            }
            catch (Exception ex)
            {
                m_logger.Error("EnableDisableSwitchPort function thrown Exception: ", ex);
                throw;
            }
        }

        /// <summary>
        /// The exception entity is passed to the service unchanged.
        /// </summary>
        public void SendNotificationToTargerViaNGS(string ngsName, int targetId, ExceptionEntity exception)
        {
            try
            {
                CommunicationsServiceClient client = new CommunicationsServiceClient(BaseCommunication.NetTcpBinding, new EndpointAddress(m_HostManager));
                client.SendNotificationToTargerViaNGS(ngsName, targetId, exception);
                client.Close();
            }
            catch (Exception ex)
            {
                m_logger.Error("SendNotificationToTargerViaNGS function thrown Exception: ", ex);
                throw;
            }
        }
    }
}
