using GALNOTIA.Common.Enums;

namespace GALNOTIA.Common
{
    /// <summary>
    /// Picks the side of a quote a trade deals at. A buy opens at the ask and closes at the bid;
    /// for a BSD (inverted) pair the two sides swap, as in mFCalculator.CalculateProfit.
    /// </summary>
    public static class TradingCalculator
    {
        public static decimal GetPriceToOpenTrade(TradeSide side, bool isBSD, decimal askPrice, decimal bidPrice)
        {
            return (side == TradeSide.Buy) != isBSD ? askPrice : bidPrice;
        }

        public static decimal GetPriceToCloseTrade(TradeSide side, bool isBSD, decimal askPrice, decimal bidPrice)
        {
            return (side == TradeSide.Buy) == isBSD ? askPrice : bidPrice;
        }
    }
}
