/*
 * One liquidation order entry for a position. Price, lot size and both references are settable
 * strings, and IsPlaceHolder is a settable flag.
 */
using System.Runtime.CompilerServices;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IPositionLiquidationOrder
    {
        string Price { get; set; }
        string OrderRef { get; set; }
        string LotSize { get; set; }
        string OCORef { get; set; }
        bool IsPlaceHolder { get; set; }
    }
}
