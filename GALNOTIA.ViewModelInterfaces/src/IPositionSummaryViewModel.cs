/*
 * A disposable summary of positions in one instrument, fed quotes through UpdateQuote. It exposes
 * the last quote, bought and sold lot and amount totals, average and close prices with their
 * changes, Net, and the average floating P/L.
 */
using System;
using GALNOTIA.Common.Classes;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IPositionSummaryViewModel : IDisposable
    {
        Instrument Instrument { get; }
        Quote LastQuote { get; }

        /// <summary>
        /// The read-only values below offer no setters, so quotes passed here are the only input
        /// this contract takes.
        /// </summary>
        void UpdateQuote(Quote quote);

        decimal TotalBoughtLots { get; }

        decimal TotalBoughtAmount { get; }

        decimal AverageBuyPrice { get; }

        decimal CloseBuyPrice { get; }

        decimal CloseBuyPriceChange { get; }

        decimal TotalSoldLots { get; }

        decimal TotalSoldAmount { get; }

        decimal AverageSellPrice { get; }

        decimal CloseSellPrice { get; }

        decimal CloseSellPriceChange { get; }

        decimal Net { get; }

        decimal AverageFloatingPL { get; }

        PriceThemeEnum CurrentPriceTheme { get; }
        int LotSizeDigits { get; }
    }

}
