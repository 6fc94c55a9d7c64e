namespace FxServerAdapter.Messages
{
	/// <summary>
	/// Service codes of server-to-client messages (IDDictionary TRADER_*_TYPE).
	/// </summary>
	public enum ServiceCodes : byte
	{
		System = IDDictionary.TRADER_SYSTEM_TYPE,
		Price = IDDictionary.TRADER_LIVE_PRICE_TYPE,
		Accounts = IDDictionary.TRADER_ACCOUNT_INFO_TYPE
	}

	/// <summary>
	/// Function codes of the price service (IDDictionary TRADER_LIVE_PRICE).
	/// </summary>
	public enum PriceFunctionCodes : byte
	{
		PriceUpdate = IDDictionary.TRADER_UPDATE_LIVE_PRICE,
		PriceSettingsUpdate = IDDictionary.TRADER_UPDATE_PRICE_SPREAD,
		PriceStreamData = IDDictionary.TRADER_UPDATE_STREAM_PRICE,
		NewPriceStreamData = IDDictionary.TRADER_UPDATE_STREAM_ORDERBOOK
	}
}
