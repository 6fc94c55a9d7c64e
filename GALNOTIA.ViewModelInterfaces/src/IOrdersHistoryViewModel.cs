/*
 * Describes the order history panel, which exposes its orders as an IList rather than an
 * observable collection.
 */
using System.Collections.Generic;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IOrdersHistoryViewModel : ILayoutElementViewModel, ITradesHistoryViewModel
    {
        IList<IOrderViewModel> Orders { get; }
    }
}
