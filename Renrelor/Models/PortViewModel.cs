/*
 * Turns one switch port record into what a port icon in the UI shows and does. The constructor
 * sorts the port once into a private state, which then picks the image, the menu text and whether
 * the menu is enabled; the tooltip reads the record directly. The toggle runs through a Prism
 * command on a background task. It checks the user's permission, asks the core service to flip the
 * port, then logs a manual switch event through the data layer. Every outcome other than success
 * is shown in a dialog.
 */
using System;
using System.Threading.Tasks;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using Renrelor.NGS.Core.Client;
using Renrelor.Utilities;
using Renrelor.ViewModels;
using Renrelor.Views;
using Microsoft.Practices.Prism.Commands;

namespace Renrelor.Models
{
    public class PortViewModel
    {
        public PortViewModel(SwitchMACEntity switchMAC)
        {
            // The command is created before the null check, so it exists even for a NoPort
            // instance.
            this.InitializeCommands();

            this.m_SwitchMAC = switchMAC;
            // The checks run in order and the first match wins: no record gives NoPort, then link
            // down gives Down, then an exception gives Event. Only after those does the port
            // status pick LinkOn or LinkOff.
            if (switchMAC == null)
            {
                this.m_Type = PortType.NoPort;
                return;
            }

            this.m_Type = PortType.Event; //default
            if (!switchMAC.CurrentLinkStatus)
            {
                this.m_Type = PortType.Down; //first check if this port is disabled
                return;
            }

            if (switchMAC.HasException)
            {
                this.m_Type = PortType.Event;
                return;
            }
            this.m_Type = switchMAC.CurrentPortStatus ? PortType.LinkOn : PortType.LinkOff;
        }

        public DelegateCommand EnableDisablePortCommand { get; set; }

        /// <summary>
        /// Null when there is no record. Otherwise there are two lines, for example "Port 5 Name:
        /// X" followed by "Current MAC: …  Ref MAC: …".
        /// </summary>
        public string ToolTip
        {
            get
            {
                if (this.m_SwitchMAC == null)
                {
                    return null;
                }

                return string.Format("Port {0} Name: {1}\r\nCurrent MAC: {2}\r\nRef MAC: {3}",
                    this.m_SwitchMAC.Port,
                    this.m_SwitchMAC.PortName,
                    this.m_SwitchMAC.CurrentMAC,
                    this.m_SwitchMAC.RefMAC);
            }
        }

        public string Image
        {
            get
            {
                // Any value not listed, in practice NoPort, falls to the default image.
                switch (this.m_Type)
                {
                    case PortType.Down:
                        return "pack://application:,,,/CommonUI;component/Images/SwitchTool/PortStatus_Down_30x30.png";
                    case PortType.Event:
                        return "pack://application:,,,/CommonUI;component/Images/SwitchTool/PortStatus_Event_30x30.png";
                    case PortType.LinkOff:
                        return "pack://application:,,,/CommonUI;component/Images/SwitchTool/PortStatus_LinkOFF_30x30.png";
                    case PortType.LinkOn:
                        return "pack://application:,,,/CommonUI;component/Images/SwitchTool/PortStatus_LinkON_30x30.png";
                    default:
                        return "pack://application:,,,/CommonUI;component/Images/SwitchTool/PortStatus_NoPort_30x30.png";
                }
            }
        }

        public string MenuItemHeader
        {
            get
            {
                // Every state except Down offers "Disable", including NoPort, whose menu item is
                // turned off by MenuItemEnable.
                return this.m_Type != PortType.Down ? "Disable Switch Port" : "Enable Switch Port";
            }
        }

        public bool MenuItemEnable
        {
            get
            {
                return this.m_Type != PortType.NoPort;
            }
        }

        /// <summary>
        /// Returns at once; the work runs on a thread-pool task. lock(this) makes two toggles on
        /// the same instance run one after the other rather than overlapping.
        /// </summary>
        public void EnableDisableSwitchPort()
        {
            Task.Factory.StartNew(
                () =>
                {
                    lock (this)
                    {
                        try
                        {
                            if (Globals.Instance.IsActionPermitted(Renrelor.DAL.Common.Enums.SecurityPermissions.SwtichPortControl))
                            {
                                NGSCoreClient ngsCoreClient = new NGSCoreClient(
                                    !string.IsNullOrEmpty(Globals.Instance.ItemIP) ? Globals .Instance.ItemIP : Globals.Instance.DB);
                                // Passes the current link status, not the target state.
                                ngsCoreClient.EnableDisableSwitchPort(this.m_SwitchMAC.SwitchId, this.m_SwitchMAC.PortName, this.m_SwitchMAC.CurrentLinkStatus);
                                string operation = "Enable";
                                // The label follows that status: a port whose link is up is logged
                                // as "Disable". Example: "Manual Disable on switch 3, port 7."
                                if (this.m_SwitchMAC.CurrentLinkStatus)
                                {
                                    operation = "Disable";
                                }
                                string comment = string.Format("Manual {0} on switch {1}, port {2}.", operation, this.m_SwitchMAC.SwitchId, this.m_SwitchMAC.PortName);
                                SwitchEventEntity switchEvent = new SwitchEventEntity(this.m_SwitchMAC.SwitchId, DateTime.UtcNow,
                                                                                      (int)Renrelor.DAL.Common.Enums.SwitchEventType.System,
                                                                                      (int)Renrelor.DAL.Common.Enums.UserActionEventType.Manuel,
                                                                                       comment);
                                // SetData takes a list, so the single event is wrapped in one.
                                System.Collections.Generic.List<Renrelor.DAL.Common.Entity> entites = new System.Collections.Generic.List<Entity>();
                                entites.Add(switchEvent);
                                // The event is written only after the service call returns; if
                                // that call throws, nothing is recorded. SetData reports a failed
                                // write by returning false, so the user is told here.
                                if (!DALManager.GetInstance().Queries.SetData(Renrelor.DAL.Common.Enums.ModificationType.Add,
                                      Renrelor.DAL.Common.Enums.EntityTypes.SwitchEvent, entites))
                                {
                                    RenrelorMessageBox.ShowDialogInvoke("The switch port was changed, but the event could not be recorded.", "Error", RenrelorMessageBoxViewModel.MessageBoxButtonsOptions.Ok);
                                }
                            }
                            else
                            {
                                RenrelorMessageBox.ShowDialogInvoke("No Permition for this operation.", "Warning", RenrelorMessageBoxViewModel.MessageBoxButtonsOptions.Ok);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure is shown to the user.
                            RenrelorMessageBox.ShowDialogInvoke("The switch port operation failed: " + ex.Message, "Error", RenrelorMessageBoxViewModel.MessageBoxButtonsOptions.Ok);
                            // Leaves the task after the dialog; nothing else runs after a failure.
                            return;
                        }
                    }
                });
        }

        /// <summary>
        /// NoPort means no record was given. Event covers a port whose link is up but flagged with
        /// an exception.
        /// </summary>
        private enum PortType
        {
            NoPort,
            Down,
            Event,
            LinkOff,
            LinkOn
        }

        /// <summary>
        /// Set only in the constructor, so the image and header show the state at construction.
        /// </summary>
        private PortType m_Type;
        private SwitchMACEntity m_SwitchMAC;

        private void InitializeCommands()
        {
            // No can-execute delegate is given, so the command is always executable.
            this.EnableDisablePortCommand = new DelegateCommand(this.EnableDisableSwitchPort);
        }
    }
}
