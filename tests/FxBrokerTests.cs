using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using FxServerAdapter;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using Xunit;
using Quote = GALNOTIA.Common.Classes.Quote;
using TradeType = GALNOTIA.Common.Enums.TradeType;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// The broker as Core builds it, logged in through the DataProvider to the trading-server
    /// stand-in: the session, orders and positions, price alerts and history.
    /// </summary>
    public class FxBrokerTests : FreshConfigHome
    {
        private static Order EntryOrder(TradeType type, TradeSide side, string contract, decimal amount, decimal price)
        {
            // CurrentPrice carries the requested price; the placed order reads it back as Price.
            return new Order { OrderType = type, BuySell = side, ContractName = contract, Quantity = amount, CurrentPrice = price };
        }

        [Fact]
        public void LoginCompletesWithAccountAndInstruments()
        {
            using (var session = new BrokerSession())
            {
                Assert.Equal(string.Empty, session.LoginResult);
                Assert.True(session.WaitFor(() => session.LogonCompleted && session.Core.DataProvider.IsConnected));
                Assert.True(session.WaitFor(() => session.Broker.AccountInfo.Balance == (decimal)session.Settings.Balance));
                Assert.Equal(session.Settings.Currency, session.Broker.AccountInfo.Currency);
                // A configured contract is written "name:…", so only the part before ':' is
                // compared, in sorted order.
                Assert.Equal(session.Settings.Contracts.Select(c => c.Split(':')[0]).OrderBy(n => n), session.Broker.Account.TradableContracts.Keys.OrderBy(n => n));
                Assert.NotEmpty(session.Core.DataProvider.Instruments);
            }
        }

        [Fact]
        public void WrongPasswordIsReported()
        {
            using (var session = new BrokerSession(password: "wrong"))
            {
                // The expected message is taken in the invariant culture.
                Assert.Equal(zaldeMex.Languages.MessageHelper.GetErrorMessage("error.INVALID_USER_PASSWORD", CultureInfo.InvariantCulture), session.LoginResult);
                Assert.False(session.LogonCompleted);
                Assert.False(session.Core.DataProvider.IsConnected);
            }
        }

        [Fact]
        public void MarketOrderBecomesAnOpenPositionAndClosePositionRemovesIt()
        {
            using (var session = new BrokerSession())
            {
                // IsSuccess only says the request was accepted. The position arrives later, hence
                // the WaitFor.
                Assert.True(session.Broker.PlaceOrder(EntryOrder(TradeType.Market, TradeSide.Buy, "USD/JPY", 10000, session.Bid("USD/JPY"))).IsSuccess);
                Assert.True(session.WaitFor(() => session.Broker.OpenPositionsNew.Count == 1));
                Position position = session.Broker.OpenPositionsNew.Single();
                Assert.Equal(TradeSide.Buy, position.BuySell);
                Assert.Equal(10000m, position.Amount);

                session.Broker.ClosePosition(position.ServerPositionRef, position.Amount, 0, 0, position.Amount, position.OpenPrice, position.BuySell);
                Assert.True(session.WaitFor(() => session.Broker.OpenPositionsNew.Count == 0));
            }
        }

        [Fact]
        public void CloseAllPositionsClosesEveryListedPosition()
        {
            using (var session = new BrokerSession())
            {
                session.Broker.PlaceOrder(EntryOrder(TradeType.Market, TradeSide.Buy, "USD/JPY", 10000, session.Bid("USD/JPY")));
                session.Broker.PlaceOrder(EntryOrder(TradeType.Market, TradeSide.Buy, "EUR/JPY", 20000, session.Bid("EUR/JPY")));
                Assert.True(session.WaitFor(() => session.Broker.OpenPositionsNew.Count == 2));

                var positions = session.Broker.OpenPositionsNew.ToList();
                // Each position's contract must have exactly one quote, or Single throws.
                var quotes = positions.Select(p => session.Core.DataProvider.LatestQuotesList.Single(q => q.ContractName == p.ContractName)).ToList();
                var contracts = quotes.Select(q => new LiquidateContract { Contract = q.ContractName, Bid = (double)q.BidPriceAdjusted, Ask = (double)q.AskPriceAdjusted, Tag = q.PriceTag }).ToList();
                var orders = positions.Select(p => new FxServerOrder(p.Symbol, p.ContractName, p.ServerPositionRef, (double)p.Amount)).ToList();
                session.Broker.CloseAllPositions(TradeSide.Buy, 0, contracts, orders);
                Assert.True(session.WaitFor(() => session.Broker.OpenPositionsNew.Count == 0));
            }
        }

        /// <summary>
        /// Prices stand still (no price tick within the test), so the figures can be worked out
        /// from the quotes the data provider holds: a buy's profit is its amount times the bid's
        /// rise over the open price, already in the account currency (JPY) for USD/JPY.
        /// </summary>
        [Fact]
        public void AccountFiguresFollowTheQuotes()
        {
            // An hour between price ticks keeps the quotes still for the whole test.
            using (var session = new BrokerSession(priceIntervalMs: 3600000))
            {
                // All instruments must have arrived before the figures are worked out, and with no
                // symbol listed twice.
                Assert.True(session.WaitFor(() => session.Core.DataProvider.Instruments.Count == session.Settings.Contracts.Length));
                Assert.Equal(session.Settings.Contracts.Length, session.Core.DataProvider.Instruments.Select(i => i.Symbol).Distinct().Count());

                session.Broker.PlaceOrder(EntryOrder(TradeType.Market, TradeSide.Buy, "USD/JPY", 10000, session.Bid("USD/JPY")));
                Assert.True(session.WaitFor(() => session.Broker.OpenPositionsNew.Count == 1));
                Position position = session.Broker.OpenPositionsNew.Single();
                Quote quote = session.Core.DataProvider.LatestQuotesList.Single(q => q.ContractName == "USD/JPY");
                decimal profit = 10000 * (quote.BidPriceAdjusted - position.OpenPrice);
                // A zero profit would pass even if Profit were never worked out.
                Assert.NotEqual(0m, profit);
                // The message shows both values when the wait times out.
                Assert.True(session.WaitFor(() => session.Broker.AccountInfo.Profit == profit), session.Broker.AccountInfo.Profit + " != " + profit);
                var account = session.Broker.AccountInfo;
                // Equity is the balance plus the open profit. Usable margin is what is left once
                // the used margin is taken from equity.
                Assert.Equal((decimal)session.Settings.Balance + profit, account.Equity);
                Assert.Equal(account.Equity - account.UsedMargin, account.UsableMargin);
                // The stand-in's account is RatioNet: the net amount at the ask, converted from the base
                // into the settlement currency, times the position's margin ratio.
                var rate = new ExchangeRate("USD", session.Broker.Account.SettlementCurrency, session.Core.DataProvider.LatestQuotesList);
                // Rounded to 2 places, as the account reports it.
                Assert.Equal(Math.Round(10000 * (decimal)rate.AskPriceAdjusted * (decimal)session.Settings.MarginRatio, 2), account.UsedMargin);
            }
        }

        /// <summary>
        /// Under the configured protocol (VERSION_18) a refused deal comes back as a pending-order
        /// reject: the order stays pending, marked rejected with the server's reason, and no
        /// position opens (the broker's own report is the order sound; its dialog is for V1_0).
        /// </summary>
        [Fact]
        public void RefusedDealIsMarkedRejected()
        {
            using (var session = new BrokerSession())
            {
                // MaxAmount + 10000 is over the limit, so the deal is refused even though sending
                // it succeeds.
                Assert.True(session.Broker.PlaceOrder(EntryOrder(TradeType.Market, TradeSide.Buy, "USD/JPY", (decimal)session.Settings.MaxAmount + 10000, session.Bid("USD/JPY"))).IsSuccess);
                Assert.True(session.WaitFor(() => session.Broker.Account.PendingDealAndOrders.Values.Any(o => o.status == FxServerOrder.OrderStatus.Rejected && o.RejectReason == FxServerError.MessagesMap2["0"])));
                Assert.Empty(session.Broker.OpenPositionsNew);
            }
        }

        [Fact]
        public void EntryOrderIsPlacedModifiedAndDeleted()
        {
            using (var session = new BrokerSession())
            {
                // 5 below the bid, so the buy limit does not fill and stays pending.
                decimal price = session.Bid("USD/JPY") - 5;
                session.Broker.PlaceOrder(EntryOrder(TradeType.Limit, TradeSide.Buy, "USD/JPY", 20000, price));
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Count == 1));
                Order order = session.Broker.OrdersNew.Single();
                Assert.Equal(price, order.Price);

                // A modify from the ticket carries no OCO references, and a Polish user's culture
                // writes a comma for the decimal point.
                order.CurrentPrice = price - 1.5m;
                order.Quantity = 30000;
                // OCORefs is null here, as a ticket's modify would send it.
                order.OCORefs = null;
                CultureInfo culture = CultureInfo.CurrentCulture;
                // The culture is switched only around ModifyOrder and restored in finally, so a
                // failing assert cannot leave pl-PL set for other tests.
                CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
                try
                {
                    Assert.True(session.Broker.ModifyOrder(order).IsSuccess);
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
                // The exact decimal price must come back, so a comma written by pl-PL was read as
                // the decimal point.
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Any(o => o.Quantity == 30000 && o.Price == price - 1.5m)));

                session.Broker.DeleteOrder(order.ServerOrderRef);
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Count == 0 && session.Broker.CancelledOrdersNew.Any(o => o.ServerOrderRef == order.ServerOrderRef)));
            }
        }

        [Fact]
        public void PriceAlertIsAddedAndRemoved()
        {
            using (var session = new BrokerSession())
            {
                var updates = new SemaphoreSlim(0);
                session.Broker.PriceAlertRecordUpdateEvent += (s, e) => updates.Release();
                // 50 above the bid, so the higher-price alert does not trigger during the test.
                decimal price = session.Bid("USD/JPY") + 50;
                session.Broker.SubmitPriceAlert("", 0, "USD/JPY", 1, (int)PriceAlertTypeEnum.PRICE_HIGHER, 0, price, 0);
                // The semaphore is released once per update, so each submit waits for its own
                // record update.
                Assert.True(updates.Wait(BrokerSession.WaitMs));
                PriceAlertRecord alert = session.Broker.GetPriceAlertRecords().Single();
                Assert.Equal("USD/JPY", alert.Contract);
                // The alert expires between a minute ago and the end of today.
                Assert.InRange(alert.timeinforce.Value, DateTime.Now.AddMinutes(-1), DateTime.Today.AddDays(1));

                // Sent again with its ID and 2, the alert is removed.
                session.Broker.SubmitPriceAlert(alert.ID, 2, "USD/JPY", 1, (int)PriceAlertTypeEnum.PRICE_HIGHER, 0, price, 0);
                Assert.True(updates.Wait(BrokerSession.WaitMs));
                Assert.Empty(session.Broker.GetPriceAlertRecords());
            }
        }

        [Fact]
        public void ExecutedAndCancelledHistoryComeForTheDateRange()
        {
            using (var session = new BrokerSession())
            {
                var executed = new ManualResetEventSlim();
                var cancelled = new ManualResetEventSlim();
                session.Broker.ExecutedOrdersResultReady += (s, e) => executed.Set();
                session.Broker.CancelledOrdersResultReady += (s, e) => cancelled.Set();
                // 5 above the bid, this buy limit fills at once.
                session.Broker.PlaceOrder(EntryOrder(TradeType.Limit, TradeSide.Buy, "USD/JPY", 10000, session.Bid("USD/JPY") + 5));
                // At 2.0, far above EUR/USD's prices, this sell limit stays pending so it can be
                // cancelled.
                session.Broker.PlaceOrder(EntryOrder(TradeType.Limit, TradeSide.Sell, "EUR/USD", 10000, 2.0m));
                Assert.True(session.WaitFor(() => session.Broker.ExecutedOrdersNew.Count == 1 && session.Broker.OrdersNew.Count == 1));
                session.Broker.DeleteOrder(session.Broker.OrdersNew.Single().ServerOrderRef);
                Assert.True(session.WaitFor(() => session.Broker.CancelledOrdersNew.Count == 1));

                // The resets make only the answers to the history requests below count.
                executed.Reset();
                cancelled.Reset();
                // Three days back covers today's orders, whatever the time of day.
                session.Broker.RequestExecutedOrderHistory(DateTime.Today.AddDays(-3), DateTime.Today);
                session.Broker.RequestCancelledOrderHistory(DateTime.Today.AddDays(-3), DateTime.Today);
                Assert.True(executed.Wait(BrokerSession.WaitMs) && cancelled.Wait(BrokerSession.WaitMs));
                // Single after the answer: the history reply must not add a second copy of an
                // order that is already listed.
                Assert.Single(session.Broker.ExecutedOrdersNew);
                Assert.Single(session.Broker.CancelledOrdersNew);
            }
        }

        /// <summary>
        /// The orders history holds the finished orders, as the executed and the cancelled orders'
        /// lists bring them.
        /// </summary>
        [Fact]
        public void OrdersHistoryHoldsExecutedAndCancelledOrders()
        {
            using (var session = new BrokerSession())
            {
                session.Broker.PlaceOrder(EntryOrder(TradeType.Limit, TradeSide.Sell, "EUR/USD", 10000, 2.0m));
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Count == 1));
                session.Broker.DeleteOrder(session.Broker.OrdersNew.Single().ServerOrderRef);
                // The cancelled order joins the history as soon as it is cancelled.
                Assert.True(session.WaitFor(() => session.Broker.HistoryOrders.Count == 1));

                // A filled order joins the cancelled one.
                session.Broker.PlaceOrder(EntryOrder(TradeType.Limit, TradeSide.Buy, "USD/JPY", 10000, session.Bid("USD/JPY") + 5));
                Assert.True(session.WaitFor(() => session.Broker.HistoryOrders.Count == 2));
                // The history holds the same orders as the executed and cancelled lists together,
                // compared by ServerOrderRef regardless of order.
                Assert.Equal(session.Broker.ExecutedOrdersNew.Concat(session.Broker.CancelledOrdersNew).Select(o => o.ServerOrderRef).OrderBy(r => r),
                    session.Broker.HistoryOrders.Select(o => o.ServerOrderRef).OrderBy(r => r));
            }
        }
    }
}
