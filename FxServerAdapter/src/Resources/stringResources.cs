namespace FxServerAdapter
{
	/// <summary>
	/// Placeholder for a string table that is not in the tree: each member is its own name (with
	/// the format slots its callers fill), nothing decoded.
	/// </summary>
	public static class stringResources
	{
		public const string ExistingOrderTrigger = "ExistingOrderTrigger";
		public const string FailedToAcceptPost = "FailedToAcceptPost{0}";
		public const string IdxOfACO = "IdxOfACO{0}";
		public const string IdxOfAccounts = "IdxOfAccounts";
		public const string IdxOfApplicationRef = "IdxOfApplicationRef";
		public const string IdxOfApplicationType = "IdxOfApplicationType{0}";
		public const string IdxOfBS = "IdxOfBS{0}";
		public const string IdxOfComment = "IdxOfComment{0}";
		public const string IdxOfContractName = "IdxOfContractName{0}";
		public const string IdxOfContractSize = "IdxOfContractSize{0}";
		public const string IdxOfDealType = "IdxOfDealType{0}";
		public const string IdxOfLiquidationMethod = "IdxOfLiquidationMethod{0}";
		public const string IdxOfLiquidationRef = "IdxOfLiquidationRef{0}";
		public const string IdxOfLogin = "IdxOfLogin{0}";
		public const string IdxOfNAV = "IdxOfNAV";
		public const string IdxOfOCORefs = "IdxOfOCORefs{0}";
		public const string IdxOfOcoLimitGoodTill = "IdxOfOcoLimitGoodTill{0}";
		public const string IdxOfOcoLimitGoodTillTime = "IdxOfOcoLimitGoodTillTime{0}";
		public const string IdxOfOcoLimitPrice = "IdxOfOcoLimitPrice{0}";
		public const string IdxOfOcoStopGoodTill = "IdxOfOcoStopGoodTill{0}";
		public const string IdxOfOcoStopGoodTillTime = "IdxOfOcoStopGoodTillTime{0}";
		public const string IdxOfOcoStopPrice = "IdxOfOcoStopPrice{0}";
		public const string IdxOfOrderType = "IdxOfOrderType{0}";
		public const string IdxOfPostTime = "IdxOfPostTime{0}";
		public const string IdxOfRa = "IdxOfRa{0}";
		public const string IdxOfRp = "IdxOfRp{0}";
		public const string IdxOfServerOrderRef = "IdxOfServerOrderRef{0}";
		public const string IdxOfTrailingStopPips = "IdxOfTrailingStopPips{0}";
		public const string IdxOfgt = "IdxOfgt{0}";
		public const string IdxOfngt = "IdxOfngt{0}";
		public const string IdxOfodt = "IdxOfodt{0}";
		public const string IdxOfot = "IdxOfot{0}";
		public const string OrderType_Buy = "OrderType_Buy";
		public const string OrderType_Deleted = "OrderType_Deleted";
		public const string OrderType_Sell = "OrderType_Sell";
		public const string UnrecognizedLoginMessage = "UnrecognizedLoginMessage{0}";
		public const string gt_Friday = "gt_Friday";
		public const string gt_GTC = "gt_GTC";
		public const string gt_TodayEndOfDay = "gt_TodayEndOfDay";
		public const string ot_Limit = "ot_Limit";
		public const string ot_Stop = "ot_Stop";
	}

	/// <summary>
	/// Placeholder for a string table that is not in the tree: each member is its own name (with
	/// the format slots its callers fill), nothing decoded.
	/// </summary>
	public static class ErrorMessageConstants
	{
		public const string unableToResolveHostName = "unableToResolveHostName";
	}

	/// <summary>
	/// Placeholder for a string table that is not in the tree: each member is its own name (with
	/// the format slots its callers fill), nothing decoded.
	/// </summary>
	public static class ConstantsStringValues
	{
		public const string ANTI_ANALYTICS_REGEX_MAC_ADDRESS = "ANTI_ANALYTICS_REGEX_MAC_ADDRESS";
		public const string EMPTY_STRING = "EMPTY_STRING";
	}

	/// <summary>
	/// Placeholder for a string table that is not in the tree: each member is its own name (with
	/// the format slots its callers fill), nothing decoded.
	/// </summary>
	public static class FxServerResourceStringResources
	{
		public const string ContractNames = "ContractNames";
		public const string NeedApplyOldData = "NeedApplyOldData";
	}
}
