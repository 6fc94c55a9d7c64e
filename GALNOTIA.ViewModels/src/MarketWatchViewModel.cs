/*
 * Keeps a list of market symbols in sync with live prices, and turns user actions on those symbols
 * into order and chart requests. The constructor loads the symbol list from the data provider
 * through LoadWatchList, UnsubscribeAll and AddWatchItem, which build one item view model per
 * viewable instrument and seed its lot, slippage and pip settings from saved per-contract
 * settings. Quote, history, settings and broker events come in on other threads; quote, broker and
 * timer handlers marshal their work to the UI thread before touching Items. Items and PDItems are
 * shared state: PDItems mirrors the first four added items. _isSaveItemOrder stops the list from
 * being re-saved while a load is still running. The event handlers and the timer are detached when
 * the IsStateLoaded property changes and again on Dispose.
 */
namespace GALNOTIA.ViewModels
{
    #region Using Directives

    using global::GALNOTIA.Common;
    using global::GALNOTIA.Common.Classes;
    using global::GALNOTIA.Common.Enums;
    using global::GALNOTIA.Interfaces.UserCode;
    using global::GALNOTIA.MVVM;
    using global::GALNOTIA.UserSettings;
    using global::GALNOTIA.ViewModelInterfaces;
    using global::NLog;
    using GalaSoft.MvvmLight.CommandWpf;
    using GalaSoft.MvvmLight.Messaging;
    using Logger = global::GALNOTIA.Common.Log.Logger;
    using zaldeMex.Languages;
    using zaldeMex.Settings;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Timers;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    #endregion

    /// <summary>
    ///     Market Watch View Model
    /// </summary>
    [Serializable]
    public class MarketWatchViewModel : LayoutElementViewModel, IMarketWatchViewModel
    {
        #region Private Fields

        private readonly global::NLog.Logger _logger;
        private readonly ICore _core;
        /// <summary>
        /// Symbols this view holds data subscriptions for; UnsubscribeAll unsubscribes each one
        /// that still resolves to an instrument and then empties the list.
        /// </summary>
        private readonly List<string> _currentlySubscribedSymbols;
        private readonly string _guid;
        /// <summary>
        /// Symbol keys whose history this view asked for; DataProvider_HistoryReady handles only
        /// keys found here and removes each one once, under a lock on this list.
        /// </summary>
        private readonly List<string> _symbolsToLoadHistory = new List<string>();
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so timer_Elapsed hands the
        /// work to the UI thread instead of touching Items directly.
        /// </summary>
        private Timer timer;
        private bool _displayLastUpdateTime;
        private bool _displayOrderSetting;
        private bool _displayPriceBoxOrderSettings;
        private bool _displayHighLowBidAsk;
        /// <summary>
        /// False while LoadWatchList is rebuilding Items, so single-item adds don't re-save the
        /// symbol list; set back to true only after a load succeeds.
        /// </summary>
        private bool _isSaveItemOrder;
        private IWatchItemViewModel _selectedItem;
        /// <summary>
        /// MinValue marks "no quote seen yet"; the LastUpdateTime setter uses this to accept the
        /// first quote time without its server-time check.
        /// </summary>
        private DateTime _lastUpdateTime = DateTime.MinValue;
        private int _selectedTabIndex;
        /// <summary>
        /// Set by the view; CanTrade copies its WatchSelected into SelectedItem, so it takes
        /// precedence over a directly selected row when commands are evaluated.
        /// </summary>
        private PDWatchItem _SelectedPDItem;

        private ObservableCollection<PDWatchItem> _PDItems;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Reads the theme straight from settings; the change notification comes from the
        /// PriceThemeChanged handler wired in the constructor.
        /// </summary>
        public PriceThemeEnum CurrentPriceTheme
        {
            get
            {
                return _core.Settings.PriceTheme;
            }
        }

        private string WatchListFile
        {
            get
            {
                return this._core.FolderManager.WatchListFile;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MarketWatchViewModel"/> class.
        /// </summary>
        /// <param name="core">
        /// The core.
        /// </param>
        public MarketWatchViewModel(ICore core)
        {
            this._logger = LogManager.GetCurrentClassLogger();

            this.TabType = TabType.MarketWatch;
            this.Name = ViewNamesTitles.WATCHV_Title;
            this.Title = ViewNamesTitles.WATCHV_Title;
            // Both assignments below match the field defaults, so the setters' equality checks
            // return early and raise no notification.
            this.SelectedTabIndex = 0;
            this.LastUpdateTime = DateTime.MinValue;
            this._guid = Guid.NewGuid().ToString();

            this._core = core;

            // Forwards the global theme change as a CurrentPriceTheme notification so bindings
            // re-read the pass-through getter.
            this._core.Settings.PriceThemeChanged += (o, arg) =>
                {
                    this.OnPropertyChanged("CurrentPriceTheme");
                };

            this.Items = new ObservableCollection<IWatchItemViewModel>();
            this.PDItems = new ObservableCollection<PDWatchItem>();

            this._currentlySubscribedSymbols = new List<string>();

            // This must be wired before LoadWatchList runs below, so every item added during the
            // load gets ItemViewModelPropertyChanged attached.
            this.Items.CollectionChanged += this.OnCollectionChanged;
            // All selection-based commands share CanTrade as their CanExecute, which also syncs
            // SelectedItem from SelectedPDItem as a side effect.
            this.NewOrder = new RelayCommand(this.PlaceOrder, this.CanTrade);
            this.NewChart = new RelayCommand(this.ShowChart, this.CanTrade);
            this.RemoveSelectedItem = new RelayCommand(this.RemoveSelected, this.CanTrade);
            this.NewSellMarketOrderCmd = new RelayCommand(this.Cmd_NewSellMarketOrder, this.CanTrade);
            this.NewBuyMarketOrderCmd = new RelayCommand(this.Cmd_NewBuyMarketOrder, this.CanTrade);
            this.NewSellEntryOrderCmd = new RelayCommand(this.Cmd_NewSellEntryOrder, this.CanTrade);
            this.NewBuyEntryOrderCmd = new RelayCommand(this.Cmd_NewBuyEntryOrder, this.CanTrade);
            this.OrderSettingsCmd = new RelayCommand(this.Cmd_OrderSettings);

            // The list-editing command and the ChangeList method are the same; SaveWatchList also
            // ends by calling it.
            this.ChangeListCmd = new RelayCommand(this.ChangeList);
            this.DisplayLastUpdateTime = FxConstants.DisplayWatchListTime;
            this.DisplayHighLowBidAsk = FxConstants.DisplayHighLowBidAsk;
            this.DisplayPriceBoxOrderSettings = FxConstants.DisplayPriceBoxOrderSettings;

            this.SaveList = new RelayCommand(this.SaveWatchList);
            this.LoadList = new RelayCommand(this.LoadWatchList);

            this.RemoveItem = new RelayCommand<IWatchItemViewModel>(this.RemoveWatchItem);
            // The per-row buy and sell buttons receive their item as the command parameter, are
            // always enabled and always place market orders.
            this.NewBuyOrderCmd = new RelayCommand<IWatchItemViewModel>(
                c => this.PlaceOrderBySmallBuyButtons(c, TradeType.Market), c => true);
            this.NewSellOrderCmd = new RelayCommand<IWatchItemViewModel>(
                c => this.PlaceOrderBySmallSellButtons(c, TradeType.Market), c => true);
            // These four subscriptions are undone both in OnPropertyChanged for IsStateLoaded and
            // in Dispose.
            this._core.DataProvider.NewQuote += this.DataProvider_NewQuote;
            this._core.DataProvider.HistoryReady += this.DataProvider_HistoryReady;
            this._core.UserSettings.ContractDefaultSettingsChanged
                += this.UserSettings_ContractDefaultSettingsChanged;
            this._core.Broker.PriceSettingUpdateEvent += Broker_PriceSettingUpdateEvent;

            // Clears any items, then fills Items from the data provider; if the provider has no
            // stored list, the add/drop dialog opens during construction.
            this.LoadWatchList();

            // Picks the price-box brush by the broker's fast-trading mode and raises the
            // notification by hand, because BoxBackground is a plain auto-property. Any exception
            // leaves the previous brush in place and raises no notification.
            Action reloadBoxBackground = () =>
                {
                    try
                    {

                        if (_core.Broker.IsFastTrading)
                            this.BoxBackground =
                                (Brush)Application.Current.Resources["Trading_Buy_color_Purple_Fast"];
                        else
                            this.BoxBackground =
                                (Brush)Application.Current.Resources["Trading_Buy_color_Blue"];

                        this.OnPropertyChanged("BoxBackground");
                    }
                    catch (Exception)
                    {


                    }

                };

            reloadBoxBackground();

            // Re-picks the brush each time the broker's fast-trading mode changes.
            this._core.Broker.IsFastTradingUpdated += (o, arg) => {

                reloadBoxBackground();
            };

            // Repeating timer; Interval is in milliseconds, and every tick calls
            // UpdateFromQuote(null) on all items via DoTimerTick.
            timer = new Timer();

            timer.AutoReset = true;
            timer.Elapsed += timer_Elapsed;
            timer.Interval = FxConstants.PRICE_COLOR_RESET_TIME;

            timer.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread; BeginInvokeInUI queues DoTimerTick to the UI thread
        /// without waiting for it.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _core.ViewFactory.BeginInvokeInUI(() =>
            {
                DoTimerTick();
            });

        }

        /// <summary>
        /// The on property changed.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected override void OnPropertyChanged(string propertyName)
        {
            // The base notification is raised first; when IsStateLoaded changes, the data,
            // settings and broker handlers are detached and the timer is stopped, but the items
            // and subscriptions stay as they are.
            base.OnPropertyChanged(propertyName);
            if (propertyName == "IsStateLoaded")
            {
                this._core.DataProvider.NewQuote -= this.DataProvider_NewQuote;
                this._core.DataProvider.HistoryReady -= this.DataProvider_HistoryReady;
                this._core.UserSettings.ContractDefaultSettingsChanged
                    -= this.UserSettings_ContractDefaultSettingsChanged;
                this._core.Broker.PriceSettingUpdateEvent -= Broker_PriceSettingUpdateEvent;

                this.timer.Stop();
            }
        }

        /// <summary>
        /// Raised by the broker, perhaps off the UI thread, so the item refresh is queued to the UI
        /// thread.
        /// </summary>
        void Broker_PriceSettingUpdateEvent(object sender, EventArgs e)
        {
            _core.ViewFactory.BeginInvokeInUI(()=>
                {
                    UpdateWatchItemPriceSetting();
                });
        }

        /// <summary>
        ///     The drag drop item.
        /// </summary>
        /// <param name="args">
        ///     The args.
        /// </param>
        public void DragDropItem(DrapDropEventArgs args)
        {
            // Moves the dropped item next to the target, above it for an upward drop and below it
            // for a downward one. Example: Items [A,B,C,D], A dropped Down on C: target 2+1=3; A's
            // index 0 < 3 so target becomes 2; removing A gives [B,C,D]; inserting at 2 gives
            // [B,C,A,D].
            var targetindex = this.Items.IndexOf((IWatchItemViewModel)args.TargetObject);
            if (args.Direction == DrapDropDirection.Down)
            {
                targetindex++;
            }

            var droppedindex = this.Items.IndexOf((IWatchItemViewModel)args.DroppedObject);
            // Removing an item that sits before the target shifts the target one place left, so
            // the index is corrected before the Remove.
            if (droppedindex < targetindex)
            {
                targetindex--;
            }

            this.Items.Remove((IWatchItemViewModel)args.DroppedObject);
            this.Items.Insert(targetindex, (IWatchItemViewModel)args.DroppedObject);
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets a value indicating whether display order setting.
        /// </summary>
        public bool DisplayOrderSetting
        {
            get
            {
                return this._displayOrderSetting;
            }

            // Always notifies, even when the value is unchanged; Cmd_OrderSettings flips it.
            set
            {
                this._displayOrderSetting = value;
                OnPropertyChanged("DisplayOrderSetting");
            }
        }

        /// <summary>
        /// Gets a value indicating whether display price depth.
        /// </summary>
        public bool DisplayPriceDepth
        {
            // Read-through to the broker account with no change notification, so bindings see a
            // new value only when they re-read it.
            get
            {
                return _core.Broker.Account.viewPriceDepth;
            }
        }

        /// <summary>
        ///     Gets or sets the selected item.
        /// </summary>
        public IWatchItemViewModel SelectedItem
        {
            get
            {
                return this._selectedItem;
            }

            set
            {
                // Equals avoids a redundant notification; CanTrade relies on this because it
                // assigns SelectedItem each time commands are re-evaluated.
                if (Equals(value, this._selectedItem)) return;
                this._selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public PDWatchItem SelectedPDItem
        {
            get
            {
                return this._SelectedPDItem;
            }

            // Setting a new PD item does not change SelectedItem right away; the copy happens the
            // next time CanTrade runs.
            set
            {
                this._SelectedPDItem = value;
                OnPropertyChanged("SelectedPDItem");
            }
        }

        public ObservableCollection<PDWatchItem> PDItems
        {
            get
            {
                return this._PDItems;
            }

            set
            {
                this._PDItems = value;
                OnPropertyChanged("PDItems");
            }
        }

        /// <summary>
        ///     Gets or sets last update time.
        /// </summary>
        public DateTime LastUpdateTime
        {
            get
            {
                return this._lastUpdateTime;
            }

            // Accepts only newer times and, once a first time is stored, rejects values whose time
            // of day is more than 2 seconds ahead of the broker's server time. Example: server
            // 10:00:01, last 09:59:58, value 10:00:05 → difference 4 s > 2, ignored; value
            // 10:00:02 → difference 1 s, later than last, stored.
            private set
            {
                if (Equals(value, this._lastUpdateTime)) return;

                // Compares times of day only, so values on different dates are judged by clock
                // time alone.
                TimeSpan wwl = value.TimeOfDay - _core.Broker.CurrentServerTime.TimeOfDay;
                if (wwl.TotalSeconds > 2 && this._lastUpdateTime != DateTime.MinValue)
                    return;

                if (value <= this._lastUpdateTime) return;

                this._lastUpdateTime = value;
                OnPropertyChanged("LastUpdateTime");
            }
        }

        /// <summary>
        ///     Gets or sets the selected tab index.
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                return this._selectedTabIndex;
            }

            set
            {
                if (Equals(value, this._selectedTabIndex)) return;
                this._selectedTabIndex = value;
                OnPropertyChanged("SelectedTabIndex");
            }
        }

        /// <summary>
        ///     Gets or sets the items.
        /// </summary>
        public ObservableCollection<IWatchItemViewModel> Items { get; set; }

        public ICommand NewOrder { get; private set; }

        public ICommand NewChart { get; private set; }

        public ICommand NewSellMarketOrderCmd { get; private set; }

        public ICommand NewBuyMarketOrderCmd { get; private set; }

        public ICommand NewSellEntryOrderCmd { get; private set; }

        public ICommand NewBuyEntryOrderCmd { get; private set; }

        public ICommand OrderSettingsCmd { get; private set; }

        public ICommand ChangeListCmd { get; private set; }

        public ICommand RemoveSelectedItem { get; private set; }

        public RelayCommand<IWatchItemViewModel> RemoveItem { get; private set; }

        public RelayCommand<IWatchItemViewModel> NewBuyOrderCmd { get; private set; }

        public RelayCommand<IWatchItemViewModel> NewSellOrderCmd { get; private set; }

        /// <summary>
        /// These three display flags are set once from FxConstants in the constructor and raise no
        /// change notification.
        /// </summary>
        public bool DisplayLastUpdateTime
        {
            get
            {
                return this._displayLastUpdateTime;
            }

            set
            {
                this._displayLastUpdateTime = value;
            }
        }

        public bool DisplayHighLowBidAsk
        {
            get
            {
                return this._displayHighLowBidAsk;
            }

            set
            {
                this._displayHighLowBidAsk = value;
            }
        }

        public bool DisplayPriceBoxOrderSettings
        {
            get
            {
                return this._displayPriceBoxOrderSettings;
            }
            set
            {
                this._displayPriceBoxOrderSettings = value;
            }
        }

        /// <summary>
        /// Gets the box background.
        /// </summary>
        public Brush BoxBackground { get; set; }

        public ICommand SaveList { get; private set; }

        public ICommand LoadList { get; private set; }

        public ICommand OnDragEnter { get; private set; }

        public ICommand OnDragLeave { get; private set; }

        public ICommand OnDragOver { get; private set; }

        public ICommand OnDrop { get; private set; }

        public RelayCommand<DrapDropEventArgs> ItemsDragDropCommand { get; private set; }

        #endregion

        #region Public Methods and Operators


        /// <summary>
        /// The load workspace.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        public override void LoadWorkspace(byte[] data)
        {
            // The byte array is not read; the list is rebuilt from the data provider and the tab
            // index from settings.
            Logger.Debug("Load workspace for market watch.");
            this.LoadWatchList();

            try
            {
                // Failures reading the stored tab are logged, and the current tab index is kept.
                this.SelectedTabIndex = this._core.Settings.WatchListTab;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }

            // An empty list while instruments exist triggers SaveWatchList, which stores the empty
            // list and then opens the add/drop dialog.
            if (this.Items.Count == 0 && this._core.DataProvider.Instruments.Count != 0)
            {
                this.SaveWatchList();
            }
        }


        /// <summary>
        /// The save workspace.
        /// </summary>
        /// <returns>
        /// Save workspace to byte array.
        /// </returns>
        public override byte[] SaveWorkspace()
        {
            // The tab index is written to settings as a side effect; only the symbols are
            // serialized, with a null symbol written as an empty string so the list keeps its
            // positions.
            this._core.Settings.WatchListTab = this.SelectedTabIndex;
            var data = this._core.Serializer.Serialize(this.Items.Select(c => c.Symbol ?? string.Empty).ToList());
            return data;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles the CollectionChanged event of the items control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        ///  The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.
        /// </param>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add Item
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems.Count == 1)
            {
                // Only a single-item Add is handled; Remove, Reset and multi-item changes attach
                // nothing and save nothing, so removal paths detach the handler themselves.
                var vm = e.NewItems[0] as ViewModelBase;
                if (vm != null)
                {
                    vm.PropertyChanged += this.ItemViewModelPropertyChanged;
                }

                // Save Watch List
                if (this._isSaveItemOrder)
                {
                    var symbols = this.Items.Select(i => i.Symbol).ToList();
                    this._core.DataProvider.SaveWatchListSymbols(symbols);
                }
            }
        }

        /// <summary>
        /// The item view model property changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ItemViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //If Symbol has been changed
            if (e.PropertyName.Equals("Symbol"))
            {
                // On a symbol change the item is refilled from the instrument, or its price, size
                // and change fields are zeroed when the symbol is blank or unknown. Open, High and
                // Low are not reset in the unknown case.
                var item = sender as IWatchItemViewModel;
                if (item != null)
                {
                    var instrument = FindInstrument(item.Symbol);
                    if (instrument == null)
                    {
                        item.ContractName = "";
                        item.DisplayName = "";
                        item.Bid = 0;
                        item.Ask = 0;
                        item.Date = DateTime.MinValue;
                        item.BidChange = 0;
                        item.AskChange = 0;
                        item.HighChange = 0;
                        item.LowChange = 0;
                        item.Volume = 0;
                        item.AskSize = 0;
                        item.BidSize = 0;
                    }
                    else
                    {
                        item.ContractName = instrument.ContractName;
                        item.DisplayName = instrument.DisplayName;
                        item.Bid = instrument.Bid;
                        item.Ask = instrument.Ask;
                        item.Date = instrument.FeedTime;
                        item.BidChange = 0;
                        item.AskChange = 0;
                        item.HighChange = 0;
                        item.LowChange = 0;
                        item.Volume = instrument.Volume;
                        item.AskSize = 0;
                        item.BidSize = 0;
                        item.Open = instrument.Open;
                        item.High = instrument.High;
                        item.Low = instrument.Low;
                        item.High2 = instrument.High2;
                        item.Low2 = instrument.Low2;
                    }

                    // If there is another watch list item with same symbol
                    if (this.Items.Count(p => GlobalHelper.EqualsSymbol(p.Symbol, item.Symbol)) > 1)
                    {
                        this._core.ViewFactory.ShowMessageBoxX(string.Format(zaldeMex.Languages.ValidationMessages.WVM_DUPLICATE_SYMBOL, item.Symbol));
                        this.RemoveWatchItem(item);
                        return;
                    }

                    // If there is no empty watch list item
                    if (!this.Items.Any(c => string.IsNullOrEmpty(c.Symbol)))
                    {
                        this.AddEmptyItem();
                    }

                    this.LoadHistoryForMiniChart(item.Symbol);
                }
            }
            else if (e.PropertyName.Equals("BidChange") || e.PropertyName.Equals("Ask")
                || e.PropertyName.Equals("AskChange") || e.PropertyName.Equals("HighChange")
                || e.PropertyName.Equals("LowChange") || e.PropertyName.Equals("PriceColour"))
            {
                // Any price or colour change on any item rewrites the saved contract settings for
                // all items through SaveWatchItemSettings.
                this.SaveWatchItemSettings();
            }
        }

        /// <summary>
        ///     Add symbols to watch list
        /// </summary>
        private void LoadWatchList()
        {
            try
            {
                // The flag is reset only on the success path; if anything below throws, it stays
                // false and later adds are not auto-saved.
                this._isSaveItemOrder = false;
                // Clears Items and PDItems as well as unsubscribing, so the list is rebuilt from
                // scratch.
                this.UnsubscribeAll();
                var symbols = this._core.DataProvider.GetWatchListSymbols();
                // A null list is treated as "nothing stored": the now-empty list is saved and the
                // add/drop dialog is shown.
                if (symbols != null)
                {
                    this.AddWatchItem(symbols);
                }
                else
                {
                    this.SaveWatchList();
                }

                this._isSaveItemOrder = true;
            }
            catch (Exception ex)
            {
                MessageDialogViewModel.DisplayMessage(
                    this._core, 
                    ViewNamesTitles.MSGBOX_WarningMsg, 
                    Messages.WATCHV_FailedToLoadWatchListMsg, 
                    ex);
            }
        }

        /// <summary>
        ///     Save symbols to watch list
        /// </summary>
        private void SaveWatchList()
        {
            try
            {
                // Stores symbols in display order, including null or blank ones.
                var list = this.Items.Select(c => c.Symbol).ToList();
                this._core.DataProvider.SaveWatchListSymbols(list);
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<string>));                
            }
            catch (Exception ex)
            {
                MessageDialogViewModel.DisplayMessage(
                    this._core, 
                    ViewNamesTitles.MSGBOX_WarningMsg, 
                    Messages.WATCHV_FailedToSaveWatchListMsg, 
                    ex);
            }

            // Runs after a failed save too, so the add/drop dialog always opens after this method.
            this.ChangeList();
        }

        /// <summary>
        /// The change list.
        /// </summary>
        public void ChangeList()
        {
            // Modal; when the dialog reports success, the list is reloaded from the data provider,
            // which discards the current items.
            var result = mFViewModelBase.DisplayViewAndWait(this._core, new AddDropListViewModel(this._core));
            if (result)
            {
                this.LoadWatchList();
            }
        }

        private void AddEmptyItem()
        {
        }

        /// <summary>
        /// The can trade.
        /// </summary>
        /// <returns>
        /// The can trade.
        /// </returns>
        private bool CanTrade()
        {
            // Side effect inside a CanExecute check: whenever commands are re-queried, a selected
            // PD item overrides SelectedItem.
            if (SelectedPDItem != null)
            {
                // Selected PDWatch item -> SelectedItem -> Make it to avoid changes in architechture.
                SelectedItem = SelectedPDItem.WatchSelected;
            }

            // Command actions gated by this method can assume SelectedItem is not null at the time
            // of the check.
            return SelectedItem != null;
        }

        /// <summary>
        /// Removes the selected.
        /// </summary>
        private void RemoveSelected()
        {
            if (this.SelectedItem == null)
            {
                return;
            }

            // The handler is detached after removal because OnCollectionChanged ignores removals;
            // PDItems is not updated here.
            this.Items.Remove(this.SelectedItem);
            var vm = this.SelectedItem as ViewModelBase;
            if (vm != null)
            {
                vm.PropertyChanged -= this.ItemViewModelPropertyChanged;
            }

            // Cleared so CanTrade disables the selection-based commands until a new row is picked.
            this.SelectedItem = null;

            if (!Items.Any(c => string.IsNullOrEmpty(c.Symbol)))
            {
                AddEmptyItem();
            }
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void RemoveWatchItem(IWatchItemViewModel item)
        {
            // Also reached from ItemViewModelPropertyChanged when a duplicate symbol is entered;
            // PDItems is left unchanged.
            if (item == null)
            {
                return;
            }

            this.Items.Remove(item);
            var vm = item as ViewModelBase;
            if (vm != null)
            {
                vm.PropertyChanged -= this.ItemViewModelPropertyChanged;
            }

            if (!Items.Any(c => string.IsNullOrEmpty(c.Symbol)))
            {
                AddEmptyItem();
            }
        }

        /// <summary>
        /// The place order by small buy buttons.
        /// </summary>
        /// <param name="viewModel">
        /// The view model.
        /// </param>
        /// <param name="type">
        /// The order type.
        /// </param>
        private void PlaceOrderBySmallBuyButtons(IWatchItemViewModel viewModel, TradeType type)
        {
            if (viewModel == null)
            {
                return;
            }

            // Only the buy path checks that the lot text is not empty before building the order.
            if (string.IsNullOrEmpty(viewModel.LotSizeText))
            {
                MessageDialogViewModel.DisplayMessage(
                    this._core,
                    ViewNamesTitles.MSGBOX_InputValidationError,
                    ValidationMessages.TWV_InvalidLotSize);
                return;
            }

            // Rounds the lot by formatting it with the item's lot format and parsing it back, and
            // writes the rounded lot to the item. For example, with a format of "0.00", 1.234
            // becomes "1.23" and then 1.23. decimal.Parse uses the current culture, as ToString
            // does.
            decimal lot = decimal.Parse(viewModel.LotSize.ToString(viewModel.LotStringFormat));

            viewModel.LotSize = lot;
            // Quantity is lots times contract size, for example 1.5 × 100000 = 150000. SL and TP
            // pips are sent as 0 unless their Applied flags are set. IDs and references are left
            // empty for the dialog to fill.
            var order = new Order
            {
                Symbol = viewModel.Symbol,
                BuySell = TradeSide.Buy,
                Side = TradeSide.Buy,
                Type = type,
                Status = OrderStatus.Pending,
                Quantity = viewModel.LotSize * viewModel.ContractSize,
                RequestedLot = viewModel.LotSize,
                BSD = viewModel.BSD,
                Slippage = viewModel.Slippage,
                SLOrderPips = viewModel.SLOrderPipsApplied ? viewModel.SLOrderPips : 0,
                TPOrderPips = viewModel.TPOrderPipsApplied ? viewModel.TPOrderPips : 0,
                ServerOrderRef = string.Empty,
                OCORefs = new List<string>(),
                GoodTill = TimeInForce.Unknown,
                OrderType = type,
                OrderID = string.Empty,
                ContractName = viewModel.ContractName,
                OcoLimitGoodTill = TimeInForce.Unknown,
                OcoStopGoodTill = TimeInForce.Unknown
            };

            // Opens the trade dialog without waiting; the last argument is true only when the
            // broker is in fast-trading mode and the second tab (index 1) is showing.
            mFViewModelBase.DisplayView(
                this._core,
                new PlaceModifyTradeViewModel(
                    this._core,
                    order,
                    false,
                    _core.Broker.IsFastTrading && SelectedTabIndex == 1));
        }

        /// <summary>
        /// The place order by small sell buttons.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="type">The order type.</param>
        private void PlaceOrderBySmallSellButtons(IWatchItemViewModel viewModel, TradeType type)
        {
            if (viewModel == null)
            {
                return;
            }

            // Same rounding as the buy path: the lot is formatted with LotStringFormat, parsed
            // back and stored on the item.
            decimal lot = decimal.Parse(viewModel.LotSize.ToString(viewModel.LotStringFormat));

            viewModel.LotSize = lot;

            // Built like the buy order except for the side; Quantity is again lots times contract
            // size.
            var order = new Order
            {
                Symbol = viewModel.Symbol,
                BuySell = TradeSide.Sell,
                Side = TradeSide.Sell,
                Type = type,
                Status = OrderStatus.Pending,
                Quantity = viewModel.LotSize * viewModel.ContractSize,
                RequestedLot = viewModel.LotSize,
                BSD = viewModel.BSD,
                Slippage = viewModel.Slippage,
                SLOrderPips = viewModel.SLOrderPipsApplied ? viewModel.SLOrderPips : 0,
                TPOrderPips = viewModel.TPOrderPipsApplied ? viewModel.TPOrderPips : 0,
                ServerOrderRef = string.Empty,
                OCORefs = new List<string>(),
                GoodTill = TimeInForce.Unknown,
                OrderType = type,
                OrderID = string.Empty,
                ContractName = viewModel.ContractName,
                OcoLimitGoodTill = TimeInForce.Unknown,
                OcoStopGoodTill = TimeInForce.Unknown
            };

            mFViewModelBase.DisplayView(
                this._core,
                new PlaceModifyTradeViewModel(
                    this._core,
                    order,
                    false,
                    _core.Broker.IsFastTrading && SelectedTabIndex == 1));
        }

        private void Cmd_NewBuyMarketOrder()
        {
            this.PlaceOrderBySmallBuyButtons(this.SelectedItem, TradeType.Market);
        }

        /// <summary>
        /// "Entry" orders map to Limit for buys and to Stop for sells.
        /// </summary>
        private void Cmd_NewBuyEntryOrder()
        {
            this.PlaceOrderBySmallBuyButtons(this.SelectedItem, TradeType.Limit);
        }

        private void Cmd_NewSellMarketOrder()
        {
            this.PlaceOrderBySmallSellButtons(this.SelectedItem, TradeType.Market);
        }

        private void Cmd_NewSellEntryOrder()
        {
            this.PlaceOrderBySmallSellButtons(this.SelectedItem, TradeType.Stop);
        }

        private void Cmd_OrderSettings()
        {
            this.DisplayOrderSetting = !this.DisplayOrderSetting;
        }


        /// <summary>
        /// The place order.
        /// </summary>
        private void PlaceOrder()
        {
            // Opens a blank trade with only the symbol filled in; nothing happens if the selected
            // symbol doesn't resolve to an instrument.
            var instrument = FindInstrument(SelectedItem.Symbol);
            if (instrument != null)
            {
                var order = PlaceModifyTradeViewModel.CreateEmptyTrade();
                order.Symbol = instrument.Symbol;

                mFViewModelBase.DisplayView(
                    this._core,
                    new PlaceModifyTradeViewModel(this._core, order, false, _core.Broker.IsFastTrading && SelectedTabIndex == 1));
            }
        }

        /// <summary>
        ///     Show chart
        /// </summary>
        private void ShowChart()
        {
            var instrument = FindInstrument(this.SelectedItem.Symbol);
            if (instrument != null)
            {
                // Broadcasts the symbol through the default MVVM Light messenger; any registered
                // listener, such as a chart, can react.
                Messenger.Default.Send(new SelectedSymbolChangedMessage(instrument.Symbol));
            }
        }

        private void DebugButton()
        {
            Logger.Debug("DebugButton");
        }

        private void OnMouseUp()
        {
            Logger.Debug("DebugButton");
        }

        private void OnMouseDown()
        {
            Logger.Debug("DebugButton");
        }

        private void OnIsMouseOver()
        {
            Logger.Debug("DebugButton");
        }


        private void AddWatchItem(IEnumerable<string> list)
        {
            // Fetched once per call, so each symbol below reads the same snapshot of saved
            // settings.
            var watchListDefaultSettingsDictionary 
                = _core.UserSettings.GetContractDefaultSettingsDictionary();
            foreach (var symbol in list)
            {
                var item = new WatchItemViewModel(this._core) { Symbol = symbol };
                var instrument = this.FindInstrument(symbol);
                // Symbols that are unknown or not viewable are skipped entirely and get no item.
                if (instrument != null && instrument.AllowView)
                {
                    item.NumDepth = instrument.NumDepth;
                    item.ContractSize = instrument.ContractSize;

                    // The default lot is the larger of the user's initial lot and the instrument
                    // minimum. For example, initial 0.01 and minimum 0.1 gives 0.1.
                    decimal defaultValue = _core.UserSettings.InitialLotSize < instrument.MinTradeLot ?
                        instrument.MinTradeLot : _core.UserSettings.InitialLotSize;

                    if (watchListDefaultSettingsDictionary.Keys.Contains(instrument.Symbol))
                    {
                        var contractSetting = watchListDefaultSettingsDictionary[instrument.Symbol];
                        // Saved lots are also raised to the instrument minimum; slippage and SL/TP
                        // values are taken as stored.
                        item.LotSize = Math.Max(contractSetting.LotSize, instrument.MinTradeLot);
                        item.Slippage = contractSetting.Slippage;
                        item.SLOrderPips = contractSetting.SLOrderPips;
                        item.TPOrderPips = contractSetting.TPOrderPips;
                        item.TPOrderPipsApplied = contractSetting.TPOrderPipsApplied;
                        item.SLOrderPipsApplied = contractSetting.SLOrderPipsApplied;
                    }
                    else
                    {
                        item.LotSize = defaultValue;
                        item.Slippage = this._core.UserSettings.InitialSlippage;
                        item.SLOrderPips = instrument.OrderPips;
                        item.TPOrderPips = instrument.OrderPips;
                        item.TPOrderPipsApplied = false;
                        item.SLOrderPipsApplied = false;
                    }

                    // Text mirrors are filled from the numbers using default ToString formatting.
                    item.LotSizeText = item.LotSize.ToString();
                    item.SlippageText = item.Slippage.ToString();
                    item.SLOrderPipsText = item.SLOrderPips.ToString();
                    item.TPOrderPipsText = item.TPOrderPips.ToString();

                    // Items is locked here and in UnsubscribeAll; PDItems gets only the first four
                    // items added since the last clear.
                    lock (Items)
                    {
                        // Add Filterd Items To Watch List
                        Items.Add(item);

                        if (PDItems.Count < 4)
                            PDItems.Add(new PDWatchItem { WatchSelected = item });
                    }

                    // These fields are set after the item is already in Items, so anything
                    // reacting to the add sees the item before they are filled.
                    item.MinOrderPips = Math.Max(instrument.OrderPips, instrument.OrderPipsAsk);
                    item.MinLot = instrument.MinTradeLot;
                    item.StepLot = instrument.IncrementalTradeLot;
                    item.LotStringFormat = Util.GetUpDownStringFormatForValue(item.StepLot);
                    item.Digits = instrument.Digits;

                    // Applies the latest cached quote right away; LastUpdateTime then moves only
                    // if the quote passes its setter's checks.
                    Quote quote = _core.DataProvider.GetQuote(instrument.Symbol);
                    if (quote != null)
                    {
                        Logger.Log(NLog.LogLevel.Trace, quote.Symbol + ".WATCH_INIT" +
                            quote.Time.ToString("dd_HH:mm:ss.FFF"));
                        item.UpdateFromQuote(quote);
                        this.LastUpdateTime = quote.Time;
                    }

                    this.LoadHistoryForMiniChart(symbol);
                }
            }
        }

        private void DataProvider_NewQuote(Quote quote)
        {
            _core.ViewFactory.BeginInvokeInUI(() =>
                {
                    // Items are matched with GlobalHelper.EqualsSymbol, so several items can
                    // receive the same quote.
                    var items = this.Items.Where(i => GlobalHelper.EqualsSymbol(i.Symbol, quote.Symbol)).ToList();
                    if (items.Count > 0)
                    {
                        foreach (var item in items)
                        {
                            var instrument = _core.DataProvider.GetInstrumentBySymbol(quote.Symbol);
                            item.Digits = instrument.Digits;
                            item.UpdateFromQuote(quote);
                            // LastUpdateTime moves only for an exact, case-sensitive string match,
                            // while updates use the looser EqualsSymbol match.
                            if (quote.Symbol == item.Symbol)
                            {
                                this.LastUpdateTime = quote.Time;
                            }
                        }
                    }
                });
        }

        private void DataProvider_HistoryReady(string s, IEnumerable<Bar> data)
        {
            // The key is removed under the lock, so each requested history is handled once; keys
            // this view never asked for are ignored.
            lock (this._symbolsToLoadHistory)
            {
                if (this._symbolsToLoadHistory.Contains(s))
                {
                    this._symbolsToLoadHistory.Remove(s);
                }
                else
                {
                    // Just in case - same history for other widgets was requested also
                    return;
                }
            }

            // The part of the key before the first underscore is taken as the symbol, for example
            // "ABC_1" gives "ABC". Empty bar data leaves the item unchanged.
            var id = s.Split('_');
            if (id.Length < 1 || !data.Any())
            {
                return;
            }

            // Runs on the thread that raised HistoryReady, not marshalled to the UI thread; only
            // the first matching item is updated.
            var item = this.Items.FirstOrDefault(p => GlobalHelper.EqualsSymbol(p.Symbol, id[0]));
            if (item == null)
            {
                return;
            }

            // The last bar's Open, High and Low overwrite the item's values.
            var lastBar = data.Last();

            item.Open = lastBar.Open;
            item.High = lastBar.High;
            item.Low = lastBar.Low;
        }

        private void LoadHistoryForMiniChart(string symbol)
        {
        }

        #endregion
        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first; then handlers are detached, settings are saved,
            // subscriptions are dropped, Items and PDItems are cleared, and the timer is disposed.
            base.Dispose(disposing);
            if (disposing)
            {
                this._core.DataProvider.NewQuote -= this.DataProvider_NewQuote;
                this._core.DataProvider.HistoryReady -= this.DataProvider_HistoryReady;
                this._core.UserSettings.ContractDefaultSettingsChanged
                    -= this.UserSettings_ContractDefaultSettingsChanged;
                this._core.Broker.PriceSettingUpdateEvent -= Broker_PriceSettingUpdateEvent;

                // Must run before UnsubscribeAll, which empties Items; otherwise there would be
                // nothing to save.
                this.SaveWatchItemSettings();
                this.UnsubscribeAll();
                timer.Dispose();
            }
        }

        /// <summary>
        /// Set and Save the Watch List Setting to File
        /// </summary>
        private void SaveWatchItemSettings()
        {
            // Builds a fresh settings entry for each item and saves the whole map, replacing what
            // was stored before.
            var watchListDefaultSettingsDictionary =
                new Dictionary<string, ContractSetting>();

            var newWatchListDefaultSettingsDictionary =
                new Dictionary<string, ContractSetting>();
            ContractSetting cs;
            foreach (var item in Items)
            {
                if(newWatchListDefaultSettingsDictionary.Keys.Contains(item.Symbol)){
                    cs = newWatchListDefaultSettingsDictionary[item.Symbol];
                }else
                {
                    cs = new ContractSetting();
                }
                
                // The lot is rounded the same way as when placing orders: formatted with the
                // item's lot format, then parsed back.
                decimal value = decimal.Parse(item.LotSize.ToString(item.LotStringFormat));
                cs.LotSize = value;
                cs.Slippage = item.Slippage;
                cs.SLOrderPips = item.SLOrderPips;
                cs.TPOrderPips = item.TPOrderPips;
                cs.TPOrderPipsApplied = item.TPOrderPipsApplied;
                cs.SLOrderPipsApplied = item.SLOrderPipsApplied;

                watchListDefaultSettingsDictionary.Add(item.Symbol, cs);
            }

            _core.UserSettings.SaveContractDefaultSettingsDictionary(watchListDefaultSettingsDictionary);
        }

        /// <summary>
        /// Copies only LotSize from the updated settings into each item; slippage and pips are left
        /// as they are. Runs on the raising thread.
        /// </summary>
        void UserSettings_ContractDefaultSettingsChanged(object sender, EventArgs e)
        {
            foreach (var item in Items)
            {
                item.LotSize = _core.UserSettings.GetContractSetting(item.Symbol).LotSize;
            }
        }

        private void UnsubscribeAll()
        {
            // Holds the same lock AddWatchItem uses around Items, so a clear cannot interleave
            // with an add there.
            lock (Items)
            {
                foreach (var s in this._currentlySubscribedSymbols)
                {
                    var instrument = this.FindInstrument(s);
                    if (instrument != null)
                    {
                        // Unsubscribes using the instrument's own symbol spelling; tracked symbols
                        // that no longer resolve are skipped and their subscriptions are left as
                        // they are.
                        this._core.DataProvider.Unsubscribe(instrument.Symbol);
                    }
                }

                this._currentlySubscribedSymbols.Clear();

                // Clearing raises a Reset, which OnCollectionChanged ignores.
                this.Items.Clear();
                this.PDItems.Clear();

            }
        }

        private Instrument FindInstrument(string symbol)
        {
            try
            {
                // Blank or whitespace symbols, such as an empty row, resolve to null without
                // asking the provider; any provider exception also yields null.
                if (string.IsNullOrWhiteSpace(symbol))
                {
                    return null;
                }

                return this._core.DataProvider.GetInstrumentBySymbol(symbol);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region private void DoTimerTick()
        /// <summary>
        /// On timer event - reset price colors
        /// </summary>
        private void DoTimerTick()
        {
            // Runs on the UI thread via timer_Elapsed; each item gets UpdateFromQuote with a null
            // quote.
            foreach (var item in Items)
            {
                item.UpdateFromQuote(null);
            }
        }

        private void UpdateWatchItemPriceSetting()
        {
            if (this.Items == null)
                return;

            // The foreach casts each element, so every item in Items must be a WatchItemViewModel.
            foreach (WatchItemViewModel item in this.Items)
            {
                // Refreshes trade and view permissions, lot limits, the lot format and depth from
                // the instrument's current settings; items whose symbol does not resolve keep
                // their old values.
                var instrument = _core.DataProvider.GetInstrumentBySymbol(item.Symbol);
                if (instrument != null)
                {
                    item.AllowTrade = instrument.AllowTrade;
                    item.AllowView = instrument.AllowView;
                    item.MinLot = instrument.MinTradeLot;
                    item.StepLot = instrument.IncrementalTradeLot;
                    item.LotStringFormat = Util.GetUpDownStringFormatForValue(item.StepLot);
                    item.NumDepth = instrument.NumDepth;
                }
            }
        }
        #endregion

    }
}
