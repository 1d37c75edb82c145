using System;

namespace CommonUI.Models
{
    /// <summary>
    /// An entry of a check list: an entity, its type, its shown name and whether it is checked.
    /// </summary>
    public class EntityWrapper : BaseModel
    {
        private bool m_IsSelected;

        public Type Type { get; set; }

        public object Value { get; set; }

        public string DisplayName { get; set; }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
