/*
 * Runs a login dialog. It collects a user name, a password, a live or demo environment and a
 * server route, then starts an asynchronous server login through core.DataProvider. The status
 * string passed to the login callback decides the outcome: success, a password change, an OTP
 * prompt, an identity check or a warning. The password can be stored on disk: LoginCommand
 * encrypts it with AES-CBC and XML-serializes it, and the constructor reverses this using the IV
 * kept in a second file. Each change of IsLiveSelected goes through OnPropertyChanged, which
 * chooses TUProduct and, when multiple servers are enabled, fetches server records on a background
 * task while the caller waits on fetchAdminResultReady. It then rebuilds ConnectionPaths on the UI
 * thread, with connectionPathLock guarding the route list and DefaultDropdownSettings.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using System.Xml.Serialization;
using GALNOTIA.FxBroker;
using zaldeMex.Settings;

using FxServerAdapter;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Common;
using GALNOTIA.Common.Enums;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.Interfaces;
using GALNOTIA.ViewModels.Helpers;
using System.Threading;
using NLog;

namespace GALNOTIA.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The core (with dependency injection)
        /// </summary>
        private readonly ICore core;

        /// <summary>
        /// True while a login request or the fake-login countdown is running. LoginCommand ignores
        /// clicks while it is set, and CanReset disables password reset.
        /// </summary>
        private bool isLoginIn;
        /// <summary>
        /// Set when the identity-check dialog does not return true. Nothing in this class clears
        /// it, so later Login calls on this instance only run the countdown and never contact the
        /// server.
        /// </summary>
        private bool isFakeLogin;
        private bool isIdentityChecking;
        private bool isInSimpleMode;
        private bool isLiveSelected;
        private bool isManualSelected;
        private string password;
        private string userName;
        private int selectedPathIndex;
        /// <summary>
        /// Environment settings handed to DataProvider.Login. They are replaced on every
        /// environment switch, and again when the first character of the user name is a key in
        /// DefaultDropdownSettings.
        /// </summary>
        private EnvironmentSettings.Environment TUProduct; //holder for identy check
        /// <summary>
        /// Keyed by field 1 of each fetched server record and looked up with the first character of
        /// the user name. It stays null until GetMultipleServers assigns it.
        /// </summary>
        private Dictionary<string, EnvironmentSettings.Environment> DefaultDropdownSettings;
        private bool getAllowRegisterDemoAccount;
        /// <summary>
        /// Host and port are only used when the manual route is selected; Login copies them into
        /// TUProduct.
        /// </summary>
        private string host;
        private int port;

        private string errorMessage;

        /// <summary>
        /// Shared by DefaultDropdown, GetMultipleServers and LockMultipleServers, so the route list
        /// and prefix lookup are not rebuilt and read at the same time.
        /// </summary>
        private object connectionPathLock = new object();

        public ICommand OnLoadedCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// When true, every environment switch fetches server records and chooses TUProduct by
        /// user-name prefix. When false, the fixed Live or Demo settings are used as they are.
        /// </summary>
        private bool enableMultipleServers = FxConstants.EnableEnableMultipleServers;
        /// <summary>
        /// Reused across attempts. otp is cleared in the login callback, but ic_ok keeps whatever
        /// value an earlier attempt gave it.
        /// </summary>
        private FxServerAdapter.UserLogin userLogin;
        private System.Timers.Timer timer;
        /// <summary>
        /// Signalled by GetMultipleServers on both success and failure. OnPropertyChanged blocks on
        /// it, and the automatic reset re-arms it once the wait returns.
        /// </summary>
        private EventWaitHandle fetchAdminResultReady = new AutoResetEvent(false);

        public LoginViewModel(ICore core)
        {
            this.core = core;

            userLogin = new FxServerAdapter.UserLogin();

            // Only the thread running the constructor gets the core culture; the background login
            // task keeps its own culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = this.core.CurrentCluture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = this.core.CurrentCluture;

            ConnectionPaths = new ObservableCollection<string>();
            // Live is chosen when no environment is saved, when the saved one is Live, or when
            // demo is not allowed. ConnectionPaths must already exist, because the notification
            // this triggers ends by refilling it.
            IsLiveSelected = 
                string.IsNullOrEmpty(core.Settings.Environment) 
                || core.Settings.Environment == EnvironmentEnum.Live.ToString() 
                || !FxConstants.ALLOW_DEMO_ENVIRONMENT;
            // The setter returns early when the value is unchanged. For a saved demo environment,
            // false matches the default, so without this explicit notification TUProduct, the
            // settings and the route list would not be initialised. For Live, the switch logic
            // runs twice.
            this.OnPropertyChanged("IsLiveSelected");
            // Runs after the environment notification, so the server prefix lookup during
            // construction sees no user name and keeps the default TUProduct. The setter throws if
            // the saved name is null.
            this.UserName = core.Settings.UserName;

            // Fills the route list synchronously so it is populated before the view binds. The
            // queued UI refresh from the notification fills it again later.
            DefaultDropdown();
            Port = FxConstants.FxServerPort;

            this.ErrorMessage = string.Empty;

            // Setting simple mode resets SelectedPathIndex to 0 through OnPropertyChanged.
            this.IsInSimpleMode = true;

            var passwordFile = Path.Combine(this.core.FolderManager.MainDirectory, "lpsf");
            var keyFile = Path.Combine(this.core.FolderManager.MainDirectory, "lkmf");
            // The Live secret key encrypts the stored password whichever environment is selected.
            var keyString = EnvironmentKeys.GetSecretKey(EnvironmentEnum.Live);

            // Re-derives TUProduct from the current environment, then re-applies the user-name
            // prefix against the records already fetched, without fetching again, and rebuilds the
            // route list on the UI thread.
            this.LostFocusCommand = new Command(() =>
            {
                this.TUProduct = this.IsLiveSelected ? EnvironmentSettings.Live : EnvironmentSettings.Demo;
                if (enableMultipleServers)
                {
                    LockMultipleServers();
                    this.core.ViewFactory.BeginInvokeInUI(() =>
                    {
                        this.DefaultDropdown();
                    });
                }
            });
            this.LoginCommand = new Command(() => {
                // Ignores repeated clicks while a login or the countdown is in progress.
                if (this.IsLoginIn) return;

                try
                {
                    // The IV comes from the key file the constructor created or loaded. If it is
                    // missing or malformed, or the key is rejected, the catch below drops the save
                    // and the login goes ahead anyway.
                    var serializer = new XmlSerializer(typeof(SavedPassword));

                    var initialisationVector = File.ReadAllText(keyFile);
                    // ASCII turns characters above 127 into '?'. The constructor decodes with
                    // ASCII as well, so a password round-trips unchanged only when it is plain
                    // ASCII.
                    var rawPassword = Encoding.ASCII.GetBytes(this.Password);

                    // Encrypt and save to disk
                    using (var streamWriter = new StreamWriter(passwordFile))
                    using (var managedEncryption = new AesManaged())
                    {
                        managedEncryption.Mode = CipherMode.CBC;
                        managedEncryption.IV = Convert.FromBase64String(initialisationVector);
                        // The key is the first 16 ASCII bytes of the secret, giving AES-128. A
                        // shorter secret yields an invalid key length, and the exception is
                        // swallowed by the catch.
                        managedEncryption.Key = Encoding.ASCII.GetBytes(keyString).Take(16).ToArray();
                        managedEncryption.Padding = PaddingMode.PKCS7;

                        // For a 3-character password, PKCS7 pads the 3 bytes to one 16-byte block,
                        // which is stored as a 24-character Base64 string.
                        serializer.Serialize(
                            streamWriter,
                            new SavedPassword
                            {
                                SavePassword = this.SavePasswordChecked,
                                Password = this.SavePasswordChecked
                                    ? Convert.ToBase64String(
                                        managedEncryption.CreateEncryptor().TransformFinalBlock(rawPassword, 0, rawPassword.Length))
                                    : ""
                            });
                    }
                }
                /* ignored */
                catch (Exception) { }

                // Runs whether or not the password was saved.
                this.Login();
            });
            this.CancelCommand = new RelayCommand(this.Cancel);

            this.ChangeToSimpleModeCommand = new RelayCommand(this.ChangeToSimpleMode);
            this.ChangeToAdvancedModeCommand = new RelayCommand(this.ChangeToAdvancedMode);

            // Reset is offered only while no login is in progress, as decided by CanReset.
            this.ResetPasswordCommand = new RelayCommand(
                this.ResetPassword,
                this.CanReset);

            this.RegisterDemoAccountCommand = new RelayCommand(this.RedirectToRegisterDemoAccount);

            // The OTP dialog sends SetOTPMessage, which re-enters Login with the code; Dispose
            // removes this registration.
            Messenger.Default.Register<SetOTPMessage>(this, this.OnOTPReceived);

            // Load the password from disk
            SavedPassword savedPassword;
            // A missing or malformed password file falls through to the catch, which treats the
            // password as not saved.
            try
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(passwordFile)))
                {
                    var serializer = new XmlSerializer(typeof(SavedPassword));
                    savedPassword = (SavedPassword)serializer.Deserialize(stream);
                }
            }
            catch (Exception)
            {
                // Failed to load - don't save the password
                savedPassword = new SavedPassword() { SavePassword = false, Password = "" };
            }

            this.SavePasswordChecked = savedPassword.SavePassword;

            // Load the initialisation vector from the key file
            var fileText = "";
            // The key file is read even when no password is saved, so that the first save has an
            // IV. If it is missing, a new random 16-byte IV is written as a 24-character Base64
            // string.
            try
            {
                fileText = File.ReadAllText(keyFile);
            }
            catch (Exception)
            {
                // Failed to read key file, create a new one
                using (var tempManagedEncryption = new AesManaged())
                {
                    tempManagedEncryption.Mode = CipherMode.CBC;
                    tempManagedEncryption.Padding = PaddingMode.PKCS7;
                    tempManagedEncryption.GenerateIV();

                    fileText = Convert.ToBase64String(tempManagedEncryption.IV);
                    File.WriteAllText(keyFile, fileText);
                }
            }

            // Decrypt password and populate text boxes.
            if (savedPassword.SavePassword)
            {
                // Decrypts with the same key derivation and mode that LoginCommand uses for
                // encryption, and puts the result into the password box.
                try
                {
                    var encryptedPassword = Convert.FromBase64String(savedPassword.Password);

                    using (var managedEncryption = new AesManaged())
                    {
                        managedEncryption.Mode = CipherMode.CBC;
                        managedEncryption.IV = Convert.FromBase64String(fileText);
                        managedEncryption.Key = Encoding.ASCII.GetBytes(keyString).Take(16).ToArray();
                        managedEncryption.Padding = PaddingMode.PKCS7;

                        this.Password = Encoding.ASCII.GetString(
                            managedEncryption.CreateDecryptor().TransformFinalBlock(encryptedPassword, 0, encryptedPassword.Length));
                    }

                }
                catch (Exception)
                {
                    // Decryption failed, replace the key file with a new initialisation vector
                    using (var tempManagedEncryption = new AesManaged())
                    {
                        tempManagedEncryption.Mode = CipherMode.CBC;
                        tempManagedEncryption.Padding = PaddingMode.PKCS7;
                        tempManagedEncryption.GenerateIV();
                        File.WriteAllText(keyFile, Convert.ToBase64String(tempManagedEncryption.IV));
                    }
                }
            }
        }

        /// <summary>
        /// Rejects null. Unlike the other setters, it raises a notification even when the value is
        /// unchanged.
        /// </summary>
        public string UserName
        {
            get { return this.userName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("UserName");

                this.userName = value;
                this.OnPropertyChanged("UserName");
            }
        }

        public bool IsFakeLogin
        {
            get { return this.isFakeLogin; }
            private set
            {
                // The equality guards here and in the setters below also keep OnPropertyChanged's
                // side effects, such as the countdown and the server fetch, from running on a
                // no-op assignment.
                if (value.Equals(this.isFakeLogin)) return;

                this.isFakeLogin = value;
                this.OnPropertyChanged("IsFakeLogin");
            }
        }

        public bool IsLoginIn
        {
            get { return this.isLoginIn; }
            private set
            {
                if (value.Equals(this.isLoginIn)) return;

                this.isLoginIn = value;
                this.OnPropertyChanged("IsLoginIn");
            }
        }

        public bool IsIdentityChecking
        {
            get { return this.isIdentityChecking; }
            private set
            {
                if (value.Equals(this.isIdentityChecking)) return;

                this.isIdentityChecking = value;
                this.OnPropertyChanged("IsIdentityChecking");
            }
        }

        public bool IsInSimpleMode
        {
            get { return this.isInSimpleMode; }
            private set
            {
                if (value.Equals(this.isInSimpleMode)) return;

                this.isInSimpleMode = value;
                this.OnPropertyChanged("IsInSimpleMode");
            }
        }

        /// <summary>
        /// A new value makes OnPropertyChanged switch environments, which can block the caller
        /// until the server fetch signals.
        /// </summary>
        public bool IsLiveSelected
        {
            get { return this.isLiveSelected; }
            set
            {
                if (value.Equals(this.isLiveSelected)) return;

                this.isLiveSelected = value;
                this.OnPropertyChanged("IsLiveSelected");
            }
        }

        /// <summary>
        /// Normally set by OnPropertyChanged from SelectedPathIndex. It decides whether Login
        /// checks and uses Host and Port.
        /// </summary>
        public bool IsManualSelected
        {
            get { return this.isManualSelected; }
            set
            {
                if (value.Equals(this.isManualSelected)) return;

                this.isManualSelected = value;
                this.OnPropertyChanged("IsManualSelected");
            }
        }

        public bool IsAllowDemo
        {
            get
            {
                return FxConstants.ALLOW_DEMO_ENVIRONMENT;
            }
        }

        public int SelectedPathIndex
        {
            get { return this.selectedPathIndex; }
            set
            {
                if (value == this.selectedPathIndex) return;

                this.selectedPathIndex = value;
                this.OnPropertyChanged("SelectedPathIndex");
            }
        }
        public string Host
        {
            get { return this.host; }
            set
            {
                if (value == this.host) return;

                this.host = value;
                this.OnPropertyChanged("Host");
            }
        }
        /// <summary>
        /// Raises no notification. It starts at FxConstants.FxServerPort and matters only for the
        /// manual route.
        /// </summary>
        public int Port
        {
            get { return this.port; }
            set
            {
                this.port = value;
            }
        }
        public string Password
        {
            get { return this.password; }
            set
            {
                if (value == this.password) return;

                this.password = value;
                this.OnPropertyChanged("Password");
            }
        }

        public string ErrorMessage
        {
            get { return this.errorMessage; }
            private set
            {
                if (value == this.errorMessage) return;

                this.errorMessage = value;
                this.OnPropertyChanged("ErrorMessage");
            }
        }

        public bool HasMoreThanOneEnvironment { get; private set; }

        /// <summary>
        /// Recomputed on each environment switch: true only when the constant allows it and demo is
        /// selected.
        /// </summary>
        public bool AllowRegisterDemoAccount
        {
            get
            {
                return getAllowRegisterDemoAccount;
            }
            private set
            {
                if (value == this.getAllowRegisterDemoAccount) return;

                getAllowRegisterDemoAccount = value;
                this.OnPropertyChanged("AllowRegisterDemoAccount");
            }
        }

        public bool SavePasswordChecked { get; set; }
        public ObservableCollection<string> ConnectionPaths { get; set; }

        /// <summary>
        /// Rebuilds the list as TUProduct's route names followed by one manual entry. For three
        /// route names the list is [r0, r1, r2, manual], so the manual entry sits at index 3.
        /// </summary>
        private void DefaultDropdown()
        {
            bool lockTaken = false;

            object obj = connectionPathLock;
            try
            {
                // The lockTaken pattern makes the finally block release the monitor only if it was
                // actually acquired.
                Monitor.Enter(obj, ref lockTaken);
                this.ConnectionPaths.Clear();
                string[] hostNames = TUProduct.GetRouteNames();
                foreach (string name in hostNames)
                {
                    this.ConnectionPaths.Add(name);
                }
                this.ConnectionPaths.Add(zaldeMex.Languages.EnumTypeNames.ENVIRONMENT_MANUAL);
                // If the index is already 0, no notification fires and IsManualSelected keeps its
                // previous value.
                this.SelectedPathIndex = 0;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj);
                }
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // When the environment changes, update the available routes to select from
            if (propertyName.Equals("IsLiveSelected"))
            {
                this.core.Settings.Environment =
                    this.IsLiveSelected
                    ? EnvironmentEnum.Live.ToString()
                    : EnvironmentEnum.Demo.ToString();

                this.AllowRegisterDemoAccount =
                    FxConstants.SHOW_REGISTER_DEMO_ACCOUNT
                    && !this.IsLiveSelected;

                this.TUProduct = this.IsLiveSelected ? EnvironmentSettings.Live : EnvironmentSettings.Demo;
                if (enableMultipleServers)
                {
                    // The event is reset inside the task, just before the fetch, and the calling
                    // thread waits below until GetMultipleServers signals, whether it succeeds or
                    // logs a failure.
                    Task.Factory.StartNew(() =>
                    {
                        fetchAdminResultReady.Reset();
                        GetMultipleServers();
                    });

                    // make sure drop down box has way to get user's selected index respectively; that's why need to wait
                    fetchAdminResultReady.WaitOne();
                    // Applies the user-name prefix to the records that were just fetched. If there
                    // is no match, TUProduct stays as the base Live or Demo settings.
                    LockMultipleServers();
                }
                // Queued on the UI thread, because ConnectionPaths is bound to the view and this
                // method can run on other threads.
                this.core.ViewFactory.BeginInvokeInUI(() =>
                {
                    this.DefaultDropdown();
                });
            }

            if (propertyName.Equals("IsInSimpleMode"))
            {
                // Each switch between simple and advanced mode returns the route selection to the
                // first entry.
                this.SelectedPathIndex = 0;
            }
            if (propertyName.Equals("IsFakeLogin"))
            {
                // A true IsFakeLogin starts the 10-second countdown, including when it is set from
                // the login callback.
                if (this.IsFakeLogin)
                    this.StartCountdown();
            } else if (propertyName.Equals("SelectedPathIndex")) {
                // The manual entry counts as selected when the index equals HostIPs.Length. This
                // matches the last dropdown entry only when the number of route names equals the
                // number of host IPs.
                this.IsManualSelected = (this.SelectedPathIndex == this.TUProduct.HostIPs.Length);
            }
        }
        /// <summary>
        /// Records are separated by "#HOSTDELIMITER" and fields by "^=^". One record without
        /// exactly four non-empty fields flags the whole string. For
        /// "a^=^b^=^c^=^d#HOSTDELIMITERx^=^y" the second record has two fields, so the result is
        /// true. An empty string contains no records and returns false.
        /// </summary>
        private bool IsInvalidServerString(string s)
        {
            bool flag = false;
            string[] hosts = s.Split(new string[] { "#HOSTDELIMITER" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string hostInfo in hosts)
            {
                string[] details = hostInfo.Split(new string[] { "^=^" }, StringSplitOptions.RemoveEmptyEntries);

                if (details.Length != 4)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Gets the server list from DataProvider.GetTerminal. An empty or invalid list is replaced
        /// by the built-in list for the current environment type. Each record is parsed into
        /// settings stored under its field 1.
        /// </summary>
        private void GetMultipleServers()
        {
            try
            {
                bool enter = false;
                try
                {
                    Monitor.Enter(this.connectionPathLock, ref enter);
                    string windowsApi = this.core.DataProvider.GetTerminal(this.TUProduct);

                    if (windowsApi == "" || IsInvalidServerString(windowsApi))
                    {
                        if (this.TUProduct.EnvironmentType == EnvironmentEnum.Live)
                        {
                            windowsApi = EnvironmentSettings.LivePlatforms;
                        }
                        else
                        {
                            windowsApi = EnvironmentSettings.DemoPlatforms;
                        }
                    }
                    string[] hosts = windowsApi.Split(new string[] { "#HOSTDELIMITER" }, StringSplitOptions.RemoveEmptyEntries);
                    this.DefaultDropdownSettings = new Dictionary<string, EnvironmentSettings.Environment>();
                    foreach (string hostInfo in hosts)
                    {
                        string[] detail = hostInfo.Split(new string[] { "^=^" }, StringSplitOptions.RemoveEmptyEntries);
                        if (detail.Length == 4)
                        {
                            // Field 2 holds "##"-separated host:port entries. For
                            // "host1:443##bad##:80" only host1 with port 443 is kept: "bad" has no
                            // colon, and ":80" has its colon at index 0.
                            string[] IPs = detail[2].Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries);
                            List<string> IPList = new List<string>();
                            List<int> portList = new List<int>();
                            foreach (string IPPort in IPs)
                            {
                                int port = 0;
                                if (IPPort.IndexOf(":") > 0 && int.TryParse(IPPort.Substring(IPPort.IndexOf(":") + 1), out port))
                                {
                                    portList.Add(port);
                                    IPList.Add(IPPort.Substring(0, IPPort.IndexOf(":")));
                                }
                            }

                            // Each record starts from the current TUProduct, so everything except
                            // hosts, ports and the reset URL comes from the selected environment.
                            EnvironmentSettings.Environment newTUProduct = this.TUProduct;
                            newTUProduct.HostIPs = IPList.ToArray();
                            newTUProduct.Ports = portList.ToArray();
                            newTUProduct.ResetPasswordURL = detail[3];
                            // A duplicate key throws here. The outer catch logs the error and
                            // signals the event, leaving the dictionary partly filled and the
                            // dropdown not refreshed.
                            DefaultDropdownSettings.Add(detail[1], newTUProduct);
                        }
                    }

                    // The first character of the user name chooses the record. For example, user
                    // "K100" uses the record keyed "K" if there is one.
                    if (DefaultDropdownSettings.Count() > 0 && !string.IsNullOrEmpty(this.userName) && DefaultDropdownSettings.ContainsKey(this.userName.Substring(0, 1)))
                        this.TUProduct = DefaultDropdownSettings[this.userName.Substring(0, 1)];

                    this.core.ViewFactory.BeginInvokeInUI(() =>
                    {
                        this.DefaultDropdown();
                    });
                    this.fetchAdminResultReady.Set();///make sure drop down box has way to get user's selected index respectively 
                }
                finally
                {
                    if (enter)
                    {
                        Monitor.Exit(this.connectionPathLock);
                    }
                }
            }
            catch(System.Exception e)
            {
                logger.Log(LogLevel.Error, e, "Exception while getting the server addresses and ports at login", new object[0]);
                // The caller waits for this event, so a failed fetch releases it too.
                this.fetchAdminResultReady.Set();
            }
        }
        /// <summary>
        /// Re-applies the user-name prefix without fetching again. It needs DefaultDropdownSettings
        /// to have been created by GetMultipleServers, which the constructor's environment
        /// notification runs first when multiple servers are enabled.
        /// </summary>
        private void LockMultipleServers()
        {
            bool enter = false;
            try
            {
                Monitor.Enter(this.connectionPathLock, ref enter);
                if (DefaultDropdownSettings.Count() > 0 && !string.IsNullOrEmpty(this.userName) && DefaultDropdownSettings.ContainsKey(this.userName.Substring(0, 1)))
                    this.TUProduct = DefaultDropdownSettings[this.userName.Substring(0, 1)];
            }
            finally
            {
                if (enter)
                {
                    Monitor.Exit(this.connectionPathLock);
                }
            }
        }

        public ICommand LoginCommand
        {
            get;
            private set;
        }

        public ICommand LostFocusCommand
        {
            get;
            private set;
        }

        public ICommand CancelCommand
        {
            get;
            private set;
        }

        public ICommand ResetPasswordCommand
        {
            get;
            private set;
        }

        public ICommand RegisterDemoAccountCommand
        {
            get;
            private set;
        }

        // Passes the OTP from the login dialog back to this class for login (by clicking the Login button)
        private void OnOTPReceived(SetOTPMessage message)
        {
            // The code is stored on the shared userLogin, and Login runs all its checks again. The
            // callback clears otp after the server replies.
            this.userLogin.otp = message.OneTimePassword;
            this.Login();
        }

        private void Login()
        {
            // Checks run in order: user name, password, then host for a manual route. The first
            // failure shows a validation message and stops.
            if (string.IsNullOrEmpty(this.userName))
            {
                MessageDialogViewModel.DisplayMessage(
                    this.core,
                    zaldeMex.Languages.ViewNamesTitles.MSGBOX_InputValidationError,
                    zaldeMex.Languages.ValidationMessages.LOGINV_UserNameEmpty);
                return;
            }
            if (string.IsNullOrEmpty(this.Password))
            {
                MessageDialogViewModel.DisplayMessage(
                    this.core,
                    zaldeMex.Languages.ViewNamesTitles.MSGBOX_InputValidationError,
                    zaldeMex.Languages.ValidationMessages.LOGINV_PasswordEmpty);
                return;
            }
            if (this.IsManualSelected && string.IsNullOrEmpty(this.Host))
            {
                MessageDialogViewModel.DisplayMessage(
                    this.core,
                    zaldeMex.Languages.ViewNamesTitles.MSGBOX_InputValidationError,
                    zaldeMex.Languages.ValidationMessages.LOGINV_HostEmpty);
                return;
            }

            // After a failed identity check, attempts never reach the server; they only trigger
            // the countdown and its generic failure message.
            if (this.IsFakeLogin)
            {
                this.StartCountdown();
                return;
            }

            var environment =
                this.IsLiveSelected
                ? EnvironmentEnum.Live.ToString()
                : EnvironmentEnum.Demo.ToString();

            /*
             * When the user name, or the environment has changed
             * set the login to be an identity checking phase.
             */
            if (this.UserName != this.core.Settings.UserName
                || this.core.Settings.Environment != environment)
            {
                Messenger.Default.Send(new LoginUserChangedMessage());
                this.userLogin.ic_ok = "IN";
            }
            // Demo logins set ic_ok to "IN" even when nothing changed. The value then stays on
            // userLogin for later attempts on this instance.
            if (!this.IsLiveSelected)
            {
                this.userLogin.ic_ok = "IN";
            }

            // Settings are saved before the server answers. After a failed attempt, the same user
            // name and environment no longer count as a change on the next try.
            this.core.Settings.UserName = this.UserName;
            this.core.Settings.Environment = environment;

            this.userLogin.userName = this.UserName;
            this.userLogin.password = this.Password;
            this.userLogin.isHexDecode = FxConstants.HexDecode;
            this.ErrorMessage = string.Empty;
            this.IsLoginIn = true;
            this.IsIdentityChecking = false;
            
            // For the manual route, the typed host and port are written into TUProduct, which is
            // then passed to DataProvider.Login.
            if (this.IsManualSelected)
            {
                this.TUProduct.ManualIP = this.Host;
                this.TUProduct.ManualPort = this.Port;
                this.TUProduct.IsManual = true;
            }
            else
            {
                this.TUProduct.IsManual = false;
            }

            // The loop calls DataProvider.Login again while needRetry is still true after a call.
            // The callback branches and the catch below set it false to end the loop.
            Task.Factory.StartNew(
                () =>
                {
                    bool needRetry = true;

                    while (needRetry)
                    {
                        try
                        {
                            // Log in to server using specified user session is stored in BrokerManager

                            this.core.DataProvider.Login(
                                this.userLogin,
                                this.SelectedPathIndex,
                                this.TUProduct,
                                s => { 
                                    // Every reply first clears the busy flag and the one-time
                                    // code. The OTP and identity-check branches then set IsLoginIn
                                    // back to true.
                                    this.IsLoginIn = false;
                                    this.userLogin.otp = string.Empty;

                                    // A null or empty status means the login succeeded.
                                    if (string.IsNullOrEmpty(s))
                                    {
                                        needRetry = false;
                                        this.ErrorMessage = string.Empty;
                                        /* first time login */
                                        if (this.core.Broker.Account.FirstTimeLogin)
                                        {
                                            this.Password = "";//auto logout in fxserveradapter after statusChanged called. so no need to logout manuallyly
                                            mFViewModelBase.DisplayView(this.core, new ChangePasswordViewModel(this.core));
                                        }
                                        else if (this.core.Broker.Account.passwd_age > this.core.Broker.Account.passwd_max_age)
                                        {
                                            this.Password = "";
                                            mFViewModelBase.DisplayView(this.core, new ChangePasswordViewModel(this.core));
                                        }
                                        else
                                        {
                                            this.DialogResult = true;
                                        }
                                    }
                                    else
                                    {
                                        // Each non-empty status logs out first. The "not right"
                                        // status is compared with the raw constant, while the OTP
                                        // and identity-check statuses are compared with their
                                        // messages localized to the current culture.
                                        this.core.DataProvider.Logout();
                                        if (s.Equals(zaldeMex.Languages.MessageHelper.LOGIN_STATUS_NOT_RIGHT))
                                        {
                                            this.ErrorMessage = zaldeMex.Languages.MessageHelper.GetErrorMessage(s, this.core.CurrentCluture);
                                        }
                                        else if (s.Equals(zaldeMex.Languages.MessageHelper.GetLoginMessage(zaldeMex.Settings.FxConstants.LOGIN_STATUS_OTP, this.core.CurrentCluture)))
                                        {
                                            
                                            // IsLoginIn stays true, so LoginCommand ignores clicks
                                            // while the OTP view is open. The code the user enters
                                            // comes back through SetOTPMessage, which calls Login
                                            // directly.
                                            this.IsLoginIn = true;
                                            needRetry = false;
                                            mFViewModelBase.DisplayView(this.core, new OTPasswordViewModel(this.core, this.UserName, this.Password, this.SelectedPathIndex, this.TUProduct));
                                        }
                                        else if (s.Equals(zaldeMex.Languages.MessageHelper.GetLoginMessage(zaldeMex.Settings.FxConstants.LOGIN_STATUS_IDENTITY_CHECK, this.core.CurrentCluture)))
                                        {
                                            needRetry = false;
                                            this.IsLoginIn = true;
                                            string url = this.TUProduct.IdentityCheckURL;
                                            // The welcome text is chosen from four fixed strings
                                            // according to the settings culture.
                                            string welcome = GALNOTIA.Common.Util.GetDisplayByCulture(
                                                this.core.Settings.CurrentCulture,
                                                "Welcome", "歡迎",
                                                "欢迎", "ようこそ");
                                            using (IdentityCheckViewModel identityCheckViewModel = new IdentityCheckViewModel(this.core, this.TUProduct, this.UserName, welcome))
                                            {
                                                bool? result = this.core.ViewFactory.ShowDialogView(identityCheckViewModel);

                                                // When the identity check succeeds, ic_ok is set to
                                                // "IN", and the user is asked whether to reset the
                                                // password; OK opens the reset dialog.
                                                if (result.GetValueOrDefault(false) && result.HasValue)
                                                {
                                                    this.IsLoginIn = false;
                                                    this.userLogin.ic_ok = "IN";
                                                    string prompt = zaldeMex.Languages.MessageHelper.GetLoginMessage(FxConstants.LOGIN_STATUS_NEED_RESET_PASSWORD, this.core.CurrentCluture);
                                                    bool ok = MessageDialogViewModel.DisplayMessage(this.core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_AttentionMsg,
                                                        prompt, MessageBoxButtonEnum.OkCancel);
                                                    if (ok)
                                                    {
                                                        this.ResetPassword();
                                                    }
                                                }
                                                else
                                                {
                                                    // Any other dialog result switches to fake-login
                                                    // mode, and the IsFakeLogin notification starts the
                                                    // countdown.
                                                    this.IsFakeLogin = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Any other status is shown as a warning and written
                                            // to the journal, and ErrorMessage is cleared.
                                            needRetry = false;
                                            this.ErrorMessage = string.Empty;
                                            MessageDialogViewModel.DisplayMessage(this.core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_WarningMsg, s);
                                            GALNOTIA.Common.Log.Journal.Log(NLog.LogLevel.Info, s);
                                        }
                                    }
                                });
                        }
                        catch (Exception ex)
                        {
                            // An exception from the call ends the loop, is logged, and is shown as
                            // a warning with its message.
                            needRetry = false;
                            logger.Log(LogLevel.Error, ex, "Exception during login", new object[0]);
                            this.IsLoginIn = false;
                            this.ErrorMessage = string.Empty;
                            MessageDialogViewModel.DisplayMessage(this.core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_WarningMsg, ex.Message);
                        }
                    }
                });
        }

        /// <summary>
        /// Keeps IsLoginIn true for a one-shot 10000 ms, 10-second, timer. System.Timers raises
        /// Elapsed on a thread-pool thread unless a synchronizing object is set, and none is set
        /// here.
        /// </summary>
        protected void StartCountdown()
        {
            this.IsLoginIn = true;
            this.timer = new System.Timers.Timer();
            this.timer.AutoReset = false;//此属性用来指示 Timer 是要发出一次事件 (设置为 false) 还是重复发出事件 (设置为 true)
            this.timer.Elapsed += new System.Timers.ElapsedEventHandler(this.CountdownFinished);
            this.timer.Interval = 10000;
            this.timer.Start();
        }

        private void CountdownFinished(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Shows the generic localized "LOGIN_FAILED" message, then clears the busy flag so the
            // next attempt is accepted.
            string message = zaldeMex.Languages.MessageHelper.GetLoginMessage("LOGIN_FAILED",
                this.core.CurrentCluture);
            MessageDialogViewModel.DisplayMessage(this.core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_WarningMsg, message);
            this.IsLoginIn = false;
        }

        /// <summary>
        /// Chooses the reset URL as follows. For live with multiple servers and a prefix match, it
        /// uses that record's field 3. For live otherwise, it uses the Live default, and for demo
        /// the Demo default. Every branch replaces the initial Host value.
        /// </summary>
        private void ResetPassword()
        {
            string url = this.Host;
            EnvironmentEnum environment;
            if (this.IsLiveSelected)
            {
                if (enableMultipleServers && DefaultDropdownSettings.Count > 0 &&
                    !string.IsNullOrEmpty(this.userName) && DefaultDropdownSettings.ContainsKey(this.userName.Substring(0, 1)))
                    url = DefaultDropdownSettings[this.userName.Substring(0, 1)].ResetPasswordURL;
                else
                    url = EnvironmentSettings.Live.ResetPasswordURL;
                environment = EnvironmentEnum.Live;
            }
            else
            {
                url = EnvironmentSettings.Demo.ResetPasswordURL;
                environment = EnvironmentEnum.Demo;
            }
            // The view model is disposed after the modal dialog returns.
            using (ResetPasswordViewModel resetPasswordViewModel = new ResetPasswordViewModel(this.core, url, environment))
            {
                // No need to do anything because all is handled inside the reset password ViewModel
                this.core.ViewFactory.ShowDialogView(resetPasswordViewModel);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Unregistering keeps a disposed instance from receiving OTP messages and starting a
            // login.
            if (disposing)
            {
                Messenger.Default.Unregister<SetOTPMessage>(this);
            }
        }

        public ICommand ChangeToSimpleModeCommand
        {
            get;
            private set;
        }

        public ICommand ChangeToAdvancedModeCommand
        {
            get;
            private set;
        }

        private void Cancel()
        {
            // Close form
            this.DialogResult = false;
        }

        private void ChangeToSimpleMode()
        {
            this.IsInSimpleMode = true;
        }

        private void ChangeToAdvancedMode()
        {
            this.IsInSimpleMode = false;
        }

        private bool CanReset()
        {
            return !this.IsLoginIn;
        }

        /// <summary>
        /// Opens the registration page for the current culture, choosing between English,
        /// traditional Chinese, simplified Chinese and Japanese pages, through the shell.
        /// </summary>
        private void RedirectToRegisterDemoAccount()
        {
            System.Diagnostics.Process.Start(GALNOTIA.Common.Util.GetDisplayByCulture(this.core.Settings.CurrentCulture,
                EnvironmentSettings.RegisterDemoAccountPage_en,
                EnvironmentSettings.RegisterDemoAccountPage_tc,
                EnvironmentSettings.RegisterDemoAccountPage_sc,
                EnvironmentSettings.RegisterDemoAccountPage_ja));
        }

        /// <summary>
        /// XML shape of the password file. Password holds the Base64 AES ciphertext, or an empty
        /// string when SavePassword is false.
        /// </summary>
        [System.Serializable]
        public class SavedPassword
        {
            [XmlElement]
            public bool SavePassword { get; set; }

            [XmlElement]
            public string Password { get; set; }
        }
    }
}
