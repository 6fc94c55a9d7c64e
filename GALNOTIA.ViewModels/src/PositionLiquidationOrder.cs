/*
 * Plain data row for a position liquidation order: price, reference, lot size and OCO reference as
 * strings, with a placeholder flag and two visibility settings.
 */
using System.Windows;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    public class PositionLiquidationOrder : IPositionLiquidationOrder
    {
        public string Price { get; set; }
        public string OrderRef { get; set; }
        public string LotSize { get; set; }
        public string OCORef { get; set; }
        public bool IsPlaceHolder { get; set; }
        public Visibility PlaceHolderVisibility { get; set; }
        public Visibility OrderVisibility { get; set; }
    }
}
