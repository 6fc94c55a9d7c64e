using System;
using System.Collections.Generic;
using FxServerAdapter;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using Xunit;
using Quote = GALNOTIA.Common.Classes.Quote;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// The profit, close-price and cross-rate rules behind RefreshAccountInfo.
    /// </summary>
    public class CommonRulesTests
    {
        private static FxServerAccountInfo Account(string currency)
        {
            var account = new FxServerAccountInfo(null, "u", "p", "", "", "", "", "", "", "", new List<string>(), new List<string>(), default(MessageProtocolVersion));
            account.SettlementCurrency = currency;
            account.FixedSettlementExchangeRate = 1.0;
            return account;
        }

        private static Quote Q(string symbol, string baseCurrency, string counterCurrency, decimal bid, decimal ask, bool bsd = false)
        {
            return new Quote { Symbol = symbol, BaseCurrency = baseCurrency, ContractName = counterCurrency, CounterCurrency = counterCurrency, BidPriceAdjusted = bid, AskPriceAdjusted = ask, Digits = 2, BSD = bsd };
        }

        [Fact]
        public void ProfitClosesBuysAtBidAndSellsAtAsk()
        {
            var quotes = new List<Quote> { Q("USDJPY", "USD", "JPY", 100.50m, 100.55m) };
            // A buy at 100 closes at the bid: 10000 × (100.50 − 100) = 5000 JPY. A sell closes at
            // the ask: 10000 × (100 − 100.55) = −5500.
            Assert.Equal(5000m, mFCalculator.CalculateProfit(Account("JPY"), quotes, TradeSide.Buy, 10000m, 100m, false, 100.50m, 100.55m, "USD", "JPY"));
            Assert.Equal(-5500m, mFCalculator.CalculateProfit(Account("JPY"), quotes, TradeSide.Sell, 10000m, 100m, false, 100.50m, 100.55m, "USD", "JPY"));
        }

        [Fact]
        public void ProfitInOtherCurrencyUsesMidCrossRate()
        {
            // EURJPY profit of 10000 JPY in a USD account, through the reversed USDJPY quote at mid
            // 100.00.
            var quotes = new List<Quote> { Q("USDJPY", "USD", "JPY", 99.90m, 100.10m), Q("EURJPY", "EUR", "JPY", 131m, 131.05m) };
            // The buy at 130 closes at the bid of 131: 10000 × 1 = 10000 JPY, which is 100 USD at
            // the mid of 100.
            Assert.Equal(100m, mFCalculator.CalculateProfit(Account("USD"), quotes, TradeSide.Buy, 10000m, 130m, false, 131m, 131.05m, "EUR", "JPY"));
        }

        [Fact]
        public void BsdProfitIsLinearInInversePrice()
        {
            var quotes = new List<Quote>();
            // 10000/0.8 - 10000/1.0 = 2500, priced at the ask for a BSD buy.
            Assert.Equal(2500m, mFCalculator.CalculateProfit(Account("USD"), quotes, TradeSide.Buy, 10000m, 1m, true, 0.7m, 0.8m, "JPY", "USD"));
        }

        [Fact]
        public void ClosePriceInvertsProfit()
        {
            var quotes = new List<Quote>();
            // The inverse of the profit rule: 100 + 5000 / 10000 = 100.50 for the buy and 100 −
            // 0.50 = 99.50 for the sell.
            Assert.Equal(100.50m, mFCalculator.CalculateClosePrice(Account("JPY"), quotes, TradeSide.Buy, 10000m, 100m, false, 5000m, "USD", "JPY", 2));
            Assert.Equal(99.50m, mFCalculator.CalculateClosePrice(Account("JPY"), quotes, TradeSide.Sell, 10000m, 100m, false, 5000m, "USD", "JPY", 2));
        }

        [Fact]
        public void ExchangeRateFindsDirectReversedAndNamedPairs()
        {
            var quotes = new List<Quote> { Q("USDJPY", "USD", "JPY", 99.90m, 100.10m), Q("GBP.USD", "GBP", "USD", 1.20m, 1.30m) };
            var direct = new ExchangeRate("USD", "JPY", quotes);
            // USDJPY is listed as it stands, so it is not BSD, and the rate is its bid of 99.90.
            Assert.Equal(0, direct.BSD);
            Assert.Equal(99.90, direct.SettleToSystemRate, 6);
            var reversed = new ExchangeRate("JPY", "USD", quotes);
            Assert.Equal(1, reversed.BSD);
            // Only USDJPY matches JPY/USD, so BSD is 1 and the rate is 1 / ask, with CounterRate
            // at the mid (99.90 + 100.10) / 2 = 100.
            Assert.Equal(1 / 100.10, reversed.SettleToSystemRate, 6);
            Assert.Equal(100.0, reversed.CounterRate, 6);
            var named = new ExchangeRate("USD", "GBP", quotes);
            Assert.Equal(1, named.BSD);
            // "GBP.USD" is still found despite the dot. Its mid is (1.20 + 1.30) / 2 = 1.25.
            Assert.Equal(1.25, named.CounterRate, 6);
            // The same currency on both sides gives 1.0 without any quote.
            Assert.Equal(1.0, new ExchangeRate("USD", "USD", quotes).SettleToSystemRate);
        }
    }
}
