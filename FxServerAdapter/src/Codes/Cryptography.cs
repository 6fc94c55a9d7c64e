namespace mCrypto
{
	/// <summary>
	/// Codes and wire names of the cancel, change-password and liquidation-history requests. The
	/// wire names are hidden in the original; each tag here is its own member name.
	/// </summary>
	public static class Cryptography
	{
		/// <summary>
		/// Both service codes are copied from IDDictionary, so changing a constant there moves
		/// these requests to another service code. They are const, so every assembly that reads
		/// them has to be rebuilt after such a change.
		/// </summary>
		public static class Services
		{
			public const byte UserMgmt = FxServerAdapter.IDDictionary.SERVER_IO_SERVICE_TYPE;
			public const byte Order = FxServerAdapter.IDDictionary.SERVER_ORDER_SERVICE_TYPE;
		}

		/// <summary>
		/// Each function code is meant to be read with a service code from Services. The same byte
		/// can appear under different services, so a code alone does not identify a request.
		/// </summary>
		public static class Functions
		{
			public const byte ChangePasswordRequest = FxServerAdapter.IDDictionary.SERVER_IO_REQUEST_CHANGE_PASSWORD;
			public const byte CancelOrderRequest = FxServerAdapter.IDDictionary.SERVER_ORDER_REQUEST_ORDER;
			/// <summary>
			/// This is the only literal code in this class. It does not follow IDDictionary, so a
			/// change there leaves this value as it is.
			/// </summary>
			public const byte CancelOrderRequestV2_4 = 15;
			public const byte GetLiquidationHistoryRequest = FxServerAdapter.IDDictionary.SERVER_IO_REQUEST_TRADES_LIQUIDATION;
		}

		/// <summary>
		/// Each tag's string equals its member name, so renaming a member without its string splits
		/// the two. Members are kept in ordinal order of their strings, which puts the Iso block
		/// between GroupCode and LiquidationMethod.
		/// </summary>
		public static class Tags
		{
			public const string AccountCode = "AccountCode";
			public const string AccountID = "AccountID";
			public const string Amount = "Amount";
			public const string ApplicationType = "ApplicationType";
			public const string AutoDeal = "AutoDeal";
			public const string BuySell = "BuySell";
			public const string Comment = "Comment";
			public const string ContractName = "ContractName";
			public const string ContractSize = "ContractSize";
			public const string DealType = "DealType";
			public const string Direct = "Direct";
			public const string FromDate = "FromDate";
			public const string GetAll = "GetAll";
			public const string GroupCode = "GroupCode";
			public const string IsoAccountCode = "IsoAccountCode";
			public const string IsoAccountID = "IsoAccountID";
			public const string IsoAction = "IsoAction";
			public const string IsoAmount = "IsoAmount";
			public const string IsoApplicationType = "IsoApplicationType";
			public const string IsoAutoDeal = "IsoAutoDeal";
			public const string IsoBuySell = "IsoBuySell";
			public const string IsoComment = "IsoComment";
			public const string IsoContractName = "IsoContractName";
			public const string IsoContractSize = "IsoContractSize";
			public const string IsoDealType = "IsoDealType";
			public const string IsoDirect = "IsoDirect";
			public const string IsoFromDate = "IsoFromDate";
			public const string IsoGetAll = "IsoGetAll";
			public const string IsoGroupCode = "IsoGroupCode";
			public const string IsoLiquidationMethod = "IsoLiquidationMethod";
			public const string IsoLiquidationRate = "IsoLiquidationRate";
			public const string IsoLiquidationRef = "IsoLiquidationRef";
			public const string IsoNewPassword = "IsoNewPassword";
			public const string IsoOCORef = "IsoOCORef";
			public const string IsoOldPassword = "IsoOldPassword";
			public const string IsoOrderRef = "IsoOrderRef";
			public const string IsoOrderType = "IsoOrderType";
			public const string IsoOverride = "IsoOverride";
			public const string IsoPID = "IsoPID";
			public const string IsoPasswordType = "IsoPasswordType";
			public const string IsoPrice = "IsoPrice";
			public const string IsoPriceLimit = "IsoPriceLimit";
			public const string IsoPriceStop = "IsoPriceStop";
			public const string IsoReply = "IsoReply";
			public const string IsoToDate = "IsoToDate";
			public const string IsoTrailingStopPips = "IsoTrailingStopPips";
			public const string IsoUserID = "IsoUserID";
			public const string IsoUserPW = "IsoUserPW";
			public const string IsoUserRole = "IsoUserRole";
			public const string LiquidationMethod = "LiquidationMethod";
			public const string LiquidationRate = "LiquidationRate";
			public const string LiquidationRef = "LiquidationRef";
			public const string NewPassword = "NewPassword";
			public const string OCORef = "OCORef";
			public const string OldPassword = "OldPassword";
			public const string OrderAction = "OrderAction";
			public const string OrderRef = "OrderRef";
			public const string Override = "Override";
			public const string PID = "PID";
			public const string Price = "Price";
			public const string PriceLimit = "PriceLimit";
			public const string PriceStop = "PriceStop";
			public const string Reply = "Reply";
			public const string ToDate = "ToDate";
			public const string TrailingStopPips = "TrailingStopPips";
			public const string Type = "Type";
			public const string UserID = "UserID";
			public const string UserPW = "UserPW";
			public const string UserRole = "UserRole";
			public const string VOrderType = "VOrderType";
		}
	}
}
