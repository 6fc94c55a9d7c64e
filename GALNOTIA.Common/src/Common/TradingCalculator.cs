using GALNOTIA.Common.Classes;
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

        /// <summary>
        /// Profit of a closed order in the counter currency: the price move from open to close
        /// times the quantity, positive when it moved the order's way. An order with no close
        /// price is not closed and has none.
        /// </summary>
        public static decimal CalculateClosedOrderProfit(Order order, Instrument instrument)
        {
            if (order.ClosePrice == 0)
                return 0;
            decimal move = order.ClosePrice - order.OpenPrice;
            return (order.Side == TradeSide.Sell ? -move : move) * order.Quantity;
        }
    }
}
