/*
 * Shows a draggable custom message box window bound to a RenrelorMessageBoxViewModel. It can be
 * shown directly through Show, or through the two Invoke wrappers that queue Show on the
 * application dispatcher. Show creates the view model and the window, and picks as owner the last
 * visible window in the application's window list. If that attempt throws, it retries with the
 * main window as owner. The window listens to its view model so that a DialogResult of false
 * closes it, and a left-button press anywhere on it starts a drag.
 */
using log4net;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Renrelor.Views
{
    /// <summary>
    /// RenrelorMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class RenrelorMessageBox : Window
    {
        #region Constructors And Destructor

        /// <summary>
        /// InitializeComponent must run first because it creates the named element that the drag
        /// setup reads.
        /// </summary>
        public RenrelorMessageBox()
        {
            InitializeComponent();
            AttachDragMoveToCostumeWindow();
            // OK closes the window itself; Cancel and the close button only set the view model's
            // DialogResult to false, so the window closes here.
            DataContextChanged += (sender, e) =>
            {
                // The as-cast yields null for any other DataContext type, and then no handler is
                // attached.
                var viewModel = e.NewValue as ViewModels.RenrelorMessageBoxViewModel;
                if (viewModel != null)
                    viewModel.PropertyChanged += (o, args) =>
                    {
                        // Setting DialogResult to true or back to null does not close the window
                        // here.
                        if (args.PropertyName == "DialogResult" && viewModel.DialogResult == false)
                            Close();
                    };
            };
        }

        #endregion Constructors And Destructor

        #region Methods

        private void AttachDragMoveToCostumeWindow()
        {

            // The XAML gives the window the name RenrelorMessageBoxView, so the whole window
            // surface starts a drag.
            m_FrameworkElement = RenrelorMessageBoxView;

            if (m_FrameworkElement != null)
            {
                m_FrameworkElement.MouseLeftButtonDown += new MouseButtonEventHandler(MouseLeftButtonDownHandler);
            }
        }

        private void MouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left mouse button is pressed. That holds here because
            // it runs from the MouseLeftButtonDown event.
            DragMove();
        }


        /// <summary>
        /// Builds a message box owned by the topmost visible window and shows it modally or
        /// modelessly. If that fails, it retries once with the main window as owner and logs a
        /// second failure. Returns the view model's dialog result for a modal box (true for OK,
        /// false for Cancel, null when closed otherwise), and false for a modeless box or after a
        /// logged failure.
        /// </summary>
        public static bool? Show(string message, string icon, ViewModels.RenrelorMessageBoxViewModel.MessageBoxButtonsOptions messageBoxButtonsOptions, bool isShowDialog)
        {
            try
            {
                var renrelorMessageBoxViewModel = new ViewModels.RenrelorMessageBoxViewModel(message, icon, messageBoxButtonsOptions);
                var renrelorMessageBox = new RenrelorMessageBox();
                renrelorMessageBox.DataContext = renrelorMessageBoxViewModel;
                // Setting Owner can throw, for instance when the chosen window has never been
                // shown. The catch below then retries with the main window.
                renrelorMessageBox.Owner = GetLastVisibleWindow();

                if (isShowDialog)
                {
                    renrelorMessageBox.ShowDialog();
                    // ShowDialog blocks until the window closes, so the view model's result is
                    // final when it is read.
                    return renrelorMessageBoxViewModel.DialogResult;
                }
                else
                {
                    // Show returns at once, so a modeless box falls through to the final return
                    // false.
                    renrelorMessageBox.Show();
                }
            }
            catch
            {
                try
                {
                    // The retry builds a new view model and window rather than reusing the ones
                    // from the failed attempt.
                    var renrelorMessageBoxViewModel = new ViewModels.RenrelorMessageBoxViewModel(message, icon, messageBoxButtonsOptions);
                    var renrelorMessageBox = new RenrelorMessageBox();
                    renrelorMessageBox.DataContext = renrelorMessageBoxViewModel;
                    renrelorMessageBox.Owner = Application.Current.MainWindow;

                    if (isShowDialog)
                    {
                        renrelorMessageBox.ShowDialog();
                        return renrelorMessageBoxViewModel.DialogResult;
                    }
                    else
                    {
                        renrelorMessageBox.Show();
                    }
                }
                catch (Exception ex)
                {
                    m_Logger.Error("RenrelorMessageBox Show Exception:", ex);
                }
            }
            return false;
        }

        public static bool? ShowDialogInvoke(string message, string icon, ViewModels.RenrelorMessageBoxViewModel.MessageBoxButtonsOptions messageBoxButtonsOptions)
        {
            bool? dialogResult = null;
            try
            {
                // The delegate writes dialogResult on the dispatcher thread. The caller reads it
                // only after waiting for the operation.
                var dispatcherOperation = Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(
                    delegate
                    {
                        dialogResult = Show(message, icon, messageBoxButtonsOptions, true);
                    }));

                // Waiting is skipped when the operation has already completed or was aborted. An
                // aborted operation leaves dialogResult null.
                if (dispatcherOperation.Status == DispatcherOperationStatus.Pending || dispatcherOperation.Status == DispatcherOperationStatus.Executing)
                {
                    dispatcherOperation.Wait();
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("RenrelorMessageBox ShowDialogInvoke Exception:", ex);
                return false;
            }
            return dialogResult;
        }

        /// <summary>
        /// Dispatches the same way as ShowDialogInvoke but shows a modeless box. The wait ends once
        /// the box is shown, and a completed run yields false because Show returns false for
        /// modeless boxes.
        /// </summary>
        public static bool? ShowInvoke(string message, string icon, ViewModels.RenrelorMessageBoxViewModel.MessageBoxButtonsOptions messageBoxButtonsOptions)
        {
            bool? dialogResult = null;
            try
            {
                var dispatcherOperation = Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(
                   delegate
                   {
                       dialogResult = Show(message, icon, messageBoxButtonsOptions, false);
                   }));

                if (dispatcherOperation.Status == DispatcherOperationStatus.Pending || dispatcherOperation.Status == DispatcherOperationStatus.Executing)
                {
                    dispatcherOperation.Wait();
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("RenrelorMessageBox ShowInvoke Exception:", ex);
                return false;
            }
            return dialogResult;
        }

        /// <summary>
        /// Walks the Windows collection from the newest entry backwards and stops at the first
        /// Visible window, never going below index 0. For example, with three windows where index 2
        /// is hidden and index 1 is visible, it returns index 1. With none visible, it returns
        /// index 0 whatever its visibility.
        /// </summary>
        private static Window GetLastVisibleWindow()
        {
            if (Application.Current.Windows == null || Application.Current.Windows.Count == 0)
            {
                return Application.Current.MainWindow;
            }

            var i = Application.Current.Windows.Count - 1;
            while (i > 0 && Application.Current.Windows[i].Visibility != Visibility.Visible)
            {
                i--;
            }
            return Application.Current.Windows[i];
        }

        #endregion Methods

        #region Constants

        public const string MessageBoxState_Success = "Success";
        public const string MessageBoxState_Error = "Error";
        public const string MessageBoxState_Warning = "Warning";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Holds the element whose MouseLeftButtonDown starts a drag. It is set once in
        /// AttachDragMoveToCostumeWindow.
        /// </summary>
        private FrameworkElement m_FrameworkElement;
        /// <summary>
        /// Logger named after this class, obtained through reflection on the declaring type.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
