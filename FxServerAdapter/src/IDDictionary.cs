/*
 * Holds the integer codes of a messaging protocol. There is one set of service-type numbers for
 * each of three sides: server, trader and dealer. Under each type sits a block of operation codes
 * that starts again from 1. A message code therefore only has meaning once its service type and
 * its side's table are known, since the same number stands for different operations in different
 * blocks. The class has no state and no methods; every member is a public const int that callers
 * compare or switch on directly. Numbering has gaps, and two IO codes repeat values already used
 * in their block.
 */
using System;
using System.Security;

namespace FxServerAdapter
{
	/// <summary>
	/// Each member is a const, so the C# compiler copies the value into every assembly that uses
	/// it; a changed number takes effect there only after those assemblies are rebuilt, and both
	/// ends of a connection must use the same values.
	/// </summary>
	public class IDDictionary
	{
		// server service type
		public const int SERVER_LOGIN_SERVICE_TYPE = 1;
		/// <summary>
		/// Server service types run from 1 to 13 with no gaps, and each one selects the code block
		/// that applies; for example type 3 with code 2 reads as SERVER_CHAT_SEND_MSG_TO_DEALER,
		/// while type 5 with code 2 reads as SERVER_DEAL_ESTABLISH_DEAL.
		/// </summary>
		public const int SERVER_IO_SERVICE_TYPE = 2;
		public const int SERVER_CHAT_SERVICE_TYPE = 3;
		public const int SERVER_ORDER_SERVICE_TYPE = 4;
		public const int SERVER_DEAL_SERVICE_TYPE = 5;
		public const int SERVER_COD_SERVICE_TYPE = 6;
		public const int SERVER_WATCHDOG_SERVICE_TYPE = 7;
		public const int SERVER_HEARTBEAT_SERVICE_TYPE = 8;
		public const int SERVER_VERSION_SERVICE_TYPE = 9;
		/// <summary>
		/// SERVER_TEST_CONNECTION_SPEED lacks the _SERVICE_TYPE suffix but holds its place in the
		/// same 1 to 13 sequence, so no other server type may take 10.
		/// </summary>
		public const int SERVER_TEST_CONNECTION_SPEED = 10;
		public const int SERVER_NETWORK_SELECTOR_TYPE = 11;
		/// <summary>
		/// The codes for types 12 and 13 are declared at the end of the class; the LP codes under
		/// type 12 start at 16 rather than 1 and skip 19, while the exchange codes under type 13
		/// start at 1.
		/// </summary>
		public const int SERVER_LP_SERVICE_TYPE = 12;
		public const int SERVER_EXCHANGE_SERVICE_TYPE = 13;

		//-------------------------------------
		// login service 1
		//-------------------------------------
		public const int SERVER_LOGIN_LOGIN = 1;
		/// <summary>
		/// Login codes skip 4, so a login message carrying code 4 matches none of these constants.
		/// </summary>
		public const int SERVER_LOGIN_LOGOUT = 2;
		public const int SERVER_LOGIN_SESSIONTIMEOUT = 3;
		public const int SERVER_LOGIN_KEYEXHANGE = 5;
		public const int SERVER_LOGIN_PRICE_AGENT = 6;

		//--------------------------------------
		// network service 2
		//-------------------------------------
		// io
		public const int SERVER_IO_SEND_MSG_TO_TRADER = 1;
		/// <summary>
		/// IO is the largest block and is not contiguous: 19, 28, 39, 41 and 70 are unassigned, and
		/// above 69 only 71 to 73, 85 and 106 are used.
		/// </summary>
		public const int SERVER_IO_SEND_MSG_TO_DEALER = 2;
		public const int SERVER_IO_BROADCAST_TO_TRADER = 3;
		public const int SERVER_IO_BROADCAST_TO_DEALER = 4;
		/// <summary>
		/// The broadcast codes 3 to 5 address traders, dealers and everyone, and follow the two
		/// single-recipient send codes 1 and 2.
		/// </summary>
		public const int SERVER_IO_BROADCAST_TO_ALL = 5;
		public const int SERVER_IO_QUERY_CHATABLE_TRADERS = 6;
		public const int SERVER_IO_SEND_MSG_TO_TRADER_BACK_WITH_IP = 7;
		public const int SERVER_IO_REQUEST_TRADES = 8;
		/// <summary>
		/// Codes 9 to 11 (suffix _15) and 71 to 73 (suffix _18) form two parallel triples of
		/// working, execute and cancel order requests.
		/// </summary>
		public const int SERVER_IO_REQUEST_WORKING_ORDER_15 = 9;
		public const int SERVER_IO_REQUEST_EXECUTE_ORDER_15 = 10;
		public const int SERVER_IO_REQUEST_CANCEL_ORDER_15 = 11;
		public const int SERVER_IO_REQUEST_WORKING_ORDER_18 = 71;
		public const int SERVER_IO_REQUEST_EXECUTE_ORDER_18 = 72;
		public const int SERVER_IO_REQUEST_CANCEL_ORDER_18 = 73;
		/// <summary>
		/// These two history codes reuse 10 and 11, the values of
		/// SERVER_IO_REQUEST_EXECUTE_ORDER_15 and SERVER_IO_REQUEST_CANCEL_ORDER_15; a receiver
		/// cannot tell them apart by code alone, and a C# switch cannot list both names as separate
		/// case labels.
		/// </summary>
		public const int SERVER_IO_REQUEST_EXECUTE_ORDER_HISTORY_18 = 10;
		public const int SERVER_IO_REQUEST_CANCEL_ORDER_HISTORY_18 = 11;
		/// <summary>
		/// Check-login has its own response code, 13, next to the request code 12, so the reply is
		/// recognised by a distinct code rather than by echoing the request's code.
		/// </summary>
		public const int SERVER_IO_REQUEST_CHECK_LOGIN = 12;
		public const int SERVER_IO_RESPONSE_CHECK_LOGIN = 13;
		public const int SERVER_IO_REQUEST_ALERT_ORDER = 14;
		public const int SERVER_IO_LOG_TO_DB = 15;
		/// <summary>
		/// Traders request chat history with 16 and 17 (dates, logs), and dealers with 18, 20 and
		/// 21 (dates, clients, logs), skipping 19; the history list types further down hold
		/// matching CHAT_HISTORY_RETURN codes for each side.
		/// </summary>
		public const int SERVER_IO_TRADER_REQUEST_CHAT_HIST_DATES = 16;
		public const int SERVER_IO_TRADER_REQUEST_CHAT_HIST_LOGS = 17;
		public const int SERVER_IO_DEALER_REQUEST_CHAT_HIST_DATES = 18;
		public const int SERVER_IO_DEALER_REQUEST_CHAT_HIST_CLIENTS = 20;
		public const int SERVER_IO_DEALER_REQUEST_CHAT_HIST_LOGS = 21;
		public const int SERVER_IO_REPORT_ERRORS = 22;
		public const int SERVER_IO_REPORT_PROCESS_TIME = 23;
		public const int SERVER_IO_REQUEST_LIVEPRICE = 24;
		public const int SERVER_IO_REQUEST_CUSTOMER_ACCOUNT = 25;
		public const int SERVER_IO_TRADER_REQUEST_CUSTOMER_BALANCE = 26;
		public const int SERVER_IO_DEALER_REQUEST_CUSTOMER_BALANCE = 27;
		/// <summary>
		/// Margin checks for deals (29) and for orders (30) use separate codes; 28 is unassigned.
		/// </summary>
		public const int SERVER_IO_CHECK_CUSTOMER_MARGIN_DEAL = 29;
		public const int SERVER_IO_CHECK_CUSTOMER_MARGIN_ORDER = 30;
		/// <summary>
		/// Open-deal, liquidation and history trade requests (31 to 33) are distinct from the
		/// general SERVER_IO_REQUEST_TRADES at 8.
		/// </summary>
		public const int SERVER_IO_REQUEST_TRADES_OPEN_DEAL = 31;
		public const int SERVER_IO_REQUEST_TRADES_LIQUIDATION = 32;
		public const int SERVER_IO_REQUEST_TRADES_HISTORY = 33;
		public const int SERVER_IO_SEND_MSG_TO_RELATIVE_TRADER = 34;
		public const int SERVER_IO_INVOKE_RELATIVE_TRADER_ORDER_REQUEST = 35;
		public const int SERVER_IO_REQUEST_UNCOMPLETEDDEAL = 36;
		/// <summary>
		/// Uncompleted deals use three consecutive codes: request 36, execute 37 and auto-execute
		/// 38.
		/// </summary>
		public const int SERVER_IO_EXECUTE_UNCOMPLETEDDEAL = 37;
		public const int SERVER_IO_AUTO_EXECUTE_UNCOMPLETEDDEAL = 38;
		public const int SERVER_IO_REQUEST_OPEN_DEAL_DETAIL_FLOATING = 40;
		public const int SERVER_IO_REQUEST_NEWS = 42;
		public const int SERVER_IO_REQUEST_AUTO_DEAL_LIST = 43;
		public const int SERVER_IO_REQUEST_PRICE_SPREAD_LIST = 44;
		public const int SERVER_IO_REQUEST_UPDATE_ITEM_SETTING = 45;
		public const int SERVER_IO_REQUEST_CHANGE_PASSWORD = 46;
		public const int SERVER_IO_REQUEST_DEPOSIT_WITHDRAWAL = 47;
		public const int SERVER_IO_CHECK_ALERT_MESSAGE = 48;
		public const int SERVER_IO_REQUEST_AUTO_LOCK_OR_CUT = 49;
		public const int SERVER_IO_REQUEST_MARGIN_ALERT = 50;
		public const int SERVER_IO_REQUEST_BANK_INFORMATION = 51;
		public const int SERVER_IO_MANUAL_PRICE_INPUT = 52;
		/// <summary>
		/// The CHECK_UPDATED codes 53 and 54 are followed by the DISTRIBUTE family 55 to 60, one
		/// code each for live price, balance, open deal, and working, executed and cancelled
		/// orders.
		/// </summary>
		public const int SERVER_IO_CHECK_UPDATED_BALANCE = 53;
		public const int SERVER_IO_CHECK_UPDATED_ORDER = 54;
		public const int SERVER_IO_DISTRIBUTE_LIVE_PRICE = 55;
		public const int SERVER_IO_DISTRIBUTE_UPDATED_BALANCE = 56;
		public const int SERVER_IO_DISTRIBUTE_UPDATED_OPEN_DEAL = 57;
		public const int SERVER_IO_DISTRIBUTE_UPDATED_WORKING_ORDER = 58;
		public const int SERVER_IO_DISTRIBUTE_UPDATED_EXECUTE_ORDER = 59;
		public const int SERVER_IO_DISTRIBUTE_UPDATED_CANCEL_ORDER = 60;
		public const int SERVER_IO_REQUEST_RESET_ALERT_ORDER = 61;
		public const int SERVER_IO_FORCE_DUPLICATE_LOGOUT = 62;
		public const int SERVER_IO_REQUEST_COMPANY_TERMS = 63;
		public const int SERVER_IO_REQUEST_WITHDRAWAL_LIST = 64;
		public const int SERVER_IO_REQUEST_ALL_TRADING_SETTING = 65;
		public const int SERVER_IO_REQUEST_REPORT_GROUP_CONTRACT_SETTING = 66;
		/// <summary>
		/// Dealers request the online-trader list with 67 and update it with 68.
		/// </summary>
		public const int SERVER_IO_DEALER_REQUEST_ONLINE_TRADERS = 67;
		public const int SERVER_IO_DEALER_UPDATE_ONLINE_TRADERS = 68;
		public const int SERVER_IO_TRADE_STATION_LOGIN = 69;
		/// <summary>
		/// Values 85 and 106 stand apart from the contiguous run, so a new IO code has to avoid
		/// them as well as every gap-free value below 70.
		/// </summary>
		public const int SERVER_IO_REQUEST_PID_AND_SERVERID_MAPPING = 85;
		public const int SERVER_IO_REQUEST_UPDATE_PRICE_ALERT = 106;

		//-------------------------
		// chat service 3
		//-------------------------
		public const int SERVER_CHAT_REQUEST_CHAT = 1;
		/// <summary>
		/// Chat codes run from 1 to 22 but skip 19.
		/// </summary>
		public const int SERVER_CHAT_SEND_MSG_TO_DEALER = 2;
		public const int SERVER_CHAT_SEND_MSG_TO_TRADER = 3;
		public const int SERVER_CHAT_ESTABLISH_CHAT = 4;
		public const int SERVER_CHAT_DIRECT_ESTABLISH_CHAT = 5;
		public const int SERVER_CHAT_REQUEST_QUEUE = 6;
		/// <summary>
		/// End-message and interrupt codes interleave by side: end to dealer 7, interrupt to dealer
		/// 8, end to trader 9, interrupt to trader 10.
		/// </summary>
		public const int SERVER_CHAT_SEND_END_MSG_TO_DEALER = 7;
		public const int SERVER_CHAT_SEND_INTERRUPT_TO_DEALER = 8;
		public const int SERVER_CHAT_SEND_END_MSG_TO_TRADER = 9;
		public const int SERVER_CHAT_SEND_INTERRUPT_TO_TRADER = 10;
		public const int SERVER_CHAT_SEND_END_CHAT_FROM_TRADER = 11;
		public const int SERVER_CHAT_SEND_END_CHAT_FROM_DEALER = 12;
		public const int SERVER_CHAT_SEND_HOLD_CHAT_FROM_DEALER = 13;
		public const int SERVER_CHAT_CLEAR_ALL = 14;
		public const int SERVER_CHAT_TRADER_ABORT = 15;
		public const int SERVER_CHAT_REPLY_IP = 16;
		/// <summary>
		/// Reply codes also pair by side: interrupt replies 17 (from trader) and 18 (from dealer),
		/// and send replies 20 and 21.
		/// </summary>
		public const int SERVER_CHAT_REPLY_INTERRUPT_FROM_TRADER = 17;
		public const int SERVER_CHAT_REPLY_INTERRUPT_FROM_DEALER = 18;
		public const int SERVER_CHAT_REPLY_SEND_FROM_TRADER = 20;
		public const int SERVER_CHAT_REPLY_SEND_FROM_DEALER = 21;
		public const int SERVER_CHAT_NOTIFY_NO_DEALER = 22;

		//-------------------
		//  deal service 5
		//-------------------
		public const int SERVER_DEAL_REQUEST_DEAL = 1;
		/// <summary>
		/// Deal codes 1 to 14 line up number for number with the order codes below, for example 2
		/// ESTABLISH, 8 TRADER_ABORT and 13 approval request; only deal defines 15 and 16.
		/// </summary>
		public const int SERVER_DEAL_ESTABLISH_DEAL = 2;
		public const int SERVER_DEAL_SEND_MSG_TO_TRADER = 3;
		public const int SERVER_DEAL_REQUEST_QUEUE = 4;
		public const int SERVER_DEAL_SEND_END_DEAL_FROM_TRADER = 5;
		public const int SERVER_DEAL_SEND_END_DEAL_FROM_DEALER = 6;
		public const int SERVER_DEAL_CLEAR_ALL = 7;
		public const int SERVER_DEAL_TRADER_ABORT = 8;
		public const int SERVER_DEAL_SEND_HOLD_DEAL_FROM_DEALER = 9;
		public const int SERVER_DEAL_NOTIFY_NO_DEALER = 10;
		public const int SERVER_DEAL_INPUT_BY_DEALER = 11;
		public const int SERVER_DEAL_INPUT_TO_DB_BY_DEALER = 12;
		public const int SERVER_DEAL_REQUEST_DEAL_APPROVAL = 13;
		public const int SERVER_DEAL_SEND_APPROVAL_MSG = 14;
		public const int SERVER_DEAL_UPD_UNSUCCESS_DEAL_LOG = 15;
		public const int SERVER_DEAL_REQUEST_MULTIPLE_LIQUIDATE = 16;

		//-------------------
		// order service 4
		//-------------------
		public const int SERVER_ORDER_REQUEST_ORDER = 1;
		/// <summary>
		/// Declared after the deal block even though its service type, 4, is lower; the order of
		/// declaration has no effect on any value.
		/// </summary>
		public const int SERVER_ORDER_ESTABLISH_ORDER = 2;
		public const int SERVER_ORDER_SEND_MSG_TO_TRADER = 3;
		public const int SERVER_ORDER_REQUEST_QUEUE = 4;
		public const int SERVER_ORDER_SEND_END_ORDER_FROM_TRADER = 5;
		public const int SERVER_ORDER_SEND_END_ORDER_FROM_DEALER = 6;
		public const int SERVER_ORDER_CLEAR_ALL = 7;
		public const int SERVER_ORDER_TRADER_ABORT = 8;
		public const int SERVER_ORDER_SEND_HOLD_ORDER_FROM_DEALER = 9;
		public const int SERVER_ORDER_NOTIFY_NO_DEALER = 10;
		public const int SERVER_ORDER_INPUT_BY_DEALER = 11;
		public const int SERVER_ORDER_INPUT_TO_DB_BY_DEALER = 12;
		public const int SERVER_ORDER_REQUEST_ORDER_APPROVAL = 13;
		public const int SERVER_ORDER_SEND_APPROVAL_MSG = 14;

		//-------------------
		// User logout and delete dictionary when client quit
		// cod service 6   cod - client online disconnect
		//-------------------
		public const int SERVER_COD_CLEAR_DEALER = 1;
		public const int SERVER_COD_CLEAR_TRADER = 2;
		/// <summary>
		/// Each service has its own NOTIFY_NO_DEALER value: 22 in chat, 10 in deal and order, and 3
		/// here.
		/// </summary>
		public const int SERVER_COD_NOTIFY_NO_DEALER = 3;

		//-------------------
		// watchdog service 7
		//-------------------
		public const int GET_SERVER_CONNECTION_INFO = 1;
		/// <summary>
		/// These two codes lack the SERVER_ prefix but are numbered inside the watchdog service
		/// (type 7) only.
		/// </summary>
		public const int CHECK_CONNECTION_SPEED = 2;

		//********************************
		// trader service string constant
		//********************************

		// trader type
		public const int TRADER_LOGIN_SERVICE_TYPE = 1;
		/// <summary>
		/// Trader types share names with server types for 1 to 5, but from 6 on the same number
		/// means different things; for example trader 6 is TRADER_SYSTEM_TYPE while server 6 is
		/// SERVER_COD_SERVICE_TYPE, so a type number must be read against the right table.
		/// </summary>
		public const int TRADER_IO_SERVICE_TYPE = 2;
		public const int TRADER_CHAT_SERVICE_TYPE = 3;
		public const int TRADER_ORDER_SERVICE_TYPE = 4;
		public const int TRADER_DEAL_SERVICE_TYPE = 5;
		public const int TRADER_SYSTEM_TYPE = 6;
		public const int TRADER_LIVE_PRICE_TYPE = 7;
		public const int TRADER_HISTORY_LIST_TYPE = 8;
		public const int TRADER_HEARTBEAT_TYPE = 9;
		public const int TRADER_ACCOUNT_INFO_TYPE = 10;
		public const int TRADER_NEWS_LIST_TYPE = 11;
		public const int TRADER_PENDING_LIST_TYPE = 12;
		public const int TRADER_BANK_INFORMATION_TYPE = 13;
		public const int TRADER_NETWORK_SELECTOR_TYPE = 14;
		public const int TRADER_COMPANY_INFORMATION_TYPE = 15;
		public const int TRADER_WITHDRAWAL_LIST_TYPE = 16;
		public const int TRADER_AE_TRADE_SETTING_TYPE = 17;
		public const int TRADER_WATCHLIST_TYPE = 18;
		/// <summary>
		/// Trader type 19 is unassigned; the price alert type takes 20.
		/// </summary>
		public const int TRADER_PRICE_ALERT_TYPE = 20;


		//------------------
		// trader code
		//------------------

		// trader login
		public const int TRADER_REQUEST_LOGIN_RETURN = 1;

		//----------------
		// TRADER_IO
		//-----------------
		public const int TRADER_RECEIVE_SERVER_SETTINGS = 1;
		public const int TRADER_RECEIVE_CUSTOMERS_LIST = 2;

		//-----------------
		// TRADER_CHAT
		//-----------------
		public const int TRADER_REQUEST_CHAT_RETURN = 1;
		/// <summary>
		/// Trader chat codes run from 1 to 13 without gaps.
		/// </summary>
		public const int TRADER_RECEIVE_DEALER_ESTABLISH_CHAT = 2;
		public const int TRADER_RECEIVE_CHAT_MSG = 3;
		public const int TRADER_RECEIVE_CHAT_END_MSG = 4;
		public const int TRADER_RECEIVE_END_CHAT = 5;
		public const int TRADER_RECEIVE_CHAT_INTERRUPT = 6;
		public const int TRADER_RECEIVE_CHAT_HOLD = 7;
		public const int TRADER_RECEIVE_DEALER_DIRECT_CHAT = 8;
		public const int TRADER_RECEIVE_SERVER_END_MSG = 9;
		public const int TRADER_RECEIVE_CHAT_DEALER_UNAVAILABLE = 10;
		public const int TRADER_RECEIVE_SERVER_INTERRUPT_REPLY_MSG = 11;
		public const int TRADER_RECEIVE_SERVER_SEND_REPLY_MSG = 12;
		public const int TRADER_RECEIVE_CHAT_MSG_RETURN = 13;

		//-----------------
		// TRADER_DEAL
		//-----------------
		public const int TRADER_REQUEST_DEAL_RETURN = 1;
		/// <summary>
		/// Trader deal codes 1 to 6 match trader order codes 1 to 6 step for step; deal adds 7,
		/// which pairs by name with the server deal code 16 for multiple liquidation.
		/// </summary>
		public const int TRADER_RECEIVE_DEALER_ESTABLISH_DEAL = 2;
		public const int TRADER_RECEIVE_DEAL_MSG = 3;
		public const int TRADER_RECEIVE_END_DEAL = 4;
		public const int TRADER_RECEIVE_DEAL_HOLD = 5;
		public const int TRADER_RECEIVE_DEAL_DEALER_UNAVAILABLE = 6;
		public const int TRADER_RECEIVE_MULTIPLE_LIQUIDATE_RETURN = 7;

		//-----------------
		// TRADER_ORDER
		//-----------------
		public const int TRADER_REQUEST_ORDER_RETURN = 1;
		public const int TRADER_RECEIVE_DEALER_ESTABLISH_ORDER = 2;
		public const int TRADER_RECEIVE_ORDER_MSG = 3;
		public const int TRADER_RECEIVE_END_ORDER = 4;
		public const int TRADER_RECEIVE_ORDER_HOLD = 5;
		public const int TRADER_RECEIVE_ORDER_DEALER_UNAVAILABLE = 6;

		//----------------
		// TRADER_SYSTEM
		//----------------
		public const int TRADER_SHOW_SYSTEM_MSG = 1;
		public const int TRADER_SHOW_ALERT_MSG = 2;
		/// <summary>
		/// System code 3 is unassigned; this code pairs by name with
		/// SERVER_IO_REQUEST_PID_AND_SERVERID_MAPPING (85).
		/// </summary>
		public const int TRADER_RECEIVE_PID_AND_SERVERID_MAPPING = 4;

		//-----------------
		// TRADER_LIVE_PRICE
		//-----------------
		public const int TRADER_UPDATE_LIVE_PRICE = 1;
		/// <summary>
		/// Live-price codes use only 1, 3, 4 and 6; 2 and 5 are unassigned under this type.
		/// </summary>
		public const int TRADER_UPDATE_PRICE_SPREAD = 3;
		public const int TRADER_UPDATE_STREAM_PRICE = 4;
		public const int TRADER_UPDATE_STREAM_ORDERBOOK = 6;

		//-----------------
		// TRADER_ACCOUNT_INFO
		//-----------------
		public const int TRADER_UPDATE_ACCOUNT_INFO = 1;

		//-----------------
		// TRADER_HISTORY_LIST_TYPE
		//-----------------
		public const int TRADER_TRADES_HISTORY = 1;
		public const int TRADER_WORKING_ORDER_HISTORY = 2;
		public const int TRADER_EXECUTE_ORDER_HISTORY = 3;
		public const int TRADER_CANCEL_ORDER_HISTORY = 4;
		public const int TRADER_CHAT_HISTORY_RETURN_DATES = 5;
		public const int TRADER_CHAT_HISTORY_RETURN_LOGS = 6;
		/// <summary>
		/// Open-deal and liquidation lists each have a plain, an interest and a delete code, at
		/// 7/9/11 for open deals and 8/10/12 for liquidations.
		/// </summary>
		public const int TRADER_TRADES_OPEN_DEAL = 7;
		public const int TRADER_TRADES_LIQUIDATION = 8;
		public const int TRADER_TRADES_OPEN_DEAL_INTEREST = 9;
		public const int TRADER_TRADES_LIQUIDATION_INTEREST = 10;
		public const int TRADER_TRADES_DELETE_OPEN_DEAL = 11;
		public const int TRADER_TRADES_DELETE_LIQUIDATION = 12;
		public const int TRADER_MARKET_EVENT = 13;

		//-----------------
		// TRADER_NEWS_LIST_TYPE
		//-----------------
		public const int TRADER_NEWS_HISTORY = 1;

		//-----------------
		// TRADER_PENDING_LIST_TYPE
		//-----------------
		public const int TRADER_PENDING_LIST_HISTORY = 1;

		//-----------------
		// TRADER_BANK_INFORMATION_TYPE
		//-----------------
		public const int TRADER_BANK_INFORMATION = 1;

		//-----------------
		// TRADER_NETWORK_SELECTOR_TYPE
		//-----------------
		public const int TRADER_RECEIVE_CONNECTION_INFO = 1;

		//--------------------
		// TRADER_COMPANY_INFORMATION
		//--------------------
		public const int TRADER_COMPANY_INFORMATION = 1;

		//--------------------
		// TRADER_WITHDRAWAL_HISTORY
		//--------------------
		public const int TRADER_WITHDRAWAL_HISTORY = 1;

		//----------------------
		// TRADER_PRICE_ALERT
		//----------------------
		public const int TRADER_RECEIVE_PRICE_ALERT = 1;
		/// <summary>
		/// The four price-alert codes are numbered from 1 under TRADER_PRICE_ALERT_TYPE (20).
		/// </summary>
		public const int TRADER_UPDATE_PRICE_ALERT = 2;
		public const int TRADER_REMOVE_PRICE_ALERT = 3;
		public const int TRADER_ALERT_PRICE_ALERT = 4;
		//********************************
		// dealer service string constant
		//********************************

		// dealer type
		public const int DEALER_LOGIN_SERVICE_TYPE = 1;
		/// <summary>
		/// Dealer types skip 13 and stop at 16; 14 is the network selector as on the trader side,
		/// but 12, 15 and 16 name different things than the trader types with those numbers.
		/// </summary>
		public const int DEALER_IO_SERVICE_TYPE = 2;
		public const int DEALER_CHAT_SERVICE_TYPE = 3;
		public const int DEALER_ORDER_SERVICE_TYPE = 4;
		public const int DEALER_DEAL_SERVICE_TYPE = 5;
		public const int DEALER_SYSTEM_TYPE = 6;
		public const int DEALER_LIVE_PRICE_TYPE = 7;
		public const int DEALER_HISTORY_LIST_TYPE = 8;
		public const int DEALER_HEARTBEAT_TYPE = 9;
		public const int DEALER_ACCOUNT_INFO_TYPE = 10;
		public const int DEALER_NEWS_LIST_TYPE = 11;
		public const int DEALER_AUTO_DEAL_LIST_TYPE = 12;
		public const int DEALER_NETWORK_SELECTOR_TYPE = 14;
		public const int DEALER_TRADE_SETTING_TYPE = 15;
		public const int DEALER_TS_LOGIN_SERVICE_TYPE = 16;

		//-----------------
		// dealer login
		//-----------------
		public const int DEALER_REQUEST_LOGIN_RETURN = 1;

		//-----------------
		// DEALER_IO
		//-----------------
		public const int DEALER_RECEIVE_SERVER_SETTINGS = 1;
		public const int DEALER_RECEIVE_CUSTOMERS_LIST = 2;
		public const int DEALER_RECEIVE_GROUPS_LIST = 3;
		/// <summary>
		/// Dealer IO code 4 is unassigned.
		/// </summary>
		public const int DEALER_RECEIVE_UNCOMPLETEDDEAL_STATUS = 5;
		//-----------------
		// DEALER_CHAT
		//-----------------
		public const int DEALER_RECEIVE_CHAT_QUEUE = 1;
		/// <summary>
		/// Dealer chat codes run from 1 to 12 without gaps and do not share numbering with the
		/// trader chat codes.
		/// </summary>
		public const int DEALER_RECEIVE_ESTABLISH_CHAT_RETURN = 2;
		public const int DEALER_RECEIVE_DIRECT_CHAT_RETURN = 3;
		public const int DEALER_RECEIVE_CHAT_MSG = 4;
		public const int DEALER_RECEIVE_CHAT_END_MSG = 5;
		public const int DEALER_RECEIVE_END_CHAT = 6;
		public const int DEALER_RECEIVE_CHAT_INTERRUPT = 7;
		public const int DEALER_RECEIVE_CHATABLE_TRADER_LIST = 8;
		public const int DEALER_RECEIVE_SERVER_END_MSG = 9;
		public const int DEALER_RECEIVE_SERVER_INTERRUPT_REPLY_MSG = 10;
		public const int DEALER_RECEIVE_SERVER_SEND_REPLY_MSG = 11;
		public const int DEALER_RECEIVE_CHAT_MSG_RETURN = 12;

		//-----------------
		// DEALER_DEAL
		//-----------------
		public const int DEALER_RECEIVE_DEAL_QUEUE = 1;
		public const int DEALER_RECEIVE_ESTABLISH_DEAL_RETURN = 2;
		public const int DEALER_RECEIVE_END_DEAL = 3;
		/// <summary>
		/// This code is 4 under the deal type and is separate from
		/// DEALER_RECEIVE_DIRECT_CHAT_RETURN, which is 3 under the chat type.
		/// </summary>
		public const int DEALER_RECEIVE_DIRECT_CHAT_RETURN_FROM_DEAL = 4;
		public const int DEALER_RECEIVE_DEAL_OVERRIDE = 5;
		public const int DEALER_RECEIVE_DEAL_DIRECT_OVERRIDE = 6;

		//-----------------
		// DEALER_ORDER
		//-----------------
		public const int DEALER_RECEIVE_ORDER_QUEUE = 1;
		/// <summary>
		/// Dealer order codes follow the dealer deal codes but have no direct-chat entry, so the
		/// override codes come one lower: order 4 and 5 against deal 5 and 6.
		/// </summary>
		public const int DEALER_RECEIVE_ESTABLISH_ORDER_RETURN = 2;
		public const int DEALER_RECEIVE_END_ORDER = 3;
		public const int DEALER_RECEIVE_ORDER_OVERRIDE = 4;
		public const int DEALER_RECEIVE_ORDER_DIRECT_OVERRIDE = 5;

		//----------------
		// DEALER_SYSTEM
		//----------------
		public const int DEALER_SHOW_SYSTEM_MSG = 1;
		/// <summary>
		/// Dealer system codes run 1 to 3 and differ in meaning from the trader system codes with
		/// the same numbers.
		/// </summary>
		public const int DEALER_RECEIVE_ZERO_BALANCE_RETURN = 2;
		public const int DEALER_MANUAL_EXECUTE_ORDER_MODE = 3;


		//-----------------
		// DEALER_LIVE_PRICE
		//-----------------
		public const int DEALER_UPDATE_LIVE_PRICE = 1;
		/// <summary>
		/// Dealer live-price codes use 1 and 2, whereas the trader live-price codes use 1, 3, 4 and
		/// 6.
		/// </summary>
		public const int DEALER_UPDATE_CLIENT_CONTRACT_SETTING = 2;

		//-----------------
		// DEALER_ACCOUNT INFO
		//-----------------
		public const int DEALER_UPDATE_ACCOUNT_INFO = 1;

		//-----------------
		// DEALER_HISTORY_LIST
		//-----------------
		public const int DEALER_TRADES_HISTORY = 1;
		/// <summary>
		/// Dealer history codes add an alert-order code (5) and a chat clients list (7) to the
		/// trader sequence. This shifts the open-deal and liquidation groups to 9/11/13 and
		/// 10/12/14, and reset alert order ends the list at 15.
		/// </summary>
		public const int DEALER_WORKING_ORDER_HISTORY = 2;
		public const int DEALER_EXECUTE_ORDER_HISTORY = 3;
		public const int DEALER_CANCEL_ORDER_HISTORY = 4;
		public const int DEALER_UPDATE_ALERT_ORDER = 5;
		public const int DEALER_CHAT_HISTORY_RETURN_DATES = 6;
		public const int DEALER_CHAT_HISTORY_RETURN_CLIENTS = 7;
		public const int DEALER_CHAT_HISTORY_RETURN_LOGS = 8;
		public const int DEALER_TRADES_OPEN_DEAL = 9;
		public const int DEALER_TRADES_LIQUIDATION = 10;
		public const int DEALER_TRADES_OPEN_DEAL_INTEREST = 11;
		public const int DEALER_TRADES_LIQUIDATION_INTEREST = 12;
		public const int DEALER_TRADES_DELETE_OPEN_DEAL = 13;
		public const int DEALER_TRADES_DELETE_LIQUIDATION = 14;
		public const int DEALER_RESET_ALERT_ORDER = 15;


		//-----------------
		// DEALER_NEWS_LIST_TYPE
		//-----------------
		public const int DEALER_RECEIVE_END_NEWS = 1;
		/// <summary>
		/// Dealer news starts with an end-news code at 1, so its history code is 2, whereas
		/// TRADER_NEWS_HISTORY is 1.
		/// </summary>
		public const int DEALER_NEWS_HISTORY = 2;

		//-----------------
		// DEALER_AUTO_DEAL statistics list type
		//-----------------
		public const int DEALER_AUTO_DEAL_HISTROY = 1;

		//-----------------
		// DEALER_NETWORK_SELECTOR_TYPE
		//-----------------
		public const int DEALER_RECEIVE_CONNECTION_INFO = 1;

		//--------------------
		// DEALER_TRADES_SETTING
		//--------------------
		public const int DEALER_UPDATE_TRADE_SETTING = 1;

		//---------------------
		// DEALER_TS_LOGIN_SERVICE_TYPE
		//---------------------
		public const int DEALER_REQUEST_TS_LOGIN_RETURN = 1;
		/// <summary>
		/// After the first return code, 2 to 8 each name one kind of data: account, spread, open
		/// positions, working, executed and cancelled orders, and live price.
		/// </summary>
		public const int DEALER_REQUEST_TS_LOGIN_ACCOUNT_RETURN = 2;
		public const int DEALER_REQUEST_TS_LOGIN_ACCOUNT_SPREAD_RETURN = 3;
		public const int DEALER_REQUEST_TS_LOGIN_OPEN_POSITION_RETURN = 4;
		public const int DEALER_REQUEST_TS_LOGIN_WORKING_ORDER_RETURN = 5;
		public const int DEALER_REQUEST_TS_LOGIN_EXECUTED_ORDER_RETURN = 6;
		public const int DEALER_REQUEST_TS_LOGIN_CANCELED_ORDER_RETURN = 7;
		public const int DEALER_REQUEST_TS_LOGIN_LIVE_PRICE_RETURN = 8;

		///****************
		/// Exchange SERVICE Type (Added on 20150608)
		public const int SERVER_EXCHANGE_HEDGE_ORDER = 1;
		/// <summary>
		/// Exchange codes are numbered from 1 under SERVER_EXCHANGE_SERVICE_TYPE (13).
		/// </summary>
		public const int SERVER_EXCHANGE_ESTABLISH_ORDER = 2;

		///*******************
		/// LP SERVICE Type (Added on 20150624)
		//----------------------------
		/// Since: 20150624
		/// LP BROKER CONNECTION STATUS REQUEST Type
		/// Description: use this protocol, user can listing current LP account login status
		//-----------------------------
		public const int SERVER_LP_REQUEST_BROKER_CONNECTION_STATUS = 16;   

		//-----------------------------
		/// Since: 20150624
		/// LP BROKER NET POSITION REQUEST Type
		/// Description: use this protocol, user can listing in brokerage net position ( listing in LP login info)
		//-----------------------------
		public const int SERVER_LP_REQUEST_BROKER_NET_POSITION = 17;

		//-----------------------------
		/// Since: 20150626
		/// LP BROKER TRADE REQUEST Type
		/// Description: use this protocol, request brokerage trade history ( listing in View FX trade by broker)
		//-----------------------------
		public const int SERVER_LP_REQUEST_BROKER_TRADE_REQUEST = 18;

		//-----------------------------
		/// Since: 20150626
		/// LP MATCH BROKER POSITION Type
		/// Description: use this protocol, request brokerage and close brokerage position
		//-----------------------------
		public const int SERVER_LP_REQUEST_BROKER_MATCH_POSITION = 20;
	}
}
