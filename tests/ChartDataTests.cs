using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using FeedParsing;
using FxServer.BaseFinance;
using FxServerAdapter;
using GALNOTIA.Common.Enums;
using Stubs.ChartServer;
using Stubs.TradingServer;
using Xunit;
using zaldeMex.Chart;
using zaldeMex.Net;
using zaldeMex.Settings;
using Bar = GALNOTIA.Common.Classes.Bar;

namespace GALNOTIA.Tests
{
    public class ChartDataTests : FreshConfigHome
    {
        /// <summary>A Core logged in to the trading stand-in, whose chartlink names the chart stand-in.</summary>
        private sealed class Terminal : IDisposable
        {
            public readonly ChartDataServer Chart = new ChartDataServer(0);
            public readonly TradingServer Trading;
            public readonly Core.Core Core;

            public Terminal(bool login = true)
            {
                Chart.Start();
                Trading = new TradingServer(0, new TradingServerSettings { ChartLink = "127.0.0.1:" + Chart.Port, PriceIntervalMs = 100 }).Start();
                // The base SynchronizationContext posts to the thread pool, so nothing created
                // after this line needs a message loop to run its callbacks.
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                Core = new Core.Core { CurrentCluture = CultureInfo.InvariantCulture, IsSaveSettingRequired = false };
                Core.Settings.CheckAndInitialiseDefaults();
                Core.Settings.FxServerClientVersion = typeof(UserLogin).Assembly.GetName().Version;
                if (login)
                    Login();
            }

            public void Login()
            {
                string result = null;
                // The shipped Demo environment, its dealing port pointed at the stand-in.
                var environment = EnvironmentSettings.Demo;
                environment.Ports = new[] { Trading.Port };
                Core.DataProvider.Login(new UserLogin { userName = "demo", password = "demo", isHexDecode = FxConstants.HexDecode }, 0, environment, r => result = r);
                // The assert follows the call directly, so the callback must have run before Login
                // returns; an empty string is success, and null means no answer came.
                Assert.Equal(string.Empty, result);
            }

            public List<Bar> History(TimeFrame timeFrame, int count)
            {
                List<Bar> bars = null;
                var ready = new ManualResetEventSlim();
                // A fresh id per request; the handler ignores HistoryReady answers raised for any
                // other id.
                string id = Guid.NewGuid().ToString();
                Action<string, IEnumerable<Bar>> handler = (i, b) => { if (i == id) { bars = b.ToList(); ready.Set(); } };
                Core.DataProvider.HistoryReady += handler;
                Core.DataProvider.GetHistory(id, string.Format(ri.UserText24, "EUR", "USD"), timeFrame, count);
                // Waits at most 10 s, so a request that is never answered fails the test instead
                // of hanging it.
                Assert.True(ready.Wait(10000));
                Core.DataProvider.HistoryReady -= handler;
                return bars;
            }

            public void Dispose()
            {
                Core.Dispose();
                Trading.Stop();
                Chart.Dispose();
            }
        }

        [Fact]
        public void HistoryOfMinuteBarsComesFromTheChartServer()
        {
            using (var t = new Terminal())
            {
                List<Bar> bars = t.History(TimeFrame.M1, 50);
                Assert.Equal(50, bars.Count);
                // Each bar is paired with the next, so 50 bars give 49 gaps, each of one minute.
                Assert.All(bars.Zip(bars.Skip(1), (a, b) => b.BarTime - a.BarTime), d => Assert.Equal(TimeSpan.FromMinutes(1), d));
                // Every bar's Low and High must enclose both its Open and its Close.
                Assert.All(bars, b => Assert.True(b.Low <= Math.Min(b.Open, b.Close) && b.High >= Math.Max(b.Open, b.Close)));
            }
        }

        [Fact]
        public void H1HistoryIsBuiltFromThirtyMinuteBars()
        {
            using (var t = new Terminal())
            {
                List<Bar> hours = t.History(TimeFrame.H1, 20);
                // Two half hours more than the hours need, in case an hour turns between the requests.
                List<Bar> halves = t.History(TimeFrame.M30, 42);
                Assert.Equal(20, hours.Count);
                // The last hour may still be moving; every earlier one joins its two half hours.
                foreach (Bar hour in hours.Take(19))
                {
                    // The half hours that start inside [hour, hour + 1h).
                    Bar[] parts = halves.Where(b => b.BarTime >= hour.BarTime && b.BarTime < hour.BarTime.AddHours(1)).ToArray();
                    Assert.Equal(new[] { hour.BarTime, hour.BarTime.AddMinutes(30) }, parts.Select(b => b.BarTime));
                    // An hour opens at its first half's Open, closes at its second half's Close,
                    // and takes the higher High and the lower Low of the two.
                    Assert.Equal(new[] { parts[0].Open, parts.Max(b => b.High), parts.Min(b => b.Low), parts[1].Close }, new[] { hour.Open, hour.High, hour.Low, hour.Close });
                }
            }
        }

        /// <summary>
        /// Under the new price-stream protocol that FxBroker turns on, the moving prices arrive as
        /// binary order-book frames (S7F6) and reach NewQuote on every quote, with the book's level
        /// when the login allows price depth; the contract price list (S7F1) alone raises it only
        /// when a symbol first arrives.
        /// </summary>
        [Fact]
        public void NewQuoteKeepsComingWithTheMovingPrices()
        {
            using (var t = new Terminal(login: false))
            {
                string eurUsd = string.Format(ri.UserText24, "EUR", "USD");
                var quotes = new List<GALNOTIA.Common.Classes.Quote>();
                // The handler and the subscription are in place before Login, so the first quotes
                // of the session are not missed.
                t.Core.DataProvider.NewQuote += q => { if (q.Symbol == eurUsd) lock (quotes) quotes.Add(q); };
                t.Core.DataProvider.Subscribe(eurUsd);
                t.Login();

                // Three distinct bids show that prices moved, and a non-empty book shows that the
                // stream arrived. Quotes are added under this lock from another thread.
                Assert.True(SpinWait.SpinUntil(() => { lock (quotes) return quotes.Select(q => q.BidPrice).Distinct().Count() >= 3 && quotes.Any(q => q.OrderBook != null && q.OrderBook.Count > 0); }, 10000));
                lock (quotes)
                {
                    Assert.All(quotes, q => Assert.InRange(q.BidPrice, 1.05m, 1.15m));
                    // The contract list's price updates carry no order book; the streamed quotes do.
                    var streamed = quotes.Last(q => q.OrderBook != null && q.OrderBook.Count > 0);
                    // Single: the streamed book carries exactly one level.
                    var level = streamed.OrderBook.Single();
                    Assert.Equal(new[] { streamed.BidPrice, streamed.AskPrice }, new[] { level.Bid, level.Ask });
                    Assert.True(level.BidLot > 0 && level.AskLot == level.BidLot);
                }
            }
        }

        [Fact]
        public void HistoryWithoutChartServerIsAnsweredEmpty()
        {
            using (var t = new Terminal(login: false))
            {
                // Not logged in, so no chartlink is known. The request must still be answered, or
                // History would fail on its 10 s wait.
                Assert.Empty(t.History(TimeFrame.H4, 10));
            }
        }

        private static BufferPackage Package(string text, int size)
        {
            var bp = new BufferPackage { buffer = new byte[size] };
            // BytesCount is the number of bytes written. The rest of the buffer is left free for a
            // later read to append to.
            bp.BytesCount = Encoding.ASCII.GetBytes(text, 0, text.Length, bp.buffer, 0);
            return bp;
        }

        [Fact]
        public void FrameSplitAcrossReadsIsExtractedOnceComplete()
        {
            var parser = new ResponseParser();
            var bp = Package("*LOGIN|O", 64);
            // "*LOGIN|O" has no closing '*' yet, so nothing is extracted.
            Assert.Null(parser.ExtractFramedPayload(bp));

            // Appends 8 bytes after the first 8, giving "*LOGIN|OK**INSTS". Only the first
            // complete frame, "*LOGIN|OK*", is returned.
            bp.BytesCount += Encoding.ASCII.GetBytes("K**INSTS", 0, 8, bp.buffer, bp.BytesCount);
            Assert.Equal("*LOGIN|OK*", parser.ExtractFramedPayload(bp));
            // A buffer that does not begin with '*' yields no frame, even though a whole frame
            // follows the first byte.
            Assert.Null(parser.ExtractFramedPayload(Package("x*LOGIN|OK*", 64)));
        }

        [Fact]
        public void BarsAreDecodedFromBase62Rows()
        {
            var bars = new ResponseParser().ParseBars(new List<BufferPackage>
            {
                Package("M101-EURUSD|0|5|1", 32),
                Package("B/EURUSD>1>U68qYGu|ScC+o-18+U|C|U;1|ScM+0-5+5|1|0;", 64)
            });

            Assert.Equal(2, bars.Count);
            Assert.Equal(TimeScale.TS_1_MIN, bars[0].Scale);
            Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0), bars[0].LocalTime);
            // The decoded prices are doubles, so they are compared within 1e-9 rather than
            // exactly.
            Assert.Equal(new[] { 1.1, 1.1005, 1.0998, 1.1001 }, new[] { bars[0].Open, bars[0].High, bars[0].Low, bars[0].Last }, new Tolerance());
            Assert.Equal(12, bars[0].Volume);
            Assert.Equal(new DateTime(2024, 3, 5, 10, 31, 0), bars[1].LocalTime);
            Assert.Equal(new[] { 1.1001, 1.1001, 1.10005, 1.1001 }, new[] { bars[1].Open, bars[1].High, bars[1].Low, bars[1].Last }, new Tolerance());
        }

        private class Tolerance : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) { return Math.Abs(x - y) < 1e-9; }
            /// <summary>
            /// One hash for every value lets Equals alone decide, so two doubles within the
            /// tolerance are never split by different hashes.
            /// </summary>
            public int GetHashCode(double obj) { return 0; }
        }
    }
}
