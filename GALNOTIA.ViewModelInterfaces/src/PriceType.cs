/*
 * Enumerates three price kinds with explicit values 10, 11 and 12.
 */
namespace GALNOTIA.ViewModelInterfaces
{
    public enum PriceType { TakeProfit = 10, StopLoss = 11, Rate = 12 }
}
