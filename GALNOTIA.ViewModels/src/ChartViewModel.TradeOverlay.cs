/*
 * Keeps the chart control's bar data in step with incoming quotes, drives the buy/sell entry-price
 * overlay and the trade context menu, and turns its own property changes into chart settings. A
 * quote for the main symbol goes through UpdateInstrumentChartData and one for the secondary
 * symbol through UpdateSubInstrumentChartData. Each either starts a new bar or edits the last
 * record, in both the Bars list and the ChartX series, and then redraws. The overridden
 * OnPropertyChanged is the hub that maps time frame, loading, activity and position-display
 * changes onto ChartX and command state. OnContextMenuClicked reads and then resets the line-click
 * flags, so those flags only describe the click that opened the menu. The static helpers clone
 * objects or match them by Name.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using NLog;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModelInterfaces.Classes;
using GALNOTIA.UserSettings;
using System.Windows.Media;

namespace GALNOTIA.ViewModels
{
    public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel
    {
        #region Properties

        /// <summary>
        /// Gets or determines if chart is active or not.
        /// It is set to true by layout manager.
        /// </summary>
        public bool IsActiveChart
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isActiveChart;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The equality guard means re-assigning the same value raises nothing, so the
                // active-state branch in OnPropertyChanged (which sets ChartX.IsActive and may
                // clear line studies) runs only on a real transition.
                if (_isActiveChart != value)
                {
                    _isActiveChart = value;
                    // Going through the overridden OnPropertyChanged makes this setter recompute
                    // ChartX.IsActive as well as notify bindings.
                    OnPropertyChanged(nameof(IsActiveChart));
                }
            }
        }
        #endregion Properties
        #region Private Methods

        /// <summary>
        /// Adds the given chart objects to the chart, or the saved chart objects if there are any.
        /// </summary>
        /// <param name="chartObjects">The chart objects.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreChartObjects(List<ChartObject> chartObjects)
        {
            // The cache is taken into a local and nulled before use, so saved objects are restored
            // at most once; the next call with no cache falls back to the passed list.
            List<ChartObject> savedChartObjects = _cachedChartObjects;
            _cachedChartObjects = null;
            if (savedChartObjects == null)
            {
                // Without a cache every passed object is added, with no date filtering.
                chartObjects.ForEach(AddChartObjectToChart);
                return;
            }

            // The range spans the loaded bars, from record 0 to RecordCount - 1; with 500 records
            // it runs from the timestamp of index 0 to that of index 499.
            ChartObjectDateRange range = new ChartObjectDateRange();
            range.dateOfFirstBar = ChartX.GetTimestampByIndex(0);
            range.dateOfLastBar = ChartX.GetTimestampByIndex(ChartX.RecordCount - 1);
            // Saved objects outside the loaded span are dropped for good here, because the cache
            // was already cleared above.
            List<ChartObject> chartObjectsInRange = savedChartObjects.Where(range.IsInRange).ToList();
            chartObjectsInRange.ForEach(RestoreChartObject);
        }

        /// <summary>
        /// Updates the the actual data from the actual quote.
        /// </summary>
        /// <param name="quote">The quote.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateInstrumentChartData(Quote quote)
        {

            // ReSharper disable once LocalVariableHidesMember
            Bar lastBars = ChartX.Bars.LastOrDefault();
            // With no bar there is no time to measure the quote against, so it is ignored and
            // nothing is redrawn.
            if (lastBars == null) return;
            DateTime barTimeToUpdate = lastBars.BarTime;

            // The last bar's time is passed by ref and the resulting value becomes the new bar's
            // BarTime; a null result means the quote fits no bar and is discarded before ask, bid
            // or data are touched.
            bool? isNewBar = GlobalHelper.IsNewBar(quote.Time, TimeFrame, ref barTimeToUpdate);
            if (!isNewBar.HasValue) return;

            // Ask and bid are copied to the chart on every accepted quote, whether or not a new
            // bar starts; decimal prices are cast to the chart's double.
            ChartX.AskPrice = (double)quote.AskPrice;
            ChartX.BidPrice = (double)quote.BidPrice;

            // New bar: Open, High, Low and Close all start at the quote price, and Volume starts
            // at the quote's volume.
            if (isNewBar.Value)
            {
                // preparing new bar
                Bar newBar = new Bar
                {
                    BarTime = barTimeToUpdate,
                    Close = quote.Price,
                    Open = quote.Price,
                    High = quote.Price,
                    Low = quote.Price,
                    Volume = quote.Volume
                };
                // The bar goes into both Bars and the chart series, because the edit branches
                // reach the bar returned by Bars.LastOrDefault through chart record RecordCount -
                // 1.
                ChartX.Bars.Add(newBar);
                // ReSharper disable once PossibleInvalidOperationException
                ChartX.AppendOHLCVValues(Symbol,
                    newBar.BarTime,
                    (double)newBar.Open,
                    (double)newBar.High,
                    (double)newBar.Low,
                    (double)newBar.Close, 
                    newBar.Volume, 
                    false);
                // assign the new bar to indicators
                ChartX.AddBarToIndicators();
                // update position
                lock (_chartUpdateLock)
                {
                    // Position and account work runs under _chartUpdateLock; a failure is logged
                    // at Info level and swallowed, so indicators and the redraw below still get
                    // this quote.
                    try
                    {
                        TryUpdatePositionAndAccount(barTimeToUpdate);
                    }
                    catch (Exception e)
                    {
                        logger.Info(e, @"Updating position and account failed");
                    }
                }

                // if has subinstrument we need to update also it
                if (SubInstrument != null)
                {
                    // The sub-instrument series gets a null entry at the new bar time only if its
                    // value for the new last record is empty, so an existing value is never
                    // overwritten.
                    Series subseries = ChartX.GetSeriesByName(SubInstrument.Symbol);
                    var val = subseries[ChartX.RecordCount - 1].Value;
                    if (!val.HasValue)
                    {
                        ChartX.AppendValue(SubInstrument.Symbol, newBar.BarTime, null);
                    }

                }
            }
            // if this bar has no values yet, update
            else if (lastBars.Open == 0 && lastBars.High == 0 && lastBars.Low == 0)
            {
                lastBars.High = quote.Price;
                lastBars.Open = quote.Price;
                lastBars.Low = quote.Price;
                lastBars.Close = quote.Price;
                lastBars.Volume = quote.Volume;

                // All five series are rewritten because every value of the bar changed; series
                // names are the chart symbol plus ":Open", ":Close" and so on.
                ChartX.EditValueByRecord(ChartX.Symbol + @":Open", ChartX.RecordCount - 1, (double)lastBars.Open);
                ChartX.EditValueByRecord(ChartX.Symbol + @":Close", ChartX.RecordCount - 1, (double)lastBars.Close);
                ChartX.EditValueByRecord(ChartX.Symbol + @":High", ChartX.RecordCount - 1, (double)lastBars.High);
                ChartX.EditValueByRecord(ChartX.Symbol + @":Low", ChartX.RecordCount - 1, (double)lastBars.Low);
                ChartX.EditValueByRecord(ChartX.Symbol + @":Volume", ChartX.RecordCount - 1, lastBars.Volume);
            }
            else
            {
                // update the last bar's values
                lastBars.High = Math.Max(lastBars.High, quote.Price);
                lastBars.Low = Math.Min(lastBars.Low, quote.Price);
                lastBars.Close = quote.Price;
                lastBars.Volume += quote.Volume;

                // Open is left unchanged on a merge, so only four series are edited here.
                ChartX.EditValueByRecord(ChartX.Symbol + @":Close", ChartX.RecordCount - 1, (double)lastBars.Close);
                ChartX.EditValueByRecord(ChartX.Symbol + @":High", ChartX.RecordCount - 1, (double)lastBars.High);
                ChartX.EditValueByRecord(ChartX.Symbol + @":Low", ChartX.RecordCount - 1, (double)lastBars.Low);
                ChartX.EditValueByRecord(ChartX.Symbol + @":Volume", ChartX.RecordCount - 1, lastBars.Volume);
            }
            // Both the new-bar and edit paths end with the quote notification and a redraw.
            ChartX.NewQuoteIncome();
            ChartX.Update();
        }

        /// <summary>
        /// Updates the the actual data from the actual quote.
        /// </summary>
        /// <param name="quote">The quote.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSubInstrumentChartData(Quote quote)
        {
            // if has subinstrument we need to update also it
            if (SubInstrument != null)
            {
                // ReSharper disable once LocalVariableHidesMember
                Bar lastBars = ChartX.Bars.LastOrDefault();
                // The same guards as the main path apply, and bar boundaries come from the main
                // chart's Bars and TimeFrame, so the secondary value is always placed on the main
                // symbol's bar grid.
                if (lastBars == null) return;
                DateTime barTimeToUpdate = lastBars.BarTime;

                bool? isNewBar = GlobalHelper.IsNewBar(quote.Time, TimeFrame, ref barTimeToUpdate);
                if (!isNewBar.HasValue) return;
                // A new bar here gets only BarTime and an all-null OHLCV record for the main
                // symbol, so the secondary value has a record at that time; the last argument is
                // true here and false in UpdateInstrumentChartData.
                if (isNewBar.Value)
                {
                    Bar newBar = new Bar
                    {
                        BarTime = barTimeToUpdate,
                    };
                    ChartX.Bars.Add(newBar);

                    ChartX.AppendOHLCVValues(Symbol,
                        newBar.BarTime, 
                        null,
                        null,
                        null,
                        null,
                        null,
                        true);

                    // The series may not exist; then nothing is appended, but the empty
                    // main-symbol bar stays.
                    Series seriesOfInstrument = ChartX.GetSeriesByName(SubInstrument.Symbol);
                    if (seriesOfInstrument != null)
                    {
                        var v = seriesOfInstrument[ChartX.RecordCount - 1].Value;
                        // The quote price is written only into an empty slot, so a value already
                        // present for this bar is kept.
                        if (!v.HasValue)
                        {
                            ChartX.AppendValue(SubInstrument.Symbol, newBar.BarTime, (double)quote.Price);
                        }
                    }

                }
                else
                {
                    // Within the same bar the secondary series holds a single value per record,
                    // overwritten by each quote, so it tracks the latest price with no high or
                    // low.
                    ChartX.EditValueByRecord(SubInstrument.Symbol, ChartX.RecordCount - 1, (double)quote.Price);
                }
                // Only a redraw follows, without the NewQuoteIncome call the main path makes.
                ChartX.Update();
            }
        }


        /// <summary>
        /// Sets the titles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTitles()
        {
            // set the main title (title of the window)s
            if (Instrument != null)
            {
                // The instrument's display name is preferred, with the raw Symbol used when
                // Instrument is null; for example "{DisplayName} - D1".
                Title = String.Format(@"{0} - {1}", Instrument.DisplayName, TimeFrame);
            }
            else
            {
                Title = String.Format(@"{0} - {1}", Symbol, TimeFrame);
            }
        }

        /// <summary>
        /// Determines whether this instance can add chart object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can add chart object; otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanAddChartObject()
        {
            // AddChartObjectCommand is refreshed from OnPropertyChanged whenever IsChartLoading
            // changes, so the command's enabled state follows this value.
            return !IsChartLoading;
        }


        /// <summary>
        /// Destroying line-study items is queued on the UI thread, so this can be called from any
        /// thread, but it returns before the items are gone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearLineStudy()
        {
            // RemoveLineStudy only in UI!!!
            core.ViewFactory.BeginInvokeInUI(() => ChartX.LineStudyToolBar.DestroyAllItems(true));
        }

        /// <summary>
        /// Activation is broadcast through the default messenger with this view model as payload;
        /// this method does not set IsActiveChart itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseDown()
        {
            Messenger.Default.Send(new ActivateChartMessage(this));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
            // The base runs first so bindings hear the change before the chart-side effects below.
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(TimeFrame))
            {
                // Daily, weekly and monthly frames use the legacy calendar, and every other time
                // frame uses the basic one.
                if (TimeFrame == TimeFrame.D1
                    || TimeFrame == TimeFrame.W1
                    || TimeFrame == TimeFrame.MN1)
                {
                    ChartX.CalendarVersion = CalendarVersionType.LegacyCalendar;
                }
                else
                {
                    ChartX.CalendarVersion = CalendarVersionType.BasicCalendar;
                }
            }
            else if (propertyName.Equals(nameof(IsChartLoading)))
            {
                // The command may still be unassigned when IsChartLoading first changes, hence the
                // null check.
                if (AddChartObjectCommand != null)
                {
                    AddChartObjectCommand.RaiseCanExecuteChanged();
                }
            }
            else if (propertyName.Equals(nameof(IsActive)) || propertyName.Equals(nameof(IsActiveChart)))
            {
                Trace.WriteLine(@"(Is)ActiveChartChange for " + Title + @", changing " + propertyName + @" isActive:" + IsActive.ToString() + "\tisActivechart:" + IsActiveChart.ToString());
                // The chart counts as active if either the layout flag or the document's own
                // IsActive is set.
                ChartX.IsActive = (IsActiveChart || IsActive);

                // Line studies are cleared whenever IsActive is false, even if IsActiveChart is
                // still true.
                if (!IsActive)
                {
                    ClearLineStudy();
                }
            }
            else if (propertyName.Equals(nameof(ShowPosition)))
            {
                // Toggling ShowPosition adds or removes the position message on the chart.
                if (ShowPosition)
                {
                    TrySetPositionMessageOnChart();
                }
                else
                {
                    TryRemovePositionMessageFromChart();
                }
            }
        }

        #endregion
        #region IBasePriceOverlayViewModel

        /// <summary>
        /// Placeholder dashes are shown until a quote has arrived.
        /// </summary>
        public string EntryPriceBuy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (lastQuote == null)
                {
                    return "---.-----";
                }

                // The price is derived from the trade side, BSD and the adjusted ask and bid; the
                // format string is built from the quote's Digits, for example "{0:" + that format
                // + "}".
                decimal price = TradingCalculator.GetPriceToOpenTrade(TradeSide.Buy, lastQuote.BSD, lastQuote.AskPriceAdjusted, lastQuote.BidPriceAdjusted);
                string format = "{0:" + GlobalHelper.GetQuoteFormat(lastQuote.Digits) + "}";
                return string.Format(format, price);
            }
        }

        public Brush EntryPriceBuyBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The theme is looked up on every read, so a changed theme setting shows at the
                // next notification.
                PriceTheme theme = PriceTheme.GetTheme(core.Settings.PriceTheme);
                // The sign of _buyPriceDirection picks the brush: positive, negative, or zero for
                // the neutral one.
                if (_buyPriceDirection > 0)
                {
                    return theme.ButtonChangePositiveNormalBrush;
                }
                if (_buyPriceDirection < 0)
                {
                    return theme.ButtonChangeNegativeNormalBrush;
                }

                return theme.ButtonChangeZeroNormalBrush;
            }
        }

        /// <summary>
        /// Same as EntryPriceBuy but for the sell side of the same quote.
        /// </summary>
        public string EntryPriceSell
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (lastQuote == null)
                {
                    return "---.-----";
                }

                decimal price = TradingCalculator.GetPriceToOpenTrade(TradeSide.Sell, lastQuote.BSD, lastQuote.AskPriceAdjusted, lastQuote.BidPriceAdjusted);
                string format = "{0:" + GlobalHelper.GetQuoteFormat(lastQuote.Digits) + "}";
                return string.Format(format, price);
            }
        }

        public Brush EntryPriceSellBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Same sign-to-brush mapping as the buy background, using _sellPriceDirection.
                PriceTheme theme = PriceTheme.GetTheme(core.Settings.PriceTheme);
                if (_sellPriceDirection > 0)
                {
                    return theme.ButtonChangePositiveNormalBrush;
                }
                if (_sellPriceDirection < 0)
                {
                    return theme.ButtonChangeNegativeNormalBrush;
                }

                return theme.ButtonChangeZeroNormalBrush;
            }
        }
        public Visibility FastTradeOverlayOnChartVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is evaluated on each read, so a change in the broker's fast-trading state
                // shows only after a notification for this property.
                if (!core.Broker.IsFastTrading)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        # endregion IBasePriceOverlayViewModel

        #region Base ContextMenu Commands

        /// <summary>
        /// The command properties have private setters and raise no change notification, so
        /// bindings see only the values present when they first read them unless notified
        /// elsewhere.
        /// </summary>
        public ICommand OnClickMarketSellContextMenuItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _onClickMarketSellContextMenuItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _onClickMarketSellContextMenuItem = value; }
        }

        public ICommand OnClickMarketBuyContextMenuItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _onClickMarketBuyContextMenuItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _onClickMarketBuyContextMenuItem = value; }
        }

        public ICommand OnClickLimitStopBuyContextMenuItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _onClickLimitStopBuyContextMenuItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _onClickLimitStopBuyContextMenuItem = value; }
        }

        public ICommand OnClickLimitStopSellContextMenuItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _onClickLimitStopSellContextMenuItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _onClickLimitStopSellContextMenuItem = value; }
        }

        public ICommand OnClickLiuidatePositionContextMenuItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _onClickLiquidatePositionContextMenuItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _onClickLiquidatePositionContextMenuItem = value; }
        }

        public ICommand OnClickTradeRecordContextMenuItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _onClickTradeRecordContextMenuItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _onClickTradeRecordContextMenuItem = value; }
        }

        public ICommand OnClickEditPendingOrderContextMenuItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _onClickEditPendingOrderContextMenuItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _onClickEditPendingOrderContextMenuItem = value; }
        }

        public ICommand OnClickDeletePendingOrderContextMenuItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _onClickDeletePendingOrderContextMenuItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _onClickDeletePendingOrderContextMenuItem = value; }
        }

        #endregion Base ContextMenu Commands

        #region Base ContextMenu Visibilities

        /// <summary>
        /// These visibilities have private setters without notification, which is why
        /// OnContextMenuClicked raises each one explicitly after setting it.
        /// </summary>
        public Visibility LiuidatePositionContextMenuVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _liquidatePositionContextMenuVisibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _liquidatePositionContextMenuVisibility = value; }
        }

        public Visibility TradeRecordContextMenuVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tradeRecordContextMenuVisibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _tradeRecordContextMenuVisibility = value; }
        }
        
        public Visibility EditPendingContextMenuVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _editPendingContextMenuVisibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _editPendingContextMenuVisibility = value; }
        }

        public Visibility DeletePendingContextMenuVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _deletePendingContextMenuVisibility; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _deletePendingContextMenuVisibility = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnContextMenuClicked(RoutedEventArgs e)
        {
            // The price under the cursor on the main panel is captured when the menu opens and
            // kept in contextMenuPriceValue.
            var item = ChartX.GetPanelByIndex(GetMainPanelIndex());
            contextMenuPriceValue = item.CurrentPrice;
            // The position items show only if a position line was clicked, and the pending-order
            // items only if an order line was clicked; both can show together.
            LiuidatePositionContextMenuVisibility = (isPositionLineClicked) ? Visibility.Visible : Visibility.Collapsed;
            TradeRecordContextMenuVisibility = (isPositionLineClicked) ? Visibility.Visible : Visibility.Collapsed;
            EditPendingContextMenuVisibility = (isOrderLineClicked) ? Visibility.Visible : Visibility.Collapsed;
            DeletePendingContextMenuVisibility = (isOrderLineClicked) ? Visibility.Visible : Visibility.Collapsed;
            // Notifications are raised after all four values are set, so the menu never sees a
            // mixed state.
            OnPropertyChanged(nameof(LiuidatePositionContextMenuVisibility));
            OnPropertyChanged(nameof(TradeRecordContextMenuVisibility));
            OnPropertyChanged(nameof(EditPendingContextMenuVisibility));
            OnPropertyChanged(nameof(DeletePendingContextMenuVisibility));
            // The flags are reset so that a later menu opened without a fresh line click shows
            // neither group.
            isPositionLineClicked = false;
            isOrderLineClicked = false;
        }

        #endregion Base ContextMenu

        /// <summary>
        /// Called when [sell price changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBidPriceChanged(object sender, EventArgs eventArgs)
        {
            // A bid change raises the buy properties, as the ask handler does, and the sell properties.
            OnPropertyChanged(@"BuyPrice");
            OnPropertyChanged(nameof(EntryPriceBuy));
            OnPropertyChanged(nameof(EntryPriceBuyBackground));
            // Both entry prices are computed from ask and bid together, so a bid change can move
            // either one.
            OnPropertyChanged(nameof(EntryPriceSell));
            OnPropertyChanged(nameof(EntryPriceSellBackground));
        }

        /// <summary>
        /// Called when [buy price changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAskPriceChanged(object sender, EventArgs eventArgs)
        {
            // An ask change re-reads only the buy-side properties; the sell side waits for the
            // next bid change.
            OnPropertyChanged(@"BuyPrice");
            OnPropertyChanged(nameof(EntryPriceBuy));
            OnPropertyChanged(nameof(EntryPriceBuyBackground));
        }

        /// <summary>
        /// CopyIndicatorObjects a (Deep)Clone of an IIndicator object.
        /// </summary>
        /// <param name="studyFromList">The study from list.</param>
        /// <returns>IIndicator.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CopyIndicatorObjects(IIndicator studyFromList)
        {
            // Returns the indicator's Clone result typed as object.
            return studyFromList.Clone();
        }

        /// <summary>
        /// Creates a (Deep)Clone of an IIndicator object used as replacement.
        /// </summary>
        /// <param name="studyFromList">The study from list.</param>
        /// <returns>IIndicator.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ReplaceIndicators(IIndicator studyFromList)
        {
            // Identical to CopyIndicatorObjects for indicators; both return the indicator's own
            // Clone result.
            return studyFromList.Clone();
        }

        /// <summary>
        /// Determines whether [is study from list same as target] [the specified study from list].
        /// </summary>
        /// <param name="studyFromList">The study from list.</param>
        /// <param name="target">The target.</param>
        /// <returns><c>true</c> if [is study from list same as target] [the specified study from list]; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsStudyFromListSameAsTarget(IIndicator studyFromList, IIndicator target)
        {
            // The match is by Name only, using ordinal, case-sensitive comparison; two null names
            // count as equal.
            return string.Equals((studyFromList).Name, (target).Name);
        }

        /// <summary>
        /// CopyIndicatorObjects a (Deep)Clone of an IExpertAdvisor object.
        /// </summary>
        /// <param name="studyFromList">The study from list.</param>
        /// <returns>IIndicator.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CopyIndicatorObjects(IExpertAdvisor studyFromList)
        {
            return studyFromList.Clone();
        }

        /// <summary>
        /// Determines whether [is study from list same as target] [the specified study from list].
        /// </summary>
        /// <param name="studyFromList">The study from list.</param>
        /// <param name="target">The target.</param>
        /// <returns><c>true</c> if [is study from list same as target] [the specified study from list]; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsStudyFromListSameAsTarget(IExpertAdvisor studyFromList, IExpertAdvisor target)
        {
            // Expert advisors are matched by Name only, exactly as indicators are.
            return string.Equals((studyFromList).Name, (target).Name);
        }

        /// <summary>
        /// GetTypeOfObject the type of the object.
        /// </summary>
        /// <param name="c">The c.</param>
        /// <returns>Type.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Type GetTypeOfObject(IIndicator c)
        {
            // Returns the runtime type of the instance, not the IIndicator interface.
            return c.GetType();
        }

        /// <summary>
        /// Determines whether [is user drawn object] [the specified c].
        /// </summary>
        /// <param name="c">The c.</param>
        /// <returns><c>true</c> if [is user drawn object] [the specified c]; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsUserDrawnObject(ChartObject c)
        {
            return c.IsUserDrawn;
        }

        /// <summary>
        /// CopyIndicatorObjects a (Deep)Clone of a chart object.
        /// </summary>
        /// <param name="c">The c.</param>
        /// <returns>ChartObject.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CopyIndicatorObjects(ChartObject c)
        {
            // Returns the chart object's Clone result typed as object.
            return c.Clone();
        }

        /// <summary>
        /// Determines whether [is chart object same as target] [the specified c].
        /// </summary>
        /// <param name="c">The c.</param>
        /// <param name="target">The target.</param>
        /// <returns><c>true</c> if [is chart object same as target] [the specified c]; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsChartObjectSameAsTarget(ChartObject c, ChartObject target)
        {
            // Chart objects are matched by Name alone, so two objects sharing a name are treated
            // as the same target.
            return string.Equals(c.Name, target.Name);
        }
    }
}
