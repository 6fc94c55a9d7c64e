/*
 * One order row: it wraps an Order, is disposable, takes quotes through UpdateQuote and inherits
 * ITradeViewModel.
 */
using System;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IOrderViewModel : ITradeViewModel, IDisposable
    {
        Order Order { get; }

        void UpdateQuote(Quote quote);

        int LotSizeDigits { get; }
    }
}
