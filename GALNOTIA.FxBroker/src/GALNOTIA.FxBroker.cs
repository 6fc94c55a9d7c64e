/*
 * Exposes the broker's events through custom accessors over private delegate fields, and carries
 * out account operations for the signed-in trader. Password reset and terminal lookup make their
 * own HTTP requests. Login fills the UserLogin from the environment and core settings, then hands
 * off to ConnectWithRetry. Logout, deposit/withdrawal, withdrawal cancel and password change pass
 * straight through to Client. Login stores the chosen environment in a field, and UpdatePassword
 * changes the currentLogin object that the connection uses.
 */
using System;
using System.Collections.Generic;
using System.Net;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Log;
using GALNOTIA.DataServer;
using GALNOTIA.IBroker;
using GALNOTIA.Interfaces.UserCode;
using FxClient.Classes.Common.Models;
using zaldeMex.Settings;
using FxServerAdapter;
using FxClient.Classes;
using GALNOTIA.Interfaces;
using NLog;
using ModelConstants = zaldeMex.Settings.FxConstants;
using System.Text;
using FxServerCryptoCS;
using zaldeMex.Languages;
using static zaldeMex.Settings.EnvironmentSettings;
using ixroRo;
using zaldeMex.Common.Utils;
using System.Linq;
using System.IO;
using Environment = zaldeMex.Settings.EnvironmentSettings.Environment;
using Logger = GALNOTIA.Common.Log.Logger;

namespace GALNOTIA.FxBroker
{
    public partial class FxBroker : IBroker.IBroker, IDisposable, IConnector
    {
        #region Broker events
        /// <summary>
        /// Subscriptions go to the orderCancelled delegate field, which RaiseOrderCancelled invokes
        /// with the same sender and event-args shape as the other raisers.
        /// </summary>
        public event EventHandler<OrderUpdateEventArgs> OrderCancelled
        {
            add { this.orderCancelled += value; }
            remove { this.orderCancelled -= value; }
        }
        private void RaiseOrderCancelled(Order order)
        {
            // Copying the delegate to a local first means an unsubscribe on another thread between
            // the null check and the call cannot leave a null delegate to invoke.
            var handler = this.orderCancelled;
            if (handler != null)
            {
                handler(this, new OrderUpdateEventArgs() { Order = order });
            }
        }
        public event EventHandler<EventArgs> OpenPositionsUpdated
        {
            add { this.openPositionsUpdated += value; }
            remove { this.openPositionsUpdated -= value; }
        }
        private void RaiseOpenPositionsUpdated()
        {
            var handler = this.openPositionsUpdated;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
        public event EventHandler<EventArgs> LiquidationsHistoryUpdated
        {
            add { this.liquidationsHistoryUpdated += value; }
            remove { this.liquidationsHistoryUpdated -= value; }
        }
        private void RaiseLiquidationsHistoryUpdated()
        {
            var handler = this.liquidationsHistoryUpdated;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
        public event EventHandler<EventArgs<IList<Contract>>> PriceUpdated
        {
            add { this.priceUpdated += value; }
            remove { this.priceUpdated -= value; }
        }
        private void RaisePriceUpdated(IList<Contract> contract)
        {
            // An empty contract list raises nothing, so subscribers only ever receive updates with
            // at least one contract.
            if (contract.Count > 0)
            {
                var handler = this.priceUpdated;
                if (handler != null)
                {
                    handler(this, new EventArgs<IList<Contract>>(contract));
                }
            }
        }
        /// <summary>
        /// Subscribers attach directly to the quoteHandler delegate rather than to a field named
        /// after the event.
        /// </summary>
        public event EventHandler<EventArgs<FxServerAdapter.Quote>> PriceStreamEvent
        {
            add { this.quoteHandler += value; }
            remove { this.quoteHandler -= value; }
        }
        #endregion

        public void UpdatePassword(string password)
        {
            // Only the password on the existing currentLogin changes; every other login field
            // keeps its value.
            currentLogin.password = password;
        }

        public void ResetPassword(string userName, string secret, string resetPasswordURL, EnvironmentEnum environment, Action<string> processResult)
        {
            // The HTTP prefix is added unless the URL already contains either prefix anywhere in
            // it. For example, "host/reset" becomes HttpPrefix followed by "host/reset", while a
            // full http or https URL is used unchanged.
            string address = ModelConstants.HttpPrefix + resetPasswordURL;
            if (resetPasswordURL.Contains(ModelConstants.HttpPrefix) || resetPasswordURL.Contains(ModelConstants.HttpsPrefix))
                address = resetPasswordURL;

            WebRequest request = WebRequest.Create(address);
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "POST";

            string requestParams;
            // Demo sends key=value pairs, and other environments send a JSON object with an extra
            // isRequestIP flag. Both go out under the same form-urlencoded content type set above.
            if (environment == EnvironmentEnum.Demo)
                requestParams = string.Format("m4username={0}&m4url={1}", userName, secret);
            else
                requestParams = string.Format("{{\"m4username\":\"{0}\",\"m4site\":\"{1}\", \"isRequestIP\":\"true\"}}", userName, secret);

            // ContentLength is set from the ASCII byte count before the request stream is opened,
            // because the length must be known before the body is written.
            byte[] byteArray = Encoding.ASCII.GetBytes(requestParams);
            request.ContentLength = byteArray.Length;

            Stream dataStream = request.GetRequestStream();
            dataStream.Write(byteArray, 0, byteArray.Length);
            dataStream.Close();

            // With HttpWebRequest, error HTTP statuses and network failures throw WebException
            // from GetResponse. That exception is not caught here and reaches the caller without
            // processResult being invoked.
            WebResponse response = request.GetResponse();
            if (response == null)
            {
                processResult.Invoke(LocalizedStrings.StrErrorResetingPassword);
            }
            else
            {
                var dataReader = new StreamReader(response.GetResponseStream());
                string responseText = dataReader.ReadToEnd().Trim();
                // Success is a substring match of SuccessfulMessage in the trimmed body, and any
                // other body reports the reset error. On every path that returns normally,
                // processResult is called exactly once.
                if (responseText.Contains(ModelConstants.SuccessfulMessage))
                {
                    processResult.Invoke(LocalizedStrings.StrPasswordResetSentMessage);
                }
                else
                {
                    processResult.Invoke(LocalizedStrings.StrErrorResetingPassword);
                }
            }
        }

        public string Login(UserLogin login, int startPathIndex, Environment environment)
        {
            this.environment = environment;

            // The attempt budget scales with the host list: for example, 3 tries per host times 4
            // host IPs gives 12 attempts. Manual mode uses the same count even though it has a
            // single address.
            int tryTimes = ModelConstants.RoundRobinMaxTryCount * environment.HostIPs.Count();
            login.role = ClientRole.Trader;
            // The private key is the environment's first key. GetTerminal uses the second key for
            // its own encryption.
            login.privateKey = EnvironmentKeys.GetFirstKey(environment.EnvironmentType);
            login.reportGroup = environment.ReportGroup;
            login.ci = this.core.CurrentCluture;
            login.messageProtocolVersion = environment.MessageProtocolVersion;
            login.clientVersion = core.Settings.DisclaimerVersion;
            login.isNewPriceStreamProtocol = ModelConstants.NewPriceOptimization;
            // Price listening is requested only when the price agent is not enabled.
            login.enablePriceListen = !PriceAgentEnable;

            if (environment.IsManual)
            {
                // Manual mode ignores startPathIndex and supplies one IP and port, so the start
                // index is 0.
                return this.ConnectWithRetry(login, 0, tryTimes, new string[] { environment.ManualIP }, new int[] { environment.ManualPort });
            }
            else
            {
                return this.ConnectWithRetry(login, startPathIndex, tryTimes, environment.HostIPs, environment.Ports);
            }
        }

        public void SendLogoutMessages(bool IsSessTimeout, string account)
        {
            Client.SendLogoutMesssages(IsSessTimeout, account);
        }

        /// <summary>
        /// processResult gets an empty string as soon as the Client call returns, and no value from
        /// Client is passed back.
        /// </summary>
        public void SendDepositWithdrawal(double amount, int bankacc, string type, Action<string> processResult, string locale, string currency, string paymentMethod)
        {
            Client.SendDepositWithdrawal(amount, bankacc, type, locale, currency, paymentMethod);
            processResult.Invoke(string.Empty);
        }

        public void SendWithdrawalCancelRequest(double amount, string type, int refNum, Action<string> processResult)
        {
            Client.SendWithdrawalCancelRequest(amount, type, refNum);
            processResult.Invoke(string.Empty);
        }

        public void ChangePassword(string passwordType, string oldPassword, string newPassword, Action<string> processResult)
        {
            Client.ChangePassword(passwordType, oldPassword, newPassword);
            processResult.Invoke(string.Empty);
        }

        /// <summary>
        /// Returns the decrypted terminal text, or an empty string if any step fails.
        /// </summary>
        public string GetTerminal(Environment environment)
        {
            try
            {
                string ip = NetUtil.GetExternalIP();
                // The external IP is placed in a small JSON payload, which is then encrypted with
                // the environment's second key.
                String serialized = String.Format("{{\"ip\":\"{0}\",\"checkIP\":\" \"}}", ip);
                string key = EnvironmentKeys.GetSecondKey(environment.EnvironmentType);
                //encrypt
                var buf = new System.Collections.Generic.List<byte>();
                buf.AddRange(Encoding.UTF8.GetBytes(serialized));
                var buff = FxServerCrypto.Encrypt(buf, key, false);
                string data = Encoding.UTF8.GetString(buff.ToArray());
                // The ModelConstants.IpAddress text inside ResetPasswordURL is replaced by
                // TerminalAction followed by the encrypted data. The HTTP prefix is always
                // prepended here, unlike in ResetPassword.
                string terminal = ModelConstants.HttpPrefix + environment.ResetPasswordURL.Replace(ModelConstants.IpAddress, ModelConstants.TerminalAction + data);

                HttpWebRequest req = WebRequest.Create(terminal) as HttpWebRequest;
                // A 3000 ms timeout limits how long GetResponse can block before throwing.
                req.Timeout = 3000;

                using (HttpWebResponse response = req.GetResponse() as HttpWebResponse)
                {
                    //Response
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw new System.Exception(string.Format("Error code: {0} Description:{1}", response.StatusCode,
                                                                 response.StatusDescription));

                    Stream receiveStream = response.GetResponseStream();
                    StreamReader readStream = new StreamReader(receiveStream, Encoding.UTF8);
                    string returnedData = readStream.ReadToEnd().Trim();
                    //decrypt
                    var tempbuf = FxServerCrypto.DecryptBased64(returnedData, key, false);
                    string temp = Encoding.UTF8.GetString(tempbuf.ToArray());
                    // Every occurrence of IpBackTag is stripped from the decrypted text before it
                    // is returned.
                    return temp.Replace(ModelConstants.IpBackTag, "");
                }
            }
            catch (Exception ex)
            {
                // Failures in IP lookup, encryption, the request or decryption are all logged
                // here, and the method falls through to return an empty string.
                Logger.Log(LogLevel.Error, ex);
            }
            return "";
        }
    }
}
