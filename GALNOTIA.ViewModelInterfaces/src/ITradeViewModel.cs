/*
 * Declares a read-only trade view for binding: instrument, last quote, current price and its
 * change, profit, check state and price theme, plus a parameterless ModelPropertyChanged method.
 */
using GALNOTIA.Common.Classes;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface ITradeViewModel
    {
        Instrument Instrument { get; }
        Quote LastQuote { get; }
        decimal CurrentPrice { get; }
        decimal CurrentPriceChange { get; }
        decimal Profit { get; }
        bool IsChecked { get; }
        void ModelPropertyChanged();
        PriceThemeEnum CurrentPriceTheme { get; }
    }
}
