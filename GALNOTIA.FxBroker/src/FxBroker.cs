/*
 * Manages the connection to the FX trading server and turns the server's events into broker state
 * and notifications. ConnectWithRetry resets the session state and tears down any previous client,
 * chart client and price agent. It then builds a new fxServerClient, wires every event it uses to
 * a handler, and cycles through the server list until logon and the first data fetch finish. It
 * returns an empty string on success and a failure text otherwise. The re-login methods and
 * ChangeConnection reuse the stored currentLogin and serverIndex, while the remaining handlers
 * react to server pushes such as reply messages, price streams, day-end processing and order
 * snapshots.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;
using ixroRo;
using NLog;
using zaldeMex.Chart;
using FxServerAdapter;
using FxServerClient;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Log;
using GALNOTIA.Interfaces.UserCode;
using Messages = zaldeMex.Languages.Messages;
using MessageHelper = zaldeMex.Languages.MessageHelper;
using Log = GALNOTIA.Common.Log;
using GALNOTIA.Interfaces;
using GALNOTIA.DataServer.CommonObjects;
using zaldeMex.Settings;
using Quote = FxServerAdapter.Quote;

namespace GALNOTIA.FxBroker
{
    public partial class FxBroker
    {
        #region Private Methods

        /// <summary>
        /// Logs in with the given user, trying at most loginretry servers from
        /// serverIpAdress/portNo and starting at pathIndex. Returns string.Empty on success,
        /// including a first-time login, which skips the data fetch and the chart and price-agent
        /// setup. A rejected logon returns a localized or raw error string, a pending system
        /// message returns the sleep-disconnect text, and Messages.LOGIN_FAILED is returned when
        /// every attempt fails or loginretry is zero or less.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ConnectWithRetry(UserLogin useri, int pathIndex, int loginretry, string[] serverIpAdress, int[] portNo)
        {
            var retryCounter = 0;
            // x marks when the current attempt starts and p when the previous one ended. Seeding p
            // at x plus the retry interval makes p - x equal the whole interval, so the first
            // attempt does not sleep.
            var x = DateTime.Now;
var p = DateTime.Now;
p= x.AddSeconds(FxConstants.IntervalBetweenConnectionRetry);

            //set culture settings to be the same between main and other threads.
            Thread.CurrentThread.CurrentCulture = core.CurrentCluture;
            Thread.CurrentThread.CurrentUICulture = core.CurrentCluture;

            //reset property 
            currentLogin = useri;
            // Session flags, reference lists, alert, news and event caches are cleared before
            // anything else, so the new client's handlers start from empty state.
            isDayEndProcessing = false;
            isSessionActive = false;
            isReconnecting = false;
            isLogonPending = false;
            isRetrying = false;
            pendingRefs = new List<string>();
            liquidatedOrderRefs = new List<string>();
            priceAlerts.Clear();
            priceAlertHistory.Clear();
            newsBuffer.Clear();
            newsMessages.Clear();
            marketEvents.Clear();
            pendingOrders = new Dictionary<string, FxServerOrder>();

            initConversionSettingFileData();

            // The flag is checked after the reset, so state is cleared even when this call returns
            // without connecting. Clearing the flag lets the next call go on to connect.
            if (isSystemMessagePending)
            {
                isSystemMessagePending = false;
                return MessageHelper.GetSystemMessage("Disconnect_due_to_sleep", core.CurrentCluture);
            }

            //reset variables

            if (FxServerClient != null && FxServerClient.IsLogonComplete)
            {
                // A client that completed logon goes through Logout, which also drops the price
                // agent and raises a Disconnected status. A client that never finished logon is
                // only shut down, with no status change.
                Logout(ConnectionStatus.Disconnected);
                Account = null;
                AccountInfo = new IBroker.AccountInfo();
            }
            else if (FxServerClient != null)
            {
                FxServerClient.Shutdown();
            }
            Log.Logger.Log(LogLevel.Debug, "Attempting to connect ....");
            //create instance of fxserverclient and create connection to server
            FxServerClient = new fxServerClient(useri);

            // All handlers are attached to the new instance before Connect, so replies that arrive
            // during logon, such as LogonReply and LogonComplete, already reach them.
            FxServerClient.LogonReply += OnAccountLoginInfo;
            FxServerClient.AcceptedOrderDelete += AddConvertedOrder;
            FxServerClient.AcceptedOrderUpdate += OnEntryOrderAccepted;
            FxServerClient.AccountUpdate += OnAccountInfoReceived;
            FxServerClient.CompanyTermsUpdate += OnCompanyTermsReceived;
            FxServerClient.BankInformationEvent += OnBankInformationUpdated;
            FxServerClient.WithdrawHistoryReplyEvent += OnWithdrawalRecordReply;
            FxServerClient.PriceAlertRecordReplyEvent += OnPriceAlertRecordsUpdated;
            FxServerClient.PriceAlertRecordUpdateEvent += OnPriceAlertRecordUpdate;
            FxServerClient.PriceAlertRecordTriggerEvent += FxClient_PriceAlertRecordTrigger;
            FxServerClient.PriceAlertHistoryReplyEvent += OnTriggeredAlertsUpdated;            
            FxServerClient.MarketEventUpdateEvent += OnMarketEventRecordsUpdated;
            FxServerClient.CancelledOrderUpdate += OnCancelledOrdersUpdated;
            FxServerClient.DayEndProcessing += OnDayEndProcessing;
            FxServerClient.ExecutedOrderUpdate += OnOrdersUpdated;
            FxServerClient.ExistingOrdersUpdate += OnExistingOrdersUpdate;
            FxServerClient.LiquidationHistoryUpdate += LoadLiquidations;
            FxServerClient.LogonComplete += OnConnected;
            FxServerClient.ServerReplyMessagesEvent += OnServerReplyMessages;
            FxServerClient.OnError += LogError;
            FxServerClient.PendingCancelRejected += OnPendingCancelRejected;
            FxServerClient.PendingDealAccept += CacheOrder;
            FxServerClient.PendingDealReceived += OnDealReceived;
            FxServerClient.PendingDealReject += OnDealRejected;
            FxServerClient.PendingOrderAccept += OnOrderAccepted;
            FxServerClient.PendingOrderReceived += OnOrderReceived;
            FxServerClient.PendingOrderReject += OnOrderRejected;
            FxServerClient.PositionUpdate += OnPositionsUpdated;
            FxServerClient.PriceUpdate += OnContractsUpdated;
            FxServerClient.PriceStreamEvent += OnPriceStream;
            FxServerClient.PriceSettingUpdate += OnPriceSettingUpdate;
            FxServerClient.SingleCancelledOrderUpdate += OnOrderInserted;
            FxServerClient.SingleExecutedOrderUpdate += TraceDealEvent;
            FxServerClient.SingleLiquidationHistoryUpdate += OnPositionClosed;
            FxServerClient.SinglePositionDelete += OnSinglePositionDelete;
            FxServerClient.SinglePositionUpdate += OnSinglePositionUpdate;
            FxServerClient.OrderExecuted += OnOrderExecuted;
            FxServerClient.HeartBeat += OnHeartBeat;
            FxServerClient.TradeDateChanged += OnTradeDateChanged;
            FxServerClient.SystemMessageEvent += FxClient_SystemMessageEvent;
            FxServerClient.NewsMessagesEvent += FxClient_NewsMessagesEvent;
            FxServerClient.ChangePasswordReplyEvent += FxClient_ChangePasswordReplyEvent;
            FxServerClient.DepositWithdrawReplyEvent += FxClient_DepositWithdrawReplyEvent;

            // OnConnectionLost is detached here and attached again only after logon and the data
            // fetch succeed. A drop during the retry loop therefore does not reach it.
            FxServerClient.ServerDisconnected -= OnConnectionLost;

            // The chart client is rebuilt only after a full logon below. The field is cleared in
            // finally even if Disconnect throws, so the later null check creates a fresh client.
            if (chartClient != null)
            {
                try
                {
                    chartClient.Disconnect();
                }
                finally
                {
                    chartClient = null;
                }
            }

            if (priceAgent != null)
            {
                try
                {
                    // The handler is detached before Disconnect, so a connection change raised
                    // while disconnecting does not reach OnPaServerConnectionChanged.
                    priceAgent.PAServerConnectionChanged -= new EventHandler<mFEventArgs<int>>(OnPaServerConnectionChanged);
                    priceAgent.Disconnect();
                }
                finally
                {
                    priceAgent = null;
                }
            }
            while (retryCounter < loginretry)
            {
                               // l is the time from the start of the last attempt to its failure.
                               // If the interval were 5 seconds and the last attempt failed after
                               // 2, the thread sleeps 3 seconds; an attempt that took longer than
                               // the interval causes no sleep.
                               var l = p - x;
            
                if ((int)l.TotalSeconds < FxConstants.IntervalBetweenConnectionRetry)
                    Thread.Sleep((FxConstants.IntervalBetweenConnectionRetry - (int)l.TotalSeconds) * 1000);
                // The next line picks the server as (attempt count + pathIndex) modulo the server
                // count. With pathIndex 1 and three servers, attempts use indexes 1, 2, 0, 1 and
                // so on. serverIndex stays in the field for ReLogin and DayendReLogin.
                // serverIpAdress must not be empty, and portNo must be at least as long.
                x = DateTime.Now;

                //get the next availabile server to connect to and update information
               serverIndex = (retryCounter++ + pathIndex) % serverIpAdress.Length;
                //EventWaitHandle is an notification mechanism.
                logonWaitHandle.Reset();

                // A failed socket connect stamps its failure time in p and moves on to the next
                // server without waiting for logon.
                var isConnected = FxServerClient.Connect(serverIpAdress[serverIndex], portNo[serverIndex]);
                if (!isConnected)
                {
                    p = DateTime.Now;
                    continue;
                }


                //if the connection is established before the login waiting time defined in contant file
                if (logonWaitHandle.WaitOne(new TimeSpan(0, 0, FxConstants.LoginTimeout)))
                {
                    //if isAccountLoaded == true, means the client connected to server successfully
                    if (isAccountLoaded)
                    {
                        //if this is the first time login, return string.empty.
                        if (Account.FirstTimeLogin)
                        {
                            // A first-time login returns here, so ServerDisconnected stays
                            // detached, no chart client or price agent is started and no
                            // liquidation history is requested.
                            return string.Empty;
                        }
                        //wait for the logoncomplete event to fetch all the current data then take each information
                        if (FxServerClient.IsLogonComplete || logonWaitHandle.WaitOne(new TimeSpan(0, 0, FxConstants.LoginFetchAllDataTimeout)))
                        {

                            // Reached after logonWaitHandle was signalled within LoginTimeout and
                            // the account loaded. The second wait, up to LoginFetchAllDataTimeout,
                            // is skipped when IsLogonComplete is already true. If that wait times
                            // out, control falls through to stamp p and try the next server.
                            if (chartClient == null && !string.IsNullOrEmpty(chartServerAddress))
                            {
                                try
                                {
                                    
                                    // For an address of the form host:port|suffix, the text
                                    // between the colon and the first pipe is parsed as the port.
                                    // Without a colon, FxConstants.ChartHistoricalPort is used.
                                    var addressParts = chartServerAddress.Split(new [] { ':' });
                                    var port = FxConstants.ChartHistoricalPort;
                                    if (addressParts.Length > 1)
                                    {
                                        var portParts = addressParts[1].Split(new[] {'|'});
                                        port = int.Parse(portParts[0]);
                                    }
                                    // Handlers are hooked before Connect so the first system
                                    // messages and bar updates are not missed.
                                    chartClient = new ChartServerClient(addressParts[0], port, ServerType.Streaming);
                                    chartClient.SystemMessageReceived += ChartPrice_SystemMessageReceived;
                                    chartClient.BarDataUpdated += ChartServerClient_BarDataUpdated;
                                    chartClient.Connect();
                                }
                                catch (Exception ex)
                                {
                                    // A bad port text or a chart connection failure is only
                                    // logged, and the login still returns success.
                                    Log.Logger.Log(LogLevel.Error, ex);
                                }
                            }

                            if (PriceAgentEnable)
                            {
                                // EnsurePriceAgent runs on a separate task, so login returns
                                // without waiting for the price agent.
                                Task.Factory.StartNew(EnsurePriceAgent);
                            }

                            FxServerClient.ServerDisconnected += OnConnectionLost;
                            // Asks for the liquidation history of the current trade date only,
                            // using TradeDate as both start and end.
                            RequestLiquidationsHistory(TradeDate, TradeDate);

                            return string.Empty;
                        }
                    }
                    else  //else, the login failure is occur
                    {
                        //loginMessage != "" means the login failure with error "wrong username or password"
                        if (loginStatusCode.Equals("error.INVALID_USER_PASSWORD"))
                        {
                            // Any rejection returns at once, with no further servers tried. The
                            // status codes are tested before loginErrorCode, in this order.
                            return MessageHelper.GetErrorMessage("error.INVALID_USER_PASSWORD", core.CurrentCluture);
                        }
                        //loginMessage != "" means the login failure with error "unregistered account"
                        if (loginStatusCode.Equals("sales.pendingAccount.title"))
                        {
                            return MessageHelper.GetErrorMessage("sales.pendingAccount.title", core.CurrentCluture);
                        }
                        //loginMessage != "" means the login failure with error "account logged on alr"
                        if (loginStatusCode.Equals("error.USER_ALREADY_LOGGED_IN"))
                        {
                            // Unlike the two cases above, the already-logged-in and
                            // general-server-error cases return the raw code, not localized text.
                            return loginStatusCode;
                        }

                        if (loginErrorCode.Equals("GeneralServerError"))
                        {
                            return loginErrorCode;
                        }

                        //else, return the login error message
                        var message = MessageHelper.GetLoginMessage(loginStatusCode, core.CurrentCluture);
                        // When the login message lookup yields null or empty text, the
                        // pending-account message is used instead.
                        if (string.IsNullOrEmpty(message))
                        {
                            message = MessageHelper.GetErrorMessage("sales.pendingAccount.title", core.CurrentCluture);
                        }
                        return message;
                    }
                }
                // A logon or data-fetch timeout stamps the end of this attempt in p, so the
                // throttle above measures from the start of the attempt.
                p = DateTime.Now;
            }

            // Reached when every attempt failed or timed out, or when loginretry is zero or less.
            return Messages.LOGIN_FAILED;
        }
        
        /// <summary>
        /// Handles the ServerReplyMessagesEvent event of the FxServerClient.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The server reply messages and whether they arrive as a batch.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnServerReplyMessages(object sender, mFEventArgs<IList<ServerReplyMessage>, bool> e)
        {
            logger.Log(LogLevel.Trace, "Handling server reply message list response with " + e.Value1.Count);
            List<SystemMessage> systemMessages = new List<SystemMessage>();
            SystemMessage message;
            // Each reply is mapped by action type to a message builder, and unknown types only log
            // a warning. e.Value2 true marks a batch: messages are collected and raised once
            // through OnSystemMessagesUpdated. Otherwise each message is raised as soon as it is
            // built.
            foreach (ServerReplyMessage m in e.Value1)
            {
                message = null;
                // Trims trailing spaces from Contract on the received object itself before the
                // builders read it.
                m.Contract = m.Contract.TrimEnd();
                switch (m.ActionType)
                {
                    case ServerReplyActionType.PriceObsoleteSystemClose:
                        message = CreateDealMessage(m);
                        break;
                    case ServerReplyActionType.DayEnd:
                    case ServerReplyActionType.SystemClose:
                    case ServerReplyActionType.Weekend:
                        message = CreateOrderMessage(m);
                        break;
                    case ServerReplyActionType.ReverseSplit:
                    case ServerReplyActionType.Expiry:
                        message = BuildLiquidationMessage(m);
                        break;
                    case ServerReplyActionType.NoMargin:
                    case ServerReplyActionType.Liquidation:
                        message = BuildLiquidationOrderMessage(m);
                        break;
                    case ServerReplyActionType.OrderCloseDueToClosePosition:
                        message = BuildEntryOrderCancellationMessage(m);
                        break;
                    default:
                        logger.Log(LogLevel.Warn, "Unknown action type from server reply message .." + m.DebugString());
                        break;
                }
                // Messages are logged and raised only under protocol Version3. Under other
                // versions they are built and then dropped.
                if (message != null && environment.MessageProtocolVersion == MessageProtocolVersion.Version3)
                {
                    LogMessage(message);
                    if (!e.Value2)
                    {
                        OnSystemMessageUpdated(message);
                    }
                    else
                    {
                        systemMessages.Add(message);
                    }
                }
            }
            // The batch event fires only if at least one message was kept, so an empty or unmapped
            // batch raises nothing.
            if (e.Value2 && systemMessages.Count > 0)
            {
                OnSystemMessagesUpdated(systemMessages);
            }
        }

        /// <summary>
        /// Handles the PriceStreamEvent event of the FxServerClient.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data containing the quote.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnPriceStream(object sender, mFEventArgs<Quote> e)
        {
            // Quotes are ignored until an account is loaded.
            if (Account == null)
            {
                return;
            }

            try
            {
                var _serverTime = CurrentServerTime;
                // Keeps today's local date and takes only the time of day from the server clock. A
                // server time of 14:05:30 gives today's local date at 14:05:30.
                e.Value.QuoteTime = DateTime.Now.Date + new TimeSpan(_serverTime.Hour, _serverTime.Minute, _serverTime.Second);

                // The handler is copied to a local so an unsubscribe between the null check and
                // the call cannot cause a null invocation.
                var handler = quoteHandler;
                if (handler != null)
                {
                    handler(this, new EventArgs<Quote>(e.Value));
                }
                if (openPositions != null)
                {
                    // Account figures are recalculated only when an open position is in the quoted
                    // contract.
                    if (openPositions.Any(x => x.ContractName == e.Value.ContractName))
                    {
                        RefreshAccountInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown to the client's event raiser.
                logger.Log(LogLevel.Error, ex, "Error in price update event", new object[0]);
            }
        }

        /// <summary>
        /// Handles the PriceSettingUpdate event of the FxServerClient.
        /// </summary>
        /// <param name="contracts">The updated contracts.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPriceSettingUpdate(ConcurrentDictionary<string, Contract> contracts)
        {
            try
            {
                Log.Logger.Log(LogLevel.Info, "Handling price setting update");
                // All contracts are pushed into the data provider before
                // OnInstrumentSettingsUpdated fires, so listeners read the new settings. Failures
                // are only logged.
                core.DataProvider.UpdateInstrumentSettings(contracts.Values.ToList());
                OnInstrumentSettingsUpdated();
            }
            catch (Exception ex)
            {
                Log.Logger.Log(LogLevel.Error, ex, "Error in price setting update", new object[0]);
            }
        }

        /// <summary>
        /// Handles the TradeDateChanged event of the FxServerClient.
        /// </summary>
        /// <param name="tradeDate">The new trade date.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTradeDateChanged(DateTime tradeDate)
        {
            // During day-end processing, a trade-date change logs in again against the same
            // serverIndex and returns without raising tradeDateChangedHandler. Otherwise the
            // culture is reapplied first and then listeners are told.
            if (isDayEndProcessing)
            {
                DayendReLogin();
                return;
            }
            SetCulture(core.CurrentCluture);
            var handler = tradeDateChangedHandler;
            if (handler != null)
            {
                handler(this, new EventArgs<DateTime>(tradeDate));
            }
        }

        /// <summary>
        /// Handles the HeartBeat event of the FxServerClient.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data containing the heart beat response.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnHeartBeat(object sender, mFEventArgs<HeartBeatResponse> e)
        {
            // Forwards the heartbeat response unchanged to heartBeatHandler subscribers.
            var handler = heartBeatHandler;
            if (handler != null)
            {
                handler(this, new EventArgs<HeartBeatResponse>(e.Value));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnChartQuoteUpdated(object sender, QuoteUpdatedEventArgs e)
        {
            // Builds a Tick from the chart quote, using the bid as both Bid and Price and
            // PriceTimeUTC as its date.
            var symbolItem = new SymbolItem
            {
                Symbol = e.Quote.InstructmentName
            };
            OnTickReceived(new Tick { Symbol = symbolItem, Ask = e.Quote.Ask, Bid = e.Quote.Bid, Date = e.Quote.PriceTimeUTC, Price = e.Quote.Bid });
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Logs in again as an automatic login with the stored user against the same serverIndex,
        /// for use after day-end processing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string DayendReLogin()
        {
            currentLogin.bymanual = false;
            return Login(currentLogin, serverIndex, environment);
        }

        /// <summary>
        /// Relogin this instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ReLogin()
        {
            // Same as DayendReLogin, but passes serverIndex + 1 as the path index, so the attempt
            // starts at the next server.
            currentLogin.bymanual = false;
            return Login(currentLogin, serverIndex + 1, environment);
        }

        /// <summary>
        /// Logouts the specified status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="reason">The reason.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Logout(ConnectionStatus status = ConnectionStatus.Disconnected, string reason = null)
        {
            //disconnect, this will raise event
            if (FxServerClient != null)
            {
                // The client is shut down before the price agent is dropped and the status is
                // raised, so listeners see the new status after the connection is gone.
                FxServerClient.Shutdown();
            }

            // Same price-agent teardown as in ConnectWithRetry: detach, disconnect, and clear the
            // field even if Disconnect throws.
            if (priceAgent != null)
            {
                try
                {
                    priceAgent.PAServerConnectionChanged -= new EventHandler<mFEventArgs<int>>(OnPaServerConnectionChanged);
                    priceAgent.Disconnect();
                }
                finally
                {
                    priceAgent = null;
                }
            }
            //raise event to update logout mode. Cannot use default fxclient logout because this time login is called whenever have new info updated.
            RaiseConnectionStatusChanged(status, reason);
        }

        /// <summary>
        /// Changes the connection.
        /// </summary>
        /// <param name="pathIndex"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ChangeConnection(int pathIndex)
        {
            // IsManual and bymanual are both cleared, marking this as an automatic login.
            // pathIndex is passed as given.
            environment.IsManual = false;
            
            RaiseConnectionStatusChanged(ConnectionStatus.Disconnected, ""); //make sure disconnect the previous connection before login

            currentLogin.bymanual = false;
            return Login(currentLogin, pathIndex, environment);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the PendingCancelRejected event of the FxServerClient.
        /// </summary>
        /// <param name="fxServerOrder">The order whose cancellation was rejected.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPendingCancelRejected(FxServerOrder fxServerOrder)
        {
            Log.Logger.Log(LogLevel.Trace, "Handling pending cancel rejection");
            // A cancel rejection becomes a dialog message only under protocol Version1. Under
            // other versions it is only traced.
            if (environment.MessageProtocolVersion == MessageProtocolVersion.Version1)
            {
                var systemMessage = BuildReasonMessage(zaldeMex.Languages.Messages.ENTRY_ORDER_CANCELLATION_REJECT_DIALOG_TITLE, fxServerOrder);
                LogMessage(systemMessage);
                OnSystemMessageUpdated(systemMessage);
            }
        }

        /// <summary>
        /// Handles the DayEndProcessing event of the FxServerClient.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDayEndProcessing()
        {
            Log.Logger.Log(LogLevel.Trace, "Handling day end processing");
            //set trade state to none so the user cannot do anything
            isDayEndProcessing = true;

            // The user is told about day-end processing before the collections are cleared.
            var message = new SystemMessage();
            message.Title = Messages.INFORMATION_DIALOG_TITLE;
            message.Message = MessageHelper.GetErrorMessage(zaldeMex.Languages.mFCoreMessageCode.DayEndProcessing, core.CurrentCluture);
            OnSystemMessageUpdated(message);

            //clear list
            orders.Clear();
                // The client's executed and cancelled caches are cleared along with the broker's
                // own lists.
                FxServerClient.ExecutedOrders.Clear();
                executedOrders.Clear();
            FxServerClient.CancelledOrders.Clear();
            cancelledOrders.Clear();
            openPositions.Clear();
            // Liquidations are cleared inside liquidationsLock.
            lock (liquidationsLock)
            {
                liquidations.Clear();
            }

            // Instrument settings are requested again as part of day-end processing.
            RequestInstrumentSettings();

            //update all collection
            RaiseOpenPositionsUpdated();
            // Update events are raised after clearing, so listeners receive the emptied
            // collections.
            UpdateOrders();
            UpdateExecutedOrders();
            UpdateCancelledOrders();
            // Profit and Commission are zeroed on the existing AccountInfo, and no account update
            // is raised here.
            AccountInfo.Profit = 0;
            AccountInfo.Commission = 0;

        }
        /// <summary>
        /// Handles the ExistingOrdersUpdate event of the FxServerClient.
        /// </summary>
        /// <param name="existingOrders">The existing orders by reference.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnExistingOrdersUpdate(ConcurrentDictionary<string, FxServerOrder> existingOrders)
        {
            Log.Logger.Log(LogLevel.Trace, "Handling existing order update, no. of order = " + existingOrders.Count);
            // The order list is rebuilt from the snapshot inside orderLock.
            lock (orderLock)
            {
                // An order requesting 100000 with 40000 dealt and any status other than the three
                // listed is kept. A fully dealt, cancelled, complete or rejected order is dropped.
                orders.Clear();
                // Keeps only orders with unfilled quantity whose status is not cancelled, complete
                // or rejected.
                ConversionHelper.ConvertFxServerOrderListToM4OrderList(existingOrders.Values.Where(x => x.request.RequestedAmount > x.TotalDealAmount && x.status != FxServerOrder.OrderStatus.Cancelled && x.status != FxServerOrder.OrderStatus.Complete && x.status != FxServerOrder.OrderStatus.Rejected).ToList(), orders);
            }

            //Replace the ServerOrderRef of temporary orders with TempRef and repalce duplicate orders
            UpdateOrderList(new List<Order>());
        }

        /// <summary>
        /// Replaces the temporary orders.
        /// </summary>
        /// <param name="tempOrders">The temporary orders.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateOrderList(List<Order> tempOrders)
        {
            // Records in liquidatedOrderRefs each order whose liquidation reference points to
            // another order. It then removes orders whose ServerOrderRef appears in tempOrders. An
            // empty tempOrders keeps every order and only refreshes the references and listeners.
            lock (orderLock)
            {
                var remainingOrders = new List<Order>();
                foreach (var order in orders)
                {
                    // An order with ServerOrderRef A1 and a LiquidationRef not starting with A1
                    // followed by the delimiter is recorded. A LiquidationRef starting with that
                    // prefix, an empty one, or a reference already in the list is skipped, so no
                    // duplicates are added.
                    if (!string.IsNullOrEmpty(order.LiquidationRef) &&
                        !order.LiquidationRef.StartsWith(order.ServerOrderRef + FxConstants.Delimeter) &&
                        !liquidatedOrderRefs.Contains(order.ServerOrderRef))
                    {
                        liquidatedOrderRefs.Add(order.ServerOrderRef);
                    }

                    if (!tempOrders.Any(x => x.ServerOrderRef == order.ServerOrderRef))
                    {
                        remainingOrders.Add(order);
                    }
                }

                // orders is replaced by a new list inside the lock, so the old list object is no
                // longer updated.
                orders = remainingOrders;
            }

            //Re-update orders
            UpdateOrders();
        }

        /// <summary>
        /// Handles the OrderExecuted event of the FxServerClient.
        /// </summary>
        /// <param name="link">The link between the executed order and its deal.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnOrderExecuted(OrderDealLink link)
        {
            // After the order is linked to its deal, the liquidation history for the current trade
            // date is requested again.
            ProcessExecutedOrder(link.OrderServerRef, link.DealServerRef);
            RequestLiquidationsHistory(TradeDate, TradeDate);
        }

        /// <summary>
        /// Handles the SinglePositionUpdate event of the FxServerClient.
        /// </summary>
        /// <param name="position">The updated position.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSinglePositionUpdate(FxServerPosition position)
        {
            // Only writes a trace entry; the position is not applied here.
            Log.Logger.Log(LogLevel.Trace, "Handling single position update");
        }

        /// <summary>
        /// Handles the SinglePositionDelete event of the FxServerClient.
        /// </summary>
        /// <param name="position">The deleted position.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void OnSinglePositionDelete(FxServerPosition position)
        {
            // Static and only writes a trace entry; no position list is changed.
            Log.Logger.Log(LogLevel.Trace, "Handling single position delete");
        }
        #endregion
    }
}
