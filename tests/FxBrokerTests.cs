using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using FxServerAdapter;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using Stubs.TradingServer;
using Xunit;
using zaldeMex.Settings;
using TradeType = GALNOTIA.Common.Enums.TradeType;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// The broker as Core builds it, logged in through the DataProvider to the trading-server
    /// stand-in: the session, orders and positions, price alerts and history.
    /// </summary>
    public class FxBrokerTests
    {
        private const int WaitMs = 10000;

        private sealed class Session : IDisposable
        {
            public readonly TradingServerSettings Settings = new TradingServerSettings { PriceIntervalMs = 100, ChartLink = "" };
            public readonly TradingServer Server;
            public readonly Core.Core Core;
            public readonly FxBroker.FxBroker Broker;
            public bool LogonCompleted;
            public string LoginResult;

            public Session(string password = "demo")
            {
                Server = new TradingServer(0, Settings).Start();
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                Core = new Core.Core { CurrentCluture = CultureInfo.InvariantCulture, IsSaveSettingRequired = false };
                Core.Settings.CheckAndInitialiseDefaults();
                Core.Settings.FxServerClientVersion = typeof(FxServerAccountInfo).Assembly.GetName().Version;
                Broker = (FxBroker.FxBroker)Core.Broker;
                Broker.LogonCompleted += (s, e) => LogonCompleted = true;
                var environment = new EnvironmentSettings.Environment
                {
                    EnvironmentType = EnvironmentEnum.Demo,
                    RouteNames = new[] { "Route 1" },
                    HostIPs = new[] { "127.0.0.1" },
                    Ports = new[] { Server.Port },
                    MessageProtocolVersion = MessageProtocolVersion.VERSION_18,
                    ReportGroup = "1"
                };
                Core.DataProvider.Login(new UserLogin { userName = "demo", password = password, isHexDecode = FxConstants.HexDecode }, 0, environment, r => LoginResult = r);
            }

            public bool WaitFor(Func<bool> condition)
            {
                return SpinWait.SpinUntil(condition, WaitMs);
            }

            public decimal Bid(string contract)
            {
                return (decimal)Broker.Account.TradableContracts[contract].bid;
            }

            public void Dispose()
            {
                Core.Dispose();
                Server.Stop();
            }
        }

        private static Order EntryOrder(TradeType type, TradeSide side, string contract, decimal amount, decimal price)
        {
            return new Order { OrderType = type, BuySell = side, ContractName = contract, Quantity = amount, CurrentPrice = price };
        }

        [Fact]
        public void LoginCompletesWithAccountAndInstruments()
        {
            using (var session = new Session())
            {
                Assert.Equal(string.Empty, session.LoginResult);
                Assert.True(session.WaitFor(() => session.LogonCompleted && session.Core.DataProvider.IsConnected));
                Assert.True(session.WaitFor(() => session.Broker.AccountInfo.Balance == (decimal)session.Settings.Balance));
                Assert.Equal(session.Settings.Currency, session.Broker.AccountInfo.Currency);
                Assert.Equal(session.Settings.Contracts.Select(c => c.Split(':')[0]).OrderBy(n => n), session.Broker.Account.TradableContracts.Keys.OrderBy(n => n));
                Assert.NotEmpty(session.Core.DataProvider.Instruments);
            }
        }

        [Fact]
        public void WrongPasswordIsReported()
        {
            using (var session = new Session("wrong"))
            {
                Assert.Equal(zaldeMex.Languages.MessageHelper.GetErrorMessage("error.INVALID_USER_PASSWORD", CultureInfo.InvariantCulture), session.LoginResult);
                Assert.False(session.LogonCompleted);
                Assert.False(session.Core.DataProvider.IsConnected);
            }
        }

        [Fact]
        public void MarketOrderBecomesAnOpenPositionAndClosePositionRemovesIt()
        {
            using (var session = new Session())
            {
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
        public void EntryOrderIsPlacedModifiedAndDeleted()
        {
            using (var session = new Session())
            {
                decimal price = session.Bid("USD/JPY") - 5;
                session.Broker.PlaceOrder(EntryOrder(TradeType.Limit, TradeSide.Buy, "USD/JPY", 20000, price));
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Count == 1));
                Order order = session.Broker.OrdersNew.Single();
                Assert.Equal(price, order.Price);

                order.CurrentPrice = price - 1;
                order.Quantity = 30000;
                Assert.True(session.Broker.ModifyOrder(order).IsSuccess);
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Any(o => o.Quantity == 30000 && o.Price == price - 1)));

                session.Broker.DeleteOrder(order.ServerOrderRef);
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Count == 0 && session.Broker.CancelledOrdersNew.Any(o => o.ServerOrderRef == order.ServerOrderRef)));
            }
        }

        [Fact]
        public void PriceAlertIsAddedAndRemoved()
        {
            using (var session = new Session())
            {
                decimal price = session.Bid("USD/JPY") + 50;
                session.Broker.SubmitPriceAlert("", 0, "USD/JPY", 1, (int)PriceAlertTypeEnum.PRICE_HIGHER, 0, price, 0);
                Assert.True(session.WaitFor(() => session.Broker.GetPriceAlertRecords().Count == 1));
                PriceAlertRecord alert = session.Broker.GetPriceAlertRecords().Single();
                Assert.Equal("USD/JPY", alert.Contract);

                session.Broker.SubmitPriceAlert(alert.ID, 2, "USD/JPY", 1, (int)PriceAlertTypeEnum.PRICE_HIGHER, 0, price, 0);
                Assert.True(session.WaitFor(() => session.Broker.GetPriceAlertRecords().Count == 0));
            }
        }

        [Fact]
        public void ExecutedAndCancelledHistoryComeForTheDateRange()
        {
            using (var session = new Session())
            {
                var executed = new ManualResetEventSlim();
                var cancelled = new ManualResetEventSlim();
                session.Broker.ExecutedOrdersResultReady += (s, e) => executed.Set();
                session.Broker.CancelledOrdersResultReady += (s, e) => cancelled.Set();
                session.Broker.PlaceOrder(EntryOrder(TradeType.Limit, TradeSide.Buy, "USD/JPY", 10000, session.Bid("USD/JPY") + 5));
                session.Broker.PlaceOrder(EntryOrder(TradeType.Limit, TradeSide.Sell, "EUR/USD", 10000, 2.0m));
                Assert.True(session.WaitFor(() => session.Broker.ExecutedOrdersNew.Count == 1 && session.Broker.OrdersNew.Count == 1));
                session.Broker.DeleteOrder(session.Broker.OrdersNew.Single().ServerOrderRef);
                Assert.True(session.WaitFor(() => session.Broker.CancelledOrdersNew.Count == 1));

                executed.Reset();
                cancelled.Reset();
                session.Broker.RequestExecutedOrderHistory(DateTime.Today.AddDays(-3), DateTime.Today);
                session.Broker.RequestCancelledOrderHistory(DateTime.Today.AddDays(-3), DateTime.Today);
                Assert.True(executed.Wait(WaitMs) && cancelled.Wait(WaitMs));
                Assert.Single(session.Broker.ExecutedOrdersNew);
                Assert.Single(session.Broker.CancelledOrdersNew);
            }
        }
    }
}
