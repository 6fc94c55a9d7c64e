// Stand-in for the dealing server's own state and replies (the other half of TradingServer.cs):
// accounts with passwords, one-time passwords and balances, contracts whose prices walk on a
// timer, working limit and stop orders that fill when the price crosses them, open positions,
// price alerts, news and announcements, deals, and the executed, cancelled and liquidation
// history. Every reply is built from that state and the request, with the key names and codes of
// the adapter (002) that the client reads them with.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using FxServerAdapter;
using FxServer.BaseFinance;
using G = zaldeMex.CustomIO;
using H = lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx;

namespace Stubs.TradingServer
{
    public partial class TradingServer
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        private const string HistoryTimeFormat = "dd-MMM-yyyy hh:mm:ss tt";

        private class Contract
        {
            public string Name;
            public int Digits;
            public double Bid, Ask, Spread;
        }

        private class Position
        {
            public string Ref, Contract;
            public bool Buy;
            public double Price, Amount;
            public DateTime Time;
        }

        private class Order
        {
            public string Ref, Contract, LiquidationMethod, LiquidationRef, Trailing, OcoRef;
            public bool Buy, Stop;
            public double Price, Amount;
            public int GoodTill;
            /// <summary>An entry order's take-profit and stop-loss, placed when it fills.</summary>
            public double OcoLimit, OcoStop;
            public int OcoLimitGoodTill, OcoStopGoodTill;
            public DateTime Time, DoneTime;
            public double DealPrice;
            public string DealRef;
        }

        /// <summary>A closed (part of a) position: the liquidation history.</summary>
        private class Closed
        {
            public string Ref, Contract;
            public bool Buy;
            public double OpenPrice, ClosePrice, Amount, Profit;
            public DateTime OpenTime, Time;
        }

        private class Alert
        {
            public string Id, Contract;
            public double Price;
            public int Type, GoodTill, Active;
            public DateTime LastAlerted, TimeInForce;
        }

        private class Account
        {
            public string Login, Password;
            /// <summary>The one-time password the next login must carry ("prefix-code").</summary>
            public string Otp;
            /// <summary>Logins are sent to the identity check until it has passed.</summary>
            public bool AwaitsIdentityCheck;
            public double Balance, Credit;
            public readonly Dictionary<string, Position> Positions = new Dictionary<string, Position>();
            public readonly Dictionary<string, Order> Orders = new Dictionary<string, Order>();
            public readonly List<Order> Executed = new List<Order>();
            public readonly List<Order> Cancelled = new List<Order>();
            public readonly List<Alert> Alerts = new List<Alert>();
            public readonly List<Closed> Liquidations = new List<Closed>();
            public readonly List<Deal> Deals = new List<Deal>();
            public readonly List<Withdrawal> Withdrawals = new List<Withdrawal>();
        }

        private readonly object sync = new object();
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        private readonly List<Contract> contracts = new List<Contract>();
        private readonly Random random = new Random();
        private readonly DateTime started = DateTime.Now;
        private int lastRef = 100000;

        /// <summary>The server's trade date, which heartbeats hand to the client: the local day,
        /// as its records are stamped with local time and the histories ask by trade date.</summary>
        public DateTime TradeDate
        {
            get { return DateTime.Today; }
        }

        private void InitState()
        {
            foreach (var login in settings.Accounts)
                accounts[login.Key] = new Account { Login = login.Key, Password = login.Value, Balance = settings.Balance, Credit = settings.CreditLimit, AwaitsIdentityCheck = settings.IdentityChecks.Contains(login.Key) };
            foreach (string spec in settings.Contracts)
            {
                string[] f = spec.Split(':');
                int digits = int.Parse(f[2]);
                double bid = double.Parse(f[1], CultureInfo.InvariantCulture);
                double spread = 10 * Math.Pow(10, -digits);
                contracts.Add(new Contract { Name = f[0], Digits = digits, Bid = bid, Ask = Math.Round(bid + spread, digits), Spread = spread });
            }
        }

        private string NextRef()
        {
            return (++lastRef).ToString();
        }

        private static string Get(FxResponse request, string key)
        {
            string value;
            return request.ContentPairs.TryGetValue(key, out value) ? value : string.Empty;
        }

        private static double Number(FxResponse request, string key)
        {
            double value;
            double.TryParse(Get(request, key), out value);
            return value;
        }

        private void Dispatch(Session session, FxResponse request)
        {
            int sc = request.ServiceCode, fc = request.FunctionCode;
            if (sc == IDDictionary.SERVER_LOGIN_SERVICE_TYPE && fc == IDDictionary.SERVER_LOGIN_LOGIN)
            {
                OnLogin(session, request);
                return;
            }
            if (session.Account == null)
                return;
            if (sc == IDDictionary.SERVER_LOGIN_SERVICE_TYPE && (fc == IDDictionary.SERVER_LOGIN_LOGOUT || fc == IDDictionary.SERVER_LOGIN_SESSIONTIMEOUT))
                session.Client.Close();
            else if (sc == IDDictionary.SERVER_DEAL_SERVICE_TYPE && fc == IDDictionary.SERVER_DEAL_REQUEST_DEAL)
                OnDeal(session.Account, request);
            else if (sc == IDDictionary.SERVER_DEAL_SERVICE_TYPE && fc == IDDictionary.SERVER_DEAL_REQUEST_MULTIPLE_LIQUIDATE)
                OnLiquidateAll(session.Account, request);
            else if (sc == IDDictionary.SERVER_ORDER_SERVICE_TYPE && fc == IDDictionary.SERVER_ORDER_REQUEST_ORDER)
                OnOrder(session.Account, request);
            else if (sc == mCrypto.Cryptography.Services.UserMgmt && fc == mCrypto.Cryptography.Functions.ChangePasswordRequest)
                OnChangePassword(session, request);
            else if (sc == IDDictionary.SERVER_IO_SERVICE_TYPE && fc == IDDictionary.SERVER_IO_REQUEST_EXECUTE_ORDER_HISTORY_18)
                OnExecutedHistory(session, request);
            else if (sc == IDDictionary.SERVER_IO_SERVICE_TYPE && fc == IDDictionary.SERVER_IO_REQUEST_CANCEL_ORDER_HISTORY_18)
                OnCancelledHistory(session, request);
            else if (sc == mCrypto.Cryptography.Services.Order && fc == mCrypto.Cryptography.Functions.GetLiquidationHistoryRequest)
                OnLiquidationHistory(session, request);
            else if (sc == IDDictionary.SERVER_IO_SERVICE_TYPE && fc == IDDictionary.SERVER_IO_REQUEST_UPDATE_PRICE_ALERT)
                OnPriceAlert(session.Account, request);
            else if (sc == IDDictionary.SERVER_IO_SERVICE_TYPE && fc == IDDictionary.SERVER_IO_REQUEST_BANK_INFORMATION)
                OnBankInformation(session);
            else if (sc == IDDictionary.SERVER_IO_SERVICE_TYPE && fc == IDDictionary.SERVER_IO_REQUEST_COMPANY_TERMS)
                OnCompanyTerms(session);
            else if (sc == IDDictionary.SERVER_IO_SERVICE_TYPE && fc == IDDictionary.SERVER_IO_REQUEST_DEPOSIT_WITHDRAWAL)
                OnDepositWithdrawal(session, request);
            else if (sc == IDDictionary.SERVER_IO_SERVICE_TYPE && fc == IDDictionary.SERVER_IO_REQUEST_WITHDRAWAL_LIST)
                OnWithdrawalHistory(session, request);
        }

        /// <summary>
        /// Checks the login and password. A refusal carries a message and code; an account waiting
        /// for its identity check is sent to it; an account with a phone also needs the one-time
        /// password it was last sent, else it is sent a new one (written to the outbox) and asked
        /// for it. An accepted login carries the account, group
        /// code, contract list, chartlink and web address, followed by the six pushes the client
        /// waits for: prices (then the lot settings), positions, account, working, executed and
        /// cancelled orders. News and announcements come last.
        /// </summary>
        private void OnLogin(Session session, FxResponse request)
        {
            Account account;
            lock (sync)
            {
                accounts.TryGetValue(Get(request, "myid"), out account);
                if (account != null && account.Password != Get(request, "password"))
                    account = null;
            }
            if (account == null)
            {
                Send(session, IDDictionary.TRADER_LOGIN_SERVICE_TYPE, IDDictionary.TRADER_REQUEST_LOGIN_RETURN, new Body
                {
                    { H.GHkRvHVHQ1(32958), "0" },
                    { H.GHkRvHVHQ1(52016), "Invalid login or password" },
                    { H.GHkRvHVHQ1(32990), "error.INVALID_USER_PASSWORD" },
                });
                return;
            }
            lock (sync)
            {
                if (account.AwaitsIdentityCheck)
                {
                    Send(session, IDDictionary.TRADER_LOGIN_SERVICE_TYPE, IDDictionary.TRADER_REQUEST_LOGIN_RETURN, new Body
                    {
                        { H.GHkRvHVHQ1(32958), "0" },
                        { H.GHkRvHVHQ1(32990), "LOGIN_STATUS_IDENTITY_CHECK" },
                    });
                    return;
                }
            }
            string phone;
            if (settings.OneTimePasswordPhones.TryGetValue(account.Login, out phone))
            {
                lock (sync)
                {
                    bool passed = account.Otp != null && Get(request, "otp") == account.Otp;
                    account.Otp = passed ? null : NextRef() + "-" + random.Next(1000000).ToString("D6");
                    if (!passed)
                    {
                        string[] otp = account.Otp.Split('-');
                        settings.Outbox.WriteLine("One-time password for {0} to {1}: {2} (prefix {3})", account.Login, phone, otp[1], otp[0]);
                        // The OTP status (not an error text) carries the prefix and where the code
                        // went; the code names the login step the client answers with its dialog.
                        Send(session, IDDictionary.TRADER_LOGIN_SERVICE_TYPE, IDDictionary.TRADER_REQUEST_LOGIN_RETURN, new Body
                        {
                            { H.GHkRvHVHQ1(32958), H.GHkRvHVHQ1(52028) },
                            { H.GHkRvHVHQ1(52038), 1 },
                            { H.GHkRvHVHQ1(52084), otp[0] },
                            { H.GHkRvHVHQ1(52114), phone },
                            { H.GHkRvHVHQ1(52130), 300 },
                            { H.GHkRvHVHQ1(32990), "LOGIN_STATUS_OTP" },
                        });
                        return;
                    }
                }
            }
            lock (sync)
            {
                Send(session, IDDictionary.TRADER_LOGIN_SERVICE_TYPE, IDDictionary.TRADER_REQUEST_LOGIN_RETURN, new Body
                {
                    { H.GHkRvHVHQ1(32958), H.GHkRvHVHQ1(38400) },
                    { H.GHkRvHVHQ1(25140), account.Login },
                    { H.GHkRvHVHQ1(25210), settings.GroupCode },
                    { H.GHkRvHVHQ1(38392), string.Join(H.GHkRvHVHQ1(26982), contracts.Select(c => c.Name)) },
                    { H.GHkRvHVHQ1(52204), settings.ChartLink },
                    { H.GHkRvHVHQ1(52180), WebAddress },
                    { H.GHkRvHVHQ1(52554), 1 },
                    { H.GHkRvHVHQ1(53082), settings.SessionTimeoutAlert },
                    { H.GHkRvHVHQ1(53172), settings.SessionTimeoutDisconnect },
                });
                Send(session, IDDictionary.TRADER_LIVE_PRICE_TYPE, IDDictionary.TRADER_UPDATE_LIVE_PRICE, PriceBody(true));
                Send(session, IDDictionary.TRADER_LIVE_PRICE_TYPE, IDDictionary.TRADER_UPDATE_PRICE_SPREAD, LotBody(account));
                Send(session, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_TRADES_OPEN_DEAL, PositionsBody(account, account.Positions.Values.ToList(), false));
                Send(session, IDDictionary.TRADER_ACCOUNT_INFO_TYPE, IDDictionary.TRADER_UPDATE_ACCOUNT_INFO, AccountBody(account));
                var orders = new Body { { stringResources.IdxOfAccounts, account.Orders.Count }, { stringResources.IdxOfApplicationRef, account.Login } };
                int i = 0;
                foreach (Order order in account.Orders.Values)
                    AddOrder(orders, ++i, account, order, false);
                Send(session, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_WORKING_ORDER_HISTORY, orders);
                Send(session, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_EXECUTE_ORDER_HISTORY, ExecutedBody(account, account.Executed));
                SendCancelled(session, account, account.Cancelled);
                var news = new Body { { "NewsRecord", settings.News.Count + settings.Announcements.Count } };
                for (int n = 1; n <= settings.News.Count + settings.Announcements.Count; n++)
                {
                    news.Add("news" + n + "newsid", n);
                    news.Add("news" + n + "messageEng", NewsText(n));
                    news.Add("news" + n + "newsShown", started.ToString(TimeFormat, CultureInfo.InvariantCulture));
                    news.Add("news" + n + "Action", 0);
                    // Announcements (type 1) are for the accounts of the group code.
                    if (n > settings.News.Count)
                    {
                        news.Add("news" + n + "Type", (int)ixroRo.NewsType.STARTUP);
                        news.Add("news" + n + "groupRule", settings.GroupCode);
                    }
                }
                Send(session, IDDictionary.TRADER_NEWS_LIST_TYPE, 1, news);
                var alerts = new Body { { "count", account.Alerts.Count } };
                for (int n = 0; n < account.Alerts.Count; n++)
                    AddAlert(alerts, n.ToString(), account.Alerts[n]);
                Send(session, IDDictionary.TRADER_PRICE_ALERT_TYPE, 1, alerts);
                session.ListensToPrices = Get(request, "enablePriceListen") != "N";
                session.Account = account;
            }
        }

        /// <summary>The text of a news item (ids 1..) or, after them, an announcement; null past both.</summary>
        private string NewsText(int id)
        {
            return id < 1 ? null : id <= settings.News.Count ? settings.News[id - 1] : id <= settings.News.Count + settings.Announcements.Count ? settings.Announcements[id - settings.News.Count - 1] : null;
        }

        /// <summary>
        /// Every contract's price with its quotation time as price tag; with settings, also its
        /// decimals, unit amount, base and counter currency (the halves of "BASE/COUNTER"),
        /// display name and largest lot (MaxAmount in lots).
        /// </summary>
        private Body PriceBody(bool withSettings)
        {
            var body = new Body { { StBookKeeper.PriceString, contracts.Count } };
            string tag = DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
            for (int i = 1; i <= contracts.Count; i++)
            {
                Contract c = contracts[i - 1];
                body.Add(string.Format(StBookKeeper.ORDER, i), c.Name);
                if (withSettings)
                {
                    body.Add(string.Format(StBookKeeper.DECIMALS, i), c.Digits);
                    body.Add(string.Format(StBookKeeper.UNITAMOUNT, i), settings.ContractSize);
                    body.Add(string.Format(StBookKeeper.CURR1, i), c.Name.Split('/')[0]);
                    body.Add(string.Format(StBookKeeper.CURR2, i), c.Name.Split('/')[1]);
                    body.Add(string.Format(StBookKeeper.DISPLAY, i), c.Name);
                    body.Add(string.Format(StBookKeeper.MAXLOTSIZE, i), settings.MaxAmount / settings.ContractSize);
                    // The user may view and trade every contract (the client's "true" text).
                    body.Add(string.Format(StBookKeeper.CANVIEW, i), ri.UserText27);
                    body.Add(string.Format(StBookKeeper.CANTRADE, i), ri.UserText27);
                }
                body.Add(string.Format(StBookKeeper.BID, i), c.Bid);
                body.Add(string.Format(StBookKeeper.ASK, i), c.Ask);
                body.Add(string.Format(StBookKeeper.QUOTATIONTIME, i), tag);
            }
            return body;
        }

        /// <summary>
        /// The account's lot settings of every contract: smallest lot and lot step, and the
        /// account's largest lot as -1, which leaves the contract's own largest lot in force.
        /// </summary>
        private Body LotBody(Account account)
        {
            var body = new Body { { G.GetString(41344), account.Login }, { "PCC", contracts.Count } };
            for (int i = 1; i <= contracts.Count; i++)
            {
                body.Add("Symbol" + i, contracts[i - 1].Name);
                body.Add("MinTradableLot" + i, settings.MinLot);
                body.Add("IncrementalTradableLot" + i, settings.LotStep);
                body.Add("CLSLot" + i, -1);
            }
            return body;
        }

        /// <summary>Open positions; a closed one is sent with the delete mark "D".</summary>
        private Body PositionsBody(Account account, List<Position> positions, bool deleted)
        {
            var body = new Body { { "TotalOpenPositions", positions.Count }, { "AccountNumber", account.Login } };
            for (int i = 1; i <= positions.Count; i++)
            {
                Position p = positions[i - 1];
                body.Add("LoginID" + i, account.Login);
                body.Add("PosNum" + i, p.Ref);
                body.Add("Login" + i, deleted ? "D" : account.Login);
                body.Add("AccountRef" + i, account.Login);
                body.Add("ContractName" + i, p.Contract);
                body.Add("BuySell" + i, p.Buy ? "B" : "S");
                body.Add("Date" + i, p.Time.ToString(TimeFormat, CultureInfo.InvariantCulture));
                body.Add("OpenPrice" + i, p.Price);
                body.Add("OpenLot" + i, p.Amount);
                body.Add("ContractRate" + i, settings.ContractSize);
                body.Add("Init_Margin_Ratio" + i, settings.MarginRatio * 100);
            }
            return body;
        }

        private Contract Find(string name)
        {
            return contracts.FirstOrDefault(c => c.Name == name);
        }

        private double Unrealized(Position p)
        {
            Contract c = Find(p.Contract);
            return ((p.Buy ? c.Bid : c.Ask) - p.Price) * p.Amount * (p.Buy ? 1 : -1);
        }

        private Body AccountBody(Account account)
        {
            double pl = account.Positions.Values.Sum(p => Unrealized(p));
            double margin = account.Positions.Values.Sum(p => p.Price * p.Amount * settings.MarginRatio);
            return new Body
            {
                { "TotalMarginLimitSetting", 1 },
                { "LoginID1", account.Login },
                { "MarginLimit1", account.Balance + account.Credit },
                { "DD0003[1](LoginAuthReply)", account.Login },
                { "DD0024[1](FXGroup)", settings.GroupCode },
                { "DD0011[1](Balance)", account.Balance },
                { "DD0012[1](CreditLimit)", account.Credit },
                { "DD0013[1](PartialEquity)", account.Balance + account.Credit },
                { "DD0014[1](MarginType)", MarginType.RatioNet },
                { "DD0016[1](MarginCurrency)", settings.Currency },
                { "DD0017[1](SettlementCurrency)", settings.Currency },
                { "DD0020[1](FixedSettlementExchangeRate)", 1 },
                { "DD0023[1](NewPositionMargin)", margin },
                { "DD0025[1](CurrentProfitAndLoss)", pl },
                { "DD0050[1](TradableMargin)", account.Balance + account.Credit + pl - margin },
                // The account may deposit and withdraw online.
                { "DD0056[1](EnableOnlineDeposit)", 1 },
                { "DD0057[1](EnableOnlineWithdrawal)", 1 },
            };
        }

        /// <summary>One working-order record; a removed order gets the deleted type.</summary>
        private void AddOrder(Body body, int i, Account account, Order o, bool deleted)
        {
            body.Add(string.Format(stringResources.IdxOfLogin, i), account.Login);
            body.Add(string.Format(stringResources.IdxOfServerOrderRef, i), o.Ref);
            if (deleted)
            {
                body.Add(string.Format(stringResources.IdxOfOrderType, i), stringResources.OrderType_Deleted);
                return;
            }
            body.Add(string.Format(stringResources.IdxOfContractName, i), o.Contract);
            body.Add(string.Format(stringResources.IdxOfBS, i), o.Buy ? stringResources.OrderType_Buy : stringResources.OrderType_Sell);
            body.Add(string.Format(stringResources.IdxOfodt, i), o.Time.ToString(TimeFormat, CultureInfo.InvariantCulture));
            body.Add(string.Format(stringResources.IdxOfRp, i), o.Price);
            body.Add(string.Format(stringResources.IdxOfRa, i), o.Amount);
            body.Add(string.Format(stringResources.IdxOfot, i), o.Stop ? stringResources.ot_Stop : stringResources.ot_Limit);
            body.Add(string.Format(stringResources.IdxOfgt, i), GoodTillText(o.GoodTill));
            body.Add(string.Format(stringResources.IdxOfContractSize, i), settings.ContractSize);
            body.Add(string.Format(stringResources.IdxOfTrailingStopPips, i), o.Trailing);
            body.Add(string.Format(stringResources.IdxOfLiquidationMethod, i), o.LiquidationMethod);
            body.Add(string.Format(stringResources.IdxOfLiquidationRef, i), o.LiquidationRef);
            body.Add(string.Format(stringResources.IdxOfOCORefs, i), o.OcoRef);
            if (o.OcoLimit > 0)
            {
                body.Add(string.Format(stringResources.IdxOfOcoLimitPrice, i), o.OcoLimit);
                body.Add(string.Format(stringResources.IdxOfOcoLimitGoodTill, i), GoodTillText(o.OcoLimitGoodTill));
            }
            if (o.OcoStop > 0)
            {
                body.Add(string.Format(stringResources.IdxOfOcoStopPrice, i), o.OcoStop);
                body.Add(string.Format(stringResources.IdxOfOcoStopGoodTill, i), GoodTillText(o.OcoStopGoodTill));
            }
        }

        private static string GoodTillText(int goodTill)
        {
            return goodTill == 1 ? stringResources.gt_GTC : goodTill == 2 ? stringResources.gt_TodayEndOfDay : stringResources.gt_Friday;
        }

        private Body ExecutedBody(Account account, List<Order> orders)
        {
            var body = new Body { { "messagecount", orders.Count }, { "accountref", account.Login } };
            for (int i = 1; i <= orders.Count; i++)
            {
                Order o = orders[i - 1];
                body.Add("accountref" + i, account.Login);
                body.Add("executiontime" + i, o.DoneTime.ToString(TimeFormat, CultureInfo.InvariantCulture));
                body.Add("time" + i, o.Time.ToString(TimeFormat, CultureInfo.InvariantCulture));
                body.Add("orderref" + i, o.Ref);
                body.Add("contractname" + i, o.Contract);
                body.Add("buysell" + i, o.Buy ? "1" : "2");
                body.Add("ordertype" + i, o.Stop ? "2" : "1");
                body.Add("requestedprice" + i, o.Price);
                body.Add("requestedamount" + i, o.Amount);
                body.Add("totaldealamount" + i, o.Amount);
                body.Add("dealprice" + i, o.DealPrice);
                body.Add("executionprice" + i, o.DealPrice);
                body.Add("dealref" + i, o.DealRef);
                body.Add("contractsize" + i, settings.ContractSize);
                body.Add("liquidationorderref" + i, o.LiquidationRef);
            }
            return body;
        }

        /// <summary>
        /// Cancelled orders go one per message: the record keys carry no index, so a batch could
        /// hold one order only. With none, the account alone tells the client its list is loaded.
        /// </summary>
        private void SendCancelled(Session session, Account account, List<Order> orders)
        {
            foreach (Order o in orders)
            {
                Send(session, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_CANCEL_ORDER_HISTORY, new Body
                {
                    { Crypto03.exec2(new byte[] { 0x86, 0x7b }), 1 },
                    { Crypto03.exec2(new byte[] { 0x30, 0x93, 0x54 }), account.Login },
                    { Crypto03.exec2(new byte[] { 0x91, 0xa9, 0x31 }), o.DoneTime.ToString(TimeFormat, CultureInfo.InvariantCulture) },
                    { Crypto03.exec2(new byte[] { 0xc7, 0xbb, 0x2 }), o.Ref },
                    { Crypto03.exec2(new byte[] { 0xb4, 0xb0, 0x4 }), o.Contract },
                    { Crypto03.exec2(new byte[] { 0xad, 0xb3, 0xfe }), Crypto03.exec2(o.Buy ? new byte[] { 0xde, 0x9b } : new byte[] { 0x72, 0xeb }) },
                    { Crypto03.exec2(new byte[] { 0xd3, 0xb2, 0x5f }), o.Time.ToString(TimeFormat, CultureInfo.InvariantCulture) },
                    { Crypto03.exec2(new byte[] { 0xb2, 0xaf, 0xe3 }), o.Price },
                    { Crypto03.exec2(new byte[] { 0x32, 0x93, 0xa1 }), o.Amount },
                    { Crypto03.exec2(new byte[] { 0x9, 0x84, 0xd0 }), Crypto03.exec2(o.Stop ? new byte[] { 0xc7, 0xb6 } : new byte[] { 0x38, 0xc2 }) },
                    { Crypto03.exec2(new byte[] { 0x41, 0x82, 0xf2 }), settings.ContractSize },
                });
            }
            if (orders.Count == 0)
                Send(session, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_CANCEL_ORDER_HISTORY, new Body { { Crypto03.exec2(new byte[] { 0x6b, 0x94, 0x69 }), account.Login } });
        }

        private void Reply(Account account, int serviceCode, FxResponse request, string orderRef, string rejectCode, string pid = null)
        {
            var body = new Body { { H.GHkRvHVHQ1(25140), account.Login }, { H.GHkRvHVHQ1(26732), pid ?? Get(request, "PID") } };
            if (rejectCode == null)
            {
                body.Add(H.GHkRvHVHQ1(38436), H.GHkRvHVHQ1(26036));
                body.Add(H.GHkRvHVHQ1(serviceCode == IDDictionary.TRADER_DEAL_SERVICE_TYPE ? 40014 : 38418), orderRef);
            }
            else
            {
                body.Add(H.GHkRvHVHQ1(38436), H.GHkRvHVHQ1(38606));
                body.Add(H.GHkRvHVHQ1(32184), rejectCode);
            }
            Push(account, serviceCode, serviceCode == IDDictionary.TRADER_DEAL_SERVICE_TYPE ? IDDictionary.TRADER_REQUEST_DEAL_RETURN : IDDictionary.TRADER_REQUEST_ORDER_RETURN, body);
        }

        /// <summary>
        /// A market deal: method 0 opens a position at the current price, with the take-profit and
        /// stop-loss the deal carries (Oco_Limit_Price, Oco_Stop_Price), method 2 closes the
        /// positions named in the liquidation reference ("ref-amount", several joined by commas).
        /// A deal for an unknown contract or over the largest amount is refused.
        /// </summary>
        private void OnDeal(Account account, FxResponse request)
        {
            lock (sync)
            {
                Contract c = Find(Get(request, "Contract_Name"));
                bool buy = Get(request, "BuySell") == FxServerOrder.BuySellType.B.ToString();
                double amount = Number(request, "Amount");
                if (Get(request, "Liquidation_Method") == "2")
                {
                    var refs = new List<string>();
                    foreach (string item in Get(request, "Liquidation_Ref").Split(','))
                    {
                        int dash = item.LastIndexOf('-');
                        string positionRef = dash > 0 ? item.Substring(0, dash) : item;
                        if (!account.Positions.ContainsKey(positionRef))
                        {
                            Reply(account, IDDictionary.TRADER_DEAL_SERVICE_TYPE, request, null, "order_not_found");
                            return;
                        }
                        refs.Add(positionRef);
                    }
                    Reply(account, IDDictionary.TRADER_DEAL_SERVICE_TYPE, request, string.Join(",", refs), null);
                    foreach (string item in Get(request, "Liquidation_Ref").Split(','))
                    {
                        int dash = item.LastIndexOf('-');
                        double part;
                        Close(account, dash > 0 ? item.Substring(0, dash) : item, dash > 0 && double.TryParse(item.Substring(dash + 1), out part) ? part : amount);
                    }
                }
                else if (c == null || amount <= 0 || amount > settings.MaxAmount)
                {
                    Reply(account, IDDictionary.TRADER_DEAL_SERVICE_TYPE, request, null, "0");
                    return;
                }
                else
                {
                    var position = Open(account, c, buy, amount, buy ? c.Ask : c.Bid);
                    Reply(account, IDDictionary.TRADER_DEAL_SERVICE_TYPE, request, position.Ref, null);
                    Push(account, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_TRADES_OPEN_DEAL, PositionsBody(account, new List<Position> { position }, false));
                    Protect(account, position, new Order { OcoLimit = Number(request, "Oco_Limit_Price"), OcoLimitGoodTill = (int)Number(request, "Oco_Limit_GoodTill"), OcoStop = Number(request, "Oco_Stop_Price"), OcoStopGoodTill = (int)Number(request, "Oco_Stop_GoodTill") });
                }
                Push(account, IDDictionary.TRADER_ACCOUNT_INFO_TYPE, IDDictionary.TRADER_UPDATE_ACCOUNT_INFO, AccountBody(account));
            }
        }

        /// <summary>
        /// Close all: each position the request lists (sPosnRef1.., amount rAmt1..) is closed and
        /// answered as a single close is, under its own id (sLiqRef1..). With a side (rBS 1 buys,
        /// 2 sells) a position of the other side is refused.
        /// </summary>
        private void OnLiquidateAll(Account account, FxResponse request)
        {
            lock (sync)
            {
                int count, side;
                int.TryParse(Get(request, "iORLst"), out count);
                int.TryParse(Get(request, "rBS"), out side);
                for (int i = 1; i <= count; i++)
                {
                    string positionRef = Get(request, "sPosnRef" + i);
                    Position position;
                    if (!account.Positions.TryGetValue(positionRef, out position) || (side == (int)FxServerOrder.BuySellType.B && !position.Buy) || (side == (int)FxServerOrder.BuySellType.S && position.Buy))
                    {
                        Reply(account, IDDictionary.TRADER_DEAL_SERVICE_TYPE, request, null, "order_not_found", Get(request, "sLiqRef" + i));
                        continue;
                    }
                    Reply(account, IDDictionary.TRADER_DEAL_SERVICE_TYPE, request, positionRef, null, Get(request, "sLiqRef" + i));
                    Close(account, positionRef, Number(request, "rAmt" + i));
                }
                Push(account, IDDictionary.TRADER_ACCOUNT_INFO_TYPE, IDDictionary.TRADER_UPDATE_ACCOUNT_INFO, AccountBody(account));
            }
        }

        private Position Open(Account account, Contract c, bool buy, double amount, double price)
        {
            var position = new Position { Ref = NextRef(), Contract = c.Name, Buy = buy, Amount = amount, Price = price, Time = DateTime.Now };
            account.Positions[position.Ref] = position;
            account.Deals.Add(new Deal { Ref = position.Ref, Contract = c.Name, Buy = buy, Amount = amount, Price = price, Time = position.Time });
            return position;
        }

        /// <summary>
        /// Closes an amount of a position at the current price and books its profit; a position
        /// closed in full takes its stop-loss and take-profit orders with it.
        /// </summary>
        private void Close(Account account, string positionRef, double amount)
        {
            Position p = account.Positions[positionRef];
            Contract c = Find(p.Contract);
            amount = Math.Min(amount, p.Amount);
            var closed = new Closed { Ref = NextRef(), Contract = p.Contract, Buy = p.Buy, OpenPrice = p.Price, ClosePrice = p.Buy ? c.Bid : c.Ask, Amount = amount, Profit = Math.Round(Unrealized(p) * amount / p.Amount, 2), OpenTime = p.Time, Time = DateTime.Now };
            account.Liquidations.Add(closed);
            account.Deals.Add(new Deal { Ref = closed.Ref, Contract = p.Contract, Buy = !p.Buy, Amount = amount, Price = closed.ClosePrice, Profit = closed.Profit, Time = closed.Time });
            account.Balance += closed.Profit;
            p.Amount -= amount;
            if (p.Amount <= 0)
            {
                account.Positions.Remove(positionRef);
                foreach (Order order in account.Orders.Values.Where(o => PositionRefOf(o) == positionRef).ToList())
                    Cancel(account, order);
            }
            Push(account, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_TRADES_OPEN_DEAL, PositionsBody(account, new List<Position> { p }, p.Amount <= 0));
            foreach (Session s in SessionsOf(account))
                SendLiquidations(s, account, new List<Closed> { closed }, false);
        }

        /// <summary>
        /// Closed positions go one per message, as the record keys carry no index; a full list
        /// clears the client's history with its first message.
        /// </summary>
        private void SendLiquidations(Session session, Account account, List<Closed> list, bool full)
        {
            for (int i = 0; i == 0 || i < list.Count; i++)
            {
                var body = new Body
                {
                    { G.GetString(29904), list.Count == 0 ? 0 : 1 },
                    { G.GetString(41456), full && i == 0 ? G.GetString(41490) : "0" },
                    { G.GetString(41344), account.Login },
                };
                if (list.Count > 0)
                {
                    Closed l = list[i];
                    body.Add(G.GetString(34638), account.Login);
                    body.Add(G.GetString(34354), "0");
                    body.Add(G.GetString(34338), l.Ref);
                    body.Add(G.GetString(34384), l.Contract);
                    body.Add(G.GetString(34414), l.Time.ToString(TimeFormat, CultureInfo.InvariantCulture));
                    body.Add(G.GetString(41496), (l.Buy ? l.OpenTime : l.Time).ToString(TimeFormat, CultureInfo.InvariantCulture));
                    body.Add(G.GetString(41528), (l.Buy ? l.Time : l.OpenTime).ToString(TimeFormat, CultureInfo.InvariantCulture));
                    body.Add(G.GetString(41624), l.Buy ? l.OpenPrice : l.ClosePrice);
                    body.Add(G.GetString(41560), l.Buy ? l.ClosePrice : l.OpenPrice);
                    body.Add(G.GetString(41688), G.GetString(l.Buy ? 34734 : 39216));
                    body.Add(G.GetString(34490), l.Amount);
                    body.Add(G.GetString(41748), l.Profit);
                    body.Add(G.GetString(41762), 1);
                    body.Add(G.GetString(34550), settings.ContractSize);
                }
                Send(session, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_TRADES_LIQUIDATION, body);
            }
        }

        /// <summary>A limit or stop order: "Add", "Edit" of an OrderRef, or "c" to cancel one.</summary>
        private void OnOrder(Account account, FxResponse request)
        {
            lock (sync)
            {
                string action = Get(request, mCrypto.Cryptography.Tags.OrderAction);
                if (action == "Add" && Get(request, "LiquidationMethod") == ((int)ixroRo.LiquidationMethod.CancelExistingOrderCreateNewOCOOrder).ToString())
                {
                    OnLiquidationOrders(account, request);
                    return;
                }
                Order order;
                if (action == "Add")
                {
                    Contract c = Find(Get(request, "ContractName"));
                    order = new Order
                    {
                        Ref = NextRef(),
                        Contract = Get(request, "ContractName"),
                        Buy = Get(request, "BuySell") == FxServerOrder.BuySellType.B.ToString(),
                        Stop = Get(request, "OrderType") == ((int)FxServerOrder.OrderType.Stop).ToString(),
                        Time = DateTime.Now,
                        LiquidationMethod = Get(request, "LiquidationMethod"),
                        LiquidationRef = Get(request, "LiquidationRef"),
                    };
                    if (c == null || !Set(order, request))
                    {
                        Reply(account, IDDictionary.TRADER_ORDER_SERVICE_TYPE, request, null, "0");
                        return;
                    }
                    account.Orders[order.Ref] = order;
                }
                else if (!account.Orders.TryGetValue(Get(request, mCrypto.Cryptography.Tags.OrderRef), out order))
                {
                    Reply(account, IDDictionary.TRADER_ORDER_SERVICE_TYPE, request, null, "order_not_found");
                    return;
                }
                else if (action == "c")
                {
                    Cancel(account, order);
                    return;
                }
                else if (!Set(order, request))
                {
                    Reply(account, IDDictionary.TRADER_ORDER_SERVICE_TYPE, request, null, "0");
                    return;
                }
                Reply(account, IDDictionary.TRADER_ORDER_SERVICE_TYPE, request, order.Ref, null);
                var record = new Body { { stringResources.IdxOfAccounts, 1 }, { stringResources.IdxOfApplicationRef, account.Login } };
                AddOrder(record, 1, account, order, false);
                Push(account, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_WORKING_ORDER_HISTORY, record);
            }
        }

        /// <summary>A working order leaves the list and joins the cancelled ones.</summary>
        private void Cancel(Account account, Order order)
        {
            account.Orders.Remove(order.Ref);
            order.DoneTime = DateTime.Now;
            account.Cancelled.Add(order);
            var deleted = new Body { { stringResources.IdxOfAccounts, 1 }, { stringResources.IdxOfApplicationRef, account.Login } };
            AddOrder(deleted, 1, account, order, true);
            Push(account, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_WORKING_ORDER_HISTORY, deleted);
            foreach (Session s in SessionsOf(account))
                SendCancelled(s, account, new List<Order> { order });
        }

        /// <summary>
        /// The liquidation orders of the position that LiquidationRef ("ref-amount") names, by
        /// "cancel existing order, create new OCO order": the limit and stop orders the request
        /// names are cancelled, then a limit at PriceLimit and a stop at PriceStop are placed where
        /// above 0, each for its own amount and good-till, OCO to each other. They name the
        /// position as "ref|TBD", the form the client splits the position ref from.
        /// </summary>
        private void OnLiquidationOrders(Account account, FxResponse request)
        {
            string liquidationRef = Get(request, "LiquidationRef");
            int dash = liquidationRef.LastIndexOf('-');
            Position position;
            if (!account.Positions.TryGetValue(dash > 0 ? liquidationRef.Substring(0, dash) : liquidationRef, out position))
            {
                Reply(account, IDDictionary.TRADER_ORDER_SERVICE_TYPE, request, null, "order_not_found");
                return;
            }
            List<Order> existing = new[] { Get(request, "OcoProfitOrderReference"), Get(request, "OcoStopOrderReference") }.Where(account.Orders.ContainsKey).Select(r => account.Orders[r]).ToList();
            var legs = new List<Order>();
            foreach (string leg in new[] { "Profit", "Stop" })
            {
                double price = Number(request, leg == "Stop" ? "PriceStop" : "PriceLimit");
                if (price <= 0)
                    continue;
                int goodTill;
                int.TryParse(Get(request, "Oco" + leg + "GoodTillType"), out goodTill);
                legs.Add(new Order
                {
                    Ref = NextRef(),
                    Contract = position.Contract,
                    Buy = Get(request, "BuySell") == FxServerOrder.BuySellType.B.ToString(),
                    Stop = leg == "Stop",
                    Price = price,
                    Amount = Number(request, "Oco" + leg + "OrderAmount"),
                    GoodTill = goodTill,
                    Time = DateTime.Now,
                    LiquidationMethod = Get(request, "LiquidationMethod"),
                    LiquidationRef = position.Ref + "|TBD",
                    Trailing = leg == "Stop" && Get(request, "TrailingStopSize") != string.Empty ? Get(request, "TrailingStopSize") : "-1",
                });
            }
            if (legs.Count + existing.Count == 0)
            {
                Reply(account, IDDictionary.TRADER_ORDER_SERVICE_TYPE, request, null, "order_not_found");
                return;
            }
            Reply(account, IDDictionary.TRADER_ORDER_SERVICE_TYPE, request, legs.Concat(existing).First().Ref, null);
            foreach (Order order in existing)
                Cancel(account, order);
            AddLegs(account, legs);
        }

        /// <summary>Places a position's limit and stop orders, OCO to each other when both.</summary>
        private void AddLegs(Account account, List<Order> legs)
        {
            var record = new Body { { stringResources.IdxOfAccounts, legs.Count }, { stringResources.IdxOfApplicationRef, account.Login } };
            for (int i = 0; i < legs.Count; i++)
            {
                legs[i].OcoRef = legs.Count == 2 ? legs[1 - i].Ref : null;
                account.Orders[legs[i].Ref] = legs[i];
                AddOrder(record, i + 1, account, legs[i], false);
            }
            if (legs.Count > 0)
                Push(account, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_WORKING_ORDER_HISTORY, record);
        }

        /// <summary>
        /// Takes price, amount, good-till and trailing stop of an add or edit, and an entry
        /// order's take-profit (OcoProfitRate) and stop-loss (OcoCutRate) with their good-tills.
        /// </summary>
        private static bool Set(Order order, FxResponse request)
        {
            double price = Number(request, "Price"), amount = Number(request, "Amount");
            if (price <= 0 || amount <= 0)
                return false;
            int goodTill;
            int.TryParse(Get(request, "GoodTillType"), out goodTill);
            order.Price = price;
            order.Amount = amount;
            order.GoodTill = goodTill;
            order.Trailing = Get(request, "TrailingStopSize") == string.Empty ? "-1" : Get(request, "TrailingStopSize");
            order.OcoLimit = Number(request, "OcoProfitRate");
            order.OcoStop = Number(request, "OcoCutRate");
            int.TryParse(Get(request, "OcoProfitGoodTillType"), out order.OcoLimitGoodTill);
            int.TryParse(Get(request, "OcoStopGoodTillType"), out order.OcoStopGoodTill);
            return true;
        }

        /// <summary>Moves every price a random step, sends the prices and fills crossed orders.</summary>
        private void Tick()
        {
            Body prices;
            List<byte[]> stream;
            lock (sync)
            {
                foreach (Contract c in contracts)
                {
                    double step = (random.Next(3) - 1) * Math.Pow(10, -c.Digits) * random.Next(1, 6);
                    c.Bid = Math.Round(c.Bid + step, c.Digits);
                    c.Ask = Math.Round(c.Bid + c.Spread, c.Digits);
                }
                prices = PriceBody(false);
                stream = contracts.Select(StreamFrame).ToList();
                foreach (Account account in accounts.Values)
                {
                    foreach (Alert alert in account.Alerts.Where(a => a.Active == 1 && a.Type != 2 && a.Type != 3))
                    {
                        Contract c = Find(alert.Contract);
                        double market = alert.Type >= 4 ? c.Ask : c.Bid;
                        if (alert.Type % 2 == 0 ? market >= alert.Price : market <= alert.Price)
                        {
                            alert.Active = 0;
                            alert.LastAlerted = DateTime.Now;
                            var body = new Body { { "lastAlerted", alert.LastAlerted.ToString(TimeFormat, CultureInfo.InvariantCulture) } };
                            AddAlert(body, string.Empty, alert);
                            Push(account, IDDictionary.TRADER_PRICE_ALERT_TYPE, 4, body);
                        }
                    }
                    foreach (Order order in account.Orders.Values.ToList())
                    {
                        Contract c = Find(order.Contract);
                        double market = order.Buy ? c.Ask : c.Bid;
                        bool crossed = order.Buy != order.Stop ? market <= order.Price : market >= order.Price;
                        if (crossed && account.Orders.ContainsKey(order.Ref))
                            Fill(account, order, market);
                    }
                }
            }
            foreach (Session s in SessionsOf(null).FindAll(s => s.ListensToPrices))
                Send(s, IDDictionary.TRADER_LIVE_PRICE_TYPE, IDDictionary.TRADER_UPDATE_LIVE_PRICE, prices);
            foreach (Session s in SessionsOf(null).FindAll(s => s.ListensToPrices))
                foreach (byte[] frame in stream)
                    SendFrame(s, frame);
        }

        /// <summary>
        /// The price stream of the new price-stream protocol that the client turns on: an
        /// unencrypted S7F6 frame "13 07 06 LenHi LenLo" whose body is the contract name, 0x11, the
        /// quotation time, 0x11, the level count (1), then the bid and the ask, each as a 4-byte
        /// big-endian price in units of the contract's last decimal and a 3-byte amount.
        /// </summary>
        private byte[] StreamFrame(Contract c)
        {
            var body = new List<byte>(Encoding.UTF8.GetBytes(c.Name + '\x11' + DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture) + '\x11')) { 1 };
            foreach (double price in new[] { c.Bid, c.Ask })
            {
                long units = (long)Math.Round(price * Math.Pow(10, c.Digits)), amount = (long)settings.ContractSize;
                body.AddRange(new[] { (byte)(units >> 24), (byte)(units >> 16), (byte)(units >> 8), (byte)units, (byte)(amount >> 16), (byte)(amount >> 8), (byte)amount });
            }
            body.InsertRange(0, new byte[] { 0x13, IDDictionary.TRADER_LIVE_PRICE_TYPE, IDDictionary.TRADER_UPDATE_STREAM_ORDERBOOK, (byte)(body.Count >> 8), (byte)body.Count });
            return body.ToArray();
        }

        private void SendFrame(Session session, byte[] frame)
        {
            try
            {
                lock (session.SendLock)
                    session.Stream.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                session.Client.Close();
            }
        }

        /// <summary>
        /// An order whose price was reached: it leaves the working orders, joins the executed
        /// ones, and opens a position (with the order's take-profit and stop-loss) or closes the
        /// one its liquidation reference names.
        /// </summary>
        private void Fill(Account account, Order order, double price)
        {
            account.Orders.Remove(order.Ref);
            order.DoneTime = DateTime.Now;
            order.DealPrice = price;
            order.DealRef = NextRef();
            account.Executed.Add(order);
            var deleted = new Body { { stringResources.IdxOfAccounts, 1 }, { stringResources.IdxOfApplicationRef, account.Login } };
            AddOrder(deleted, 1, account, order, true);
            Push(account, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_WORKING_ORDER_HISTORY, deleted);
            Push(account, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_EXECUTE_ORDER_HISTORY, ExecutedBody(account, new List<Order> { order }));
            Push(account, IDDictionary.TRADER_ORDER_SERVICE_TYPE, IDDictionary.TRADER_RECEIVE_END_ORDER, new Body
            {
                { "clientref", account.Login },
                { "orderserverref", order.Ref },
                { "dealserverref", order.DealRef },
            });
            string positionRef = PositionRefOf(order);
            Order partner;
            if (order.OcoRef != null && account.Orders.TryGetValue(order.OcoRef, out partner))
                Cancel(account, partner);
            if (!string.IsNullOrEmpty(positionRef) && account.Positions.ContainsKey(positionRef))
                Close(account, positionRef, order.Amount);
            else
            {
                Position opened = Open(account, Find(order.Contract), order.Buy, order.Amount, price);
                Push(account, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_TRADES_OPEN_DEAL, PositionsBody(account, new List<Position> { opened }, false));
                Protect(account, opened, order);
            }
            Push(account, IDDictionary.TRADER_ACCOUNT_INFO_TYPE, IDDictionary.TRADER_UPDATE_ACCOUNT_INFO, AccountBody(account));
        }

        /// <summary>
        /// Places the take-profit (OcoLimit) and stop-loss (OcoStop) that an entry order or a
        /// market deal carries on the position it opened, where above 0.
        /// </summary>
        private void Protect(Account account, Position opened, Order order)
        {
            var legs = new List<Order>();
            foreach (bool stop in new[] { false, true })
            {
                if ((stop ? order.OcoStop : order.OcoLimit) > 0)
                    legs.Add(new Order
                    {
                        Ref = NextRef(),
                        Contract = opened.Contract,
                        Buy = !opened.Buy,
                        Stop = stop,
                        Price = stop ? order.OcoStop : order.OcoLimit,
                        Amount = opened.Amount,
                        GoodTill = stop ? order.OcoStopGoodTill : order.OcoLimitGoodTill,
                        Time = DateTime.Now,
                        LiquidationMethod = ((int)ixroRo.LiquidationMethod.CancelExistingOrderCreateNewOCOOrder).ToString(),
                        LiquidationRef = opened.Ref + "|TBD",
                        Trailing = "-1",
                    });
            }
            AddLegs(account, legs);
        }

        /// <summary>The position an order's liquidation reference names ("ref-amount" or "ref|...").</summary>
        private static string PositionRefOf(Order order)
        {
            string liquidationRef = order.LiquidationRef == null ? null : order.LiquidationRef.Split('|')[0];
            int dash = liquidationRef == null ? -1 : liquidationRef.LastIndexOf('-');
            return dash > 0 ? liquidationRef.Substring(0, dash) : liquidationRef;
        }

        /// <summary>
        /// A right old password is replaced and answered "OK"; a wrong one is refused with the
        /// code the client hands to its password-change reply.
        /// </summary>
        private void OnChangePassword(Session session, FxResponse request)
        {
            bool ok;
            lock (sync)
            {
                ok = Get(request, mCrypto.Cryptography.Tags.OldPassword) == session.Account.Password && Get(request, mCrypto.Cryptography.Tags.NewPassword) != string.Empty;
                if (ok)
                    session.Account.Password = Get(request, mCrypto.Cryptography.Tags.NewPassword);
            }
            Send(session, IDDictionary.TRADER_SYSTEM_TYPE, IDDictionary.TRADER_SHOW_SYSTEM_MSG, new Body
            {
                { "CT", "PW" },
                { "AS", ok ? "OK" : "failed" },
                { "RS", ok ? "OK" : "E0022" },
            });
        }

        /// <summary>Whether the time lies between the request's dates, the last day included.</summary>
        private static bool InRange(FxResponse request, DateTime time, string fromKey = "From", string toKey = "To")
        {
            DateTime from, to;
            bool hasFrom = DateTime.TryParseExact(Get(request, fromKey), HistoryTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out from);
            bool hasTo = DateTime.TryParseExact(Get(request, toKey), HistoryTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out to);
            return (!hasFrom || time >= from) && (!hasTo || time < to.Date.AddDays(1));
        }

        private void OnExecutedHistory(Session session, FxResponse request)
        {
            lock (sync)
                Send(session, IDDictionary.TRADER_HISTORY_LIST_TYPE, IDDictionary.TRADER_EXECUTE_ORDER_HISTORY, ExecutedBody(session.Account, session.Account.Executed.FindAll(o => InRange(request, o.DoneTime))));
        }

        private void OnLiquidationHistory(Session session, FxResponse request)
        {
            lock (sync)
                SendLiquidations(session, session.Account, session.Account.Liquidations.FindAll(l => InRange(request, l.Time, mCrypto.Cryptography.Tags.FromDate, mCrypto.Cryptography.Tags.ToDate)), true);
        }

        private void OnCancelledHistory(Session session, FxResponse request)
        {
            lock (sync)
                SendCancelled(session, session.Account, session.Account.Cancelled.FindAll(o => InRange(request, o.DoneTime)));
        }
    
        private static void AddAlert(Body body, string i, Alert alert)
        {
            body.Add("id" + i, alert.Id);
            body.Add("ref" + i, alert.Contract);
            body.Add("type" + i, alert.Type);
            body.Add("gt" + i, alert.GoodTill);
            body.Add("status" + i, alert.Active);
            body.Add("alertPrice" + i, alert.Price);
            body.Add("timeInForce" + i, alert.TimeInForce.ToString(TimeFormat, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A price alert: mode 0 adds one, 1 changes the one with the id, 2 deletes it. Active
        /// price alerts (higher or lower than the bid, or with the "ask" types the ask) are
        /// triggered once on the price timer; the volatility types never are.
        /// </summary>
        private void OnPriceAlert(Account account, FxResponse request)
        {
            lock (sync)
            {
                int mode, type, goodTill, active;
                double price;
                int.TryParse(Get(request, "mode"), out mode);
                int.TryParse(Get(request, "type"), out type);
                int.TryParse(Get(request, "gt"), out goodTill);
                int.TryParse(Get(request, "active"), out active);
                Alert alert = mode == 0 ? new Alert { Id = NextRef() } : account.Alerts.FirstOrDefault(a => a.Id == Get(request, "id"));
                if (alert == null || !double.TryParse(Get(request, "price"), out price) || (mode != 2 && Find(Get(request, "contract")) == null))
                    return;
                alert.Contract = Get(request, "contract");
                alert.Type = type;
                alert.GoodTill = goodTill;
                // Good till the end of the day (0), week (1) or month (2) in which it is set.
                DateTime today = DateTime.Today;
                alert.TimeInForce = goodTill == 2 ? today.AddDays(1 - today.Day).AddMonths(1) : today.AddDays(goodTill == 1 ? 7 - (int)today.DayOfWeek : 1);
                alert.Active = active;
                alert.Price = price;
                var body = new Body();
                AddAlert(body, string.Empty, alert);
                if (mode == 0)
                {
                    account.Alerts.Add(alert);
                    body.Add("login", "add-success");
                }
                else if (mode == 2)
                {
                    account.Alerts.Remove(alert);
                }
                Push(account, IDDictionary.TRADER_PRICE_ALERT_TYPE, mode == 2 ? 3 : 2, body);
            }
        }
    }
}
