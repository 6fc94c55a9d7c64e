using System;
using System.Globalization;
using System.IO;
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
    /// The broker as Core builds it, logged in through the DataProvider to a trading-server
    /// stand-in of its own.
    /// </summary>
    internal sealed class BrokerSession : IDisposable
    {
        public const int WaitMs = 10000;

        public readonly TradingServerSettings Settings;
        public readonly TradingServer Server;
        public readonly Core.Core Core;
        public readonly FxBroker.FxBroker Broker;
        public readonly EnvironmentSettings.Environment Environment;
        public readonly StringWriter Outbox = new StringWriter();
        public readonly string LoginResult;
        public bool LogonCompleted;

        /// <summary>Logs in with the password given, else the account's login.</summary>
        public BrokerSession(string login = "demo", string password = null, int priceIntervalMs = 100)
        {
            Settings = new TradingServerSettings { PriceIntervalMs = priceIntervalMs, ChartLink = "", Outbox = Outbox };
            Server = new TradingServer(0, Settings).Start();
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            Core = new Core.Core { CurrentCluture = CultureInfo.InvariantCulture, IsSaveSettingRequired = false };
            Core.Settings.CheckAndInitialiseDefaults();
            Core.Settings.FxServerClientVersion = typeof(FxServerAccountInfo).Assembly.GetName().Version;
            Broker = (FxBroker.FxBroker)Core.Broker;
            Broker.LogonCompleted += (s, e) => LogonCompleted = true;
            // The shipped Demo environment, its dealing port pointed at the stand-in.
            Environment = EnvironmentSettings.Demo;
            Environment.Ports = new[] { Server.Port };
            LoginResult = Login(login, password ?? login, string.Empty);
        }

        public string Login(string login, string password, string otp)
        {
            string result = null;
            Core.DataProvider.Login(new UserLogin { userName = login, password = password, otp = otp, isHexDecode = FxConstants.HexDecode }, 0, Environment, r => result = r);
            return result;
        }

        public bool WaitFor(Func<bool> condition)
        {
            return SpinWait.SpinUntil(condition, WaitMs);
        }

        public decimal Bid(string contract)
        {
            return (decimal)Broker.Account.TradableContracts[contract].bid;
        }

        /// <summary>A bought position of 10000 USD/JPY, opened at the market.</summary>
        public Position OpenPosition()
        {
            Broker.PlaceOrder(new Order { OrderType = TradeType.Market, BuySell = TradeSide.Buy, ContractName = "USD/JPY", Quantity = 10000, CurrentPrice = Bid("USD/JPY") });
            Assert.True(WaitFor(() => Broker.OpenPositionsNew.Count == 1));
            return Broker.OpenPositionsNew.Single();
        }

        /// <summary>
        /// As the single-liquidation dialog submits them: the reference price is the limit
        /// price, else the stop price; an order reference "0" asks for a new order.
        /// </summary>
        public void SubmitLiquidationOrders(Position position, decimal limit, decimal stop, string limitRef = "0", string stopRef = "0")
        {
            Instrument instrument = Core.DataProvider.GetInstrumentBySymbol(position.Symbol);
            Broker.SubmitLiquidationOrders(position.ServerPositionRef, instrument.Symbol, instrument.ContractName, instrument.ContractSize, position.Amount, position.BuySell, limit != 0 ? limit : stop, stop, TimeInForce.GTC, limit, TimeInForce.Day, position.Amount, position.OpenPrice, -1, "", limitRef, stopRef, limit != 0 ? position.Amount : 0, stop != 0 ? position.Amount : 0);
        }

        public void Dispose()
        {
            Core.Dispose();
            Server.Stop();
        }
    }
}
