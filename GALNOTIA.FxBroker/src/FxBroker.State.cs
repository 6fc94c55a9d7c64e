using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using FxServerAdapter;
using FxServerClient;
using FxServerCryptoCS;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.IBroker;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using ixroRo;
using NLog;

namespace GALNOTIA.FxBroker
{
    /// <summary>
    /// Construction, state and the members of IBroker that the other parts of FxBroker raise or
    /// read but do not declare.
    /// </summary>
    public partial class FxBroker
    {
        private static Logger logger;

        private readonly ICore core;
        private zaldeMex.Settings.EnvironmentSettings.Environment environment;
        private UserLogin currentLogin;
        private fxServerClient FxServerClient;
        private ChartServerClient chartClient;
        private PriceAgent priceAgent;
        private int priceAgentHostIndex;
        /// <summary>
        /// Index into the environment's route names, read by CurrentConnectionDescription.
        /// </summary>
        private int serverIndex;

        // Auto-reset: the logon reply releases the first wait in ConnectWithRetry, and LogonComplete
        // the second one.
        private readonly EventWaitHandle logonWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
        private bool isAccountLoaded;
        private bool isDayEndProcessing;
        private bool isSessionActive;
        private bool isReconnecting;
        private bool isLogonPending;
        private bool isRetrying;
        private bool isSystemMessagePending;
        private string loginErrorCode = string.Empty;
        private string loginStatusCode = string.Empty;
        private string chartServerAddress;
        private string webUrl;
        private string appWebUrl;
        private DateTime lastRefreshTime;

        private FxServerAccountInfo account;
        private AccountInfo accountInfo = new AccountInfo();
        private CompanyTerms companyTerms;

        /// <summary>
        /// Each list below has its own lock object, while the news list is locked on itself.
        /// </summary>
        private readonly object orderLock = new object();
        private readonly object positionsLock = new object();
        private readonly object liquidationsLock = new object();
        private readonly object executedOrdersLock = new object();
        private readonly object cancelledOrdersLock = new object();
        private readonly object marketEventsLock = new object();
        /// <summary>
        /// These lists exist from construction, unlike openPositions below.
        /// </summary>
        private List<Order> orders = new List<Order>();
        private List<Order> executedOrders = new List<Order>();
        private List<Order> cancelledOrders = new List<Order>();
        private List<Order> historyOrders = new List<Order>();
        // Null until the first position list arrives; RefreshAccountInfo waits for it.
        private List<Position> openPositions;
        private List<Liquidation> liquidations = new List<Liquidation>();
        private List<string> pendingRefs = new List<string>();
        private List<string> liquidatedOrderRefs = new List<string>();
        private Dictionary<string, FxServerOrder> pendingOrders = new Dictionary<string, FxServerOrder>();
        private readonly List<PriceAlertRecord> priceAlerts = new List<PriceAlertRecord>();
        private readonly List<PriceAlertRecord> priceAlertHistory = new List<PriceAlertRecord>();
        private readonly List<NewsMessage> newsBuffer = new List<NewsMessage>();
        private readonly List<NewsMessage> newsMessages = new List<NewsMessage>();
        private readonly List<MarketEventRecord> marketEvents = new List<MarketEventRecord>();

        private EventHandler<OrderUpdateEventArgs> orderCancelled;
        private EventHandler<EventArgs> openPositionsUpdated;
        private EventHandler<EventArgs> liquidationsHistoryUpdated;
        private EventHandler<EventArgs<IList<Contract>>> priceUpdated;
        private EventHandler<EventArgs<FxServerAdapter.Quote>> quoteHandler;
        private EventHandler<EventArgs<DateTime>> tradeDateChangedHandler;
        private EventHandler<EventArgs<HeartBeatResponse>> heartBeatHandler;
        private EventHandler connectedHandler;
        private EventHandler accountUpdateHandler;
        private EventHandler<OrderUpdateEventArgs> orderUpdateHandler;
        private EventHandler fastTradingChangedHandler;
        private EventHandler<mFEventArgs<IList<BankInformation>>> BankInformationUpdated;
        private EventHandler<mFEventArgs<IList<WithdrawalRecord>>> WithdrawalRecordReply;
        private EventHandler<mFEventArgs<PriceAlertRecord>> PriceAlertRecordUpdated;
        private EventHandler<mFEventArgs<PriceAlertRecord>> PriceAlertRecordTriggered;
        private EventHandler<mFEventArgs<IList<MarketEventRecord>>> MarketEventRecordUpdated;

        /// <summary>
        /// Only records the core and marks both connections as disconnected; no connection starts
        /// here.
        /// </summary>
        public FxBroker(ICore core)
        {
            this.core = core;
            LastConnectionStatus = ConnectionStatus.Disconnected;
            LastPAConnectionStatus = ConnectionStatus.Disconnected;
        }

        /// <summary>
        /// The 4 files name the one client Client.
        /// </summary>
        private fxServerClient Client
        {
            get { return FxServerClient; }
        }

        #region Connection

        public event Action<ConnectionStatus, string> ConnectionStatusChanged;

        public event EventHandler<EventArgs<List<SystemMessage>>> SystemMessageReceived;

        public event EventHandler<EventArgs<string>> ServerMessage;

        public ConnectionStatus LastConnectionStatus { get; private set; }

        private ConnectionStatus LastPAConnectionStatus { get; set; }

        public zaldeMex.Settings.EnvironmentSettings.Environment Environment
        {
            get { return environment; }
        }

        public int CurrentConnectionPathIndex
        {
            get { return serverIndex; }
        }

        public string CurrentConnectionDescription
        {
            // environment must be set and serverIndex must lie within its route names, or this
            // read throws.
            get { return environment.GetRouteNames()[serverIndex]; }
        }

        /// <summary>
        /// The price agent is used when the environment lists price agent hosts.
        /// </summary>
        public bool PriceAgentEnable
        {
            // Needs environment set. A null or empty host list means no price agent.
            get { return environment.PriceAgentHostIPs != null && environment.PriceAgentHostIPs.Length > 0; }
        }

        public bool IsPriceAgentConnected
        {
            // Both an agent object and a last status of Connected are needed, and either alone
            // gives false.
            get { return priceAgent != null && LastPAConnectionStatus == ConnectionStatus.Connected; }
        }

        public bool IsFastTrading { get; set; }

        public DateTime TradeDate
        {
            // Reads from FxServerClient, which must exist before this is read; the same holds for
            // ServerTime.
            get { return FxServerClient.TradeDate; }
        }

        public DateTime ServerTime
        {
            get { return FxServerClient.ServerTime; }
        }

        public DateTime CurrentServerTime { get; set; }

        private void RaiseConnectionStatusChanged(ConnectionStatus status, string reason)
        {
            // Stored before the handlers run, so a handler reading LastConnectionStatus sees the
            // new status.
            LastConnectionStatus = status;
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call can't leave it null. The other raisers below do the same.
            var handler = ConnectionStatusChanged;
            if (handler != null)
            {
                handler(status, reason);
            }
        }

        /// <summary>
        /// Nothing in the tree names a conversion settings file: the conversion operator comes with
        /// the logon reply, so there is nothing to load here.
        /// </summary>
        private void initConversionSettingFileData()
        {
        }

        private void FxClient_SystemMessageEvent(object sender, mFEventArgs<string> e)
        {
            // Server text goes out as ServerMessage, apart from SystemMessageReceived.
            var handler = ServerMessage;
            if (handler != null)
            {
                handler(this, new EventArgs<string>(e.Value));
            }
        }

        private void ChartPrice_SystemMessageReceived(object sender, EventArgs<List<SystemMessage>> e)
        {
            OnSystemMessagesUpdated(e.Value);
        }

        /// <summary>
        /// No part takes the chart server's ticks: quotes come from the dealing server's price
        /// stream.
        /// </summary>
        private void OnTickReceived(GALNOTIA.DataServer.CommonObjects.Tick tick)
        {
        }

        private void OnSystemMessageUpdated(SystemMessage message)
        {
            // A single message is wrapped in a list so subscribers always get a list.
            OnSystemMessagesUpdated(new List<SystemMessage> { message });
        }

        private void OnSystemMessagesUpdated(List<SystemMessage> messages)
        {
            var handler = SystemMessageReceived;
            if (handler != null)
            {
                handler(this, new EventArgs<List<SystemMessage>>(messages));
            }
        }

        #endregion

        #region Events

        public event EventHandler AccountUpdate
        {
            add { accountUpdateHandler += value; }
            remove { accountUpdateHandler -= value; }
        }

        /// <summary>
        /// Subscribers are kept in connectedHandler. The accessors around it likewise store into
        /// the private handler fields.
        /// </summary>
        public event EventHandler LogonCompleted
        {
            add { connectedHandler += value; }
            remove { connectedHandler -= value; }
        }

        public event EventHandler<EventArgs<DateTime>> TradeDateChanged
        {
            add { tradeDateChangedHandler += value; }
            remove { tradeDateChangedHandler -= value; }
        }

        public event EventHandler<EventArgs<HeartBeatResponse>> ServerTimeReceived
        {
            add { heartBeatHandler += value; }
            remove { heartBeatHandler -= value; }
        }

        public event EventHandler<OrderUpdateEventArgs> OrderUpdate
        {
            add { orderUpdateHandler += value; }
            remove { orderUpdateHandler -= value; }
        }

        public event EventHandler CompanyTermsUpdate;
        public event EventHandler PriceSettingUpdateEvent;
        public event EventHandler<EventArgs<int>> NewsMessagesEvent;
        public event EventHandler<EventArgs<int>> AnnouncementMessagesEvent;
        public event EventHandler<mFEventArgs<string>> ChangePasswordReplyEvent;
        public event EventHandler<mFEventArgs<KeyValuePair<string, string>>> DepositWithdrawReplyEvent;
        public event EventHandler<OrderDealEventArgs> OrderExecuted;
        public event EventHandler<EventArgs> ExistingOrdersUpdated;
        public event EventHandler<EventArgs> ExecutedOrdersResultReady;
        public event EventHandler<EventArgs> CancelledOrdersResultReady;

        private void FireCompanyTermsRecievedEvent()
        {
            var handler = CompanyTermsUpdate;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnInstrumentSettingsUpdated()
        {
            var handler = PriceSettingUpdateEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void FxClient_ChangePasswordReplyEvent(object sender, mFEventArgs<string> e)
        {
            var handler = ChangePasswordReplyEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void FxClient_DepositWithdrawReplyEvent(object sender, mFEventArgs<KeyValuePair<string, string>> e)
        {
            var handler = DepositWithdrawReplyEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void ProcessExecutedOrder(string orderRef, string dealRef)
        {
            var handler = OrderExecuted;
            if (handler != null)
            {
                handler(this, new OrderDealEventArgs { OrderRef = orderRef, DealRef = dealRef });
            }
        }

        private void UpdateOrders()
        {
            var handler = ExistingOrdersUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void UpdateExecutedOrders()
        {
            var handler = ExecutedOrdersResultReady;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void UpdateCancelledOrders()
        {
            var handler = CancelledOrdersResultReady;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// No request for instrument settings exists in the client, so the contracts it holds are
        /// handed on again.
        /// </summary>
        private void RequestInstrumentSettings()
        {
            OnPriceSettingUpdate(FxServerClient.TradableContracts);
        }

        #endregion

        #region News, alerts and market events

        /// <summary>
        /// A message replaces the stored one with the same id. Subscribers get the highest id of
        /// each type, and fetch the messages above the id they hold.
        /// </summary>
        private void FxClient_NewsMessagesEvent(object sender, mFEventArgs<IList<NewsMessage>> e)
        {
            // The list itself is the lock, and the getters lock the same object. Within one batch
            // a later message with the same NewsID replaces an earlier one. e.Value must not be
            // null.
            lock (newsMessages)
            {
                foreach (var message in e.Value)
                {
                    newsMessages.RemoveAll(x => x.NewsID == message.NewsID);
                    newsMessages.Add(message);
                }
            }
            // Messages passing neither IsNewsTypeZero nor IsNewsTypeOne are stored but raise no
            // event. The value sent is the largest GetNewsId of this batch only, not of all stored
            // messages. The Count check keeps Max off an empty sequence, which would throw.
            var news = e.Value.Where(IsNewsTypeZero).ToList();
            var handler = NewsMessagesEvent;
            if (news.Count > 0 && handler != null)
            {
                handler(this, new EventArgs<int>(news.Max(GetNewsId)));
            }
            var announcements = e.Value.Where(IsNewsTypeOne).ToList();
            var announcementHandler = AnnouncementMessagesEvent;
            if (announcements.Count > 0 && announcementHandler != null)
            {
                announcementHandler(this, new EventArgs<int>(announcements.Max(GetNewsId)));
            }
        }

        public IList<NewsMessage> GetNewsMessages(int lastNewsID)
        {
            var scope = new NewsIdFilterScope { lastNewsID = lastNewsID };
            lock (newsMessages)
            {
                // ToList runs inside the lock, so the caller gets its own list, ordered by
                // GetNewsIdSelector, that later batches don't change. The messages in it are the
                // stored objects.
                return newsMessages.Where(IsNewsTypeZero).Where(scope.IsNewerNews).OrderBy(GetNewsIdSelector).ToList();
            }
        }

        public IList<NewsMessage> GetAnnouncementMessages(int lastAnnouncementID)
        {
            var scope = new AnnouncementScope { lastAnnouncementID = lastAnnouncementID };
            lock (newsMessages)
            {
                return newsMessages.Where(IsNewsTypeOne).Where(scope.IsAfterAnnouncement).OrderBy(GetNewsIdSelector).ToList();
            }
        }

        public NewsMessage GetAnnouncementMessage(int AnnouncementID)
        {
            var scope = new AnnouncementIdScope { AnnouncementID = AnnouncementID };
            lock (newsMessages)
            {
                // Null when no announcement matches.
                return newsMessages.Where(IsNewsTypeOne).FirstOrDefault(scope.MatchesAnnouncement);
            }
        }

        /// <summary>
        /// With filter, only the events of the given contract; without, all of them.
        /// </summary>
        public IList<MarketEventRecord> GetMarketEvents(string contract, bool filter = true)
        {
            var scope = new ContractScope { contract = contract };
            lock (marketEventsLock)
            {
                // A copy made under the lock, as with the news getters.
                return filter ? marketEvents.Where(scope.MatchesContract).ToList() : marketEvents.ToList();
            }
        }

        public IList<PriceAlertRecord> GetPriceAlertRecords()
        {
            return priceAlerts.ToList();
        }

        public IList<PriceAlertRecord> GetPriceAlertHist()
        {
            return priceAlertHistory.ToList();
        }

        #endregion

        #region Web queries

        /// <summary>
        /// Web queries are encrypted with the environment's second key, as GetTerminal does.
        /// </summary>
        public string FormatStatmentQueryString(DateTime startDate, DateTime endDate)
        {
            return Account.ConstructStatementQueryString(startDate, endDate, ServerTime, core.CurrentCluture.Name, EnvironmentKeys.GetSecondKey(environment.EnvironmentType));
        }

        public string FormatNewsQueryString(int newsID)
        {
            return Account.ConstructNewsQueryString(newsID, core.CurrentCluture.Name, EnvironmentKeys.GetSecondKey(environment.EnvironmentType));
        }

        public string FormatAnnouncementQueryString(int newsID)
        {
            // Announcements use the same query as news.
            return FormatNewsQueryString(newsID);
        }

        public string FormatQueryString(string qryStr)
        {
            return FormatIdentifyCheckQueryString(environment, qryStr);
        }

        public string FormatIdentifyCheckQueryString(zaldeMex.Settings.EnvironmentSettings.Environment environment, string qryStr)
        {
            // The query's UTF-8 bytes are encrypted with the second key, and the result is read
            // back as UTF-8 text.
            var buf = new List<byte>(Encoding.UTF8.GetBytes(qryStr));
            return Encoding.UTF8.GetString(FxServerCrypto.Encrypt(buf, EnvironmentKeys.GetSecondKey(environment.EnvironmentType), false).ToArray());
        }

        /// <summary>
        /// Reverse of FormatIdentifyCheckQueryString, with the same key.
        /// </summary>
        public string DecodeIdentifyCheckResultString(zaldeMex.Settings.EnvironmentSettings.Environment environment, string qryStr)
        {
            return Encoding.UTF8.GetString(FxServerCrypto.DecryptBased64(qryStr, EnvironmentKeys.GetSecondKey(environment.EnvironmentType), false).ToArray());
        }

        #endregion

        /// <summary>
        /// A market order for the quantity on the instrument of the symbol, through PlaceOrder.
        /// </summary>
        public TradeResult<long> PlaceMarketOrder(TradeSide side, string symbol, int quantity)
        {
            // Only OrderType, BuySell, ContractName and Quantity are set. Type, Side and Price
            // stay at their defaults, and the constructor's defaults hold for the rest, such as
            // TrailingStopPips -1. The instrument found for the symbol is dereferenced directly.
            return PlaceOrder(new Order { OrderType = GALNOTIA.Common.Enums.TradeType.Market, BuySell = side, ContractName = GetInstrumentFromSymbol(symbol).ContractName, Quantity = quantity });
        }
    }
}
