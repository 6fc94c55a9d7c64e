/*
 * Startup window that runs an update check before the app continues, and closes itself with a
 * positive dialog result once the check finishes.
 */
using System;
using System.Windows;
using GALNOTIA.Views.UserControls;
using zaldeMex.Settings;
using wyDay.Controls;
using SuccessArgs = wyDay.Controls.SuccessArgs;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Интерфейсная логика для AppInitCheckingView.xaml
    /// </summary>
    public partial class AppInitCheckingView : Window
    {
        public AppInitCheckingView()
        {
            InitializeComponent();
            // With no install URL configured, no check is forced and the updater is told to take
            // no action.
            if (FxConstants.InstallUrl != "")
            {
                // The version file path is appended directly, so the install URL must already end
                // with a slash.
                string xmlUrl = FxConstants.InstallUrl + @"xml/version.xml";
                AutomaticUpdater.wyUpdateCommandline =
                    @"/verysilent /noicons /log=""java.txt"" " + xmlUrl + @" /l=us";
                AutomaticUpdater.ForceCheckForUpdate();
            }
            else
            {
                AutomaticUpdater.UpdateType = UpdateType.DoNothing;
            }
        }

        private void AutomaticUpdater_OnFinishedCheckingForUpdate(object sender, SuccessArgs e)
        {
            DialogResult = true;
        }

        private void AutomaticUpdater_OnReadyToBeInstalled(object sender, EventArgs e)
        {
            // A downloaded update is installed at once rather than waiting for the user.
            AutomaticUpdater.InstallNow();
        }


    }
}
