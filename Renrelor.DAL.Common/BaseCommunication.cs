/*
 * Supplies process-wide communication settings that are loaded lazily: a NetTcpBinding, an
 * endpoint address and three integer settings. Each value is read on first access and cached in a
 * static field. The binding comes from the process's named WCF binding configuration when that
 * exists. Otherwise it is built from appSettings in the configuration file that sits beside this
 * assembly, which MyConfiguration opens and caches. The integer getters fall back to fixed
 * defaults when a value does not parse or is not positive.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using log4net;
using System.Reflection;

namespace Renrelor.DAL.Common
{
    public static class BaseCommunication
    {
        static System.Configuration.Configuration m_Configuration;

        /// <summary>
        /// Opens the configuration file that belongs to the executing assembly's file (its path
        /// plus ".config"), not the host process's file. The opened object is cached for every
        /// later read.
        /// </summary>
        private static System.Configuration.Configuration MyConfiguration
        {
            get
            {
                if (m_Configuration == null)
                {
                    m_Configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                }
                return m_Configuration;
            }
        }

        private static readonly ILog m_logger = LogManager.GetLogger(typeof(BaseCommunication));

        private static NetTcpBinding m_NetTcpBinding;

        private static string m_NetTcpAddress;

        /// <summary>
        /// -1 marks a value not yet loaded. The getters below treat any value of zero or less as
        /// not loaded.
        /// </summary>
        private static int m_MaxItemsInObjectGraph = -1;

        private static int m_CheckIfSubscribeTimerInterval = -1;

        private static int m_HeartbeatInterval = -1;

        public static NetTcpBinding NetTcpBinding
        {
            get
            {
                if (m_NetTcpBinding == null)
                {
                    try
                    {
                        // Reads the binding section with this name from the process's
                        // configuration. When no such binding is configured, this constructor
                        // throws, which sends control to the fallback below.
                        m_NetTcpBinding = new NetTcpBinding("NetTcpBinding_ICommunicationsService");
                    }
                    catch (Exception)
                    {
                        m_logger.Debug("Failed to get NetTcpBinding from app.config, You need to add NetTcpBinding_ICommunicationsService to the app.config.");
                            NetTcpBinding binding = new NetTcpBinding();                       
                            binding.Security.Mode = SecurityMode.None;
                            // Each of these keys must be present and parse. A missing key throws a
                            // NullReferenceException and a bad value throws a FormatException,
                            // both escaping the getter; m_NetTcpBinding stays null, so later calls
                            // read the settings again.
                            binding.CloseTimeout = TimeSpan.Parse(MyConfiguration.AppSettings.Settings["CloseTimeout"].Value);
                            binding.OpenTimeout = TimeSpan.Parse(MyConfiguration.AppSettings.Settings["OpenTimeout"].Value);
                            binding.ReceiveTimeout = TimeSpan.Parse(MyConfiguration.AppSettings.Settings["ReceiveTimeout"].Value);
                            binding.SendTimeout = TimeSpan.Parse(MyConfiguration.AppSettings.Settings["SendTimeout"].Value);
                          binding.MaxReceivedMessageSize = Int32.Parse(MyConfiguration.AppSettings.Settings["MaxReceivedMessageSize"].Value);
                          m_NetTcpBinding = binding;
                          m_logger.Info("Load the default NetTcpBinding parameter from Renrelor.Common app.config");
                    }
                }
                return m_NetTcpBinding;
            }
        }

        public static string NetTcpAddress
        {
            get
            {
                if (m_NetTcpAddress == null)
                {
                    // A missing key makes Settings[...] return null, so .Value throws and nothing
                    // is cached. Any non-null value, even an empty one, is kept for good.
                    m_NetTcpAddress = MyConfiguration.AppSettings.Settings["NetTcpAddress"].Value;
                } 
                return m_NetTcpAddress;
            }
        }

        public static int MaxItemsInObjectGraph
        {
            get
            {
                // Loads when the field still holds the -1 sentinel. TryParse writes 0 on failure,
                // so both branches end on the default: "abc" gives 0 and then 65536, "-5" gives -5
                // and then 65536, and "100000" stays 100000. A missing key throws before TryParse
                // runs.
                if (m_MaxItemsInObjectGraph <= 0)
                {
                    if (!Int32.TryParse(MyConfiguration.AppSettings.Settings["MaxItemsInObjectGraph"].Value, out m_MaxItemsInObjectGraph))
                    {
                        m_MaxItemsInObjectGraph = 65536;
                    }
                    else if (m_MaxItemsInObjectGraph <= 0)
                    {
                        m_MaxItemsInObjectGraph = 65536;
                    }
                }
                
                return m_MaxItemsInObjectGraph;
            }
        }

        public static int CheckIfSubscribeTimerInterval
        {
            get
            {
                // Same pattern as MaxItemsInObjectGraph with a default of 5000. Once the getter
                // returns, the cached value is positive, so the file is not read again.
                if (m_CheckIfSubscribeTimerInterval <= 0)
                {
                    if (!Int32.TryParse(MyConfiguration.AppSettings.Settings["CheckIfSubscribe_TimerInterval"].Value, out m_CheckIfSubscribeTimerInterval))
                        m_CheckIfSubscribeTimerInterval = 5000;
                    else if (m_CheckIfSubscribeTimerInterval <= 0)
                        m_CheckIfSubscribeTimerInterval = 5000; 
                }
                                
                return m_CheckIfSubscribeTimerInterval;
            }
        }

        public static int HeartbeatInterval
        {
            get
            {
                // Same as above with its own key: a value that is not positive or does not parse
                // yields 5000.
                if (m_HeartbeatInterval <= 0)
                {
                    if (!Int32.TryParse(MyConfiguration.AppSettings.Settings["HeartbeatInterval"].Value, out m_HeartbeatInterval))
                        m_HeartbeatInterval = 5000;
                    else if (m_HeartbeatInterval <= 0)
                        m_HeartbeatInterval = 5000;
                }

                return m_HeartbeatInterval;
            }
        }
    }
}
