/*
 * Runs the startup gate before the main application opens. It first checks the installed .NET
 * Framework in the 32-bit registry view. Then, for a network-deployed ClickOnce install, it asks
 * whether an update exists, confirms with the user, installs the update and restarts. Progress
 * text goes to CurrentActivity for binding, and the outcome is reported by setting DialogResult to
 * true on success and false on failure or refusal. The public commands forward view events to
 * private handlers that either change CurrentActivity or show an error dialog through _core and
 * set DialogResult false. StartCheckingUpdate holds the ordered sequence, and _isUpdated carries
 * the result of an installed update from CheckDeploymentForUpdate back to it.
 */
using System;
using System.Deployment.Application;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using zaldeMex.Languages;
using zaldeMex.Settings;
using GALNOTIA.Common;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Log;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using NLog;

namespace GALNOTIA.ViewModels
{
    public class AppInitCheckingViewModel : GALNOTIA.MVVM.ViewModelBase
    {
        readonly NLog.Logger _logger;
        readonly ICore _core;
        /// <summary>
        /// Set only after ad.Update() completes in CheckDeploymentForUpdate; StartCheckingUpdate
        /// reads it to choose between restarting and reporting success.
        /// </summary>
        bool _isUpdated;
        private string _currentActivity;


        public AppInitCheckingViewModel(ICore core)
        {
            _logger = LogManager.GetCurrentClassLogger();
            _core = core;
            _isUpdated = false;
            _currentActivity = Messages.APP_Loading;

            // Each command wraps one private handler and has no CanExecute predicate, so
            // RelayCommand reports every one of them as always executable.
            OnLoadedCommand = new RelayCommand(OnLoaded);
            OnCheckingFailedCommand = new RelayCommand(OnCheckingFailed);
            OnUpToDateCommand = new RelayCommand(OnUpToDate);
            OnBeforeDownloadingCommand = new RelayCommand(OnBeforeDownloading);
            OnBeforeInstallingCommand = new RelayCommand(OnBeforeInstalling);
            OnClosingAbortedCommand = new RelayCommand(OnClosingAborted);
            OnDownloadingFailedCommand = new RelayCommand(OnDownloadingFailed);
            OnUpdateFailedCommand = new RelayCommand(OnUpdateFailed);
        }

        public ICommand OnLoadedCommand { get; private set; }

        public ICommand OnCheckingFailedCommand { get; private set; }
        public ICommand OnUpToDateCommand { get; private set; }
        public ICommand OnBeforeDownloadingCommand { get; private set; }
        public ICommand OnBeforeInstallingCommand { get; private set; }
        public ICommand OnClosingAbortedCommand { get; private set; }
        public ICommand OnDownloadingFailedCommand { get; private set; }
        public ICommand OnUpdateFailedCommand { get; private set; }

        public string CurrentActivity
        {
            get { return _currentActivity; }
            set
            {
                // Raises PropertyChanged only when the text actually changes, so assigning the
                // same message again does not notify the bound view.
                if (value == _currentActivity)
                    return;
                _currentActivity = value;
                OnPropertyChanged("CurrentActivity");
            }
        }

        private void OnLoaded()
        {
            // Loading finishes with success right away only when the install URL equals the empty
            // string; otherwise this handler leaves DialogResult untouched.
            if (FxConstants.InstallUrl == "")
            {
                DialogResult = true;
            }
        }

        private void OnCheckingFailed()
        {
            // Each failure handler follows the same pattern: it shows an error box through _core
            // with its own message and then sets DialogResult false.
            GALNOTIA.ViewModels.MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.CHECKING_EXCEPTION, MessageBoxButtonEnum.Ok);
            DialogResult = false;
        }

        private void OnBeforeDownloading()
        {
            CurrentActivity = Messages.APP_Downloading;
        }

        private void OnUpToDate()
        {
            DialogResult = true;
        }

        private void OnBeforeInstalling()
        {
            CurrentActivity = Messages.APP_Updating;
        }

        private void OnClosingAborted()
        {
            GALNOTIA.ViewModels.MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.INSTALL_EXCEPTION, MessageBoxButtonEnum.Ok);
            DialogResult = false;
        }

        private void OnDownloadingFailed()
        {
            GALNOTIA.ViewModels.MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.EXTRACTION_EXCEPTION, MessageBoxButtonEnum.Ok);
            DialogResult = false;
        }

        private void OnUpdateFailed()
        {
            GALNOTIA.ViewModels.MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.UPDATE_EXCEPTION, MessageBoxButtonEnum.Ok);
            DialogResult = false;
        }

        private void StartCheckingUpdate()
        {
            // Both cultures are taken from _core before any Messages text is read below, so
            // culture-dependent formatting and UI-culture lookups on this thread match
            // _core.CurrentCluture.
            Thread.CurrentThread.CurrentUICulture = _core.CurrentCluture;
            Thread.CurrentThread.CurrentCulture = _core.CurrentCluture;

            CurrentActivity = Messages.APP_CheckingPrerequisites;

            //Checking for .Net Framework
            _logger.Log(LogLevel.Info, "Checking prerequisites for .Net Framework at the client's computer...");

            // Fails when the v4 Full key is absent, or, on Vista and later, when the Release value
            // is below 379893, the bound that CheckFor45DotVersion labels 4.5.2. For example,
            // Release 378675 on Windows 7 is below 379893, so the prerequisites dialog shows.
            // Before Vista, only the key's presence is checked.
            if (!HasDotNet4FromRegistry() || (IsWinVistaOrHigher() && Get45or451FromRegistry() < 379893))
            {
                GALNOTIA.ViewModels.MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.PREREQUISITES_NOT_MATCH, MessageBoxButtonEnum.Ok);
                // Opens the configured update address with the shell before reporting failure.
                Process.Start(EnvironmentSettings.AppUpdateURL);
                DialogResult = false;
                return;
            }

            //Checking for update 
            CurrentActivity = Messages.APP_CheckingUpdate;
            _logger.Log(LogLevel.Info, "Checking Client's application version...");

            // A false result covers a download or deployment error during the check, the user
            // declining the update, and a failed update; each of these ends here with DialogResult
            // false.
            if (!CheckDeploymentForUpdate(_core))
            {
                _logger.Log(LogLevel.Info, "Update check is OFF...");
                DialogResult = false;
                return;
            }

            _logger.Log(LogLevel.Info, "Result of client local version and updates checking: " + _isUpdated.ToString());


            // After a successful update the application restarts and this instance reports false.
            // With no update, or when the app is not network-deployed, it reports true.
            if (_isUpdated)
            {
                System.Windows.Forms.Application.Restart();
                DialogResult = false;
            }
            else
                DialogResult = true;
        }

        /// <summary>
        /// Reports only whether the v4 Full setup key exists in the 32-bit view of HKLM; no value
        /// inside it is read.
        /// </summary>
        public static bool HasDotNet4FromRegistry()
        {
            using (
                RegistryKey ndpKey =
                    RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(
                        $@"Software\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                return ndpKey != null;
            }
        }


        /// <summary>
        /// Returns the Release value of the same key as an int and logs its version label. A
        /// missing key makes GetValue throw on null, and a non-numeric value makes Convert throw;
        /// both are caught and yield 0, which every threshold here treats as too old. A missing
        /// Release value also gives 0, through Convert.ToInt32(null).
        /// </summary>
        public static int Get45or451FromRegistry()
        {
            using (
                RegistryKey ndpKey =
                    RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(
                        $@"Software\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                try
                {
                    var rel = ndpKey.GetValue("Release");
                    var relNum = Convert.ToInt32(rel);
                    GALNOTIA.Common.Log.Logger.Log(LogLevel.Info, "NDP Release Value: " + CheckFor45DotVersion(relNum));
                    return relNum;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public static bool HasDotNet45OrLater()
        {
            var releaseKey = Get45or451FromRegistry();

            // Uses the same cut-off as the prerequisite check in StartCheckingUpdate, so the 0
            // returned for a missing key gives false.
            return releaseKey >= 379893;
        }

        /// <summary>
        /// Thresholds are tested from highest to lowest, so the first match wins. For example,
        /// 378700 fails 393295 and 379893 but passes 378675, giving 4.5.1. The result is used only
        /// for the log text.
        /// </summary>
        private static string CheckFor45DotVersion(int releaseKey)
        {
            if (releaseKey >= 393295)
                return "4.6 or later";
            if ((releaseKey >= 379893))
                return "4.5.2";
            if ((releaseKey >= 378675))
                return "4.5.1";
            if ((releaseKey >= 378389))
                return "4.5 or later";

            return "No 4.5 or later version detected";
        }


        /// <summary>
        /// Returns true when the app is not network-deployed, when no update is available, or after
        /// an update installs. Returns false after any reported error or when the user refuses.
        /// </summary>
        private bool CheckDeploymentForUpdate(ICore core)
        {
            UpdateCheckInfo info = null;
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                try
                {
                    // Only these three exception types are turned into error dialogs, and each of
                    // them returns false so StartCheckingUpdate stops.
                    info = ad.CheckForDetailedUpdate();
                }
                catch (DeploymentDownloadException dde)
                {
                    // The | characters in the message text become line breaks before the exception
                    // message is appended.
                    var errorMsg = Messages.DEPLOY_DOWNLOAD_EXCEPTION.Replace("|", Environment.NewLine) + dde.Message;
                    GALNOTIA.ViewModels.MessageDialogViewModel.DisplayMessage(core, ViewNamesTitles.MSGBOX_ErrorMsg, errorMsg, MessageBoxButtonEnum.Ok);
                    return false;
                }
                catch (InvalidDeploymentException ide)
                {
                    var errorMsg = Messages.CLICKONCE_DEPLOY_CORRUPT + ide.Message;
                    GALNOTIA.ViewModels.MessageDialogViewModel.DisplayMessage(core, ViewNamesTitles.MSGBOX_ErrorMsg, errorMsg, MessageBoxButtonEnum.Ok);
                    return false;
                }
                catch (InvalidOperationException ioe)
                {
                    var errorMsg = Messages.NOT_A_CLICKONCE_APP + ioe.Message;
                    GALNOTIA.ViewModels.MessageDialogViewModel.DisplayMessage(core, ViewNamesTitles.MSGBOX_ErrorMsg, errorMsg, MessageBoxButtonEnum.Ok);
                    return false;
                }

                // info is non-null here because every catch above returns.
                if (info.UpdateAvailable)
                {
                    bool doUpdate = true;

                    bool msgDlgResult;
                    // The confirmation view model is disposed once DisplayViewAndWait returns, and
                    // a false answer ends the check without updating.
                    using (var confirm = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE, Messages.UPDATE_APP_NOW, true))
                        msgDlgResult = mFViewModelBase.DisplayViewAndWait(core, confirm);
                    if (!msgDlgResult)
                        return false;

                    if (doUpdate)
                    {
                        try
                        {
                            CurrentActivity = Messages.APP_Updating;
                            // _isUpdated is set only when Update returns without throwing;
                            // StartCheckingUpdate then restarts the application.
                            ad.Update();
                            _isUpdated = true;
                            return true;
                        }
                        catch (DeploymentDownloadException dde)
                        {
                            var errorMsg = Messages.DEPLOY_DOWNLOAD_EXCEPTION + dde.Message;
                            GALNOTIA.ViewModels.MessageDialogViewModel.DisplayMessage(core, ViewNamesTitles.MSGBOX_ErrorMsg, errorMsg, MessageBoxButtonEnum.Ok);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Requires Win32NT with version 5.1 or higher. For example, 5.1 passes, 5.0 fails on the
        /// minor check, and 6.0 passes on the major version alone.
        /// </summary>
        public static bool IsWinXPOrHigher()
        {
            var os = Environment.OSVersion;
            return (os.Platform == PlatformID.Win32NT) &&
                   ((os.Version.Major > 5) || ((os.Version.Major == 5) && !(os.Version.Minor < 1)));
        }

        public static bool IsWinVistaOrHigher()
        {
            var os = Environment.OSVersion;
            // Decides in StartCheckingUpdate whether the Release threshold is enforced: true for
            // Win32NT with major version 6 or above.
            return (os.Platform == PlatformID.Win32NT) && !(os.Version.Major < 6);
        }
    }
}
