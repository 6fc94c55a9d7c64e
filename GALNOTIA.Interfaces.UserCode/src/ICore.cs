using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using GALNOTIA.Interfaces;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// The services of the terminal, as GALNOTIA.Core.Core builds them.
    /// </summary>
    public interface ICore
    {
        /// <summary>
        /// Work posted to Context runs where that context dispatches it, not on the caller's
        /// thread.
        /// </summary>
        SynchronizationContext Context { get; }

        TaskScheduler Scheduler { get; }

        IDataProvider DataProvider { get; }

        GALNOTIA.MVVM.IViewFactory ViewFactory { get; }

        GALNOTIA.IBroker.IBroker Broker { get; }

        ICodeBuilder CodeBuilder { get; }

        ICodeManager CodeManager { get; }

        ICodeGenerator CodeGenerator { get; }

        IFolderManager FolderManager { get; }

        IGlobalManager GlobalManager { get; }

        IOutputManager OutputManager { get; }

        IAlertManager AlertManager { get; }

        ISerializer Serializer { get; }

        IUserSettings UserSettings { get; }

        ISettings Settings { get; }

        /// <summary>
        /// Settable here, whereas ISettings.CurrentCulture is a plain string.
        /// </summary>
        CultureInfo CurrentCluture { get; set; }

        string UserCodeFileExt { get; }

        string BrokerServerName { get; set; }

        void LoadStyle(string style);

        string UserCodeDll { get; set; }

        void SaveAndLogout();
    }
}
