/*
 * Lazily reads and caches the settings for a net.tcp duplex client: the binding, the service
 * address, an object-graph limit and two timer intervals. Each property loads its value on first
 * access, stores it in a static field and returns the cached value afterwards. Non-binding values
 * come from the config file beside the executing assembly. The integer properties replace
 * unparsable or non-positive values with defaults.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.ServiceModel;

namespace Renrelor.Core.Client
{
    internal static class BaseCommunication
    {
        #region Logger
        private static readonly log4net.ILog m_logger = log4net.LogManager.GetLogger(typeof(BaseCommunication));
        #endregion
        #region Private values
        private static Configuration m_Configuration;
        private static NetTcpBinding m_NetTcpBinding;
        private static string m_NetTcpAddress;
        private static int m_MaxItemsInObjectGraph = -1;
        private static int m_CheckIfSubscribeTimerInterval = -1;
        private static int m_HeartbeatInterval = -1;
        #endregion
        #region Internal Properties
        private static Configuration MyConfiguration
        {
            get
            {
                if (m_Configuration == null)
                {
                    // Passing the assembly path opens the "<assembly path>.config" file next to
                    // the assembly, which need not be the host process's own config.
                    m_Configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                }

                return m_Configuration;
            }
        }

        public static NetTcpBinding NetTcpBinding
        {
            get
            {
                if (m_NetTcpBinding == null)
                {
                    try
                    {
                        // This constructor looks up the named binding in the process's
                        // system.serviceModel configuration and throws if it is absent; the
                        // fallback then builds the binding from the assembly's appSettings
                        // instead.
                        m_NetTcpBinding = new NetTcpBinding("NetTcpBinding_ICommunicationsService"); //app.config 文件中 NetTcpBinding 的 name 属性中的值.
                    }
                    catch
                    {
                        m_logger.Debug("Failed to get NetTcpBinding from app.config, You need to add NetTcpBinding_ICommunicationsService to the app.config.");

                        // The fallback requires CloseTimeout, OpenTimeout, ReceiveTimeout,
                        // SendTimeout and MaxReceivedMessageSize in appSettings; a missing or
                        // malformed value throws out of this getter, leaving the field null, so
                        // the next call reads the settings again.
                        NetTcpBinding binding = new NetTcpBinding();
                        // The fallback binding turns off transport and message security.
                        binding.Security.Mode = SecurityMode.None;
                        binding.CloseTimeout = TimeSpan.Parse(MyConfiguration.AppSettings.Settings["CloseTimeout"].Value);
                        binding.OpenTimeout = TimeSpan.Parse(MyConfiguration.AppSettings.Settings["OpenTimeout"].Value);
                        binding.ReceiveTimeout = TimeSpan.Parse(MyConfiguration.AppSettings.Settings["ReceiveTimeout"].Value);
                        binding.SendTimeout = TimeSpan.Parse(MyConfiguration.AppSettings.Settings["SendTimeout"].Value);
                        // Parsed as int, so values above Int32.MaxValue fail here even though the
                        // property itself is a long.
                        binding.MaxReceivedMessageSize = int.Parse(MyConfiguration.AppSettings.Settings["MaxReceivedMessageSize"].Value);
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
                // A null check is the "not loaded" test here, so an empty configured address is
                // cached and returned as-is.
                if (m_NetTcpAddress == null)
                {
                    m_NetTcpAddress = MyConfiguration.AppSettings.Settings["NetTcpAddress"].Value;
                }

                return m_NetTcpAddress;
            }
        }

        public static int MaxItemsInObjectGraph
        {
            get
            {
                // Values of zero or less mean "not loaded yet"; the field starts at -1 for that
                // reason.
                if (m_MaxItemsInObjectGraph <= 0)
                {
                    // TryParse writes straight into the cached field, so a failed parse leaves 0
                    // there until the default replaces it. For example, "abc" or "0" gives 65536,
                    // and "131072" is kept.
                    if (int.TryParse(MyConfiguration.AppSettings.Settings["MaxItemsInObjectGraph"].Value, out m_MaxItemsInObjectGraph) == false || m_MaxItemsInObjectGraph <= 0)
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
                if (m_CheckIfSubscribeTimerInterval <= 0)
                {
                    // Same pattern as MaxItemsInObjectGraph. For example, "-10" is rejected and
                    // becomes 5000.
                    if (int.TryParse(MyConfiguration.AppSettings.Settings["CheckIfSubscribe_TimerInterval"].Value, out m_CheckIfSubscribeTimerInterval) == false || m_CheckIfSubscribeTimerInterval <= 0)
                    {
                        m_CheckIfSubscribeTimerInterval = 5000;
                    }
                }

                return m_CheckIfSubscribeTimerInterval;
            }
        }
        public static int HeartbeatInterval
        {
            get
            {
                if (m_HeartbeatInterval <= 0)
                {
                    // Same pattern again, with a fallback of 5000 for a missing number or a number
                    // that is not positive.
                    if (int.TryParse(MyConfiguration.AppSettings.Settings["HeartbeatInterval"].Value, out m_HeartbeatInterval) == false || m_HeartbeatInterval <= 0)
                    {
                        m_HeartbeatInterval = 5000;
                    }
                }

                return m_HeartbeatInterval;
            }
        }
        #endregion
    }
}
