/*
 * Backs a message dialog: the constructor fixes whether a Cancel button shows and what color the
 * text is, and three commands set DialogResult for the view to act on.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;

namespace Renrelor.ViewModels
{
    public class RenrelorMessageBoxViewModel : BaseViewModel
    {
        #region Private Members

        private String m_Message;
        private String m_MessageIcon;
        private Nullable<Boolean> m_DialogResult;
        private bool m_IsShowCancelButton;
        private SolidColorBrush m_TextColor;

        #endregion

        #region Ctor

        /// <summary>
        /// Only Ok and OkCancel are handled; any other value leaves the Cancel button hidden. The
        /// icon string is compared exactly, so only "Error" gives red text, and anything else, null
        /// included, gives white.
        /// </summary>
        public RenrelorMessageBoxViewModel(String message,String messageIcon,MessageBoxButtonsOptions messageBoxButtonsOptions)
        {
            m_Message = message;
            m_MessageIcon = messageIcon;

            if (messageBoxButtonsOptions == MessageBoxButtonsOptions.Ok)
            {
                m_IsShowCancelButton = false;
            }
            else if (messageBoxButtonsOptions == MessageBoxButtonsOptions.OkCancel)
            {
                m_IsShowCancelButton = true;
            }

            if (m_MessageIcon == "Error")
            {
                m_TextColor = Brushes.Red;
            }
            else
            {
                m_TextColor = Brushes.White;
            }

            InitializeCommands();
        }
        #endregion

        #region Public Properties

        public String MessageIcon
        {
            get { return m_MessageIcon; }
            set
            {
                m_MessageIcon = value;
                OnPropertyChanged("MessageIcon");
            }
        }

        public String Message
        {
            get { return m_Message; }
            set
            {
                m_Message = value;
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Null until OK or Cancel runs, then true or false.
        /// </summary>
        public Nullable<Boolean> DialogResult
        {
            get { return m_DialogResult; }
            set
            {
                m_DialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }

        public bool IsShowCancelButton
        {
            get { return m_IsShowCancelButton; }
            set
            {
                m_IsShowCancelButton = value;
                OnPropertyChanged("IsShowCancelButton");
            }
        }

        public SolidColorBrush TextColor
        {
            get { return m_TextColor; }
            set
            {
                m_TextColor = value;
                OnPropertyChanged("TextColor"); ;
            }
        }

        public DelegateCommand<Window> CloseMessageBoxCommand { get; set; }

        public DelegateCommand<Window> OKCommand { get; set; }

        public DelegateCommand<Window> CancelCommand { get; set; }
        #endregion

        #region Private Functions

        private void InitializeCommands()
        {
            // The close button and Cancel only set DialogResult to false, and the view closes on
            // it; OK also closes the window passed in.
            CloseMessageBoxCommand = new DelegateCommand<Window>(Cancel);
            OKCommand = new DelegateCommand<Window>(OK);
            CancelCommand = new DelegateCommand<Window>(Cancel);
        }

        private void CloseWindow(Window window)
        {
            if (window != null)
            {
                window.Close();
            }
        }

        private void Cancel(Window window)
        {
            DialogResult = false;
        }

        /// <summary>
        /// The result is set before the window closes, so it is already true when the close
        /// happens; a null window only sets the result.
        /// </summary>
        private void OK(Window window)
        {
            DialogResult = true;
            CloseWindow(window);
        }
        #endregion

        /// <summary>
        /// Values start at 1, so default(MessageBoxButtonsOptions) is 0 and matches neither member.
        /// </summary>
        public enum MessageBoxButtonsOptions
        {
            Ok = 1,
            OkCancel =2
        }
    }
}
