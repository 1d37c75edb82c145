/*
 * Wraps a duplex WCF proxy to the core service and receives the service's callbacks on the same
 * object. The proxy is built in the constructor and rebuilt on demand through the Client property
 * whenever it is missing, faulted, closed or closing, so a call made after a fault reconnects by
 * itself. A local flag records whether Subscribe succeeded, and the channel's Faulted handler
 * clears it so the owner can detect the loss and subscribe again. Service calls swallow exceptions
 * and report failure as false, an empty list or null. Server notifications arrive through
 * OnNotificationAction and are raised again as OnNotificationActionEvent.
 */
using Renrelor.Core.Client.CoreService;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Renrelor.Core.Client
{
    // This is the implementation of client callback interface
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    class CoreClient : ICommunicationsServiceCallback, IDisposable
    {
        private static readonly ILog m_logger = LogManager.GetLogger(typeof(CoreClient));
        /// <summary>
        /// Holds the full endpoint address after the placeholder is replaced, not the bare host
        /// name passed to the constructor.
        /// </summary>
        private string m_HostManager = null;
        /// <summary>
        /// Local view only: set after a Subscribe call returns without throwing, and cleared by
        /// Unsubscribe or by the Faulted handler. Nothing here asks the service.
        /// </summary>
        private bool m_IsClientSubscribe = false;
        /// <summary>
        /// Null after a successful Close or after the Faulted handler aborts the proxy; reach it
        /// through Client so it is rebuilt on demand.
        /// </summary>
        private CommunicationsServiceClient m_Client = null;

        public delegate void NotificationActionEventHandler(string sourceIP, NotificationEntity notification, string level);
        public event NotificationActionEventHandler OnNotificationActionEvent;

        /// <summary>
        /// Reports the local flag, so it stays true until the Faulted handler or Unsubscribe clears
        /// it.
        /// </summary>
        public bool IsClientSubscribe { get { return m_IsClientSubscribe; } }

        /// <summary>
        /// Created, Opening and Opened proxies are reused as they are; only the four listed
        /// conditions call CreateClient. CreateClient logs and swallows its errors, so the value
        /// returned can still be null or the old proxy, and callers then fail inside their own try
        /// blocks.
        /// </summary>
        private CommunicationsServiceClient Client
        {
            get
            {
                // Helper method that acheives the lazy way

                // Create client.
                if (m_Client == null || m_Client.State == CommunicationState.Faulted ||
                    m_Client.State == CommunicationState.Closed || m_Client.State == CommunicationState.Closing)
                {
                    m_logger.Debug("CoreClient - Create a new communications service client.");
                    CreateClient();
                }

                return m_Client;
            }
        }

        /// <summary>
        /// TimeSpan(hours, minutes, seconds) gives one minute.
        /// </summary>
        private TimeSpan m_TimeoutsForDataBaseLock = new TimeSpan(0, 1, 0);

        public CoreClient(string hostManager)
        {
            // Every occurrence of the literal %hostManager% in the shared address template is
            // replaced by the given host; a template without the placeholder is used unchanged.
            m_HostManager = BaseCommunication.NetTcpAddress.Replace("%hostManager%", hostManager);

            // Errors here are only logged, so the constructor does not throw for an unreachable or
            // malformed address; the next Client access tries again.
            CreateClient();
        }

        /// <summary>
        /// Tries a graceful Close first. If that throws, the finally block aborts the proxy and the
        /// Close exception still propagates, leaving m_Client set; only a successful Close reaches
        /// the reset to null. With no proxy it does nothing.
        /// </summary>
        public void Close()
        {
            if (m_Client != null)
            {
                bool successClosed = false;
                try
                {
                    m_Client.Close();
                    successClosed = true;
                }
                finally
                {
                    if (!successClosed)
                    {
                        try
                        {
                            m_Client.Abort();
                        }
                        catch (Exception abortEx)
                        {
                            m_logger.Error("OnClose - Client failed to Abort.", abortEx);
                        }
                    }
                }
                m_Client = null;
            }
        }

        /// <summary>
        /// Passing this in the InstanceContext makes this object the target for server-to-client
        /// callback messages. Each new proxy gets the Faulted handler on its inner duplex channel,
        /// and the callback behavior's MaxItemsInObjectGraph is set to the shared limit for
        /// deserializing callback payloads.
        /// </summary>
        private void CreateClient()
        {
            try
            {
                m_logger.Debug("CoreClient - Create new communications service client.");

                // Creates the client with the InstanceContext argument
                m_Client = new CommunicationsServiceClient(new InstanceContext(this), BaseCommunication.NetTcpBinding, new EndpointAddress(m_HostManager));

                // Add Faulted event.
                m_Client.InnerDuplexChannel.Faulted += new EventHandler(InnerDuplexChannel_Faulted);
                ((CallbackBehaviorAttribute)m_Client.Endpoint.Behaviors[typeof(CallbackBehaviorAttribute)]).MaxItemsInObjectGraph = BaseCommunication.MaxItemsInObjectGraph;
            }
            catch (Exception ex)
            {
                // m_Client keeps whatever was last assigned: null, the previous proxy, or the new
                // proxy if the failure came after it was constructed.
                m_logger.Error("CoreClient - OnCreate function thrown Exception: ", ex);
            }
        }
        /// <summary>
        /// Runs on a WCF thread when the channel faults. Clearing m_Client, when the faulted channel
        /// is still its channel, makes the next Client access build a fresh proxy. The flag is
        /// reset in finally, even when Abort throws, so the manager's timer will send Subscribe
        /// again.
        /// </summary>
        void InnerDuplexChannel_Faulted(object sender, EventArgs e)
        {
            try
            {
                m_logger.Debug("CoreClient - CommunicationState is faulted for service client.");

                // The sender check ignores a late fault from a channel that has already been
                // replaced, so such a fault cannot abort the current proxy. Abort is used because
                // a faulted WCF channel cannot be closed gracefully.
                if (m_Client != null && m_Client.InnerDuplexChannel == sender)
                {
                    m_Client.Abort();
                    m_Client = null;
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CoreClient - InnerDuplexChannel_Faulted function thrown Exception: ", ex);
            }
            finally
            {
                m_IsClientSubscribe = false;
            }
        }

        /// <summary>
        /// Returns true only when this call reached the service. A client that is already
        /// subscribed returns false without contacting it. The flag is set after the remote call,
        /// so a call that throws leaves it false for the manager's timer to retry.
        /// </summary>
        public bool Subscribe(string strApplicationName)
        {
            bool isSuccess = false;
            try
            {
                if (m_IsClientSubscribe == false)
                {
                    this.Client.Subscribe(strApplicationName);
                    m_IsClientSubscribe = true;
                    isSuccess = true;
                }
                else
                {
                    m_logger.Info("CoreClient - The client is already Subscribe.");
                }
            }
            catch (EndpointNotFoundException ex)
            {
                // A missing endpoint and an aborted channel are expected while the service is
                // down, so they are logged at Debug; any other exception is logged as Error.
                m_logger.Debug("CoreClient - Core Srevice not found, can not Subscribe currently. Message: " + ex.Message);
            }
            catch (CommunicationObjectAbortedException ex)
            {
                m_logger.Debug("CoreClient - Core Srevice has aborted, can not Subscribe currently. Message: " + ex.Message);
            }
            catch (Exception ex)
            {
                m_logger.Error("CoreClient - Subscribe function thrown Exception: ", ex);
            }

            return isSuccess;
        }
        /// <summary>
        /// Mirrors Subscribe: it returns false when the client is not subscribed or when the call
        /// throws, and it clears the flag only after the service accepted the call.
        /// </summary>
        public bool Unsubscribe(string strApplicationName)
        {
            bool isSuccess = false;
            try
            {
                if (m_IsClientSubscribe == true)
                {
                    this.Client.Unsubscribe(strApplicationName);
                    m_IsClientSubscribe = false;
                    isSuccess = true;
                }
                else
                {
                    m_logger.Error("CoreClient - The client is NOT Subscribe Yet.");
                }
            }
            catch (EndpointNotFoundException ex)
            {
                m_logger.Debug("CoreClient - Core Srevice not found, can not Unsubscribe currently. Message: " + ex.Message);
            }
            catch (CommunicationObjectAbortedException ex)
            {
                m_logger.Debug("CoreClient - Core Srevice has aborted, can not Unsubscribe currently. Message: " + ex.Message);
            }
            catch (Exception ex)
            {
                m_logger.Error("CoreClient - Unsubscribe function thrown Exception: ", ex);
            }

            return isSuccess;
        }

        /// <summary>
        /// True only when the call returned without throwing. The subscription flag changes only
        /// through the generic-exception path below.
        /// </summary>
        public bool ClientReportAlive(string strApplicationName)
        {
            try
            {
                this.Client.ClientReportAlive(strApplicationName);
                return true;
            }
            catch (EndpointNotFoundException ex)
            {
                m_logger.Debug("CoreClient - Core Srevice not found, can not report alive currently. Message: " + ex.Message);
            }
            catch (CommunicationObjectAbortedException ex)
            {
                m_logger.Debug("CoreClient - Core Srevice has aborted, can not report alive currently. Message: " + ex.Message);
            }
            catch (Exception ex)
            {
                // Passing the current inner channel as sender makes the handler's sender check
                // match. The proxy is then aborted and dropped and the flag cleared, so the next
                // Client access builds a new proxy and the timer subscribes again. The two
                // specific exceptions above skip this step.
                m_logger.Error("CoreClient - ClientReportAlive function thrown Exception: ", ex);
                // Mono leaves a broken channel Opened instead of faulting it.
                InnerDuplexChannel_Faulted(m_Client?.InnerDuplexChannel, EventArgs.Empty);
            }

            return false;
        }

        /// <summary>
        /// Any failure, including a null proxy, yields an empty list, so an empty result does not
        /// tell "no files" apart from an unreachable service.
        /// </summary>
        public List<string> GetFilesInTimeRange(DateTime StartPeriod, DateTime EndPeriod, bool includeHTTP)
        {
            try
            {
                return this.Client.GetFilesInTimeRange(StartPeriod, EndPeriod, includeHTTP);
            }
            catch (Exception ex)
            {
                m_logger.Error("CoreClient - GetFilesInTimeRange function thrown Exception: ", ex);
            }

            return new List<string>();
        }
        /// <summary>
        /// Same failure rule: an empty list on any exception.
        /// </summary>
        public List<NetworkTraffic> GetNetworkTrafficsFromFile(string fileName, string ipFilter, string macFilter)
        {
            try
            {
                return this.Client.GetNetworkTrafficsFromFile(fileName, ipFilter, macFilter);
            }
            catch (Exception ex)
            {
                m_logger.Error("CoreClient - GetNetworkTrafficsFromFile function thrown Exception: ", ex);
            }

            return new List<NetworkTraffic>();
        }
        /// <summary>
        /// Same failure rule: an empty list on any exception.
        /// </summary>
        public List<ScadaTraffic> GetScadaTrafficsFromFile(string fileName, string ipFilter, string macFilter)
        {
            try
            {
                return this.Client.GetScadaTrafficsFromFile(fileName, ipFilter, macFilter);
            }
            catch (Exception ex)
            {
                m_logger.Error("CoreClient - GetScadaTrafficsFromFile function thrown Exception: ", ex);
            }

            return new List<ScadaTraffic>();
        }
        /// <summary>
        /// Returns null on any exception, so callers must treat null as a possible failure as well
        /// as a possible service result.
        /// </summary>
        public HttpTraffic GetHTTPTrafficsFromFile(string fileName)
        {
            try
            {
                return this.Client.GetHTTPTrafficsFromFile(fileName);
            }
            catch (Exception ex)
            {
                m_logger.Error("CoreClient - GetHTTPTrafficsFromFile function thrown Exception: ", ex);
            }

            return null;
        }

        /// <summary>
        /// Dispose(true) closes the proxy; an exception from Close propagates to the caller.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The path with disposing false does nothing, because this class holds only managed WCF
        /// objects and declares no finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }

        /// <summary>
        /// Invoked by WCF when the service pushes a notification. The class attribute turns off the
        /// synchronization context and allows concurrent calls, so this can run on several I/O
        /// threads at once. Subscribers run synchronously on that thread, and their exceptions are
        /// not caught here.
        /// </summary>
        public void OnNotificationAction(string sourceIP, NotificationEntity notification, string level)
        {
            if(OnNotificationActionEvent != null)
            {
                OnNotificationActionEvent(sourceIP, notification, level);
            }
        }
    }
}
