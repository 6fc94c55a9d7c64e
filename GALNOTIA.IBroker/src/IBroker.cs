/*
 * Declares the broker contract that the trading client works against. It covers account, password
 * and deposit operations, news, announcement, market-event and price-alert lookups, query-string
 * formatting, and order, position and liquidation data. Some operations report back through an
 * Action<string> callback. Others return results directly or return nothing at all. The order,
 * position, account and connection data is exposed as properties, and the rest is published
 * through events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using zaldeMex.Settings;
using FxServerAdapter;
using GALNOTIA.Common;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Classes;
using ixroRo;

namespace GALNOTIA.IBroker
{
    /// <summary>
    /// Every implementation must also implement IDisposable, so an IBroker instance can be released
    /// through Dispose by whoever holds it.
    /// </summary>
    public interface IBroker :  IDisposable
    {
        void SendLogoutMessages(bool isSessionTimeout, string account);
        /// <summary>
        /// The outcome comes back as a string to the caller's processResult delegate, not as a
        /// return value, so callers must supply a non-null handler to learn the result.
        /// </summary>
        void SendDepositWithdrawal(double amount, int bankacc, string type,  Action<string> processResult, string locale, string currency, string paymentMethod);
        void SendWithdrawalCancelRequest(double amount, string type, int refNum , Action<string> processResult);
        void ResetPassword(string userName, string secret, string resetPasswordURL, EnvironmentEnum environment, Action<string> processResult);
        void ChangePassword(string passwordType, string oldPassword, string newPassword, Action<string> processResult);
        void UpdatePassword(string password);
        IList<FxServerAdapter.NewsMessage> GetNewsMessages(int lastNewsID);
        IList<FxServerAdapter.NewsMessage> GetAnnouncementMessages(int lastAnnouncementID);
        /// <summary>
        /// When filter is omitted it defaults to true, so GetMarketEvents("X") is the same call as
        /// GetMarketEvents("X", true).
        /// </summary>
        IList<FxServerAdapter.MarketEventRecord> GetMarketEvents(string contract, bool filter = true);
        FxServerAdapter.NewsMessage GetAnnouncementMessage(int AnnouncementID);
        IList<FxServerAdapter.PriceAlertRecord> GetPriceAlertRecords();
        IList<FxServerAdapter.PriceAlertRecord> GetPriceAlertHist();
        string FormatStatmentQueryString(DateTime startDate, DateTime endDate);
        string FormatNewsQueryString(int newsID);
        string FormatAnnouncementQueryString(int newsID);
        string FormatQueryString(string qryStr);
        string FormatIdentifyCheckQueryString(zaldeMex.Settings.EnvironmentSettings.Environment environment, string qryStr);
        string DecodeIdentifyCheckResultString(zaldeMex.Settings.EnvironmentSettings.Environment environment, string qryStr);

        #region Properties
        List<Order> OrdersNew { get; }
        List<Order> ExecutedOrdersNew { get; }
        List<Order> CancelledOrdersNew { get; }
        List<Position> OpenPositionsNew { get; }
        List<Liquidation> LiquidationsNew { get; }
        /// <summary>
        /// TradeDate and ServerTime are read-only here, while CurrentServerTime below also has a
        /// setter, so callers outside the broker may overwrite it.
        /// </summary>
        DateTime TradeDate { get; }
        DateTime ServerTime { get;}
        DateTime CurrentServerTime { get; set; }
        EnvironmentSettings.Environment Environment { get; }
        int CurrentConnectionPathIndex { get; }
        string CurrentConnectionDescription { get; }
        bool PriceAgentEnable { get; }
        bool IsPriceAgentConnected { get; }
        /// <summary>
        /// IsFastTrading has both get and set, and changes to it are paired with the
        /// IsFastTradingUpdated event and RaiseIsFastTradingChanged further down.
        /// </summary>
        bool IsFastTrading { get; set; }
        event EventHandler AccountUpdate;
        event EventHandler LogonCompleted;
        event EventHandler CompanyTermsUpdate;
        event EventHandler<EventArgs<DateTime>> TradeDateChanged;
        event EventHandler<EventArgs<FxServerAdapter.HeartBeatResponse>> ServerTimeReceived;
        event EventHandler<EventArgs<int>> NewsMessagesEvent;
        event EventHandler<EventArgs<int>> AnnouncementMessagesEvent;
        event EventHandler PriceSettingUpdateEvent;
        event EventHandler<mFEventArgs<string>> ChangePasswordReplyEvent;
        event EventHandler<mFEventArgs<KeyValuePair<string, string>>> DepositWithdrawReplyEvent;
        event EventHandler<mFEventArgs<IList<FxServerAdapter.BankInformation>>> BankInformationUpdate;
        event EventHandler<mFEventArgs<IList<FxServerAdapter.WithdrawalRecord>>> WithdrawalRecordReplyEvent;
        event EventHandler<mFEventArgs<FxServerAdapter.PriceAlertRecord>> PriceAlertRecordUpdateEvent;
        event EventHandler<mFEventArgs<FxServerAdapter.PriceAlertRecord>> PriceAlertRecordTriggerEvent;
        #endregion

        #region Requests
        /// <summary>
        /// Each of these request methods returns void, so no data comes from the call itself.
        /// </summary>
        void RequestLiquidationsHistory(DateTime fromDate, DateTime toDate);
        void RequestWithdrawalHistory(DateTime fromDate, DateTime toDate);
        void RequestExecutedOrderHistory(DateTime fromDate, DateTime toDate);
        void RequestCancelledOrderHistory(DateTime fromDate, DateTime toDate);
        void RequestBankInformation();
        void RequestCompanyTerms();
        #endregion


        List<Order> HistoryOrders { get; }
        FxServerAccountInfo Account { get; }
        AccountInfo AccountInfo { get; }
        FxServerAdapter.CompanyTerms CompanyTerms { get; }

        #region Trading
        /// <summary>
        /// PlaceOrder and PlaceMarketOrder return TradeResult&lt;long&gt;, carrying a long value
        /// with the result. ModifyOrder, DeleteOrder and CloseOrder return the non-generic
        /// TradeResult and identify the order by its string reference.
        /// </summary>
        TradeResult<long> PlaceOrder(Order order);
        TradeResult<long> PlaceMarketOrder(TradeSide side, string symbol, int quantity);
        TradeResult ModifyOrder(Order order);
        TradeResult DeleteOrder(string orderRef);
        TradeResult CloseOrder(string orderRef);
        /// <summary>
        /// ClosePosition returns void. When the optional arguments are left out, priceTag and
        /// quoteID are empty strings and isUnrestrictedMarket is false.
        /// </summary>
        void ClosePosition(string positionRef, decimal amount, decimal price, int slippage, decimal openAmount, decimal openPrice, TradeSide openBuySell, string priceTag = "", string quoteID = "", bool isUnrestrictedMarket = false); 
        /// <summary>
        /// This takes the same optional priceTag, quoteID and isUnrestrictedMarket defaults as
        /// ClosePosition. liqRefs is a single string, not a list, even though totalAmount spans
        /// several positions.
        /// </summary>
        void ClosePositionMultiple(string symbol, string contract, decimal contractSize, string liqRefs, decimal totalAmount, TradeSide buySell, ixroRo.LiquidationMethod liquidationMethod, decimal price, int slippage, decimal openAmount, string priceTag = "", string quoteID = "", bool isUnrestrictedMarket = false);
        /// <summary>
        /// The method takes both a list of LiquidateContract and a list of FxServerOrder for one
        /// side and slippage value, so callers must build both lists before calling.
        /// </summary>
        void CloseAllPositions(TradeSide side, int slippage,
            List<FxServerAdapter.LiquidateContract> contracts,
            List<FxServerAdapter.FxServerOrder> positions);
        /// <summary>
        /// A single call carries both the limit and the stop leg. Each leg has its own price,
        /// TimeInForce, order reference and amount.
        /// </summary>
        void SubmitLiquidationOrders(string positionRef, string symbol, string contract, decimal contractSize, decimal amount,
        TradeSide buySell, decimal requestedPrice,
        decimal stopPrice, TimeInForce stopGoodTill,
        decimal limitPrice, TimeInForce limitGoodTill,
        decimal openAmount, decimal openPrice,
        int trailingStop, string pid,
        string limitOrderRef, string stopOrderRef, decimal limitOrderAmount, decimal stopOrderAmount);
        event EventHandler<OrderUpdateEventArgs> OrderUpdate;
        event EventHandler<OrderDealEventArgs> OrderExecuted;
        event EventHandler<OrderUpdateEventArgs> OrderCancelled;
        #endregion


        #region Orders

        event EventHandler<System.EventArgs> ExistingOrdersUpdated;
        event EventHandler<System.EventArgs> ExecutedOrdersResultReady;
        event EventHandler<System.EventArgs> CancelledOrdersResultReady;
        event EventHandler<System.EventArgs> OpenPositionsUpdated;
        event EventHandler<System.EventArgs> LiquidationsHistoryUpdated;
        event EventHandler<mFEventArgs<IList<MarketEventRecord>>> MarketEventRecordUpdateEvent;

        event EventHandler IsFastTradingUpdated;
        /// <summary>
        /// This is a public method, so code outside the broker can raise IsFastTradingUpdated
        /// directly.
        /// </summary>
        void RaiseIsFastTradingChanged();
        #endregion

        #region Price Alert
        /// <summary>
        /// mode, active, type and gt are plain ints rather than enums, so this signature does not
        /// restrict their ranges.
        /// </summary>
        void SubmitPriceAlert(string id, int mode,
            string contract, int active, int type,
            int gt, decimal alertPrice, decimal alertVol);
        #endregion
    }
}
