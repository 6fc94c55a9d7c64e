/*
 * Holds the live state of one trading account session and turns it into outgoing protocol
 * messages. Other code fills the public fields: credentials, settings, margin figures, and
 * concurrent dictionaries of positions and orders. The Construct methods read those fields, fill
 * ProtocolParameter objects or typed request classes, copy DoEncrypt, and call ConstructMessage
 * into a byte list that is cleared on failure; most of them then push the reason onto Errors, and
 * two throw instead. Most order and deal builders take or generate a PID, register the order in
 * PendingDealAndOrders under it before building, and pass the work to one of two private helpers.
 * The Add*Notify methods check an UpdateMessage out of a pool, stamp it with this account and
 * queue it on NotifyQueue, while eight reset events record which initial data has arrived.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.Text;
using NLog;
using FxServerCryptoCS;
using ixroRo;
using System.Runtime.CompilerServices;


namespace FxServerAdapter
{
	/// <summary>
	/// Binary serialization carries the plain fields but not those marked NonSerialized.
	/// Constructors do not run during deserialization, so on a deserialized instance the queues and
	/// reset events are null. They must be assigned before the notify methods, the builders that
	/// record errors, or Dispose are used.
	/// </summary>
	[Serializable]
	public class FxServerAccountInfo : IDisposable
	{
		/// <summary>
		/// Class logger, used for exceptions caught in the builders and for full-queue warnings in
		/// the notify methods.
		/// </summary>
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		private static readonly Logger seqLogger = LogManager.GetLogger("SeqLogger");
		public const String pTypedotNet = "d";
		public const String pTypedotAPI = "api";
		public const String AppIDGateway = "mfgateway";
		/// <summary>
		/// Set once in the constructor and passed unchanged to every message class built here; the
		/// two history builders also branch on it to pick a function code.
		/// </summary>
		MessageProtocolVersion messageProtocolVersion;
		/// <summary>
		/// Sent as account code, account ID and user ID in most requests, and used as the prefix of
		/// every generated PID.
		/// </summary>
		public String Login;
		/// <summary>
		/// Passed as it is to the service login, the OX login and the cancel request builders.
		/// </summary>
		public String Password;
		public String Role;
		public String LoginType;
		public String GroupCode;
		public bool FirstTimeLogin;
		/// <summary>
		/// Shared PID counter starting at 1. Builders call Interlocked.Increment before using it,
		/// so concurrent callers never receive the same number, and the first PID generated for
		/// login ABC is ABC2.
		/// </summary>
		public int OrderID_Ref;
		[NonSerialized]
		public BlockingCollection<UpdateMessage> NotifyQueue;
		public String web;
		public String aeweb;
		public String chartlink;
		public String displayCurrency;
		/// <summary>
		/// Starts at 1, so DisplayMultiplier is 1 until a rate is loaded.
		/// </summary>
		public decimal conversionRate;
		public ConversionOperator conversionOperator;
		public string passctrl_msg;
		public string passctrl_sblist;
		public int passwd_age;
		public int passwd_min_length;
		public int passwd_max_length;
		public int passwd_num_lower;
		public int passwd_num_upper;
		public int passwd_num_digit;
		public int passwd_num_symbol;
		public bool passwd_allow_reuse;
		public int passwd_max_age;
		public decimal leverage;
		public int twofa;
		public String prefix;
		public int expiry;
		public String mobile;
		public String email;
		public bool viewPriceDepth;
		/// <summary>
		/// Parameter names used by ConstructTradeRequest; because that method uses an empty suffix,
		/// each constant is sent exactly as written.
		/// </summary>
		public const string KEY_NO_ITEM = "noitem";
		public const string KEY_EXCHANGE_NAME = "exchgname";
		public const string KEY_PARTICIPANT_ID = "partid";
		public const string KEY_TRADER_ID = "traderid";
		public const string KEY_EXCHANGE_SYMBOL = "exchgsym";
		public const string KEY_BUY_SELL = "bs";
		public const string KEY_EXCHANGE_VOLUME = "exchgvol";
		public const string KEY_ACTOR = "actor";
		public const string KEY_TRADE_REF = "traderef";

		public String AppVer;
		public String PrivateKey;
		public String ReportGroup;
		//List of Error messages
		[NonSerialized]
		public BlockingCollection<String> Errors;
		public double Balance;
		public double CreditLimit;
		public double MarginLimit;
		public double PartialEquity;
		public String MarginCurrency;
		public String DealType;
		public String ApplicationType;
		public List<String> DisplayDealType;
		public List<String> DisplayApplicationType;
		public Double MaintenanceMarginLevel;
		public MarginType MarginType;
		public Double OpenPriceMargin;
		public Double CallMarginLevel;
		public Double AlertMarginLevel;
		public bool DoEncrypt;
		/// <summary>
		/// When this flag is set, both private order helpers switch their request to function code
		/// 11.
		/// </summary>
		public bool bConnectOXGateway;	//if this is true, use OX Gateway port, if it is false, use MiniForex port, FxServer port
		public bool bLoginSuccess;
		public string LoginFailedMsg;
		public string LoginFailedMsgCode;
		public Double MiniLotLimit;
		public Double MiniIncrementLotLimit;
		public object LoginLock;
		public Int32 sesstimeoutalert;
		public Int32 sesstimeoutdisconn;
		public double DepositMax;
		public double DepositMin;
		public double WithdrawMax;
		public double WithdrawMin;
		public double TradeableMargin;
		public double NonTradeableMargin;
		public double NonTradeableCredit;
		public double CallMargin;
		public Int32 TradingMethod; // 0-> Normal Mode 1-> Easy Mode
		public Int32 EnableOnlineDeposit;
		public Int32 EnableOnlineWithdrawal;
		public Int32 AdjustmentMode;
		public Int32 CreditType;//The broker will use this field to differentiate the trading mode (normal or non-credit)
		public double FreeLot;
		public double TradeLimit;

		/// <summary>
		/// Set by other code as each kind of initial data arrives; ResetAccountReady clears all
		/// eight, and the IsAccountInfoReady overloads wait on subsets of them.
		/// </summary>
		[NonSerialized]
		public ManualResetEventSlim OXGatewayLoginReplyEvent;
		[NonSerialized]
		public ManualResetEventSlim OXGatewayAccountUpdateEvent;
		[NonSerialized]
		public ManualResetEventSlim OXGatewayAccountSpreadUpdateEvent;
		[NonSerialized]
		public ManualResetEventSlim OXGatewayOpenPositionsUpdateEvent;
		[NonSerialized]
		public ManualResetEventSlim OXGatewayExistingOrdersUpdateEvent;
		[NonSerialized]
		public ManualResetEventSlim OXGatewayExecutedOrdersUpdateEvent;
		[NonSerialized]
		public ManualResetEventSlim OXGatewayCanceledOrdersUpdateEvent;
		[NonSerialized]
		public ManualResetEventSlim OXGatewayPriceUpdateUpdateEvent;
		/// <summary>
		/// AddNotify indexes this without a key check for single position updates and deletes.
		/// </summary>
		public ConcurrentDictionary<String, FxServerPosition> Positions;         //ConcurrentDictionary<OurRef,Position>
		/// <summary>
		/// Every order and deal builder except the hedge one inserts here under its PID before
		/// building, and the entry stays even if the message then fails to build; AddNotify looks
		/// up pending updates here by reference.
		/// </summary>
		public ConcurrentDictionary<String, FxServerOrder> PendingDealAndOrders;//ConcurrentDictionary<NmibRef,Order> from neutral system pointview
		/// <summary>
		/// Lookup source for cancel and edit requests; neither builds a message when the reference
		/// is missing here.
		/// </summary>
		public ConcurrentDictionary<String, FxServerOrder> AcceptedOrders;     //ConcurrentDictionary<OurRef,Order>
		public ConcurrentDictionary<String, Contract> TradableContracts;   //ConcurrentDictionary<Contract Name,Contract>
		public ConcurrentDictionary<String, FxServerOrder> ExecutedOrders;  //ConcurrentDictionary<OurRef,Order>
		public ConcurrentDictionary<String, FxServerOrder> CancelledOrders; //ConcurrentDictionary<OurRef,Order>
		public ConcurrentDictionary<String, FxServerOrder> PendingCancelledRequests; //ConcurrentDictionary<OurRef,Order>
		/// <summary>
		/// AddNotify indexes this without a key check for single liquidation history updates.
		/// </summary>
		public ConcurrentDictionary<String, FxServerPosition> ClosedPositions;	//ConcurrentDictionary<Clientref or OurRef,Position>
		public ConcurrentDictionary<string, string> PendingCancelOrders; //ConcurrentDictionary<NpID,ordref> for update processorder function check
		/// <summary>
		/// Maps each per-position order ID from ConstructAllPositionsLiquidation (the PID, a dash,
		/// then the liquidation ref) back to the PID of the whole request.
		/// </summary>
		public ConcurrentDictionary<string, string> PendingAllLiquidationRequest;
		/// <summary>
		/// Keyed by the PID of an all-positions liquidation request; an empty reply list is added
		/// only after that request builds successfully.
		/// </summary>
		public ConcurrentDictionary<string, List<ServerReplyMessage>> PendingAllLiquidationReply;
		/// <summary>
		/// Keyed by the hedge PID; holds a deep copy made by serialization, so later changes to the
		/// caller's order object do not reach the stored one.
		/// </summary>
		internal ConcurrentDictionary<String, HedgeOrder> PendingNewHedgeOrders;

		// Account fields
		public double NewPositionMargin;
		public double HedgePositionMargin;
		public double CurrentProfitAndLoss;
		public String SettlementCurrency;
		public double FixedSettlementExchangeRate;
		/// <summary>
		/// The constructor does not set this, so it stays null until other code assigns it.
		/// </summary>
		public CultureInfo AccLocale;
		// traderMode flags
		public bool bIsTraderMode;

		/// <summary>
		/// Returns Login; there is no separate field behind it.
		/// </summary>
		public string LoginID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Login;
			}
		}

		/// <summary>
		/// DealerRole, ClientLoginType and the constant pTypedotNet all hold the same one-letter
		/// string; ConstructLiquidationRequest compares its role argument with ClientLoginType.
		/// </summary>
		public static String DealerRole
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "d";
			}
		}
		/// <summary>
		/// Sent as the user type of liquidation history requests.
		/// </summary>
		public static String TraderRole
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "t";
			}
		}
		public static String ClientLoginType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "d";
			}
		}
		public static String atTradeStation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "n";
			}
		}
		public static String dtAglorithm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "1";
			}
		}

		/// <summary>
		/// Falls back to SettlementCurrency when displayCurrency is null or empty. The constructor
		/// sets both to empty strings, so the result is empty until one of them is filled.
		/// </summary>
		public String DisplayCurrency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (!String.IsNullOrEmpty(displayCurrency))
				{
					return displayCurrency;
				}
				return SettlementCurrency;
			}
		}

		/// <summary>
		/// With operator D the reciprocal of the rate is returned, so a rate of 4 gives 0.25; any
		/// other operator returns the rate itself, so 4 gives 4. A rate of zero with D throws
		/// DivideByZeroException, as decimal division does.
		/// </summary>
		public decimal DisplayMultiplier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (conversionOperator == ConversionOperator.D)
					return 1 / conversionRate;
				else
					return conversionRate;
			}
		}

		/// <summary>
		/// Nothing in this class clears the flag again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnableTraderMode()
		{
			bIsTraderMode = true;
		}

		/// <summary>
		/// Unsignals every readiness event, so later IsAccountInfoReady calls block until other
		/// code sets the events again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetAccountReady()
		{
			OXGatewayLoginReplyEvent.Reset();
			OXGatewayAccountUpdateEvent.Reset();
			OXGatewayAccountSpreadUpdateEvent.Reset();
			OXGatewayOpenPositionsUpdateEvent.Reset();
			OXGatewayExistingOrdersUpdateEvent.Reset();
			OXGatewayExecutedOrdersUpdateEvent.Reset();
			OXGatewayCanceledOrdersUpdateEvent.Reset();
			OXGatewayPriceUpdateUpdateEvent.Reset();
		}

		/// <summary>
		/// Shares one time budget between two waits made one after the other, spread first and
		/// price second.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsAccountInfoReady(CancellationToken cancellationToken, int WaitingTime = Timeout.Infinite)
		{
			// Waits only for spread and price data and not the login reply; the cancellation token
			// is passed to the wait. Returns false if WaitingTime elapses or the token is cancelled first.
			var sw = System.Diagnostics.Stopwatch.StartNew();
			// Cancelling the token makes Wait throw OperationCanceledException, which the catch
			// below turns into false.
			try
			{
				if (!OXGatewayAccountSpreadUpdateEvent.Wait(WaitingTime, cancellationToken))
					return false;
				// Subtracts the time already spent on the first wait. With WaitingTime 5000 and
				// 3200 ms used, the price wait gets 1800 ms; an overrun clamps to 0, which makes
				// Wait only test the current state. Infinite stays infinite.
				int remaining = WaitingTime == Timeout.Infinite ? Timeout.Infinite : Math.Max(0, WaitingTime - (int)sw.ElapsedMilliseconds);
				return OXGatewayPriceUpdateUpdateEvent.Wait(remaining, cancellationToken);
			}
			catch (OperationCanceledException)
			{
				return false;
			}
		}

		/// <summary>
		/// Waits on all three underlying handles, including the login reply, with one timeout and
		/// no cancellation; reading WaitHandle on a ManualResetEventSlim creates its kernel event
		/// if it does not exist yet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsAccountInfoReady(int WaitingTime = Timeout.Infinite)
		{
			return WaitHandle.WaitAll(
			new WaitHandle[] { OXGatewayLoginReplyEvent.WaitHandle, OXGatewayAccountSpreadUpdateEvent.WaitHandle, OXGatewayPriceUpdateUpdateEvent.WaitHandle }, WaitingTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FxServerAccountInfo(BlockingCollection<UpdateMessage> notifyqueue, String login, String password, String role, String logintype, String appver,
				String privatekey, String reportGroup, String dealtype, String applicationtype,
				List<String> displaydealtype, List<String> displayapplicationtype, MessageProtocolVersion messageProtocolVersion)
		{
			// Every string field starts as an empty string, so fields the arguments do not cover
			// never start as null.
			Login = string.Empty;
			Password = string.Empty;
			Role = string.Empty;
			LoginType = string.Empty;
			GroupCode = string.Empty;
			OrderID_Ref = 1;
			web = string.Empty;
			aeweb = string.Empty;
			chartlink = string.Empty;
			displayCurrency = string.Empty;
			conversionRate = 1.0M;
			passctrl_msg = string.Empty;
			passctrl_sblist = string.Empty;
			// The maximum password age starts at Int32.MaxValue.
			passwd_max_age = Int32.MaxValue;
			leverage = 1.0M;
			prefix = string.Empty;
			mobile = string.Empty;
			email = string.Empty;
			AppVer = string.Empty;
			PrivateKey = string.Empty;
			ReportGroup = string.Empty;
			Errors = new BlockingCollection<String>();
			MarginCurrency = string.Empty;
			DealType = string.Empty;
			ApplicationType = string.Empty;
			DisplayDealType = new List<String>();
			DisplayApplicationType = new List<String>();
			// Starting margin levels and margin type, kept until the account data replaces them.
			MaintenanceMarginLevel = 0.01;
			MarginType = MarginType.FixedNet;
			CallMarginLevel = 0.02;
			AlertMarginLevel = 0.03;
			// Outgoing messages are encrypted by default; each builder copies this flag into its
			// message object.
			DoEncrypt = true;
			LoginFailedMsg = string.Empty;
			LoginFailedMsgCode = string.Empty;
			LoginLock = new object();
			// The events are created unsignalled, so IsAccountInfoReady blocks until other code
			// sets them.
			OXGatewayLoginReplyEvent = new ManualResetEventSlim();
			OXGatewayAccountUpdateEvent = new ManualResetEventSlim();
			OXGatewayAccountSpreadUpdateEvent = new ManualResetEventSlim();
			OXGatewayOpenPositionsUpdateEvent = new ManualResetEventSlim();
			OXGatewayExistingOrdersUpdateEvent = new ManualResetEventSlim();
			OXGatewayExecutedOrdersUpdateEvent = new ManualResetEventSlim();
			OXGatewayCanceledOrdersUpdateEvent = new ManualResetEventSlim();
			OXGatewayPriceUpdateUpdateEvent = new ManualResetEventSlim();
			Positions = new ConcurrentDictionary<String, FxServerPosition>();
			PendingDealAndOrders = new ConcurrentDictionary<String, FxServerOrder>();
			AcceptedOrders = new ConcurrentDictionary<String, FxServerOrder>();
			TradableContracts = new ConcurrentDictionary<String, Contract>();
			ExecutedOrders = new ConcurrentDictionary<String, FxServerOrder>();
			CancelledOrders = new ConcurrentDictionary<String, FxServerOrder>();
			PendingCancelledRequests = new ConcurrentDictionary<String, FxServerOrder>();
			ClosedPositions = new ConcurrentDictionary<String, FxServerPosition>();
			PendingCancelOrders = new ConcurrentDictionary<string, string>();
			PendingAllLiquidationRequest = new ConcurrentDictionary<string, string>();
			PendingAllLiquidationReply = new ConcurrentDictionary<string, List<ServerReplyMessage>>();
			PendingNewHedgeOrders = new ConcurrentDictionary<String, HedgeOrder>();
			// Account fields
			SettlementCurrency = string.Empty;
			NotifyQueue = notifyqueue;
			this.messageProtocolVersion = messageProtocolVersion;

			// A null queue is accepted and only logged; the notify methods then drop their
			// messages.
			if (notifyqueue == null)
			{
				logger.Log(LogLevel.Info, login + ": AccountInfo constructed without NotifyQueue!!! This is called by gateway checking connection");
			}
			// The arguments overwrite the empty defaults set above, so a null argument leaves its
			// field null.
			Login = login;
			Password = password;
			Role = role;
			LoginType = logintype;
			AppVer = appver;
			PrivateKey = privatekey;
			ReportGroup = reportGroup;
			DealType = dealtype;
			ApplicationType = applicationtype;
			// List.AddRange throws ArgumentNullException when either display list argument is
			// null, so both lists must be supplied, even if empty.
			DisplayDealType.AddRange(displaydealtype);
			DisplayApplicationType.AddRange(displayapplicationtype);
		}

		//Construct Money History Request string
		[MethodImpl(MethodImplOptions.NoInlining)]
		public String ConstructStatementQueryString(DateTime startDate, DateTime endDate, DateTime serverTime, string lang, string httpKey)
		{
			// Builds a plain query of key=value pairs joined by ampersands. serverTime is
			// formatted by its own ToString with the current culture, while the two range dates go
			// through mfUtility.DateToString.
			string query = string.Format("func=48&me={0}&r=2&html=Y&fdate={1}&tdate={2}&lang={3}&stime={4}",
																		Login,
																											mfUtility.DateToString(startDate, mfUtility.DateFormat_DateTime_0),
																														mfUtility.DateToString(endDate, mfUtility.DateFormat_DateTime_0),
																																	lang,
																																			serverTime);
			// Encrypts the query's UTF-8 bytes with httpKey and decodes the result back as UTF-8
			// to return a string.
			List<Byte> tmp = new List<byte>();
			tmp.AddRange(System.Text.Encoding.UTF8.GetBytes(query));
			return System.Text.Encoding.UTF8.GetString(FxServerCrypto.Encrypt(tmp, httpKey, false).ToArray());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public String ConstructNewsQueryString(int newsId, string lang, string httpKey)
		{
			// Same scheme as the statement query: a plain query string encrypted with httpKey and
			// returned as UTF-8 text.
			string query = string.Format("func=81&newsId={0}&lang={1}", newsId, lang);

			List<Byte> tmp = new List<byte>();
			tmp.AddRange(System.Text.Encoding.UTF8.GetBytes(query));
			return System.Text.Encoding.UTF8.GetString(FxServerCrypto.Encrypt(tmp, httpKey, false).ToArray());
		}

		//Construct Cancelled Order History Request
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructCancelledOrderHistoryRequest(String ContractName, DateTime From, String GetAll, DateTime To, String role = "2")
		{
			List<Byte> message = new List<Byte>();

			FxServerCustomMsg formRequest = null;
			// Only VERSION_76 and VERSION_18 create the message object; the code relies on one of
			// these being set, since formRequest is used below without a null check.
			if (messageProtocolVersion == MessageProtocolVersion.VERSION_76)
			{
				formRequest = new FxServerCustomMsg(PrivateKey, 2, (int)FxServerMessage.NormalFunctionCodes.CancelledOrderHistoryRequest, messageProtocolVersion);
			}
			else if (messageProtocolVersion == MessageProtocolVersion.VERSION_18)
			{
				formRequest = new FxServerCustomMsg(PrivateKey, 2, 11, messageProtocolVersion);
			}
			// This local named Role hides the Role field inside this method, so the role argument,
			// not the account role, is sent under both role and ROLE.
			ProtocolParameter Role = new ProtocolParameter("role", "role", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter getAll = new ProtocolParameter("getall", "getall", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter from = new ProtocolParameter("From", "From", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter to = new ProtocolParameter("To", "To", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter contractName = new ProtocolParameter("contractname", "contractname", false, true, ProtocolParameter.DataType.String);
			ProtocolParameter accountID = new ProtocolParameter("accountid", "", false, true, ProtocolParameter.DataType.String);
			ProtocolParameter role_ = new ProtocolParameter("ROLE", "ROLE", false, false, ProtocolParameter.DataType.Int);
			ProtocolParameter groupCode = new ProtocolParameter("groupcode", "groupcode", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter orderreference = new ProtocolParameter("orderreference", "orderreference", false, true, ProtocolParameter.DataType.String);
			ProtocolParameter dealType = new ProtocolParameter("dealtype", "dealtype", true, false, ProtocolParameter.DataType.String);
			ProtocolParameter applicationType = new ProtocolParameter("applicationtype", "applicationtype", true, false, ProtocolParameter.DataType.String);
			ProtocolParameter userID = new ProtocolParameter("userID", "userID", false, false, ProtocolParameter.DataType.String);

			Role.SetValue(role);
			getAll.SetValue(GetAll);
			// hh with tt gives a 12-hour clock with an AM or PM suffix, and the invariant culture
			// fixes English month abbreviations, so 14:07:09 is written as 02:07:09 PM.
			from.SetValue(From.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture.DateTimeFormat));
			to.SetValue(To.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture.DateTimeFormat));
			contractName.SetValue(ContractName);
			accountID.SetValue(Login);
			role_.SetValue(role);
			groupCode.SetValue(GroupCode);
			// No order reference filter is applied; an empty value is sent.
			orderreference.SetValue("");
			dealType.SetValue(DealType);
			applicationType.SetValue(ApplicationType);
			userID.SetValue(Login);

			formRequest.Parameters.Add(Role);
			formRequest.Parameters.Add(getAll);
			formRequest.Parameters.Add(from);
			formRequest.Parameters.Add(to);
			formRequest.Parameters.Add(contractName);
			formRequest.Parameters.Add(accountID);
			formRequest.Parameters.Add(role_);
			formRequest.Parameters.Add(groupCode);
			formRequest.Parameters.Add(orderreference);
			formRequest.Parameters.Add(dealType);
			formRequest.Parameters.Add(applicationType);
			formRequest.Parameters.Add(userID);

			// On failure the partly written bytes are dropped, so callers see an empty list, and
			// the reason goes to Errors.
			formRequest.DoEncrypt = DoEncrypt;
			bool result = formRequest.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Cancelled Order History Request Error]{0}", formRequest.Error));
			}
			return message;
		}

		//Construct Executed Order History Request
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructExecutedOrderHistoryRequest(String ContractName, DateTime From, String GetAll, DateTime To, String role = "2")
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg formRequest = null;
			if (messageProtocolVersion == MessageProtocolVersion.VERSION_76)
			{
				formRequest = new FxServerCustomMsg(PrivateKey, 2, (int)FxServerMessage.NormalFunctionCodes.ExecutedOrderHistoryRequest, messageProtocolVersion);
			}
			else if (messageProtocolVersion == MessageProtocolVersion.VERSION_18)
			{
				formRequest = new FxServerCustomMsg(PrivateKey, 2, 10, messageProtocolVersion);
			}
			ProtocolParameter Role = new ProtocolParameter("role", "role", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter getAll = new ProtocolParameter("getall", "getall", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter from = new ProtocolParameter("From", "From", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter to = new ProtocolParameter("To", "To", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter contractName = new ProtocolParameter("contractname", "contractname", false, true, ProtocolParameter.DataType.String);
			ProtocolParameter accountID = new ProtocolParameter("accountid", "", false, true, ProtocolParameter.DataType.String);
			ProtocolParameter role_ = new ProtocolParameter("ROLE", "ROLE", false, false, ProtocolParameter.DataType.Int);
			ProtocolParameter groupCode = new ProtocolParameter("groupcode", "groupcode", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter orderreference = new ProtocolParameter("orderreference", "orderreference", false, true, ProtocolParameter.DataType.String);
			ProtocolParameter dealType = new ProtocolParameter("dealtype", "dealtype", true, false, ProtocolParameter.DataType.String);
			ProtocolParameter applicationType = new ProtocolParameter("applicationtype", "applicationtype", true, false, ProtocolParameter.DataType.String);
			ProtocolParameter userID = new ProtocolParameter("userID", "userID", false, false, ProtocolParameter.DataType.String);

			Role.SetValue(role);
			getAll.SetValue(GetAll);
			from.SetValue(From.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture.DateTimeFormat));
			to.SetValue(To.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture.DateTimeFormat));
			contractName.SetValue(ContractName);
			accountID.SetValue(Login);
			role_.SetValue(role);
			groupCode.SetValue(GroupCode);
			orderreference.SetValue("");
			dealType.SetValue(DealType);
			applicationType.SetValue(ApplicationType);
			userID.SetValue(Login);

			formRequest.Parameters.Add(Role);
			formRequest.Parameters.Add(getAll);
			formRequest.Parameters.Add(from);
			formRequest.Parameters.Add(to);
			formRequest.Parameters.Add(contractName);
			formRequest.Parameters.Add(accountID);
			formRequest.Parameters.Add(role_);
			formRequest.Parameters.Add(groupCode);
			formRequest.Parameters.Add(orderreference);
			formRequest.Parameters.Add(dealType);
			formRequest.Parameters.Add(applicationType);
			formRequest.Parameters.Add(userID);

			formRequest.DoEncrypt = DoEncrypt;
			bool result = formRequest.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Executed Order History Request Error]{0}", formRequest.Error));
			}
			return message;
		}

		//Construct Liquidation History Request
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructLiquidationRequest(String ContractName, DateTime From, String GetAll, DateTime To, String role = "2")
		{
			List<Byte> message = new List<Byte>();

			// A typed request class supplies the fields, so no parameter list is built by hand
			// here.
			LiquidationHistoryRequest formRequest = new LiquidationHistoryRequest(PrivateKey, messageProtocolVersion);
			String accountCode;

			// The account code is all when the role equals ClientLoginType. With the default role
			// of 2 the comparison fails, and the login is used instead.
			if (ClientLoginType.Equals(role))
			{
				accountCode = "all";
			}
			else
			{
				accountCode = Login;
			}

			// The account ID is always the login, while the account code may be all.
			formRequest.AccountCode.SetValue(accountCode);
			formRequest.AccountID.SetValue(Login);
			formRequest.ApplicationType.SetValue(ApplicationType);
			formRequest.ContractName.SetValue(ContractName);
			formRequest.DealType.SetValue(DealType);
			formRequest.FromDate.SetValue(From.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture.DateTimeFormat));
			formRequest.GetAll.SetValue(GetAll);
			formRequest.GroupCode.SetValue(GroupCode);
			formRequest.ToDate.SetValue(To.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture.DateTimeFormat));
			// The role argument goes to UserRole, while UserType is always TraderRole.
			formRequest.UserRole.SetValue(role);
			formRequest.UserType.SetValue(TraderRole);
			formRequest.DoEncrypt = DoEncrypt;
			if (!formRequest.ConstructMessage(ref message))
			{
				message.Clear();
				Errors.Add(string.Format("[Liquidation Order History Request Error]{0}", formRequest.Error));
			}
			return message;
		}

		//Construct Cancel Order Request
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructCancelOrder(String OrderRef, String PID = "")
		{
			List<Byte> message = new List<Byte>();

			if (AcceptedOrders.ContainsKey(OrderRef))
			{
				// A PID is generated from the login and the shared counter only when the caller
				// gives none.
				if (String.IsNullOrEmpty(PID))
					PID = Login + Interlocked.Increment(ref OrderID_Ref);

				FxServerOrder order = AcceptedOrders[OrderRef];
				FxServerOrder cOrder = new FxServerOrder();
				cOrder.OrderID = PID;
				cOrder.ServerOrderRef = OrderRef;
				cOrder.LiquidationRef = OrderRef;
				cOrder.Order_Type = FxServerOrder.OrderType.Cancel;

				// TryAdd returns false when the PID is already pending; the error is recorded, but
				// the cancel message is still built.
				if (!PendingDealAndOrders.TryAdd(PID, cOrder) == true)
				{
					Errors.Add(string.Format("Cant add order pending cancel request to collection!!!{0}", PID, OrderRef));
				}

				// The typed cancel request is filled field by field; action c, reply 1, type 0,
				// override 0, direct y and autodeal 0 are fixed values.
				CancelOrderRequest cancelOrderRequest = new CancelOrderRequest(PrivateKey, messageProtocolVersion);
				cancelOrderRequest.GroupCode.SetValue(GroupCode);
				cancelOrderRequest.AccountCode.SetValue(Login);
				cancelOrderRequest.AccountID.SetValue(Login);
				cancelOrderRequest.OrderAction.SetValue("c");
				// Fields are copied from the accepted order, not from the placeholder, so the
				// order type sent is the original order's type.
				cancelOrderRequest.OrderRef.SetValue(order.ServerOrderRef);
				cancelOrderRequest.BuySell.SetValue(order.BuySell.ToString());
				cancelOrderRequest.Price.SetValue(order.request.RequestedPrice.ToString(CultureInfo.InvariantCulture));
				cancelOrderRequest.ContractName.SetValue(order.ContractName);
				cancelOrderRequest.Amount.SetValue(order.request.RequestedAmount.ToString(CultureInfo.InvariantCulture));
				cancelOrderRequest.ContractSize.SetValue(order.ContractSize.ToString(CultureInfo.InvariantCulture));
				cancelOrderRequest.PriceLimit.SetValue(order.OcoLimitPrice.ToString(CultureInfo.InvariantCulture));
				cancelOrderRequest.PriceStop.SetValue(order.OcoStopPrice.ToString(CultureInfo.InvariantCulture));
				cancelOrderRequest.Reply.SetValue("1");
				cancelOrderRequest._Type.SetValue("0");
				cancelOrderRequest.OrderType.SetValue(((int)order.Order_Type).ToString());
				cancelOrderRequest.Override.SetValue("0");
				cancelOrderRequest.UserID.SetValue(Login);
				cancelOrderRequest.UserPW.SetValue(Password);
				cancelOrderRequest.Direct.SetValue("y");
				cancelOrderRequest.AutoDeal.SetValue("0");
				cancelOrderRequest.UserRole.SetValue(Role);
				cancelOrderRequest.LiquidationMethod.SetValue(order.LiquidationMethod);//For Liquidation Method 2-Partial Close , Volume need to get from LiquidationRef where LiquidationRef= NItradeID-Volume
				// Joins the server reference and the requested amount with a dash. string.Format
				// uses the current culture for the amount, so reference R7 with amount 1000
				// becomes R7-1000.
				String liquidationRef = string.Format("{0}-{1}", order.ServerOrderRef, order.request.RequestedAmount);
				cancelOrderRequest.LiquidationRef.SetValue(liquidationRef);
				cancelOrderRequest.Comment.SetValue("");
				// Only the first OCO reference is carried; an order without one sends an empty
				// value.
				if (order.OCORefs.Count > 0)
				{
					cancelOrderRequest.OCORef.SetValue(order.OCORefs[0]);
				}
				else
				{
					cancelOrderRequest.OCORef.SetValue("");
				}
				cancelOrderRequest.LiquidationRate.SetValue("");
				cancelOrderRequest.PID.SetValue(PID);
				cancelOrderRequest.DealType.SetValue(DealType);
				cancelOrderRequest.ApplicationType.SetValue(ApplicationType);

				cancelOrderRequest.DoEncrypt = DoEncrypt;

				if (cancelOrderRequest.ConstructMessage(ref message) == false)
				{
					message.Clear();
					Errors.Add(string.Format("[Cancel Order Request Error]{0}", cancelOrderRequest.Error));
				}
			}
			else
			{
				// The rejection notice carries a placeholder order holding only the reference, a
				// Rejected status and the mapped not-found message.
				Errors.Add(string.Format("Received order ref not in record!!! {0}", OrderRef));
				FxServerOrder cOrder = new FxServerOrder();
				cOrder.status = FxServerOrder.OrderStatus.Rejected;
				cOrder.ServerOrderRef = OrderRef;
				cOrder.RejectReason = FxServerError.MessagesMap2["order_not_found"];
				AddOrderNotify(UpdateMessage.UpdateType.PendingCancelRejected, cOrder);
			}

			return message;
		}

		//Construct for new hedge order
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructNewOrder(String pid, HedgeOrder order)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = new FxServerCustomMsg(PrivateKey, (int)MessageType.NonSTPService, (int)NonSTP_FunctionCodes.NewOrderRequest, messageProtocolVersion);

			ProtocolParameter buySell = new ProtocolParameter("DealBuySell", "DealBuySell", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter requestPrice = new ProtocolParameter("requestPrice", "requestPrice", false, false, ProtocolParameter.DataType.Double);
			ProtocolParameter feedPrice = new ProtocolParameter("feedPrice", "feedPrice", false, false, ProtocolParameter.DataType.Double);
			ProtocolParameter exchCont = new ProtocolParameter("exchangec", "exchangec", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter fxCnt = new ProtocolParameter("contract", "contract", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter amount = new ProtocolParameter("amount", "amount", false, false, ProtocolParameter.DataType.Double);
			ProtocolParameter volumeType = new ProtocolParameter("VolType", "VolType", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter orderreference = new ProtocolParameter("orderreference", "orderreference", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter liquidationRef = new ProtocolParameter("liquidationRef", "liquidationRef", true, false, ProtocolParameter.DataType.String);
			ProtocolParameter txdate = new ProtocolParameter("time", "time", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter accountCode = new ProtocolParameter("aCode", "aCode", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter userType = new ProtocolParameter("usertype", "usertype", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter nitradeid = new ProtocolParameter("NITRADEID", "NITRADEID", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter timeInForce = new ProtocolParameter("TIF", "TIF", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter orderType = new ProtocolParameter("OType", "OType", false, false, ProtocolParameter.DataType.String);

			buySell.SetValue(order.BuySell.ToString());
			requestPrice.SetValue(order.RequestPrice.ToString(CultureInfo.InvariantCulture));
			feedPrice.SetValue(order.FeedPrice.ToString(CultureInfo.InvariantCulture));
			exchCont.SetValue(order.ExchangeContract);
			fxCnt.SetValue(order.MFContract);
			amount.SetValue(order.Amount.ToString(CultureInfo.InvariantCulture));
			// Volume type is 2 for a new order trade and 0 for any other trade type.
			if (order.TradeType == TradeType.NewOrder)
				volumeType.SetValue("2");
			else
				volumeType.SetValue("0");
			orderreference.SetValue(order.OrderReference);
			liquidationRef.SetValue(order.LiquidationReference);
			txdate.SetValue(order.TxnDate.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture.DateTimeFormat));
			accountCode.SetValue(order.AccountCode);
			// Enum format d writes the numeric value of UserType.
			userType.SetValue(order.UserType.ToString("d"));
			nitradeid.SetValue(pid);
			timeInForce.SetValue(order.TimeInForce);
			orderType.SetValue(order.OrderType);

			messageClass.Parameters.Add(buySell);
			messageClass.Parameters.Add(requestPrice);
			messageClass.Parameters.Add(feedPrice);
			messageClass.Parameters.Add(exchCont);
			messageClass.Parameters.Add(fxCnt);
			messageClass.Parameters.Add(amount);
			messageClass.Parameters.Add(volumeType);
			messageClass.Parameters.Add(orderreference);
			// The liquidation reference is sent only when the hedge order has one.
			if (!string.IsNullOrEmpty(order.LiquidationReference))
			{
				messageClass.Parameters.Add(liquidationRef);
			}

			messageClass.Parameters.Add(txdate);
			messageClass.Parameters.Add(accountCode);
			messageClass.Parameters.Add(userType);
			messageClass.Parameters.Add(nitradeid);
			messageClass.Parameters.Add(timeInForce);
			messageClass.Parameters.Add(orderType);

			messageClass.DoEncrypt = DoEncrypt;
			// The message is built before the order is stored, so a build failure throws without
			// leaving a pending entry.
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				throw new ApplicationException(messageClass.Error);
			}

			// A PID already present makes TryAdd fail; the built message is then cleared and an
			// exception thrown, so a caller never gets bytes for an unregistered hedge.
			if (!PendingNewHedgeOrders.TryAdd(pid, mfUtility.DeepCloneBySerialization<HedgeOrder>(order)))
			{
				message.Clear();
				throw new ApplicationException("Put new hedge order clone in failed!!!");
			}

			return message;
		}

		//Construct Edit Order Request
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructEditOrder(String OrderRef, String RequestedPrice, String amount, String PID = "", FxServerOrder.OrderGoodTillType GoodTill = FxServerOrder.OrderGoodTillType.Today, string OCORef = "", string CurrentPrice = "",
																	Double OCOLimitPrice = -1, FxServerOrder.OrderGoodTillType OCOLimitGoodTill = FxServerOrder.OrderGoodTillType.Today,
																	Double OCOStopPrice = -1, FxServerOrder.OrderGoodTillType OCOStopGoodTill = FxServerOrder.OrderGoodTillType.Today,
																	int trailingStopPips = -1, string autoCancelOrder = "")
		{
			List<Byte> message = new List<Byte>();
			// The PID is taken from the counter before the reference is checked, so an unknown
			// reference still uses up a number.
			if (String.IsNullOrEmpty(PID))
				PID = Login + Interlocked.Increment(ref OrderID_Ref);

			if (AcceptedOrders.ContainsKey(OrderRef))
			{
				// Working on a serialization copy leaves the stored accepted order unchanged; only
				// the copy is registered as pending.
				FxServerOrder order = mfUtility.DeepCloneBySerialization<FxServerOrder>(AcceptedOrders[OrderRef]);
				lock (order)
				{
					order.OrderID = PID;
					// Double.Parse uses the current culture and throws FormatException on text it
					// cannot read; nothing here catches that.
					order.request.RequestedPrice = Double.Parse(RequestedPrice);
					order.request.RequestedAmount = Double.Parse(amount);

					// Contract size and current price are refreshed from the tradable contract
					// when it is known; otherwise the copied values stay.
					if (TradableContracts.ContainsKey(order.ContractName))
					{
						order.ContractSize = TradableContracts[order.ContractName].ContractSize;
					}

					if (TradableContracts.ContainsKey(order.ContractName))
					{
						Contract cont = TradableContracts[order.ContractName];
						// A buy takes the bid plus its spread adjustment and a sell takes the ask
						// plus its adjustment; the price is then rounded using the contract's
						// decimal places.
						if (order.BuySell == FxServerOrder.BuySellType.B)
						{
							order.CurrentPrice = cont.bid + cont.ActualBidSpreadAdjust;
						}
						else
						{
							order.CurrentPrice = cont.ask + cont.ActualAskSpreadAdjust;
						}
						order.CurrentPrice = Util.RoundToDouble(order.CurrentPrice, cont.DecimalPlace, cont.DecimalPlace);
					}

					order.GoodTill = GoodTill;
					// A given OCO reference replaces the first one or is added; an empty one
					// removes all existing references.
					if (!String.IsNullOrEmpty(OCORef))
					{
						if (order.OCORefs.Count > 0)
						{
							order.OCORefs[0] = OCORef;
						}
						else
						{
							order.OCORefs.Add(OCORef);
						}
					}
					else
					{
						if (order.OCORefs.Count > 0)
						{
							order.OCORefs.Clear();
						}
					}

					order.OcoLimitPrice = OCOLimitPrice;
					order.OcoLimitGoodTill = OCOLimitGoodTill;
					order.OcoStopPrice = OCOStopPrice;
					order.OcoStopGoodTill = OCOStopGoodTill;
					order.TrailingStopPips = trailingStopPips;
					order.AutoCancelOrder = autoCancelOrder;
					// The TryAdd result is not checked; a PID that is already pending keeps its
					// earlier order.
					PendingDealAndOrders.TryAdd(PID, order);
					// Built from the reference passed in and the new amount, so reference R7
					// edited to 500 gives R7-500.
					var liquidationRef = string.Format("{0}-{1}", OrderRef, order.request.RequestedAmount);
					// The helper's bool result is not used; on failure the helper has already
					// cleared the message and recorded the error.
					ConstructAddEditDealOrder0Messages(PID, order, "Edit", null, null, null, ref message, order.ServerOrderRef, order.LiquidationMethod, liquidationRef, "", "", -1, -1);
				}
			}
			return message;
		}

		//Construct Close Order Request
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructCloseOrder(String ContractName, String RequestedPrice, String CurrentPrice, String amount, String contractsize, String OCORef, FxServerOrder.BuySellType BuySell, FxServerOrder.OrderType OrderType, FxServerOrder.OrderGoodTillType GoodTill, string LiquidationRef, String PID = "")
		{
			List<Byte> message = new List<Byte>();
			FxServerOrder order = new FxServerOrder();
			if (String.IsNullOrEmpty(PID))
				PID = Login + Interlocked.Increment(ref OrderID_Ref);

			order.ContractName = ContractName;
			order.OrderID = PID;
			order.request.RequestedPrice = Double.Parse(RequestedPrice);
			order.request.RequestedAmount = Double.Parse(amount);
			order.CurrentPrice = Double.Parse(CurrentPrice);
			order.BuySell = BuySell;
			// TryParse leaves ContractSize at 0 when the text is not a number, rather than
			// throwing as the price and amount parses do.
			Double.TryParse(contractsize, out order.ContractSize);
			order.GoodTill = GoodTill;
			order.Order_Type = OrderType;
			order.LiquidationMethod = "2";
			// With LiquidationRef P9 and amount 1000 the stored reference becomes P9-1000, which
			// is passed on to the helper.
			order.LiquidationRef = string.Format("{0}-{1}", LiquidationRef, order.request.RequestedAmount);
			if (TradableContracts.ContainsKey(ContractName))
			{
				order.Symbol = TradableContracts[ContractName].symbol;
			}

			if (!String.IsNullOrEmpty(OCORef))
			{
				order.OCORefs.Add(OCORef);
			}
			PendingDealAndOrders.TryAdd(PID, order);
			// Method 2 is passed, so unless the order's LiqOCO is set, the helper sends the
			// liquidation reference instead of OCO prices.
			ConstructAddEditDealOrder0Messages(PID, order, "Add", null, null, null, ref message, "", "2", order.LiquidationRef, "", "", -1, -1);
			return message;
		}

		//Construct Add Order Request
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructAddOrder(String ContractName, String RequestedPrice, String CurrentPrice, String amount, String contractsize, String OCORef, FxServerOrder.BuySellType BuySell, FxServerOrder.OrderType OrderType, FxServerOrder.OrderGoodTillType GoodTill,
																					Double OCOLimitPrice, FxServerOrder.OrderGoodTillType OCOLimitGoodTill, Double OCOStopPrice, FxServerOrder.OrderGoodTillType OCOStopGoodTill,
																					int trailingStopPips,
																					String PID = "", string autoCancelOrder = "")
		{
			List<Byte> message = new List<Byte>();
			FxServerOrder order = new FxServerOrder();
			if (String.IsNullOrEmpty(PID))
				PID = Login + Interlocked.Increment(ref OrderID_Ref);

			order.ContractName = ContractName;
			order.OrderID = PID;
			order.request.RequestedPrice = Double.Parse(RequestedPrice);
			order.request.RequestedAmount = Double.Parse(amount);
			order.CurrentPrice = Double.Parse(CurrentPrice);
			order.BuySell = BuySell;
			Double.TryParse(contractsize, out order.ContractSize);
			order.GoodTill = GoodTill;
			order.Order_Type = OrderType;
			if (TradableContracts.ContainsKey(ContractName))
			{
				order.Symbol = TradableContracts[ContractName].symbol;
			}

			if (!String.IsNullOrEmpty(OCORef))
			{
				order.OCORefs.Add(OCORef);
			}

			order.DealType = DealType;
			order.ApplicationType = ApplicationType;
			order.LiquidationMethod = "0";
			order.OcoLimitPrice = OCOLimitPrice;
			order.OcoLimitGoodTill = OCOLimitGoodTill;
			order.OcoStopPrice = OCOStopPrice;
			order.OcoStopGoodTill = OCOStopGoodTill;
			order.TrailingStopPips = trailingStopPips;
			order.AutoCancelOrder = autoCancelOrder;
			// Registration happens before building, so a failed build still leaves this order
			// pending under its PID.
			PendingDealAndOrders.TryAdd(PID, order);
			ConstructAddEditDealOrder0Messages(PID, order, "Add", null, null, null, ref message, "", "0", "", "", "", -1, -1);
			return message;
		}

		//Construct liquidation Orders
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructLiquidationOrders(String PositionRef,
																					String Symbol, String Contract, Double ContractSize, Double Amount, FxServerOrder.BuySellType BuySell, Double CurrentPrice, Double RequestPrice,
																					Double StopPrice, FxServerOrder.OrderGoodTillType StopGoodTill,
																					Double LimitPrice, FxServerOrder.OrderGoodTillType LimitGoodTill,
																					double openAmount, double openPrice, FxServerOrder.BuySellType openBuySell,
																					int trailingStopPips,
																					String PID, string limitOrderRef, string stopOrderRef, decimal limitOrderAmount, decimal stopOrderAmount)
		{
			List<Byte> message = new List<Byte>();
			FxServerOrder order = new FxServerOrder();

			// The enum's numeric value, written with format d, becomes the liquidation method text
			// sent in the request.
			var liquidationMethod = ixroRo.LiquidationMethod.CancelExistingOrderCreateNewOCOOrder;
			// Joins the position reference and the amount, so P3 with 2000 gives P3-2000.
			string liquidationRef = string.Format("{0}-{1}", PositionRef, Amount);
			//prepare order
			order.Symbol = Symbol;
			order.ContractName = Contract;
			order.OrderID = PID;
			order.request.RequestedPrice = RequestPrice;
			order.request.RequestedAmount = Amount;
			order.CurrentPrice = CurrentPrice;
			order.BuySell = BuySell;
			order.ContractSize = ContractSize;
			order.GoodTill = FxServerOrder.OrderGoodTillType.Today;

			// LiqOCO is set to Stop in every branch; only the order type changes. A positive limit
			// price gives Limit, even when a stop is also set; a stop alone gives Stop; neither
			// gives Cancel.
			if ((LimitPrice > 0) && (StopPrice > 0))
			{
				order.LiqOCO = FxServerOrder.LiquidationOrderType.Stop;
				order.Order_Type = FxServerOrder.OrderType.Limit;
			}
			else if (LimitPrice > 0)
			{
				order.LiqOCO = FxServerOrder.LiquidationOrderType.Stop;
				order.Order_Type = FxServerOrder.OrderType.Limit;
			}
			else if (StopPrice > 0)
			{
				order.LiqOCO = FxServerOrder.LiquidationOrderType.Stop;
				order.Order_Type = FxServerOrder.OrderType.Stop;
			}
			else
			{
				order.LiqOCO = FxServerOrder.LiquidationOrderType.Stop;
				order.Order_Type = FxServerOrder.OrderType.Cancel;
			}

			order.DealType = DealType;
			order.ApplicationType = ApplicationType;
			order.LiquidationRef = liquidationRef;
			order.LiquidationMethod = liquidationMethod.ToString("d");

			order.OcoLimitGoodTill = LimitGoodTill;
			order.OcoLimitPrice = LimitPrice;
			order.OcoStopGoodTill = StopGoodTill;
			order.OcoStopPrice = StopPrice;
			order.TrailingStopPips = trailingStopPips;

			PendingDealAndOrders.TryAdd(PID, order);

			// Because LiqOCO is set, the helper takes its OCO branch; the non-null open amount,
			// price and side choose the request constructor that carries those reference values.
			ConstructAddEditDealOrder0Messages(PID, order, "Add", openAmount, openPrice, openBuySell, ref message, "", order.LiquidationMethod, liquidationRef, limitOrderRef, stopOrderRef, limitOrderAmount, stopOrderAmount);

			return message;
		}

		//Construct Password Change Request
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructChangePasswordRequest(String passwordType, String oldPassword, String newPassword)
		{
			List<Byte> message = new List<Byte>();
			ChangePasswordRequest request = new ChangePasswordRequest(PrivateKey, messageProtocolVersion);
			request.OldPassword.SetValue(oldPassword);
			request.NewPassword.SetValue(newPassword);
			request.PasswordType.SetValue(passwordType);
			request.UserID.SetValue(Login);
			request.AccountID.SetValue(Login);
			request.DoEncrypt = DoEncrypt;
			if (request.ConstructMessage(ref message) == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Change Password Request Error]{0}", request.Error));
			}
			return message;
		}

		/// <summary>
		/// Answers a speed test with the echoed time and a size. DoEncrypt is not copied here and
		/// the build result is not checked, so the list is returned as ConstructMessage left it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructSpeedTestReply(String speedTestTime, int messageLength)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = new FxServerCustomMsg(PrivateKey, (int)MessageType.StatusReport, (int)FxServerMessage.StatusReportFunctionCodes.SpeedTestReply, messageProtocolVersion);
			ProtocolParameter time = new ProtocolParameter("time", "time", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter length = new ProtocolParameter("size", "", false, false, ProtocolParameter.DataType.String);
			// Parameters are added before their values are set; this works because the list holds
			// the same objects.
			messageClass.Parameters.Add(time);
			messageClass.Parameters.Add(length);
			time.SetValue(speedTestTime);
			length.SetValue(messageLength.ToString());
			messageClass.ConstructMessage(ref message);
			return message;
		}

		/// <summary>
		/// The account passed in, not the login, is sent as both account code and account ID.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructRequestBankInformation(string Acc)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = null;
			messageClass = new FxServerCustomMsg(PrivateKey, 2, (int)FxServerMessage.NormalFunctionCodes.RequestCompanyBanksInformation, messageProtocolVersion);
			ProtocolParameter account = new ProtocolParameter("accountcode", "accountcode", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter accountID = new ProtocolParameter("accountid", "accountid", false, false, ProtocolParameter.DataType.String);

			account.SetValue(Acc);
			accountID.SetValue(Acc);
			messageClass.Parameters.Add(account);
			messageClass.Parameters.Add(accountID);
			messageClass.DoEncrypt = DoEncrypt;
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Construct Bank Information Error]{0}", messageClass.Error));
			}
			return message;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructRequestCompanyTerms(string Acc)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = null;
			messageClass = new FxServerCustomMsg(PrivateKey, 2, (int)FxServerMessage.NormalFunctionCodes.RequestCompanyTerms, messageProtocolVersion);
			ProtocolParameter account = new ProtocolParameter("accountcode", "accountcode", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter accountID = new ProtocolParameter("accountid", "accountid", false, false, ProtocolParameter.DataType.String);

			account.SetValue(Acc);
			accountID.SetValue(Acc);
			messageClass.Parameters.Add(account);
			messageClass.Parameters.Add(accountID);
			messageClass.DoEncrypt = DoEncrypt;
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Construct Request Company Terms Error]{0}", messageClass.Error));
			}
			return message;
		}

		/// <summary>
		/// Adds a fixed s=y flag and the date range, in the same 12-hour invariant format as the
		/// history requests.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructWithdrawalRequest(string Acc, DateTime From, DateTime To)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = null;
			messageClass = new FxServerCustomMsg(PrivateKey, 2, (int)FxServerMessage.NormalFunctionCodes.RequestWithdrawStatus, messageProtocolVersion);
			ProtocolParameter account = new ProtocolParameter("accountcode", "accountcode", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter accountID = new ProtocolParameter("accountid", "accountid", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter s = new ProtocolParameter("s", "s", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter from = new ProtocolParameter("From", "From", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter to = new ProtocolParameter("To", "To", false, false, ProtocolParameter.DataType.String);

			account.SetValue(Acc);
			accountID.SetValue(Acc);
			s.SetValue("y");
			from.SetValue(From.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture.DateTimeFormat));
			to.SetValue(To.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture.DateTimeFormat));
			messageClass.Parameters.Add(account);
			messageClass.Parameters.Add(accountID);
			messageClass.Parameters.Add(s);
			messageClass.Parameters.Add(from);
			messageClass.Parameters.Add(to);

			messageClass.DoEncrypt = DoEncrypt;
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Construct Withdraw Status Request Error]{0}", messageClass.Error));
			}
			return message;
		}

		/// <summary>
		/// The id parameter is always added but only given a value when the id is non-empty, so an
		/// empty id leaves it unset.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructPriceAlertRequest(string acc, string id, int mode, string contract, int active, int type, int gt, decimal alertprice, decimal alertvol)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = null;
			messageClass = new FxServerCustomMsg(PrivateKey, 2, (int)FxServerMessage.NormalFunctionCodes.PriceAlertRequest, messageProtocolVersion);
			ProtocolParameter modeProt = new ProtocolParameter("mode", "mode", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter idProt = new ProtocolParameter("id", "id", true, true, ProtocolParameter.DataType.String);
			ProtocolParameter contractProt = new ProtocolParameter("contract", "contract", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter accProt = new ProtocolParameter("accountid", "accountid", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter typeProt = new ProtocolParameter("type", "type", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter gtProt = new ProtocolParameter("gt", "gt", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter priceProt = new ProtocolParameter("price", "price", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter volProt = new ProtocolParameter("vol", "vol", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter activeProt = new ProtocolParameter("active", "active", false, false, ProtocolParameter.DataType.String);
			// Integer and decimal arguments go straight to SetValue, without being converted to
			// strings here.
			modeProt.SetValue(mode);
			if (id != "")
				idProt.SetValue(id);
			contractProt.SetValue(contract);
			accProt.SetValue(acc);
			typeProt.SetValue(type);
			gtProt.SetValue(gt);
			priceProt.SetValue(alertprice);
			volProt.SetValue(alertvol);
			activeProt.SetValue(active);
			messageClass.Parameters.Add(modeProt);
			messageClass.Parameters.Add(idProt);
			messageClass.Parameters.Add(contractProt);
			messageClass.Parameters.Add(accProt);
			messageClass.Parameters.Add(typeProt);
			messageClass.Parameters.Add(gtProt);
			messageClass.Parameters.Add(priceProt);
			messageClass.Parameters.Add(volProt);
			messageClass.Parameters.Add(activeProt);
			messageClass.DoEncrypt = DoEncrypt;
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Construct Price Alert Request Error]{0}", messageClass.Error));
			}
			return message;

		}

		/// <summary>
		/// Builds a deposit or withdrawal request; the optional bank account and reference number
		/// are added only when they have values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructDepositWithdrawalMessages(string Acc, Double amount, string type, int? bankacc = null, int? refNum = null, string locale = "en", string currency = "", string paymentMethod = "cash")
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = null;
			messageClass = new FxServerCustomMsg(PrivateKey, 2, (int)FxServerMessage.NormalFunctionCodes.DepositWithdrawalRequest, messageProtocolVersion);
			ProtocolParameter account = new ProtocolParameter("accountcode", "accountcode", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter accountID = new ProtocolParameter("accountid", "accountid", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter Amount = new ProtocolParameter("amount", "amount", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter addRem = new ProtocolParameter("add_rem", "add_rem", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter accNum = new ProtocolParameter("account_num", "account_num", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter Type = new ProtocolParameter("type", "type", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter refNumber = new ProtocolParameter("ref_num", "ref_num", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter locales = new ProtocolParameter("locale", "locale", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter currencyDenoms = new ProtocolParameter("currency", "currency", false, true, ProtocolParameter.DataType.String);
			ProtocolParameter paymentMethods = new ProtocolParameter("payment_method", "payment_method", false, false, ProtocolParameter.DataType.String);
			account.SetValue(Acc);
			accountID.SetValue(Acc);
			// Composite formatting uses the current culture, so the amount's decimal separator
			// follows the thread culture.
			Amount.SetValue(string.Format("{0}", amount));
			// add_rem is always y.
			addRem.SetValue("y");
			Type.SetValue(type);
			locales.SetValue(locale);
			currencyDenoms.SetValue(currency);
			paymentMethods.SetValue(paymentMethod);
			messageClass.Parameters.Add(account);
			messageClass.Parameters.Add(accountID);
			messageClass.Parameters.Add(Amount);
			messageClass.Parameters.Add(addRem);
			messageClass.Parameters.Add(Type);
			messageClass.Parameters.Add(locales);
			messageClass.Parameters.Add(currencyDenoms);
			messageClass.Parameters.Add(paymentMethods);
			if (bankacc.HasValue)
			{
				accNum.SetValue(bankacc.Value);

				messageClass.Parameters.Add(accNum);
			}
			if (refNum.HasValue)
			{
				refNumber.SetValue(refNum.Value);
				messageClass.Parameters.Add(refNumber);
			}
			messageClass.DoEncrypt = DoEncrypt;
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Construct Deposit Withdraw Error]{0}", messageClass.Error));
			}
			return message;
		}

		/// <summary>
		/// Requests the mapping between client PIDs and server IDs for an account; without a date,
		/// only the account is sent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructRequestPIDnServerIDMapping(string Acc, DateTime? sinceDatetime, string pid)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = null;
			messageClass = new FxServerCustomMsg(PrivateKey, 2, (int)FxServerMessage.NormalFunctionCodes.RequestPIDtoServerIDMapping, messageProtocolVersion);
			ProtocolParameter account = new ProtocolParameter("accountid", "accountid", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter requestpid = new ProtocolParameter("requestpid", "requestpid", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter fromdate = new ProtocolParameter("fromdate", "fromdate", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter todate = new ProtocolParameter("todate", "todate", false, false, ProtocolParameter.DataType.String);
			requestpid.SetValue(pid);
			account.SetValue(Acc);
			messageClass.Parameters.Add(account);
			// Both the from and to bounds carry the same timestamp in 24-hour form, with
			// milliseconds after a further colon, so 14:07:09.123 becomes 14:07:09:123 after the
			// yyMMdd part. In a custom format the colons are the current culture's time separator.
			if (sinceDatetime != null)
			{
				fromdate.SetValue(((DateTime)sinceDatetime).ToString("yyMMdd HH:mm:ss:fff"));
				messageClass.Parameters.Add(fromdate);
				todate.SetValue(((DateTime)sinceDatetime).ToString("yyMMdd HH:mm:ss:fff"));
				messageClass.Parameters.Add(todate);
			}
			messageClass.DoEncrypt = DoEncrypt;
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Construct PID and ServerID Mapping Error]{0}", messageClass.Error));
			}
			return message;

		}

		//Create AddEditOrder message
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ConstructAddEditDealOrder0Messages(String PID, FxServerOrder AddEditDealOrder, String OrderAction,
																							Double? RefAmount, Double? RefPrice, FxServerOrder.BuySellType? RefBuySell,
																							ref List<Byte> msg, string orderRef = "",
																							string LiquidationMethod_PositionRef = "-1",
																							string LiquidationRef = "",
																							string limitOrderRef = "-1", string stopOrderRef = "-1",
																							decimal limitOrderAmount = -1, decimal stopOrderAmount = -1)
		{
			bool result = false;

			// GroupCode must be known before any order can be sent.
			if (string.IsNullOrEmpty(GroupCode))
			{
				Errors.Add("Construct AddDealOrder0 message failed!!! Group code is not ready!!!");
				return result;
			}

			try
			{
				AddEditOrderRequest OrderRequest;
				// A reference amount also requires a reference price and side; a missing one makes
				// .Value throw InvalidOperationException, which the catch below logs, and the
				// method returns false.
				if (RefAmount.HasValue)
				{
					OrderRequest = new AddEditOrderRequest(PrivateKey, RefAmount.Value, RefPrice.Value, RefBuySell.Value, messageProtocolVersion);
				}
				else
				{
					OrderRequest = new AddEditOrderRequest(PrivateKey, messageProtocolVersion);
				}
				// The same flag-driven function code switch as in the deal helper.
				if (bConnectOXGateway)
				{
					OrderRequest.SetFunctionCode(11);
				}
				OrderRequest.AccountCode.SetValue(Login);
				OrderRequest.AccountID.SetValue(Login);
				OrderRequest.GroupCode.SetValue(GroupCode);
				OrderRequest.OrderAction.SetValue(OrderAction);//["Add", "Edit", "Hedge"]
				// Only edits carry the server order reference.
				if (OrderAction.Equals("Edit"))
					OrderRequest.OrderRef.SetValue(orderRef);
				OrderRequest.BuySell.SetValue(AddEditDealOrder.BuySell.ToString());
				OrderRequest.Price.SetValue(AddEditDealOrder.request.RequestedPrice.ToString(CultureInfo.InvariantCulture));
				OrderRequest.ContractName.SetValue(AddEditDealOrder.ContractName);
				OrderRequest.Amount.SetValue(AddEditDealOrder.request.RequestedAmount.ToString(CultureInfo.InvariantCulture));
				OrderRequest.ContractSize.SetValue(AddEditDealOrder.ContractSize.ToString(CultureInfo.InvariantCulture));
				OrderRequest.OrderType.SetValue(((int)AddEditDealOrder.Order_Type).ToString());

				// LiqOCO is sent only when the order has one, and the same test selects the OCO
				// branch below.
				if (AddEditDealOrder.LiqOCO != FxServerOrder.LiquidationOrderType.NA)
				{
					OrderRequest.LiqOCO.SetValue(AddEditDealOrder.LiqOCO.ToString("D"));
				}

				// Good-till date and time are always empty; only the type is sent.
				OrderRequest.GoodTillType.SetValue(((int)AddEditDealOrder.GoodTill).ToString("d"));
				String GoodTillDate = String.Empty;
				OrderRequest.GoodTillDate.SetValue(GoodTillDate);
				OrderRequest.GoodTillTime.SetValue("");
				OrderRequest.LiquidationMethod.SetValue(LiquidationMethod_PositionRef);
				// Liquidation and OCO data go out in one of three ways. An order with LiqOCO sends
				// limit and stop prices as they are, plus good-till fields for prices other than
				// -1. Method 2 sends only the liquidation reference. Anything else sends the
				// prices as profit and cut rates, empty when -1; for example, a limit of 1.25 with
				// a stop of -1 sends profit rate 1.25 with its good-till type and an empty cut
				// rate.
				if (AddEditDealOrder.LiqOCO != FxServerOrder.LiquidationOrderType.NA)
				{
					OrderRequest.LiquidationRef.SetValue(LiquidationRef);
					OrderRequest.OcoProfitRate.SetValue("");//Profit Limit Price
					OrderRequest.OcoCutRate.SetValue("");//Stop Loss Price
					// In this branch the prices are sent even when they equal -1.
					OrderRequest.PriceLimit.SetValue(AddEditDealOrder.OcoLimitPrice.ToString(CultureInfo.InvariantCulture));
					if (AddEditDealOrder.OcoLimitPrice != -1)
					{
						String GoodtillDate = String.Empty;
						//Directly send depends on user set. means no both local and cut loss need to send all same value for now
						OrderRequest.OcoProfitGoodTillType15.SetValue(AddEditDealOrder.OcoLimitGoodTill.ToString("D"));
						OrderRequest.OcoProfitGoodTillType.SetValue(AddEditDealOrder.OcoLimitGoodTill.ToString("D"));
						OrderRequest.OcoProfitGoodTillDate.SetValue(GoodtillDate);
						OrderRequest.OcoProfitGoodTillTime.SetValue("");
					}

					OrderRequest.PriceStop.SetValue(AddEditDealOrder.OcoStopPrice.ToString(CultureInfo.InvariantCulture));
					if (AddEditDealOrder.OcoStopPrice != -1)
					{
						String GoodtillDate = String.Empty;
						//Directly send depends on user set. means no both local and cut loss need to send all same value for now
						OrderRequest.OcoStopGoodTillType15.SetValue(AddEditDealOrder.OcoStopGoodTill.ToString("D"));
						OrderRequest.OcoStopGoodTillType.SetValue(AddEditDealOrder.OcoStopGoodTill.ToString("D"));
						OrderRequest.OcoStopGoodTillDate.SetValue(GoodtillDate);
						OrderRequest.OcoStopGoodTillTime.SetValue("");
					}
				}
				else if (LiquidationMethod_PositionRef.Equals("2"))
				{
					// An empty reference is reported, but the request is still built with it.
					if (string.IsNullOrEmpty(LiquidationRef))
					{
						Errors.Add("[GarveNex] Please do NOT change liquidation reference between Add and Edit orders!");
					}
					OrderRequest.LiquidationRef.SetValue(LiquidationRef);
				}
				else
				{
					// In this branch -1 marks an absent leg and sends an empty rate.
					if (AddEditDealOrder.OcoLimitPrice == -1)
					{
						OrderRequest.OcoProfitRate.SetValue("");//Profit Limit Price
					}
					else
					{
						OrderRequest.OcoProfitRate.SetValue(AddEditDealOrder.OcoLimitPrice.ToString(CultureInfo.InvariantCulture));//Profit Limit Price
						//Directly send depends on user set. means no both local and cut loss need to send all same value for now
						OrderRequest.OcoProfitGoodTillType15.SetValue(AddEditDealOrder.OcoLimitGoodTill.ToString("D"));
						OrderRequest.OcoProfitGoodTillType.SetValue(AddEditDealOrder.OcoLimitGoodTill.ToString("D"));
						String GoodtillDate = String.Empty;
						OrderRequest.OcoProfitGoodTillDate.SetValue(GoodtillDate);
						OrderRequest.OcoProfitGoodTillTime.SetValue("");
					}
					if (AddEditDealOrder.OcoStopPrice == -1)
					{
						OrderRequest.OcoCutRate.SetValue("");//Stop Loss Price
					}
					else
					{
						OrderRequest.OcoCutRate.SetValue(AddEditDealOrder.OcoStopPrice.ToString(CultureInfo.InvariantCulture));//Stop Loss Price
						//Directly send depends on user set. means no both local and cut loss need to send all same value for now
						OrderRequest.OcoStopGoodTillType15.SetValue(AddEditDealOrder.OcoStopGoodTill.ToString("D"));
						OrderRequest.OcoStopGoodTillType.SetValue(AddEditDealOrder.OcoStopGoodTill.ToString("D"));
						String GoodtillDate = String.Empty;
						OrderRequest.OcoStopGoodTillDate.SetValue(GoodtillDate);
						OrderRequest.OcoStopGoodTillTime.SetValue("");
					}
				}

				OrderRequest.Comment.SetValue("");

				//supporting single OCO currently
				if (AddEditDealOrder.OCORefs.Count > 0)
				{
					OrderRequest.OCORef.SetValue(AddEditDealOrder.OCORefs[0]);
				}
				else
				{
					OrderRequest.OCORef.SetValue("");
				}
				OrderRequest.LiquidationRate.SetValue("");
				// -1 is sent as text when no trailing stop was given.
				OrderRequest.TrailingStopSize.SetValue(AddEditDealOrder.TrailingStopPips.ToString());
				// The current price set by the builders is sent as text formatted with the
				// invariant culture.
				OrderRequest.CurrentPrice.SetValue(AddEditDealOrder.CurrentPrice.ToString(CultureInfo.InvariantCulture));
				OrderRequest.PID.SetValue(PID);
				OrderRequest.OcoProfitOrderReference.SetValue(limitOrderRef);
				OrderRequest.OcoStopOrderReference.SetValue(stopOrderRef);
				// The reference amounts default to -1 in the signature.
				OrderRequest.OcoProfitOrderAmount.SetValue(limitOrderAmount);
				OrderRequest.OcoStopOrderAmount.SetValue(stopOrderAmount);
				OrderRequest.DealType.SetValue(DealType);
				OrderRequest.ApplicationType.SetValue(ApplicationType);

				OrderRequest.DoEncrypt = DoEncrypt;
				// Auto-cancel is set only for a non-empty value; the Add and Edit builders default
				// it to an empty string.
				if (AddEditDealOrder.AutoCancelOrder != "")
				{
					OrderRequest.AutoCancelOrder.SetValue(AddEditDealOrder.AutoCancelOrder);

				}
				// On failure msg is emptied and the reason recorded; the bool is passed back to
				// the caller.
				result = OrderRequest.ConstructMessage(ref msg);
				if (result == false)
				{
					msg.Clear();
					Errors.Add(string.Format("[Add Edit Deal Error]{0}", OrderRequest.Error));
				}
			}
			catch (Exception e)
			{
				logger.Log(LogLevel.Error, e, "Adapter exception");
			}
			return result;
		}

		//Construct Open Position
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructOpenPosition(String clientReference, String ContractName, String price, String slippage, String amount, String contractsize,
																					FxServerOrder.BuySellType BuySell,
																					Double OcoLimitPrice = 0, FxServerOrder.OrderGoodTillType OcoLimitGoodTill = FxServerOrder.OrderGoodTillType.Today,
																					Double OcoStopPrice = 0, FxServerOrder.OrderGoodTillType OcoStopGoodTill = FxServerOrder.OrderGoodTillType.Today,
																					int trailingStopPips = -1,
																					String PID = "", string priceTag = "", string quoteID = "", Boolean IsUnrestrictedMarket = false)
		{
			List<Byte> message = new List<Byte>();
			if (String.IsNullOrEmpty(PID))
				PID = Login + Interlocked.Increment(ref OrderID_Ref);
			FxServerOrder InputOrder = new FxServerOrder();
			InputOrder.ClientReference = clientReference;
			InputOrder.ContractName = ContractName;
			InputOrder.OrderID = PID;
			InputOrder.request.RequestedPrice = Double.Parse(price);
			InputOrder.request.PriceTag = priceTag;
			InputOrder.request.QuoteID = quoteID;
			// Int32.Parse throws on a non-integer slippage, and this method has no catch, so the
			// exception reaches the caller after the PID has been taken.
			InputOrder.Slippage = Int32.Parse(slippage);
			InputOrder.request.RequestedAmount = Double.Parse(amount);
			InputOrder.BuySell = BuySell;
			Double.TryParse(contractsize, out InputOrder.ContractSize);
			// The order is stored before its symbol, deal type and OCO fields are set; the later
			// assignments still reach the stored entry because it is the same object.
			if (!PendingDealAndOrders.TryAdd(PID, InputOrder) == true)
			{
				logger.Log(LogLevel.Error, String.Format("Cant Add to PendingDealAndOrders for new deal{0}", PID));
			}
			if (TradableContracts.ContainsKey(ContractName))
			{
				InputOrder.Symbol = TradableContracts[ContractName].symbol;
			}
			InputOrder.DealType = DealType;
			InputOrder.ApplicationType = ApplicationType;
			// The signature defaults these prices to 0, which passes the helper's zero-or-more
			// test, so a deal built with the defaults sends limit and stop prices of 0.
			InputOrder.OcoLimitPrice = OcoLimitPrice;
			InputOrder.OcoLimitGoodTill = OcoLimitGoodTill;
			InputOrder.OcoStopPrice = OcoStopPrice;
			InputOrder.OcoStopGoodTill = OcoStopGoodTill;
			InputOrder.TrailingStopPips = trailingStopPips;
			// Same current price rule as ConstructEditOrder: bid plus adjustment for a buy, ask
			// plus adjustment for a sell, rounded using the contract's decimal places.
			if (TradableContracts.ContainsKey(InputOrder.ContractName))
			{
				Contract cont = TradableContracts[InputOrder.ContractName];
				if (InputOrder.BuySell == FxServerOrder.BuySellType.B)
				{
					InputOrder.CurrentPrice = cont.bid + cont.ActualBidSpreadAdjust;
				}
				else
				{
					InputOrder.CurrentPrice = cont.ask + cont.ActualAskSpreadAdjust;
				}
				InputOrder.CurrentPrice = Util.RoundToDouble(InputOrder.CurrentPrice, cont.DecimalPlace, cont.DecimalPlace);
			}
			ConstructAddEditDealOrder1Messages(PID, InputOrder, "0", null, null, null, ref message, "", IsUnrestrictedMarket);

			return message;
		}

		//Construct Close Multiple Position
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<byte> ConstructMultipleClosePositions(String Symbol, String Contract, Double ContractSize, String LiquidationRefs, Double TotalAmount, String price, int slippage, FxServerOrder.OrderType OrderType, FxServerOrder.BuySellType BuySell, ixroRo.LiquidationMethod liquidationMethod, double openTotalAmount,
																	String PID = "", String priceTag = "", String quoteID = "", Boolean IsUnrestrictedMarket = false)
		{
			List<byte> message = new List<Byte>();
			if (String.IsNullOrEmpty(PID))
				PID = Login + Interlocked.Increment(ref OrderID_Ref);

			FxServerOrder InputOrder = new FxServerOrder();

			InputOrder.OrderID = PID;
			InputOrder.LiquidationRef = LiquidationRefs;
			// The enum's numeric text is stored on the order, but the helper is always called with
			// method 2.
			InputOrder.LiquidationMethod = liquidationMethod.ToString("D");
			InputOrder.Symbol = Symbol;
			InputOrder.ContractName = Contract;
			InputOrder.ContractSize = ContractSize;
			InputOrder.request.RequestedAmount = TotalAmount;
			InputOrder.request.RequestedPrice = Double.Parse(price);
			InputOrder.request.PriceTag = priceTag;
			InputOrder.request.QuoteID = quoteID;
			InputOrder.Slippage = slippage;
			// The order is marked pending and as a close before it is registered.
			InputOrder.status = FxServerOrder.OrderStatus.Pending;
			InputOrder.isClosePosition = true;
			InputOrder.Order_Type = OrderType;
			// The order takes the side opposite to the positions: closing buys means selling.
			InputOrder.BuySell = (BuySell == FxServerOrder.BuySellType.B) ? FxServerOrder.BuySellType.S : FxServerOrder.BuySellType.B;
			PendingDealAndOrders.TryAdd(PID, InputOrder);
			// Method 2 with no reference price makes the helper use the constructor that takes
			// only amount and side; LiquidationRefs is sent as the liquidation reference as it is.
			ConstructAddEditDealOrder1Messages(PID, InputOrder, "2", openTotalAmount, null, BuySell, ref message, LiquidationRefs, IsUnrestrictedMarket);

			return message;
		}

		//Construct All positions liquidation message 
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<byte> ConstructAllPositionsLiquidation(FxServerOrder.BuySellType liqidationType, int slippage, List<LiquidateContract> contracts, List<FxServerOrder> positions, string iPID = "")
		{
			List<byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = new FxServerCustomMsg(PrivateKey, 5, (int)FxServerMessage.LimitPrice_FunctionCodes.LiquidateAll, messageProtocolVersion);
			if (string.IsNullOrEmpty(iPID))
				iPID = Login + Interlocked.Increment(ref OrderID_Ref);
			ProtocolParameter ordRefProt = new ProtocolParameter("iOrdRef", "iOrdRef", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter scacccodeProt = new ProtocolParameter("sCAccCode", "sCAccCode", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter rbsProt = new ProtocolParameter("rBS", "rBS", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter rmktrangeProt = new ProtocolParameter("rMktRange", "rMktRange", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter icontListProt = new ProtocolParameter("iContLst", "iContLst", false, false, ProtocolParameter.DataType.Int);
			// The counts of the two repeated groups come first, so the receiver knows how many
			// numbered entries follow.
			ProtocolParameter ioRLstProt = new ProtocolParameter("iORLst", "iORLst", false, false, ProtocolParameter.DataType.Int);

			ordRefProt.SetValue(iPID);
			scacccodeProt.SetValue(Login);
			// The liquidation side is sent as its numeric enum value.
			rbsProt.SetValue((int)liqidationType);
			rmktrangeProt.SetValue(slippage);
			icontListProt.SetValue(contracts.Count);
			ioRLstProt.SetValue(positions.Count);

			messageClass.Parameters.Add(ordRefProt);
			messageClass.Parameters.Add(scacccodeProt);
			messageClass.Parameters.Add(rbsProt);
			messageClass.Parameters.Add(rmktrangeProt);
			messageClass.Parameters.Add(icontListProt);
			messageClass.Parameters.Add(ioRLstProt);

			// Numbering starts at 1, so the first contract is sent as sCode1, rLBid1, rLAsk1 and
			// sPriceCode1.
			for (int i = 0; i < contracts.Count; i++)
			{
				ProtocolParameter sCode = new ProtocolParameter(string.Format("sCode{0}", i + 1), "", false, false, ProtocolParameter.DataType.String);
				ProtocolParameter rLBid = new ProtocolParameter(string.Format("rLBid{0}", i + 1), "", false, false, ProtocolParameter.DataType.Double);
				ProtocolParameter rLAsk = new ProtocolParameter(string.Format("rLAsk{0}", i + 1), "", false, false, ProtocolParameter.DataType.Double);
				ProtocolParameter sPriceCode = new ProtocolParameter(string.Format("sPriceCode{0}", i + 1), "", false, false, ProtocolParameter.DataType.String);

				sCode.SetValue(contracts[i].Contract);
				rLBid.SetValue(contracts[i].Bid);
				rLAsk.SetValue(contracts[i].Ask);
				sPriceCode.SetValue(contracts[i].Tag);

				messageClass.Parameters.Add(sCode);
				messageClass.Parameters.Add(rLBid);
				messageClass.Parameters.Add(rLAsk);
				messageClass.Parameters.Add(sPriceCode);
			}

			for (int i = 0; i < positions.Count; i++)
			{
				ProtocolParameter sPosnRef = new ProtocolParameter(string.Format("sPosnRef{0}", i + 1), "", false, false, ProtocolParameter.DataType.String);
				ProtocolParameter rAmt = new ProtocolParameter(string.Format("rAmt{0}", i + 1), "", false, false, ProtocolParameter.DataType.Double);
				ProtocolParameter sLiqRef = new ProtocolParameter(string.Format("sLiqRef{0}", i + 1), "", false, false, ProtocolParameter.DataType.String);

				// Each position's order ID joins the request PID and its liquidation ref, so PID
				// ABC7 with ref P1 gives ABC7-P1.
				String OrderID = iPID + "-" + positions[i].LiquidationRef;

				sPosnRef.SetValue(positions[i].LiquidationRef);
				rAmt.SetValue(positions[i].request.RequestedAmount);
				sLiqRef.SetValue(OrderID);

				messageClass.Parameters.Add(sPosnRef);
				messageClass.Parameters.Add(rAmt);
				messageClass.Parameters.Add(sLiqRef);

				// The caller's order objects are stored as they are, and both maps are filled
				// before building; if building then throws, these entries remain.
				PendingDealAndOrders.TryAdd(OrderID, positions[i]);
				PendingAllLiquidationRequest.TryAdd(OrderID, iPID);
			}
			messageClass.DoEncrypt = DoEncrypt;
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				throw new ApplicationException(messageClass.Error);
			}
			// Registered last, so a failed build never leaves a reply list.
			PendingAllLiquidationReply.TryAdd(iPID, new List<ServerReplyMessage>());

			return message;
		}

		//Construct Close Position
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructClosePosition(String Ref, String amount, String price, String slippage, double openAmount, double openPrice, FxServerOrder.BuySellType openBuySell,
																			String PID = "", String priceTag = "", String quoteID = "", Boolean IsUnrestrictedMarket = false)
		{
			List<Byte> message = new List<Byte>();
			if (String.IsNullOrEmpty(PID))
				PID = Login + Interlocked.Increment(ref OrderID_Ref);

			if (Positions.ContainsKey(Ref))
			{
				FxServerOrder newOrder = new FxServerOrder();

				FxServerPosition ReqPosition = Positions[Ref];
				// Parse failures for price, amount or slippage are caught and logged; they happen
				// before TryAdd, so nothing is registered and the list stays empty.
				try
				{
					newOrder.ServerOrderRef = Ref;
					newOrder.LiquidationRef = Ref;
					newOrder.OrderID = PID;
					newOrder.ContractSize = ReqPosition.ContractSize;
					newOrder.ContractName = ReqPosition.ContractName;
					newOrder.request.RequestedPrice = Double.Parse(price);
					newOrder.request.RequestedAmount = Double.Parse(amount);
					newOrder.request.PriceTag = priceTag;
					newOrder.request.QuoteID = quoteID;
					newOrder.status = FxServerOrder.OrderStatus.Pending;
					newOrder.Slippage = Int32.Parse(slippage);
					newOrder.isClosePosition = true;
					newOrder.Symbol = ReqPosition.Symbol;
					// The closing deal takes the side opposite to the position.
					if (ReqPosition.BuySell == FxServerOrder.BuySellType.B) { newOrder.BuySell = FxServerOrder.BuySellType.S; }
					else { newOrder.BuySell = FxServerOrder.BuySellType.B; }

					PendingDealAndOrders.TryAdd(PID, newOrder);

					// Method 2 with a non-null open price selects the constructor that carries
					// amount, price and side.
					ConstructAddEditDealOrder1Messages(PID, newOrder, "2", openAmount, openPrice, openBuySell, ref message, "", IsUnrestrictedMarket);
				}
				catch (Exception e)
				{
					logger.Log(LogLevel.Error, e, "Adapter exception");
				}
			}
			return message;
		}

		//Create AddDeal message
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ConstructAddEditDealOrder1Messages(String PID, FxServerOrder AddEditDealOrder, String LiquidationMethod,
																							Double? RefAmount, Double? RefPrice, FxServerOrder.BuySellType? RefBuySell,
																							ref List<Byte> msg, string LiquidationRef = "",
																							bool IsUnrestrictedMarket = false)
		{
			bool result = false;

			if (string.IsNullOrEmpty(GroupCode))
			{
				Errors.Add("Construct AddDealOrder1 message failed!!! Group code is not ready!!!");
				return result;
			}

			try
			{
				AddDealRequest DealRequest;
				// Method 2 requires RefAmount and RefBuySell; whether RefPrice has a value decides
				// between the two reference constructors.
				if (LiquidationMethod.Equals("2"))
				{
					if (!RefPrice.HasValue)
					{
						DealRequest = new AddDealRequest(PrivateKey, RefAmount.Value, RefBuySell.Value, messageProtocolVersion);
					}
					else
					{
						DealRequest = new AddDealRequest(PrivateKey, RefAmount.Value, RefPrice.Value, RefBuySell.Value, messageProtocolVersion);
					}
				}
				else
				{
					DealRequest = new AddDealRequest(PrivateKey, messageProtocolVersion);
				}
				if (bConnectOXGateway)
				{
					DealRequest.SetFunctionCode(11);
				}
				DealRequest.AccountCode.SetValue(Login);
				DealRequest.AccountID.SetValue(Login);
				DealRequest.GroupCode.SetValue(GroupCode);
				DealRequest.Price.SetValue(AddEditDealOrder.request.RequestedPrice.ToString(CultureInfo.InvariantCulture));
				DealRequest.ClientReference.SetValue(AddEditDealOrder.ClientReference);
				// Price tag and quote ID are concatenated, with null treated as empty, so tag T1
				// and quote Q9 give T1Q9.
				DealRequest.PriceTag.SetValue(string.Format("{0}{1}",
					string.IsNullOrEmpty(AddEditDealOrder.request.PriceTag) ? string.Empty : AddEditDealOrder.request.PriceTag,
					string.IsNullOrEmpty(AddEditDealOrder.request.QuoteID) ? string.Empty : AddEditDealOrder.request.QuoteID));
				// The slippage value is sent twice, as slippage and as market range.
				DealRequest.Slippage.SetValue(AddEditDealOrder.Slippage.ToString());
				DealRequest.MktRange.SetValue(AddEditDealOrder.Slippage.ToString());
				DealRequest.ContractName.SetValue(AddEditDealOrder.ContractName);
				DealRequest.ContractSize.SetValue(AddEditDealOrder.ContractSize.ToString(CultureInfo.InvariantCulture));
				DealRequest.LiquidationMethod.SetValue(LiquidationMethod);
				DealRequest.Comment.SetValue("");
				DealRequest.AutoGen.SetValue("");
				DealRequest.PID.SetValue(PID);
				DealRequest.Amount.SetValue(AddEditDealOrder.request.RequestedAmount.ToString(CultureInfo.InvariantCulture));
				DealRequest.ReqAmount.SetValue(AddEditDealOrder.request.RequestedAmount.ToString(CultureInfo.InvariantCulture));
				DealRequest.BuySell.SetValue(AddEditDealOrder.BuySell.ToString());
				DealRequest.DealType.SetValue(DealType);
				DealRequest.ApplicationType.SetValue(ApplicationType);
				DealRequest.TrailingStopPips.SetValue(AddEditDealOrder.TrailingStopPips.ToString());
				DealRequest.RefPrice.SetValue(AddEditDealOrder.CurrentPrice.ToString(CultureInfo.InvariantCulture));
				// bool.ToString gives True or False, which is lowered to true or false.
				DealRequest.IsUnrestrictedMarket.SetValue(IsUnrestrictedMarket.ToString().ToLower());

				if (LiquidationMethod.Equals("2"))
				{
					// Without an explicit reference, one is built from the server order reference
					// and the amount, such as R7-1000.
					if (string.IsNullOrEmpty(LiquidationRef))
					{
						LiquidationRef = string.Format("{0}-{1}", AddEditDealOrder.ServerOrderRef, AddEditDealOrder.request.RequestedAmount);
					}
					DealRequest.LiquidationRef.SetValue(LiquidationRef);
				}
				else
				{
					// Here a negative price marks an absent OCO leg, so -1 and any other negative
					// value are skipped, while 0 is sent.
					if (AddEditDealOrder.OcoLimitPrice >= 0)
					{
						DealRequest.OcoLimitPrice.SetValue(AddEditDealOrder.OcoLimitPrice.ToString(CultureInfo.InvariantCulture));
						DealRequest.OcoLimitGoodTill15.SetValue(((int)AddEditDealOrder.OcoLimitGoodTill).ToString());
						DealRequest.OcoLimitGoodTill.SetValue(((int)AddEditDealOrder.OcoLimitGoodTill).ToString());
					}
					if (AddEditDealOrder.OcoStopPrice >= 0)
					{
						DealRequest.OcoStopPrice.SetValue(AddEditDealOrder.OcoStopPrice.ToString(CultureInfo.InvariantCulture));
						DealRequest.OcoStopGoodTill15.SetValue(((int)AddEditDealOrder.OcoStopGoodTill).ToString());
						DealRequest.OcoStopGoodTill.SetValue(((int)AddEditDealOrder.OcoStopGoodTill).ToString());
					}
				}

				DealRequest.DoEncrypt = DoEncrypt;
				result = DealRequest.ConstructMessage(ref msg);
				if (result == false)
				{
					msg.Clear();
					Errors.Add(string.Format("[Add Deal Error]{0}", DealRequest.Error));
				}
			}
			catch (Exception e)
			{
				logger.Log(LogLevel.Error, e, "Adapter exception when construct 1 message");
			}
			return result;
		}

		/// <summary>
		/// Sends the login as both username and user ID, together with the password and the report
		/// group.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructOXLogin()
		{
			List<Byte> message = new List<Byte>();
			// Sign-on notification function code under message type 2.
			FxServerCustomMsg messageClass = new FxServerCustomMsg(PrivateKey, 2, (int)FxServerMessage.NormalFunctionCodes.RequestSignOnNotification, messageProtocolVersion);
			ProtocolParameter username = new ProtocolParameter("username", "username", false, true, ProtocolParameter.DataType.String);//encrypted
			ProtocolParameter password = new ProtocolParameter("password", "password", false, true, ProtocolParameter.DataType.String, true);
			ProtocolParameter userId = new ProtocolParameter("userid", "userid", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter reportGrp = new ProtocolParameter("report_grp", "report_grp", false, false, ProtocolParameter.DataType.String);

			username.SetValue(Login);
			password.SetValue(Password);
			userId.SetValue(Login);
			reportGrp.SetValue(ReportGroup);

			messageClass.Parameters.Add(username);
			messageClass.Parameters.Add(password);
			messageClass.Parameters.Add(userId);
			messageClass.Parameters.Add(reportGrp);
			messageClass.DoEncrypt = DoEncrypt;
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[OX Login Error]{0}", messageClass.Error));
			}
			return message;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructLogoutMessages(Boolean IsSessTimeout, String AccountID)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg formRequest;
			ProtocolParameter accountid = new ProtocolParameter("accountid", "accountid", false, false, ProtocolParameter.DataType.String);

			// A session timeout and an ordinary logout use different function codes with the same
			// single account ID parameter.
			if (IsSessTimeout)
			{
				formRequest = new FxServerCustomMsg(PrivateKey, (int)MessageType.NormalService, (int)FxServerMessage.NormalFunctionCodes.Session_Timeout, messageProtocolVersion);
			}
			else
			{
				formRequest = new FxServerCustomMsg(PrivateKey, (int)MessageType.NormalService, (int)FxServerMessage.NormalFunctionCodes.LogOut, messageProtocolVersion);
			}
			accountid.SetValue(AccountID);
			formRequest.Parameters.Add(accountid);
			formRequest.DoEncrypt = DoEncrypt;
			bool result = formRequest.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Logout Error]{0}", formRequest.Error));
			}
			return message;
		}

		/// <summary>
		/// Builds the service login with details of the runtime, OS and user folders; when a server
		/// endpoint is given, it also adds the server name, the external address and the MAC
		/// address.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructLogin(string server, IPEndPoint serverEndPoint, IPEndPoint localEndPoint, string pType, string appid, string ic_ok, Boolean bymanual, string otp, Boolean enablePriceListen)
		{
			List<Byte> message = new List<Byte>();
			ServiceLogin messageClass = new ServiceLogin(PrivateKey, messageProtocolVersion);
			messageClass.appver.SetValue(AppVer);
			// Environment.Version is the CLR version, sent in the field named java_version.
			messageClass.java_version.SetValue(Environment.Version.ToString());
			messageClass.os_arch.SetValue(Environment.OSVersion.Platform.ToString());
			messageClass.os_name.SetValue(Environment.OSVersion.VersionString);
			// Only the OS major and minor numbers are sent, joined by a dot.
			messageClass.os_version.SetValue(Environment.OSVersion.Version.Major + "." + Environment.OSVersion.Version.Minor);
			messageClass.user_dir.SetValue(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
			messageClass.user_home.SetValue(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
			messageClass.myid.SetValue(Login);
			messageClass.myname.SetValue(Login);
			messageClass.password.SetValue(Password);
			messageClass.role.SetValue(Role);
			messageClass.login_type.SetValue(LoginType);
			messageClass.DealType.SetValue(DealType);
			messageClass.ApplicationType.SetValue(ApplicationType);
			messageClass.AccountID.SetValue(Login);
			messageClass.rpgp.SetValue(ReportGroup);

			// A null endpoint leaves the server and local address fields unset.
			if (serverEndPoint != null)
			{
				String addr = serverEndPoint.Address.ToString();
				messageClass.serverip.SetValue(String.Format("{0}({1})", server, addr));//IP Addr of server. sample-> Demoserver(192.168.100.100)
				String extAddr = NetUtil.GetExternalIP();
				// An empty external address leaves selfip unset.
				if (!String.IsNullOrEmpty(extAddr))
				{
					messageClass.selfip.SetValue(extAddr);//My IP Address
				}
				messageClass.macaddr.SetValue(NetUtil.GetMAC());//My MAC Address, 136-136-136
			}

			messageClass.DoEncrypt = DoEncrypt;
			messageClass.ptype.SetValue(pType);
			messageClass.appid.SetValue(appid);
			messageClass.ic_ok.SetValue(ic_ok);
			messageClass.bymanual.SetValue(Util.ConvertBoolToString(bymanual));
			// The OTP is set only when it differs from string.Empty.
			if (otp != string.Empty) // One-Time Password support with safeword end point
				messageClass.otp.SetValue(otp);
			// Price listening on sends an empty value; off sends N.
			messageClass.enablePriceListen.SetValue(enablePriceListen ? "" : "N");

			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[Service Login Error]{0}", messageClass.Error));
			}
			return message;
		}


		/// <summary>
		/// Reports the connection status of a NonSTP enabler as message type 12, function 16, with
		/// a fixed version of 1 under n7.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructNonSTPEnablerStatusUpdate(NonSTPEnabler.ConnectionStatus status)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = new FxServerCustomMsg(PrivateKey, 12, 16, messageProtocolVersion);
			ProtocolParameter version = new ProtocolParameter("n7", "n7", false, false, ProtocolParameter.DataType.Int);
			ProtocolParameter exchangeSystem = new ProtocolParameter("EXCHANGEBROKERSYSTEM", "EXCHANGEBROKERSYSTEM", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter participantid = new ProtocolParameter("PARTICIPANTID", "PARTICIPANTID", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter traderid = new ProtocolParameter("TRADERID", "TRADERID", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter dcconnected = new ProtocolParameter("DCCONNSTATUS", "DCCONNSTATUS", false, false, ProtocolParameter.DataType.Int);
			ProtocolParameter dcconnectedlastupdate = new ProtocolParameter("DCCONNT", "DCCONNT", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter posEnqconnected = new ProtocolParameter("POSENQ", "POSENQ", false, false, ProtocolParameter.DataType.Int);
			ProtocolParameter posEnqlastupdate = new ProtocolParameter("POSENQT", "POSENQT", false, false, ProtocolParameter.DataType.String);
			ProtocolParameter posBroadconnected = new ProtocolParameter("POSBROAD", "POSBROAD", false, false, ProtocolParameter.DataType.Int);
			ProtocolParameter posBroadlastupdate = new ProtocolParameter("POSBROADT", "POSBROADT", false, false, ProtocolParameter.DataType.String);

			version.SetValue(1);
			exchangeSystem.SetValue(status.BrokerSystem);
			participantid.SetValue(status.ParticipantID);
			traderid.SetValue(status.TraderID);
			dcconnected.SetValue(status.DCConnected);
			dcconnectedlastupdate.SetValue(status.DCConnectedLastUpdate);
			posEnqconnected.SetValue(status.EnquiryConnectionIsConnected);
			posEnqlastupdate.SetValue(status.EnquiryConnectionLastUpdate);
			posBroadconnected.SetValue(status.BroadcastConnectionIsConnected);
			posBroadlastupdate.SetValue(status.BroadcastConnectionLastUpdate);

			messageClass.Parameters.Add(version);
			messageClass.Parameters.Add(exchangeSystem);
			messageClass.Parameters.Add(participantid);
			messageClass.Parameters.Add(traderid);
			messageClass.Parameters.Add(dcconnected);
			messageClass.Parameters.Add(dcconnectedlastupdate);
			messageClass.Parameters.Add(posEnqconnected);
			messageClass.Parameters.Add(posEnqlastupdate);
			messageClass.Parameters.Add(posBroadconnected);
			messageClass.Parameters.Add(posBroadlastupdate);

			messageClass.DoEncrypt = DoEncrypt;
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[NonSTPEnablerStatusUpdate]{0}", messageClass.Error));
			}
			return message;
		}

		/// <summary>
		/// Sends the number of net positions under n7, followed by one numbered group per position
		/// with suffixes _1, _2 and so on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructNonSTPEnablerNetPositionsUpdate(IEnumerable<NonSTPEnabler.NetPosition> positionList)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = new FxServerCustomMsg(PrivateKey, 12, 17, messageProtocolVersion);
			ProtocolParameter count = new ProtocolParameter("n7", "n7", false, false, ProtocolParameter.DataType.Int);
			// Count() enumerates the sequence once and the loop enumerates it again, so both
			// passes must yield the same items for the count to match.
			count.SetValue(positionList.Count());
			messageClass.Parameters.Add(count);

			var idx = 1;
			foreach (NonSTPEnabler.NetPosition pos in positionList)
			{
				String suffix = "_" + (idx++);
				// The first name carries the suffix, while the second stays the base name in every
				// group.
				ProtocolParameter exchangeSystem = new ProtocolParameter("EXCHANGEBROKERSYSTEM" + suffix, "EXCHANGEBROKERSYSTEM", false, false, ProtocolParameter.DataType.String);
				ProtocolParameter participantid = new ProtocolParameter("PARTICIPANTID" + suffix, "PARTICIPANTID", false, false, ProtocolParameter.DataType.String);
				ProtocolParameter traderid = new ProtocolParameter("TRADERID" + suffix, "TRADERID", false, false, ProtocolParameter.DataType.String);
				ProtocolParameter exchangeid = new ProtocolParameter("EXCHANGESYMBOL" + suffix, "EXCHANGESYMBOL", false, false, ProtocolParameter.DataType.String);
				ProtocolParameter exchangeVol = new ProtocolParameter("EXCHANGEVOL" + suffix, "EXCHANGEVOL", false, false, ProtocolParameter.DataType.Double);
				ProtocolParameter fxserverSymbol = new ProtocolParameter("symbol" + suffix, "symbol", false, false, ProtocolParameter.DataType.String);
				ProtocolParameter fxserverVol = new ProtocolParameter("openamt" + suffix, "openamt", false, false, ProtocolParameter.DataType.Double);
				ProtocolParameter lastupdate = new ProtocolParameter("PROCESSDATETIME" + suffix, "PROCESSDATETIME", false, false, ProtocolParameter.DataType.String);

				exchangeSystem.SetValue(pos.BrokerSystem);
				participantid.SetValue(pos.ParticipantID);
				traderid.SetValue(pos.TradeID);
				exchangeid.SetValue(pos.BrokerSymbol);
				exchangeVol.SetValue(pos.BrokerVolume);
				fxserverSymbol.SetValue(pos.mFContract);
				fxserverVol.SetValue(pos.TranslatedAmount);
				lastupdate.SetValue(pos.LastUpdate);

				messageClass.Parameters.Add(exchangeSystem);
				messageClass.Parameters.Add(participantid);
				messageClass.Parameters.Add(traderid);
				messageClass.Parameters.Add(exchangeid);
				messageClass.Parameters.Add(exchangeVol);
				messageClass.Parameters.Add(fxserverSymbol);
				messageClass.Parameters.Add(fxserverVol);
				messageClass.Parameters.Add(lastupdate);
			}

			// DoEncrypt is not copied in this builder or in the trade request below, so the
			// message class's own default applies.
			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[NonSTPEnablerNetPositionsUpdate]{0}", messageClass.Error));
			}
			return message;
		}

		/// <summary>
		/// Sends a single trade request, function 20, with n7 fixed at 1 and noitem at 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Byte> ConstructTradeRequest(NonSTPEnabler.TradeRequest request)
		{
			List<Byte> message = new List<Byte>();
			FxServerCustomMsg messageClass = new FxServerCustomMsg(PrivateKey, 12, 20, messageProtocolVersion);
			ProtocolParameter count = new ProtocolParameter("n7", "n7", false, false, ProtocolParameter.DataType.Int);
			count.SetValue(1);
			messageClass.Parameters.Add(count);

			// An empty suffix leaves each parameter named by its KEY constant alone.
			var suffix = "";

			ProtocolParameter exchangeSystem = new ProtocolParameter(KEY_EXCHANGE_NAME + suffix, KEY_EXCHANGE_NAME + suffix, false, false, ProtocolParameter.DataType.String);
			ProtocolParameter participantid = new ProtocolParameter(KEY_PARTICIPANT_ID + suffix, KEY_PARTICIPANT_ID + suffix, false, false, ProtocolParameter.DataType.String);
			ProtocolParameter MFAccount = new ProtocolParameter(KEY_ACTOR + suffix, KEY_ACTOR + suffix, false, false, ProtocolParameter.DataType.String);
			ProtocolParameter exchangeid = new ProtocolParameter(KEY_EXCHANGE_SYMBOL + suffix, KEY_EXCHANGE_SYMBOL + suffix, false, false, ProtocolParameter.DataType.String);
			ProtocolParameter buysell = new ProtocolParameter(KEY_BUY_SELL + suffix, KEY_BUY_SELL + suffix, false, false, ProtocolParameter.DataType.String);
			ProtocolParameter exchangeVol = new ProtocolParameter(KEY_EXCHANGE_VOLUME + suffix, KEY_EXCHANGE_VOLUME + suffix, false, false, ProtocolParameter.DataType.Double);
			ProtocolParameter noItem = new ProtocolParameter(KEY_NO_ITEM + suffix, KEY_NO_ITEM + suffix, false, true, ProtocolParameter.DataType.String);
			ProtocolParameter clientTradeReference = new ProtocolParameter(KEY_TRADE_REF + suffix, KEY_TRADE_REF + suffix, false, false, ProtocolParameter.DataType.String);

			exchangeSystem.SetValue(request.ExchangeSystem);
			participantid.SetValue(request.ParticipantID);
			MFAccount.SetValue(request.mFAccount);
			exchangeid.SetValue(request.ExchangeSymbol);
			buysell.SetValue(request.BuySell.ToString());
			exchangeVol.SetValue(request.ExchangeVolume);
			noItem.SetValue("1");
			clientTradeReference.SetValue(request.ClientTradeReference);

			messageClass.Parameters.Add(exchangeSystem);
			messageClass.Parameters.Add(participantid);
			messageClass.Parameters.Add(MFAccount);
			messageClass.Parameters.Add(exchangeid);
			messageClass.Parameters.Add(buysell);
			messageClass.Parameters.Add(exchangeVol);
			messageClass.Parameters.Add(noItem);
			messageClass.Parameters.Add(clientTradeReference);

			bool result = messageClass.ConstructMessage(ref message);
			if (result == false)
			{
				message.Clear();
				Errors.Add(string.Format("[NonSTPEnablerTradeRequest]{0}", messageClass.Error));
			}
			return message;
		}

		/// <summary>
		/// Each notify method follows the same pattern: check a message out of the shared pool,
		/// fill in the type, this account and a payload, then queue it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddOrderNotify(UpdateMessage.UpdateType UpdateType, FxServerOrder order)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.Order = order;

			// With a null queue the message is dropped.
			if (NotifyQueue != null)
			{
				// TryAdd fails when a bounded queue is full; the error is logged, and the blocking
				// Add then waits for space.
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddPositionNotify(UpdateMessage.UpdateType UpdateType, FxServerPosition position)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.Position = position;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		/// <summary>
		/// Queues a contract as a SpreadUpdate.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddNotify(Contract contract)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateMessage.UpdateType.SpreadUpdate;
			updMsg.Account = this;
			updMsg.contract = contract;

			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}
		/// <summary>
		/// Uses the blocking Add directly, so a full bounded queue blocks the caller; a null queue
		/// is logged as an error.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddNotify(ProcessingReply<HedgeOrder> reply)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateMessage.UpdateType.NewHedgeOrderReply;
			updMsg.Account = this;
			updMsg.hedgeReply = reply;
			if (NotifyQueue != null)
			{
				NotifyQueue.Add(updMsg);
			}
			else
			{
				logger.Log(LogLevel.Error, "Notify queue not initialised? " + Login);
			}
		}

		/// <summary>
		/// The reference ID comes from the order's npid, and the encrypted body is cleared for this
		/// message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddPendingDealNotify(UpdateMessage.UpdateType updateType, FxServerOrder order, string msg = "", string cause = "")
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();

			updMsg.type = updateType;
			updMsg.Account = this;
			updMsg.ReferenceID = order.npid;
			updMsg.Message = msg;
			updMsg.Cause = cause;
			updMsg.EncryptedBody = null;
			updMsg.Order = order;
			// Same null and full-queue handling as the other notify methods, written as one
			// condition.
			if (null != NotifyQueue && false == NotifyQueue.TryAdd(updMsg))
			{
				logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
				NotifyQueue.Add(updMsg);
			}
		}

		/// <summary>
		/// Attaches the matching position or order from the collection chosen by the update type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddNotify(UpdateMessage.UpdateType updatetype, String Ref = "", String msg = "", String cause = "", List<Byte> encryptedbody = null)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = updatetype;
			updMsg.Account = this;
			updMsg.ReferenceID = Ref;
			updMsg.Message = msg;
			updMsg.Cause = cause;
			updMsg.EncryptedBody = encryptedbody;

			// For liquidation history and single position updates the lookup indexes directly, so
			// a missing key throws KeyNotFoundException. The other groups check the key first and
			// leave the payload unset when it is missing.
			if (updatetype == UpdateMessage.UpdateType.SingleLiquidationHistoryUpdate)
			{
				if (!String.IsNullOrEmpty(Ref))
				{
					updMsg.Position = ClosedPositions[Ref];
				}
			}
			else if ((updatetype == UpdateMessage.UpdateType.SinglePositionDelete) || (updatetype == UpdateMessage.UpdateType.SinglePositionUpdate))
			{
				if (!String.IsNullOrEmpty(Ref))
				{
					updMsg.Position = Positions[Ref];
				}
			}
			else if ((updatetype == UpdateMessage.UpdateType.PendingOrderReceived) || (updatetype == UpdateMessage.UpdateType.PendingOrderReject) || (updatetype == UpdateMessage.UpdateType.PendingOrderUpdate)
				 || (updatetype == UpdateMessage.UpdateType.PendingDealAccept) || (updatetype == UpdateMessage.UpdateType.PendingDealReceived) || (updatetype == UpdateMessage.UpdateType.PendingDealReject) || (updatetype == UpdateMessage.UpdateType.PendingDealUpdate))
			{
				// For pending updates, a reference such as ABC5 found in PendingDealAndOrders
				// attaches that deal or order.
				if (!String.IsNullOrEmpty(Ref) && PendingDealAndOrders.ContainsKey(Ref))
				{
					updMsg.Order = PendingDealAndOrders[Ref];//This should either be deal or orders data
				}
			}
			else if ((updatetype == UpdateMessage.UpdateType.ExecutedOrderUpdate) || ((updatetype == UpdateMessage.UpdateType.SingleExecutedOrderUpdate)))
			{
				if (!String.IsNullOrEmpty(Ref) && ExecutedOrders.ContainsKey(Ref))
				{
					updMsg.Order = ExecutedOrders[Ref];
				}
			}
			else if ((updatetype == UpdateMessage.UpdateType.PendingOrderAccept) || (updatetype == UpdateMessage.UpdateType.AcceptedOrderUpdate) || (updatetype == UpdateMessage.UpdateType.AcceptedOrderDelete))
			{
				if (!String.IsNullOrEmpty(Ref) && AcceptedOrders.ContainsKey(Ref))
				{
					updMsg.Order = AcceptedOrders[Ref];
				}
			}
			else if (((updatetype == UpdateMessage.UpdateType.SingleCancelledOrderUpdate) || (updatetype == UpdateMessage.UpdateType.CancelledOrderUpdate)))
			{
				if (!String.IsNullOrEmpty(Ref) && CancelledOrders.ContainsKey(Ref))
				{
					updMsg.Order = CancelledOrders[Ref];
				}
			}

			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		/// <summary>
		/// The response's encrypted body is copied onto the message alongside the response.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddResponseNotify(UpdateMessage.UpdateType UpdateType, FxResponse response)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.fxResponse = response;
			updMsg.EncryptedBody = response.EncryptedBody;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddOrderDealLinkNotify(UpdateMessage.UpdateType UpdateType, OrderDealLink link)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.orderDealLink = link;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddCompanyTermsNotify(UpdateMessage.UpdateType UpdateType, CompanyTerms term)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.CompanyTerms = term;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddNewsNotify(UpdateMessage.UpdateType UpdateType, IList<NewsMessage> newMsgs)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.newsMessageList = newMsgs;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddBankInformationNotify(UpdateMessage.UpdateType UpdateType, IList<BankInformation> bankinfos)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.bankInformationList = bankinfos;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddWithdrawalRecordsNotify(UpdateMessage.UpdateType UpdateType, IList<WithdrawalRecord> withdrawrecords)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.withdrawalRecordList = withdrawrecords;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddPriceAlertNotify(UpdateMessage.UpdateType UpdateType, PriceAlertRecord priceAlert)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.priceAlert = priceAlert;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddPriceAlertListNotify(UpdateMessage.UpdateType UpdateType, IList<PriceAlertRecord> priceAlert)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.priceAlertRecordList = priceAlert;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddMarketEventNotify(UpdateMessage.UpdateType UpdateType, IList<MarketEventRecord> eventMessage)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.marketEventRecordList = eventMessage;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddServerReplyNotify(UpdateMessage.UpdateType UpdateType, IList<ServerReplyMessage> serverReplyMessage, bool bulkMsg = false)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateType;
			updMsg.Account = this;
			updMsg.serverReplyMessageList = serverReplyMessage;
			updMsg.bulkMsg = bulkMsg;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		/// <summary>
		/// Queues a quote as a PriceStream update.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddQuoteNotify(Quote quote)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateMessage.UpdateType.PriceStream;
			updMsg.Account = this;
			updMsg.Quote = quote;

			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		/// <summary>
		/// Carries the request ID given by the caller together with the results.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddOrderRequestResultsNotify(String req, IList<OrderRequestResult> results)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.requestID = req;
			updMsg.type = UpdateMessage.UpdateType.OrderRequestResultsReply;
			updMsg.Account = this;
			updMsg.orderResultList = results;
			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		/// <summary>
		/// Queues a contract as a DistributePriceToAll update.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddDistributePriceNotify(Contract contract)
		{
			UpdateMessage updMsg = UpdateMessagePool.Instance.Checkout();
			updMsg.type = UpdateMessage.UpdateType.DistributePriceToAll;
			updMsg.Account = this;
			updMsg.contract = contract;

			if (NotifyQueue != null)
			{
				if (!NotifyQueue.TryAdd(updMsg))
				{
					logger.Log(LogLevel.Error, string.Format("Order Blocking Collection Full!!! size {0}", NotifyQueue.Count));
					NotifyQueue.Add(updMsg);
				}
			}
		}

		/// <summary>
		/// Follows the usual dispose pattern; the finalizer is suppressed once resources are
		/// released.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		~FxServerAccountInfo()
		{
			// Dispose(false) does nothing, since all the work sits under disposing.
			Dispose(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			// Disposes the error collection, the queue passed in at construction (which affects
			// any other holder of it) and all eight events.
			if (disposing)
			{
				if (Errors != null)
				{
					Errors.Dispose();
				}

				if (NotifyQueue != null)
				{
					NotifyQueue.Dispose();
				}

				OXGatewayLoginReplyEvent.Dispose();
				OXGatewayAccountUpdateEvent.Dispose();
				OXGatewayAccountSpreadUpdateEvent.Dispose();
				OXGatewayOpenPositionsUpdateEvent.Dispose();
				OXGatewayExistingOrdersUpdateEvent.Dispose();
				OXGatewayExecutedOrdersUpdateEvent.Dispose();
				OXGatewayCanceledOrdersUpdateEvent.Dispose();
				OXGatewayPriceUpdateUpdateEvent.Dispose();
			}
		}
	}    // class FxServerAccountInfo
}  // namespace
