/*
 * Converts between profit/loss and price for FX positions, with amounts expressed in the account's
 * system currency. That currency is JPY whenever the account's fixed settlement rate is not 1, and
 * otherwise it is the settlement currency itself. When the pair's counter currency differs from
 * it, an ExchangeRate built from the quote list converts it. CalculateClosePrice inverts the
 * profit formula used by CalculateProfit. The list overload of CalculateProfit adds up the
 * per-position results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FxServerAdapter;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using Quote = GALNOTIA.Common.Classes.Quote;

namespace GALNOTIA.Common
{
    public static class mFCalculator
    {
        /// <summary>
        /// Returns the price at which a position opened at openPrice would make expectedProfitLoss.
        /// Example: a buy of 10000 at 110.000, with expectedProfitLoss 1000, fixed rate 1 and the
        /// counter currency equal to the system currency, gives an offset of 0.1 and a close of
        /// 110.100.
        /// </summary>
        public static decimal CalculateClosePrice(FxServerAccountInfo account, IList<Quote> quotesList, GALNOTIA.Common.Enums.TradeSide tradeSide, decimal amount, decimal openPrice, bool isBSD, decimal expectedProfitLoss, string baseCurrency, string counterCurrency, int decimalPlaces)
        {
            if (account == null)
            {
                return new decimal(0);
            }
            string settlementCurrency = account.SettlementCurrency;
            double settlementRate = account.FixedSettlementExchangeRate;
            string systemCurrency = (settlementRate != 1.0) ? "JPY" : settlementCurrency;
            if (!systemCurrency.Equals("JPY"))
            {
                ExchangeRate exchangeRate = new ExchangeRate(systemCurrency, "JPY", quotesList);
                double settleToSystemRate = exchangeRate.SettleToSystemRate;
            }
            bool isBuy = tradeSide == GALNOTIA.Common.Enums.TradeSide.Buy;
            int counterBSD = 0;
            double counterRate = 1.0;
            string counterCode = counterCurrency;
            if (!systemCurrency.Equals(counterCode))
            {
                ExchangeRate exchangeRate2 = new ExchangeRate(counterCode, systemCurrency, quotesList);
                counterBSD = exchangeRate2.BSD;
                counterRate = exchangeRate2.CounterRate;
            }
            // A zero rate is replaced by 1 so the division below cannot fail.
            if (counterRate == 0.0)
            {
                counterRate = 1.0;
            }
            double fixedSettlementExchangeRate = account.FixedSettlementExchangeRate;
            decimal closePrice = expectedProfitLoss;
            // With amount zero, expectedProfitLoss itself is used as the price offset.
            if (amount != new decimal(0))
            {
                // Undoes CalculateProfit's scaling: a sign of +1 for buys and -1 for sells, then
                // division by amount and by the fixed settlement rate, and the counter-rate factor
                // inverted relative to CalculateProfit.
                closePrice = (decimal)(isBuy ? 1 : -1) * expectedProfitLoss / amount / (decimal)fixedSettlementExchangeRate * (decimal)((counterBSD == 0) ? (1.0 / counterRate) : counterRate);
            }
            if (isBSD)
            {
                // In BSD form, profit depends on 1/price, so the offset is added to 1/openPrice
                // and the sum inverted.
                closePrice = new decimal(1) / (new decimal(1) / openPrice + closePrice);
            }
            else
            {
                closePrice += openPrice;
            }
            decimal result = (decimal)Util.roundToDouble((double)closePrice, decimalPlaces, decimalPlaces);
            // Rounding may land beyond the target. Stepping back one unit of the last decimal,
            // 0.001 at 3 places, keeps the rounded price between the open price and the target, so
            // neither a profit nor a loss exceeds the one asked for.
            if (isBuy)
            {
                if (result < closePrice && expectedProfitLoss < new decimal(0))
                {
                    result += (decimal)Math.Pow(0.1, (double)decimalPlaces);
                }
                else if (result > closePrice && expectedProfitLoss > new decimal(0))
                {
                    result -= (decimal)Math.Pow(0.1, (double)decimalPlaces);
                }
            }
            else if (result > closePrice && expectedProfitLoss < new decimal(0))
            {
                result -= (decimal)Math.Pow(0.1, (double)decimalPlaces);
            }
            else if (result < closePrice && expectedProfitLoss > new decimal(0))
            {
                result += (decimal)Math.Pow(0.1, (double)decimalPlaces);
            }
            return result;
        }

        /// <summary>
        /// Returns the profit, rounded to 2 decimals, of closing the position at the current quote.
        /// Example: a buy of 10000 at 110.000 with bid 110.100, the counter currency equal to the
        /// system currency and fixed rate 1 gives 10000 × 0.1 = 1000.00.
        /// </summary>
        public static decimal CalculateProfit(FxServerAccountInfo account, IList<Quote> quotesList, GALNOTIA.Common.Enums.TradeSide tradeSide, decimal amount, decimal openPrice, bool isBSD, decimal bidPrice, decimal askPrice, string baseCurrency, string counterCurrency)
        {
            if (account == null)
            {
                return new decimal(0);
            }
            string settlementCurrency = account.SettlementCurrency;
            double settlementRate = account.FixedSettlementExchangeRate;
            string systemCurrency = (settlementRate != 1.0) ? "JPY" : settlementCurrency;
            bool isBuy = tradeSide == GALNOTIA.Common.Enums.TradeSide.Buy;
            double price;
            // A non-BSD buy closes at the bid and a non-BSD sell at the ask; in BSD form this
            // choice is reversed.
            if ((isBuy && isBSD) || (!isBuy && !isBSD))
            {
                price = (double)askPrice;
            }
            else
            {
                price = (double)bidPrice;
            }
            int counterBSD = 0;
            double counterRate = 1.0;
            string counterCode = counterCurrency;
            if (!systemCurrency.Equals(counterCode))
            {
                ExchangeRate exchangeRate = new ExchangeRate(counterCode, systemCurrency, quotesList);
                counterBSD = exchangeRate.BSD;
                counterRate = exchangeRate.CounterRate;
            }
            double fixedSettlementExchangeRate = account.FixedSettlementExchangeRate;
            double amountValue = (double)amount;
            double openValue = (double)openPrice;
            if (counterRate == 0.0)
            {
                counterRate = 1.0;
            }
            decimal result;
            try
            {
                // Non-BSD: amount × (price − open). BSD: amount/price − amount/open. Either value
                // is signed by side, multiplied by counterRate (or its inverse when counterBSD is
                // nonzero) and by the fixed settlement rate.
                result = (decimal)Util.roundToDouble((double)(isBuy ? 1 : -1) * ((!isBSD) ? (amountValue * (price - openValue)) : (amountValue / price - amountValue / openValue)) * ((counterBSD == 0) ? counterRate : (1.0 / counterRate)) * fixedSettlementExchangeRate, 2, 2);
            }
            catch (Exception exception)
            {
                // Any exception in the computation is logged at Debug level, with the inputs, and
                // counts as zero profit.
                Log.Logger.Log(global::NLog.LogLevel.Debug, exception, string.Format("Exception e:\nprice={0}, open={1}, rate={2}", price, openValue, counterRate), new object[0]);
                result = new decimal(0);
            }
            return result;
        }

        /// <summary>
        /// Sums the profit of every position; a null or empty list, or a null account, gives zero.
        /// </summary>
        public static decimal CalculateProfit(FxServerAccountInfo account, IList<Quote> quotesList, List<Position> positionList)
        {
            if (account == null || positionList == null || positionList.Count == 0)
            {
                return new decimal(0);
            }
            decimal result = new decimal(0);
            Quote quote = null;
            string lastSymbol = "";
            foreach (Position position in positionList)
            {
                // The quote is looked up again only when the symbol changes, so positions grouped
                // by symbol reuse one lookup.
                if (lastSymbol != position.Symbol)
                {
                    lastSymbol = position.Symbol;
                    quote = quotesList.Where((Quote q) => q.Symbol == position.Symbol).FirstOrDefault<Quote>();
                }
                // A position whose symbol has no quote in the list adds nothing to the total.
                if (quote != null)
                {
                    result += mFCalculator.CalculateProfit(account, quotesList, position.BuySell, position.Amount, position.OpenPrice, quote.BSD, quote.BidPriceAdjusted, quote.AskPriceAdjusted, quote.BaseCurrency, quote.CounterCurrency);
                }
            }
            return result;
        }
    }
}
