using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using FxServerAdapter;
using FxServerClient;
using ixroRo;
using Stubs.TradingServer;
using Xunit;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// The parts of the dealing session that no broker test covers (quotes, news, password change,
    /// heartbeat), through fxServerClient against the trading-server stand-in, then the framing and
    /// body rules of the adapter that the session rests on.
    /// </summary>
    public class ProtocolTests
    {
        /// <summary>
        /// Upper bound for every poll and for the disconnect wait; a condition still false after it
        /// makes WaitFor return false, and the assert around it fails.
        /// </summary>
        private const int WaitMs = 5000;

        /// <summary>A server on a free port and a client wired to every event the session raises.</summary>
        private sealed class Session : IDisposable
        {
            /// <summary>
            /// The 100 ms price interval gives the quote test many chances to see the bid move
            /// within WaitMs.
            /// </summary>
            public readonly TradingServerSettings Settings = new TradingServerSettings { PriceIntervalMs = 100 };
            public readonly TradingServer Server;
            public readonly fxServerClient Client;
            /// <summary>
            /// Set before "News" is queued, so a test that has seen "News" can read the list.
            /// </summary>
            public IList<NewsMessage> News;
            /// <summary>
            /// Names of raised events, in arrival order; a concurrent queue because handlers may
            /// add to it while the test thread reads it.
            /// </summary>
            private readonly ConcurrentQueue<string> events = new ConcurrentQueue<string>();

            /// <summary>
            /// configure runs before the server is built, so any change it makes to Settings, such
            /// as extra news, is what the server starts with.
            /// </summary>
            public Session(Action<TradingServerSettings> configure = null)
            {
                if (configure != null)
                    configure(Settings);
                Server = new TradingServer(0, Settings).Start();
                // The private key comes from the server's own settings, so both ends use the same
                // key.
                Client = new fxServerClient(new UserLogin
                {
                    userName = "demo",
                    password = "demo",
                    role = ClientRole.Trader,
                    privateKey = Settings.PrivateKey,
                    reportGroup = "1",
                    ci = CultureInfo.InvariantCulture,
                    messageProtocolVersion = MessageProtocolVersion.VERSION_18,
                    isNewPriceStreamProtocol = true,
                    isHexDecode = true,
                });
                // The "Error " prefix is what Dispose searches for, and the exception text after
                // it shows up in the failure.
                Client.OnError += ex => events.Enqueue("Error " + ex);
                Client.LogonReply += a => events.Enqueue("LogonReply");
                Client.LogonComplete += () => events.Enqueue("LogonComplete");
                Client.PriceUpdate += c => events.Enqueue("PriceUpdate");
                Client.PositionUpdate += p => events.Enqueue("PositionUpdate");
                Client.AccountUpdate += a => events.Enqueue("AccountUpdate");
                Client.ExistingOrdersUpdate += o => events.Enqueue("ExistingOrdersUpdate");
                Client.ExecutedOrderUpdate += o => events.Enqueue("ExecutedOrderUpdate");
                Client.CancelledOrderUpdate += o => events.Enqueue("CancelledOrderUpdate");
                Client.SingleExecutedOrderUpdate += o => events.Enqueue("SingleExecutedOrderUpdate");
                Client.SingleCancelledOrderUpdate += o => events.Enqueue("SingleCancelledOrderUpdate");
                Client.SinglePositionUpdate += p => events.Enqueue("SinglePositionUpdate");
                Client.SinglePositionDelete += p => events.Enqueue("SinglePositionDelete");
                Client.SingleLiquidationHistoryUpdate += p => events.Enqueue("SingleLiquidationHistoryUpdate");
                Client.LiquidationHistoryUpdate += p => events.Enqueue("LiquidationHistoryUpdate");
                Client.PendingDealAccept += o => events.Enqueue("PendingDealAccept");
                Client.PendingDealReject += o => events.Enqueue("PendingDealReject");
                Client.PendingOrderAccept += o => events.Enqueue("PendingOrderAccept");
                Client.PendingOrderReject += o => events.Enqueue("PendingOrderReject");
                Client.AcceptedOrderUpdate += o => events.Enqueue("AcceptedOrderUpdate");
                Client.AcceptedOrderDelete += o => events.Enqueue("AcceptedOrderDelete");
                Client.OrderExecuted += l => events.Enqueue("OrderExecuted");
                Client.HeartBeat += (s, e) => events.Enqueue("HeartBeat");
                Client.NewsMessagesEvent += (s, e) => { News = e.Value; events.Enqueue("News"); };
                // The reply value is appended, so a test waits for one exact outcome such as
                // "ChangePasswordReply OK" or an error code.
                Client.ChangePasswordReplyEvent += (s, e) => events.Enqueue("ChangePasswordReply " + e.Value);
                // Connect comes after every handler is attached, so no event raised during logon
                // goes unrecorded.
                Client.Connect("127.0.0.1", Server.Port);
            }

            /// <summary>
            /// Matches whole names only: "ChangePasswordReply" alone never matches
            /// "ChangePasswordReply OK".
            /// </summary>
            public bool Saw(string name)
            {
                return events.Contains(name);
            }

            public bool WaitFor(Func<bool> condition)
            {
                return SpinWait.SpinUntil(condition, WaitMs);
            }

            public bool WaitFor(string name)
            {
                return WaitFor(() => Saw(name));
            }

            public void Dispose()
            {
                // Errors are collected before shutdown, so anything raised while the client shuts
                // down is not counted.
                string[] errors = events.Where(e => e.StartsWith("Error")).ToArray();
                Client.Shutdown();
                Client.Dispose();
                Server.Stop();
                // The assert comes after Stop, so a failing test still releases the server's port
                // for the next test.
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void QuotesArriveAndMoveForTheContracts()
        {
            using (var session = new Session())
            {
                Assert.True(session.WaitFor("LogonComplete"));
                // The same Contract instance is polled below, so the test only passes if the
                // client updates it in place.
                Contract contract = session.Client.TradableContracts["USD/JPY"];
                double first = contract.bid;
                Assert.Equal(3, contract.DecimalPlace);
                Assert.True(contract.ask > contract.bid && contract.bid > 0);
                Assert.True(session.WaitFor(() => contract.bid != first));
            }
        }

        [Fact]
        public void NewsArrivesAfterLogin()
        {
            // Adds "Second" to the server's default news list before the server starts.
            using (var session = new Session(s => s.News.Add("Second")))
            {
                Assert.True(session.WaitFor("News"));
                // The English texts must match the server's list exactly and in the same order.
                Assert.Equal(session.Settings.News, session.News.Select(n => n.MessageEng));
                Assert.All(session.News, n => Assert.Equal(1, n.Exists));
            }
        }

        [Fact]
        public void PasswordChangeIsAnsweredOKAndAWrongOldPasswordIsRefused()
        {
            using (var session = new Session())
            {
                Assert.True(session.WaitFor("LogonComplete"));
                // The first argument is the same in both calls; only the old password differs,
                // wrong here and "demo" in the second call.
                session.Client.ChangePassword("N/A", "wrong", "secret");
                Assert.True(session.WaitFor("ChangePasswordReply E0022"));
                session.Client.ChangePassword("N/A", "demo", "secret");
                Assert.True(session.WaitFor("ChangePasswordReply OK"));
            }
        }

        [Fact]
        public void HeartBeatSetsTheTradeDate()
        {
            using (var session = new Session())
            {
                Assert.True(session.WaitFor("HeartBeat"));
                // The trade date comes from the heartbeat, so it can only be checked once a
                // HeartBeat event has been seen.
                Assert.Equal(session.Server.TradeDate, session.Client.TradeDate);
                // The one-minute window on each side allows for clock reading and delivery delay.
                Assert.InRange(session.Client.ServerTime, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ServerClosingTheConnectionIsReported()
        {
            using (var session = new Session())
            {
                Assert.True(session.WaitFor("LogonComplete"));
                var gone = new ManualResetEventSlim();
                // Attached after logon, so only the disconnect caused by the server's Stop can set
                // it.
                session.Client.ServerDisconnected += (s, e) => gone.Set();
                session.Server.Stop();
                Assert.True(gone.Wait(WaitMs));
            }
        }

        [Fact]
        public void NewsRecordWithoutAnIdIsSkippedAndTheOthersDelivered()
        {
            var queue = new BlockingCollection<UpdateMessage>();
            var accounts = new ConcurrentDictionary<string, FxServerAccountInfo>();
            // ProcessResponse looks accounts up by name, so "demo" is registered with the same
            // queue the response writes to.
            accounts["demo"] = new FxServerAccountInfo(queue, "demo", "", "", "", "", "k", "1", "", "", new List<string>(), new List<string>(), MessageProtocolVersion.VERSION_18);
            string shown = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // Two records are announced; the first has newsShown and Action but no newsid key, the
            // second has newsid 7.
            var response = new FxResponse(11, 1, 0, "NewsRecord\u00112\u0012news1newsShown\u0011" + shown + "\u0012news1Action\u00110\u0012"
                + "news2newsid\u00117\u0012news2newsShown\u0011" + shown + "\u0012news2Action\u00110\u0012", null, MessageProtocolVersion.VERSION_18);

            response.ProcessResponse(accounts, false, queue);

            // Exactly one news message reaches the queue, and it is the record with id 7.
            Assert.Equal(7, queue.Single(m => m.type == UpdateMessage.UpdateType.NewsMessage).newsMessageList.Single().NewsID);
        }

        [Fact]
        public void LoginReplyWithValuesThatAreNoWholeNumbersIsStillDeliveredWithItsDefaults()
        {
            var queue = new BlockingCollection<UpdateMessage>();
            var accounts = new ConcurrentDictionary<string, FxServerAccountInfo>();
            accounts["demo"] = new FxServerAccountInfo(queue, "demo", "", "", "", "", "k", "1", "", "", new List<string>(), new List<string>(), MessageProtocolVersion.VERSION_18);
            // A login-return body whose four values are "demo", "1.5", "rate" and "soon"; the last
            // three are not whole numbers.
            var response = new FxResponse(IDDictionary.TRADER_LOGIN_SERVICE_TYPE, IDDictionary.TRADER_REQUEST_LOGIN_RETURN, 0,
                lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25140) + "\u0011demo\u0012" + lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52554) + "\u00111.5\u0012"
                + lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52278) + "\u0011rate\u0012" + lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53082) + "\u0011soon\u0012",
                null, MessageProtocolVersion.VERSION_18);

            response.ProcessResponse(accounts, false, queue);

            Assert.Contains(queue, m => m.type == UpdateMessage.UpdateType.LogonReply);
            // The reply still marks the login successful, and the fields below keep their default
            // values.
            Assert.True(accounts["demo"].bLoginSuccess);
            Assert.False(accounts["demo"].viewPriceDepth);
            Assert.Equal(1m, accounts["demo"].conversionRate);
            Assert.Equal(0, accounts["demo"].sesstimeoutalert);
        }

        private static List<byte> Frame(byte serviceCode, byte functionCode, string key, params KeyValuePair<string, string>[] pairs)
        {
            // The key "k" matches the key Read passes to GetResponse.
            var message = new FxServerCustomMsg(key, serviceCode, functionCode, MessageProtocolVersion.VERSION_18);
            foreach (var pair in pairs)
            {
                // Each pair becomes a string parameter whose name and key are both the pair's key.
                var parameter = new ProtocolParameter(pair.Key, pair.Key, false, false, ProtocolParameter.DataType.String);
                parameter.SetValue(pair.Value);
                message.Parameters.Add(parameter);
            }
            var frame = new List<byte>();
            // A frame that cannot be built fails here, before any parsing is tried.
            Assert.True(message.ConstructMessage(ref frame));
            return frame;
        }

        private static List<FxResponse> Read(List<byte> bytes, ref List<byte> rest, bool hex = false)
        {
            // rest holds the bytes of an incomplete frame between calls; hex switches the length
            // field to hexadecimal.
            return FxServerProtocolRequest.GetResponse(bytes.ToArray(), bytes.Count, "k", ref rest, MessageProtocolVersion.VERSION_18,
                new ConcurrentDictionary<string, Contract>(), false, true, false, hex);
        }

        [Fact]
        public void FrameSplitAcrossReadsIsJoined()
        {
            // The non-ASCII value has to come back unchanged after the frame is split across two
            // reads.
            List<byte> frame = Frame(10, 1, "k", new KeyValuePair<string, string>("DD0011[1](Balance)", "1000"), new KeyValuePair<string, string>("contract", "ドル/円"));
            frame.AddRange(Frame(6, 2, "k", new KeyValuePair<string, string>("MessageCount", "0")));
            var rest = new List<byte>();

            // Six bytes are not a whole frame: nothing is returned and the bytes stay in rest.
            Assert.Empty(Read(frame.GetRange(0, 6), ref rest));
            // This read completes the first frame and also carries all of the second, so two
            // responses come back in order.
            List<FxResponse> responses = Read(frame.GetRange(6, frame.Count - 6), ref rest);

            Assert.Equal(new byte[] { 10, 6 }, responses.Select(r => r.ServiceCode));
            Assert.Equal(new byte[] { 1, 2 }, responses.Select(r => r.FunctionCode));
            Assert.Equal("1000", responses[0].ContentPairs["DD0011[1](Balance)"]);
            Assert.Equal("ドル/円", responses[0].ContentPairs["contract"]);
            Assert.Empty(rest);
        }

        [Fact]
        public void PositionFramesCarryHexLengths()
        {
            List<byte> frame = Frame(8, 7, "k", new KeyValuePair<string, string>("TotalOpenPositions", "0"), new KeyValuePair<string, string>("AccountNumber", "demo"));
            // Takes the first 10 bytes as header, so the body length is the frame size minus 10.
            int length = frame.Count - 10;
            frame.RemoveRange(3, 7);
            // Bytes 3 to 9 are replaced with the length in hex padded with spaces; for example, a
            // 45-byte body gives "2D" followed by five spaces.
            frame.InsertRange(3, Encoding.ASCII.GetBytes(length.ToString("X").PadRight(7)));
            var rest = new List<byte>();

            FxResponse response = Assert.Single(Read(frame, ref rest, hex: true));

            Assert.Equal("demo", response.ContentPairs["AccountNumber"]);
            // An empty rest shows the hex length consumed the frame exactly.
            Assert.Empty(rest);
        }

        [Fact]
        public void BodyDropsEmptyValuesAndKeepsTheFirstOfARepeatedKey()
        {
            // The body holds a=1, then b with an empty value, then a=2.
            var response = new FxResponse(6, 2, 0, "a\u00111\u0012b\u0011\u0012a\u00112\u0012", null, MessageProtocolVersion.VERSION_18);

            Assert.Equal("1", response.ContentPairs["a"]);
            Assert.False(response.ContentPairs.ContainsKey("b"));
        }

        [Fact]
        public void ConstructBodyRefusesAMissingRequiredValue()
        {
            var unset = new FxServerCustomMsg("k", 2, 10, MessageProtocolVersion.VERSION_18);
            unset.Parameters.Add(new ProtocolParameter("contractname", "contractname", false, false, ProtocolParameter.DataType.String));
            var empty = new FxServerCustomMsg("k", 2, 10, MessageProtocolVersion.VERSION_18);
            var required = new ProtocolParameter("groupcode", "groupcode", false, false, ProtocolParameter.DataType.String);
            required.SetValue("");
            empty.Parameters.Add(required);
            var optional = new FxServerCustomMsg("k", 2, 10, MessageProtocolVersion.VERSION_18);
            // Differs from the unset parameter above only in its third constructor argument, which
            // is enough for ConstructMessage to succeed.
            var unsetOptional = new ProtocolParameter("dealtype", "dealtype", true, false, ProtocolParameter.DataType.String);
            optional.Parameters.Add(unsetOptional);
            var frame = new List<byte>();

            Assert.False(unset.ConstructMessage(ref frame));
            Assert.Contains("contractname", unset.Error);
            Assert.False(empty.ConstructMessage(ref frame));
            Assert.Contains("groupcode", empty.Error);
            // Both failed builds leave the shared frame list empty.
            Assert.Empty(frame);
            Assert.True(optional.ConstructMessage(ref frame));
        }
    }
}
