namespace ixroRo
{
	/// <summary>
	/// Sent as its number ("d" format), beside the literal "0" (open) and "2" (partial close) of
	/// the order builders; 3 is the example value AddEditOrderRequest gives.
	/// </summary>
	public enum LiquidationMethod
	{
		CancelExistingOrderCreateNewOCOOrder = 3
	}

	/// <summary>
	/// The news type arrives as its number.
	/// </summary>
	public enum NewsType
	{
		GENERAL = 0,
		STARTUP = 1
	}
}

namespace ixroRo.Security
{
}
