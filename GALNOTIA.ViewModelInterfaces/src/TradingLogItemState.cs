/*
 * Log item states: Info is 0, and RequestOk and RequestError take 1 and 2 implicitly.
 */
namespace GALNOTIA.ViewModelInterfaces {
	public enum TradingLogItemState { Info = 0, RequestOk, RequestError }
}
