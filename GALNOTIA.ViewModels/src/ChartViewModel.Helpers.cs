/*
 * Helper members of the chart view model, in four groups. Can-execute checks gate commands on the
 * chart's loading flags, the current selection and the broker connection. Trade context-menu
 * actions read the clickedPositionRef or clickedOrderRef fields, so those must hold the clicked
 * item's reference when the actions run. Small named methods serve as delegate targets for LINQ
 * queries and task continuations. UpdateLiquidationLines keeps position line drawings in step with
 * the broker's open positions, using _lastTradesCount for chart keys and _positionActionQueue to
 * hold deferred handler removals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Chart.Settings;
using GALNOTIA.StockChartX;
using FxServerAdapter;
using zaldeMex.Languages;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.ViewModels.Helpers;
using GALNOTIA.Views.Properties;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Represents view model specific to ChartX
    /// </summary>
    public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel
    {
        #region Helper methods

        /// <summary>
        /// Wraps GetType in a named method that can be passed as a method group; NoInlining on this
        /// and every helper below keeps each one as a separate method at run time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Type GetIndicatorType(IIndicator c) { return c.GetType(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanChangePriceStyle(ChartPriceStyle c)
        {
            // Price style changes are blocked only while a load is in progress; the requested
            // style itself is not checked.
            return !IsChartLoading;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanEditPriceStyleProperties()
        {
            // When nothing is selected this returns false without consulting PriceStyle; otherwise
            // it asks whether the chart's current style has extra properties to edit.
            if (ChartViewModelHasSelectedObject())
                return PriceStyle.HasExtraProperties(ChartX.PriceStyle.Style);

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanChangeTimeFrame(TimeFrame c)
        {
            return !IsChartLoading;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanExecuteChartCommand()
        {
            // Both flags are needed: before the first load _isChartLoaded is false, so the result
            // is false even though IsChartLoading is also false.
            return _isChartLoaded && !IsChartLoading;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanAddLineStudy(LineStudy.StudyTypeEnum c)
        {
            return !IsChartLoading;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanEditSelectedLineStudies()
        {
            // Enabled only when at least one selected chart object is a LineStudy and no load is
            // running; this relies on ChartX being the concrete StockChartX and its selection
            // collection being a List<object>.
            return ((List<object>)((GALNOTIA.StockChartX.StockChartX)ChartX).SelectedObjectsCollection).OfType<LineStudy>().Any() && !IsChartLoading;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanExecuteChartAction()
        {
            // Uses the same condition as CanExecuteChartCommand, so both become available together
            // once the chart has loaded.
            return _isChartLoaded && !IsChartLoading;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanPlaceTrade()
        {
            // Placing a trade needs both a broker connection and a selected object;
            // CanOpenTradeDialog applies the identical test.
            return BrokerIsConnected() && ChartViewModelHasSelectedObject();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanOpenTradeDialog()
        {
            return BrokerIsConnected() && ChartViewModelHasSelectedObject();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowWinningClosedTrades()
        {
            // Passes the fixed code 233 with green; the losing-trades counterpart passes 234 with
            // red.
            this.AddArrow(233, System.Windows.Media.Colors.Green);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowLosingClosedTrades()
        {
            this.AddArrow(234, System.Windows.Media.Colors.Red);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowProfitEntryLines()
        {
            // Passes a looked-up string with green; ShowLossEntryLines passes a different entry
            // with red.
            this.EntryTimeProfitLossLine(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5682), System.Windows.Media.Colors.Green);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowLossEntryLines()
        {
            this.EntryTimeProfitLossLine(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5688), System.Windows.Media.Colors.Red);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowMultipleLiquidation()
        {
            // If the selected position is not open, the liquidation dialog gets TradeSide.Unknown
            // rather than a side.
            TradeSide tradeSide = TradeSide.Unknown;
            // Finds the open position whose server reference matches the last clicked one;
            // FirstOrDefault yields null when that position is no longer open.
            var position = core.Broker.OpenPositionsNew.FirstOrDefault(pos => pos.ServerPositionRef == clickedPositionRef);
            if (position != null)
            {
                tradeSide = position.BuySell;
            }

            // The dialog opens for the chart's symbol even when no open position matched, in which
            // case it receives TradeSide.Unknown.
            mFViewModelBase.DisplayView(core, new MultipleLiquidationViewModel(core, Symbol, tradeSide));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowTradeRecord()
        {
            // Returns without showing anything if the clicked position has closed since the click.
            var position = core.Broker.OpenPositionsNew.FirstOrDefault(pos => pos.ServerPositionRef == clickedPositionRef);
            if (position == null)
                return;

            // The instrument supplies the digits, lot increment and contract size used in the
            // formatting below; without it nothing is shown.
            var inst = core.DataProvider.GetInstrumentBySymbol(position.Symbol);
            if (inst == null)
                return;

            // Each format string wraps the instrument-specific format between the same two
            // looked-up strings; quote precision follows inst.Digits and amount precision follows
            // IncrementalTradeLot.
            string quoteFormat = IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6998) + GlobalHelper.GetQuoteFormat(inst.Digits) + IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(7008);
            string amountFormat = IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6998) + GALNOTIA.Common.Util.GetUpDownStringFormatForValue(inst.IncrementalTradeLot) + IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(7008);

            #region Message items

            IList<KeyValuePair<string, string>> messageItems = new List<KeyValuePair<string, string>>();
            messageItems.Add(new KeyValuePair<string, string>(Messages.CONTRACT, inst.DisplayName));
            messageItems.Add(new KeyValuePair<string, string>(Messages.DEAL_TYPE, Messages.Market_Order));
            if (position.BuySell == TradeSide.Buy)
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.BUY));
            else
                messageItems.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, Messages.SELL));
            // Lots are derived from the raw amount: for example, an amount of 250000 with a
            // contract size of 100000 gives 2.5 lots before formatting.
            messageItems.Add(new KeyValuePair<string, string>(Messages.LOTS, string.Format(amountFormat, position.Amount / inst.ContractSize)));
            messageItems.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, string.Format(quoteFormat, position.OpenPrice)));
            // The clicked position reference is listed under the server order reference label.
            messageItems.Add(new KeyValuePair<string, string>(Messages.SERVER_ORDER_REF, clickedPositionRef));

            // A limit price of zero or less means none is set, and a fixed placeholder string is
            // shown instead; the stop price below follows the same rule.
            if (position.LimitOrderPrice > 0)
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, string.Format(quoteFormat, position.LimitOrderPrice)));
            else
                messageItems.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(4358)));

            if (position.StopOrderPrice > 0)
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, string.Format(quoteFormat, position.StopOrderPrice)));
            else
                messageItems.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(4358)));

            #endregion

            // All items go into a single information message whose title comes from the
            // trade-record menu resource.
            var systemMessageItems = new List<SystemMessage>() {new SystemMessage {MessageType = SystemMessage.Type.Information, MessageItems = messageItems, Title = Resources.MNU_Chart_TradeRecord}};

            var vm = new SystemMessagesDialogViewModel(systemMessageItems, false, false);
            // Shows the record dialog built from that message list, passing two false flags to its
            // constructor.
            mFViewModelBase.DisplayView(core, vm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ModifySelectedOrder()
        {
            // find order to modify
            var order = core.Broker.OrdersNew.FirstOrDefault(o =>
                o.ServerOrderRef == clickedOrderRef &&
                (o.Status == OrderStatus.Questioned
                    || o.Status == OrderStatus.Pending
                    || o.Status == OrderStatus.Working
                    || o.Status == OrderStatus.ModifyAccepted
                    || o.Status == OrderStatus.BenefittedMovedSL
                    || o.Status == OrderStatus.BenefittedMovedTP
                    || o.Status == OrderStatus.Accepted));

            // The order lookup above runs first; an empty reference or the absence of an order in
            // a modifiable status then ends the method.
            if (clickedOrderRef == "" || order == null)
                return;

            // The dialog receives a serialization deep copy, so edits made in it work on the copy
            // and not on the broker's order object.
            var clonedOrder = GlobalHelper.DeepCloneBySerialization(order);

            // Opens the dialog with protection fields hidden and isModify passed as false.
            mFViewModelBase.DisplayView(core, new PlaceModifyTradeViewModel(core, clonedOrder, hideProtection: true, isModify: false));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DeleteSelectedOrder()
        {
            // Nothing happens when no order has been clicked.
            if (clickedOrderRef == "")
                return;

            // The confirmation text names the clicked order reference; the using block disposes
            // the dialog after it closes.
            var dlg = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE, string.Format(Messages.DELETE_ORDER_CONFIRMATION_MESSAGE_FORMAT, clickedOrderRef), true);
            using (dlg)
            {
                // DisplayViewAndWait returns the user's answer once the dialog closes, and only a
                // confirmed answer leads to a delete call.
                var confirmed = mFViewModelBase.DisplayViewAndWait(core, dlg);
                if (confirmed)
                {
                    try
                    {
                        // An exception from the broker is logged and shown to the user.
                        core.Broker.DeleteOrder(clickedOrderRef);
                    }
                    catch (Exception ex)
                    {
                        // A failed delete is logged with its exception and its message is shown to
                        // the user in an error box, so it does not propagate further.
                        logger.Log(NLog.LogLevel.Error, ex, "Failed to delete the order");
                        MessageDialogViewModel.DisplayMessage(core, ViewNamesTitles.MSGBOX_ErrorMsg, ex.Message, MessageBoxButtonEnum.Ok);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsSelectedPosition(Position x)
        {
            // Matches a position to the last clicked one by server reference.
            return x.ServerPositionRef == this.clickedPositionRef;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsTradeRecordPosition(Position x)
        {
            // Applies exactly the same test as IsSelectedPosition.
            return x.ServerPositionRef == this.clickedPositionRef;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsModifiableSelectedOrder(Order x)
        {
            // The reference must match first; only then is the status examined.
            if (x.ServerOrderRef != clickedOrderRef)
                return false;

            switch (x.Status)
            {
                // These seven statuses are the same set that ModifySelectedOrder filters on, so
                // the two lists must be changed together.
                case OrderStatus.Questioned:
                case OrderStatus.Pending:
                case OrderStatus.Working:
                case OrderStatus.ModifyAccepted:
                case OrderStatus.BenefittedMovedSL:
                case OrderStatus.BenefittedMovedTP:
                case OrderStatus.Accepted:
                    return true;
                default:
                    return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetIndicatorName(IIndicator c)
        {
            return c.Name;
        }

        /// <summary>
        /// Returns the object's own clone as object; the caller is responsible for casting it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static object CloneChartObject(ChartObject c) { return c.Clone(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static object CloneIndicator(IIndicator c) { return c.Clone(); }

        /// <summary>
        /// Removes the study from the concrete StockChartX by its key rather than by object
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RemoveLineStudy(LineStudy c)
        {
            ((GALNOTIA.StockChartX.StockChartX)ChartX).RemoveChartObject(c.Key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsInstrumentMarketEvent(MarketEventRecord c)
        {
            // Matches market events by contract against the chart's current instrument.
            return c.Contract == Instrument.Contract;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsBulletinMarketEvent(MarketEventRecord c)
        {
            // Static, so it ignores the chart's instrument and matches only events whose contract
            // equals one fixed looked-up value.
            return c.Contract == IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(7370);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseChart()
        {
            // Closing goes through the same path as the close command.
            CloseCommandExecute();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static double? ToNullable(double c)
        {
            // The implicit conversion always produces a value, so the result is never null.
            return c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Helpers.ChartReportRow CreateReportRow(Bar c)
        {
            // Wraps one bar in a report row; no other row fields are set here.
            return new Helpers.ChartReportRow() { Bar = c }; 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshLayoutData()
        {
            // Delegates to GetUpdatedLayoutData.
            GetUpdatedLayoutData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ResetRollNotification(Task _1)
        {
            // The Task argument is ignored, which lets the method serve as a continuation;
            // resetting the direction to 0 and raising PropertyChanged lets bindings clear the
            // displayed state.
            _buyPriceDirection = 0;
            OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6140));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ResetVolatilityNotification(Task _1)
        {
            // Same pattern as the method above, but it clears the sell-side direction and raises a
            // different property name.
            _sellPriceDirection = 0;
            OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6190));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsChartSymbol(Instrument c)
        {
            // Uses case-sensitive string equality, so symbols that differ only in case are treated
            // as different.
            return c.Symbol.Equals(Symbol);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static double GetPanelHeight(ChartPanel c)
        {
            // Returns the panel's Height property.
            return c.Height;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateLiquidationLines()
        {
            // Does nothing unless positions are shown and the chart has finished loading, so it is
            // safe to call before the chart is ready.
            if (ShowPosition && ChartX.IsChartLoaded)
            {
                // get liquidation user data objects
                var openLiq = ChartX.GetExistingUserDataObject(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(7380));

                // remove liquidation user data objects for positions that no longer exist
                List<String> toRemove = openLiq.Where(IsOrphanedLiquidationLine).ToList();
                // The orphan list is materialized with ToList before removal, so the loop does not
                // enumerate the collection it is removing from.
                foreach (string owner in toRemove)
                {
                    ((GALNOTIA.StockChartX.StockChartX)ChartX).RemoveChartUserDataObject(owner);
                }

                // check open positions for symbol
                foreach (var pos in core.Broker.OpenPositionsNew)
                {
                    // Only positions on this chart's symbol get lines; positions on other symbols
                    // are skipped.
                    if (Symbol == pos.Symbol)
                    {
                        // generate and set name
                        string name = IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6632) + pos.ServerPositionRef;

                        // try to get existing liquidation line
                        ChartPositionLine liqLine = (ChartPositionLine)ChartX.GetChartUserDataObjectByName(name);

                        // if exists - adjust levels
                        if (liqLine != null)
                        {
                            var newOpen = (double)pos.OpenPrice;
                            // When both the open price and the lot size are unchanged, the chart
                            // edit is skipped, so repeated calls avoid redundant edits.
                            if (liqLine.Points[0].Price.Equals(newOpen) && liqLine.LotSize.Equals(pos.Lot))
                                continue;

                            // Only point 0 and the lot size are refreshed here; the limit and stop
                            // points set when the line was created are not updated on later calls.
                            liqLine.Points[0].Price = newOpen;
                            liqLine.LotSize = pos.Lot;
                            ChartX.EditChartUserDataObject(liqLine);
                        }
                        // else - create new line
                        else
                        {
                            // create new
                            var liq = new ChartPositionLine();
                            // The line is initialized for drawing before any property is set.
                            liq.InitializeForDrawing();
                            liq.Color = System.Windows.Media.Colors.White;
                            liq.Name = name;
                            liq.LotSize = pos.Lot;

                            // set liquidation level
                            string liqRef = pos.ServerPositionRef + IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6654);

                            // ok search
                            var ok = core.Broker.OrdersNew.Where(s => s.LiquidationRef == pos.ServerPositionRef && s.BuySell != pos.BuySell && s.OrderType == GALNOTIA.Common.Enums.TradeType.Limit).FirstOrDefault();
                            // The line above takes the first opposite-side limit order linked
                            // through LiquidationRef; this one takes the first such stop order.
                            // Either can be null.
                            var sl = core.Broker.OrdersNew.Where(s => s.LiquidationRef == pos.ServerPositionRef && s.BuySell != pos.BuySell && s.OrderType == GALNOTIA.Common.Enums.TradeType.Stop).FirstOrDefault();

                            // set initial points
                            liq.Points[0].Price = (double)pos.OpenPrice;

                            // set initial side for liquidation at position open and anything above
                            if (pos.BuySell == TradeSide.Buy)
                            {
                                // The liquidation side is the opposite of the position side; for
                                // example, a Buy position gets a Sell point. A position with
                                // neither side leaves point 0 without a side or type.
                                liq.Points[0].Side = (int)TradeSide.Sell;
                                liq.Points[0].Type = (int)OrderPriority.Liquidation;
                            }
                            else if (pos.BuySell == TradeSide.Sell)
                            {
                                liq.Points[0].Side = (int)TradeSide.Buy;
                                liq.Points[0].Type = (int)OrderPriority.Liquidation;
                            }

                            // set ok points 
                            if (ok != null)
                            {
                                // Point 1 holds the limit order price and point 2 the stop order
                                // price; each stays unset when no matching order exists.
                                liq.Points[1].Price = (double)ok.Price;
                                liq.Points[1].Type = (int)OrderPriority.LimitOrder;
                            }
                            if (sl != null)
                            {
                                liq.Points[2].Price = (double)sl.Price;
                                liq.Points[2].Type = (int)OrderPriority.StopOrder;
                            }


                            // create event handlers
                            MouseButtonEventHandler p1 = (sender, e) =>
                            {
                                // do right click entry stuff
                                ((GALNOTIA.StockChartX.StockChartX)ChartX).FontSize = Font12;
                                ((GALNOTIA.StockChartX.StockChartX)ChartX).Background = (SolidColorBrush)Application.Current.FindResource(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6678));

                                //write references for subsequent click events
                                positionRefFromMenu = pos;
                            };
                            // A left click restores the default font size and background resource
                            // and clears the trades context menu.
                            MouseButtonEventHandler p2 = (sender, e) =>
                            {
                                // do left click entry stuff
                                ((GALNOTIA.StockChartX.StockChartX)ChartX).FontSize = DefaultFontSize;
                                ((GALNOTIA.StockChartX.StockChartX)ChartX).Background = (SolidColorBrush)Application.Current.FindResource(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6536));

                                // Clearing the menu here undoes what the right-click handler set
                                // up for the trade menu.
                                OpenTradesContextMenu = null;
                            };
                            //add above to right mouse click
                            liq.MouseRightButtonUp += p1;
                            // The right-click handler above records this position in
                            // positionRefFromMenu so that later menu actions know which position
                            // was clicked.
                            liq.MouseLeftButtonUp += p2;

                            // queue unsubscription of the click events
                            _positionActionQueue.Enqueue(new Action(() =>
                            {
                                // These handlers stay attached until the queued action is run; the
                                // queue holds one removal action per created line.
                                liq.MouseRightButtonUp -= p1;
                                liq.MouseLeftButtonUp -= p2;
                            }));

                            // The current _lastTradesCount is used as the new line's key and then
                            // incremented, so every line created gets a distinct key.
                            ChartX.AddChartPositions((ChartObject)liq, _lastTradesCount);
                            _lastTradesCount++; // use a new key for the next line
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsOrphanedLiquidationLine(string x)
        {
            // A name counts as orphaned when no open position's prefixed reference equals it; with
            // no open positions, every name is orphaned.
            return !core.Broker.OpenPositionsNew.Any(y => IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(7380) + y.ServerPositionRef == x);
        }
        #endregion Helper methods
    }
}
