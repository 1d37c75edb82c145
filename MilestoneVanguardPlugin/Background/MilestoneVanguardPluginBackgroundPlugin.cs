using System;
using System.Linq;
using log4net;
using MilestoneVanguardPlugin.Admin;
using Renrelor.Core.Client;
using Renrelor.DAL.Common;
using VideoOS.Platform;
using VideoOS.Platform.Background;

namespace MilestoneVanguardPlugin.Background
{
    /// <summary>
    /// Runs in every environment of the host program: it connects the Core client to the server of
    /// the Vanguard item and writes the notifications the server pushes to the log.
    /// </summary>
    public class MilestoneVanguardPluginBackgroundPlugin : BackgroundPlugin
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(typeof(MilestoneVanguardPluginBackgroundPlugin));

        public override Guid Id
        {
            get { return MilestoneVanguardPluginDefinition.MilestoneVanguardPluginBackgroundPlugin; }
        }

        public override string Name
        {
            get { return "Vanguard background plugin"; }
        }

        public override void Init()
        {
            Item item = Configuration.Instance.GetItems(MilestoneVanguardPluginDefinition.MilestoneVanguardPluginKind).FirstOrDefault();
            string address = MilestoneVanguardPluginItemManager.GetProperty(item, MilestoneVanguardPluginItemManager.AddressProperty);
            if (string.IsNullOrEmpty(address))
            {
                m_Logger.Info("No Vanguard server is configured yet.");
                return;
            }
            CoreManager.GetInstance().OnNotificationActionChanged += OnNotificationAction;
            CoreManager.GetInstance().Initialize(address);
            m_Logger.Info("Listening to the notifications of the Vanguard server " + address);
        }

        public override void Close()
        {
            CoreManager.GetInstance().OnNotificationActionChanged -= OnNotificationAction;
        }

        private void OnNotificationAction(string sourceIP, NotificationEntity notification, string level)
        {
            m_Logger.InfoFormat("Vanguard notification from {0}: {1} ({2})", sourceIP, notification.ExceptionName, level);
        }
    }
}
