/*
 * Declares five named actions with fixed integer values 0 to 4: liquidate all, selected, FIFO or
 * LIFO, or cancel liquidation.
 */
using System.Windows;
using GALNOTIA.Interfaces;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Each member has an explicit value, so reordering the members leaves their numbers unchanged.
    /// </summary>
    public enum MultipleLiquidationViewModelActions
    {
        LiquidateAll = 0,
        LiquidateSelected = 1,
        LiquidateFIFO = 2,
        LiquidateLIFO = 3,
        CancelLiquidation = 4
    }
}
