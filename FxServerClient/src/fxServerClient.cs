/*
 * Runs one client session against a trading server over TCP. It connects, sends a login, decodes
 * the server's bytes into responses and raises .NET events for account, order, position, price,
 * alert and funding updates. Socket reads flow from receiveData into _tcpSenderQuene, and a worker
 * decodes them through FxServerProtocolRequest and ProcessResponse. The UpdateMessage items that
 * processing produces pass through _updateQueue to MessageHandler, which raises the update events
 * on its own thread. A second input path takes ready buffers through TryAddMessage into
 * _srecvQueue, and public request methods build messages with the shared FxServerAccountInfo and
 * send them straight to the socket. Logon counts as complete once the required snapshots have been
 * dispatched; that starts a heartbeat timer, which reports a disconnect when replies stop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Globalization;
using System.Net.Sockets;
using FxServerAdapter;
using ixroRo;

using NLog;
using System.Threading.Tasks;

namespace FxServerClient
{
    /// <summary>
    /// Lifecycle: construction starts the worker tasks. The caller then attaches handlers and calls
    /// Connect, and Shutdown followed by Dispose ends the session. All mutable state below is
    /// shared between the socket callback, two decoding tasks, MessageHandler and the heartbeat
    /// timer thread.
    /// </summary>
    public sealed class fxServerClient : IDisposable
    {
        // Private
        private PriceAgent _priceAgent = null;
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private static readonly NLog.Logger pricelogger = NLog.LogManager.GetLogger("mLogger-Pricing");
        /// <summary>
        /// Period of the heartbeat timer. With _heartBeatLimit at 3 and no replies, heartbeats go
        /// out at 0, 30 and 60 seconds, and the tick at 90 seconds reports a disconnect instead of
        /// sending.
        /// </summary>
        private static readonly TimeSpan _heartBeatInterval = new TimeSpan(0, 0, 30);

        /// <summary>
        /// Client culture. It is applied to the MessageHandler and ErrorMonitor threads, set on
        /// every response as response.ci, and used to initialise error messages in the
        /// constructors.
        /// </summary>
        private CultureInfo _clientCI = null;
        public delegate void OnErrorEvent(Exception ex);

        /// <summary>
        /// Receives exceptions from every worker loop, the receive callback and the send path. Most
        /// of those call sites invoke the event directly rather than through OnException, so a
        /// handler has to be attached before any work starts.
        /// </summary>
        public event OnErrorEvent OnError;
        private void OnException(Exception ex)
        {
            var th = this.OnError;
            if (th != null) th(ex);
        }
        /// <summary>
        /// The single account of this session. It builds every outgoing message, owns the
        /// collections exposed by the public properties, and gathers error strings in Errors for
        /// ErrorMonitor.
        /// </summary>
        private FxServerAccountInfo _clientAccount = null;
        /// <summary>
        /// Handed to the account and to response processing so that decoding can post UpdateMessage
        /// items. MessageHandler is the only consumer, so every update event is raised in queue
        /// order on that one thread.
        /// </summary>
        private BlockingCollection<UpdateMessage> _updateQueue;
        /// <summary>
        /// Holds only this session's account, keyed by username. Response and price-setting
        /// processing take accounts in this dictionary form.
        /// </summary>
        private ConcurrentDictionary<string, FxServerAccountInfo> _clientAccounts;

        /// <summary>
        /// Created in Connect and closed and nulled by InternalClose under _syncLock. BeginSent
        /// copies it to a local before use because other threads may null it meanwhile.
        /// </summary>
        private Socket _socket;
        /// <summary>
        /// Cancelled only by Shutdown. Every worker loop checks it and passes its token to Take, so
        /// one cancel ends all four loops. A cancelled token also keeps InternalClose from raising
        /// ServerDisconnected and stops BeginSent from sending.
        /// </summary>
        private CancellationTokenSource _TokenSource;
        /// <summary>
        /// Passed by reference to GetResponse on the socket path in DoProcessBuffer, while
        /// _sendBuffer plays the same role on the TryAddMessage path in ProcessRecvBuffer. The two
        /// byte streams therefore never share one list.
        /// </summary>
        private List<byte> _recvBuffer;
        private List<byte> _sendBuffer;
        /// <summary>
        /// Bounded at 10000 packages. This queue carries socket reads to TcpSender, and _srecvQueue
        /// carries buffers given to TryAddMessage to HandleQueue. When a queue is full, TryAdd
        /// returns false and the package is not queued.
        /// </summary>
        private BlockingCollection<zaldeMex.Net.BufferPackage> _tcpSenderQuene;
        private BlockingCollection<zaldeMex.Net.BufferPackage> _srecvQueue;

        private DateTime _tradeDate;
        /// <summary>
        /// Readiness flags. MessageHandler sets each one when it dispatches the matching snapshot,
        /// IsLogonComplete reads them, and InternalClose clears them all together.
        /// _pricingSettingAvailable is also read on the decoding threads in ProcessResponse.
        /// </summary>
        private bool _loginSucceeded;
        private bool _positionsAvailable;
        private bool _accountAvailable;
        private bool _existingOrdersAvailable;
        private bool _logonCompleted;
        private bool _executedOrdersAvailable;
        private bool _cancelledOrdersAvailable;
        private bool _pricingSettingAvailable;

        /// <summary>
        /// Heartbeat timer. MessageHandler creates it once logon is complete, and InternalClose
        /// disposes and nulls it so the next completed logon creates a fresh one.
        /// </summary>
        private System.Threading.Timer _timeEd;
        /// <summary>
        /// Lock object used only by InternalClose, so closes coming from the receive callback, the
        /// send path and Shutdown never overlap.
        /// </summary>
        private object _syncLock;
        /// <summary>
        /// A price-setting response that arrived before price data was ready. It is applied and
        /// cleared after the next processed price update, and a later one replaces an earlier
        /// unapplied one.
        /// </summary>
        private FxResponse _saveSetting;

        private string _username;
        private string appID;
        private string priceType;

        private string _portrait;
        private string _privateKey;
        private string _ic_ok;
        private MessageProtocolVersion _MessageProtocolVersion;

        /// <summary>
        /// Both flags are passed unchanged to every GetResponse call. The private constructor
        /// leaves _isHexDecode false.
        /// </summary>
        private bool IS_NEW_SP_POSITIONS;
        private bool _isHexDecode;

        private bool byManual;
        private string OTP;

        private bool _EnablePriceListen;

        /// <summary>
        /// Number of heartbeats TimedCheck may send without any reply in between before it reports
        /// the server as disconnected.
        /// </summary>
        private int _heartBeatLimit;

        /// <summary>
        /// Set by StartLoginFxServer and cleared once the first LogonReply has been forwarded, or
        /// when Connect fails. A LogonReply message that arrives while this is false is dropped by
        /// MessageHandler.
        /// </summary>
        private bool LoginPending { get; set; }

        #region Callbacks

        // === MESSAGE EVENT === //
        public event EventHandler<mFEventArgs<FxServerAdapter.HeartBeatResponse>> HeartBeat;
        /// <summary>
        /// Runs on the MessageHandler thread and stores ServerTime before raising HeartBeat, so
        /// handlers already see the new time through the property.
        /// </summary>
        private void OnHeartBeat(FxServerAdapter.HeartBeatResponse msg)
        {
            this.ServerTime = msg.ServerTime;
            var th = this.HeartBeat;
            if (th != null) th(this, new mFEventArgs<FxServerAdapter.HeartBeatResponse>(msg));
        }

        public delegate void LogonReplyEvent(FxServerAdapter.FxServerAccountInfo account);
        public event LogonReplyEvent LogonReply;
        /// <summary>
        /// Records the login result before notifying. LogonReply and the other delegate-typed
        /// events below are invoked without a null check, so each needs a subscriber before its
        /// message type arrives; otherwise the NullReferenceException is caught by MessageHandler
        /// and passed to OnError.
        /// </summary>
        private void OnLogonReply(FxServerAdapter.FxServerAccountInfo account)
        {
            this._loginSucceeded = account.bLoginSuccess;

            LogonReply(account);
        }

        public delegate void DayEndProcessingEvent();
        public event DayEndProcessingEvent DayEndProcessing;
        private void OnDayEndProcessing()
        {
            DayEndProcessing();
        }

        public event EventHandler<mFEventArgs<string>> SystemMessageEvent;
        private void SystemMessage(string msg)
        {
            // Copying the event into a local before the null check means a handler removed on
            // another thread cannot cause a null call. The other EventHandler-typed events here
            // follow the same pattern.
            var th = this.SystemMessageEvent;
            if (th != null) th(this, new mFEventArgs<string>(msg));
        }

        // === Tradedate === //
        public delegate void TradeDateChangedEvent(System.DateTime tradeDate);
        public event TradeDateChangedEvent TradeDateChanged;
        /// <summary>
        /// MessageHandler only calls this when TradeDateChanged has a subscriber, unlike most of
        /// the delegate-typed events.
        /// </summary>
        private void OnTradeDateChanged(System.DateTime tradeDate)
        {
            TradeDateChanged(tradeDate);
        }
        // === Object Updates === //
        public delegate void PositionUpdateEvent(ConcurrentDictionary<string, FxServerPosition> positions);
        public event PositionUpdateEvent PositionUpdate;

        /// <summary>
        /// Passes the account's entire open-position dictionary rather than the changed entries, so
        /// handlers rebuild from the full set.
        /// </summary>
        private void OnPositionUpdate(ConcurrentDictionary<string, FxServerPosition> positions)
        {
            PositionUpdate(positions);
        }

        public delegate void PriceSettingUpdateEvent(ConcurrentDictionary<string, Contract> tradableContracts);
        public event PriceSettingUpdateEvent PriceSettingUpdate;

        /// <summary>
        /// Raised only when PriceSettingUpdate has a subscriber. It passes every tradable contract,
        /// not just the ones whose settings changed.
        /// </summary>
        private void OnPriceSettingUpdate(ConcurrentDictionary<string, Contract> tradableContracts)
        {
            PriceSettingUpdate(tradableContracts);
        }

        public delegate void PriceUpdateEvent(ConcurrentDictionary<string, Contract> tradableContracts);
        public event PriceUpdateEvent PriceUpdate;

        /// <summary>
        /// Raised for each PriceUpdate message with the full contract dictionary. The same message
        /// marks pricing as available for IsLogonComplete.
        /// </summary>
        private void OnPriceUpdate(ConcurrentDictionary<string, Contract> tradableContracts)
        {
            PriceUpdate(tradableContracts);
        }

        public delegate void LiquidationHistoryUpdateEvent(ConcurrentDictionary<string, FxServerPosition> closedPositions);
        public event LiquidationHistoryUpdateEvent LiquidationHistoryUpdate;
        /// <summary>
        /// The bulk history events pass whole account dictionaries, while the Single variants pass
        /// the one position or order carried by the message.
        /// </summary>
        private void OnLiquidationHistoryUpdate(ConcurrentDictionary<string, FxServerPosition> closedPositions)
        {
            LiquidationHistoryUpdate(closedPositions);
        }

        public delegate void SingleLiquidationHistoryUpdateEvent(FxServerPosition closedPosition);
        public event SingleLiquidationHistoryUpdateEvent SingleLiquidationHistoryUpdate;
        private void OnSingleLiquidationHistoryUpdate(FxServerPosition closedPosition)
        {
            SingleLiquidationHistoryUpdate(closedPosition);
        }

        public delegate void SingleCancelledOrderUpdateEvent(FxServerOrder order);
        public event SingleCancelledOrderUpdateEvent SingleCancelledOrderUpdate;
        private void OnSingleCancelledOrderUpdate(FxServerOrder order)
        {
            SingleCancelledOrderUpdate(order);
        }

        public delegate void CancelledOrderUpdateEvent(ConcurrentDictionary<string, FxServerOrder> cancelledOrders);
        public event CancelledOrderUpdateEvent CancelledOrderUpdate;
        private void OnCancelledOrderUpdate(ConcurrentDictionary<string, FxServerOrder> cancelledOrders)
        {
            CancelledOrderUpdate(cancelledOrders);
        }

        public delegate void SingleExecutedOrderUpdateEvent(FxServerOrder order);
        public event SingleExecutedOrderUpdateEvent SingleExecutedOrderUpdate;
        private void OnSingleExecutedOrderUpdate(FxServerOrder order)
        {
            SingleExecutedOrderUpdate(order);
        }

        public delegate void ExecutedOrderUpdateUpdateEvent(ConcurrentDictionary<string, FxServerOrder> executedOrders);
        public event ExecutedOrderUpdateUpdateEvent ExecutedOrderUpdate;
        private void OnExecutedOrderUpdate(ConcurrentDictionary<string, FxServerOrder> executedOrders)
        {
            ExecutedOrderUpdate(executedOrders);
        }

        public delegate void PendingOrderAcceptEvent(FxServerOrder order);
        public event PendingOrderAcceptEvent PendingOrderAccept;
        private void OnPendingOrderAccept(FxServerOrder order)
        {
            PendingOrderAccept(order);
        }

        public delegate void PendingOrderRejectEvent(FxServerOrder order);
        public event PendingOrderRejectEvent PendingOrderReject;
        private void OnPendingOrderReject(FxServerOrder order)
        {
            PendingOrderReject(order);
        }


        public delegate void PendingOrderReceivedEvent(FxServerOrder order);
        public event PendingOrderReceivedEvent PendingOrderReceived;
        private void OnPendingOrderReceived(FxServerOrder order)
        {
            PendingOrderReceived(order);
        }

        public delegate void PendingDealRejectEvent(FxServerOrder order);
        public event PendingDealRejectEvent PendingDealReject;
        private void OnPendingDealReject(FxServerOrder order)
        {
            PendingDealReject(order);
        }

        public delegate void PendingDealAcceptEvent(FxServerOrder order);
        public event PendingDealAcceptEvent PendingDealAccept;
        private void OnPendingDealAccept(FxServerOrder order)
        {
            PendingDealAccept(order);
        }

        public delegate void PendingDealReceivedEvent(FxServerOrder order);
        public event PendingDealReceivedEvent PendingDealReceived;
        private void OnPendingDealReceived(FxServerOrder order)
        {
            PendingDealReceived(order);
        }

        public delegate void AcceptedOrderUpdateEvent(FxServerOrder order);
        public event AcceptedOrderUpdateEvent AcceptedOrderUpdate;
        /// <summary>
        /// MessageHandler forwards accepted-order updates only after IsLogonComplete is true, so
        /// updates that arrive during the initial load are not raised.
        /// </summary>
        private void OnAcceptedOrderUpdate(FxServerOrder order)
        {
            AcceptedOrderUpdate(order);
        }

        public delegate void AcceptedOrderDeleteEvent(FxServerOrder order);
        public event AcceptedOrderDeleteEvent AcceptedOrderDelete;
        private void OnAcceptedOrderDelete(FxServerOrder order)
        {
            AcceptedOrderDelete(order);
        }

        public delegate void AccountUpdateEvent(FxServerAccountInfo account);
        public event AccountUpdateEvent AccountUpdate;
        private void OnAccountUpdate(FxServerAccountInfo account)
        {
            AccountUpdate(account);
        }

        public delegate void LogonCompleteEvent();
        public event LogonCompleteEvent LogonComplete;
        private void OnLogonComplete()
        {
            LogonComplete();
        }
        public delegate void SinglePositionDeleteEvent(FxServerPosition position);
        public event SinglePositionDeleteEvent SinglePositionDelete;
        private void OnSinglePositionDelete(FxServerPosition position)
        {
            SinglePositionDelete(position);
        }

        public delegate void SinglePositionUpdateEvent(FxServerPosition position);
        public event SinglePositionUpdateEvent SinglePositionUpdate;

        public event EventHandler<mFEventArgs<string>> ChangePasswordReplyEvent;
        /// <summary>
        /// Carries the server's reply text for a ChangePassword request.
        /// </summary>
        private void OnChangePasswordReply(string msg)
        {
            var th = this.ChangePasswordReplyEvent;
            if (th != null) th(this, new mFEventArgs<string>(msg));
        }
        private void OnSinglePositionUpdate(FxServerPosition position)
        {
            SinglePositionUpdate(position);
        }

        public event EventHandler<mFEventArgs<IList<NewsMessage>>> NewsMessagesEvent;
        private void OnNewsMessages(IList<NewsMessage> messages)
        {
            var th = this.NewsMessagesEvent;
            if (th != null) th(this, new mFEventArgs<IList<NewsMessage>>(messages));
        }

        // SPEEDTEST_RELATED

        public event EventHandler<mFEventArgs<IList<ServerReplyMessage>, bool>> ServerReplyMessagesEvent;
        /// <summary>
        /// The flag comes from msg.bulkMsg and is passed through to handlers unchanged.
        /// </summary>
        private void OnServerReplyMessages(IList<ServerReplyMessage> messages, bool s = false)
        {
            var th = this.ServerReplyMessagesEvent;
            if (th != null)
                th(this, new mFEventArgs<IList<ServerReplyMessage>, bool>(messages, s));
        }

        // PRICESTREAM_EVENT
        public event EventHandler<mFEventArgs<Quote>> PriceStreamEvent;
        /// <summary>
        /// The quote reaching handlers already has its TradeDate replaced with the client's current
        /// trade date by MessageHandler.
        /// </summary>
        private void OnPriceStreamQuote(Quote quote)
        {
            var th = this.PriceStreamEvent;
            if (th != null) th(this, new mFEventArgs<Quote>(quote));
        }

        public delegate void ExistingOrdersUpdateEvent(ConcurrentDictionary<string, FxServerOrder> ExistingOrders);
        public event ExistingOrdersUpdateEvent ExistingOrdersUpdate;
        private void OnExistingOrdersUpdate(ConcurrentDictionary<string, FxServerOrder> ExistingOrders)
        {
            ExistingOrdersUpdate(ExistingOrders);
        }

        public delegate void PendingCancelRejectedEvent(FxServerOrder order);
        public event PendingCancelRejectedEvent PendingCancelRejected;
        private void OnPendingCancelRejected(FxServerOrder order)
        {
            PendingCancelRejected(order);
        }

        public delegate void OrderExecutedEvent(OrderDealLink orderDealLink);
        public event OrderExecutedEvent OrderExecuted;
        private void OnOrderExecuted(OrderDealLink orderDealLink)
        {
            OrderExecuted(orderDealLink);
        }
        public event EventHandler<EventArgs> ServerDisconnected;
        /// <summary>
        /// Raised from InternalClose when no shutdown is in progress and from TimedCheck on the
        /// timer thread. It can therefore fire on threads other than MessageHandler, and more than
        /// once for one connection.
        /// </summary>
        private void OnServerDisconnected()
        {
            var th = this.ServerDisconnected;
            if (th != null) th(this, EventArgs.Empty);
        }

        public event EventHandler<mFEventArgs<string, IList<OrderRequestResult>>> OrderResultsEvent;
        private void OnOrderResults(string requestID, IList<OrderRequestResult> orderResultList)
        {
            var th = this.OrderResultsEvent;
            if (th != null)
                th(this, new mFEventArgs<string, IList<OrderRequestResult>>(requestID, orderResultList));
        }

        public delegate void CompanyTermsEvent(CompanyTerms terms);
        public event CompanyTermsEvent CompanyTermsUpdate;
        private void OnCompanyTerms(CompanyTerms terms)
        {
            CompanyTermsUpdate(terms);
        }

        public event EventHandler<mFEventArgs<IList<BankInformation>>> BankInformationEvent;
        private void OnBankInfo(IList<BankInformation> bankInformation)
        {
            var th = this.BankInformationEvent;
            if (th != null)
                th(this, new mFEventArgs<IList<BankInformation>>(bankInformation));
        }

        public event EventHandler<mFEventArgs<KeyValuePair<string, string>>> DepositWithdrawReplyEvent;
        /// <summary>
        /// The pair holds msg.Message as key and msg.Cause as value.
        /// </summary>
        private void OnDepositWithdrawReply(KeyValuePair<string, string> reply)
        {
            var th = this.DepositWithdrawReplyEvent;
            if (th != null)
                th(this, new mFEventArgs<KeyValuePair<string, string>>(reply));
        }

        public event EventHandler<mFEventArgs<IList<WithdrawalRecord>>> WithdrawHistoryReplyEvent;
        /// <summary>
        /// The history, alert and market-event notifications log an entry first, then raise their
        /// event only when it has subscribers.
        /// </summary>
        private void OnWithdrawHistoryReply(IList<WithdrawalRecord> withdrawalrecord)
        {
            logger.Log(NLog.LogLevel.Info, "OnWithdrawHistoryReply");
            var th = this.WithdrawHistoryReplyEvent;
            if (th != null)
                th(this, new mFEventArgs<IList<WithdrawalRecord>>(withdrawalrecord));
        }

        public event EventHandler<mFEventArgs<IList<PriceAlertRecord>>> PriceAlertRecordReplyEvent;
        private void OnPriceAlertRecordReply(IList<PriceAlertRecord> priceAlertRecord)
        {
            logger.Log(NLog.LogLevel.Info, "OnPriceAlertRecordReply");
            var th = this.PriceAlertRecordReplyEvent;
            if (th != null)
            {
                th(this, new mFEventArgs<IList<PriceAlertRecord>>(priceAlertRecord));
            }
        }
        public event EventHandler<mFEventArgs<PriceAlertRecord>> PriceAlertRecordUpdateEvent;
        private void OnPriceAlertRecordUpdate(PriceAlertRecord priceAlertRecord)
        {
            logger.Log(NLog.LogLevel.Info, "OnPriceAlertRecordUpdate");
            var th = this.PriceAlertRecordUpdateEvent;
            if (th != null)
            {
                th(this, new mFEventArgs<PriceAlertRecord>(priceAlertRecord));
            }
        }

        public event EventHandler<mFEventArgs<PriceAlertRecord>> PriceAlertRecordTriggerEvent;
        private void OnPriceAlertRecordTrigger(PriceAlertRecord priceAlertRecord)
        {
            logger.Log(NLog.LogLevel.Info, "OnPriceAlertRecordTrigger");
            var th = this.PriceAlertRecordTriggerEvent;
            if (th != null)
            {
                th(this, new mFEventArgs<PriceAlertRecord>(priceAlertRecord));
            }
        }

        public event EventHandler<mFEventArgs<IList<PriceAlertRecord>>> PriceAlertHistoryReplyEvent;
        private void OnPriceAlertHistoryReply(IList<PriceAlertRecord> priceAlertRecord)
        {
            logger.Log(NLog.LogLevel.Info, "OnPriceAlertHistoryReply");
            var th = this.PriceAlertHistoryReplyEvent;
            if (th != null)
            {
                th(this, new mFEventArgs<IList<PriceAlertRecord>>(priceAlertRecord));
            }
        }

        public event EventHandler<mFEventArgs<IList<MarketEventRecord>>> MarketEventUpdateEvent;
        private void OnMarketEventUpdate(IList<MarketEventRecord> marketEventRecord)
        {
            logger.Log(NLog.LogLevel.Info, "OnMarketEventUpdate");
            var th = this.MarketEventUpdateEvent;
            if (th != null)
            {
                th(this, new mFEventArgs<IList<MarketEventRecord>>(marketEventRecord));
            }
        }
        #endregion

        /// <summary>
        /// Set to New by both constructors; nothing else shown here changes it.
        /// </summary>
        public ClientState State { get; private set; }

        /// <summary>
        /// Written by the decoding threads from heartbeats and ordinary responses. Only a real
        /// change queues a TradeDateChanged message, so repeating the same date raises nothing, and
        /// the event itself fires later on the MessageHandler thread.
        /// </summary>
        public DateTime TradeDate
        {
            get { return _tradeDate; }
            set
            {
                if (_tradeDate != value)
                {
                    _tradeDate = value;
                    var msg = new UpdateMessage();
                    msg.type = UpdateMessage.UpdateType.TradeDateChanged;
                    msg.tradeDate = _tradeDate;
                    MessageUpdate(msg);
                }
            }
        }
        /// <summary>
        /// Holds the heartbeat timestamp converted to local time. It is set only when a heartbeat
        /// carrying a timestamp has been dispatched.
        /// </summary>
        public DateTime ServerTime { get; private set; }
        /// <summary>
        /// In trader mode all six flags must be set. For example, positions, account, existing,
        /// executed and cancelled orders are in but no PriceUpdate has been dispatched yet, so this
        /// stays false. Outside trader mode the positions snapshot alone completes logon.
        /// </summary>
        public bool IsLogonComplete
        {
            get
            {
                if (_clientAccount.bIsTraderMode)
                {
                    return (_positionsAvailable
                          && _accountAvailable
                          && _existingOrdersAvailable
                          && _executedOrdersAvailable
                          && _cancelledOrdersAvailable
                          && _pricingSettingAvailable);
                }
                else
                {
                    return _positionsAvailable;
                }
            }
        }

        /// <summary>
        /// These properties return whatever the account object holds. No copy is made here, and
        /// decoding threads keep writing to those collections.
        /// </summary>
        public ConcurrentDictionary<string, Contract> TradableContracts
        {
            get { return _clientAccount.TradableContracts; }
        }

        public ConcurrentDictionary<string, FxServerPosition> OpenPositions
        {
            get { return _clientAccount.Positions; }
        }

        public ConcurrentDictionary<string, FxServerPosition> ClosedPositions
        {
            get { return _clientAccount.ClosedPositions; }
        }

        public ConcurrentDictionary<string, FxServerOrder> CancelledOrders
        {
            get { return _clientAccount.CancelledOrders; }
        }

        public ConcurrentDictionary<string, FxServerOrder> ExecutedOrders
        {
            get { return _clientAccount.ExecutedOrders; }
        }

        public ConcurrentDictionary<string, FxServerOrder> PendingCancelledRequests
        {
            get { return _clientAccount.PendingCancelledRequests; }
        }

        public ConcurrentDictionary<string, FxServerOrder> ExistingOrders
        {
            get { return _clientAccount.AcceptedOrders; }
        }

        #region Private Methods

        /// <summary>
        /// Construct the fxserverclient class
        /// </summary>
        fxServerClient(string username, string password, ClientRole role, string privateKey, string reportGroup, CultureInfo ci, String dummy, MessageProtocolVersion messageProtocolVersion, string clientVersion, bool isNewPriceStreamProtocol, string pType, string appID, bool bymanual, string otp)
        {
            // The private constructor builds the same session from separate arguments. It never
            // sets _EnablePriceListen or _isHexDecode, so both keep their default of false, and
            // _ic_ok stays empty.
            _heartBeatLimit = 3;
            _portrait = "1000";
            _privateKey = "";

            _clientCI = ci;
            priceType = pType;
            this.appID = appID;

            this.byManual = bymanual;
            this.OTP = otp;

            _ic_ok = "";
            _username = username;
            _MessageProtocolVersion = messageProtocolVersion;
            IS_NEW_SP_POSITIONS = isNewPriceStreamProtocol;

            // A null or empty key leaves the empty default in place, so the account always gets a
            // non-null string.
            if (!string.IsNullOrEmpty(privateKey))
            {
                _privateKey = privateKey;
            }

            // Created without a capacity bound, unlike the two byte-package queues.
            _updateQueue = new BlockingCollection<UpdateMessage>();
            _clientAccounts = new ConcurrentDictionary<string, FxServerAccountInfo>();

            _TokenSource = new CancellationTokenSource();

            // Allocate Recv and Send buffer
            _recvBuffer = new List<byte>();
            _sendBuffer = new List<byte>();
            _tcpSenderQuene = new BlockingCollection<zaldeMex.Net.BufferPackage>(10000);
            _srecvQueue = new BlockingCollection<zaldeMex.Net.BufferPackage>(10000);

            State = ClientState.New;
            _syncLock = new System.Object();

            // Loads error texts for the given culture before the account or any worker can report
            // errors.
            FxServerError.InitErrorMessage(ci);

            // The account receives _updateQueue so its own processing can post updates for
            // MessageHandler.
            _clientAccount = new FxServerAccountInfo(
                _updateQueue,
                username,
                password,
                (role == ClientRole.Trader ? FxServerAccountInfo.TraderRole : FxServerAccountInfo.DealerRole),
                FxServerAccountInfo.ClientLoginType,
                _portrait,
                _privateKey,
                reportGroup,
                FxServerAccountInfo.dtAglorithm,
                FxServerAccountInfo.atTradeStation,
                new List<string>(),
                new List<string>(),
                messageProtocolVersion);
            // The dictionary was just created and this is its only key, so TryAdd succeeds here.
            _clientAccounts.TryAdd(username, _clientAccount);
            // Trader mode decides which flags IsLogonComplete waits for, and whether
            // ProcessResponse marks responses as dealer responses.
            if (role.Equals(ClientRole.Trader))
            {
                _clientAccount.EnableTraderMode();
            }
            // The four worker loops start before any connection exists and simply block on their
            // empty queues. Each occupies a thread-pool thread until Shutdown cancels the token.
            Task.Factory.StartNew(() => this.ErrorMonitor());
            Task.Factory.StartNew(() => this.TcpSender());
            Task.Factory.StartNew(() => this.HandleQueue());
            Task.Factory.StartNew(() => this.MessageHandler());
        }

        /// <summary>
        /// The public constructor takes every setting from UserLogin. Unlike the private one, it
        /// also reads ic_ok, enablePriceListen and isHexDecode.
        /// </summary>
        public fxServerClient(UserLogin userLoginInfo)
        {
            _heartBeatLimit = 3;
            _portrait = "1000";
            _privateKey = "";
            string password = userLoginInfo.password;
            ClientRole role = userLoginInfo.role;
            string privateKey = userLoginInfo.privateKey;
            string reportGroup = userLoginInfo.reportGroup;
            _ic_ok = userLoginInfo.ic_ok;
            _clientCI = userLoginInfo.ci;
            priceType = userLoginInfo.pType;
            appID = userLoginInfo.appID;

            byManual = userLoginInfo.bymanual;
            OTP = userLoginInfo.otp;

            _EnablePriceListen = userLoginInfo.enablePriceListen;

            _username = userLoginInfo.userName;
            _MessageProtocolVersion = userLoginInfo.messageProtocolVersion;
            IS_NEW_SP_POSITIONS = userLoginInfo.isNewPriceStreamProtocol;
            _isHexDecode = userLoginInfo.isHexDecode;

            if (!string.IsNullOrEmpty(privateKey))
            {
                _privateKey = privateKey;
            }

            _updateQueue = new BlockingCollection<UpdateMessage>();
            _clientAccounts = new ConcurrentDictionary<string, FxServerAccountInfo>();

            _TokenSource = new CancellationTokenSource();

            _recvBuffer = new List<byte>();
            _sendBuffer = new List<byte>();

            _tcpSenderQuene = new BlockingCollection<zaldeMex.Net.BufferPackage>(10000);
            _srecvQueue = new BlockingCollection<zaldeMex.Net.BufferPackage>(10000);

            State = ClientState.New;
            _syncLock = new System.Object();

            FxServerError.InitErrorMessage(_clientCI);

            _clientAccount = new FxServerAccountInfo(
                _updateQueue,
                _username,
                password,
                (role == ClientRole.Trader ? FxServerAccountInfo.TraderRole : FxServerAccountInfo.DealerRole),
                FxServerAccountInfo.ClientLoginType,
                _portrait,
                _privateKey,
                reportGroup,
                FxServerAccountInfo.dtAglorithm,
                FxServerAccountInfo.atTradeStation,
                new List<string>(),
                new List<string>(),
                _MessageProtocolVersion);
            _clientAccounts.TryAdd(_username, _clientAccount);
            if (role.Equals(ClientRole.Trader))
            {
                _clientAccount.EnableTraderMode();
            }
            Task.Factory.StartNew(() => this.ErrorMonitor());
            Task.Factory.StartNew(() => this.TcpSender());
            Task.Factory.StartNew(() => this.HandleQueue());
            Task.Factory.StartNew(() => this.MessageHandler());
        }

        /// <summary>
        /// Process main message queue
        /// </summary>
        private void MessageHandler()
        {
            logger.Info("fxServerClient.MessageHandler started");

            // Event handlers run on this thread, so they see the client's culture when formatting
            // or parsing.
            Thread.CurrentThread.CurrentCulture = _clientCI;
            Thread.CurrentThread.CurrentUICulture = _clientCI;

            while (!_TokenSource.IsCancellationRequested)
            {
                try
                {
                    // Take blocks until an update arrives. Cancellation throws
                    // OperationCanceledException, which is swallowed, and the loop condition then
                    // ends the thread.
                    UpdateMessage msg = _updateQueue.Take(_TokenSource.Token);
                    if (msg.type == UpdateMessage.UpdateType.SpeedTest)
                    {
                        // A speed test reply is built and sent synchronously on this thread,
                        // between two event dispatches.
                        ReplySpeedTest(msg.SpeedTestTime, msg.MsgLen);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.HeartBeatResponsed)
                    {
                        OnHeartBeat(msg.heartBeatResp);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.TradeDateChanged)
                    {
                        if (TradeDateChanged != null)
                        {
                            OnTradeDateChanged(msg.tradeDate);
                        }
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PositionUpdate)
                    {
                        // The flag is set before the event is raised, so a handler that reads
                        // IsLogonComplete already sees positions as available.
                        _positionsAvailable = true;
                        OnPositionUpdate(OpenPositions);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PriceSettingUpdate)
                    {
                        logger.Info("Process Pricing Setting");
                        if (PriceSettingUpdate != null)
                        {
                            OnPriceSettingUpdate(TradableContracts);
                        }
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PriceUpdate)
                    {
                        // Pricing readiness comes from the PriceUpdate message, not from
                        // PriceSettingUpdate. This flag also controls whether ProcessResponse
                        // applies price settings at once or holds them in _saveSetting.
                        _pricingSettingAvailable = true;
                        OnPriceUpdate(TradableContracts);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PriceStream)
                    {
                        // Stamps the quote with the trade date held at dispatch time, which may
                        // have changed since the quote was decoded.
                        msg.Quote.TradeDate = TradeDate; // inject tradedate
                        OnPriceStreamQuote(msg.Quote);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.LiquidationHistoryUpdate)
                    {
                        OnLiquidationHistoryUpdate(ClosedPositions);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.SingleLiquidationHistoryUpdate)
                    {
                        OnSingleLiquidationHistoryUpdate(msg.Position);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.SingleCancelledOrderUpdate)
                    {
                        OnSingleCancelledOrderUpdate(msg.Order);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.CancelledOrderUpdate)
                    {
                        _cancelledOrdersAvailable = true;
                        OnCancelledOrderUpdate(CancelledOrders);
                    }

                    else if (msg.type == UpdateMessage.UpdateType.SingleExecutedOrderUpdate)
                    {
                        OnSingleExecutedOrderUpdate(msg.Order);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.ExecutedOrderUpdate)
                    {
                        _executedOrdersAvailable = true;
                        OnExecutedOrderUpdate(ExecutedOrders);
                    }

                    else if (msg.type == UpdateMessage.UpdateType.PendingOrderAccept)
                    {
                        OnPendingOrderAccept(msg.Order);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PendingOrderReject)
                    {
                        OnPendingOrderReject(msg.Order);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PendingOrderReceived)
                    {
                        OnPendingOrderReceived(msg.Order);
                    }

                    else if (msg.type == UpdateMessage.UpdateType.PendingDealReject)
                    {
                        OnPendingDealReject(msg.Order);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PendingDealAccept)
                    {
                        OnPendingDealAccept(msg.Order);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PendingDealReceived)
                    {
                        OnPendingDealReceived(msg.Order);
                    }

                    else if (msg.type == UpdateMessage.UpdateType.AcceptedOrderUpdate)
                    {
                        if (IsLogonComplete)
                        {
                            OnAcceptedOrderUpdate(msg.Order);
                        }
                    }
                    else if (msg.type == UpdateMessage.UpdateType.AcceptedOrderDelete)
                    {
                        OnAcceptedOrderDelete(msg.Order);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.AccountUpdate)
                    {
                        logger.Info("fxServerClient.MessageHandler : AccountLoadCompleted");
                        _accountAvailable = true;
                        // Handlers receive the live account object itself rather than a snapshot
                        // of it.
                        OnAccountUpdate(_clientAccount);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.NewHedgeOrderReply)
                    {
                    }
                    else if (msg.type == UpdateMessage.UpdateType.SinglePositionDelete)
                    {
                        OnSinglePositionDelete(msg.Position);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.SinglePositionUpdate)
                    {
                        OnSinglePositionUpdate(msg.Position);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.ChangePasswordReply)
                    {
                        OnChangePasswordReply(msg.Message);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.NewsMessage)
                    {
                        OnNewsMessages(msg.newsMessageList);
                    }
                    // SPEEDTEST_RELATED
                    else if (msg.type == UpdateMessage.UpdateType.ServerReplyMessage)
                    {
                        OnServerReplyMessages(msg.serverReplyMessageList, msg.bulkMsg);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.ExistingOrderUpdate)
                    {
                        _existingOrdersAvailable = true;
                        OnExistingOrdersUpdate(ExistingOrders);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PendingCancelRejected)
                    {
                        if (IsLogonComplete)
                        {
                            // Raises the event directly rather than through
                            // OnPendingCancelRejected, and only once logon is complete; earlier
                            // rejections are dropped.
                            PendingCancelRejected(msg.Order);
                        }
                    }
                    else if (msg.type == UpdateMessage.UpdateType.OrderExecuted)
                    {
                        OrderExecuted(msg.orderDealLink);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.DayEndProcessing)
                    {
                        OnDayEndProcessing();
                    }
                    else if (msg.type == UpdateMessage.UpdateType.SystemMessage)
                    {
                        SystemMessage(msg.Message);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.LogonReply)
                    {
                        logger.Info("fxServerClient.MessageHandler handled LoginResult");
                        // Only the first LogonReply after StartLoginFxServer is forwarded; any
                        // further reply is logged and discarded.
                        if (LoginPending)
                        {
                            OnLogonReply(msg.Account);
                            LoginPending = false;
                        }
                    }
                    else if (msg.type == UpdateMessage.UpdateType.OrderRequestResultsReply)
                    {
                        OnOrderResults(msg.requestID, msg.orderResultList);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.CompanyTerms)
                    {
                        OnCompanyTerms(msg.CompanyTerms);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.BankInformation)
                    {
                        OnBankInfo(msg.bankInformationList);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.DepositWithdrawReply)
                    {
                        OnDepositWithdrawReply(new KeyValuePair<string, string>(msg.Message, msg.Cause));
                    }
                    else if (msg.type == UpdateMessage.UpdateType.WithdrawHistoryReply)
                    {
                        logger.Info("fxServerClient.MessageHandler handled WithdrawHistoryRecived");
                        OnWithdrawHistoryReply(msg.withdrawalRecordList);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PriceAlertReply)
                    {
                        logger.Info("fxServerClient.MessageHandler handled PriceAlertRecordRecived");
                        OnPriceAlertRecordReply(msg.priceAlertRecordList);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PriceAlertUpdate)
                    {
                        logger.Info("fxServerClient.MessageHandler handled PriceAlertRecordUpdated");
                        OnPriceAlertRecordUpdate(msg.priceAlert);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PriceAlertTrigger)
                    {
                        logger.Info("fxServerClient.MessageHandler handled PriceAlertRecordTriggered");
                        OnPriceAlertRecordTrigger(msg.priceAlert);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.PriceAlertHistoryReply)
                    {
                        logger.Info("fxServerClient.MessageHandler handled PriceAlertHistoryRecived");
                        OnPriceAlertHistoryReply(msg.priceAlertRecordList);
                    }
                    else if (msg.type == UpdateMessage.UpdateType.MarketEventUpdate)
                    {
                        OnMarketEventUpdate(msg.marketEventRecordList);
                    }
                    else if (msg.type != UpdateMessage.UpdateType.HeartBeatResponsed && msg.type != UpdateMessage.UpdateType.PriceUpdate)
                    {
                        // Any message type not matched by an earlier branch is only logged and
                        // produces no event.
                        logger.Info($"fxServerClient.MessageHandler unhandled message : {msg.type}");
                    }



                    // The check runs after every dispatched message, whatever its type. For
                    // example, in trader mode the sixth snapshot to arrive makes this true, which
                    // creates the heartbeat timer and raises LogonComplete once.
                    if (IsLogonComplete)
                    {
                        if (_timeEd == null)
                        {
                            // The heartbeat bytes are built once. The same list is the timer state
                            // and is resent unchanged on every tick.
                            FxServerCustomMsg heartBeatReqMsg = new FxServerCustomMsg(_privateKey, 8, 0, _MessageProtocolVersion);
                            List<byte> buff = new List<byte>();
                            if (((FxServerProtocolRequest)heartBeatReqMsg).ConstructMessage(ref buff) && buff.Count > 0)
                            {
                                // A due time of zero sends the first heartbeat right away; later
                                // ones follow every _heartBeatInterval.
                                _timeEd = new Timer(new TimerCallback(TimedCheck), buff,
                                    new TimeSpan(0, 0, 0), _heartBeatInterval);
                            }
                        }
                        // _logonCompleted makes LogonComplete fire once per connection.
                        // InternalClose resets it, so a new connection fires it again.
                        if (!_logonCompleted)
                        {
                            logger.Info("fxServerClient.MessageHandler : OnLogonComplete");
                            // force logon completed
                            _logonCompleted = true;
                            OnLogonComplete();
                        }

                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception error)
                {
                    // Any other exception, including one thrown by an event handler, is reported
                    // and the loop carries on with the next update.
                    OnError(error);
                }
            }


        }
        #region Public Interface
        public void Shutdown()
        {
            try
            {
                // Cancelling before closing makes InternalClose skip ServerDisconnected, stops
                // BeginSent from sending and ends the worker loops.
                _TokenSource.Cancel();
                InternalClose("Shutdown called");
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }
        #endregion

        private void InternalClose(string reason)
        {
            bool flag = false;
            object @lock = _syncLock;
            try
            {
                // Monitor.Enter with a taken flag, paired with the outer finally, behaves like a
                // lock statement. Exit runs only if the lock was actually acquired.
                Monitor.Enter(@lock, ref flag);
                try
                {
                    // Disposing the timer first stops heartbeats from being sent on a socket that
                    // is about to close.
                    if (_timeEd != null)
                    {
                        _timeEd.Dispose();
                        _timeEd = null;
                    }

                    if (_socket != null)
                    {
                        // Socket.Shutdown throws a SocketException on a socket that is not
                        // connected, so it is called only while Connected; Close and Dispose
                        // always run.
                        if (_socket.Connected)
                        {
                            _socket.Shutdown(SocketShutdown.Both);
                        }
                        _socket.Close();
                        _socket.Dispose();
                        _socket = null;
                    }

                    // Clearing every readiness flag makes the next login wait again for all
                    // snapshots before the heartbeat restarts and LogonComplete is raised.
                    _logonCompleted = false;
                    _positionsAvailable = false;
                    _accountAvailable = false;
                    _existingOrdersAvailable = false;
                    _loginSucceeded = false;
                    _executedOrdersAvailable = false;
                    _cancelledOrdersAvailable = false;
                    _pricingSettingAvailable = false;
                }
                catch (Exception e)
                {
                    OnError(e);
                }
                finally
                {
                    // Runs even when closing threw, and also when the socket was already null.
                    // Each call outside a shutdown therefore raises ServerDisconnected again.
                    if (!_TokenSource.IsCancellationRequested)
                    {
                        this.OnServerDisconnected();
                    }
                }
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// Decodes buffers that arrived through TryAddMessage. The empty check looks at the
        /// buffer's length, not at bytesRead.
        /// </summary>
        private void ProcessRecvBuffer(byte[] buffer, int bytesRead)
        {
            if (buffer == null || buffer.Length == 0)
            {
                return;
            }

            try
            {
                // Carry-over state for this path is _sendBuffer, passed by reference. The
                // responses are then handled in order on the HandleQueue thread.
                List<FxResponse> responses = FxServerProtocolRequest.GetResponse(
                    buffer, bytesRead,
                    _clientAccount.PrivateKey,
                    ref _sendBuffer,
                    _MessageProtocolVersion,
                    _clientAccount.TradableContracts,
                    false, true,
                    IS_NEW_SP_POSITIONS,
                    _isHexDecode
                    );
                foreach (FxResponse response in responses)
                {
                    ProcessResponse(response);
                }
            }
            catch (Exception ex)
            {
                // An exception, including one from ProcessResponse, is reported, and any later
                // responses from the same call are not processed.
                OnError(ex);
            }
        }

        /// <summary>
        /// Decodes socket reads on the TcpSender thread, in the order receiveData queued them, with
        /// _recvBuffer as the carry-over list.
        /// </summary>
        private void DoProcessBuffer(byte[] buffer, int bytesRead)
        {
            if (buffer == null || buffer.Length == 0)
            {
                return;
            }

            try
            {
                List<FxResponse> responses = FxServerProtocolRequest.GetResponse(
                    buffer, bytesRead,
                    _clientAccount.PrivateKey,
                    ref _recvBuffer,
                    _MessageProtocolVersion,
                    _clientAccount.TradableContracts,
                    false, true,
                    IS_NEW_SP_POSITIONS,
                    _isHexDecode
                    );
                foreach (FxResponse response in responses)
                {
                    ProcessResponse(response);
                }
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        /// <summary>
        /// Can run on the TcpSender and HandleQueue threads at the same time, since both decoding
        /// paths call it.
        /// </summary>
        private void ProcessResponse(FxResponse response)
        {
            // Outside trader mode every response is flagged as a dealer response and given the
            // account, before any of the type-specific processing below.
            if (_clientAccount.bIsTraderMode == false)
            {
                response.bDealerMode = true;
                response.DealerAccount = _clientAccount;
            }

            response.ci = _clientCI;

            // The speed test check is separate from the chain below. A response carrying that key
            // also goes on to its normal processing.
            if (response.ContentPairs.Keys.Contains(CustomFixKey.SpeedTestQueue))
            {
                SpeedTest(response.ContentPairs[CustomFixKey.SpeedTestQueue], response.BodyLength);
            }

            if (response.IsHeartBeatResponse)
            {
                ProcessHeartBeat(response);
            }
            else if (response.IsPriceUpdate)
            {
                response.ProcessPriceUpdate(_clientAccount);
                // A held price setting is applied only after the price update itself has been
                // processed, then cleared so it is applied once.
                if (_saveSetting != null)
                {
                    _saveSetting.ProcessPriceSettingUpdate(_clientAccounts);
                    _saveSetting = null;
                }
            }
            else if (response.IsPriceStream)
            {
                response.ProcessPriceStream(_clientAccount);
            }
            else if (response.IsNewPriceStream)
            {
                response.ProcessNewPriceStream(_clientAccount);
            }
            else if (response.IsPriceSettingUpdate)
            {
                // The flag is set by MessageHandler when it dispatches a PriceUpdate. Until then,
                // settings are held in _saveSetting instead of being applied.
                if (_pricingSettingAvailable == true)
                {
                    response.ProcessPriceSettingUpdate(_clientAccounts);
                }
                else
                {
                    _saveSetting = response;
                }
            }
            else
            {
                // A trade date in yyyyMMdd form updates TradeDate before the response is
                // processed. A missing or unparseable value leaves the current date as it is.
                DateTime? dtmTradeDate = ixroRo.mfUtility.ParseDateTime(response.TradeDate, "yyyyMMdd");
                if (dtmTradeDate.HasValue)
                {
                    TradeDate = dtmTradeDate.Value;
                }
                // General processing hands the accounts and _updateQueue over, so resulting events
                // reach MessageHandler as queued updates.
                response.ProcessResponse(_clientAccounts, false, _updateQueue);

            }
        }
        private void ProcessHeartBeat(FxResponse response)
        {
            // Any heartbeat response resets the count of unanswered heartbeats, even one without a
            // timestamp.
            PortraitID = 0;
            Dictionary<string, string> pairs = response.ContentPairs;
            HeartBeatResponse heartBeat = null;
            if (pairs.Keys.Contains(CustomFixKey.ServerTimestamp))
            {
                heartBeat = new HeartBeatResponse();
                DateTime orgDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // The timestamp is milliseconds since the Unix epoch, and multiplying by 10000
                // converts it to 100-nanosecond ticks. For example, a value of 1500 becomes
                // 15,000,000 ticks, which is 1.5 seconds after the epoch.
                heartBeat.ServerTime = orgDateTime.Add(new TimeSpan(Int64.Parse(pairs[CustomFixKey.ServerTimestamp]) * 10000)).ToLocalTime();
            }
            if (pairs.Keys.Contains(CustomFixKey.TradeDate))
            {
                // The trade date is applied even when no timestamp came, but it reaches handlers
                // only through TradeDate, because the heartbeat event needs a timestamp.
                DateTime? hbTradeDate = ixroRo.mfUtility.ParseDateTime(pairs[CustomFixKey.TradeDate], "yyyyMMdd");
                if (heartBeat != null)
                {
                    heartBeat.TradeDate = hbTradeDate;
                }
                if (hbTradeDate.HasValue)
                {
                    TradeDate = hbTradeDate.Value;
                }
            }
            if (heartBeat != null)
            {
                // The heartbeat update comes from UpdateMessagePool, while the TradeDate setter
                // and SpeedTest allocate new UpdateMessage objects.
                var updateItem = UpdateMessagePool.Instance.Checkout();
                updateItem.type = UpdateMessage.UpdateType.HeartBeatResponsed;
                updateItem.heartBeatResp = heartBeat;
                MessageUpdate(updateItem);
            }
        }

        private void MessageUpdate(UpdateMessage msg)
        {
            // If TryAdd refuses, the queue size is logged and Add then blocks until there is room.
            // The update is queued either way unless Add throws.
            if (_updateQueue != null && _updateQueue.TryAdd(msg) == false)
            {
                logger.Error(string.Format("_updateQueue is Full, {0} count", _updateQueue.Count));
                _updateQueue.Add(msg);
            }
        }

        private void SpeedTest(string strTime, int msgLen)
        {
            // The speed test is queued rather than answered on the spot, so the reply is sent from
            // the MessageHandler thread.
            var updateItem = new UpdateMessage();
            updateItem.type = UpdateMessage.UpdateType.SpeedTest;
            updateItem.SpeedTestTime = strTime;
            updateItem.MsgLen = msgLen;
            MessageUpdate(updateItem);
        }

        private void TcpSender()
        {
            // Server data is decoded with the invariant culture: the server sends dotted decimals.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Consumes socket reads from _tcpSenderQuene and decodes them. Every taken buffer goes
            // back to BufferPool.Instance, the pool receiveData took it from, even if decoding
            // threw.
            while (!_TokenSource.IsCancellationRequested)
            {
                zaldeMex.Net.BufferPackage package = null;
                try
                {
                    package = _tcpSenderQuene.Take(_TokenSource.Token);
                    DoProcessBuffer(package.buffer, package.BytesCount);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
                if (package != null && package.buffer != null)
                {
                    BufferPool.Instance.Checkin(package.buffer);
                }
            }
        }
        private void TcpReceiver()
        {
            // Without a socket there is nothing to receive from. Otherwise the block below runs
            // unconditionally and posts the first read; receiveData posts each read after that.
            if (_socket == null) return;
            {
                zaldeMex.Net.BufferPackage package = new zaldeMex.Net.BufferPackage();
                try
                {
                    package.buffer = BufferPool.Instance.Checkout();
                    _socket.ReceiveTimeout = -1;
                    // Each read asks for at most 8292 bytes, so buffers from BufferPool.Instance
                    // must be at least that long, or BeginReceive throws.
                    _socket.BeginReceive(package.buffer, 0, 8292, SocketFlags.None, new AsyncCallback(receiveData), package);
                }
                catch (Exception ex)
                {
                    OnError(ex);
                    if (package.buffer != null)
                    {
                        BufferPool.Instance.Checkin(package.buffer);
                        package.buffer = null;
                    }
                }
            }
        }
        /// <summary>
        /// Completion callback for a read, running on a thread-pool I/O thread. It keeps a chain of
        /// reads going, with one outstanding read at a time.
        /// </summary>
        private void receiveData(IAsyncResult ar)
        {
            zaldeMex.Net.BufferPackage package = null;
            bool kill = false;
            try
            {
                package = (zaldeMex.Net.BufferPackage)ar.AsyncState;
                // A positive count hands the buffer to the decoder; zero means the remote side
                // closed the connection.
                var bytesRead = _socket.EndReceive(ar);
                if (bytesRead > 0)
                {
                    package.BytesCount = bytesRead;
                    // When the queue is full, the error is reported and the bytes of that read are
                    // not decoded.
                    if (!_tcpSenderQuene.TryAdd(package))
                    {
                        OnError(new Exception("SenderQueue is full."));
                    }
                    var newpackage = new zaldeMex.Net.BufferPackage();
                    newpackage.buffer = BufferPool.Instance.Checkout();
                    package = newpackage;
                    _socket.BeginReceive(newpackage.buffer, 0, 8292, SocketFlags.None, new AsyncCallback(receiveData), newpackage);
                }
                else
                {
                    if (package != null && package.buffer != null)
                    {
                        BufferPool.Instance.Checkin(package.buffer);
                        package.buffer = null;
                    }
                    kill = true;
                }
            }
            catch (ObjectDisposedException)
            {
                // Thrown once the socket has been closed locally, for example by InternalClose.
                // The session closes without reporting an error.
                kill = true;
            }
            catch (Exception ex)
            {
                // Errors during a shutdown are expected and not reported, but the session is still
                // closed.
                if (!_TokenSource.IsCancellationRequested)
                {
                    OnError(ex);
                }
                kill = true;
            }
            finally
            {
                if (kill)
                {
                    // Closes the session first, then returns the one buffer still owned by this
                    // callback to the pool.
                    InternalClose("receive ex 3");
                    if (package != null && package.buffer != null)
                    {
                        BufferPool.Instance.Checkin(package.buffer);
                        package.buffer = null;
                    }
                }
            }
        }
        /// <summary>
        /// Non-blocking entry into the second decoding path; it returns false when 10000 packages
        /// are already waiting. HandleQueue returns accepted buffers to
        /// BufferPool.PriceAgent_Instance, so they must come from that pool.
        /// </summary>
        public bool TryAddMessage(zaldeMex.Net.BufferPackage buffer)
        {
            return _srecvQueue.TryAdd(buffer);
        }
        private void StartLoginFxServer(string addr, IPEndPoint remoteEp, IPEndPoint localEp)
        {
            // LoginPending lets MessageHandler forward exactly one LogonReply for this attempt,
            // and _loginSucceeded stays false until that reply is handled.
            _loginSucceeded = false;
            LoginPending = true;
            List<byte> buf = _clientAccount.ConstructLogin(addr, remoteEp, localEp, priceType, appID, _ic_ok, byManual, OTP, _EnablePriceListen);
            if (buf.Count > 0)
            {
                BeginSent(buf.ToArray());
            }
            else
            {
                string err;
                // An empty login message means the account could not build it. Its queued errors
                // are drained here, and ErrorMonitor takes from the same collection, so each error
                // is reported by whichever thread takes it.
                while (_clientAccount.Errors.TryTake(out err))
                    OnError(new Exception(err));
            }
        }

        /// <summary>
        /// Connect to server with server and port
        /// </summary>
        public bool Connect(string server, int port)
        {
            try
            {
                // A null endpoint means the host could not be resolved into an address; the method
                // returns false without creating a socket.
                IPEndPoint ep = FxServerAdapter.NetUtil.GetIPEndPointFromHostName(server, port);
                if (ep == null)
                {
                    return false;
                }

                // The socket is always IPv4 TCP, so the resolved endpoint must be an IPv4 address
                // or Connect throws.
                _socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                /*disables the Nagle Algorithm for TCP packets; this improves the time it takes to TCP packets go onto the network.*/
                _socket.NoDelay = true;
                // Connects synchronously, so the caller's thread blocks until the connection is
                // made or fails.
                _socket.Connect(ep);

                _socket.ReceiveTimeout = -1; //-1 means always block while recv until connecion lost.
                // The receive chain is started before the login goes out, and the login carries
                // the local endpoint of the new connection.
                TcpReceiver();

                var localIPEep = _socket.LocalEndPoint as IPEndPoint;
                StartLoginFxServer(server, ep, localIPEep);
                return true;
            }
            catch (Exception ex)
            {
                OnError(ex);
                // Any failure is reported through OnError and returns false, with LoginPending
                // cleared so no LogonReply is expected.
                LoginPending = false;
                return false;
            }
        }


        #region Order Processing Public Interface

        /// <summary>
        /// Sends a market, limit or stop order. Validation errors and an unknown contract throw on
        /// the caller's thread before anything is sent.
        /// </summary>
        public void NewOrder(OxOrderType oxType, FxServerOrder.BuySellType buysell, string ContractName
                    , double amount, string pid = "",
                    string OCORef = "", double price = 0, int slippage = 0
                    , FxServerOrder.OrderGoodTillType fxGoodTill = FxServerOrder.OrderGoodTillType.Cancel
                    , double OcoLimitPrice = 0, FxServerOrder.OrderGoodTillType OcoLimitGoodTill = FxServerOrder.OrderGoodTillType.Cancel
                    , double OcoStopPrice = 0, FxServerOrder.OrderGoodTillType OcoStopGoodTill = FxServerOrder.OrderGoodTillType.Cancel
                    , int trailingStopPips = -1, string priceTag = "", string quoteID = ""
                    , bool IsUnrestrictedMarket = false, string clientReference = "", string autoCancelOrder = "")
        {
            if (string.IsNullOrEmpty(pid))
            {
                // Default request id: the current four-digit year, a hyphen and a 32-character hex
                // GUID with no dashes. CancelOrder and the close and liquidation methods build the
                // same form.
                pid = string.Format("{0}-{1}", System.DateTime.Now.ToString("yyyy"), System.Guid.NewGuid().ToString("N"));
            }
            if (string.IsNullOrEmpty(ContractName))
            {
                throw new Exception("Unspecified contract specifed!");
            }
            // Only limit and stop orders need a non-zero price; market orders may pass 0.
            if (oxType == OxOrderType.Limit || oxType == OxOrderType.StopLimit)
            {
                if (price == 0)
                {
                    throw new Exception("Price cannot be 0 for non-market order");
                }
            }

            // Limit maps to OrderType.Limit and StopLimit to OrderType.Stop. The type is not used
            // on the market path.
            FxServerOrder.OrderType type = FxServerOrder.OrderType.Limit;
            List<byte> buffer = null;
            string tempPrice = string.Empty;

            if (oxType == OxOrderType.Limit)
            {
                type = FxServerOrder.OrderType.Limit;
            }
            else if (oxType == OxOrderType.StopLimit)
            {
                type = FxServerOrder.OrderType.Stop;
            }

            // The dictionary indexer throws KeyNotFoundException for a contract that is not
            // tradable, before any message is built.
            Contract ct = this.TradableContracts[ContractName];
            // Takes the current price on the order's own side plus its spread adjustment. For a
            // buy with ask 1.2345 and adjustment 0.0002 the string is "1.2347". ToString uses the
            // calling thread's culture.
            if (buysell == FxServerOrder.BuySellType.B)
            {
                tempPrice = (ct.ask + ct.ActualAskSpreadAdjust).ToString();

            }
            else
            {
                tempPrice = (ct.bid + ct.ActualBidSpreadAdjust).ToString();

            }

            if (oxType == OxOrderType.Market)
            {
                // Market orders become an open-position request carrying the requested price,
                // slippage and optional OCO and trailing-stop legs.
                buffer = _clientAccount.ConstructOpenPosition(clientReference, ContractName, price.ToString(), slippage.ToString(),
                    amount.ToString(), TradableContracts[ContractName].ContractSize.ToString(), buysell,
                    OcoLimitPrice, OcoLimitGoodTill, OcoStopPrice, OcoStopGoodTill, trailingStopPips, pid, priceTag, quoteID, IsUnrestrictedMarket);

            }
            else if (oxType == OxOrderType.Limit || oxType == OxOrderType.StopLimit)
            {
                // Limit and stop orders send the requested price together with the current side
                // price computed above.
                buffer = _clientAccount.ConstructAddOrder(ContractName
                            , price.ToString()
                            , tempPrice
                            , amount.ToString()
                            , TradableContracts[ContractName].ContractSize.ToString()
                            , OCORef
                            , buysell
                            , type
                            , fxGoodTill
                            , OcoLimitPrice, OcoLimitGoodTill
                            , OcoStopPrice, OcoStopGoodTill
                            , trailingStopPips, pid, autoCancelOrder);
            }
            // When the account returns no bytes, nothing is sent and no error is raised here.
            if (buffer != null && buffer.Count > 0)
            {
                BeginSent(buffer.ToArray());
            }
        }

        public void CancelOrder(string OrderRef, string pid = "")
        {
            if (string.IsNullOrEmpty(pid))
            {
                pid = string.Format("{0}-{1}", System.DateTime.Now.ToString("yyyy"), System.Guid.NewGuid().ToString("N"));
            }
            // Cancels by order reference. Nothing is sent when the account returns no bytes.
            List<byte> buffer = _clientAccount.ConstructCancelOrder(OrderRef, pid);
            if (buffer != null && buffer.Count > 0)
            {
                BeginSent(buffer.ToArray());
            }
        }

        /// <summary>
        /// Sends the limit and stop orders that close a position. A negative limitOrderAmount or
        /// stopOrderAmount means using Amount; for example, with -1 and an Amount of 1000 both legs
        /// use 1000.
        /// </summary>
        public void SubmitLiquidationOrders(string PositionRef, string Symbol, string Contract, double ContractSize, double Amount, FxServerOrder.BuySellType BuySell,
            double RequestPrice, double StopPrice, FxServerOrder.OrderGoodTillType StopGoodTill, double LimitPrice, FxServerOrder.OrderGoodTillType LimitGoodTill, double openAmount,
            double openPrice, int trailingStopPip = -1, string pid = "", string limitOrderRef = "-1", string stopOrderRef = "-1", decimal limitOrderAmount = -1, decimal stopOrderAmount = -1)
        {
            if (string.IsNullOrEmpty(pid))
                pid = string.Format("{0}-{1}", System.DateTime.Now.ToString("yyyy"), System.Guid.NewGuid().ToString("N"));
            if (limitOrderAmount < 0) limitOrderAmount = (decimal)Amount;
            if (stopOrderAmount < 0) stopOrderAmount = (decimal)Amount;

            // The indexer throws KeyNotFoundException for an unknown contract before anything is
            // built.
            Contract ct = this.TradableContracts[Contract];
            FxServerOrder.BuySellType temporaryBuyorSell;
            double temporaryprice;
            // The closing side is the opposite of BuySell, with the current price taken from the
            // position's own side. A buy position uses ask plus its adjustment and closes with a
            // sell.
            if (BuySell == FxServerOrder.BuySellType.B)
            {
                temporaryprice = ct.ask + ct.ActualAskSpreadAdjust;
                temporaryBuyorSell = FxServerOrder.BuySellType.S;
            }
            else
            {
                temporaryprice = ct.bid + ct.ActualBidSpreadAdjust;
                temporaryBuyorSell = FxServerOrder.BuySellType.B;
            }

            List<byte> buffer = null;

            buffer = _clientAccount.ConstructLiquidationOrders(PositionRef, Symbol, Contract, ContractSize, Amount, temporaryBuyorSell, temporaryprice,
                RequestPrice, StopPrice, StopGoodTill, LimitPrice, LimitGoodTill, openAmount, openPrice, BuySell, trailingStopPip, pid, limitOrderRef, stopOrderRef, limitOrderAmount, stopOrderAmount);

            if (buffer != null && buffer.Count > 0)
            {
                BeginSent(buffer.ToArray());
            }
        }

        public void ClosePositionMultiple(string Symbol, string Contract, double ContractSize, string liqRefs, double TotalAmount, FxServerOrder.BuySellType BuySell, LiquidationMethod liquidationMethod, double price, int slippage, double openTotalAmount, string pid = "", string priceTag = "", string quoteID = "", bool IsUnrestrictedMarket = false)
        {
            if (string.IsNullOrEmpty(pid))
                pid = string.Format("{0}-{1}", System.DateTime.Now.ToString("yyyy"), System.Guid.NewGuid().ToString("N"));

            // Passed as the order type, with the liquidation method and price carrying the
            // request's meaning.
            FxServerOrder.OrderType type = FxServerOrder.OrderType.Normal; //undefined order type
            List<byte> buffer = null;

            // Sends one request closing several positions named in liqRefs. The price goes out as
            // a string formatted in the caller's culture.
            buffer = _clientAccount.ConstructMultipleClosePositions(Symbol, Contract, ContractSize, liqRefs, TotalAmount, price.ToString(), slippage
                , type, BuySell, liquidationMethod, openTotalAmount, pid, priceTag, quoteID, IsUnrestrictedMarket);

            if (buffer != null && buffer.Count > 0)
            {
                BeginSent(buffer.ToArray());
            }
        }

        #endregion

        /// <summary>
        /// Create New Order Single - Close Liquidation Order
        /// </summary>
        /// <param name="liquidationType"> Liquidation type - BuySellType.Buy/BuySellType.Sell</param>
        /// <param name="slippage"> Slippage allow for the Liquidation Order</param>
        /// <param name="contracts"> List of LiquidateContract</param>
        /// <param name="positions"> List of FxServerOrder</param>
        public void CloseAllPositon(FxServerOrder.BuySellType liquidationType, int slippage, List<LiquidateContract> contracts, List<FxServerOrder> positions)
        {
            string reqRef = "";
            // reqRef starts empty, so a fresh request id is generated on every call.
            if (string.IsNullOrEmpty(reqRef))
            {
                reqRef = string.Format("{0}-{1}", System.DateTime.Now.ToString("yyyy"), System.Guid.NewGuid().ToString("N"));
            }

            List<byte> buffer = null;
            buffer = _clientAccount.ConstructAllPositionsLiquidation(liquidationType, slippage, contracts, positions, reqRef);
            if (buffer != null && buffer.Count > 0)
            {
                BeginSent(buffer.ToArray());
            }
        }

        public void ClosePosition(string RefID, double Amount, double price, int slippage, double openAmount, double openPrice, FxServerOrder.BuySellType openBuySell
            , string pid = "", string priceTag = "", string quoteID = "", bool IsUnrestrictedMarket = false)
        {
            if (string.IsNullOrEmpty(pid))
                pid = string.Format("{0}-{1}", System.DateTime.Now.ToString("yyyy"), System.Guid.NewGuid().ToString("N"));

            List<byte> buffer = null;

            // Closes part or all of one position; openAmount, openPrice and openBuySell describe
            // the position being closed.
            buffer = _clientAccount.ConstructClosePosition(RefID, Amount.ToString(), price.ToString(), slippage.ToString(), openAmount, openPrice, openBuySell, pid, priceTag, quoteID, IsUnrestrictedMarket);
            if (buffer != null && buffer.Count > 0)
            {
                BeginSent(buffer.ToArray());
            }
        }

        public void EditOrder(string OrderRef, string RequestedPrice, string amount, FxServerOrder.OrderGoodTillType GoodTill, string pid, string OCORef,
            double OCOLimitPrice, FxServerOrder.OrderGoodTillType OcoLimitGoodTill, double OCOStopPrice, FxServerOrder.OrderGoodTillType OcoStopGoodTill, int trailingStopPips = -1, string autoCancelOrder = "")
        {
            List<byte> buffer = null;

            // pid is passed as given, with no default generated, unlike NewOrder and CancelOrder.
            buffer = _clientAccount.ConstructEditOrder(OrderRef, RequestedPrice, amount, pid, GoodTill, OCORef, "", OCOLimitPrice, OcoLimitGoodTill, OCOStopPrice, OcoStopGoodTill, trailingStopPips, autoCancelOrder);

            if (buffer != null && buffer.Count > 0)
            {
                BeginSent(buffer.ToArray());
            }
        }

        /// <summary>
        /// Create new order single liquidation message
        /// </summary>
        /// <param name="ContractName"> contract name for the position</param>
        /// <param name="RequestedPrice"> Request Price</param>
        /// <param name="CurrentPrice"> Current Price</param>
        /// <param name="amount"> Leg Amount</param>
        /// <param name="contractsize"> Contract Amount</param>
        /// <param name="OCORef"> OCO Ref</param>
        /// <param name="BuySell"> BuySell.Buy/BuySell.Sell</param>
        /// <param name="OrderType"> Order type</param>
        /// <param name="GoodTill"> OrderGoodTillType GoodTill = OrderGoodTillType.GoodTillCancel</param>
        /// <param name="LiquidationRef"> Argument need to be passed in if the order is Exiting Position - Liquidation</param>
        /// <param name="PID"> pid</param>
        public void CreateCloseOrder(string ContractName, string RequestedPrice, string CurrentPrice, string amount, string contractsize, string OCORef, FxServerOrder.BuySellType BuySell, FxServerOrder.OrderType OrderType, FxServerOrder.OrderGoodTillType GoodTill, string LiquidationRef, string PID = "")
        {
            List<byte> buffer = null;

            // PID is passed as given, so the default empty string reaches the account unchanged.
            buffer = _clientAccount.ConstructCloseOrder(ContractName, RequestedPrice, CurrentPrice, amount, contractsize, OCORef, BuySell, OrderType, GoodTill, LiquidationRef, PID);
            if (buffer != null && buffer.Count > 0)
            {
                BeginSent(buffer.ToArray());
            }
        }

        public void RequestLiquidationHistory(DateTime StartDate, DateTime EndDate)
        {
            List<byte> buffer = _clientAccount.ConstructLiquidationRequest("", StartDate, "-1"/*Account ID*/, EndDate, _clientAccount.bIsTraderMode ? "0" : "-1"/*ClientOwned - 0 : ExchangeOwned / -1 : All Closed Cash/Liquidation positions*/);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void RequestWithdrawalHistory(DateTime StartDate, DateTime EndDate)
        {
            List<byte> buffer = _clientAccount.ConstructWithdrawalRequest(_username, StartDate, EndDate);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void RequestExecutedOrderHistory(DateTime StartDate, DateTime EndDate)
        {
            // Executed and cancelled order history requests always pass "0" as the owner filter
            // and "-1" as the account id.
            List<byte> buffer = _clientAccount.ConstructExecutedOrderHistoryRequest("", StartDate, "-1", EndDate, "0");
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void RequestCancelledOrderHistory(DateTime StartDate, DateTime EndDate)
        {
            List<byte> buffer = _clientAccount.ConstructCancelledOrderHistoryRequest("", StartDate, "-1", EndDate, "0");
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void ChangePassword(string passwordType, string oldPassword, string newPassword)
        {
            // The reply comes back as a ChangePasswordReply update and reaches
            // ChangePasswordReplyEvent.
            List<byte> buffer = _clientAccount.ConstructChangePasswordRequest(passwordType, oldPassword, newPassword);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        // SPEEDTEST_RELATED
        public void ReplySpeedTest(string speedTestTime, int messageLength)
        {
            // Public, but also called by MessageHandler whenever a response carried the speed test
            // key.
            List<byte> buffer = _clientAccount.ConstructSpeedTestReply(speedTestTime, messageLength);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void SendLogoutMesssages(bool IsSessTimeout, string AccountID)
        {
            List<byte> buffer = _clientAccount.ConstructLogoutMessages(IsSessTimeout, AccountID);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }
        public void RequestPIDnServerIDMapping(string requestID, DateTime sinceDateTime)
        {
            logger.Log(NLog.LogLevel.Info, "RequestPIDnServerIDMapping sinceDateTime:{0}", sinceDateTime);
            // The requestID and time bound go to the account unchanged, together with the
            // session's username.
            List<byte> buffer = _clientAccount.ConstructRequestPIDnServerIDMapping(_username, sinceDateTime, requestID);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        //New Message to request multiple banks info
        public void RequestBankInformation()
        {
            logger.Log(NLog.LogLevel.Info, "RequestBankInformation");
            List<byte> buffer = _clientAccount.ConstructRequestBankInformation(_username);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        //New message to request company terms
        public void RequestCompanyTerms()
        {
            logger.Log(NLog.LogLevel.Info, "RequestCompanyTerms");
            List<byte> buffer = _clientAccount.ConstructRequestCompanyTerms(_username);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void SendDepositWithdrawal(double amount, int bankacc, string type, string locale = "en", string currency = "", string paymentMethod = "cash")
        {
            logger.Log(NLog.LogLevel.Info, "SendDepositWithdrawal");
            // A deposit or withdrawal names a bank account and passes no reference number;
            // SendWithdrawalCancelRequest does the reverse.
            List<byte> buffer = _clientAccount.ConstructDepositWithdrawalMessages(_username, amount, type, bankacc, null, locale, currency: currency, paymentMethod: paymentMethod);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void SendWithdrawalCancelRequest(double amount, string type, int refNum, string locale = "en", string currency = "", string paymentMethod = "cash")
        {
            logger.Log(NLog.LogLevel.Info, "SendWithdrawalCancelRequest");
            List<byte> buffer = _clientAccount.ConstructDepositWithdrawalMessages(_username, amount, type, null, refNum, locale, currency: currency, paymentMethod: paymentMethod);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void EditPriceAlert(string id, int mode, string contract, int active, int type, int gt, decimal alertprice, decimal alertvol)
        {
            logger.Log(NLog.LogLevel.Info, "EditPriceAlert");
            // mode, active, type and gt go to the account unchanged; their meaning is set by the
            // account's message format.
            List<byte> buffer = _clientAccount.ConstructPriceAlertRequest(_username, id, mode, contract, active, type, gt, alertprice, alertvol);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void SendNonSTPEnablerStatusUpdate(NonSTPEnabler.ConnectionStatus status)
        {
            // The NonSTPEnabler methods below only build and send. Nothing here waits for or
            // tracks a reply.
            List<byte> buffer = _clientAccount.ConstructNonSTPEnablerStatusUpdate(status);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void SendNonSTPEnablerNetPositionUpdate(IEnumerable<NonSTPEnabler.NetPosition> positionList)
        {
            List<byte> buffer = _clientAccount.ConstructNonSTPEnablerNetPositionsUpdate(positionList);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        public void SendTradeRequest(NonSTPEnabler.TradeRequest request)
        {
            List<byte> buffer = _clientAccount.ConstructTradeRequest(request);
            if (buffer != null && buffer.Count > 0) BeginSent(buffer.ToArray());
        }

        private void TimedCheck(object state)
        {
            // PortraitID counts heartbeats sent since the last reply. Once it reaches the limit,
            // each tick reports a disconnect and sends nothing, until a reply resets the count or
            // InternalClose disposes the timer.
            if (PortraitID >= _heartBeatLimit)
            {
                logger.Info("Terminate heartbeat. portraitID=" + PortraitID);
                OnServerDisconnected();
                return;
            }
            List<byte> buffer = (List<byte>)state;

            // The count rises after each send, so with a limit of 3 exactly three heartbeats go
            // out unanswered before the first disconnect report.
            BeginSent(buffer.ToArray());
            PortraitID++;
        }

        /// <summary>
        /// Written from the timer thread in TimedCheck and from the decoding threads in
        /// ProcessHeartBeat.
        /// </summary>
        private int PortraitID;
        /// <summary>
        /// Sends synchronously on the caller's thread with Socket.Send. Nothing is sent after
        /// Shutdown or before Connect has created a socket.
        /// </summary>
        private void BeginSent(byte[] buffer)
        {
            try
            {
                // Reading the field once means a concurrent InternalClose that nulls it cannot
                // cause a null dereference between the check and the send.
                var socket = _socket;
                if (_TokenSource.IsCancellationRequested == false && socket != null)
                {
                    socket.Send(buffer);
                }
            }
            catch (ObjectDisposedException ex)
            {
                // A socket disposed by a concurrent close is only reported; the session is already
                // closing.
                OnError(ex);
            }
            catch (SocketException ex)
            {
                // Any other socket failure is reported and closes the session, which raises
                // ServerDisconnected unless a shutdown is in progress.
                OnError(ex);
                InternalClose(ex.Message);
            }
        }

        /// <summary>
        /// This method runs in it's own thread and handles all error messages
        /// </summary>
        private void ErrorMonitor()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = _clientCI;
            System.Threading.Thread.CurrentThread.CurrentUICulture = _clientCI;
            // Turns each error string the account queues into an Exception raised through OnError,
            // on this thread and in the client's culture.
            while (!_TokenSource.IsCancellationRequested)
            {
                try
                {
                    string err = _clientAccount.Errors.Take(_TokenSource.Token);
                    OnError(new Exception(err));
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// Implement Dispose anti-pattern
        /// </summary>
        public void Dispose()
        {
            // Releases the queues, the timer, the account, the socket and the token source.
            // Nothing here cancels _TokenSource; the worker loops are stopped by Shutdown.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~fxServerClient()
        {
            // The finalizer path passes false, so it releases nothing.
            Dispose(false);
        }
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_updateQueue != null)
                    _updateQueue.Dispose();

                if (_tcpSenderQuene != null)
                    _tcpSenderQuene.Dispose();

                if (_timeEd != null)
                    _timeEd.Dispose();

                if (_clientAccount != null)
                    _clientAccount.Dispose();

                if (_socket != null)
                    _socket.Dispose();

                if (_TokenSource != null)
                    _TokenSource.Dispose();
            }
        }
        /// <summary>
        /// Mirror of TcpSender for the TryAddMessage path. Buffers are returned to
        /// BufferPool.PriceAgent_Instance rather than BufferPool.Instance, because that is where
        /// this path's buffers must come from.
        /// </summary>
        private void HandleQueue()
        {
            // Server data is decoded with the invariant culture: the server sends dotted decimals.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            while (!_TokenSource.IsCancellationRequested)
            {
                zaldeMex.Net.BufferPackage package = null;
                try
                {
                    package = _srecvQueue.Take(_TokenSource.Token);
                    ProcessRecvBuffer(package.buffer, package.BytesCount);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
                if (package != null && package.buffer != null)
                {
                    // The buffer is returned whether or not decoding threw.
                    BufferPool.PriceAgent_Instance.Checkin(package.buffer);
                }
            }
        }
        #endregion

        /// <summary>
        /// The public order kind used by NewOrder. Market goes out as an open-position request,
        /// Limit as OrderType.Limit and StopLimit as OrderType.Stop.
        /// </summary>
        public enum OxOrderType : int
        {
            Market = 0,
            Limit = 1,
            StopLimit = 2,
        }
    }
}
