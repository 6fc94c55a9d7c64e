// Stand-in for the dealing server's web pages (a part of TradingServer.cs), served over plain
// HTTP on 127.0.0.1 at the address the login reply hands out as the account's "web": the
// statement ("statement?" and the query the client encrypts with the second key: the account's
// deals between two dates), the news article ("BinaryTrade.aspx" and its encrypted query: a news
// item or announcement by id) and the password reset (a POST naming the account: a new password
// goes to the outbox and the reply carries the success text the broker looks for), and, on a port
// of its own, the identity check page (LoginIdentityCheck.aspx: its encrypted query passes an
// account waiting for the check).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using FxServerCryptoCS;

namespace Stubs.TradingServer
{
    public partial class TradingServer
    {
        /// <summary>The base address of the web pages, ending in '/'.</summary>
        public string WebAddress
        {
            get { return string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)webListener.LocalEndpoint).Port); }
        }

        /// <summary>The port of the identity check page.</summary>
        public int IdentityCheckPort
        {
            get { return ((IPEndPoint)identityCheckListener.LocalEndpoint).Port; }
        }

        /// <summary>Reads one request (line, headers, body by Content-Length) and answers it.</summary>
        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    string[] line = reader.ReadLine().Split(' ');
                    int length = 0;
                    string header;
                    while (!string.IsNullOrEmpty(header = reader.ReadLine()))
                    {
                        if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            length = int.Parse(header.Substring(15).Trim());
                        else if (header.StartsWith("Expect:", StringComparison.OrdinalIgnoreCase))
                            Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    }
                    var body = new char[length];
                    for (int read = 0, n = 1; read < length && n > 0; read += n)
                        n = reader.Read(body, read, length - read);
                    string page;
                    try
                    {
                        page = Page(line[1], new string(body).TrimEnd('\0'));
                    }
                    catch (Exception)
                    {
                        page = null;
                    }
                    byte[] content = Encoding.UTF8.GetBytes(page ?? "Not found");
                    Write(stream, string.Format("HTTP/1.1 {0}\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", page != null ? "200 OK" : "404 Not Found", content.Length));
                    stream.Write(content, 0, content.Length);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The page for the request target and body; null when there is none.</summary>
        private string Page(string target, string body)
        {
            string path = target.Split('?')[0];
            if (path == "/statement")
                return Statement(Query(target.Substring(target.IndexOf('?') + 1)));
            if (path.StartsWith("/BinaryTrade.aspx"))
            {
                string text;
                lock (sync)
                    text = NewsText(int.Parse(Query(target.Substring("/BinaryTrade.aspx".Length).TrimStart('?'))["newsId"]));
                return text == null ? null : "<html><body><p>" + WebUtility.HtmlEncode(text) + "</p></body></html>";
            }
            if (path == "/LoginIdentityCheck.aspx")
                return IdentityCheck(target.Substring(target.IndexOf('?') + 1));
            if (path == "/ResetPassword")
                return ResetPassword(Regex.Match(body, "m4username\"?\\s*[=:]\\s*\"?([^&\"]*)").Groups[1].Value);
            return null;
        }

        /// <summary>The fields of a query the client encrypted with the web key.</summary>
        private Dictionary<string, string> Query(string encrypted)
        {
            string query = Encoding.UTF8.GetString(FxServerCrypto.DecryptBased64(Uri.UnescapeDataString(encrypted), settings.WebKey, false).ToArray());
            return query.Split('&').Select(f => f.Split(new[] { '=' }, 2)).ToDictionary(f => f[0], f => f.Length > 1 ? f[1] : string.Empty);
        }

        /// <summary>The account's (me) deals from fdate to tdate, its last day included.</summary>
        private string Statement(Dictionary<string, string> query)
        {
            Account account;
            DateTime from = DateTime.ParseExact(query["fdate"], TimeFormat, CultureInfo.InvariantCulture);
            DateTime to = DateTime.ParseExact(query["tdate"], TimeFormat, CultureInfo.InvariantCulture).Date.AddDays(1);
            var html = new StringBuilder("<html><body><table><tr><th>Time</th><th>Deal</th><th>Contract</th><th>Buy/Sell</th><th>Amount</th><th>Price</th><th>Profit</th></tr>");
            lock (sync)
            {
                if (!accounts.TryGetValue(query["me"], out account))
                    return null;
                foreach (Deal d in account.Deals.Where(d => d.Time >= from && d.Time < to))
                    html.AppendFormat("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td></tr>", d.Time.ToString(TimeFormat, CultureInfo.InvariantCulture), d.Ref, d.Contract, d.Buy ? "B" : "S", d.Amount, d.Price, d.Profit);
                html.AppendFormat("</table><p>Account {0}, balance {1} {2}</p></body></html>", account.Login, account.Balance, settings.Currency);
            }
            return html.ToString();
        }

        /// <summary>
        /// The identity check. The dialog's browser opens the plain query (server, userid, lang)
        /// and gets a line of text. The check call carries the query encrypted with the web key
        /// and gets the user id and a result encrypted the same way: 0 for an account waiting for
        /// its check, which has then passed it, 1 for any other user.
        /// </summary>
        private string IdentityCheck(string query)
        {
            if (query.Contains("&"))
                return "<html><body><p>Identity check: the terminal confirms it.</p></body></html>";
            string login = Uri.UnescapeDataString(Query(query)["userid"]);
            Account account;
            bool passed;
            lock (sync)
            {
                passed = accounts.TryGetValue(login, out account) && account.AwaitsIdentityCheck;
                if (passed)
                    account.AwaitsIdentityCheck = false;
            }
            string reply = "userid=" + Uri.EscapeDataString(login) + "&result=" + (passed ? 0 : 1);
            return Encoding.UTF8.GetString(FxServerCrypto.Encrypt(new List<byte>(Encoding.UTF8.GetBytes(reply)), settings.WebKey, false).ToArray());
        }

        /// <summary>
        /// An account that exists gets a new password, written to the outbox as a mail would carry
        /// it, and the reply holds the success text ("Success", the broker's SuccessfulMessage).
        /// </summary>
        private string ResetPassword(string login)
        {
            Account account;
            lock (sync)
            {
                if (!accounts.TryGetValue(login, out account))
                    return "Unknown account";
                account.Password = random.Next(100000000).ToString("D8");
                settings.Outbox.WriteLine("New password for {0}: {1}", login, account.Password);
            }
            return "Success";
        }
    }
}
