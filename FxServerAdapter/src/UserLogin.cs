/*
 * Holds the credentials and session options for one login and renders them for logging. The
 * constructor fills defaults for the optional fields and leaves credentials, role, culture and
 * protocol version for the caller to set. ToLogString writes one name:value line per field and
 * passes password, privateKey and otp through Mask.
 */
using System;
using System.Text;

namespace FxServerAdapter
{
    public class UserLogin
    {
        public string userName { get; set; }
        public string password { get; set; }
        public ClientRole role { get; set; }
        public string privateKey { get; set; }
        public string reportGroup { get; set; }
        public System.Globalization.CultureInfo ci { get; set; }
        public MessageProtocolVersion messageProtocolVersion { get; set; }
        public string clientVersion { get; set; }
        public bool isNewPriceStreamProtocol { get; set; }
        public bool isHexDecode { get; set; }
        public string pType { get; set; }
        public string appID { get; set; }
        public string ic_ok { get; set; }
        public bool bymanual { get; set; }
        public string otp { get; set; }
        public bool enablePriceListen { get; set; }

        public UserLogin()
        {
            this.isNewPriceStreamProtocol = false;
            this.isHexDecode = false;
            this.pType = "10003";
            this.appID = "";
            this.ic_ok = "0";
            this.bymanual = false;
            this.otp = string.Empty;
            this.enablePriceListen = true;
        }

        /// <summary>
        /// Null or empty stays as is, so the log still shows whether a secret was given. Any other
        /// value, whether 3 or 30 characters long, becomes the same six asterisks, which hides its
        /// length.
        /// </summary>
        private static string Mask(string secret)
        {
            return string.IsNullOrEmpty(secret) ? secret : "******";
        }

        public string ToLogString()
        {
            // ci, messageProtocolVersion and isHexDecode are not written. A null field leaves an
            // empty value after its colon. If an exception occurs, its message is appended after
            // the lines built so far.
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.AppendLine("userName:" + this.userName);
                sb.AppendLine("password:" + Mask(this.password));
                sb.AppendLine("role:" + this.role);
                sb.AppendLine("privateKey:" + Mask(this.privateKey));
                sb.AppendLine("reportGroup:" + this.reportGroup);
                sb.AppendLine("clientVersion:" + this.clientVersion);
                sb.AppendLine("isNewPriceStreamProtocol:" + this.isNewPriceStreamProtocol);
                sb.AppendLine("ptype:" + this.pType);
                sb.AppendLine("appID:" + this.appID);
                sb.AppendLine("ic_ok:" + this.ic_ok);
                sb.AppendLine("bymanual:" + this.bymanual);
                sb.AppendLine("otp:" + Mask(this.otp));
                sb.AppendLine("enablePriceListen:" + this.enablePriceListen);
            }
            catch (Exception e)
            { sb.AppendLine(e.Message); }

            return sb.ToString();
        }
    }
}
