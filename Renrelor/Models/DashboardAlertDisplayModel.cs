/*
 * Holds what one dashboard alert tile shows. The brushes and the title are fixed when the tile is
 * built. The alert count and the two tooltip texts can be set later, and each of those setters
 * stores the value, then raises a change notification under the property's name through
 * BaseModel's OnPropertyChanged so that bound controls refresh. The constructor writes the count
 * field directly, so building a tile raises no notification.
 */
using System.Windows.Media;
using CommonUI.Models;

namespace Renrelor.Models
{
    /// <summary>
    /// Dashboard tile that counts the alerts of one level, in that level's colours.
    /// </summary>
    public class DashboardAlertDisplayModel : BaseModel
    {
        private int m_NumberOfAlerts;
        private string m_TooltipHeader;
        private string m_TooltipContent;

        public DashboardAlertDisplayModel(int numberOfAlerts, Brush background, Brush frame, string title)
        {
            m_NumberOfAlerts = numberOfAlerts;
            Background = background;
            Frame = frame;
            Title = title;
        }

        public Brush Background { get; private set; }

        public Brush Frame { get; private set; }

        public string Title { get; private set; }

        public int NumberOfAlerts
        {
            get { return m_NumberOfAlerts; }
            set
            {
                m_NumberOfAlerts = value;
                OnPropertyChanged("NumberOfAlerts");
            }
        }

        public string TooltipHeader
        {
            get { return m_TooltipHeader; }
            set
            {
                m_TooltipHeader = value;
                OnPropertyChanged("TooltipHeader");
            }
        }

        public string TooltipContent
        {
            get { return m_TooltipContent; }
            set
            {
                m_TooltipContent = value;
                OnPropertyChanged("TooltipContent");
            }
        }
    }
}
