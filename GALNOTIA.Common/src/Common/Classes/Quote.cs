using System;
using System.Collections.Generic;

namespace GALNOTIA.Common.Classes
{
    /// <summary>
    /// Latest prices and trading rules of one symbol as the client shows them; the Adjusted prices
    /// include the account's spread adjustment.
    /// </summary>
    public class Quote : ICloneable
    {
        public string Symbol { get; set; }
        public string ContractName { get; set; }
        public string DisplayName { get; set; }
        public string BaseCurrency { get; set; }
        public string CounterCurrency { get; set; }
        public bool BSD { get; set; }
        public DateTime Time { get; set; }
        public DateTime TradeDate { get; set; }
        public int Digits { get; set; }
        public QuoteSource Source { get; set; }

        public decimal BidPrice { get; set; }
        public decimal AskPrice { get; set; }
        public decimal BidPriceAdjusted { get; set; }
        public decimal AskPriceAdjusted { get; set; }
        public decimal Price { get; set; }
        public long BidSize { get; set; }
        public long AskSize { get; set; }
        public long Volume { get; set; }
        public decimal High { get; set; }
        public decimal HighAdjusted { get; set; }
        public decimal Low { get; set; }
        public decimal LowAdjusted { get; set; }
        public decimal High2 { get; set; }
        public decimal High2Adjusted { get; set; }
        public decimal Low2 { get; set; }
        public decimal Low2Adjusted { get; set; }

        public bool AllowView { get; set; }
        public bool AllowTrade { get; set; }
        public decimal BuyInterest { get; set; }
        public decimal SellInterest { get; set; }
        public int InterestMethod { get; set; }
        public decimal LimitOrderBS { get; set; }
        public decimal LimitOrderBSAsk { get; set; }
        /// <summary>
        /// Held as double here, while Instrument holds the trailing stop limits as decimal.
        /// </summary>
        public double TrailingStopMin { get; set; }
        public double TrailingStopMax { get; set; }
        public string PriceTag { get; set; }
        public string QuoteID { get; set; }
        public List<PriceDepthItem> OrderBook { get; set; }

        /// <summary>
        /// Shallow copy: the order book list is shared with the original.
        /// </summary>
        public object Clone()
        {
            // A scalar changed on the copy leaves the original as it was; only the list is shared.
            return MemberwiseClone();
        }

        /// <summary>
        /// Takes every value of the newer quote.
        /// </summary>
        public void UpdateQuote(Quote quote)
        {
            // quote must not be null. Every field is replaced, unlike Instrument.UpdateQuote,
            // which keeps a high or low given as null.
            Symbol = quote.Symbol;
            ContractName = quote.ContractName;
            DisplayName = quote.DisplayName;
            BaseCurrency = quote.BaseCurrency;
            CounterCurrency = quote.CounterCurrency;
            BSD = quote.BSD;
            Time = quote.Time;
            TradeDate = quote.TradeDate;
            Digits = quote.Digits;
            Source = quote.Source;
            BidPrice = quote.BidPrice;
            AskPrice = quote.AskPrice;
            BidPriceAdjusted = quote.BidPriceAdjusted;
            AskPriceAdjusted = quote.AskPriceAdjusted;
            Price = quote.Price;
            BidSize = quote.BidSize;
            AskSize = quote.AskSize;
            Volume = quote.Volume;
            High = quote.High;
            HighAdjusted = quote.HighAdjusted;
            Low = quote.Low;
            LowAdjusted = quote.LowAdjusted;
            High2 = quote.High2;
            High2Adjusted = quote.High2Adjusted;
            Low2 = quote.Low2;
            Low2Adjusted = quote.Low2Adjusted;
            AllowView = quote.AllowView;
            AllowTrade = quote.AllowTrade;
            BuyInterest = quote.BuyInterest;
            SellInterest = quote.SellInterest;
            InterestMethod = quote.InterestMethod;
            LimitOrderBS = quote.LimitOrderBS;
            LimitOrderBSAsk = quote.LimitOrderBSAsk;
            TrailingStopMin = quote.TrailingStopMin;
            TrailingStopMax = quote.TrailingStopMax;
            PriceTag = quote.PriceTag;
            QuoteID = quote.QuoteID;
            // Assigned by reference, so both quotes then share one order book list, and a null
            // list in the newer quote clears this one's.
            OrderBook = quote.OrderBook;
        }
    }
}
