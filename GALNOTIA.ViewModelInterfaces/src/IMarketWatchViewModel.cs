/*
 * Describes the market watch panel: watch items with a selection, commands for orders, charts,
 * list changes and save/load, and drag-and-drop handling. Item actions come both as plain ICommand
 * members and as RelayCommand<IWatchItemViewModel> members typed to take the item as their
 * parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.UserSettings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IMarketWatchViewModel : ILayoutElementViewModel
    {
        /// <summary>
        /// Read-only, so only the implementation moves the update time.
        /// </summary>
        DateTime LastUpdateTime { get; }
        IWatchItemViewModel SelectedItem { get; set; }

        ObservableCollection<IWatchItemViewModel> Items { get; }

        ICommand NewOrder { get; }
        ICommand NewChart { get; }
        ICommand RemoveSelectedItem{ get; }
        ICommand NewSellMarketOrderCmd { get; }
        ICommand NewBuyMarketOrderCmd { get; }
        ICommand NewSellEntryOrderCmd { get; }
        ICommand NewBuyEntryOrderCmd { get; }
        ICommand ChangeListCmd { get; }

        /// <summary>
        /// Uses the CommandWpf RelayCommand, as IChartViewModel does.
        /// </summary>
        RelayCommand<IWatchItemViewModel> RemoveItem { get; }
        RelayCommand<IWatchItemViewModel> NewBuyOrderCmd { get; }
        RelayCommand<IWatchItemViewModel> NewSellOrderCmd { get; }
        /// <summary>
        /// Takes DrapDropEventArgs as its parameter, unlike the four untyped drag commands below.
        /// </summary>
        RelayCommand<DrapDropEventArgs> ItemsDragDropCommand { get; }

        ICommand OnDragEnter { get; }
        ICommand OnDragLeave { get; }
        ICommand OnDragOver { get; }
        ICommand OnDrop { get; }

        ICommand SaveList { get; }
        ICommand LoadList { get; }


        PriceThemeEnum CurrentPriceTheme { get; }

        /// <summary>
        /// A direct method beside ChangeListCmd, so code can change the list without going through
        /// the command.
        /// </summary>
        void ChangeList();
    }
}
