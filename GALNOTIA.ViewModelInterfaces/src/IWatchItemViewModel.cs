/*
 * Declares one watch-list row: symbol and names, bid, ask and price with their sizes and volume,
 * Open, High, Low, High2 and Low2, interest, spread, lot, slippage and SL/TP order-pip settings,
 * and change values for ask, bid, high and low. All members except CurrentPriceTheme are
 * read-write, so code filling the row can set any field directly. UpdateFromQuote instead takes a
 * whole Quote in one call.
 */
using System;
using GALNOTIA.Common.Classes;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IWatchItemViewModel
    {
        string Symbol { get; set; }
        string ContractName { get; set; }
        string DisplayName { get; set; }
        decimal Bid { get; set; }
        decimal Ask { get; set; }
        decimal Price { get; set; }
        long AskSize { get; set; }
        long BidSize { get; set; }
        long Volume { get; set; }
        DateTime Date { get; set; }
        decimal Open { get; set; }
        decimal High { get; set; }
        decimal Low { get; set; }
        decimal High2 { get; set; }
        decimal Low2 { get; set; }
        decimal BuyInterest { get; set; }
        decimal SellInterest { get; set; }
        decimal Spread { get; set; }
        decimal LotSize { get; set; }
        string LotSizeText { get; set; }
        decimal ContractSize { get; set; }
        bool AllowView { get; set; }
        bool AllowTrade { get; set; }
        bool BSD { get; set; }
        decimal MinLot { get; set; }
        decimal StepLot { get; set; }
        /// <summary>
        /// Lot settings come as LotSize, MinLot and StepLot values plus separate LotSizeText and
        /// LotStringFormat strings; nothing here ties the numbers to their text.
        /// </summary>
        string LotStringFormat { get; set; }
        int Slippage { get; set; }
        string SlippageText { get; set; } 
        /// <summary>
        /// Each SL and TP pip count has its own Applied flag and text property beside the numeric
        /// value.
        /// </summary>
        bool SLOrderPipsApplied { get; set; }
        int SLOrderPips { get; set; }
        string SLOrderPipsText { get; set; }
        int TPOrderPips { get; set; }
        bool TPOrderPipsApplied { get; set; }
        string TPOrderPipsText { get; set; }
        int Digits { get; set; }
        decimal AskChange { get; set; }
        decimal BidChange { get; set; }
        decimal HighChange { get; set; }
        decimal LowChange { get; set; }
        /// <summary>
        /// The only get-only member, so the theme cannot be set through this interface.
        /// </summary>
        PriceThemeEnum CurrentPriceTheme { get; }

        void UpdateFromQuote(Quote quote);
    }
}
