using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.IBroker;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModels;
using GALNOTIA.ViewModelInterfaces;
using NLog;

namespace GALNOTIA.ViewModels
{
    public class AboutViewModel : MVVM.ViewModelBase
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
	    private readonly ICore _core;
        private ICommand _closeCommand;

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            private set { _closeCommand = value; }
        }

        private string _companyName;
        public string CompanyName
        {
            get { return _companyName; }
            private set { _companyName = value; }
        }

        private string _platformName;
        public string PlatformName
        {
            get { return _platformName; }
            private set { _platformName = value; }
        }

        private string _appVersion;
        public string AppVersion
        {
            get { return _appVersion; }
            private set { _appVersion = value; }
        }

        private string _copyright;
        public string Copyright
        {
            get { return _copyright; }
            private set { _copyright = value; }
        }

        private string _copyrightNote;
        public string CopyrightNote
        {
            get { return _copyrightNote; }
            private set { _copyrightNote = value; }
        }

        /// <summary>
        /// Switches the constructing thread to the core's culture before anything else, so text
        /// formatted on this thread afterwards follows that culture; the strings themselves are
        /// stored as given, with no checks for null or empty.
        /// </summary>
        public AboutViewModel(ICore core,
                                    string companyName,
                                    string platformName,
                                    string appVersion,
                                    string copyRight,
                                    string copyRightNote)
        {
            _core = core;
            System.Threading.Thread.CurrentThread.CurrentCulture = _core.CurrentCluture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = _core.CurrentCluture;

            CompanyName = companyName;
            PlatformName = platformName;
            AppVersion = appVersion;
            Copyright = copyRight;
            CopyrightNote = copyRightNote;
            // Closing through this command always reports a DialogResult of false, so a caller
            // waiting on the dialog gets no positive result from it.
            CloseCommand = new RelayCommand(() =>
                                                {
                                                    DialogResult = false;
                                                });
        }
    }
}
