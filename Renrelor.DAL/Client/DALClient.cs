/*
 * Wraps a WCF duplex service client that reads and writes entity tables and receives table-change
 * callbacks from the service. Reads take a reader lock for the entity type, try CacheManager first
 * and fall back to the service, filling the cache. Writes take the writer lock, send the changes,
 * ask the service to announce the changed tables and clear the cache for that type. The channel is
 * rebuilt on demand through the Client property, and a channel fault clears the subscription flag
 * so Subscribe registers again. Service errors are logged and turned into empty lists or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renrelor.DAL.Client.RenrelorService;
using System.ServiceModel;
using Renrelor.DAL.Common;
using log4net;
using static Renrelor.DAL.Common.Enums;
using Renrelor.DAL.Common.Base;


namespace Renrelor.DAL.Client
{
    /// <summary>
    /// UseSynchronizationContext false keeps callbacks off any UI or synchronization context, and
    /// ConcurrencyMode.Multiple lets this object take several callbacks at once.
    /// </summary>
    [
        CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)
    ]
    internal class DALClient : ICommunicationsServiceCallback, IDisposable
    {
        private static readonly ILog m_logger = LogManager.GetLogger(typeof(DALClient));

        public delegate void ChangedRowEventHandler(EntityKey entityKey);
        public delegate void ChangedTableEventHandler(EntityTypes tableID);
        /// <summary>
        /// Raised by OnTableChanged with the table id the service sends; handlers run on thread
        /// pool tasks, so they may overlap and never run on the caller's thread.
        /// </summary>
        public event ChangedTableEventHandler OnTableChangedEvent;


        /// <summary>
        /// Holds the full endpoint address, not the host name: the constructor puts the host into
        /// the placeholder of BaseCommunication.NetTcpAddress.
        /// </summary>
        private string m_HostManager;
        public bool IsClientSubscribe
        {
            get { return m_IsClientSubscribe; }
        }
        /// <summary>
        /// True from a successful Subscribe until Unsubscribe or a channel fault; it stops a second
        /// registration on the same channel.
        /// </summary>
        private bool m_IsClientSubscribe;
        private CommunicationsServiceClient m_Client;
        /// <summary>
        /// Each read may build a new channel, so two reads in one method, as in SetData, can reach
        /// different instances if the first faults in between. A channel in the Created state is
        /// returned as is; WCF opens it on the first call.
        /// </summary>
        private CommunicationsServiceClient Client
        {
            get
            {
                if (m_Client == null || m_Client.State == CommunicationState.Faulted || m_Client.State == CommunicationState.Closed || m_Client.State == CommunicationState.Closing)
                {
                    m_logger.Debug("DALClient - Create a new communications service client.");
                    // CreateClient catches its own errors, so on failure m_Client may stay null or
                    // old, and the caller's service call then throws into that method's catch
                    // blocks.
                    CreateClient();
                }

                return m_Client;
            }
        }
        /// <summary>
        /// Both reader and writer lock waits use this one-minute limit.
        /// </summary>
        private TimeSpan m_TimeoutsForDataBaseLock = new TimeSpan(0, 1, 0);  // 1 mins timeout for getting db lock

        #region Client Operation Function
        public DALClient(string hostManager)
        {
            // For a host of srv1, the placeholder %hostManager% in the address template becomes
            // srv1.
            m_HostManager = BaseCommunication.NetTcpAddress.Replace("%hostManager%", hostManager);
            // The channel is built at once; if that fails, the Client property tries again on
            // first use.
            CreateClient();
        }
        public void Close()
        {
            if (m_Client != null)
            {
                // Close on a faulted channel throws; the finally then aborts it, and the exception
                // still leaves this method before m_Client is cleared, so the Client property
                // later replaces the aborted instance by its Closed state.
                bool success = false;
                try
                {
                    m_Client.Close();
                    success = true;
                }
                finally
                {
                    if (!success)
                    {
                        try
                        {
                            m_Client.Abort();
                        }
                        catch (Exception e)
                        {
                            m_logger.Error("OnClose - Client failed to Abort.", e);
                        }
                    }
                }
                m_Client = null;
            }
        }

        private void CreateClient()
        {
            try
            {
                m_logger.Debug("DALClient - Create new communications service client.");
                // InstanceContext(this) makes this object the target of service callbacks such as
                // OnTableChanged.
                m_Client = new CommunicationsServiceClient(new InstanceContext(this), BaseCommunication.NetTcpBinding, new System.ServiceModel.EndpointAddress(m_HostManager));
                // Hooking the inner channel's fault lets the handler drop this client and clear
                // the subscription flag.
                m_Client.InnerDuplexChannel.Faulted += InnerDuplexChannel_Faulted;
                // Gives the callback side the shared object graph limit, so large callback
                // messages obey the same bound as the binding settings.
                m_Client.Endpoint.Behaviors
                    .Find<CallbackBehaviorAttribute>().MaxItemsInObjectGraph = BaseCommunication.MaxItemsInObjectGraph;
            }
            catch (Exception e)
            {
                m_logger.Error("DALClient - OnCreate function thrown Exception: ", e);
            }
        }

        /// <summary>
        /// After a fault the channel is dropped, if it is still the current client's, and the
        /// subscription flag is cleared in finally, even if Abort throws, so the next Subscribe
        /// registers again on a new channel.
        /// </summary>
        private void InnerDuplexChannel_Faulted(object sender, EventArgs e)
        {
            try
            {
                m_logger.Debug("DALClient - CommunicationState is faulted for service client.");
                // Comparing with sender keeps a late fault from an already replaced channel from
                // tearing down the current one.
                if (m_Client != null && m_Client.InnerDuplexChannel == sender)
                {
                    m_Client.Abort();
                    m_Client = null;
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("DALClient - InnerDuplexChannel_Faulted function thrown Exception: ", ex);
            }
            finally
            {
                m_IsClientSubscribe = false;
            }
        }

        public bool Subscribe(string strApplicationName, bool isClient)
        {
            try
            {
                // When already subscribed the method logs and returns false, not true.
                if (!m_IsClientSubscribe)
                {
                    // Going through Client replaces a faulted or closed channel before
                    // registering.
                    Client.Subscribe(strApplicationName, isClient);
                    // Set only after the call returns, so any exception leaves the flag false and
                    // the method returns false.
                    m_IsClientSubscribe = true;
                    return true;
                }
                else
                {
                    m_logger.Info("DALClient - The client is already Subscribe.");
                }

            }
            catch (EndpointNotFoundException e)
            {
                m_logger.Debug("DALClient - DAL Srevice not found, can not Subscribe currently. Message: " + e.Message);
            }
            catch (CommunicationObjectAbortedException e)
            {
                m_logger.Debug("DALClient - DAL Srevice has aborted, can not Subscribe currently. Message: " + e.Message);
            }
            catch (Exception e)
            {
                m_logger.Error("DALClient - Subscribe function thrown Exception: ", e);
            }
            return false;
        }

        public bool Unsubscribe(string strApplicationName)
        {
            try
            {
                // Without a prior Subscribe this returns false; if the service call throws, the
                // flag stays true, so a retry calls the service again.
                if (m_IsClientSubscribe)
                {
                    Client.Unsubscribe(strApplicationName);
                    m_IsClientSubscribe = false;
                    return true;
                }
                else
                {
                    m_logger.Error("DALClient - The client is NOT Subscribe Yet.");
                }
            }
            catch (EndpointNotFoundException e)
            {
                m_logger.Debug("DALClient - DAL Srevice not found, can not Unsubscribe currently. Message: " + e.Message);
            }
            catch (CommunicationObjectAbortedException e)
            {
                m_logger.Debug("DALClient - DAL Srevice has aborted, can not Unsubscribe currently. Message: " + e.Message);
            }
            catch (Exception e)
            {
                m_logger.Error("DALClient - Unsubscribe function thrown Exception: ", e);
            }
            return false;
        }

        public void ClientReportAlive(string strApplicationName)
        {
            try
            {
                // Any error other than the two connection ones is treated as a broken channel by
                // the catch below.
                Client.ClientReportAlive(strApplicationName);
            }
            catch (EndpointNotFoundException e)
            {
                m_logger.Debug("DALClient - DAL Srevice not found, can not report alive currently. Message: " + e.Message);
            }
            catch (CommunicationObjectAbortedException e)
            {
                m_logger.Debug("DALClient - DAL Srevice has aborted, can not report alive currently. Message: " + e.Message);
            }
            catch (Exception e)
            {
                m_logger.Error("DALClient - ClientReportAlive function thrown Exception: ", e);
                // Mono leaves a broken channel Opened instead of faulting it.
                InnerDuplexChannel_Faulted(m_Client?.InnerDuplexChannel, EventArgs.Empty);
            }
        }


        public List<Entity> GetData(EntityKey entityKey)
        {
            // Starts empty so a failure before the cache lookup still returns an empty list.
            List<Entity> dataList = new List<Entity>();
            try
            {
                // The per-type reader lock lets reads of a table run together but waits out a
                // SetData on the same type, so the cache and the service read see one state.
                SmartEntityTableReaderWriterLock.Manager.AcquireReaderLock(m_TimeoutsForDataBaseLock, entityKey.entityType);

                if (!CacheManager.Manager.GetData(entityKey, out dataList))
                {
                    int totalRowsInDB;
                    // Int32.MaxValue asks for every row; the total count from the service is not
                    // used here.
                    dataList = Client.GetData(out totalRowsInDB, entityKey, Int32.MaxValue).ToList();
                    // The full result is cached, so the next call for this key skips the service.
                    CacheManager.Manager.UpdateCacheData(entityKey, dataList);
                }
            }
            catch (EndpointNotFoundException e)
            {
                m_logger.Error("DALClient - DAL Srevice not found, can not Get Data currently. Could not connect to " + m_HostManager);
                m_logger.Debug("DALClient - EndpointNotFoundException: " + e.Message);
            }
            catch (CommunicationObjectAbortedException e)
            {
                m_logger.Error("DALClient - DAL Srevice has aborted, can not Get Data currently. Could not connect to " + m_HostManager);
                m_logger.Debug("DALClient - CommunicationObjectAbortedException: " + e.Message);
            }
            catch (Exception e)
            {
                m_logger.Error("DALClient - GetData function thrown Exception: ", e);
            }
            finally
            {
                // Released on every path, including when the service call throws.
                SmartEntityTableReaderWriterLock.Manager.ReleaseReaderLock(entityKey.entityType);
            }

            return dataList;
        }

        public List<Entity> GetData(EntityKey entityKey, int numberOfRrequiredEntry, out int totalEntry)
        {
            List<Entity> dataList = new List<Entity>();
            totalEntry = 0;
            try
            {
                SmartEntityTableReaderWriterLock.Manager.AcquireReaderLock(m_TimeoutsForDataBaseLock, entityKey.entityType);

                // The cache is looked up by entityKey alone, so a hit returns the cached rows
                // whatever count was asked for, and totalEntry stays 0. Only a service call sets
                // it. Rows cut short by the count are not cached.
                if (!CacheManager.Manager.GetData(entityKey, out dataList))
                {
                    dataList = Client.GetData(out totalEntry, entityKey, numberOfRrequiredEntry).ToList();
                    // Asking for 100 and getting 40 means the table held fewer than 100, so the 40
                    // are the whole set; getting exactly 100 may be a cut page.
                    if (dataList.Count < numberOfRrequiredEntry)
                        CacheManager.Manager.UpdateCacheData(entityKey, dataList);
                }
            }
            catch (EndpointNotFoundException e)
            {
                m_logger.Error("DALClient - DAL Srevice not found, can not Get Data currently. Could not connect to " + m_HostManager);
                m_logger.Debug("DALClient - EndpointNotFoundException: " + e.Message);
            }
            catch (CommunicationObjectAbortedException e)
            {
                m_logger.Error("DALClient - DAL Srevice has aborted, can not Get Data currently. Could not connect to " + m_HostManager);
                m_logger.Debug("DALClient - CommunicationObjectAbortedException: " + e.Message);
            }
            catch (Exception e)
            {
                m_logger.Error("DALClient - GetData function thrown Exception: ", e);
            }
            finally
            {
                SmartEntityTableReaderWriterLock.Manager.ReleaseReaderLock(entityKey.entityType);
            }

            return dataList;
        }

        public bool SetData(ModificationType modificationType, EntityTypes entityTypes, List<Entity> entityList)
        {
            // For a modification other than a write, a null list counts as success and returns
            // before any lock is taken.
            if (modificationType != ModificationType.ModificationType_Write && entityList == null)
            {
                return true;
            }

            try
            {
                // The writer lock keeps readers of this type out for the service call and the
                // change notice.
                SmartEntityTableReaderWriterLock.Manager.AcquireWriterLock(m_TimeoutsForDataBaseLock, entityTypes);

                var entityArray = entityList.ToArray();
                bool success = true;
                // A null result counts as success with no notice, an empty array as failure, and a
                // non-empty array triggers the notice.
                var changedTables = Client.SetData(modificationType, entityTypes, entityArray);

                if (changedTables != null)
                {
                    if (changedTables.Length != 0)
                    {
                        // Passes the changed tables with the same entity array, so the service
                        // gets both for its announcement.
                        Client.UpdateTablesChanged(changedTables, entityArray);
                    }
                    else
                    {
                        success = false;
                    }
                }
                // The finally below still runs before this value is returned.
                return success;
            }
            catch (EndpointNotFoundException e)
            {
                m_logger.Error("DALClient - DAL Srevice not found, can not Set Data currently. Could not connect to " + m_HostManager);
                m_logger.Debug("DALClient - EndpointNotFoundException: " + e.Message);
            }
            catch (CommunicationObjectAbortedException e)
            {
                m_logger.Error("DALClient - DAL Srevice has aborted, can not Set Data currently. Could not connect to " + m_HostManager);
                m_logger.Debug("DALClient - CommunicationObjectAbortedException: " + e.Message);
            }
            catch (Exception e)
            {
                m_logger.Error("DALClient - SetData function thrown Exception: ", e);
            }
            finally
            {
                // The cache for this type is cleared on every path, even after a failure, and
                // before the writer lock is freed, so the next reader fetches from the service
                // rather than reading old rows.
                CacheManager.Manager.OnDataBaseChanged(entityTypes);
                SmartEntityTableReaderWriterLock.Manager.ReleaseWriterLock(entityTypes);
            }
            return false;
        }

        /// <summary>
        /// The path goes to the service unchanged; connection errors give false instead of
        /// throwing.
        /// </summary>
        public bool BackupDatabase(string path)
        {
            try
            {
                return Client.BackupDatabase(path);
            }
            catch (EndpointNotFoundException e)
            {
                m_logger.Debug("DALClient - DAL Srevice not found, can not report alive currently. Message: " + e.Message);
            }
            catch (CommunicationObjectAbortedException e)
            {
                m_logger.Debug("DALClient - DAL Srevice has aborted, can not report alive currently. Message: " + e.Message);
            }
            catch (Exception e)
            {
                m_logger.Error("DALClient - BackupDatabase function thrown Exception: ", e);
            }
            return false;
        }


        #endregion

        #region Dispose resources

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the managed path does work; with disposing false nothing happens.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed resources
                Close();
            }
        }


        #endregion

        public void OnTableChanged(EntityTypes tableID)
        {
            // Mono runs callbacks on the thread that reads the replies, so a handler that waits on
            // a reply would stall it; the handlers run apart, as ConcurrencyMode.Multiple has them.
            ChangedTableEventHandler handler = OnTableChangedEvent;
            // Copying the delegate first means an unsubscribe between the check and the call
            // cannot leave a null. Since handlers run inside Task.Run, their exceptions stay in
            // the task and never reach the service.
            if (handler != null)
                System.Threading.Tasks.Task.Run(() => handler(tableID));
        }
    }
}
