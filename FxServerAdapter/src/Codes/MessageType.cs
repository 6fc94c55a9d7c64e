namespace FxServerAdapter
{
	/// <summary>
	/// Service codes of client-to-server messages (IDDictionary SERVER_*).
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// The values come from IDDictionary, and FxServerAccountInfo casts them to int to use as
		/// service codes. A change to those constants changes what is sent.
		/// </summary>
		NormalService = IDDictionary.SERVER_LOGIN_SERVICE_TYPE,
		StatusReport = IDDictionary.SERVER_TEST_CONNECTION_SPEED,
		NonSTPService = IDDictionary.SERVER_EXCHANGE_SERVICE_TYPE
	}

	public enum NonSTP_FunctionCodes
	{
		NewOrderRequest = IDDictionary.SERVER_EXCHANGE_HEDGE_ORDER
	}

	public static class FxServerMessage
	{
		/// <summary>
		/// LogOut and Session_Timeout are sent under MessageType.NormalService. FxServerAccountInfo
		/// sends every other code here under the literal service 2.
		/// </summary>
		public enum NormalFunctionCodes
		{
			LogOut = IDDictionary.SERVER_LOGIN_LOGOUT,
			Session_Timeout = IDDictionary.SERVER_LOGIN_SESSIONTIMEOUT,
			ExecutedOrderHistoryRequest = IDDictionary.SERVER_IO_REQUEST_EXECUTE_ORDER_HISTORY_18,
			CancelledOrderHistoryRequest = IDDictionary.SERVER_IO_REQUEST_CANCEL_ORDER_HISTORY_18,
			DepositWithdrawalRequest = IDDictionary.SERVER_IO_REQUEST_DEPOSIT_WITHDRAWAL,
			RequestCompanyBanksInformation = IDDictionary.SERVER_IO_REQUEST_BANK_INFORMATION,
			RequestCompanyTerms = IDDictionary.SERVER_IO_REQUEST_COMPANY_TERMS,
			RequestWithdrawStatus = IDDictionary.SERVER_IO_REQUEST_WITHDRAWAL_LIST,
			RequestSignOnNotification = IDDictionary.SERVER_IO_TRADE_STATION_LOGIN,
			RequestPIDtoServerIDMapping = IDDictionary.SERVER_IO_REQUEST_PID_AND_SERVERID_MAPPING,
			PriceAlertRequest = IDDictionary.SERVER_IO_REQUEST_UPDATE_PRICE_ALERT
		}

		/// <summary>
		/// FxServerAccountInfo sends this code under the literal service 5, not under a MessageType
		/// value.
		/// </summary>
		public enum LimitPrice_FunctionCodes
		{
			LiquidateAll = IDDictionary.SERVER_DEAL_REQUEST_MULTIPLE_LIQUIDATE
		}

		public enum StatusReportFunctionCodes
		{
			SpeedTestReply = IDDictionary.CHECK_CONNECTION_SPEED
		}
	}

	/// <summary>
	/// Keys of the heartbeat and speed-test messages.
	/// </summary>
	public static class CustomFixKey
	{
		/// <summary>
		/// These strings are message keys, so changing their text changes the key that is read or
		/// written.
		/// </summary>
		public const string ServerTimestamp = "ServerTimestamp";
		public const string TradeDate = "TradeDate";
		public const string SpeedTestQueue = "SpeedTestQueue";
	}
}
