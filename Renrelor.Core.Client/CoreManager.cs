/*
 * Keeps one process-wide connection to the core service and republishes its notifications.
 * Initialize creates a CoreClient and then, on a background task, subscribes under the process
 * name, hooks the client's notification event, starts a timer that subscribes again whenever the
 * client's flag is false, and starts a background thread that reports liveness at a fixed
 * interval. Each incoming notification goes to a task that holds a lock while it fans out to all
 * subscribers of OnNotificationActionChanged in parallel. Query methods forward to the client and
 * turn failures into empty results. Dispose stops the loops, then unsubscribes and disposes the
 * client.
 */
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Renrelor.Core.Client
{
    public class CoreManager : IDisposable
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CoreManager));

        /// <summary>
        /// Set at the end of Dispose(bool) so repeated calls skip the teardown.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Set before the client is created, so a first call that fails still stops later calls
        /// from trying again.
        /// </summary>
        private bool m_IsInitialize = false;
        /// <summary>
        /// Treated as milliseconds by reportHeartBeat, which counts it down in whole-second steps.
        /// </summary>
        private int _heartBeatInterval;
        /// <summary>
        /// Created lazily by GetInstance and never cleared, including after Dispose.
        /// </summary>
        private static CoreManager m_Instance;
        private static object syncRoot = new object();
        private CoreClient m_CoreClient;
        private System.Timers.Timer m_Timer;

        public delegate void NotificationActionEventHandler(string sourceIP, NotificationEntity notification, string level);
        public event NotificationActionEventHandler OnNotificationActionChanged;

        /// <summary>
        /// Serializes notification fan-out: all handlers for one notification finish before another
        /// task can start delivering.
        /// </summary>
        private object m_LockOnNotificationActionEvent = new object();
        /// <summary>
        /// Cleared by Dispose; the heartbeat loop checks it every second and exits.
        /// </summary>
        private bool _isRunning = true;
        /// <summary>
        /// The process name serves as the application name for Subscribe, ClientReportAlive and
        /// Unsubscribe; it stays empty if reading the process name fails.
        /// </summary>
        private string _serviceName = "";
        /// <summary>
        /// Private so that instances come only from GetInstance. Errors are logged and leave the
        /// fields at their defaults.
        /// </summary>
        private CoreManager()
        {
            try
            {
                _serviceName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
                _heartBeatInterval = BaseCommunication.HeartbeatInterval;
            }
            catch (Exception ex)
            {
                logger.Error("CoreManager - Failed to create Instance, Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both saw null from building two instances.
        /// </summary>
        public static CoreManager GetInstance()
        {
            if (m_Instance == null)
            {
                lock (syncRoot)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new CoreManager();
                    }
                }
            }

            return m_Instance;
        }
        
        public bool Initialize(string hostManager)
        {
            if (m_IsInitialize == false)
            {
                try
                {
                    m_IsInitialize = true;
 
                    m_CoreClient = new CoreClient(hostManager);

                    // Subscribing, hooking the event, and starting the timer and heartbeat run on
                    // a task, so Initialize returns without waiting on the network. m_CoreClient
                    // is assigned before the task starts, so queries can be made at once. A failed
                    // Subscribe is only logged, and the timer retries it.
                    Task.Factory.StartNew(() =>
                     {

                         if (m_CoreClient.Subscribe(_serviceName) == false)
                         {
                             logger.Error("TableChangedManager - Failed to subscribe to table changed notification.");
                         }

                         m_CoreClient.OnNotificationActionEvent += OnNotificationActionEvent;
                         // Starts the awaiting notification action timer.
                         StartTimer();

                         // A background thread, so this loop doesn't keep the process alive when
                         // the host exits without calling Dispose.
                         Thread _monitorThread = new Thread(new ThreadStart(reportHeartBeat));
                         _monitorThread.IsBackground = true;
                         _monitorThread.Start();

                     });
                    
                }
                catch (Exception ex)
                {
                    logger.Error("CoreManager - Failed to initialize, Exception: " + ex.Message);
                }
            }

            // Always true, whether this call initialized, an earlier call already had, or creation
            // threw.
            return true;
        }

        /// <summary>
        /// Reads the client's local subscription flag; no call is made to the service.
        /// </summary>
        public bool IsCoreServiceRunning()
        {
            if (m_CoreClient != null && m_CoreClient.IsClientSubscribe)
                return true;

            return false;
        }
        
        /// <summary>
        /// Uses a separate temporary client for the given host and never touches m_CoreClient.
        /// Returns true only if one liveness report to that host succeeds. Errors from closing the
        /// temporary client are ignored so they cannot change the result.
        /// </summary>
        public bool IsValidHostManager(string hostManager)
        {
            CoreClient client = null;
            try
            {
                client = new CoreClient(hostManager);

                return client.ClientReportAlive(_serviceName);
            }
                
            catch(Exception ex)
            {
                return false;
            }
            finally
            {
                try
                {
                    if (client != null)
                        client.Close();
                }
                catch (Exception ex)
                {
                }
            }
        }


        /// <summary>
        /// Before Initialize, m_CoreClient is null; the resulting exception is caught here and an
        /// empty list is returned.
        /// </summary>
        public List<string> GetFilesInTimeRange(DateTime StartPeriod, DateTime EndPeriod, bool includeHTTP)
        {
            try
            {
                return m_CoreClient.GetFilesInTimeRange(StartPeriod, EndPeriod, includeHTTP);
            }
            catch (Exception ex)
            {
                logger.Error("CoreManager - GetFilesInTimeRange function thrown Exception: ", ex);
            }

            return new List<string>();
        }
        public List<NetworkTraffic> GetNetworkTrafficsFromFile(string fileName, string ipFilter, string macFilter)
        {
            try
            {
                return m_CoreClient.GetNetworkTrafficsFromFile(fileName, ipFilter, macFilter);
            }
            catch (Exception ex)
            {
                logger.Error("CoreManager - GetNetworkTrafficsFromFile function thrown Exception: ", ex);
            }

            return new List<NetworkTraffic>();
        }
        public List<ScadaTraffic> GetScadaTrafficsFromFile(string fileName, string ipFilter, string macFilter)
        {
            try
            {
                return m_CoreClient.GetScadaTrafficsFromFile(fileName, ipFilter, macFilter);
            }
            catch (Exception ex)
            {
                logger.Error("CoreManager - GetScadaTrafficsFromFile function thrown Exception: ", ex);
            }

            return new List<ScadaTraffic>();
        }
        /// <summary>
        /// Returns null on any failure, the same as the client method.
        /// </summary>
        public HttpTraffic GetHTTPTrafficsFromFile(string fileName)
        {
            try
            {
                return m_CoreClient.GetHTTPTrafficsFromFile(fileName);
            }
            catch (Exception ex)
            {
                logger.Error("CoreManager - GetHTTPTrafficsFromFile function thrown Exception: ", ex);
            }

            return null;
        }


        // Event Timer.
        private void StartTimer()
        {
            // Elapsed fires again and again (AutoReset defaults to true) on thread-pool threads,
            // at the configured interval in milliseconds. Ticks can overlap if one Subscribe call
            // takes longer than the interval.
            m_Timer = new System.Timers.Timer();
            m_Timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            m_Timer.Interval = BaseCommunication.CheckIfSubscribeTimerInterval;
            m_Timer.Enabled = true;
        }
        /// <summary>
        /// The null-conditional Stop covers Dispose running before the setup task has created the
        /// timer.
        /// </summary>
        private void StopTimer()
        {
            m_Timer?.Stop();
            m_Timer = null;
        }
        /// <summary>
        /// Together with the client's Faulted handler this forms the reconnect path: the fault
        /// clears the flag, and the next tick calls Subscribe, which rebuilds the proxy through the
        /// Client property. Subscribe catches its own errors, so this catch mainly sees
        /// m_CoreClient being null after Dispose.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            try
            {
                if (m_CoreClient.IsClientSubscribe == false)
                {
                    m_CoreClient.Subscribe(_serviceName);
                }
            }
            catch (Exception ex)
            {
                logger.Debug("OnTimedEvent - Failed to Subscribe, Exception: " + ex.Message);
            }
        }
        /// <summary>
        /// Returns at once so subscribers do not hold the WCF callback thread. Queued tasks take
        /// the lock in whatever order they run, so delivery order across notifications is not
        /// guaranteed. Each handler has its own try block inside Parallel.ForEach, so one
        /// subscriber that throws does not stop the others.
        /// </summary>
        private void OnNotificationActionEvent(string sourceIP, NotificationEntity notification, string level)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    lock (m_LockOnNotificationActionEvent)
                    {
                        if (this.OnNotificationActionChanged != null)
                        {
                            Parallel.ForEach(OnNotificationActionChanged.GetInvocationList(), handler =>
                            {
                                try
                                {
                                    ((NotificationActionEventHandler)handler)(sourceIP, notification, level);
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("Failed to OnNotificationActionEvent", ex);
                                }
                            }
                            );
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Failed to OnNotificationActionEvent", ex);
                }
            });
        }
        /// <summary>
        /// Reports liveness whether or not the client is subscribed. ClientReportAlive catches its
        /// own errors, so the catch here covers cases such as m_CoreClient being null after
        /// Dispose.
        /// </summary>
        private void reportHeartBeat()
        {
            int i = 0;
            while (_isRunning)
            {
                i = 0;
                try
                {
                    m_CoreClient.ClientReportAlive(_serviceName);
                }
                catch (Exception e)
                {
                    logger.Error("Could not report to Core Service. Attempting to reconnect to the service.");
                    logger.Debug("A communication error has occurred while attempting to report to Core service.", e);
                }
                finally
                {
                    // Sleeps in one-second slices so Dispose ends the loop within about a second.
                    // The wait is the interval rounded up to whole seconds: for 2500, i goes 1000,
                    // 2000, 3000 with one sleep each, so three seconds pass.
                    while (i < _heartBeatInterval && _isRunning)
                    {
                        i = i + 1000;
                        Thread.Sleep(1000);
                    }
                }
            }
        }

        #region Implementation of IDisposable.

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Order matters: the running flag and the timer stop first, so neither the heartbeat nor a
        /// timer tick subscribes again after Unsubscribe; then the handler is detached and the
        /// client is unsubscribed and disposed. Any exception, such as m_CoreClient being null when
        /// Initialize never ran, is logged and skips the remaining steps. With disposing false only
        /// a log line is written.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    logger.Debug("Disposing of Core Manager managed resources.");
                    try
                    {
                        _isRunning = false;
                        StopTimer();

                        m_CoreClient.OnNotificationActionEvent -= OnNotificationActionEvent;
                        if(m_CoreClient.Unsubscribe(_serviceName) == false)
                        {
                            logger.Error("CoreManager - Failed to Unsubscribe to table changed notification.");
                        }
                        

                        m_CoreClient.Dispose();
                        m_CoreClient = null;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("An error has occurred while disposing of Core Manager managed resources.", ex);
                    }
                }

                logger.Debug("Disposing of Core Manager Unmanaged resources.");
            }

            // Set on the finalizer path too. The singleton still points at this instance and
            // m_IsInitialize stays true, so a disposed manager cannot be initialized again.
            disposed = true;
        }

        /// <summary>
        /// Runs only if Dispose was not called. It leaves the client and the timer alone, because
        /// managed objects may already be finalized on that thread.
        /// </summary>
        ~CoreManager()
        {
            Dispose(false);
        }

        #endregion
    }
}
