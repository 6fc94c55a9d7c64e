// Stand-in for the dealing (trading) server that FxServerClient (003) logs in to. It listens on
// 127.0.0.1 and speaks the adapter's (002) protocol with the adapter's own code: frames
// 0x13|SC|FC|7-char length|body built by FxServerCustomMsg and read by
// FxServerProtocolRequest.GetResponse, bodies ciphered by FxServerCryptoCS with the shared key,
// key names taken from 002's tables (IDDictionary codes, the hidden-string placeholders,
// stringResources, StBookKeeper, Crypto03), so both sides agree on them. The client's bare
// heartbeat 13 08 00 is answered with the server time and trade date. Dealing state and replies
// are in Dealing.cs, deposits and withdrawals in Funds.cs, the web pages in Web.cs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FxServerAdapter;

namespace Stubs.TradingServer
{
    /// <summary>
    /// What the stand-in serves: the shared key, its accounts, contracts, group code and the
    /// chart-data server address it hands out at login as the account's chartlink.
    /// </summary>
    public class TradingServerSettings
    {
        /// <summary>The key both sides cipher with (the client's UserLogin.privateKey).</summary>
        public string PrivateKey = "<FIRST_KEY>";
        public MessageProtocolVersion ProtocolVersion = MessageProtocolVersion.VERSION_18;
        /// <summary>"host[:port|...]" of the chart-data server.</summary>
        public string ChartLink = "127.0.0.1:22408";
        public string GroupCode = "G1";
        public string Currency = "JPY";
        /// <summary>Login and password of each account.</summary>
        public Dictionary<string, string> Accounts = new Dictionary<string, string> { { "demo", "demo" }, { "otp", "otp" }, { "idcheck", "idcheck" } };
        /// <summary>The accounts that log in with a one-time password, and the phone it goes to.</summary>
        public Dictionary<string, string> OneTimePasswordPhones = new Dictionary<string, string> { { "otp", "555-0100" } };
        /// <summary>The accounts that are sent to the identity check until they have passed it.</summary>
        public List<string> IdentityChecks = new List<string> { "idcheck" };
        /// <summary>Where the server writes what it would send by text message or mail: one-time
        /// passwords and reset passwords.</summary>
        public TextWriter Outbox = Console.Out;
        public double Balance = 1000000;
        public double CreditLimit = 0;
        public double MarginRatio = 0.04;
        /// <summary>"name:price:digits" each.</summary>
        public string[] Contracts = { "USD/JPY:150.000:3", "EUR/USD:1.10000:5", "EUR/JPY:162.000:3", "GBP/JPY:190.000:3", "AUD/JPY:98.000:3" };
        public double ContractSize = 10000;
        /// <summary>The largest amount one deal may carry; a larger one is refused.</summary>
        public double MaxAmount = 1000000;
        /// <summary>The smallest lot and the lot step of every contract (a lot is ContractSize).</summary>
        public double MinLot = 0.1, LotStep = 0.1;
        public int PriceIntervalMs = 500;
        /// <summary>S8F7 and the pairs the client reads as hex go out with hex lengths, as the
        /// client decodes them when its UserLogin.isHexDecode is on (FxConstants.HexDecode).</summary>
        public bool HexLengths = true;
        public List<string> News = new List<string> { "Trading server stand-in started" };
        /// <summary>Announcements go to the accounts of the group code; news to every account.</summary>
        public List<string> Announcements = new List<string>();
        /// <summary>The company's bank accounts for withdrawals: account number and bank name.</summary>
        public Dictionary<string, string> Banks = new Dictionary<string, string> { { "001-0012345", "Stand-in Bank, Main Branch" } };
        public string Terms = "Deposits are credited at once. A withdrawal waits until it is paid and may be cancelled until then.";
        /// <summary>The port of the web pages (statement, news article, password reset); 0 takes
        /// a port the system gives.</summary>
        public int WebPort = 0;
        /// <summary>The key of the web pages' queries (the broker's second environment key).</summary>
        public string WebKey = "<SECOND_KEY>";
        /// <summary>The port of the identity check page (LoginIdentityCheck.aspx); 0 takes a port
        /// the system gives.</summary>
        public int IdentityCheckPort = 0;
        /// <summary>The session countdown the login hands out: seconds until the warning, then
        /// seconds from the warning to the logout.</summary>
        public int SessionTimeoutAlert = 1800, SessionTimeoutDisconnect = 60;
    }

    public partial class TradingServer : IDisposable
    {
        private class Session
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public Account Account;
            /// <summary>The login asked for the price stream (a login with a price agent sends "N").</summary>
            public bool ListensToPrices;
            public readonly object SendLock = new object();
        }

        private readonly TcpListener listener;
        private readonly TcpListener webListener;
        private readonly TcpListener identityCheckListener;
        private readonly TradingServerSettings settings;
        private readonly List<Session> sessions = new List<Session>();
        private readonly ConcurrentDictionary<string, ixroRo.Contract> noContracts = new ConcurrentDictionary<string, ixroRo.Contract>();
        private Timer priceTimer;
        private volatile bool stopped;

        public TradingServer(int port, TradingServerSettings settings = null)
        {
            this.settings = settings ?? new TradingServerSettings();
            listener = new TcpListener(IPAddress.Loopback, port);
            webListener = new TcpListener(IPAddress.Loopback, this.settings.WebPort);
            identityCheckListener = new TcpListener(IPAddress.Loopback, this.settings.IdentityCheckPort);
            InitState();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public TradingServer Start()
        {
            listener.Start();
            webListener.Start();
            identityCheckListener.Start();
            new Thread(() => Accept(listener, Read)) { IsBackground = true }.Start();
            new Thread(() => Accept(webListener, Serve)) { IsBackground = true }.Start();
            new Thread(() => Accept(identityCheckListener, Serve)) { IsBackground = true }.Start();
            priceTimer = new Timer(_ => Tick(), null, settings.PriceIntervalMs, settings.PriceIntervalMs);
            return this;
        }

        public void Stop()
        {
            stopped = true;
            if (priceTimer != null)
                priceTimer.Dispose();
            listener.Stop();
            webListener.Stop();
            identityCheckListener.Stop();
            lock (sessions)
            {
                foreach (Session s in sessions)
                    s.Client.Close();
                sessions.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>Usage: TradingServer [port [chartlink [webport [alert [disconnect]]]]]; the
        /// ports default to 20408 and 20409. The identity check page is on port 8080, the port
        /// the identity check dialog names.</summary>
        public static void Main(string[] args)
        {
            var settings = new TradingServerSettings
            {
                WebPort = args.Length > 2 ? int.Parse(args[2]) : 20409,
                IdentityCheckPort = 8080,
                Announcements = { "Deposits and withdrawals are open" },
            };
            if (args.Length > 1)
                settings.ChartLink = args[1];
            if (args.Length > 3)
                settings.SessionTimeoutAlert = int.Parse(args[3]);
            if (args.Length > 4)
                settings.SessionTimeoutDisconnect = int.Parse(args[4]);
            var server = new TradingServer(args.Length > 0 ? int.Parse(args[0]) : 20408, settings).Start();
            Console.WriteLine("Trading server stand-in on 127.0.0.1:{0}, chartlink {1}, web pages on {2}, identity check on port {3}", server.Port, settings.ChartLink, server.WebAddress, server.IdentityCheckPort);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Hands each client the listener accepts to serve, on a thread of its own.</summary>
        private void Accept(TcpListener from, Action<TcpClient> serve)
        {
            while (!stopped)
            {
                TcpClient client;
                try
                {
                    client = from.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Read(TcpClient client)
        {
            var session = new Session { Client = client, Stream = client.GetStream() };
            client.NoDelay = true;
            lock (sessions)
                sessions.Add(session);
            var pending = new List<byte>();
            var buffer = new byte[8192];
            try
            {
                while (true)
                {
                    int n = session.Stream.Read(buffer, 0, buffer.Length);
                    if (n <= 0)
                        break;
                    for (int i = 0; i < n; i++)
                        pending.Add(buffer[i]);
                    FxResponse request;
                    bool heartBeat;
                    while (TakeFrame(pending, out request, out heartBeat))
                    {
                        if (heartBeat)
                            OnHeartBeat(session);
                        else if (request != null)
                            Dispatch(session, request);
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (sessions)
                sessions.Remove(session);
            session.Client.Close();
        }

        /// <summary>
        /// Takes one frame off the front of pending. The client's heartbeat is the bare 13 08 00
        /// (its body is empty, so no length follows); any other frame carries a decimal length
        /// and is decoded by the adapter's GetResponse.
        /// </summary>
        private bool TakeFrame(List<byte> pending, out FxResponse request, out bool heartBeat)
        {
            request = null;
            heartBeat = false;
            int start = pending.IndexOf(FxServerProtocolRequest.Delimiter);
            if (start < 0)
            {
                pending.Clear();
                return false;
            }
            pending.RemoveRange(0, start);
            if (pending.Count < 3)
                return false;
            if (pending[1] == IDDictionary.SERVER_HEARTBEAT_SERVICE_TYPE && pending[2] == 0)
            {
                pending.RemoveRange(0, 3);
                heartBeat = true;
                return true;
            }
            if (pending.Count < 10)
                return false;
            int length = int.Parse(Encoding.ASCII.GetString(pending.GetRange(3, 7).ToArray()).Trim());
            if (pending.Count < 10 + length)
                return false;
            byte[] frame = pending.GetRange(0, 10 + length).ToArray();
            pending.RemoveRange(0, 10 + length);
            var rest = new List<byte>();
            List<FxResponse> responses = FxServerProtocolRequest.GetResponse(frame, frame.Length, settings.PrivateKey, ref rest, settings.ProtocolVersion, noContracts);
            if (responses.Count > 0)
                request = responses[0];
            return true;
        }

        /// <summary>Key and value pairs of one reply, in order.</summary>
        private class Body : List<KeyValuePair<string, string>>
        {
            public void Add(string key, object value)
            {
                Add(new KeyValuePair<string, string>(key, Convert.ToString(value)));
            }
        }

        /// <summary>
        /// Builds the frame with the adapter's request class and sends it. Empty values are left
        /// out (the reader drops them anyway); a pair the client reads as hex gets a hex length.
        /// </summary>
        private void Send(Session session, int serviceCode, int functionCode, Body body)
        {
            var message = new FxServerCustomMsg(settings.PrivateKey, (byte)serviceCode, (byte)functionCode, settings.ProtocolVersion);
            foreach (var pair in body)
            {
                if (string.IsNullOrEmpty(pair.Value))
                    continue;
                var parameter = new ProtocolParameter(pair.Key, pair.Key, false, false, ProtocolParameter.DataType.String);
                parameter.SetValue(pair.Value);
                message.Parameters.Add(parameter);
            }
            var frame = new List<byte>();
            if (!message.ConstructMessage(ref frame))
                return;
            if (settings.HexLengths && frame.Count > 10 && FxServerProtocolRequest.isHexBody((byte)serviceCode, (byte)functionCode))
            {
                string hex = (frame.Count - 10).ToString("X").PadRight(7);
                frame.RemoveRange(3, 7);
                frame.InsertRange(3, Encoding.ASCII.GetBytes(hex));
            }
            try
            {
                lock (session.SendLock)
                    session.Stream.Write(frame.ToArray(), 0, frame.Count);
            }
            catch (Exception)
            {
                session.Client.Close();
            }
        }

        /// <summary>Sends to every session logged in to the account.</summary>
        private void Push(Account account, int serviceCode, int functionCode, Body body)
        {
            foreach (Session s in SessionsOf(account))
                Send(s, serviceCode, functionCode, body);
        }

        private List<Session> SessionsOf(Account account)
        {
            lock (sessions)
                return sessions.FindAll(s => s.Account != null && (account == null || s.Account == account));
        }

        private void OnHeartBeat(Session session)
        {
            DateTime now = DateTime.UtcNow;
            Send(session, IDDictionary.TRADER_SYSTEM_TYPE, 0, new Body
            {
                { CustomFixKey.ServerTimestamp, (long)(now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds },
                { CustomFixKey.TradeDate, TradeDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) },
            });
        }
    }
}
