/*
 * Plain row for an OCO order list: a checked flag, contract name, id, price, buy/sell text and lot
 * size, with no change notification.
 */
using GalaSoft.MvvmLight;
using GALNOTIA.ViewModelInterfaces.Interfaces;

namespace GALNOTIA.ViewModels.Trading.Orders
{
    public class OrderOCOItemViewModel : ViewModelBase, IOrderOCOItemViewModel
    {
        public bool IsChecked { get; set; }
        public string ContractName { get; set; }
        public string Id { get; set; }
        public decimal Price { get; set; }
        public string BuySell { get; set; }
        public decimal LotSize { get; set; }
    }
}
