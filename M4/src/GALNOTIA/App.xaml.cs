/*
 * Starts the WPF trading client and guards it against unhandled errors. The constructor logs the
 * environment and sends data-binding warnings to the console. OnStartup then builds the Core with
 * its view factory and settings, applies the saved culture and localized resources, and shows the
 * init-check dialog and, when enabled, the disclaimer dialog. It then loads server error messages
 * for three cultures and finally opens the main window. The shutdown mode stays explicit while the
 * modal dialogs run, so closing one of them ends startup only where the code calls Shutdown.
 */
using System;
using System.Windows;
using System.Threading;
using System.Reflection;
using System.Globalization;
using System.Diagnostics;
using GALNOTIA.Views;
using GALNOTIA.UserSettings;
using GALNOTIA.Core;
using GALNOTIA.ViewModels;
using GALNOTIA.Interfaces.UserCode;

using System.Resources;
using System.Collections;
using System.Deployment.Application;

using zaldeMex.Settings;
using zaldeMex.Languages;
using FxServerAdapter;
using NLog;
using ViewFactories;


namespace GALNOTIA
{
    public partial class App : Application
    {
        /// <summary>
        /// One logger is shared by startup, the culture helper and both exception handlers.
        /// </summary>
        readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public App()
        {
            Logger.Log(LogLevel.Info, "MT4Trader starting up");

            // The .NET Framework entry comes from a registry lookup on AppInitCheckingViewModel,
            // while the CLR version comes from Environment.Version.
            Logger.Log(LogLevel.Info, "OS: {0}; Major={1}; Minor={2}; Full Version={3}; Service Pack={4}; .NET Framework {5}; CLR version={6}; AppDataFolder {7}; User Profile {8}",
                Environment.OSVersion.Platform.ToString(),
                Environment.OSVersion.Version.Major,
                Environment.OSVersion.Version.Minor,
                Environment.OSVersion.VersionString,
                Environment.OSVersion.ServicePack,
                AppInitCheckingViewModel.Get45or451FromRegistry(),
                Environment.Version.ToString(),
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)
                );

            // Binding errors at Warning level and above are written to the console, and nothing
            // else is traced.
            PresentationTraceSources.DataBindingSource.Listeners.Add(new ConsoleTraceListener());
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Warning;
        }



        /// <summary>
        /// Uses reflection to set four private fields of CultureInfo, passing the culture itself as
        /// the value. The two pairs are in separate try blocks, so a failure in the first pair
        /// still lets the second run. If the first call of a pair throws, the second call of that
        /// pair is skipped. Every failure is only logged as a warning.
        /// </summary>
        private void SetCultureInfoExtendedProperty(System.Globalization.CultureInfo e)
        {
            Type type = typeof(System.Globalization.CultureInfo);
            try
            {
                type.InvokeMember("m_isReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.SetField, null, e, new object[] { e });
                type.InvokeMember("m_useUserOverride", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.SetField, null, e, new object[] { e });
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Warn, "Can not change property IsReadOnly in culture class. " + ex.ToString());
            }
            try
            {
                type.InvokeMember("m_isInherited", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.SetField, null, e, new object[] { e });
                type.InvokeMember("m_isSafeCrossDomain", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.SetField, null, e, new object[] { e });
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Warn, "Can not change property IsInherited in culture class. " + ex.ToString());
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Registered first, so that errors thrown anywhere later in startup are logged as
            // fatal.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            base.OnStartup(e);

            // With the default mode, closing the init-check or disclaimer window, the only window
            // open at that point, would end the application. The mode changes to OnMainWindowClose
            // just before the main window opens.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            Core.Core core = new Core.Core();
            core.ViewFactory = new DefaultViewFactory();
            // Defaults must be in place before CurrentCulture, ScreenFontSize and ColorTheme are
            // read below.
            core.Settings.CheckAndInitialiseDefaults();

            try
            {
                // An empty or unknown culture name throws here, before anything is merged, so the
                // whole block is skipped and the UI keeps the default culture and resources.
                CultureInfo serverCultureInfo = new CultureInfo(core.Settings.CurrentCulture);
                CultureInfo englishCultureInfo = new CultureInfo("en-US");
                CultureInfo czechCultureInfo = new CultureInfo("cs-CZ");
                CultureInfo polishCultureInfo = new CultureInfo("pl-PL");
                ResourceDictionary res = new ResourceDictionary();

                // Only an exact name match selects a dictionary. For example, "de-DE" loads the
                // en-US strings, but the thread culture still becomes de-DE.
                if (czechCultureInfo.Name == core.Settings.CurrentCulture)
                {
                    res.Source = new Uri("/M4;component/Resources/loc_cs_CZ.xaml", UriKind.Relative);
                }
                else if (polishCultureInfo.Name == core.Settings.CurrentCulture)
                {
                    res.Source = new Uri("/M4;component/Resources/loc_pl_PL.xaml", UriKind.Relative);
                }
                else
                {
                    res.Source = new Uri("/M4;component/Resources/loc_en_US.xaml", UriKind.Relative);
                }

                Current.Resources.MergedDictionaries.Add(res);
                Current.Resources["ScreenFontSize"] = Convert.ToDouble(core.Settings.ScreenFontSize);
                Current.Resources["TrailingVisibility"] = FxConstants.AllowTrailingStop ? Visibility.Visible : Visibility.Collapsed;

                Thread.CurrentThread.CurrentUICulture = serverCultureInfo;
                Thread.CurrentThread.CurrentCulture = serverCultureInfo;
                SetCultureInfoExtendedProperty(serverCultureInfo);
                core.CurrentCluture = serverCultureInfo;
                LogMessageViewModel.CurrentCultureInfo = serverCultureInfo;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, 
                           ex, 
                           "Could not initialize culture info of application. Empty settings? For some environments, culture has to be reinitialized in a first run",
                           new object[0]);
            }

            // A false result from the dialog shuts the application down before any theme, message
            // or main-window setup.
            AppInitCheckingViewModel initCheckingViewModel = new AppInitCheckingViewModel(core);
            bool result = mFViewModelBase.DisplayViewAndWait(core, initCheckingViewModel);
            
            if (!result)
            {
                Logger.Log(LogLevel.Info, "AppInitChecking exited without a setup so shutdown the application...");
                Shutdown();
                return;
            }

            try
            {
                ColorThemeSettings.LoadColorTheme(core.Settings.ColorTheme);
                MarginAlertSettings.LoadBrushes();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Could not load color and margin settings", new object[0]);
            }

            Version appVersion;
            try
            {
                // ApplicationDeployment throws InvalidDeploymentException when the app was not
                // launched as a ClickOnce deployment, so the assembly version is used instead.
                appVersion = ApplicationDeployment.CurrentDeployment.CurrentVersion;
            }
            catch (InvalidDeploymentException ex)
            {
                appVersion = Assembly.GetExecutingAssembly().GetName().Version;
                Logger.Log(LogLevel.Trace, ex.Message);
            }

            // Server messages are loaded for pl-PL, cs-CZ and en-US in that order, and each entry
            // is assigned into MessagesMap2 by its key. Because en-US is written last, its text is
            // the final assignment for any key that more than one culture shares. GetResourceSet's
            // flags create the set if needed and fall back to parent cultures.
            CultureInfo cultureInfo = CultureInfo.GetCultureInfo("pl-PL");
            FxServerError.InitErrorMessage(cultureInfo);
            foreach (DictionaryEntry dictionaryEntry in ServerMessages.ResourceManager.GetResourceSet(cultureInfo, true, true))
                FxServerError.MessagesMap2[dictionaryEntry.Key.ToString()] = dictionaryEntry.Value.ToString();

            cultureInfo = CultureInfo.GetCultureInfo("cs-CZ");
            FxServerError.InitErrorMessage(cultureInfo);
            foreach (DictionaryEntry dictionaryEntry in ServerMessages.ResourceManager.GetResourceSet(cultureInfo, true, true))
                FxServerError.MessagesMap2[dictionaryEntry.Key.ToString()] = dictionaryEntry.Value.ToString();

            cultureInfo = CultureInfo.GetCultureInfo("en-US");
            FxServerError.InitErrorMessage(cultureInfo);
            foreach (DictionaryEntry dictionaryEntry in ServerMessages.ResourceManager.GetResourceSet(cultureInfo, true, true))
                FxServerError.MessagesMap2[dictionaryEntry.Key.ToString()] = dictionaryEntry.Value.ToString();


            // Runs after the three loads so that the user's culture is the last one passed to
            // InitErrorMessage.
            FxServerError.InitErrorMessage(CultureInfo.GetCultureInfo(core.Settings.CurrentCulture));

            string stringVersion = appVersion.ToString();
            if (FxConstants.SHOW_DISCLAIMER_DIALOG)
            {
                Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                DisclaimersDialogViewModel disclaimersViewModel = new DisclaimersDialogViewModel(core, false);
                bool disclaimerAccepted = mFViewModelBase.DisplayViewAndWait(core, disclaimersViewModel);
                if (!disclaimerAccepted)
                {
                    Shutdown();
                    return;
                }
                // The running version is stored whether the disclaimer was shown or turned off in
                // FxConstants.
                core.Settings.DisclaimerVersion = stringVersion;
            }
            else
            {
                core.Settings.DisclaimerVersion = stringVersion;
            }

            // GetAssemblyName reads the version from the DLL file without loading it into the
            // application.
            core.Settings.FxServerClientVersion = AssemblyName.GetAssemblyName("FxServerAdapter.dll").Version;
            Logger.Log(LogLevel.Info, "Starting application with FxServerClient Version=" + core.Settings.FxServerClientVersion);
            Logger.Log(LogLevel.Info, "FxConstants NewPriceOptimalization=" + FxConstants.NewPriceOptimization);

            // Application main window
            Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainViewModel mainViewModel = new MainViewModel(core);
            MainView mainView = new MainView();
            mainView.DataContext = mainViewModel;
            MainWindow = mainView;
            MainWindow.Show();
        }

        /// <summary>
        /// ExceptionObject is not always an Exception. In that case the cast gives null and only
        /// the message is logged.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Log(LogLevel.Fatal, e.ExceptionObject as Exception, "UnhandledException on MT4Trader", new object[0]);
        }

        void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            System.Runtime.InteropServices.COMException ex = e.Exception as System.Runtime.InteropServices.COMException;
            // Only a COMException with this one error code is marked as handled. Any other
            // dispatcher exception is left to the normal unhandled path.
            if (ex != null && ex.ErrorCode == unchecked((int)0x800401D0))
            {
                e.Handled = true;
            }
        }        
    }
}
