/*
 * Runs a server-side identity check for a user while the dialog opens. The constructor builds the
 * check URL and assigns Url, and the OnPropertyChanged override reacts by calling CheckIdentity
 * synchronously. CheckIdentity has the broker rewrite the query and send it, then decode the
 * reply. It closes the dialog with true when Util.IdentityCheckPass reports OK, or shows a warning
 * and closes with false.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using GALNOTIA.Common;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using zaldeMex.Languages;
using zaldeMex.Settings;
using NLog;

namespace GALNOTIA.ViewModels
{
    public class IdentityCheckViewModel : mFViewModelBase
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        #region Private Variables
        private string url;
        private EnvironmentSettings.Environment environment;
        private string userId;
        private ICore core;
        #endregion
        
        #region Private Methods
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Every change of Url sends a new HTTP request, so assigning the same value again is
            // filtered out by the setter.
            if (propertyName.Equals("Url"))
            {
                this.CheckIdentity(this.Url);
            }
        }

        private void CheckIdentity(string absoluteUri)
        {
            Uri uri = new Uri(absoluteUri);

            string test = absoluteUri.Substring(0, absoluteUri.IndexOf("?"));

            // Uri.Query starts with "?", so Substring(1) passes only "server=h&userid=u" to the
            // broker for rewriting.
            string requestQueryString = this.core.Broker.FormatIdentifyCheckQueryString(this.environment, uri.Query.Substring(1));
            string apiUri = test + "?" + requestQueryString;
            HttpWebRequest webRequest = WebRequest.Create(apiUri) as HttpWebRequest;

            using (HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse)
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    // Any status other than 200 raises an exception that is not caught here, so it
                    // reaches whoever assigned Url.
                    throw new Exception(String.Format("Server error (HTTP {0}: {1}).", response.StatusCode, response.StatusDescription));
                }

                Stream receiveStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(receiveStream, Encoding.UTF8);
                // Line breaks are removed so the broker decodes the body as a single string.
                string apiResponse = readStream.ReadToEnd().Replace(Environment.NewLine, "");
                string responseQueryString = this.core.Broker.DecodeIdentifyCheckResultString(this.environment, apiResponse);


                int result = Util.IdentityCheckPass(this.userId, responseQueryString);

                // IdentityCheck OK.
                if (result == (int)IdentityCheckResultEnum.OK)
                {
                    this.DialogResult = true;
                }
                else // IdentityCheck NO.
                {
                    string message = MessageHelper.GetLoginMessage(result.ToString(), this.core.CurrentCluture);
                    MessageDialogViewModel.DisplayMessage(this.core, ViewNamesTitles.MSGBOX_WarningMsg, message, MessageBoxButtonEnum.Ok);
                    this.DialogResult = false;
                }
            }
        }
        #endregion

        #region Public Variables

        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                if (this.url == value) return;

                this.url = value;
                this.OnPropertyChanged("Url");
            }
        }
        #endregion

        #region Constructor, Destructor

        public IdentityCheckViewModel(ICore core, EnvironmentSettings.Environment environment, string userid, string lang)
            : base(core)
        {
            this.core = core;
            this.userId = userid;

            this.environment = environment;
            // Null user id or language becomes an empty string, and both are escaped so they
            // cannot break the query string.
            this.Url = "http://" + this.environment.IdentityCheckURL + ":8080/LoginIdentityCheck.aspx?server=" + this.environment.IdentityCheckURL + "&userid=" + Uri.EscapeDataString(userid ?? string.Empty) + "&lang=" + Uri.EscapeDataString(lang ?? string.Empty);
        }
        #endregion
    }
}
