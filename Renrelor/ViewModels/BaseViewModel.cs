/*
 * Base for view models: the property setters raise PropertyChanged so bound views refresh, and two
 * Prism commands close windows. One command closes the Window passed as its parameter. The other
 * queues a close, on the application dispatcher, of whichever
 * ContentWrapperWindow.CurrentContentWrapperWindow exists when the queued delegate runs. Derived
 * classes extend cleanup by overriding Dispose(bool).
 */
using System;
using System.ComponentModel;
using System.Windows;
using Renrelor.Views;
using log4net;
using Microsoft.Practices.Prism.Commands;
using System.Reflection;

namespace Renrelor.ViewModels
{
    public class BaseViewModel: INotifyPropertyChanged, IDisposable
    {
        public BaseViewModel()
        {
            // The commands are created in the constructor so they exist before any view binds to
            // them.
            CloseWrapperWindowCommand = new DelegateCommand<Window>((window) => CloseWindow(window));
            CloseContentControlCommand = new DelegateCommand(CloseContentControl);
        }

        public DelegateCommand<Window> CloseWrapperWindowCommand { get; set; }
        public DelegateCommand CloseContentControlCommand { get; set; }

        private BaseViewModel m_CurrentWrapperViewModel;
        public BaseViewModel CurrentWrapperViewModel
        {
            get { return m_CurrentWrapperViewModel; }
            set
            {
                m_CurrentWrapperViewModel = value;
                // Raised on every set, even when the new value equals the old one.
                OnPropertyChanged("CurrentWrapperViewModel");
            }
        }

        private string m_WrapperWindowTitle;
        public string WrapperWindowTitle
        {
            get { return m_WrapperWindowTitle; }
            set
            {
                m_WrapperWindowTitle = value;
                OnPropertyChanged("WrapperWindowTitle");
            }
        }

        private bool m_IsWindowBusy;
        public bool IsWindowBusy
        {
            get { return m_IsWindowBusy; }
            set
            {
                m_IsWindowBusy = value;
                OnPropertyChanged("IsWindowBusy");
            }
        }

        /// <summary>
        /// A null parameter, such as a command invoked without a CommandParameter, does nothing.
        /// </summary>
        void CloseWindow(Window window)
        {
            if (window != null)
                window.Close();
        }

        private void CloseContentControl()
        {
            try
            {
                // BeginInvoke returns at once, and the null check runs later on the UI thread. The
                // catch covers only failures while queuing, not exceptions thrown inside the
                // delegate.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    (System.Threading.ThreadStart)(delegate ()
                        {
                            if (ContentWrapperWindow.CurrentContentWrapperWindow != null)
                                ContentWrapperWindow.CurrentContentWrapperWindow.Close();
                        }));
            }
            catch (Exception ex)
            {
                m_Logger.Error(ex.Message);
                m_Logger.Error(ex.StackTrace);
            }
        }

        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Implementations of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the handler to a local keeps it from becoming null between the check and the
            // call if the last subscriber detaches.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region Implementations of IDisposable


        protected bool disposed;

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from calling Dispose(false) after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposing is true when called from Dispose() and false when called from the finalizer;
        /// the flag is set on every call, repeat calls included.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                
            }
            disposed = true;
        }

        ~BaseViewModel()
        {
            Dispose(false);
        }
        #endregion
    }
}
