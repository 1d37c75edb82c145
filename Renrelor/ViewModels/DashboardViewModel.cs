/*
 * Fills a dashboard with two top-ten column charts, two pie charts and a list of the busiest
 * active elements, all read from Globals.Instance.DALQueries. Each column chart is held in a
 * private list of series, and ten numbered properties expose the name and values of one entry
 * each, reading null when the list is shorter. The two loaders run on worker tasks, build their
 * lists and collections locally, then swap them in and raise change notifications for every
 * numbered property. Only LoadActiveElements takes a lock.
 */
using CommonUI.Models;
using Renrelor.DAL.Common;
using Renrelor.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Renrelor.ViewModels
{
    public class DashboardViewModel : BaseDashboardViewModel
    {
        /// <summary>
        /// Only replaced as a whole by LoadTopData, never changed in place. It starts empty, so
        /// every numbered conversation property reads null until the first load finishes.
        /// </summary>
        private List<ColumnSeriesItem> m_TopConversationsThroughput = new List<ColumnSeriesItem>();
        /// <summary>
        /// TitleN returns the Name of entry N-1 and ThroughputN returns its Items, or null when the
        /// list has fewer than N entries. For example, with 3 entries, Title3 is the third name and
        /// Title4 is null.
        /// </summary>
        public string TopConversationsThroughputTitle1 { get { if (m_TopConversationsThroughput.Count > 0) return m_TopConversationsThroughput[0].Name; else return null; } }
        public string TopConversationsThroughputTitle2 { get { if (m_TopConversationsThroughput.Count > 1) return m_TopConversationsThroughput[1].Name; else return null; } }
        public string TopConversationsThroughputTitle3 { get { if (m_TopConversationsThroughput.Count > 2) return m_TopConversationsThroughput[2].Name; else return null; } }
        public string TopConversationsThroughputTitle4 { get { if (m_TopConversationsThroughput.Count > 3) return m_TopConversationsThroughput[3].Name; else return null; } }
        public string TopConversationsThroughputTitle5 { get { if (m_TopConversationsThroughput.Count > 4) return m_TopConversationsThroughput[4].Name; else return null; } }
        public string TopConversationsThroughputTitle6 { get { if (m_TopConversationsThroughput.Count > 5) return m_TopConversationsThroughput[5].Name; else return null; } }
        public string TopConversationsThroughputTitle7 { get { if (m_TopConversationsThroughput.Count > 6) return m_TopConversationsThroughput[6].Name; else return null; } }
        public string TopConversationsThroughputTitle8 { get { if (m_TopConversationsThroughput.Count > 7) return m_TopConversationsThroughput[7].Name; else return null; } }
        public string TopConversationsThroughputTitle9 { get { if (m_TopConversationsThroughput.Count > 8) return m_TopConversationsThroughput[8].Name; else return null; } }
        public string TopConversationsThroughputTitle10 { get { if (m_TopConversationsThroughput.Count > 9) return m_TopConversationsThroughput[9].Name; else return null; } }
        /// <summary>
        /// These return the entry's own Items list, not a copy, so a chart bound here sees the list
        /// that the loader built.
        /// </summary>
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput1 { get { if (m_TopConversationsThroughput.Count > 0) return m_TopConversationsThroughput[0].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput2 { get { if (m_TopConversationsThroughput.Count > 1) return m_TopConversationsThroughput[1].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput3 { get { if (m_TopConversationsThroughput.Count > 2) return m_TopConversationsThroughput[2].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput4 { get { if (m_TopConversationsThroughput.Count > 3) return m_TopConversationsThroughput[3].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput5 { get { if (m_TopConversationsThroughput.Count > 4) return m_TopConversationsThroughput[4].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput6 { get { if (m_TopConversationsThroughput.Count > 5) return m_TopConversationsThroughput[5].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput7 { get { if (m_TopConversationsThroughput.Count > 6) return m_TopConversationsThroughput[6].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput8 { get { if (m_TopConversationsThroughput.Count > 7) return m_TopConversationsThroughput[7].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput9 { get { if (m_TopConversationsThroughput.Count > 8) return m_TopConversationsThroughput[8].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopConversationsThroughput10 { get { if (m_TopConversationsThroughput.Count > 9) return m_TopConversationsThroughput[9].Items; else return null; } }

        /// <summary>
        /// Has the same shape as the conversation list. LoadActiveElements fills it with up to ten
        /// single-value series, one per IP address, ranked by day total.
        /// </summary>
        private List<ColumnSeriesItem> m_TopElementsThroughput = new List<ColumnSeriesItem>();
        public string TopElementsThroughputTitle1 { get { if (m_TopElementsThroughput.Count > 0) return m_TopElementsThroughput[0].Name; else return null; } }
        public string TopElementsThroughputTitle2 { get { if (m_TopElementsThroughput.Count > 1) return m_TopElementsThroughput[1].Name; else return null; } }
        public string TopElementsThroughputTitle3 { get { if (m_TopElementsThroughput.Count > 2) return m_TopElementsThroughput[2].Name; else return null; } }
        public string TopElementsThroughputTitle4 { get { if (m_TopElementsThroughput.Count > 3) return m_TopElementsThroughput[3].Name; else return null; } }
        public string TopElementsThroughputTitle5 { get { if (m_TopElementsThroughput.Count > 4) return m_TopElementsThroughput[4].Name; else return null; } }
        public string TopElementsThroughputTitle6 { get { if (m_TopElementsThroughput.Count > 5) return m_TopElementsThroughput[5].Name; else return null; } }
        public string TopElementsThroughputTitle7 { get { if (m_TopElementsThroughput.Count > 6) return m_TopElementsThroughput[6].Name; else return null; } }
        public string TopElementsThroughputTitle8 { get { if (m_TopElementsThroughput.Count > 7) return m_TopElementsThroughput[7].Name; else return null; } }
        public string TopElementsThroughputTitle9 { get { if (m_TopElementsThroughput.Count > 8) return m_TopElementsThroughput[8].Name; else return null; } }
        public string TopElementsThroughputTitle10 { get { if (m_TopElementsThroughput.Count > 9) return m_TopElementsThroughput[9].Name; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput1 { get { if (m_TopElementsThroughput.Count > 0) return m_TopElementsThroughput[0].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput2 { get { if (m_TopElementsThroughput.Count > 1) return m_TopElementsThroughput[1].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput3 { get { if (m_TopElementsThroughput.Count > 2) return m_TopElementsThroughput[2].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput4 { get { if (m_TopElementsThroughput.Count > 3) return m_TopElementsThroughput[3].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput5 { get { if (m_TopElementsThroughput.Count > 4) return m_TopElementsThroughput[4].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput6 { get { if (m_TopElementsThroughput.Count > 5) return m_TopElementsThroughput[5].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput7 { get { if (m_TopElementsThroughput.Count > 6) return m_TopElementsThroughput[6].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput8 { get { if (m_TopElementsThroughput.Count > 7) return m_TopElementsThroughput[7].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput9 { get { if (m_TopElementsThroughput.Count > 8) return m_TopElementsThroughput[8].Items; else return null; } }
        public List<KeyValuePair<string, Int64>> TopElementsThroughput10 { get { if (m_TopElementsThroughput.Count > 9) return m_TopElementsThroughput[9].Items; else return null; } }

        /// <summary>
        /// Protocol throughput slices, replaced as a whole by LoadTopData.
        /// </summary>
        private ObservableCollection<PieSliceProtocolModel> m_PieChartData;
        public ObservableCollection<PieSliceProtocolModel> PieChartData
        {
            get { return m_PieChartData; }
            set
            {
                m_PieChartData = value;
                OnPropertyChanged("PieChartData");
            }
        }

        /// <summary>
        /// One slice per top-data row, sized by its flow count, replaced as a whole by LoadTopData.
        /// </summary>
        private ObservableCollection<PieSliceProtocolModel> m_FlowsPieChartData;
        public ObservableCollection<PieSliceProtocolModel> FlowsPieChartData
        {
            get { return m_FlowsPieChartData; }
            set
            {
                m_FlowsPieChartData = value;
                OnPropertyChanged("FlowsPieChartData");
            }
        }

        /// <summary>
        /// After a load it holds at most ten components, with the highest LastThroughput first.
        /// </summary>
        private ObservableCollection<AllowedComponentEntity> m_ActiveElementsCollection = new ObservableCollection<AllowedComponentEntity>();
        public ObservableCollection<AllowedComponentEntity> ActiveElementsCollection
        {
            get { return m_ActiveElementsCollection; }
            set
            {
                m_ActiveElementsCollection = value;
                OnPropertyChanged("ActiveElementsCollection");
            }
        }

        public DashboardViewModel()
        {
            // UpdateGUI is inherited from the base class; the dashboard's data is filled only
            // through the two load overrides below.
            UpdateGUI();
        }

        /// <summary>
        /// Runs the query off the calling thread; the lock serializes overlapping reloads of this
        /// view model.
        /// </summary>
        protected override void LoadActiveElements()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // The lock object is this view model, not the collection, which the setter below
                // replaces.
                lock (this)
                {
                    // The query result is copied into a local collection once, so the two
                    // orderings below rank the same items.
                    var allowedComponents = Globals.Instance.DALQueries.AllowedComponents;
                    ObservableCollection<AllowedComponentEntity> AllowedComp = new ObservableCollection<AllowedComponentEntity>();
                    List<Renrelor.ViewModels.BaseDashboardViewModel.ColumnSeriesItem> TopElementsThroughputTemp = new List<ColumnSeriesItem>();

                    foreach (var item in allowedComponents)
                    {
                        AllowedComp.Add(item);
                    }

                    // If fewer than ten components exist, Take returns all of them.
                    // OrderByDescending is stable, so components with equal LastThroughput keep
                    // their query order.
                    ActiveElementsCollection = new ObservableCollection<AllowedComponentEntity>(
                        AllowedComp.OrderByDescending(a => a.LastThroughput).Take(10)
                    );                   

                    // The chart is ranked separately by TotalDayThroughput, so its elements can
                    // differ from those in ActiveElementsCollection, which is ranked by
                    // LastThroughput.
                    foreach (var item in AllowedComp.OrderByDescending(a => a.TotalDayThroughput).Take(10))
                    {
                        List<KeyValuePair<string, Int64>> seriesItems = new List<KeyValuePair<string, Int64>>();
                        // Each series has one point with an empty label, holding the element's day
                        // total; the element is named by the series Name instead.
                        seriesItems.Add(new KeyValuePair<string, Int64>("", item.TotalDayThroughput));

                        TopElementsThroughputTemp.Add(new ColumnSeriesItem
                        {
                            Name = item.IPAddress,
                            Items = seriesItems
                        });                      
                    }

                    // The new list is stored before the notifications below, so the getters they
                    // trigger read the fresh data.
                    m_TopElementsThroughput = TopElementsThroughputTemp;
                    // All ten slots are notified, so when a reload returns fewer items, the slots
                    // above the new count read null instead of keeping their previous values.
                    for (int i = 1; i <= 10; i++)
                    {
                        // Notifications are raised from the worker task, not the thread that
                        // started the load.
                        OnPropertyChanged("TopElementsThroughput" + i);
                        OnPropertyChanged("TopElementsThroughputTitle" + i);
                    }
                }
            });            
        }

        protected override void LoadTopData()
        {
            // Unlike LoadActiveElements, this loader takes no lock. Each reload builds fresh
            // collections and overwrites the previous ones when it finishes.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {                
                List<Renrelor.ViewModels.BaseDashboardViewModel.ColumnSeriesItem> TopConversationsThroughputTemp = new List<ColumnSeriesItem>();
                ObservableCollection<PieSliceProtocolModel> pieData = new ObservableCollection<PieSliceProtocolModel>();
                ObservableCollection<PieSliceProtocolModel> flowsData = new ObservableCollection<PieSliceProtocolModel>();

                // Rows are used in the order the query returns them, with no ranking or Take here.
                // Each row adds one conversation bar and one flows slice, and at most one protocol
                // slice.
                foreach (TopDataEntity topData in Globals.Instance.DALQueries.TopDatas)
                {
                    // Zero-throughput rows, and rows whose protocol is missing from Protocols, are
                    // left out of the protocol pie, but they still add a conversation bar and a
                    // flows slice.
                    if (topData.Throughput != 0 && Globals.Instance.DALQueries.Protocols.Any(item => item.ID == topData.ProtocolId))
                        pieData.Add(new PieSliceProtocolModel(Globals.Instance.DALQueries.Protocols.FirstOrDefault(item => item.ID == topData.ProtocolId).Protocol, topData.Throughput, true));

                    List<KeyValuePair<string, Int64>> seriesItems = new List<KeyValuePair<string, Int64>>();
                    // A single point with an empty label holds the row's conversation count, and
                    // the bar is named by ConversationsThroughputName.
                    seriesItems.Add(new KeyValuePair<string, Int64>("", topData.ConversationsThroughputCount));

                    TopConversationsThroughputTemp.Add(new ColumnSeriesItem
                    {
                        Name = topData.ConversationsThroughputName,
                        Items = seriesItems
                    });

                    // Flows slices pass false as the third constructor argument, where protocol
                    // slices pass true. Zero flow counts are not filtered out here.
                    flowsData.Add(new PieSliceProtocolModel(topData.IPName, topData.FlowsCount, false));
                }

                // The pie collections are replaced rather than cleared and refilled, so each chart
                // gets one change notification per reload.
                PieChartData = pieData;
                FlowsPieChartData = flowsData;
                m_TopConversationsThroughput = TopConversationsThroughputTemp;
                // Only the first ten conversation series are reachable through the numbered
                // properties; any beyond ten are stored but never shown. All ten slots are
                // notified, so slots above a smaller new count read null.
                for (int i = 1; i <= 10; i++)
                {
                    OnPropertyChanged("TopConversationsThroughput" + i);
                    OnPropertyChanged("TopConversationsThroughputTitle" + i);
                }
            });            
        }
    }
}
