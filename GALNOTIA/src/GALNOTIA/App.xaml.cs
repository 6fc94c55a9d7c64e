using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Deployment.Application;
using System.Globalization;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using FxServerAdapter;

using mF4;
using ixroRo;
using zaldeMex.Settings;
using zaldeMex.Languages;
using GALNOTIA.UserSettings;
using GALNOTIA.ViewModels;
using GALNOTIA.Views;

namespace GALNOTIA
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public class App : Application
  {
    private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    public static ConcurrentDictionary<string, ILogger> loggerDict = new ConcurrentDictionary<string, ILogger>(); 

    private bool _contentLoaded;

    static App()
    {
      GALNOTIA.TASDK.License.Key = StringsUp.Get(0);

      LogManager.SetLogFactory(GetLogger);
    }

    public static ILogger GetLogger(string loggerName)
    {
      ILogger logger;
      if (loggerDict.TryGetValue(loggerName, out logger))
        return logger;

      var xx = NLog.LogManager.GetLogger(loggerName);
      var logger2 = new LoggerAdaptor(xx);

      loggerDict.TryAdd(loggerName, logger2);

      return logger2;
    }

    public App() 
    {
      logger.Log(NLog.LogLevel.Info, StringsUp.Get((512 - 442)));
      logger.Log(NLog.LogLevel.Info,
       string.Format(StringsUp.Get((512 - 404)),
      Environment.OSVersion.Platform.ToString(), Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, Environment.OSVersion.VersionString, Environment.OSVersion.ServicePack, AppInitCheckingViewModel.Get45or451FromRegistry(), Environment.Version.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)));

      System.Diagnostics.PresentationTraceSources.DataBindingSource.Listeners.Add(new ConsoleTraceListener());
      System.Diagnostics.PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Warning;
    }

    private void SetCulture(CultureInfo cultureToSet)
    {
      Type type = typeof(CultureInfo);
      try
      {
        type.InvokeMember("s_userDefaultCulture", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField, null, cultureToSet, new object[] { cultureToSet });
        type.InvokeMember("s_userDefaultUICulture", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField, null, cultureToSet, new object[] { cultureToSet });
      }
      catch (Exception ex)
      {
        logger.Log(NLog.LogLevel.Warn, StringsUp.Get(500) + ex.ToString());
      }

      try
      {
        type.InvokeMember("m_userDefaultCulture", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField, null, cultureToSet, new object[] { cultureToSet });
        type.InvokeMember("m_userDefaultUICulture", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.SetField, null, cultureToSet, new object[] { cultureToSet });
      }
      catch (Exception ex)
      {
        logger.Log(NLog.LogLevel.Warn, StringsUp.Get(676) + ex.ToString());
      }
    }


    protected override void OnStartup(StartupEventArgs e)
    {
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
      base.OnStartup(e);

      Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

      var ciFallback = new CultureInfo(StringsUp.Get(760));
      var ciHans = new CultureInfo(StringsUp.Get(774));
      var ciHant = new CultureInfo(StringsUp.Get(792));

      var core = new GALNOTIA.Core.Core() { ViewFactory = new ViewFactories.ViewFactory() };
      core.Settings.CheckAndInitialiseDefaults();

      try
      {
        var uiCulture = new CultureInfo(core.Settings.CurrentCulture);

        var dict = new ResourceDictionary();
        if (ciHans.Name == core.Settings.CurrentCulture)
          dict.Source = new System.Uri(StringsUp.Get(810));
        else if (ciHant.Name == core.Settings.CurrentCulture)
          dict.Source = new System.Uri(StringsUp.Get(822 + 126));
        else
          dict.Source = new System.Uri(StringsUp.Get(822 + 264));
        Current.Resources.MergedDictionaries.Add(dict);

        Current.Resources[StringsUp.Get((687 + 533))] = Convert.ToDouble(core.Settings.ScreenFontSize);
        Current.Resources[StringsUp.Get((687 + 567))] = FxConstants.AllowTrailingStop ? Visibility.Visible : Visibility.Collapsed;


        Thread.CurrentThread.CurrentUICulture = uiCulture;
        Thread.CurrentThread.CurrentCulture = uiCulture;
        SetCulture(uiCulture);

        core.CurrentCluture = uiCulture;
        LogMessageViewModel.CurrentCultureInfo = uiCulture;
      }
      catch (Exception ex)
      {
        logger.Log(NLog.LogLevel.Error, ex, StringsUp.Get((687 + 605)));
      }

      AppInitCheckingViewModel vm = new AppInitCheckingViewModel(core);
      bool? checkResult = ViewModels.mFViewModelBase.DisplayViewAndWait(core, vm);
      if (!(checkResult ?? false))
      {
        logger.Log(NLog.LogLevel.Info, StringsUp.Get((687 + 677)));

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

        logger.Log(NLog.LogLevel.Error, ex, StringsUp.Get((687 + 737)));
      }

      Version ver;
      try
      {
        ver = ApplicationDeployment.CurrentDeployment.CurrentVersion;
      }
      catch (InvalidDeploymentException ex)
      {
        ver = Assembly.GetExecutingAssembly().GetName().Version;
        logger.Log(NLog.LogLevel.Trace, ex.Message);
      }

      ciFallback = CultureInfo.GetCultureInfo(StringsUp.Get(792));
      FxServerError.InitErrorMessage(ciFallback);

      foreach (DictionaryEntry m2 in ServerMessages.ResourceManager.GetResourceSet(ciFallback, true, true))
        FxServerError.MessagesMap2[m2.Key.ToString()] = m2.Value.ToString();

      ciFallback = CultureInfo.GetCultureInfo(StringsUp.Get(774));
      FxServerError.InitErrorMessage(ciFallback);

      foreach (DictionaryEntry m2 in ServerMessages.ResourceManager.GetResourceSet(ciFallback, true, true))
        FxServerError.MessagesMap2[m2.Key.ToString()] = m2.Value.ToString();

      ciFallback = CultureInfo.GetCultureInfo(StringsUp.Get(760));
      FxServerError.InitErrorMessage(ciFallback);

      foreach (DictionaryEntry m2 in ServerMessages.ResourceManager.GetResourceSet(ciFallback, true, true))
        FxServerError.MessagesMap2[m2.Key.ToString()] = m2.Value.ToString();

      FxServerError.InitErrorMessage(CultureInfo.GetCultureInfo(core.Settings.CurrentCulture));

      var m = ver.ToString();


      {
        if ((m != core.Settings.DisclaimerVersion) && (FxConstants.SHOW_DISCLAIMER_DIALOG))
        {
          Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

          DisclaimersDialogViewModel vm2 = new DisclaimersDialogViewModel(core, false);
          bool? result2 = ViewModels.mFViewModelBase.DisplayViewAndWait(core, vm2);

          if (!(result2 ?? false))
          {
            Shutdown();
            return;
          }
          core.Settings.DisclaimerVersion = m;
        }

        if (!FxConstants.SHOW_DISCLAIMER_DIALOG)
          core.Settings.DisclaimerVersion = m;

        core.Settings.FxServerClientVersion = AssemblyName.GetAssemblyName(StringsUp.Get((691 + 787))).Version;

        logger.Log(NLog.LogLevel.Info, StringsUp.Get((691 + 827)) + core.Settings.FxServerClientVersion);
        logger.Log(NLog.LogLevel.Info, StringsUp.Get((691 + 879)) + zaldeMex.Settings.FxConstants.NewPriceOptimization);

        logger.Log(NLog.LogLevel.Info, StringsUp.Get((691 + 927)));

        var key = new Modulus.License.Key(StringsUp.Get(512 - 512), "");

        logger.Log(NLog.LogLevel.Info, StringsUp.Get((691 + 973)));
        Func<MenuItemConfig, string> getMenuItemUrl = (menuItemConfig) =>
          {
            if ((!menuItemConfig.IsProvided) || (menuItemConfig.WebMode != 1))
              return "";

            if (ciHans.Name == core.Settings.CurrentCulture)
              return Common.Util.GetURLFromAppLauncher(menuItemConfig.UrlHans, false);
            if (ciHant.Name == core.Settings.CurrentCulture)
              return Common.Util.GetURLFromAppLauncher(menuItemConfig.UrlHant, false);

            return Common.Util.GetURLFromAppLauncher(menuItemConfig.UrlEN, false);
          };
        try
        {
          AppLauncher.DepositUrl = getMenuItemUrl(FxConstants.DepositMenuItem);
          AppLauncher.DepositDemoUrl = getMenuItemUrl(FxConstants.DepositDemoMenuItem);
          AppLauncher.WithdrawalUrl = getMenuItemUrl(FxConstants.WithdrawalMenuItem);
          AppLauncher.WithdrawalDemoUrl = getMenuItemUrl(FxConstants.WithdrawalDemoMenuItem);
        }
        catch (Exception ex)
        {
          var message = StringsUp.Get(1708) + ex.Message;

          MessageDialogViewModel.DisplayMessage(core, ViewNamesTitles.MSGBOX_ErrorMsg, message, Common.Enums.MessageBoxButtonEnum.OK);
          logger.Log(NLog.LogLevel.Info, ex, message);
        }


        Current.ShutdownMode = ShutdownMode.OnMainWindowClose;


        var mainView = new GALNOTIA.ViewModels.MainViewModel(core);

        MainWindow = new MainView() { DataContext = mainView };

        this.MainWindow.Show();
      }

    }

    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      logger.Log(NLog.LogLevel.Fatal, e.ExceptionObject as Exception, StringsUp.Get(1818));
    }

    private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
      var exc = e.Exception as COMException;
      if (exc != null && exc.ErrorCode == -2147221040)
      {
        // Ignore the exception if possible.
        e.Handled = true;
      }
    }

    /// <summary>
    /// InitializeComponent
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (_contentLoaded)
      {
        return;
      }
      _contentLoaded = true;
      this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.Application_DispatcherUnhandledException);

      System.Uri resourceLocater = new System.Uri(StringsUp.Get(1870), System.UriKind.Relative);

      System.Windows.Application.LoadComponent(this, resourceLocater);
    }

    /// <summary>
    /// Application Entry Point.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [System.STAThreadAttribute()]
    public static void Main()
    {
      GALNOTIA.App app = new GALNOTIA.App();
      app.InitializeComponent();
      app.Run();
    }
  }
}
