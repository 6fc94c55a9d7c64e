/*
 * Declares a checkable order row: contract name, string id, price, lot size and BuySell held as a
 * string.
 */
namespace GALNOTIA.ViewModelInterfaces.Interfaces
{
    public interface IOrderOCOItemViewModel
    {
        bool IsChecked { get; set; }
        string ContractName { get; set; }
        string Id { get; set; }
        decimal Price { get; set; }
        string BuySell { get; set;}
        decimal LotSize { get; set; }
    }
}
