using System.Windows;
using System.Windows.Controls;

namespace CommonUI.UserControls
{
    /// <summary>
    /// A tool tip with a header line above its content.
    /// </summary>
    public class HeaderedToolTip : ToolTip
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(HeaderedToolTip));

        static HeaderedToolTip()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderedToolTip), new FrameworkPropertyMetadata(typeof(HeaderedToolTip)));
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }
}
