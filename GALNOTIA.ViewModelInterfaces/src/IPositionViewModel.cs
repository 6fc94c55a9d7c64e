/*
 * One open position row wrapping a Position. It keeps separate observable lists of stop-loss and
 * take-profit orders, a single limit and stop price, trailing-stop pips, quote updates through
 * UpdateQuote, and NotifyLiquidateLotUpdate.
 */
using System;
using System.Collections.ObjectModel;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IPositionViewModel : ITradeViewModel, IDisposable
    {
        Position Position { get; }

        ObservableCollection<IPositionLiquidationOrder> StopLossOrders { get; }
        ObservableCollection<IPositionLiquidationOrder> TakeProfitOrders { get; }

        decimal LimitOrderPrice { get; }
        decimal StopOrderPrice { get; }
        int TrailingStopPips { get; }
        int LotSizeDigits { get; }

        void UpdateQuote(Quote quote);

        void NotifyLiquidateLotUpdate();
    }
}
