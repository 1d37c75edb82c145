/*
 * Shows the ports of one selected switch. The switch list comes from the DAL switch
 * configurations, and choosing a switch gathers its SwitchMAC rows and splits them into two port
 * columns. A SwitchMAC change rebuilds the columns only when NeedToReload finds that the selected
 * switch's rows differ from the last snapshot it stored. A SwitchConfiguration change reloads the
 * switch list only while nothing is selected. This class's change handler is registered in
 * addition to the base class handler and, unlike it, does not check IsViewModelShown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;

using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using static Renrelor.DAL.Common.Enums;

using Renrelor.Models;
using Renrelor.Utilities;


namespace Renrelor.ViewModels
{
    public class Dashboard3ViewModel : BaseDashboardViewModel
    {
        #region Private Members
        private ObservableCollection<SwitchConfigurationEntity> m_SwitchCollection;
        /// <summary>
        /// Snapshot of the selected switch's SwitchMAC rows from the last NeedToReload call that
        /// returned true; it is not refreshed when the selection changes, so the first comparison
        /// after a new selection is made against the previous contents.
        /// </summary>
        private List<SwitchMACEntity> m_RefSwitchMACs = new List<SwitchMACEntity>();
        /// <summary>
        /// SwitchMAC rows of the selected switch; OnSelectedSwitchChanged clears and refills it,
        /// and LoadPorts reads it.
        /// </summary>
        private List<SwitchMACEntity> m_CurrentSwitchMACs = new List<SwitchMACEntity>();

        public SwitchConfigurationEntity m_SelectedSwitch;
        private String m_SwitchIP;
        /// <summary>
        /// Ports alternate between the two lists: even positions go to Ports1 and odd positions to
        /// Ports2.
        /// </summary>
        private List<PortViewModel> m_Ports1 = new List<PortViewModel>();
        private List<PortViewModel> m_Ports2 = new List<PortViewModel>();

        #endregion

        #region Ctor

        public Dashboard3ViewModel()
        {
            m_SwitchCollection = new ObservableCollection<SwitchConfigurationEntity>();
            LoadSwitches();
            InitializeCommands();

            // A second subscription alongside the base class one; the base constructor has already
            // registered its handler, so on each event the base handler is invoked first.
            DALManager.GetInstance().OnDataBaseChanged += new ChangedDataBaseEventHandler(OnDataBaseChanged);
        }

        #endregion

        #region Public Properties

        public DelegateCommand SwitchStateCommand { get; set; }

        public SwitchConfigurationEntity SelectedSwitch
        {
            get { return m_SelectedSwitch; }
            // The port columns are rebuilt synchronously before PropertyChanged is raised. The
            // command null check lets the setter run before InitializeCommands has created
            // SwitchStateCommand.
            set
            {
                m_SelectedSwitch = value;
                OnSelectedSwitchChanged();
                OnPropertyChanged("SelectedSwitch");

                if (this.SwitchStateCommand != null)
                {
                    this.SwitchStateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public String SwitchIP
        {
            get { return m_SwitchIP; }
            set
            {
                m_SwitchIP = value;
                OnPropertyChanged("SwitchIP");
            }
        }

        public List<PortViewModel> Ports1
        {
            get { return m_Ports1; }
            set
            {
                m_Ports1 = value;
                OnPropertyChanged("Ports1");
            }
        }

        public List<PortViewModel> Ports2
        {
            get { return m_Ports2; }
            set
            {
                m_Ports2 = value;
                OnPropertyChanged("Ports2");
            }
        }
        public ObservableCollection<SwitchConfigurationEntity> SwitchCollection
        {
            get { return m_SwitchCollection; }
            set
            {
                m_SwitchCollection = value;
                OnPropertyChanged("SwitchCollection"); ;
            }
        }
        #endregion

        #region DAL Events

        private void OnDataBaseChanged(EntityTypes tableID)
        {
            switch (tableID)
            {
                case EntityTypes.SwitchConfiguration:

                    // The switch list is replaced only while nothing is selected; while a switch
                    // is selected, the list stays as loaded.
                    if (SelectedSwitch == null)
                    {
                        LoadSwitches();
                    }

                    break;
                case EntityTypes.SwitchMAC:
                    // When NeedToReload returns true, it has also stored the new snapshot.
                    if (NeedToReload() == true)
                    {
                        OnSelectedSwitchChanged();
                    }

                    break;
            }
        }
        #endregion

        #region Private Functions

        private void InitializeCommands()
        {
            SwitchStateCommand = new DelegateCommand(SwitchState, CanShowSwitchState);
        }

        /// <summary>
        /// Enables SwitchStateCommand only while a switch is selected; the SelectedSwitch setter
        /// raises CanExecuteChanged to keep this current.
        /// </summary>
        private bool CanShowSwitchState()
        {
            if (m_SelectedSwitch != null)
            {
                return true;
            }
            return false;
        }

        private void LoadSwitches()
        {
            // Locks on the instance, so concurrent callers build and assign the switch collection
            // one at a time.
            lock (this)
            {
                ObservableCollection<SwitchConfigurationEntity> producedSwitchCollection = new ObservableCollection<SwitchConfigurationEntity>();

                foreach (SwitchConfigurationEntity switchConfigurationEntity in Globals.Instance.DALQueries.SwitchConfigurations)
                {
                    producedSwitchCollection.Add(switchConfigurationEntity);
                }

                SwitchCollection = producedSwitchCollection;
            }
        }

        /// <summary>
        /// Example: 5 ports put positions 0, 2 and 4 in Ports1 and positions 1 and 3 in Ports2.
        /// Padding then adds 47 null-backed PortViewModels (23 to Ports1 and 24 to Ports2), so each
        /// ends with 26. With 52 or more ports no padding is added.
        /// </summary>
        private void LoadPorts()
        {
            List<PortViewModel> producedPorts1 = new List<PortViewModel>();
            List<PortViewModel> producedPorts2 = new List<PortViewModel>();

            int portsCount = 0;
            foreach (SwitchMACEntity switchPort in m_CurrentSwitchMACs)
            {
                // SelectedSwitch.ID is read only when rows exist; with no selection the list has
                // just been cleared, so the loop body never runs.
                if (SelectedSwitch.ID == switchPort.SwitchId)
                {
                    if (portsCount % 2 == 0)
                    {
                        producedPorts1.Add(new PortViewModel(switchPort));
                        portsCount++;
                    }
                    else
                    {
                        producedPorts2.Add(new PortViewModel(switchPort));
                        portsCount++;
                    }
                }
            }

            while (portsCount < 52)
            {
                if (portsCount % 2 == 0)
                {
                    producedPorts1.Add(new PortViewModel(null));
                }
                else
                {
                    producedPorts2.Add(new PortViewModel(null));
                }
                portsCount++;
            }

            Ports1 = producedPorts1;
            Ports2 = producedPorts2;
        }

        private void OnSelectedSwitchChanged()
        {
            // Clears m_CurrentSwitchMACs and refills it from the full SwitchMAC query, filtered to
            // the selected ID. With no selection the label reads "No Selected switch" and all 52
            // ports are placeholders.
            SwitchConfigurationEntity currentSelectedSwitch = m_SelectedSwitch;
            SwitchIP = currentSelectedSwitch == null ? "No Selected switch" : currentSelectedSwitch.IP + " - " + currentSelectedSwitch.Description;

            m_CurrentSwitchMACs.Clear();

            if (m_SelectedSwitch != null)
            {
                foreach (SwitchMACEntity switchPort in DALManager.GetInstance().Queries.SwitchMACs)
                {
                    if (m_SelectedSwitch.ID == switchPort.SwitchId)
                    {
                        m_CurrentSwitchMACs.Add(switchPort);
                    }
                }
            }

            LoadPorts();
        }

        private void SwitchState()
        {
        }

        /// <summary>
        /// Returns false only when a switch is selected, its row count equals the snapshot count,
        /// and every row matches a snapshot row by ID with the same six link, MAC and port status
        /// values. Any other outcome, including no selection or a logged exception, stores the rows
        /// gathered so far as the new snapshot and returns true.
        /// </summary>
        private bool NeedToReload()
        {
            List<SwitchMACEntity> newSwitchPorts = new List<SwitchMACEntity>();

            try
            {
                if (this.SelectedSwitch != null)
                {
                    foreach (SwitchMACEntity switchPort in DALManager.GetInstance().Queries.SwitchMACs)
                    {
                        if (this.SelectedSwitch.ID == switchPort.SwitchId)
                        {
                            newSwitchPorts.Add(switchPort);
                        }
                    }


                    if (newSwitchPorts.Count == m_RefSwitchMACs.Count)
                    {
                        bool isChanged = false;

                        foreach (SwitchMACEntity currPort in newSwitchPorts)
                        {
                            // Rows are matched by ID, so a change in order alone is not a change.
                            SwitchMACEntity refPort = m_RefSwitchMACs.FirstOrDefault(s => s.ID == currPort.ID);
                            if (refPort == null)
                            {
                                isChanged = true;
                                break;
                            }

                            if (refPort.CurrentLinkStatus != currPort.CurrentLinkStatus ||
                                refPort.CurrentMAC != currPort.CurrentMAC ||
                                refPort.CurrentPortStatus != currPort.CurrentPortStatus ||

                                refPort.RefLinkStatus != currPort.RefLinkStatus ||
                                refPort.RefMAC != currPort.RefMAC ||
                                refPort.RefPortStatus != currPort.RefPortStatus)
                            {
                                isChanged = true;
                                break;
                            }
                        }

                        if (isChanged == false)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                m_Logger.Error("NeedToReload : ", exception);
            }

            m_RefSwitchMACs = newSwitchPorts;
            return true;
        }
        #endregion
    }
}
