/*
 * Supplies the net.tcp binding and endpoint address that clients use to reach the communications
 * service. Each is built on first access and then cached in a static field for the rest of the
 * process, and the address comes from the appSettings of this assembly's own configuration file.
 */
using log4net;
using System;
using System.Configuration;
using System.Reflection;
using System.ServiceModel;

namespace Renrelor.NGS.Core.Client
{
    internal static class BaseCommunication
    {
        private static readonly ILog m_logger = LogManager.GetLogger(typeof(BaseCommunication));

        #region setters and getter
        private static Configuration m_Configuration;
        /// <summary>
        /// Opens the configuration file tied to this assembly's location, which need not be the
        /// host application's, and reuses it for later reads.
        /// </summary>
        private static Configuration MyConfiguration
        {
            get
            {
                if(m_Configuration == null)
                {
                    m_Configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                }
                return m_Configuration;
            }
        }

        private static NetTcpBinding m_NetTcpBinding;
        public static NetTcpBinding NetTcpBinding
        {
            get
            {
                if(m_NetTcpBinding == null)
                {
                    try
                    {
                        // If the named binding section fails to load for any reason, a default
                        // binding with security turned off is used, so callers still get a
                        // binding.
                        m_NetTcpBinding = new NetTcpBinding("NetTcpBinding_ICommunicationsService");
                    }
                    catch(Exception)
                    {
                        m_logger.Debug("Failed to get NetTcpBinding from app.config, You need to add NetTcpBinding_ICommunicationsService to the app.config.");
                        m_NetTcpBinding = new NetTcpBinding();
                        m_NetTcpBinding.Security.Mode = SecurityMode.None;
                        m_logger.Info("Load the default NetTcpBinding parameter from Renrelor.Common app.config");
                    }
                }
                return m_NetTcpBinding;
            }
        }

        private static string m_NetTcpAddress;

        public static string NetTcpAddress
        {
            get
            {
                if(m_NetTcpAddress == null)
                {
                    // If the NetTcpAddress key is absent, the indexer yields null and reading
                    // Value throws.
                    m_NetTcpAddress = MyConfiguration.AppSettings.Settings["NetTcpAddress"].Value;
                }
                return m_NetTcpAddress;
            }
        }
        #endregion
    }
}
