/*
 * Hosts content in a window owned by the most recently visible application window, draggable by
 * pressing the left button anywhere on WrapperView, and closable with Escape. The constructor sets
 * the owner, wires the drag handler, moves focus into the content once loaded, and starts a
 * stopwatch that times the session.
 */
namespace Renrelor.Views
{
    using log4net;
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// ContentWrapperView View interaction logic
    /// </summary>
    public partial class ContentWrapperWindow : Window
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static and shared by every instance; Escape closes whichever window this field holds, so
        /// it must be assigned before Escape is pressed or the call throws a
        /// NullReferenceException.
        /// </summary>
        public static ContentWrapperWindow CurrentContentWrapperWindow = null;

        private FrameworkElement m_FrameworkElement;
        private Stopwatch sessionStopWatch = new Stopwatch();

        /// <summary>
        /// Content wrapper window constructor
        /// </summary>
        public ContentWrapperWindow()
        {
            InitializeComponent();
            // An owned window stays above its owner in WPF and is minimized along with it.
            Owner = GetLastVisibleWindow();
            AttachDragMoveToCostumeWindow();

            Loaded += (object sender, RoutedEventArgs e) =>
            {
                // Moving focus to the next tab stop gives keyboard input, including Escape for
                // WrapperView_KeyUp, a focused element inside the window.
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            };

            sessionStopWatch.Start();
        }

        /// <summary>
        /// GetLastVisibleWindow
        /// </summary>
        /// <returns>Last visible window</returns>
        private Window GetLastVisibleWindow()
        {
            try
            {
                if (Application.Current.Windows == null || Application.Current.Windows.Count == 0)
                {
                    return Application.Current.MainWindow;
                }

                // Scans from the newest window downward and stops at index 0 without testing it.
                // For example, with three windows of which only index 0 is visible, i goes 2, 1, 0
                // and Windows[0] is returned.
                int i = Application.Current.Windows.Count - 1;
                while (i > 0 && Application.Current.Windows[i].Visibility != Visibility.Visible) i--;
                return Application.Current.Windows[i];
            }
            catch (Exception ex)
            {
                m_Logger.Error("GetLastVisibleWindow Exception:", ex);
                return Application.Current.MainWindow;
            }
        }

        /// <summary>
        /// AttachDragMoveToCostumeWindow
        /// </summary>
        private void AttachDragMoveToCostumeWindow()
        {
            m_FrameworkElement = WrapperView;

            if (m_FrameworkElement != null)
            {
                m_FrameworkElement.MouseLeftButtonDown += MouseLeftButtonDownHandler;
            }
        }

        /// <summary>
        /// MouseLeftButtonDown event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Mouse button event args</param>
        private void MouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, which holds because this runs only
            // from MouseLeftButtonDown.
            DragMove();
        }

        /// <summary>
        /// Window KeyUp event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Key event args</param>
        private void WrapperView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CurrentContentWrapperWindow.Close();
            }
        }
    }
}
