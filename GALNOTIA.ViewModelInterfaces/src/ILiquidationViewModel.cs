/*
 * A disposable row around one Liquidation record, with the active price theme, a settable display
 * multiplier and the lot-size digit count.
 */
using System;
using GALNOTIA.Common.Classes;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface ILiquidationViewModel : IDisposable
    {
        Liquidation Liquidation { get; }
        PriceThemeEnum CurrentPriceTheme { get; }
        decimal DisplayMultiplier { get; set; }
        int LotSizeDigits { get; }
    }
}
