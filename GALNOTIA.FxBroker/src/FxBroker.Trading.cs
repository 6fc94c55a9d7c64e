/*
 * Trading side of the broker: it exposes the server account, the derived account figures and
 * snapshot copies of positions, liquidations and orders, and forwards order, position-close,
 * liquidation and price-alert requests to Client after converting enums and decimals into the
 * server's types. Each collection has its own lock, and the snapshot getters copy under it so
 * callers can enumerate freely. RefreshAccountInfo rebuilds AccountInfo from Account and the open
 * positions, using the margin helpers, and then raises OnAccountUpdate. Price-agent status events
 * unsubscribe the handler and reset the agent on a background task, and Dispose releases the logon
 * wait handle and chart client.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using zaldeMex.Chart.Common;
using zaldeMex.Common;
using zaldeMex.Common.Classes;
using zaldeMex.Common.Data;
using zaldeMex.Settings;

using FxServerAdapter;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Data;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Log;
using GALNOTIA.Common.Models;
using GALNOTIA.Common.Settings;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.IBroker;
using ixroRo;

using NLog;

using Logger = GALNOTIA.Common.Log.Logger;
using Util = GALNOTIA.Common.Util;

namespace GALNOTIA.FxBroker
{
    
    public partial class FxBroker : IDisposable, IBroker.IBroker, IConnector
    {
        /// <summary>
        /// Raw account record from the server; only this class can replace it, and
        /// RefreshAccountInfo reads balance, credit, margin levels and leverage from it.
        /// </summary>
        public FxServerAccountInfo Account
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return account;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                account = value;
            }
        }

        /// <summary>
        /// Derived account figures rebuilt in place by RefreshAccountInfo; the getter returns the
        /// same object, so holders of it see each refresh.
        /// </summary>
        public AccountInfo AccountInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return accountInfo;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                accountInfo = value;
            }
        }

        public CompanyTerms CompanyTerms
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return companyTerms;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                companyTerms = value;
            }
        }

        /// <summary>
        /// Returns a new list copied under positionsLock, so callers can enumerate it without
        /// holding the lock; the list is new, but the Position objects in it are the ones the
        /// broker holds.
        /// </summary>
        public List<Position> OpenPositionsNew
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (positionsLock)
                {
                    return openPositions.ToList<Position>();
                }
            }
        }

        /// <summary>
        /// Same snapshot pattern as OpenPositionsNew, taken under liquidationsLock.
        /// </summary>
        public List<Liquidation> LiquidationsNew
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (liquidationsLock)
                {
                    return liquidations.ToList<Liquidation>();
                }
            }
        }

        /// <summary>
        /// Only forwards the date range to Client; nothing is returned here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestLiquidationsHistory(DateTime fromDate, DateTime toDate)
        {
            Client.RequestLiquidationHistory(fromDate, toDate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestWithdrawalHistory(DateTime fromDate, DateTime toDate)
        {
            Client.RequestWithdrawalHistory(fromDate, toDate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestBankInformation()
        {
            Client.RequestBankInformation();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestCompanyTerms()
        {
            Client.RequestCompanyTerms();
        }

        /// <summary>
        /// Snapshot of working orders taken under orderLock, the same lock PlaceOrder and
        /// ModifyOrder hold while sending.
        /// </summary>
        public List<Order> OrdersNew
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (orderLock)
                {
                    return orders.ToList<Order>();
                }
            }
        }

        /// <summary>
        /// Snapshot taken under executedOrdersLock, separate from orderLock, so reading executed
        /// orders never waits on order submission.
        /// </summary>
        public List<Order> ExecutedOrdersNew
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (executedOrdersLock)
                {
                    return executedOrders.ToList<Order>();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestExecutedOrderHistory(DateTime fromDate, DateTime toDate)
        {
            Client.RequestExecutedOrderHistory(fromDate, toDate);
        }

        /// <summary>
        /// Snapshot taken under its own cancelledOrdersLock.
        /// </summary>
        public List<Order> CancelledOrdersNew
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (cancelledOrdersLock)
                {
                    return cancelledOrders.ToList<Order>();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestCancelledOrderHistory(DateTime fromDate, DateTime toDate)
        {
            Client.RequestCancelledOrderHistory(fromDate, toDate);
        }

        /// <summary>
        /// Unlike the properties above, this returns the field itself, with no copy and no lock.
        /// </summary>
        public List<Order> HistoryOrders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return historyOrders;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                historyOrders = value;
            }
        }
        
        /// <summary>
        /// Converts the order's type, side and three good-till values to server enums, takes the
        /// first OCO reference and sends everything to Client.NewOrder while holding orderLock. The
        /// result always reports IsSuccess true and carries no value, so it means only that
        /// NewOrder returned without throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TradeResult<long> PlaceOrder(Order order)
        {
            lock (orderLock)
            {
                global::FxServerClient.fxServerClient.OxOrderType oxOrderType = EnumConversionHelper.ConvertTradeTypeToOxOrderType(order.OrderType);
                FxServerOrder.BuySellType buySellType = EnumConversionHelper.ConvertTradeSideToBuySellType(order.BuySell);
                FxServerOrder.OrderGoodTillType goodTill = EnumConversionHelper.ConvertTimeInForceToGoodTill(order.GoodTill);
                FxServerOrder.OrderGoodTillType stopGoodTill = EnumConversionHelper.ConvertTimeInForceToGoodTill(order.OcoStopGoodTill);
                FxServerOrder.OrderGoodTillType limitGoodTill = EnumConversionHelper.ConvertTimeInForceToGoodTill(order.OcoLimitGoodTill);
                // Only the first OCO reference is sent; for example ["A", "B"] sends "A", and a
                // null or empty list sends "".
                string str = (order.OCORefs != null && order.OCORefs.Count > 0 ? order.OCORefs[0] : "");

                // Quantity, current price and both OCO prices are cast from decimal to double for
                // the client call.
                Client.NewOrder(oxOrderType, buySellType, order.ContractName, (double)order.Quantity, "", str, (double)order.CurrentPrice, order.Slippage, goodTill, (double)order.OcoLimitPrice, limitGoodTill, (double)order.OcoStopPrice, stopGoodTill, order.TrailingStopPips, order.PriceTag, order.QuoteID, order.isUnrestrictedMarket, "", order.AutoCancelOrder);
            }
            return new TradeResult<long>()
            {
                IsSuccess = true
            };
        }

        /// <summary>
        /// Edits an existing order by its server reference while holding orderLock, and always
        /// reports IsSuccess true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TradeResult ModifyOrder(Order order)
        {
            // Like PlaceOrder, this accepts a null or empty OCORefs list and then sends an
            // empty string.
            lock (orderLock)
            {
                EnumConversionHelper.ConvertTradeTypeToOxOrderType(order.OrderType);
                EnumConversionHelper.ConvertTradeSideToBuySellType(order.BuySell);
                FxServerOrder.OrderGoodTillType goodTill = EnumConversionHelper.ConvertTimeInForceToGoodTill(order.GoodTill);
                FxServerOrder.OrderGoodTillType stopGoodTill = EnumConversionHelper.ConvertTimeInForceToGoodTill(order.OcoStopGoodTill);
                FxServerOrder.OrderGoodTillType limitGoodTill = EnumConversionHelper.ConvertTimeInForceToGoodTill(order.OcoLimitGoodTill);
                // The server identifies the order by ServerOrderRef, so an order without it cannot
                // be edited this way.
                string serverOrderRef = order.ServerOrderRef;
                
                // Price and quantity go to EditOrder as strings made by decimal.ToString(), which
                // uses the current culture's format.
                string price = order.CurrentPrice.ToString();
                string quantity = order.Quantity.ToString();
                string comment = "";
                double ocoLimitPrice = (double)order.OcoLimitPrice;
                double ocoStopPrice = (double)order.OcoStopPrice;
                string str = (order.OCORefs != null && order.OCORefs.Count > 0 ? order.OCORefs[0] : "");
                Client.EditOrder(serverOrderRef, price, quantity, goodTill, comment, str, ocoLimitPrice, limitGoodTill, ocoStopPrice, stopGoodTill, order.TrailingStopPips, order.AutoCancelOrder);
            }
            return new TradeResult()
            {
                IsSuccess = true
            };
        }

        /// <summary>
        /// Sends a cancel for the reference with an empty second argument, without taking
        /// orderLock, and always reports success.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TradeResult DeleteOrder(string orderRef)
        {
            Client.CancelOrder(orderRef, "");
            return new TradeResult()
            {
                IsSuccess = true
            };
        }

        /// <summary>
        /// Sends no request and always reports IsSuccess false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TradeResult CloseOrder(string orderRef)
        {
            return new TradeResult()
            {
                IsSuccess = false
            };
        }

        /// <summary>
        /// The side converted is the side the position was opened with (openBuySell), and the open
        /// amount and price are passed along with the closing amount and price.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClosePosition(string positionRef, decimal amount, decimal price, int slippage, decimal openAmount, decimal openPrice, TradeSide openBuySell, string priceTag = "", string quoteID = "", bool isUnrestrictedMarket = false)
        {
            FxServerOrder.BuySellType buySellType = EnumConversionHelper.ConvertTradeSideToBuySellType(openBuySell);
            Client.ClosePosition(positionRef, (double)amount, (double)price, slippage, (double)openAmount, (double)openPrice, buySellType, "", priceTag, quoteID, isUnrestrictedMarket);
        }

        /// <summary>
        /// Several liquidation references travel as one string in liqRefs; amounts and prices are
        /// cast to double before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClosePositionMultiple(string symbol, string contract, decimal contractSize, string liqRefs, decimal totalAmount, TradeSide buySell, LiquidationMethod liquidationMethod, decimal price, int slippage, decimal openAmount, string priceTag = "", string quoteID = "", bool isUnrestrictedMarket = false)
        {
            FxServerOrder.BuySellType buySellType = EnumConversionHelper.ConvertTradeSideToBuySellType(buySell);
            Client.ClosePositionMultiple(symbol, contract, (double)contractSize, liqRefs, (double)totalAmount, buySellType, liquidationMethod, (double)price, slippage, (double)openAmount, "", priceTag, quoteID, isUnrestrictedMarket);
        }

        /// <summary>
        /// Passes both lists to Client unchanged; only the side is converted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseAllPositions(TradeSide buySell, int slippage, List<LiquidateContract> contracts, List<FxServerOrder> positions)
        {
            FxServerOrder.BuySellType buySellType = EnumConversionHelper.ConvertTradeSideToBuySellType(buySell);
            Client.CloseAllPositon(buySellType, slippage, contracts, positions);
        }

        /// <summary>
        /// Converts the side and both good-till values; the limit and stop order amounts stay
        /// decimal, while the other amounts and prices are cast to double.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SubmitLiquidationOrders(string positionRef, string symbol, string contract, decimal contractSize, decimal amount, TradeSide buySell, decimal requestedPrice, decimal stopPrice, TimeInForce stopGoodTill, decimal limitPrice, TimeInForce limitGoodTill, decimal openAmount, decimal openPrice, int trailingStopPips, string pid, string limitOrderRef, string stopOrderRef, decimal limitOrderAmount, decimal stopOrderAmount)
        {
            FxServerOrder.BuySellType buySellType = EnumConversionHelper.ConvertTradeSideToBuySellType(buySell);
            FxServerOrder.OrderGoodTillType stopOrderGoodTill = EnumConversionHelper.ConvertTimeInForceToGoodTill(stopGoodTill);
            FxServerOrder.OrderGoodTillType limitOrderGoodTill = EnumConversionHelper.ConvertTimeInForceToGoodTill(limitGoodTill);
            Client.SubmitLiquidationOrders(positionRef, symbol, contract, (double)contractSize, (double)amount, buySellType, (double)requestedPrice, (double)stopPrice, stopOrderGoodTill, (double)limitPrice, limitOrderGoodTill, (double)openAmount, (double)openPrice, trailingStopPips, pid, limitOrderRef, stopOrderRef, limitOrderAmount, stopOrderAmount);
        }

        /// <summary>
        /// Forwards the alert with mode, active, type and gt as the integers given and the price
        /// and volume as decimals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SubmitPriceAlert(string id, int mode, string contract, int active, int type, int gt, decimal alertPrice, decimal alertVol)
        {
            Client.EditPriceAlert(id, mode, contract, active, type, gt, alertPrice, alertVol);
        }

        /// <summary>
        /// Hedged margin for one symbol: sums Amount * OpenPrice separately over buy and sell
        /// positions and keeps only the larger side, then converts it into the settlement currency.
        /// Settlement is EUR whenever FixedSettlementExchangeRate differs from 1, with that fixed
        /// rate applied at the end. With calculationType 1 the first matching position's
        /// MarginRatio is applied, so at least one open position for the symbol is required.
        /// Example: buys 10000 * 1.1 = 11000, sells 5000 * 1.2 = 6000; 11000 times ask 1.3 with BSD
        /// 0 gives 14300, times ratio 0.04 gives 572, times fixed rate 1 gives 572.00.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateHedgedMarginInSettlement(string symbol, Instrument instrument, int calculationType = 1)
        {
            Position position = openPositions.Where<Position>((Position p) => p.Symbol == symbol).FirstOrDefault<Position>();
            string settlementCurrency = (Account.FixedSettlementExchangeRate != 1 ? "EUR" : Account.SettlementCurrency);
            ExchangeRate exchangeRate = new ExchangeRate(instrument.BaseCurrency, settlementCurrency, core.DataProvider.LatestQuotesList);
            decimal num = openPositions.Where<Position>((Position p) => p.Symbol == symbol && p.BuySell == TradeSide.Buy).Sum<Position>((Position p) => p.Amount * p.OpenPrice);
            decimal num1 = openPositions.Where<Position>((Position p) => p.Symbol == symbol && p.BuySell == TradeSide.Sell).Sum<Position>((Position p) => p.Amount * p.OpenPrice);
            double num2 = 0;
            // The inner BSD test repeats the outer one, so in effect a nonzero BSD divides by the
            // adjusted bid and a zero BSD multiplies by the adjusted ask.
            if (exchangeRate.BSD != 0)
            {
                num2 = (num < num1 ? (double)num1 * (exchangeRate.BSD == 0 ? exchangeRate.BidPriceAdjusted : 1 / exchangeRate.BidPriceAdjusted) : (double)num * (exchangeRate.BSD == 0 ? exchangeRate.BidPriceAdjusted : 1 / exchangeRate.BidPriceAdjusted));
            }
            else
            {
                num2 = (num < num1 ? (double)num1 * (exchangeRate.BSD == 0 ? exchangeRate.AskPriceAdjusted : 1 / exchangeRate.AskPriceAdjusted) : (double)num * (exchangeRate.BSD == 0 ? exchangeRate.AskPriceAdjusted : 1 / exchangeRate.AskPriceAdjusted));
            }
            // Any calculationType other than 1 returns the converted notional without the margin
            // ratio.
            if (calculationType != 1)
            {
                return (decimal)Util.roundToDouble(num2 * Account.FixedSettlementExchangeRate, 2, 2);
            }
            return (decimal)Util.roundToDouble(num2 * (double)position.MarginRatio * Account.FixedSettlementExchangeRate, 2, 2);
        }

        /// <summary>
        /// Unlike the hedged version, both sides are added: buys are converted at the ask and sells
        /// at the bid, or divided by them when BSD is nonzero. Example: buys 11000 and sells 6000
        /// with ask 1.31, bid 1.30 and BSD 0 give 14410 + 7800 = 22210; with ratio 0.04 and fixed
        /// rate 1 the result is 888.40. As above, the symbol must have an open position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateSymbolMargin(string symbol, Instrument instrument)
        {
            Position position = openPositions.Where<Position>((Position p) => p.Symbol == symbol).FirstOrDefault<Position>();
            string settlementCurrency = (Account.FixedSettlementExchangeRate != 1 ? "EUR" : Account.SettlementCurrency);
            ExchangeRate exchangeRate = new ExchangeRate(instrument.BaseCurrency, settlementCurrency, core.DataProvider.LatestQuotesList);
            decimal num = openPositions.Where<Position>((Position p) => p.Symbol == symbol && p.BuySell == TradeSide.Buy).Sum<Position>((Position p) => p.Amount * p.OpenPrice);
            decimal num1 = openPositions.Where<Position>((Position p) => p.Symbol == symbol && p.BuySell == TradeSide.Sell).Sum<Position>((Position p) => p.Amount * p.OpenPrice);
            double num2 = (double)num * (exchangeRate.BSD == 0 ? exchangeRate.AskPriceAdjusted : 1 / exchangeRate.AskPriceAdjusted);
            num2 = num2 + (double)num1 * (exchangeRate.BSD == 0 ? exchangeRate.BidPriceAdjusted : 1 / exchangeRate.BidPriceAdjusted);
            // The trace shows CounterRate, which is not used in the returned value.
            Trace.WriteLine(string.Format("{0}: {1} * {2} * {3}", new object[] { symbol, position.MarginRatio, exchangeRate.CounterRate, Account.FixedSettlementExchangeRate }));
            return (decimal)Util.roundToDouble(num2 * (double)position.MarginRatio * Account.FixedSettlementExchangeRate, 2, 2);
        }

        /// <summary>
        /// Rebuilds every AccountInfo field from Account and the open positions and then raises
        /// OnAccountUpdate. It does nothing while openPositions is null, and profit, margins and
        /// equity are zeroed before being recomputed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshAccountInfo()
        {
            if (openPositions == null)
            {
                return;
            }
            AccountInfo.Profit = new decimal(0);
            AccountInfo.UsedMargin = new decimal(0);
            AccountInfo.UsableMargin = new decimal(0);
            AccountInfo.Equity = new decimal(0);
            AccountInfo.UsedMargin = CalculateTotalMargin();
            // The profit calculator gets a copy of the positions list, not the list itself.
            AccountInfo.Profit = mFCalculator.CalculateProfit(Account, core.DataProvider.LatestQuotesList, openPositions.ToList<Position>());
            AccountInfo.Balance = (decimal)Account.Balance;
            AccountInfo.CreditLimit = (decimal)Account.CreditLimit;
            AccountInfo.MarginLimit = (decimal)Account.MarginLimit;
            AccountInfo.PartialEquity = (decimal)Account.PartialEquity;
            // When the flag is off, the credit limit is taken out of equity; for example
            // TotalEquity 1500 with CreditLimit 500 gives Equity 1000.
            if (FxConstants.IncludeCreditLimitInEquity)
            {
                AccountInfo.Equity = AccountInfo.TotalEquity;
            }
            else
            {
                AccountInfo.Equity = AccountInfo.TotalEquity - AccountInfo.CreditLimit;
            }
            AccountInfo.TradableMargin = (decimal)Account.TradeableMargin;
            AccountInfo.NonTradableMargin = (decimal)Account.NonTradeableMargin;
            AccountInfo.NonTradableCredit = (decimal)Account.NonTradeableCredit;
            AccountInfo.FreeLot = (decimal)Account.FreeLot;
            AccountInfo.CreditType = Account.CreditType;
            // Example: Equity 1000 and UsedMargin 1200 give UsableMargin -200.
            AccountInfo.UsableMargin = AccountInfo.Equity - AccountInfo.UsedMargin;
            // With CreditType 0 the call margin is the shortfall, so -200 gives 200 and any
            // non-negative value gives 0; other credit types take the server's CallMargin.
            if (Account.CreditType == 0)
            {
                if (AccountInfo.UsableMargin >= new decimal(0))
                {
                    AccountInfo.CallMargin = new decimal(0);
                }
                else
                {
                    AccountInfo.CallMargin = Math.Abs(AccountInfo.UsableMargin);
                }
            }
            else
            {
                AccountInfo.CallMargin = (decimal)Account.CallMargin;
            }
            AccountInfo.UsableMargin2 = AccountInfo.UsableMargin + AccountInfo.TradableMargin + AccountInfo.CreditLimit;
            AccountInfo.Commission = openPositions.Sum<Position>((Position p) => p.Commission);
            // With no margin in use there is no ratio to compute, so the level is 0 and Risk is 1,
            // the same as the at-or-above-alert case.
            if (AccountInfo.UsedMargin == new decimal(0))
            {
                AccountInfo.RiskLevel = new decimal(0);
                AccountInfo.Risk = new decimal(1);
            }
            else
            {
                // Margin ratio: everything counted as cover divided by used margin times leverage.
                // Example: (1000 + 0 + 0 + 0) / (500 * 1) = 2, shown as RiskLevel 200.
                decimal num = (AccountInfo.TotalEquity + AccountInfo.TradableMargin + AccountInfo.NonTradableMargin + AccountInfo.NonTradableCredit) / (AccountInfo.UsedMargin * Account.leverage);
                // The basic plan ignores the extra margin and credit terms and divides TotalEquity
                // by the net margin from CalculateNetMargin instead of UsedMargin.
                if (Account.MarginType == MarginType.MarginBasicPlan)
                {
                    decimal basicPlanMargin = CalculateNetMargin();
                    num = AccountInfo.TotalEquity / (basicPlanMargin * Account.leverage);
                }
                AccountInfo.RiskLevel = num * new decimal(100);
                // Risk is -1 below CallMarginLevel, 0 from the call level up to but not including
                // AlertMarginLevel, and 1 at or above it; with levels 1.0 and 1.5, a ratio of 1.2
                // gives 0.
                if (num >= (decimal)Account.CallMarginLevel)
                {
                    if (num < (decimal)Account.AlertMarginLevel)
                    {
                        AccountInfo.Risk = new decimal(0);
                    }
                    else
                    {
                        AccountInfo.Risk = new decimal(1);
                    }
                }
                else
                {
                    AccountInfo.Risk = new decimal(-1);
                }
            }
            // Raised only after every field is set, so listeners read a complete set of figures.
            OnAccountUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LogError(Exception exception)
        {
            Logger.Log(LogLevel.Error, exception);
        }

        /// <summary>
        /// Plays the configured sound only when its name is not an empty string, then reports
        /// Error; this handler does not try to reconnect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConnectionLost(object sender, EventArgs e)
        {
            Logger.Log(LogLevel.Trace, "Lost PriceAgent connection.");
            if (core.Settings.LostConnectionSound != "")
            {
                string str = Path.Combine(core.FolderManager.SoundDirectory, core.Settings.LostConnectionSound);
                core.AlertManager.EventAlert(str);
            }
            RaiseConnectionStatusChanged(ConnectionStatus.Error, "Lost connection. To reconnect, log out completely and log back in.");
        }

        /// <summary>
        /// The event's integer is cast directly to ConnectionStatus. Because &amp;&amp; binds
        /// tighter than ||, a reset starts on every Reconnecting and on Error only when the
        /// previous status was not Error, so repeated Error events start just one reset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPaServerConnectionChanged(object sender, ixroRo.mFEventArgs<int> e)
        {
            ConnectionStatus value = (ConnectionStatus)e.Value;
            Logger.Log<ConnectionStatus, int>(LogLevel.Warn, "PriceAgenet Connection Status: {0} toke value {1}", value, e.Value);
            if (value == ConnectionStatus.Reconnecting || value == ConnectionStatus.Error && LastPAConnectionStatus != ConnectionStatus.Error)
            {
                // The status is stored before the reset starts, so a later Error compares against
                // it.
                LastPAConnectionStatus = value;
                if (priceAgent != null)
                {
                    // Unsubscribing first keeps events from the old agent from re-entering this
                    // handler while it is being reset.
                    priceAgent.PAServerConnectionChanged -= new EventHandler<ixroRo.mFEventArgs<int>>(OnPaServerConnectionChanged);
                }
                try
                {
                    // ResetPriceAgent runs on the thread pool so this handler returns at once; the
                    // catch only sees errors from starting the task, not errors thrown inside
                    // ResetPriceAgent.
                    TaskFactory factory = Task.Factory;
                    factory.StartNew(new Action(ResetPriceAgent));
                    return;
                }
                catch (Exception exception)
                {
                    Logger.Log(LogLevel.Error, exception);
                    return;
                }
            }
            LastPAConnectionStatus = value;
        }

        /// <summary>
        /// Empty handler; it takes no action on status changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConnectionStatusChanged(ConnectionStatus status, string message)
        {
        }

        /// <summary>
        /// Blocks the calling thread until a connect succeeds or priceAgent becomes null, with no
        /// limit on attempts. After each failure it waits 500 ms and moves round-robin to the next
        /// host; with three ports the index runs 0, 1, 2, 0. Host IPs use the same index as ports,
        /// so the two arrays must line up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectToPriceAgent()
        {
            bool flag = false;
            while (!flag && priceAgent != null)
            {
                Logger.Log<string, int>(LogLevel.Warn, "Attempting connection with PriceAgent at {0}:{1}", environment.PriceAgentHostIPs[priceAgentHostIndex], environment.PriceAgentPorts[priceAgentHostIndex]);
                
                flag = priceAgent.Connect(environment.PriceAgentHostIPs[priceAgentHostIndex], environment.PriceAgentPorts[priceAgentHostIndex], EnvironmentKeys.GetSecretKey(environment.EnvironmentType));
                if (!flag)
                {
                    Thread.Sleep(500);
                    priceAgentHostIndex = (priceAgentHostIndex + 1) % environment.PriceAgentPorts.Length;
                }
            }
            
        }

        /// <summary>
        /// Any exception from the lookup counts as the instrument not existing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InstrumentExists(string symbol)
        {
            bool flag;
            try
            {
                Instrument instrumentBySymbol = core.DataProvider.GetInstrumentBySymbol(symbol);
                flag = instrumentBySymbol != null;
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Standard dispose pattern: releases the handles and then suppresses the finalizer, so
        /// Dispose(false) does not run later.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Calls Dispose(false), which releases nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~FxBroker()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only the managed path releases anything; chartClient is null-checked but logonWaitHandle
        /// is not, so it must be set before Dispose(true) runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                logonWaitHandle.Dispose();
                if (chartClient != null)
                {
                    chartClient.Dispose();
                }
            }
        }
    }
}
