/*
 * Drives a chart view model's data flow and chart commands. DownloadHistory gathers market events
 * for the instrument, subscribes to live quotes and requests bars under a fresh request id, and
 * OnHistoryReady routes the returned bars by comparing that id. OnNewQuote tracks buy and sell
 * price direction for the price brushes and, once the chart is loaded, forwards matching quotes to
 * the chart on its dispatcher thread. The command handlers for texts, price styles, time frames,
 * settings and report export first call SetChartWithoutLineMouseMode. Dispose drains queued
 * position actions and detaches the handlers wired to the data provider and broker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

using zaldeMex.Languages;
using zaldeMex.Settings;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.MVVM;

using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using GALNOTIA.UserSettings;
using GALNOTIA.ViewModels.Helpers;

using NLog;
using GALNOTIA.Common.Log;
using GALNOTIA.Common;
using GALNOTIA.Chart.Settings;

using FxServerAdapter;
using Quote = GALNOTIA.Common.Classes.Quote;

namespace GALNOTIA.ViewModels
{
    public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel
	{
		/// <summary>
		/// Adds a text object carrying the command string to the chart, but only while a buy or
		/// sell symbol is selected. With neither selected it clears the line study in progress and
		/// adds nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void AddCommandText(string command, System.Windows.Media.Color getColor)
        {
            this.SetChartWithoutLineMouseMode();
            if (!this.ChartX.BuySymbolSelected && !this.ChartX.SellSymbolSelected)
            {
                this.ClearLineStudy();
                return;
            }
            var text = new ChartText(24);
            text.InitializeForDrawing();
            text.Description = command;
            // Outside the Trade price theme the passed color is ignored: one specific command
            // string gets red and every other command gets green. Only the Trade theme uses
            // getColor.
            if (this.core.Settings.PriceTheme != PriceThemeEnum.Trade)
            {
                if (command == IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5682))
                {
                    text.Color = (color)System.Windows.Media.Colors.Red;
                }
                else
                {
                    text.Color = (color)System.Windows.Media.Colors.Green;
                }
            }
            else
                text.Color = (color)getColor;
            
            this.ChartX.AddUserChartObject(text);
        }

		/// <summary>
		/// Reports whether the chart holds any chart objects; an empty collection gives false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasChartObjects()
        {
            return ChartX.ChartObjects.Count > 0;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasIndicators()
        {
            return ChartX.Indicators.Count > 0;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenChartObjectsList()
        {
            this.SetChartWithoutLineMouseMode();
            this.ShowChartObjectsList();
        }

        
		/// <summary>
		/// Removes each selected line study through RemoveLineStudy. Other selected object types
		/// are filtered out by OfType and stay in place.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveSelectedLineStudies()
        {
            this.SetChartWithoutLineMouseMode();
            // ToList takes a snapshot first, so RemoveLineStudy can change the selection without
            // the loop enumerating a collection that is being modified. The cast requires
            // SelectedObjectsCollection to be a List<object> at run time; otherwise it throws
            // InvalidCastException.
            var b = ((System.Collections.Generic.List<object>)((GALNOTIA.StockChartX.StockChartX)ChartX).SelectedObjectsCollection).OfType<GALNOTIA.StockChartX.LineStudies.LineStudy>().ToList();
            b.ForEach(this.RemoveLineStudy);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveAllChartObjects()
        {
            this.SetChartWithoutLineMouseMode();
            ChartX.RemoveAllChartObject();
        }

        #region Protected Methods

        /// <summary>
        /// Method that are called when the object should be disposed explicitly.
        /// </summary>
        /// <param name="disposing">If true Dispose was called explicitly, otherwise it was called by Finalizer.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed before this view model's own resources.
            base.Dispose(disposing);

            if (disposing)
            {
                // Runs every queued position action until Dequeue yields null. Any exception ends
                // the drain silently, so the chart disposal and handler detaching below still run.
                try
                {
                    Action action = _positionActionQueue.Dequeue();
                    while (action != null)
                    {
                        action();
                        action = _positionActionQueue.Dequeue();
                    }
                }
                catch (Exception) { }

                this.ChartX.Dispose();

                // Each handler attached to the data provider and settings is removed, so the
                // disposed view model is no longer called for quotes, history or theme changes.
                // The symbol is unsubscribed only if one was recorded.
                if (this.core != null && (this.core.DataProvider != null))
                {
                    if (this._subscribedInstrument != null)
                    {
                        this.core.DataProvider
                            .Unsubscribe(_subscribedInstrument.Symbol);
                    }

                    this.core.DataProvider
                        .HistoryReady -= OnHistoryReady;

                    this.core.DataProvider
                        .NewQuote -= OnNewQuote;

                    this.core.DataProvider
                        .ConnectionStatusChanged -= onDataProviderConnectionChanged;

                    this.core.Settings
                        .PriceThemeChanged -= SettingsPriceThemeChanged;
                }

                // Broker handlers are detached under a separate guard, so a missing broker does
                // not stop the data provider cleanup above, and vice versa.
                if (core != null && core.Broker != null)
                {
                    core.Broker.ExistingOrdersUpdated -= BrokerExistingOrdersUpdated;

                    core.Broker.OpenPositionsUpdated -= BrokerOpenPositionsUpdated;

                    this.core.Broker.MarketEventRecordUpdateEvent -= DataProviderOnEventDataReceived;

                    DetachFastTradingUpdated(isFastTradingUpdated);

                    DetachContractDefaultSettingsChanged(settingChanged);
                }
            }
        }



        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Invokes history download on dataserver.
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadHistory()
        {
            try
            {
                var dict = new Dictionary<DateTime, MarketEvent>();
                string contractCode = null;
                // Every matching record is passed through AddMarketEventRecord into dict, which is
                // keyed by DateTime; how key collisions are handled is up to that method.
                Action<MarketEventRecord> addMarketEvent = record => this.AddMarketEventRecord(dict, record);

                // Guarantee that all initial actions are invoked prior to this one.
                if (this._isLoaded == false)
                {
                    this.queueOnChartLoaded.Enqueue(this.DownloadHistory);
                    return;
                }

                // Sets the loading flag and a new Guid request id. OnHistoryReady compares replies
                // against this id, so replies to any earlier request are not treated as this
                // chart's history.
                this.IsChartLoading = true;
                this._historyRequestId = Guid.NewGuid().ToString();

                // Without an instrument the chart is fed an empty bar sequence, and no
                // subscription or history request is made.
                if (this.Instrument == null)
                {
                    logger.Warn(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5762) + this.Symbol);
                    this.ChartOnChartDataLoaded(Enumerable.Empty<Bar>());
                    return;
                }

                contractCode = "";
                // CurrencyType values 1 to 4 each select their own contract code, and any other
                // value, including 0, falls to the default. The code is then used to pick
                // contract-level market events.
                switch (this.Instrument.CurrencyType)
                {
                    case 1:
                        contractCode = IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5848);
                        break;
                    case 2:
                        contractCode = IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5866);
                        break;
                    case 3:
                        contractCode = IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5888);
                        break;
                    case 4:
                        contractCode = IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5902);
                        break;
                    default:
                        contractCode = IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5834);
                        break;
                }

                // The same list is filtered three times: instrument events first, then contract
                // events, then bulletins. A record matching more than one filter is passed to
                // AddMarketEventRecord once per match.
                IList<MarketEventRecord> marketEvents = this.core.Broker.GetMarketEvents(this.Instrument.Contract, false);

                foreach (MarketEventRecord record in marketEvents.Where(this.IsInstrumentMarketEvent))
                {
                    addMarketEvent(record);
                }

                foreach (MarketEventRecord record in marketEvents.Where(r => IsContractMarketEvent(r, contractCode)))
                {
                    addMarketEvent(record);
                }

                foreach (MarketEventRecord record in marketEvents.Where(IsBulletinMarketEvent))
                {
                    addMarketEvent(record);
                }

                // The collected events replace the drawn list before the data requests are sent.
                this._drawnMarketEvents = dict.Values.ToList();

                // Subscribing before requesting history lets live quotes for the symbol reach
                // OnNewQuote while history is still pending; OnNewQuote draws them only when
                // _isChartLoaded is true.
                core.DataProvider.Subscribe(this.Instrument.Symbol);
                core.DataProvider.GetHistory(this._historyRequestId, this.Symbol, this.TimeFrame, StartBarsCount);
                logger.Log(LogLevel.Trace, string.Format("GetHistory: {0} Count: {1}", Symbol, StartBarsCount));
                this.RemoveOldMarketEvents();
            }
            catch (Exception exception)
            {
                Common.Log.Logger.Log(LogLevel.Error, exception);
                MessageDialogViewModel.DisplayMessage(core,
                    ViewNamesTitles.MSGBOX_WarningMsg,
                    Messages.CHART_SERVER_ERROR_DETECTED);
                // The failure callback is posted when the caller is off the UI thread; on the
                // UI thread it is called directly.
                if (!ChartX.Dispatcher.CheckAccess())
                {
                    ChartX.Dispatcher.BeginInvoke(new Action(this.OnHistoryDownloadFailed));
                }
                else
                {
                    this.OnHistoryDownloadFailed();
                }
            }
        }

		/// <summary>
		/// Opens the settings dialog seeded through Update with the chart's current settings. The
		/// chart is changed only when the dialog returns true, and the using block disposes the
		/// dialog view model on every path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void EditChartSettings()
        {
            this.SetChartWithoutLineMouseMode();
            ClearLineStudy();

            using (var p = new ChartSettingsViewModel(this.core))
            {
                p.Settings.Update(this.ChartX.ChartSettings);

                bool? dialogResult = this.core.ViewFactory.ShowDialogView(p);
                if (dialogResult != true)
                    return;
                this.ChartX.ChartSettings = p.Settings;
            }
        }

		/// <summary>
		/// Collects bar and indicator data on the calling thread, then writes the report on a
		/// background task through GenerateBarsReport. Cancelling the save dialog gives an empty
		/// name and ends the method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportChartReport()
        {
            this.SetChartWithoutLineMouseMode();
            string fileName =
                this.core.ViewFactory.ShowSaveFileDialog(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5970),
                    core.FolderManager.ReportsDirectory);
            if (string.IsNullOrEmpty(fileName))
                return;

            var indicatorsHeaders = new List<string>();
            var indicatorsValues = new List<List<double?>>();
            List<Helpers.ChartReportRow> barsInfo;
            
            try
            {
                foreach (IIndicator indicator in ChartX.Indicators)
                {
                    // Each series gets its own column header. The first keeps the indicator name
                    // and later ones get a numeric suffix, so an indicator named X with three
                    // series gives X, X_2 and X_3.
                    int i = 1;
                    foreach (IndicatorSeries series in indicator.Series)
                    {
                        indicatorsHeaders.Add(i == 1 ? indicator.Name : indicator.Name + "_" + i);
                        // Series values are reversed and converted with ToNullable before being
                        // stored as one column per series.
                        indicatorsValues.Add(series.Values.Reverse().Select(ToNullable).ToList());
                        i++;
                    }
                }

                barsInfo = this.ChartX.Bars.Select(CreateReportRow).ToList();

                // Row k receives the k-th value of every indicator column that is long enough.
                // Shorter columns contribute nothing to that row, so a row's list can be shorter
                // than the header list.
                for (int k = 0; k < barsInfo.Count; k++)
                {
                    List<double?> indValues = new List<double?>();
                    foreach (List<double?> doubleses in indicatorsValues)
                    {
                        if (k >= 0 && k < doubleses.Count)
                            indValues.Add(doubleses[k]);
                    }
                    barsInfo[k].IndicatorsValues = indValues;
                }
            }
            catch (Exception exception)
            {
                // A failure while collecting data is logged and shown as an internal error, and
                // the method returns before any background task is started, so no file is written.
                logger.Log(LogLevel.Error, exception, IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6024));
                MessageDialogViewModel.DisplayMessage(core,
                    ViewNamesTitles.MSGBOX_ErrorMsg,
                    Messages.Internal_Error);
                return;
            }

            // The lambda captures the collected lists, and this method does not touch them again
            // after the task starts.
            Task.Factory.StartNew(() => this.GenerateBarsReport(fileName, barsInfo, indicatorsHeaders));
        }

		/// <summary>
		/// Selecting the style already in use returns right after the mouse mode reset and line
		/// study clear, without opening a dialog or redrawing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangePriceStyle(ChartPriceStyle style)
        {
            this.SetChartWithoutLineMouseMode();
            ClearLineStudy();

            if (ChartX.PriceStyle.Style == style)
            {
                return;
            }

            // Styles with extra properties open a dialog that starts from null parameters, and a
            // result other than true leaves the style as it was. Other styles are applied at once
            // with null parameters. ChartX.Update redraws only after a new style is set.
            if (PriceStyle.HasExtraProperties(style))
            {
                PriceStyleViewModel vm = new PriceStyleViewModel(core,
                    new PriceStyle(style, null, null)
                    );

                var dialogResult = this.core.ViewFactory.ShowDialogView(vm);
                if (dialogResult != true)
                {
                    ChartX.PriceStyle = ChartX.PriceStyle;
                    return;
                }

                ChartX.PriceStyle = vm.GetResult();
            }
            else
            {
                ChartX.PriceStyle = new PriceStyle(style, null, null);
            }

            ChartX.Update();
        }

		/// <summary>
		/// Works like ChangePriceStyle, but the dialog starts from the current Parameter1 and
		/// Parameter2, so the user edits the existing values. A style without extra properties is
		/// rebuilt with null parameters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void EditPriceStyle()
        {
            this.SetChartWithoutLineMouseMode();
            ClearLineStudy();

            PriceStyle style = ChartX.PriceStyle;
            var theStyle = style.Style;
            if (PriceStyle.HasExtraProperties(theStyle))
            {
                var vm = new PriceStyleViewModel(core,
                    new PriceStyle(theStyle, ChartX.PriceStyle.Parameter1, ChartX.PriceStyle.Parameter2));

                var dialogResult = this.core.ViewFactory.ShowDialogView(vm);
                if (dialogResult != true)
                {
                    ChartX.PriceStyle = ChartX.PriceStyle;
                    return;
                }

                ChartX.PriceStyle = vm.GetResult();
            }
            else
            {
                ChartX.PriceStyle = new PriceStyle(theStyle, null, null);
            }

            ChartX.Update();
        }

		/// <summary>
		/// The time frame is set and RaiseChangeBarSizeQueue is called before ReloadChartData
		/// starts on a thread pool task, so the reload sees the new TimeFrame. The method returns
		/// without waiting for the reload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeTimeFrame(TimeFrame timeFrame)
        {
            this.SetChartWithoutLineMouseMode();
            ClearLineStudy();
            TimeFrame = timeFrame;
            RaiseChangeBarSizeQueue();
            var t = new Task(this.ReloadChartData);
            t.Start();
        }

		/// <summary>
		/// Handles every quote from the data provider. The first block updates the buy and sell
		/// price directions for the price brushes. The later blocks push the quote into the main or
		/// sub-instrument chart data, and at most one of them runs per quote.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNewQuote(Quote quote)
        {
            if (this.Instrument != null && GlobalHelper.EqualsSymbol(quote.Symbol, Instrument.Symbol))
            {
                #region server time

                // Before any quote has been stored, the previous price counts as 0, so the first
                // positive price compares as rising (1). For example, a previous buy price of
                // 1.2500 and a new one of 1.2510 give CompareTo 1, while an unchanged price gives
                // 0.
                decimal currentPrice = this.lastQuote == null ? 0 :
                GALNOTIA.Common.TradingCalculator.GetPriceToOpenTrade(TradeSide.Buy, lastQuote.BSD, lastQuote.AskPriceAdjusted, lastQuote.BidPriceAdjusted);

                decimal price = TradingCalculator.GetPriceToOpenTrade(TradeSide.Buy, quote.BSD, quote.AskPriceAdjusted, quote.BidPriceAdjusted);

                int newSide = price.CompareTo(currentPrice);
                var oldSide = this._buyPriceDirection;

                decimal sellCurrentPrice = this.lastQuote == null ? 0 :
                    GALNOTIA.Common.TradingCalculator.GetPriceToOpenTrade(TradeSide.Sell, lastQuote.BSD, lastQuote.AskPriceAdjusted, lastQuote.BidPriceAdjusted);

                decimal sellPrice = TradingCalculator.GetPriceToOpenTrade(TradeSide.Sell, quote.BSD, quote.AskPriceAdjusted, quote.BidPriceAdjusted);

                int newSide1 = sellPrice.CompareTo(sellCurrentPrice);
                var oldSide1 = this._sellPriceDirection;

                // lastQuote and both directions are stored before the notifications below, so the
                // values are current when those property changes are raised.
                this.lastQuote = quote;
                this._buyPriceDirection = newSide;
                this._sellPriceDirection = newSide1;


                if (this.core.Broker.IsFastTrading)
                {
                    this.OnPropertyChanged("BSD");
                    this.OnPropertyChanged("SPD");
                }
                // Only a change of direction restarts the color timer. Cancelling the previous
                // token source stops its pending continuation, because that continuation runs only
                // with OnlyOnRanToCompletion under the same token. After PRICE_COLOR_RESET_TIME,
                // the new timer calls ResetRollNotification on core.Scheduler.
                if (newSide != oldSide)
                {
                    if (this._buyColorResetCts != null)
                    {
                        try { this._buyColorResetCts.Cancel(); }
                        catch (Exception) { }
                    }
                    this._buyColorResetCts = new CancellationTokenSource();

                    TaskHelper.Delay(FxConstants.PRICE_COLOR_RESET_TIME, this._buyColorResetCts.Token)
                        .ContinueWith(t =>
                        {
                            this.ResetRollNotification(t);

                        }, this._buyColorResetCts.Token, TaskContinuationOptions.OnlyOnRanToCompletion,
                        this.core.Scheduler);

                    OnPropertyChanged("BuyPriceBrush");
                }

                // Follows the same pattern for the sell side, with its own token source, ending in
                // ResetVolatilityNotification.
                if (newSide1 != oldSide1)
                {
                    if (this._sellColorResetCts != null)
                    {
                        try { this._sellColorResetCts.Cancel(); }
                        catch (Exception) { }
                    }
                    this._sellColorResetCts = new CancellationTokenSource();

                    TaskHelper.Delay(FxConstants.PRICE_COLOR_RESET_TIME, this._sellColorResetCts.Token)
                        .ContinueWith(t =>
                        {
                            this.ResetVolatilityNotification(t);

                        }, this._sellColorResetCts.Token, TaskContinuationOptions.OnlyOnRanToCompletion,
                        this.core.Scheduler);

                    OnPropertyChanged("SellPriceBrush");
                }
                #endregion
            }
            // Quotes are drawn only after the chart has loaded. A quote whose time of day is later
            // than the broker's current server time of day is dropped; the date part is not
            // compared.
            if (_isChartLoaded && this.Instrument != null && GlobalHelper.EqualsSymbol(quote.Symbol, this.Instrument.Symbol))
            {
                var quoteTimeToProviderConvertedTime = quote.Time;
                if (quoteTimeToProviderConvertedTime.TimeOfDay > core.Broker.CurrentServerTime.TimeOfDay)
                    return;
                
                // Chart data is updated on the chart's dispatcher thread. The update is posted
                // asynchronously when the quote arrives on another thread.
                if (!ChartX.Dispatcher.CheckAccess())
                {
                    ChartX.Dispatcher.BeginInvoke(new Action(()=>this.UpdateInstrumentChartData(quote)));
                }
                else
                {
                    UpdateInstrumentChartData(quote);
                }

                return;
            }

            // A quote for the sub-instrument is handled the same way, but only when it did not
            // already match the main instrument, because the block above returns.
            if (_isChartLoaded && this.SubInstrument != null && GlobalHelper.EqualsSymbol(quote.Symbol, this.SubInstrument.Symbol))
            {
                var quoteTimeToProviderConvertedTime = quote.Time;
                if (quoteTimeToProviderConvertedTime.TimeOfDay > core.Broker.CurrentServerTime.TimeOfDay)
                    return;

                if (!ChartX.Dispatcher.CheckAccess())
                {
                    ChartX.Dispatcher.BeginInvoke(new Action(()=>this.UpdateSubInstrumentChartData(quote)));
                }
                else
                {
                    UpdateSubInstrumentChartData(quote);
                }

                return;
            }
        }

		/// <summary>
		/// Replies whose id matches neither the current history request nor the compare request are
		/// ignored, which drops results of superseded requests.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHistoryReady(string requestId, IEnumerable<Bar> bars)
        {
            Common.Log.Logger.Log(LogLevel.Trace, IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6242));

            if (requestId == this._historyRequestId)
            {
                ChartOnChartDataLoaded(bars);
                return;
            }
            if (requestId == _compareHistoryToken)
            {
                ChartOnChartDataLoaded2(bars);
                return;
            }
        }

		/// <summary>
		/// Only a transition to Connected has an effect. History is downloaded again when the
		/// provider lists an instrument whose symbol equals this chart's symbol by plain string
		/// equality, unlike the EqualsSymbol checks used for quotes. Other statuses do nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void onDataProviderConnectionChanged(ConnectionStatus status, string reason)
        {
            switch (status)
            {
                case ConnectionStatus.Connected:
                    if (this.core.DataProvider.Instruments.Any(i => i.Symbol == this.Symbol))
                    {
                        this.DownloadHistory();
                    }
                    break;
            }
        }

        #endregion
    }
}
