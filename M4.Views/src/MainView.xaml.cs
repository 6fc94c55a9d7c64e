using System;
using System.Windows.Controls;
using System.Windows;
using GALNOTIA.Common;
using GALNOTIA.Common.Log;
using System.Windows.Input;
using GALNOTIA.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using GALNOTIA.ViewModelInterfaces.Classes;


namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView
    {
        /// <summary>
        /// Instantiating EventToCommand once in the static constructor forces the MVVM Light
        /// command assembly to load before the XAML that references it is parsed.
        /// </summary>
        static MainView()
        {
            new GalaSoft.MvvmLight.Command.EventToCommand();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MainView()
        {
            // A failure in InitializeComponent is logged and swallowed, so the window is still
            // constructed and the close message is still registered, possibly with a partially
            // built visual tree.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Logger.Log(NLog.LogLevel.Fatal, "** - Failed to load mainwindow"); // english, no localization needed
                Logger.Log(NLog.LogLevel.Fatal, ex.Message);
                // The inner exception message is logged separately because XAML parse failures
                // usually wrap the real cause.
                if (ex.InnerException != null)
                    Logger.Log(NLog.LogLevel.Fatal, ex.InnerException.Message);
                Logger.Log(NLog.LogLevel.Fatal, ex);
            }

            // Subscribe for closemainwindow message
            Messenger.Default.Register<GALNOTIA.ViewModelInterfaces.Classes.CloseMainWindowMessage>(this, OnAskForClose);
        }

        /// <summary>
        /// The message may be sent from any thread; BeginInvoke queues Close on this window's UI
        /// thread instead of closing inline.
        /// </summary>
        private void OnAskForClose(CloseMainWindowMessage message)
        {
            this.Dispatcher.BeginInvoke(new System.Action(this.Close));
        }

        /// <summary>
        /// Clear the focus from textbox when this window is deactivated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Clears focus so a text box does not keep it while another window is active.
            Keyboard.ClearFocus();
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            this.ResetPopUp();
        }

        /// <summary>
        /// Reset the popup's position
        /// </summary>
        public void ResetPopUp()
        {
        }

        /// <summary>
        /// Reset popup position when window size changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.ResetPopUp();
        }
    }
}
