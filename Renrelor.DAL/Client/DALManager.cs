/*
 * Connects a process to a DAL service, keeps that connection subscribed, and hands out typed views
 * of the service's tables. GetInstance creates the shared manager. Initialize must run before
 * Queries returns anything but null: it builds the DALClient and its DALQueries wrapper,
 * subscribes under the process name, starts a timer that resubscribes when the subscription
 * lapses, and starts a background heartbeat thread. Each table-change notification from the client
 * goes two ways: DALQueries drops its cached lists for that table, and the manager forwards the
 * table ID to CacheManager and to every OnDataBaseChanged handler on a worker task. Dispose
 * reverses Initialize.
 */
using Renrelor.DAL.Common;
using Renrelor.DAL.Common.Base;
using static Renrelor.DAL.Common.Enums;
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Renrelor.DAL.Client
{
    /// <summary>
    /// One instance owns one DALClient connection, one DALQueries wrapper over it, a resubscribe
    /// timer and a heartbeat thread. Initialize creates all of them and Dispose(bool) tears them
    /// down. The constructor itself only reads the process name and the heartbeat interval.
    /// </summary>
    public class DALManager : IDisposable
    {
        /// <summary>
        /// Set at the end of Dispose(bool) whether or not teardown succeeded, so a second Dispose
        /// call or the finalizer skips teardown.
        /// </summary>
        private bool disposed = false;

        private static readonly ILog logger = LogManager.GetLogger(typeof(DALManager));

        /// <summary>
        /// Set to true at the very start of Initialize, before any step that can throw. A setup
        /// that fails part-way is therefore never retried by a later Initialize call.
        /// </summary>
        private bool m_IsInitialize;
        /// <summary>
        /// Kept so OnTimedEvent can resubscribe with the same subscription type that Initialize
        /// first used.
        /// </summary>
        private bool m_IsClient;

        /// <summary>
        /// Written once by GetInstance under syncRoot. Later calls return the same object.
        /// </summary>
        private static DALManager m_Instance;
        /// <summary>
        /// Lock object for the inner null check in GetInstance only. Nothing else in the class
        /// locks on it.
        /// </summary>
        private static Object syncRoot = new Object();

        private DALClient m_DALClient;

        private DALQueries m_DALQueries;

        /// <summary>
        /// Created in StartTimer and set back to null in StopTimer. It is still null if Initialize
        /// was never called or threw before reaching StartTimer.
        /// </summary>
        System.Timers.Timer m_Timer;

        /// <summary>
        /// Milliseconds the heartbeat thread waits between reports; reportHeartBeat adds 1000 per
        /// one-second sleep and compares the total against this value. It stays 0 if the
        /// constructor threw before reading BaseCommunication.HeartbeatInterval.
        /// </summary>
        private int _heartBeatInterval = 0;
        /// <summary>
        /// ChangedDataBaseEventHandler delegate.
        /// </summary>
        public event ChangedDataBaseEventHandler OnDataBaseChanged;
        /// <summary>
        /// Held by the notification task for the whole fan-out to handlers. Two table changes that
        /// arrive close together are therefore delivered to subscribers one after the other, never
        /// interleaved.
        /// </summary>
        private Object m_LockOnDataBaseChanged = new Object();

        /// <summary>
        /// Loop condition of the heartbeat thread and of its one-second sleep loop. Dispose(bool)
        /// clears it, and the thread then exits within about one second.
        /// </summary>
        bool _isRunning = true;

        /// <summary>
        /// Identity under which this process calls Subscribe, ClientReportAlive and Unsubscribe on
        /// the service. It keeps its empty initial value if reading the process name throws.
        /// </summary>
        private string _serviceName = "";

        /// <summary>
        /// DALManager ctor
        /// </summary>
        public DALManager()
        {
            // A failure here is only logged, so the object is still constructed. _serviceName or
            // _heartBeatInterval may then keep their defaults.
            try
            {
                // The process name, not a configured value, identifies this client to the service.
                // Two processes with the same executable name therefore register under the same
                // name.
                _serviceName = Process.GetCurrentProcess().ProcessName;
                // Read once here, so a later change to BaseCommunication.HeartbeatInterval does
                // not affect an existing manager.
                _heartBeatInterval = BaseCommunication.HeartbeatInterval;
            }
            catch (Exception ex)
            {
                logger.Error("DALManager - Failed to create Instance, Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Static method that returns one instance of managet that is connected to DALService 
        /// </summary>
        /// <returns></returns>
        public static DALManager GetInstance()
        {
            // This first check runs without the lock, so the common case after creation pays no
            // locking cost.
            if (m_Instance == null)
            {
                lock (syncRoot)
                {
                    // The check is repeated inside the lock because another thread may have
                    // created the instance while this one waited at lock(syncRoot); without the
                    // second check two managers could be built.
                    if (m_Instance == null)
                    {
                        m_Instance = new DALManager();
                    }
                }
            }

            return m_Instance;
        }
        /// <summary>
        /// This method initialized the DALManager. This method should be called after GetInstance(). 
        /// Not Thread safe.
        /// </summary>
        /// <param name="hostManager">host name of the DALService</param>
        /// <param name="isClient">subscription type</param>
        /// <returns></returns>
        public bool Initialize(string hostManager, bool isClient)
        {
            // A second call with a different host or subscription type is ignored and still
            // returns true. The first call's settings stay in force.
            if (!m_IsInitialize)
            {
                try
                {
                    // Set before the client is built, so even if the constructor or Subscribe
                    // below throws, later calls skip setup entirely.
                    m_IsInitialize = true;
                    m_IsClient = isClient;
                    // The client is created before DALQueries because the DALQueries constructor
                    // registers its own table-change handler on it. It also reads the
                    // allowed-components table from the service straight away.
                    m_DALClient = new DALClient(hostManager);

                    m_DALQueries = new DALQueries(m_DALClient);

                    // A failed subscription is only logged here. The timer started below calls
                    // Subscribe again whenever IsClientSubscribe reports false, so a service that
                    // comes up later is picked up.
                    if (false == m_DALClient.Subscribe(_serviceName, isClient))
                    {
                        logger.Error("TableChangedManager - Failed to subscribe to table changed notification.");
                    }

                    // Registered after DALQueries registered its handler in its constructor. Both
                    // handlers see every table change, and both call
                    // CacheManager.Manager.OnDataBaseChanged for it.
                    m_DALClient.OnTableChangedEvent += new DALClient.ChangedTableEventHandler(m_DALClient_OnTableChangedEvent);

                    
                    // Started even when Subscribe failed, since retrying the subscription is the
                    // timer's job.
                    StartTimer();

                    // A background thread does not keep the process alive on exit. Its loop ends
                    // when Dispose clears _isRunning.
                    Thread t = new Thread(new ThreadStart(reportHeartBeat));
                    t.IsBackground = true;
                    t.Start();
                }
                catch (Exception ex)
                {
                    logger.Error("DALManager - Failed to initialize, Exception: " + ex.Message);
                }
            }

            // Returns true on every path, including after an exception in the block above and on
            // repeated calls.
            return true;
        }

        /// <summary>
        /// Returns as soon as the work is queued, so whoever raised the event does not wait for
        /// cache invalidation or for subscribers.
        /// </summary>
        void m_DALClient_OnTableChangedEvent(EntityTypes tableID)
        {
            // The body runs on a task-pool thread. Exceptions are caught inside it, so none escape
            // unobserved from the task.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The lock is held while Parallel.ForEach waits for every handler. A task
                    // queued for the next change blocks here until all handlers for this change
                    // have returned.
                    lock (m_LockOnDataBaseChanged)
                    {
                        // The cache entry for the table is invalidated before any subscriber runs,
                        // so a handler that reloads data reads fresh rows rather than the stale
                        // cache.
                        CacheManager.Manager.OnDataBaseChanged(tableID);
                        // Handlers from the invocation list are called concurrently. A handler
                        // must not assume it runs alone or in subscription order.
                        if (OnDataBaseChanged != null)
                        {
                            // Trigger Re-load cache data on Service Layer Manager
                            Parallel.ForEach(OnDataBaseChanged.GetInvocationList(), handler =>
                            {
                                // Each handler has its own try, so one throwing subscriber is
                                // logged and the others still receive the table ID.
                                try
                                {
                                    ((ChangedDataBaseEventHandler)handler)(tableID);
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("Failed to OnDataBaseChanged", ex);
                                }
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures in CacheManager or in reading the invocation list. These
                    // are logged, and no handler is retried.
                    logger.Error("Failed to OnDataBaseChanged", ex);
                }

            });

            
        }

        /// <summary>
        /// Checks credentials against a fresh, short-lived DALClient to hostManager rather than the
        /// manager's own connection, so it works before Initialize. The client is closed in the
        /// finally block. Returns the matching user, or null with errorDescription set.
        /// </summary>
        public SecurityUserEntity IsValidUserNameAndPassword(string hostManager, string userName, string password, out string errorDescription)
        {
            DALClient dalclient = null;
            // Default message, left in place when the license allows a login but no user matches
            // or the password could not be encrypted.
            errorDescription = "Failed to login to DAL Service. Check the user name or password.";

            try
            {
                // Any exception from here on, including the connection itself, lands in the bare
                // catch and is reported as an unreachable server.
                dalclient = new DALClient(hostManager);
                String incriptedPass = "";

                //check Number Of Concurrent Clients Limit
                LicenseEntity licenseentity =(LicenseEntity) dalclient.GetData(new EntityKey(EntityTypes.License))[0];
                // The first License row is taken by index; an empty result throws out-of-range,
                // which the catch below turns into the unreachable-server message.
                if (licenseentity != null)
                {
                    // Strictly less than: with a limit of 5, logins are accepted while 4 or fewer
                    // clients are connected and refused once 5 are.
                    if (licenseentity.CurrentConnectedClients < licenseentity.NumberOfConcurrentClients)
                    {
                        // The password is transformed with Encryptor.EncryptText and compared as a
                        // string with the stored Password value. If EncryptText returns false, the
                        // method falls through to null with the default message.
                        if (Encryptor.EncryptText(password, ref incriptedPass))
                        {
                            // Reads the whole SecurityUser table and scans it in order. The first
                            // row with an exact, case-sensitive match on both user name and
                            // encrypted password is returned.
                            foreach (Entity securityuserentity in dalclient.GetData(new EntityKey(EntityTypes.SecurityUser)))
                            {
                                SecurityUserEntity user = (SecurityUserEntity)securityuserentity;
                                if (userName == user.UserName
                                    && incriptedPass == user.Password)
                                {
                                    return user;
                                }
                            }

                        }
                    }
                    else
                    {
                        errorDescription = "Failed to login to DAL Service. Number Of Concurrent Clients Limit!";
                    }
                }

                // Reached when no user matched, when encryption failed, or when the License row is
                // null. errorDescription tells the last two apart only in the concurrent-client
                // case.
                return null;
            }
            catch
            {
                // Every exception, whatever its cause, is reported as an unreachable server.
                errorDescription = "The specified server is not reachable";
                return null;
            }
            finally
            {
                // Runs on every path, including the early return of a matched user, so the
                // temporary client is always closed. Errors from Close are swallowed so they
                // cannot replace the method's result.
                try
                {
                    if (dalclient != null)
                    {
                        dalclient.Close();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The queries wrapper of the connected DALClient
        /// </summary>
        public DALQueries Queries
        {
            // Null until Initialize has built the wrapper, and null again after Dispose.
            get
            {
                return m_DALQueries;
            }
        }

        /// <summary>
        /// DALQueries class is an internal class for DALManager that act as wrapper for the DALClient
        /// to allow any component of the System. 
        /// </summary>
        #region DALQueries Class

        public class DALQueries : IDisposable
        {
            /// <summary>
            /// DALQueries turns the untyped List&lt;Entity&gt; results of the DALClient into typed
            /// lists and single settings. It never lets a read failure throw, except in the few
            /// methods without a try: GetReferenceProfileEvent, the component-profile builders and
            /// GetIPDriver(ip, mac).
            /// </summary>
            private bool disposed = false;
            private static readonly ILog logger = LogManager.GetLogger(typeof(DALQueries));

            #region Members
            /// <summary>
            /// Set by the constructor and cleared by Dispose(true). Every query goes through it, so
            /// calls after Dispose fail.
            /// </summary>
            private DALClient m_DALClient;
            /// <summary>
            /// Lazily filled cache of the Protocol table, guarded by m_LockProtocol. Set back to
            /// null by a Protocol table change or by assigning null to Protocols.
            /// </summary>
            private List<ProtocolEntity> m_Protocols;
            /// <summary>
            /// Lazily filled cache of the SwitchMAC table, guarded by m_LockSwitchMAC and reset on
            /// a SwitchMAC change.
            /// </summary>
            private List<SwitchMACEntity> m_SwitchMACs;
            /// <summary>
            /// Lazily filled cache of the NetworkTraffic table, guarded by m_LockNetworkTraffic.
            /// GetComponentProfile does not use it and reads the table directly.
            /// </summary>
            private List<NetworkTrafficEntity> m_NetworkTraffics;
            /// <summary>
            /// Lazily filled cache of the LastNetworkTraffic table. It is guarded by
            /// m_LockLastNetworkTraffic, which also guards m_DictionaryProtocols.
            /// </summary>
            List<NetworkTrafficEntity> m_LastNetworkTraffics;
            private Object m_LockProtocol = new Object();
            private Object m_LockSwitchMAC = new Object();
            private Object m_LockNetworkTraffic = new Object();
            /// <summary>
            /// Shared by LastNetworkTraffics and DictionaryProtocols. A slow load of one blocks
            /// reads of the other.
            /// </summary>
            private Object m_LockLastNetworkTraffic = new Object();


            /// <summary>
            /// Protocol rows keyed by upper-cased protocol name. Built on first read of
            /// DictionaryProtocols and dropped on a Protocol change.
            /// </summary>
            private Dictionary<String, ProtocolEntity> m_DictionaryProtocols;
            /// <summary>
            /// Per "ip-mac" key, the IPDriver found through the MAC lookup path of GetIPDriver(ip,
            /// mac). Null values are stored too, so a miss is remembered and not looked up again
            /// until a VendorType, VendorSDK or KnownMAC change clears the dictionary.
            /// </summary>
            ConcurrentDictionary<String, IPDriver> m_KnownMACIPDriver = new ConcurrentDictionary<string, IPDriver>();
            /// <summary>
            /// Per MAC string, the result of GetComponentIdWithVendor, including remembered misses
            /// as null. It is cleared on the same table changes as m_KnownMACIPDriver.
            /// </summary>
            ConcurrentDictionary<String, ComponentIdWithVendor> m_KnownMACComponentIdWithVendor = new ConcurrentDictionary<string, ComponentIdWithVendor>();
            /// <summary>
            /// Unlike the other cached lists, it has no lock; KnownMACs and OnTableChangedEvent
            /// read and write it directly.
            /// </summary>
            List<KnownMACEntity> m_KnownMACs;
            /// <summary>
            /// Allowed components keyed "IPAddress-MAC". It stays null when the table is empty or
            /// could not be read, which sends GetIPDriver(ip, mac) down its MAC-prefix path.
            /// </summary>
            Dictionary<string, AllowedComponentEntity> m_AllowedComponentsDictionary;
            /// <summary>
            /// Filled on first read of CameraVendorInformations. No case in OnTableChangedEvent
            /// resets it, so it keeps its first load for the life of the object.
            /// </summary>
            List<CameraVendorInformationEntity> m_CameraVendorInformationEntitys;
            #endregion

            #region Ctor
            /// <summary>
            /// Takes an already constructed client; only DALManager.Initialize creates one. The
            /// constructor subscribes to table changes before building the allowed-components
            /// dictionary, so a change arriving during the build is still seen.
            /// </summary>
            internal DALQueries(DALClient client)
            {
                m_DALClient = client;

                m_DALClient.OnTableChangedEvent += new DALClient.ChangedTableEventHandler(OnTableChangedEvent);

                // Reads the AllowedComponent table from the service at construction. A failure
                // leaves the dictionary null, and the next AllowedComponentsDictionary read builds
                // it again.
                InitializeAllowedComponentsDictionary();
            }
            #endregion

            #region Event Handlers

            /// <summary>
            /// Invalidation is lazy: each case only clears the field, and the next read of the
            /// matching property fetches the table again. Tables without a case here are either
            /// never cached or, like CameraVendorInformation, never reset.
            /// </summary>
            void OnTableChangedEvent(EntityTypes tableID)
            {
                // The cached rows go first, so the lists cleared below are not rebuilt from them.
                CacheManager.Manager.OnDataBaseChanged(tableID);
                switch (tableID)
                {
                    // A change to any of these three tables can alter a prefix match or the SDK
                    // set behind a vendor. Both result dictionaries are cleared along with the
                    // KnownMAC list so no stale IPDriver or vendor survives.
                    case EntityTypes.VendorType:
                    case EntityTypes.VendorSDK:
                    case EntityTypes.KnownMAC:
                        m_KnownMACs = null;
                        m_KnownMACComponentIdWithVendor.Clear();
                        m_KnownMACIPDriver.Clear();
                        break;
                    case EntityTypes.NetworkTraffic:
                        // Taken so a reader in the middle of loading NetworkTraffics does not have
                        // its list replaced partway through.
                        lock (m_LockNetworkTraffic)
                        {
                            m_NetworkTraffics = null;
                        }
                        break;
                    // Both protocol views are dropped, each under the lock its reader uses, so
                    // Protocols and DictionaryProtocols stay consistent.
                    case EntityTypes.Protocol:
                        lock (m_LockProtocol)
                        {
                            m_Protocols = null;
                        }

                        lock (m_LockLastNetworkTraffic)
                        {
                            m_DictionaryProtocols = null;
                        }
                        break;
                    case EntityTypes.SwitchMAC:
                        lock (m_LockSwitchMAC)
                        {
                            m_SwitchMACs = null;
                        }
                        break;
                    case EntityTypes.LastNetworkTraffic:
                        lock (m_LockLastNetworkTraffic)
                        {
                            m_LastNetworkTraffics = null;
                        }
                        break;
                    // The next AllowedComponentsDictionary read rebuilds it. There is no lock, so
                    // a concurrent reader may still hold the old dictionary it fetched.
                    case EntityTypes.AllowedComponent:
                        m_AllowedComponentsDictionary = null;
                        break;
                    default:
                        break;
                }
            }

            #endregion

            #region Publics
            /// <summary>
            /// This method dose fetch of DALService and return list of all entitys in the table identified by the Entity key passed in the parameter.
            /// </summary>
            /// <param name="entityKey">Type and ID of the entity that it will return.</param>
            /// <returns></returns>
            public List<Entity> GetData(EntityKey entityKey)
            {
                // An empty list comes back both for a table with no rows and for a failed call;
                // only the log tells them apart.
                List<Entity> dataList = new List<Entity>();

                try
                {
                    return m_DALClient.GetData(entityKey);
                }
                catch (Exception e)
                {
                    logger.Error("DALClient - GetData function thrown Exception: ", e);
                }

                return dataList;

            }
            /// <summary>
            /// This method inserts updates or deletes entities from the table passed as parameter.
            /// </summary>
            /// <param name="modificationType">Type of modification</param>
            /// <param name="entityTypes">Table ID</param>
            /// <param name="entityList">List of entities to update, inset or delete.</param>
            /// <returns></returns>
            public bool SetData(ModificationType modificationType, EntityTypes entityTypes, List<Entity> entityList)
            {
                // Returns the client's own result, or false when the call throws. Table-change
                // notifications triggered by the write arrive through OnTableChangedEvent, not
                // here.
                try
                {
                    return m_DALClient.SetData(modificationType, entityTypes, entityList);
                }
                catch (Exception e)
                {
                    logger.Error("DALClient - SetData function thrown Exception: ", e);
                }

                return false;
            }
            /// <summary>
            /// This method backup the database in a specified path.
            /// </summary>
            /// <param name="path">Path to backup the database</param>
            /// <returns></returns>
            public bool BackupDatabase(string path)
            {
                // The path is passed to the service unchanged and is not checked here.
                try
                {
                    return m_DALClient.BackupDatabase(path);
                }
                catch (Exception e)
                {
                    logger.Error("DALClient - BackupDatabase function thrown Exception: ", e);
                    return false;
                }
            }

            /// <summary>
            /// Sends a StartSequenceOfOperationsOnTheDB marker through SetData with
            /// EntityTypes.Invalid and no entities. Pair it with EndSequenceOfOperationsOnTheDB
            /// around a group of writes.
            /// </summary>
            public bool StartSequenceOfOperationsOnTheDB()
            {
                try
                {
                    return m_DALClient.SetData(ModificationType.StartSequenceOfOperationsOnTheDB, EntityTypes.Invalid, new List<Entity>());
                }
                catch (Exception e)
                {
                    logger.Error("DALClient - StartSequenceOfOperationsOnTheDB function thrown Exception: ", e);
                    return false;
                }
            }
            /// <summary>
            /// The closing marker for StartSequenceOfOperationsOnTheDB, sent the same way with an
            /// empty entity list.
            /// </summary>
            public bool EndSequenceOfOperationsOnTheDB()
            {
                try
                {
                    return m_DALClient.SetData(ModificationType.EndSequenceOfOperationsOnTheDB, EntityTypes.Invalid, new List<Entity>());
                }
                catch (Exception e)
                {
                    logger.Error("DALClient - EndSequenceOfOperationsOnTheDB function thrown Exception: ", e);
                    return false;
                }
            }

            /// <summary>
            /// Reads every table type that CacheManager reports as cacheable and discards the
            /// results; only the side effect of fetching counts. The first exception stops the
            /// loop, so types after the failing one are not fetched and false is returned.
            /// </summary>
            public bool InitializeAllCacheTable()
            {
                try
                {
                    foreach (EntityTypes entityType in Enum.GetValues(typeof(EntityTypes)))
                    {
                        if (CacheManager.Manager.IsCacheable(entityType))
                        {
                            m_DALClient.GetData(new EntityKey(entityType));
                        }
                    }
                    return true;
                }
                catch (Exception exc)
                {
                    logger.Error(exc);
                    return false;
                }
            }

            /// <summary>
            /// Builds into a local and assigns it to the field only at the end, so readers never
            /// see a half-filled dictionary. An empty table leaves the field null.
            /// </summary>
            private void InitializeAllowedComponentsDictionary()
            {
                Dictionary<string, AllowedComponentEntity> allowedComponentsDictionary = null;
                try
                {
                    List<AllowedComponentEntity> allowedComponentEntitys = AllowedComponents;
                    if (allowedComponentEntitys != null && allowedComponentEntitys.Count > 0)
                    {
                        allowedComponentsDictionary = new Dictionary<string, AllowedComponentEntity>();
                        foreach (AllowedComponentEntity entity in allowedComponentEntitys)
                        {
                            // Key format is "IPAddress-MAC", matching the key built in
                            // GetIPDriver(ip, mac) and GetIPComponent. Because the indexer is
                            // used, a later row with the same IP and MAC replaces an earlier one.
                            string key = string.Format("{0}-{1}", entity.IPAddress, entity.MAC);
                            allowedComponentsDictionary[key] = entity;
                        }
                    }
                    // Any exception, including one thrown while filling the local dictionary, is
                    // swallowed, and the field keeps its previous value.
                    m_AllowedComponentsDictionary = allowedComponentsDictionary;
                }
                catch
                {
                }
            }
            /// <summary>
            /// Check if the DALService is running
            /// </summary>
            /// <returns></returns>
            public Boolean IsDALServiceRunning()
            {
                // Reports the client's subscription state, the same flag OnTimedEvent checks
                // before resubscribing.
                return m_DALClient.IsClientSubscribe;
            }

            /// <summary>
            /// A Dictionary of all protocols received from the DALService
            /// </summary>
            public Dictionary<String, ProtocolEntity> DictionaryProtocols
            {
                get
                {
                    // Uses the LastNetworkTraffic lock rather than the Protocol lock; the Protocol
                    // case of OnTableChangedEvent and the Protocols setter take the same lock when
                    // they clear this field.
                    lock (m_LockLastNetworkTraffic)
                    {
                        if (m_DictionaryProtocols == null)
                        {
                            // The empty dictionary is stored before fetching, so a failed fetch
                            // leaves an empty or partial dictionary cached until the next Protocol
                            // change or setter call.
                            m_DictionaryProtocols = new Dictionary<string, ProtocolEntity>();
                            try
                            {
                                foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.Protocol)))
                                {
                                    ProtocolEntity protocolEntity = (ProtocolEntity)entity;
                                    // Names are upper-cased for the key and the first row wins:
                                    // rows named "modbus" and "MODBUS" leave only the first under
                                    // "MODBUS".
                                    if (!m_DictionaryProtocols.ContainsKey(protocolEntity.Protocol.ToUpper()))
                                    {
                                        m_DictionaryProtocols.Add(protocolEntity.Protocol.ToUpper(), protocolEntity);
                                    }
                                }
                            }
                            catch { }
                        }

                        return m_DictionaryProtocols;
                    }
                }
                set
                {
                    lock (m_LockLastNetworkTraffic)
                    {
                        // Replaces the cached dictionary as is; assigning null makes the next read
                        // rebuild it from the service.
                        m_DictionaryProtocols = value;
                    }
                }
            }

            /// <summary>
            /// A list of all protocols received from the DALService
            /// </summary>
            public List<ProtocolEntity> Protocols
            {
                get
                {
                    lock (m_LockProtocol)
                    {
                        if (m_Protocols == null)
                        {
                            // As with the other cached lists, the empty list is stored before the
                            // fetch. A read failure is swallowed and the empty or partial list
                            // stays cached until invalidated.
                            m_Protocols = new List<ProtocolEntity>();
                            try
                            {
                                foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.Protocol)))
                                {
                                    m_Protocols.Add((ProtocolEntity)entity);
                                }
                            }
                            catch { }
                        }

                        return m_Protocols;
                    }
                }
                set
                {
                    lock (m_LockProtocol)
                    {
                        m_Protocols = value;
                    }

                    // Only a null assignment drops the dictionary as well; assigning a new list
                    // leaves DictionaryProtocols built from the earlier rows.
                    if (value == null)
                    {
                        lock (m_LockLastNetworkTraffic)
                        {
                            m_DictionaryProtocols = null;
                        }
                    }
                }
            }

            /// <summary>
            /// A list of all existing user defined the DALService
            /// </summary>
            public List<UserDefinedRuleEntity> UserDefinedRules
            {
                get
                {
                    // Not cached: every read is a fresh round trip to the service. A failure
                    // mid-way returns the rows gathered so far.
                    List<UserDefinedRuleEntity> result = new List<UserDefinedRuleEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.UserDefinedRule)))
                        {
                            result.Add((UserDefinedRuleEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// List of all NetworkTraffic detected by the SCADAIPS
            /// </summary>
            public List<NetworkTrafficEntity> NetworkTraffics
            {
                get
                {
                    lock (m_LockNetworkTraffic)
                    {
                        // Cached under its own lock and cleared on a NetworkTraffic change; a
                        // failed load stays cached as an empty or partial list.
                        if (m_NetworkTraffics == null)
                        {
                            m_NetworkTraffics = new List<NetworkTrafficEntity>();
                            try
                            {
                                foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.NetworkTraffic)))
                                {
                                    m_NetworkTraffics.Add((NetworkTrafficEntity)entity);
                                }
                            }
                            catch { }
                        }

                        return m_NetworkTraffics;
                    }
                }

            }

            /// <summary>
            /// List of the last NetworkTraffic detected by the SCADAIPS
            /// </summary>
            public List<NetworkTrafficEntity> LastNetworkTraffics
            {
                get
                {
                    lock (m_LockLastNetworkTraffic)
                    {
                        // Same lazy pattern as NetworkTraffics, but for the LastNetworkTraffic
                        // table and under the lock shared with DictionaryProtocols.
                        if (m_LastNetworkTraffics == null)
                        {
                            m_LastNetworkTraffics = new List<NetworkTrafficEntity>();
                            try
                            {
                                foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.LastNetworkTraffic)))
                                {
                                    m_LastNetworkTraffics.Add((NetworkTrafficEntity)entity);
                                }
                            }
                            catch { }
                        }

                        return m_LastNetworkTraffics;
                    }
                }
            }

            /// <summary>
            /// Get the Reference profile notification
            /// </summary>
            /// <param name="referenceProfileEvent"></param>
            /// <returns></returns>
            public ReferenceProfileEventsEntity GetReferenceProfileEvent(ReferenceProfileEvents referenceProfileEvent)
            {
                // There is no try here, so a failed read or a row that is not a
                // ReferenceProfileEventsEntity throws to the caller. Returns the first row whose
                // ID equals the requested value, or null.
                foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.ReferenceProfileEvents)))
                {
                    ReferenceProfileEventsEntity referenceProfileEventE = (ReferenceProfileEventsEntity)entity;
                    if (referenceProfileEventE.ID == referenceProfileEvent)
                        return referenceProfileEventE;
                }

                return null;

            }

            /// <summary>
            /// This Incomplete profile that is used for the learning
            /// </summary>
            public IncompleteProfileEntity IncompleteProfile
            {
                get
                {
                    try
                    {
                        // Returns the first row, or null when the table is empty or the read
                        // fails; the cast of a null result is allowed.
                        return (IncompleteProfileEntity)m_DALClient.GetData(new EntityKey(EntityTypes.IncompleteProfile)).FirstOrDefault();
                    }
                    catch
                    {
                        return null;
                    }
                }
            }

            /// <summary>
            /// This DashboardException
            /// </summary>
            public DashboardExceptionEntity DashboardException
            {
                get
                {
                    try
                    {
                        // The loop returns on its first row, so only the first DashboardException
                        // row is used.
                        foreach (var entity in m_DALClient.GetData(new EntityKey(EntityTypes.DashboardException)))
                        {
                            return (DashboardExceptionEntity)entity;
                        }
                    }
                    catch { }
                    // Never null: an empty table or a failure yields a new default instance.
                    return new DashboardExceptionEntity();
                }
            }

            /// <summary>
            /// This Event
            /// </summary>
            public EventEntity GetEvent(int id)
            {
                try
                {
                    // Asks the service for the Event with this ID and returns the first row, or
                    // null when none comes back or the call fails.
                    foreach (var entity in m_DALClient.GetData(new EntityKey(EntityTypes.Event, id)))
                    {
                        return (EventEntity)entity;
                    }
                }
                catch { }
                return null;
            }

            /// <summary>
            /// This Event
            /// </summary>
            public EventEntity GetEvent(EntityKey entityKey)
            {
                try
                {
                    // Same as GetEvent(int) but with a key the caller builds, so any filter the
                    // key carries is passed through.
                    foreach (var entity in m_DALClient.GetData(entityKey))
                    {
                        return (EventEntity)entity;
                    }
                }
                catch { }
                return null;
            }

            /// <summary>
            /// This Event
            /// </summary>
            public List<EventEntity> GetEvents(EntityKey entityKey)
            {
                int detailsCount;
                // Int32.MaxValue as the requested count means no limit; the total count is
                // dropped.
                return GetEvents(entityKey, Int32.MaxValue, out detailsCount);
            }

            /// <summary>
            /// This Event
            /// </summary>
            public List<EventEntity> GetEvents(EntityKey entityKey, int numberOfRrequiredEntry, out int totalEntry)
            {
                List<EventEntity> eventEntities = new List<EventEntity>();

                try
                {
                    // The service fills totalEntry, which can be larger than the number of rows
                    // returned when numberOfRrequiredEntry caps the result.
                    foreach (var entity in m_DALClient.GetData(entityKey, numberOfRrequiredEntry, out totalEntry))
                    {
                        eventEntities.Add((EventEntity)entity);
                    }

                    return eventEntities;
                }
                catch
                {
                    // On failure the count is reset to 0, while the list keeps any rows already
                    // cast. A caller can thus see rows with a total of 0.
                    totalEntry = 0;
                    return eventEntities;
                }
            }

            /// <summary>
            /// This ExceptionEvent
            /// </summary>
            public List<ExceptionEntity> GetExceptions(TimeRangeKey timeRange, int numberOfRrequiredEntry, out int totalEntry)
            {
                List<ExceptionEntity> exceptionEntitys = new List<ExceptionEntity>();

                try
                {
                    // Uses the time-range overload of GetData; the rows are expected to be
                    // ExceptionEntity, and a different type throws into the catch below.
                    foreach (var entity in m_DALClient.GetData(timeRange, numberOfRrequiredEntry, out totalEntry))
                    {
                        exceptionEntitys.Add((ExceptionEntity)entity);
                    }

                    return exceptionEntitys;
                }
                catch
                {
                    totalEntry = 0;
                    return exceptionEntitys;
                }
            }

            /// <summary>
            /// This ExceptionEvent
            /// </summary>
            public List<ExceptionEntity> GetExceptionList(DateTime rangeStart, DateTime rangeEnd)
            {
                List<ExceptionEntity> exceptionEntitys = new List<ExceptionEntity>();

                try
                {
                    // Builds a TimeRangeKey for the Exception table from the two dates, with no
                    // count limit and no total.
                    TimeRangeKey entityKey = new TimeRangeKey(EntityTypes.Exception, rangeStart, rangeEnd);

                    foreach (var entity in m_DALClient.GetData(entityKey))
                    {
                        exceptionEntitys.Add((ExceptionEntity)entity);
                    }

                    return exceptionEntitys;
                }
                catch
                {
                    return exceptionEntitys;
                }
            }

            /// <summary>
            /// This Profile Traffic Counter
            /// </summary>
            public List<ProfileTrafficCounterEntity> ProfileTrafficCounter
            {
                get
                {
                    List<ProfileTrafficCounterEntity> result = new List<ProfileTrafficCounterEntity>();
                    try
                    {
                        // The cast happens in the foreach variable type; a row of another type
                        // throws and the rows gathered before it are returned.
                        foreach (ProfileTrafficCounterEntity entity in m_DALClient.GetData(new EntityKey(EntityTypes.ProfileTrafficCounter)))
                        {
                            result.Add(entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This Profile Traffic Counter
            /// </summary>
            public List<ProfileTrafficCounterEntity> TempProfileTrafficCounter
            {
                get
                {
                    List<ProfileTrafficCounterEntity> result = new List<ProfileTrafficCounterEntity>();
                    try
                    {
                        foreach (ProfileTrafficCounterEntity entity in m_DALClient.GetData(new EntityKey(EntityTypes.TempProfileTrafficCounter)))
                        {
                            result.Add(entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This AllowedComponents
            /// </summary>
            public List<AllowedComponentEntity> AllowedComponents
            {
                get
                {
                    // Not cached; AllowedComponentsDictionary holds the keyed, cached form of the
                    // same table.
                    List<AllowedComponentEntity> result = new List<AllowedComponentEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.AllowedComponent)))
                        {
                            result.Add((AllowedComponentEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }
            public Dictionary<string, AllowedComponentEntity> AllowedComponentsDictionary
            {
                get
                {
                    // Built again on the first read after the table changed.
                    if (m_AllowedComponentsDictionary == null)
                        InitializeAllowedComponentsDictionary();
                    // Can still be null after the rebuild when the table is empty or unreadable;
                    // callers must check before use.
                    return m_AllowedComponentsDictionary;
                }
            }
            /// <summary>
            /// This ComponentTypes
            /// </summary>
            public List<ComponentTypeEntity> ComponentTypes
            {
                get
                {
                    List<ComponentTypeEntity> result = new List<ComponentTypeEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.ComponentType)))
                        {
                            result.Add((ComponentTypeEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This CameraVendorInformations
            /// </summary>
            public List<CameraVendorInformationEntity> CameraVendorInformations
            {
                get
                {
                    try
                    {
                        // The null check and the fill are not locked. Two first readers at the
                        // same time can each start a fill of the shared list.
                        if (m_CameraVendorInformationEntitys == null)
                        {
                            m_CameraVendorInformationEntitys = new List<CameraVendorInformationEntity>();
                            foreach (CameraVendorInformationEntity entity in m_DALClient.GetData(new EntityKey(EntityTypes.CameraVendorInformation)))
                            {
                                m_CameraVendorInformationEntitys.Add(entity);
                            }
                        }
                        return m_CameraVendorInformationEntitys;
                    }
                    catch
                    {
                        // Returns whatever was cached, an empty or partly filled list if the first
                        // load failed, and keeps that list for later reads.
                        return m_CameraVendorInformationEntitys;
                    }
                }
            }

            /// <summary>
            /// This VendorTypes
            /// </summary>
            public List<VendorTypeEntity> VendorTypes
            {
                get
                {
                    List<VendorTypeEntity> result = new List<VendorTypeEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.VendorType)))
                        {
                            result.Add((VendorTypeEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This VendorSDKs
            /// </summary>
            public List<VendorSDKEntity> VendorSDKs
            {
                get
                {
                    List<VendorSDKEntity> result = new List<VendorSDKEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.VendorSDK)))
                        {
                            result.Add((VendorSDKEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This TopDatas
            /// </summary>
            public List<TopDataEntity> TopDatas
            {
                get
                {
                    List<TopDataEntity> result = new List<TopDataEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.TopData)))
                        {
                            result.Add((TopDataEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This SecurityGroups
            /// </summary>
            public List<SecurityGroupEntity> SecurityGroups
            {
                get
                {
                    List<SecurityGroupEntity> result = new List<SecurityGroupEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.SecurityGroup)))
                        {
                            result.Add((SecurityGroupEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This SecurityUsers
            /// </summary>
            public List<SecurityUserEntity> SecurityUsers
            {
                get
                {
                    List<SecurityUserEntity> result = new List<SecurityUserEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.SecurityUser)))
                        {
                            result.Add((SecurityUserEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This SystemProbes
            /// </summary>
            public List<SystemProbeEntity> SystemProbes
            {
                get
                {
                    List<SystemProbeEntity> result = new List<SystemProbeEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.SystemProbe)))
                        {
                            result.Add((SystemProbeEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This SerialCommunications
            /// </summary>
            public List<SerialCommunicationEntity> SerialCommunications
            {
                get
                {
                    List<SerialCommunicationEntity> result = new List<SerialCommunicationEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.SerialCommunication)))
                        {
                            result.Add((SerialCommunicationEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This TCPCommunications
            /// </summary>
            public List<TCPCommunicationEntity> TCPCommunications
            {
                get
                {
                    List<TCPCommunicationEntity> result = new List<TCPCommunicationEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.TCPCommunication)))
                        {
                            result.Add((TCPCommunicationEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This NGSConfigurations
            /// </summary>
            public List<NGSConfigurationEntity> NGSConfigurations
            {
                get
                {
                    List<NGSConfigurationEntity> result = new List<NGSConfigurationEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.NGSConfiguration)))
                        {
                            result.Add((NGSConfigurationEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This SwitchConfigurations
            /// </summary>
            public List<SwitchConfigurationEntity> SwitchConfigurations
            {
                get
                {
                    List<SwitchConfigurationEntity> result = new List<SwitchConfigurationEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.SwitchConfiguration)))
                        {
                            result.Add((SwitchConfigurationEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This SwitchMACEntitys
            /// </summary>
            public List<SwitchMACEntity> SwitchMACs
            {
                get
                {
                    // Cached under its own lock and reset on a SwitchMAC change; a failed load
                    // leaves an empty list cached.
                    lock (m_LockSwitchMAC)
                    {
                        if (m_SwitchMACs == null)
                        {
                            m_SwitchMACs = new List<SwitchMACEntity>();
                            try
                            {
                                foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.SwitchMAC)))
                                {
                                    m_SwitchMACs.Add((SwitchMACEntity)entity);
                                }
                            }
                            catch
                            {
                            }
                        }
                        return m_SwitchMACs;
                    }
                }
            }

            /// <summary>
            /// This SwitchEventEntitys
            /// </summary>
            public List<SwitchEventEntity> SwitchEvents
            {
                get
                {
                    List<SwitchEventEntity> result = new List<SwitchEventEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.SwitchEvent)))
                        {
                            result.Add((SwitchEventEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This SwitchEventEntity
            /// </summary>
            public List<SwitchEventEntity> GetSwitchEvents(EntityKey entityKey, int numberOfRrequiredEntry, out int totalEntry)
            {
                List<SwitchEventEntity> switchEventEntitys = new List<SwitchEventEntity>();

                try
                {
                    // Same paging contract as GetEvents: the service fills totalEntry, and on
                    // failure it is reset to 0 while any rows already cast are kept.
                    foreach (var entity in m_DALClient.GetData(entityKey, numberOfRrequiredEntry, out totalEntry))
                    {
                        switchEventEntitys.Add((SwitchEventEntity)entity);
                    }

                    return switchEventEntitys;
                }
                catch (Exception)
                {
                    totalEntry = 0;
                    return switchEventEntitys;
                }
            }

            /// <summary>
            /// This SystemThroughputs
            /// </summary>
            public List<SystemThroughputEntity> SystemThroughputs
            {
                get
                {
                    List<SystemThroughputEntity> result = new List<SystemThroughputEntity>();
                    try
                    {
                        // Unlike its neighbours, the return sits after the catch, with the same
                        // result: the rows read before any failure.
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.SystemThroughput)))
                        {
                            result.Add((SystemThroughputEntity)entity);
                        }
                    }
                    catch { }
                    return result;
                }
            }
            /// <summary>
            /// This Notifications
            /// </summary>
            public List<NotificationEntity> Notifications
            {
                get
                {
                    List<NotificationEntity> result = new List<NotificationEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.Notification)))
                        {
                            result.Add((NotificationEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This NetworkRanges
            /// </summary>
            public List<NetworkRangeEntity> NetworkRanges
            {
                get
                {
                    List<NetworkRangeEntity> result = new List<NetworkRangeEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.NetworkRange)))
                        {
                            result.Add((NetworkRangeEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This Protectors
            /// </summary>
            public List<ProtectorEntity> Protectors
            {
                get
                {
                    List<ProtectorEntity> result = new List<ProtectorEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.Protector)))
                        {
                            result.Add((ProtectorEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This USBConfigurations
            /// </summary>
            public List<USBConfigurationEntity> USBConfigurations
            {
                get
                {
                    List<USBConfigurationEntity> result = new List<USBConfigurationEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.USBConfiguration)))
                        {
                            result.Add((USBConfigurationEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This KnownMACEntitys
            /// </summary>
            public List<KnownMACEntity> KnownMACs
            {
                get
                {
                    // No lock, unlike the other cached lists. The KnownMAC change handler sets
                    // this field to null directly.
                    if (m_KnownMACs == null)
                    {
                        m_KnownMACs = new List<KnownMACEntity>();
                        try
                        {
                            foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.KnownMAC)))
                            {
                                m_KnownMACs.Add((KnownMACEntity)entity);
                            }
                        }
                        catch
                        {
                        }
                    }

                    return m_KnownMACs;
                }
            }

            /// <summary>
            /// This GeneralSetting
            /// </summary>
            public GeneralSettingEntity GeneralSetting
            {
                get
                {
                    try
                    {
                        // Null when the table is empty or the read fails, so callers must check
                        // before use.
                        return (GeneralSettingEntity)m_DALClient.GetData(new EntityKey(EntityTypes.GeneralSetting)).FirstOrDefault();
                    }
                    catch
                    {
                        return null;
                    }
                }
            }

            /// <summary>
            /// This SNMPMIBs
            /// </summary>
            public List<SNMPMIBEntity> SNMPMIBs
            {
                get
                {
                    List<SNMPMIBEntity> result = new List<SNMPMIBEntity>();
                    try
                    {
                        foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.SNMPMIB)))
                        {
                            result.Add((SNMPMIBEntity)entity);
                        }
                        return result;
                    }
                    catch
                    {
                        return result;
                    }
                }
            }

            /// <summary>
            /// This SNMPSetting
            /// </summary>
            public SNMPSettingEntity SNMPSetting
            {
                get
                {
                    SNMPSettingEntity s = null;
                    try
                    {
                        // This getter and the three like it below never return null; a missing row
                        // or a failed read gives a new default settings object.
                        s = (SNMPSettingEntity)m_DALClient.GetData(new EntityKey(EntityTypes.SNMPSetting)).FirstOrDefault();
                    }
                    catch { }
                    if (s == null)
                        s = new SNMPSettingEntity();
                    return s;
                }
            }

            /// <summary>
            /// This SysLogSetting
            /// </summary>
            public SysLogSettingEntity SysLogSetting
            {
                get
                {
                    SysLogSettingEntity s = null;
                    try
                    {
                        s = (SysLogSettingEntity)m_DALClient.GetData(new EntityKey(EntityTypes.SysLogSetting)).FirstOrDefault();
                    }
                    catch { }
                    if (s == null)
                        s = new SysLogSettingEntity();
                    return s;
                }
            }

            /// <summary>
            /// This WMISetting
            /// </summary>
            public WMISettingEntity WMISetting
            {
                get
                {
                    WMISettingEntity s = null;
                    try
                    {
                        s = (WMISettingEntity)m_DALClient.GetData(new EntityKey(EntityTypes.WMISetting)).FirstOrDefault();
                    }
                    catch { }
                    if (s == null)
                        s = new WMISettingEntity();
                    return s;
                }
            }

            /// <summary>
            /// This WindowsEventLog
            /// </summary>
            public WindowsEventLogEntity WindowsEventLog
            {
                get
                {
                    WindowsEventLogEntity s = null;
                    try
                    {
                        s = (WindowsEventLogEntity)m_DALClient.GetData(new EntityKey(EntityTypes.WindowsEventLog)).FirstOrDefault();
                    }
                    catch { }
                    if (s == null)
                        s = new WindowsEventLogEntity();
                    return s;
                }
            }

            /// <summary>
            /// This ComponentProfile
            /// </summary>
            public ComponentProfile GetComponentProfile(AllowedComponentEntity component)
            {
                // Builds a profile in two passes over fresh reads, with no try, so service or
                // parse failures propagate. The first pass sums per-protocol throughput toward
                // each peer; the second loads this component's stored flow and bitrate counters.
                ComponentProfile result = new ComponentProfile();

                // A row counts when the component, matched on the IP and MAC pair together, is
                // either endpoint; a match on IP alone is not enough.
                foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.NetworkTraffic)))
                {
                    NetworkTrafficEntity networkTrafficEntity = (NetworkTrafficEntity)entity;
                    if ((networkTrafficEntity.SourceIP == component.IPAddress && networkTrafficEntity.SourceMAC == component.MAC)
                        || (networkTrafficEntity.DestinationIP == component.IPAddress && networkTrafficEntity.DestinationMAC == component.MAC))
                    {
                        String networkAddress;
                        // The peer is the opposite endpoint. A row where the component is both
                        // source and destination takes the source branch, so the peer key is the
                        // component's own "IP-MAC".
                        if (networkTrafficEntity.SourceIP == component.IPAddress && networkTrafficEntity.SourceMAC == component.MAC)
                            networkAddress = networkTrafficEntity.DestinationIP + "-" + networkTrafficEntity.DestinationMAC;
                        else
                            networkAddress = networkTrafficEntity.SourceIP + "-" + networkTrafficEntity.SourceMAC;

                        // One counter per peer "IP-MAC" key, created on the first row with that
                        // peer.
                        if (!result.SharedNetworkAddresses.ContainsKey(networkAddress))
                        {
                            result.SharedNetworkAddresses.Add(networkAddress, new NetworkAddressTrafficCounter(true));
                        }

                        // Throughputs accumulate across rows: two rows to the same peer with 100
                        // and 50 for protocol 5 give 150 under key 5.
                        foreach (KeyValuePair<int, long> protocolThroughputKeyValue in networkTrafficEntity.ProtocolThroughputs)
                        {
                            if (!result.SharedNetworkAddresses[networkAddress].ProtocolBitrateCounter.ContainsKey(protocolThroughputKeyValue.Key))
                            {
                                result.SharedNetworkAddresses[networkAddress].ProtocolBitrateCounter.Add(protocolThroughputKeyValue.Key, protocolThroughputKeyValue.Value);
                            }
                            else
                            {
                                result.SharedNetworkAddresses[networkAddress].ProtocolBitrateCounter[protocolThroughputKeyValue.Key] += protocolThroughputKeyValue.Value;
                            }
                        }
                    }
                }


                // Each row is cast to ProfileTrafficCounterEntity in the foreach, so a row of
                // another type throws out of the method.
                foreach (ProfileTrafficCounterEntity profileTrafficCounterEntity in m_DALClient.GetData(new EntityKey(EntityTypes.ProfileTrafficCounter)))
                {
                    if (profileTrafficCounterEntity.ComponentIP == component.IPAddress && profileTrafficCounterEntity.ComponentMAC == component.MAC)
                    {
                        // Flows and Throughputs are comma-separated "key-value" pairs, split here
                        // into items and below into key and value.
                        String[] flows = profileTrafficCounterEntity.Flows.Split(new char[] { ',' });
                        String[] throughputs = profileTrafficCounterEntity.Throughputs.Split(new char[] { ',' });
                        TrafficCounter trafficCounter;

                        // The Protocol value picks the target counter: -1 fills the total counter,
                        // values below 10000 add a protocol counter, and larger values subtract
                        // 10000 for the category, so 10003 becomes category 3.
                        if (profileTrafficCounterEntity.Protocol == -1)
                        {
                            trafficCounter = result.TotalTrafficCounter;
                        }
                        else
                        {
                            trafficCounter = new TrafficCounter();
                            if (profileTrafficCounterEntity.Protocol < 10000)
                                result.ProtocolTrafficCounter.Add(profileTrafficCounterEntity.Protocol, trafficCounter);
                            else
                                result.CategoryTrafficCounter.Add((Catgories)(profileTrafficCounterEntity.Protocol - 10000), trafficCounter);
                        }

                        foreach (String flow in flows)
                        {
                            // Items that do not split into exactly two parts are skipped, so
                            // "7-12" is kept and "5-3-7" is dropped. Int32.Parse and Int64.Parse
                            // throw on a non-numeric part, which aborts the whole profile.
                            String[] keyValue = flow.Split(new char[] { '-' });
                            if (keyValue.Length == 2)
                                trafficCounter.Flows.Add(Int32.Parse(keyValue[0]), Int64.Parse(keyValue[1]));
                        }

                        foreach (String throughput in throughputs)
                        {
                            String[] keyValue = throughput.Split(new char[] { '-' });
                            if (keyValue.Length == 2)
                                trafficCounter.Bitrate.Add(Int32.Parse(keyValue[0]), Int64.Parse(keyValue[1]));
                        }
                    }
                }

                return result;
            }


            /// <summary>
            /// This ComponentProfile
            /// </summary>
            public ComponentProfile GetTempComponentProfile(AllowedComponentEntity component)
            {
                // Same two passes as GetComponentProfile, but the second pass reads
                // TempProfileTrafficCounter. It parses flow and throughput items leniently instead
                // of throwing on bad ones.
                ComponentProfile result = new ComponentProfile();

                foreach (Entity entity in m_DALClient.GetData(new EntityKey(EntityTypes.NetworkTraffic)))
                {
                    NetworkTrafficEntity networkTrafficEntity = (NetworkTrafficEntity)entity;
                    if ((networkTrafficEntity.SourceIP == component.IPAddress && networkTrafficEntity.SourceMAC == component.MAC)
                        || (networkTrafficEntity.DestinationIP == component.IPAddress && networkTrafficEntity.DestinationMAC == component.MAC))
                    {
                        String networkAddress;
                        if (networkTrafficEntity.SourceIP == component.IPAddress && networkTrafficEntity.SourceMAC == component.MAC)
                            networkAddress = networkTrafficEntity.DestinationIP + "-" + networkTrafficEntity.DestinationMAC;
                        else
                            networkAddress = networkTrafficEntity.SourceIP + "-" + networkTrafficEntity.SourceMAC;

                        if (!result.SharedNetworkAddresses.ContainsKey(networkAddress))
                        {
                            result.SharedNetworkAddresses.Add(networkAddress, new NetworkAddressTrafficCounter(true));
                        }

                        foreach (KeyValuePair<int, long> protocolThroughputKeyValue in networkTrafficEntity.ProtocolThroughputs)
                        {
                            if (!result.SharedNetworkAddresses[networkAddress].ProtocolBitrateCounter.ContainsKey(protocolThroughputKeyValue.Key))
                            {
                                result.SharedNetworkAddresses[networkAddress].ProtocolBitrateCounter.Add(protocolThroughputKeyValue.Key, protocolThroughputKeyValue.Value);
                            }
                            else
                            {
                                result.SharedNetworkAddresses[networkAddress].ProtocolBitrateCounter[protocolThroughputKeyValue.Key] += protocolThroughputKeyValue.Value;
                            }
                        }
                    }
                }


                // Only the counter table differs from GetComponentProfile; the first pass over
                // NetworkTraffic is identical.
                foreach (ProfileTrafficCounterEntity profileTrafficCounterEntity in m_DALClient.GetData(new EntityKey(EntityTypes.TempProfileTrafficCounter)))
                {
                    if (profileTrafficCounterEntity.ComponentIP == component.IPAddress && profileTrafficCounterEntity.ComponentMAC == component.MAC)
                    {
                        String[] flows = profileTrafficCounterEntity.Flows.Split(new char[] { ',' });
                        String[] throughputs = profileTrafficCounterEntity.Throughputs.Split(new char[] { ',' });
                        TrafficCounter trafficCounter;

                        if (profileTrafficCounterEntity.Protocol == -1)
                        {
                            trafficCounter = result.TotalTrafficCounter;
                        }
                        else
                        {
                            trafficCounter = new TrafficCounter();
                            if (profileTrafficCounterEntity.Protocol < 10000)
                                result.ProtocolTrafficCounter.Add(profileTrafficCounterEntity.Protocol, trafficCounter);
                            else
                                result.CategoryTrafficCounter.Add((Catgories)(profileTrafficCounterEntity.Protocol - 10000), trafficCounter);
                        }

                        foreach (String flow in flows)
                        {
                            String[] keyValue = flow.Split(new char[] { '-' });
                            int timeInMinute;
                            long value;
                            // Lenient parsing: at least two parts are needed and extra parts are
                            // ignored, so "5-3-7" yields 5 → 3. A part that fails TryParse skips
                            // only that item.
                            if (keyValue.Length >= 2
                                && Int32.TryParse(keyValue[0], out timeInMinute)
                                && Int64.TryParse(keyValue[1], out value))
                                trafficCounter.Flows.Add(timeInMinute, value);
                        }

                        foreach (String throughput in throughputs)
                        {
                            String[] keyValue = throughput.Split(new char[] { '-' });
                            int timeInMinute;
                            long value;
                            if (keyValue.Length >= 2
                                && Int32.TryParse(keyValue[0], out timeInMinute)
                                && Int64.TryParse(keyValue[1], out value))
                                trafficCounter.Bitrate.Add(timeInMinute, value);
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Returns all comments stored under this exception ID, or the rows read before a
            /// failure.
            /// </summary>
            public List<ExceptionCommentEntity> GetExceptionComments(int id)
            {
                List<ExceptionCommentEntity> exceptionComments = new List<ExceptionCommentEntity>();
                try
                {
                    foreach (var entity in m_DALClient.GetData(new EntityKey(EntityTypes.ExceptionComment, id)))
                    {
                        exceptionComments.Add((ExceptionCommentEntity)entity);
                    }
                    return exceptionComments;
                }
                catch
                {
                    return exceptionComments;
                }
            }

            public LicenseEntity GetLicense()
            {
                try
                {
                    // Only the first License row is used; null when there is none or the read
                    // fails.
                    foreach (var entity in m_DALClient.GetData(new EntityKey(EntityTypes.License)))
                    {
                        return (LicenseEntity)entity;
                    }
                }
                catch { }
                return null;
            }

            /// <summary>
            /// This method returns an IPDriver instance that contains a list of vendorSDK objects for a specific VendorType ID
            /// </summary>
            public IPDriver GetIPDriver(int? vendorid, bool includeOnvifDriver)
            {
                // Picks a vendor and returns an IPDriver over its SDKs. When includeOnvifDriver is
                // true, SDKs of the vendor named exactly "Onvif" are added. Returns null when no
                // vendor resolves or on any exception.
                try
                {
                    VendorTypeEntity vendor = null;
                    int onvifId = -1;
                    if (includeOnvifDriver)
                    {
                        // With no vendorid, the Onvif vendor itself becomes the vendor, so the
                        // driver holds only Onvif SDKs under the name "Onvif".
                        vendor = VendorTypes.FirstOrDefault(v => v.Name == "Onvif");
                        if (vendor != null)
                            onvifId = vendor.ID;
                    }
                    // A given vendorid replaces the Onvif pick. If that ID is not found, vendor
                    // becomes null and the method returns null even though Onvif was found.
                    if (vendorid.HasValue)
                        vendor = VendorTypes.FirstOrDefault(v => v.ID == vendorid.Value);
                    if (vendor == null)
                        return null;
                    // Example: vendorid 4 with Onvif ID 9 keeps SDKs whose VendorId is 4 or 9.
                    // When Onvif was not requested or not found, onvifId stays -1 and matches
                    // nothing. Null SDK entries are filtered out.
                    return new IPDriver(VendorSDKs.FindAll(v => v != null && (v.VendorId == vendor.ID || v.VendorId == onvifId)), vendor.Name);
                }
                catch (Exception e)
                {
                    logger.Error("IPDriver Ctor " + vendorid + " Exception:", e);
                    return null;
                }
            }

            /// <summary>
            /// This method returns an IPDriver instance that contains a list of vendorSDK objects for a VendorTypeEntity object
            /// </summary>
            public IPDriver GetIPDriver(VendorTypeEntity vendor)
            {
                try
                {
                    // Every SDK whose VendorId equals the given vendor's ID, with no Onvif SDKs
                    // added; each call reads VendorSDKs fresh from the service.
                    return new IPDriver(VendorSDKs.FindAll(v => v.VendorId == vendor.ID), vendor.Name);
                }
                catch (Exception e)
                {
                    logger.Error("IPDriver Ctor " + vendor.Name + " Exception:", e);
                    return null;
                }
            }

            /// <summary>
            /// This method returns a ComponentID instance that with an IPDriver instance inside for a MAC address.
            /// </summary>
            public ComponentIdWithVendor GetComponentIdWithVendor(String mac)
            {
                try
                {
                    // A cached entry may hold null, a remembered miss, which is returned at once
                    // without a new lookup.
                    if (m_KnownMACComponentIdWithVendor.ContainsKey(mac))
                        return m_KnownMACComponentIdWithVendor[mac];

                    // The first KnownMAC in table order whose Prefix starts the MAC wins; prefix
                    // matching is case-sensitive, so the MAC must use the same letter case as the
                    // stored prefixes.
                    KnownMACEntity knownMAC = KnownMACs.FirstOrDefault(x => (mac.StartsWith(x.Prefix)));

                    if (knownMAC != null)
                    {
                        // The KnownMAC name is then looked up in ComponentIdWithVendor's static
                        // dictionary; only a hit there is cached as a real result.
                        if (ComponentIdWithVendor.ComponentIdWithVendorDictionary.ContainsKey(knownMAC.Name))
                        {
                            ComponentIdWithVendor componentId = ComponentIdWithVendor.ComponentIdWithVendorDictionary[knownMAC.Name];

                            m_KnownMACComponentIdWithVendor[mac] = componentId;
                            return componentId;
                        }

                    }
                }
                catch { }
                // Reached on every miss or exception. Storing null makes later calls for this MAC
                // return null quickly until a VendorType, VendorSDK or KnownMAC change clears the
                // cache.
                m_KnownMACComponentIdWithVendor[mac] = null;

                return null;
            }

            /// <summary>
            /// This method returns an IPDriver instance that contains a list of vendorSDK objects for a specific ipaddres and MAC address
            /// </summary>
            public IPDriver GetIPDriver(string ip, string mac)
            {
                // Same "ip-mac" format as the allowed-components keys, so both lookup paths below
                // share one key.
                String key = String.Format("{0}-{1}", ip, mac);
                Dictionary<string, AllowedComponentEntity> allowedComponentsDictionary = AllowedComponentsDictionary;
                if (allowedComponentsDictionary != null)
                {
                    // When an allowed-components dictionary exists, it alone decides: a missing
                    // key, or a type other than IpCamera and IpCameraSelf, returns null with no
                    // MAC-prefix fallback.
                    if (allowedComponentsDictionary.ContainsKey(key) &&
                        (allowedComponentsDictionary[key].ComponentType == (int)Renrelor.DAL.Common.Enums.ComponentTypes.IpCamera
                        || allowedComponentsDictionary[key].ComponentType == (int)Renrelor.DAL.Common.Enums.ComponentTypes.IpCameraSelf)
                        )
                    {
                        // The driver is built fresh on each call on this path, with Onvif SDKs
                        // included; it is not cached.
                        return GetIPDriver(allowedComponentsDictionary[key].Vendor, true);
                    }
                }
                else
                {
                    // The MAC-prefix path runs only when the allowed-components dictionary is
                    // null, and its results, including null, are cached per key.
                    if (m_KnownMACIPDriver.ContainsKey(key))
                        return m_KnownMACIPDriver[key];
                    ComponentIdWithVendor cv = GetComponentIdWithVendor(mac);
                    if (cv != null)
                    {
                        if (cv.ComponentType == (int)Renrelor.DAL.Common.Enums.ComponentTypes.IpCamera
                            || cv.ComponentType == (int)Renrelor.DAL.Common.Enums.ComponentTypes.IpCameraSelf)
                        {
                            IPDriver ipDriver = GetIPDriver(cv.Vendor, true);
                            m_KnownMACIPDriver[key] = ipDriver;
                            return ipDriver;
                        }
                    }

                    // Remembers a miss, whether no vendor match or a non-camera type, so the
                    // lookup is not repeated until the cache is cleared.
                    m_KnownMACIPDriver[key] = null;

                }
                return null;
            }

            public AllowedComponentEntity GetIPComponent(string ip, string mac)
            {
                Dictionary<string, AllowedComponentEntity> allowedComponentsDictionary = AllowedComponentsDictionary;
                if (allowedComponentsDictionary != null)
                {
                    // Returns the allowed-component row for this exact IP and MAC pair, or null,
                    // including when the dictionary itself is null.
                    string key = String.Format("{0}-{1}", ip, mac);
                    if (allowedComponentsDictionary.ContainsKey(key))
                    {
                        return allowedComponentsDictionary[key];
                    }
                }
                return null;
            }

            #endregion

            #region IDisposible interface implimentation
            /// <summary>
            /// Suppressing finalization after Dispose(true) stops the destructor from running
            /// Dispose(false) later.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (!this.disposed)
                {
                    // Only the client reference is dropped; the client is not disposed here, since
                    // DALManager disposes it itself right after this wrapper.
                    if (disposing)
                    {
                        logger.Debug("Disposing of DAL Queries managed resources.");

                        //try to do garbage collection
                        m_DALClient = null;
                    }

                    logger.Debug("Disposing of DAL Queries Unmanaged resources.");
                }
                // Set even when already disposed, so every call after the first skips the body.
                this.disposed = true;
            }

            /// <summary>
            /// Destructor
            /// </summary>
            ~DALQueries()
            {
                // On the finalizer path only the log call runs; managed references are not
                // touched.
                Dispose(false);
            }
            #endregion
        }

        #endregion
        #region Timer Methods

        /// <summary>
        /// Each call makes a new timer. Elapsed fires on a thread-pool thread every interval,
        /// because AutoReset defaults to true.
        /// </summary>
        private void StartTimer()
        {
            m_Timer = new System.Timers.Timer();
            m_Timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // System.Timers.Timer takes milliseconds, so
            // BaseCommunication.CheckIfSubscribeTimerInterval is read as a period in milliseconds.
            m_Timer.Interval = BaseCommunication.CheckIfSubscribeTimerInterval;
            m_Timer.Enabled = true;
        }

        private void StopTimer()
        {
            // Throws if StartTimer never ran, because m_Timer is still null; in Dispose that
            // exception lands in its catch.
            m_Timer.Stop();
            m_Timer = null;
        }

        /// <summary>
        /// Resubscribes only while the client reports no subscription, using the name and
        /// subscription type from Initialize. Failures are logged at debug level and retried on the
        /// next tick.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            try
            {
                if (!m_DALClient.IsClientSubscribe)
                {
                    m_DALClient.Subscribe(_serviceName, m_IsClient);
                }
            }
            catch (Exception ex)
            {
                logger.Debug("OnTimedEvent - Failed to Subscribe, Exception: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Reports liveness to the service once per interval until _isRunning turns false. A failed
        /// report is logged and the loop simply tries again after the same wait.
        /// </summary>
        private void reportHeartBeat()
        {
            int sleepTime = 0;
            // Checked once per iteration and again every second inside the wait, so shutdown is
            // noticed within about one second.
            while (_isRunning)
            {
                sleepTime = 0;

                try
                {
                    m_DALClient.ClientReportAlive(_serviceName);
                    // continue still runs the finally block, so a successful report also waits out
                    // the interval before the next one.
                    continue;
                }
                catch (Exception ex)
                {
                    logger.Error("Could not report to DAL Service. Attempting to reconnect to the service.");
                    logger.Debug("A communication error has occurred while attempting to report to DAL service.", ex);
                }
                finally
                {
                    // Waits in one-second steps, rounding up to whole seconds: an interval of 2500
                    // sleeps three times, 3000 ms in all. An interval of 0 skips the wait.
                    while (sleepTime < _heartBeatInterval && _isRunning)
                    {
                        sleepTime += 1000;
                        Thread.Sleep(1000);
                    }
                }
            }
        }


        #region IDisposible interface implimentation
        /// <summary>
        /// Suppressing finalization after Dispose(true) stops the destructor from running
        /// Dispose(false) later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    logger.Debug("Disposing of DAL Manager managed resources.");

                    try
                    {
                        // Cleared first so the heartbeat thread stops reporting before the client
                        // underneath it is disposed.
                        _isRunning = false;
                        // Stopped before unsubscribing so a timer tick cannot subscribe again
                        // during teardown. If Initialize never ran, this throws and the catch
                        // skips every later step.
                        StopTimer();
                        // Removing a newly created delegate works because delegate equality
                        // compares the target and the method, so this detaches the handler added
                        // in Initialize.
                        m_DALClient.OnTableChangedEvent -= new DALClient.ChangedTableEventHandler(m_DALClient_OnTableChangedEvent);
                        // A failed unsubscribe is only logged, and teardown of the wrapper and
                        // client continues.
                        if (false == m_DALClient.Unsubscribe(_serviceName))
                        {
                            logger.Error("DALManager - Failed to Unsubscribe to table changed notification.");
                        }

                        // The wrapper goes before the client. Its Dispose only drops its client
                        // reference, and the client itself is disposed next.
                        m_DALQueries.Dispose();
                        m_DALClient.Dispose();
                        m_DALClient = null;
                        m_DALQueries = null;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("An error has occurred while disposing of DAL Manager managed resources.", ex);
                    }
                }

                logger.Debug("Disposing of DAL Manager Unmanaged resources.");

            }
            // Marked disposed even when teardown above threw, so a partly torn-down manager is not
            // torn down again.
            this.disposed = true;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DALManager()
        {
            // On the finalizer path only the log call in Dispose(bool) runs; the timer, thread and
            // subscription are left as they are.
            Dispose(false);
        }
        #endregion
    }
}
