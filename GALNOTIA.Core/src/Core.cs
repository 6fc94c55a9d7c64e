/*
 * Builds and holds the application's shared services and settings, and saves them again on
 * shutdown. The constructor loads settings from the settings file before creating the services,
 * and several of those services are given this object. Dispose saves settings and global data when
 * IsSaveSettingRequired is set, then logs out of the data provider and disposes the broker.
 * LoadStyle swaps one WPF resource dictionary in the application's merged dictionaries.
 */
namespace GALNOTIA.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using GALNOTIA.Interfaces;
    using GALNOTIA.Interfaces.UserCode;
    using Logger = GALNOTIA.Common.Log.Logger;
    using NLog;

    public class Core : ICore, IDisposable
    {
        private string _style;

        public Core()
        {
            // Serializer and FolderManager must exist before LoadSettigs, which reads
            // FolderManager.SettingFile and deserializes it with Serializer. Settings is also
            // filled before any service that receives this is constructed.
            Serializer = new Serializer();
            FolderManager = new FolderManager();
            LoadSettigs();
            CodeGenerator = new GALNOTIA.CodeGenerator.CSharpCodeGenerator();
            CodeBuilder = new GALNOTIA.CodeBuilder.CSharpCodeBuilder(this);
            CodeManager = new GALNOTIA.CodeManager.TradingCodeManager(this);
            UserSettings = new UserSettings(this);
            Broker = new GALNOTIA.FxBroker.FxBroker(this);
            // Broker must be assigned first, because it is cast to the concrete FxBroker here.
            DataProvider = new GALNOTIA.DataFeed.DataProvider(this, (GALNOTIA.FxBroker.FxBroker)Broker);
            SettingsManager = new Configuration.DefaultSettingsManager();
            GlobalManager = new GALNOTIA.GlobalManager.GlobalManager(FolderManager.CodeDirectory);
            AlertManager = new GALNOTIA.AlertManager.AlertManager();
            OutputManager = new OutputManager();
            UserCodeFileExt = ".cs";
            IsSaveSettingRequired = true;
            // The context of the constructing thread is captured.
            // FromCurrentSynchronizationContext throws InvalidOperationException when that thread
            // has no SynchronizationContext.
            Context = SynchronizationContext.Current;
            Scheduler = TaskScheduler.FromCurrentSynchronizationContext();
        }

        public SynchronizationContext Context { get; private set; }

        public TaskScheduler Scheduler { get; private set; }

        public ISettingsManager SettingsManager { get; private set; }

        public string UserCodeDll { get; set; }

        public IDataProvider DataProvider { get; private set; }

        public GALNOTIA.MVVM.IViewFactory ViewFactory { get; set; }

        public GALNOTIA.IBroker.IBroker Broker { get; set; }

        public ICodeBuilder CodeBuilder { get; private set; }

        public ICodeManager CodeManager { get; private set; }

        public ICodeGenerator CodeGenerator { get; private set; }

        public IFolderManager FolderManager { get; private set; }

        public IGlobalManager GlobalManager { get; private set; }

        public IOutputManager OutputManager { get; private set; }

        public IAlertManager AlertManager { get; private set; }

        public ISerializer Serializer { get; private set; }

        public IUserSettings UserSettings { get; private set; }

        public ISettings Settings { get; set; }

        public bool IsSaveSettingRequired { get; set; }

        public CultureInfo CurrentCluture { get; set; }

        public string TerminalPath { get; private set; }

        public string UserCodeFileExt { get; private set; }

        public string TerminalCompany { get; private set; }

        public string TerminalName { get; private set; }

        public string BrokerServerName { get; set; }

        /// <summary>
        /// Replaces the style dictionary loaded last with the one at the given URI; an empty name
        /// only removes the last one.
        /// </summary>
        public void LoadStyle(string style)
        {
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            // Only dictionaries whose Source string equals the previously loaded style are
            // removed. On the first call _style is null, and dictionaries without a Source are
            // skipped. ToList copies the matches so the collection is not changed while it is
            // being enumerated.
            foreach (var loaded in dictionaries.Where(d => d.Source != null && d.Source.OriginalString == _style).ToList())
            {
                dictionaries.Remove(loaded);
            }

            // An empty or null name is still recorded, so the next call has nothing of its own to
            // remove.
            _style = style;
            if (!string.IsNullOrEmpty(style))
            {
                dictionaries.Add(new ResourceDictionary { Source = new Uri(style, UriKind.RelativeOrAbsolute) });
            }
        }

        public void Dispose()
        {
            // When the flag is false, nothing is written to disk, but logout and broker disposal
            // still run.
            if (IsSaveSettingRequired)
            {
                SaveSettigs();
                GlobalManager.Save();
            }

            // Broker has a public setter; if it is replaced with a type that does not implement
            // IDisposable, the cast on the next line throws InvalidCastException.
            DataProvider.Logout();
            ((IDisposable)Broker).Dispose();
        }

        public void SaveAndLogout()
        {
            // Saves whatever the value of IsSaveSettingRequired and leaves DataProvider and Broker
            // untouched.
            SaveSettigs();
            GlobalManager.Save();
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        private void LoadSettigs()
        {
            // Both a missing file and a failed read or deserialize fall through to the default
            // Settings below. Errors are only logged.
            if (File.Exists(FolderManager.SettingFile))
            {
                try
                {
                    var file = File.ReadAllBytes(FolderManager.SettingFile);
                    Settings = Serializer.Deserialize<Settings>(file);
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevel.Error, e, "Не удалось загрузить настройки подключления.");
                }
            }

            // This also covers a deserializer that returns null.
            if (Settings == null)
            {
                Settings = new Settings();
            }
        }

        /// <summary>
        /// Saves the settigs.
        /// </summary>
        private void SaveSettigs()
        {
            // Failures are logged and swallowed, so Dispose still goes on to GlobalManager.Save
            // and logout.
            try
            {
                var data = Serializer.Serialize(Settings);
                File.WriteAllBytes(FolderManager.SettingFile, data);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevel.Error, e, "Не удалось сохранить настройки подключления.");
            }
        }
    }
}
