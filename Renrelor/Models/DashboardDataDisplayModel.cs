/*
 * Holds one dashboard tile's data: a title, a count shown against a total as "count/total" text,
 * an error-icon flag and tooltip text. Each setter raises a change notification through the base
 * model so bound views refresh. The count and total setters also notify Data, because that text is
 * built from both fields.
 */
using CommonUI.Models;

namespace Renrelor.Models
{
    public class DashboardDataDisplayModel : BaseModel
    {
        private string m_Title;
        private int m_FromNumberOfItem;
        private int m_NumberOfItem;
        private bool m_ShowErrorIcon;

        private string m_TooltipHeader;
        private string m_TooltipContent;

        /// <summary>
        /// The count comes before the total in the argument order, and the icon flag is worked out
        /// only here. Example: numberOfItem 3 and fromNumberOfItem 5 give Data "3/5" and
        /// ShowErrorIcon true; 5 and 5 give "5/5" and false. Later changes to either count leave
        /// the flag as it was set here.
        /// </summary>
        public DashboardDataDisplayModel(string title, int numberOfItem, int fromNumberOfItem)
        {
            m_Title = title;
            m_FromNumberOfItem = fromNumberOfItem;
            m_NumberOfItem = numberOfItem;
            m_ShowErrorIcon = numberOfItem != fromNumberOfItem;
        }

        public string Title
        {
            get
            {
                return m_Title;
            }

            set
            {
                m_Title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Has no backing field. Reading it formats the two counts; assigning discards the value
        /// and only raises the Data notification, so bindings re-read the text.
        /// </summary>
        public string Data
        {
            get
            {
                return string.Format("{0}/{1}", m_NumberOfItem, m_FromNumberOfItem);
            }

            set
            {
                OnPropertyChanged("Data");
            }
        }

        public int FromNumberOfItem
        {
            get
            {
                return m_FromNumberOfItem;
            }

            set
            {
                m_FromNumberOfItem = value;
                OnPropertyChanged("FromNumberOfItem");
                OnPropertyChanged("Data");
            }
        }

        public int NumberOfItem
        {
            get
            {
                return m_NumberOfItem;
            }

            set
            {
                m_NumberOfItem = value;
                OnPropertyChanged("NumberOfItem");
                OnPropertyChanged("Data");
            }
        }

        public bool ShowErrorIcon
        {
            get
            {
                return m_ShowErrorIcon;
            }

            set
            {
                m_ShowErrorIcon = value;
                OnPropertyChanged("ShowErrorIcon");
            }
        }

        public string TooltipHeader
        {
            get
            {
                return m_TooltipHeader;
            }

            set
            {
                m_TooltipHeader = value;
                OnPropertyChanged("TooltipHeader");
            }
        }

        public string TooltipContent
        {
            get
            {
                return m_TooltipContent;
            }

            set
            {
                m_TooltipContent = value;
                OnPropertyChanged("TooltipContent");
            }
        }
    }
}
