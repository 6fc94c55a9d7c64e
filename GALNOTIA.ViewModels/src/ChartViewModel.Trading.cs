/*
 * Supplies the chart view model's trading actions: prefilled trade tickets, and the place/modify
 * and liquidation dialogs opened from chart commands, the context menu, and position and order
 * lines. The shared field contractSetting is reloaded by OnContractDefaultSettingsChanged, and
 * every ticket builder reads lot size, slippage and stop-loss/take-profit pips from it, so it must
 * be loaded before any command runs. Line clicks only record the clicked reference and set a flag,
 * while image clicks hand deep copies of the position to the dialogs. Small static predicates
 * match chart object names, market event records and liquidation orders for the rest of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModels.Helpers;
using zaldeMex.Languages;
using NLog;

namespace GALNOTIA.ViewModels
{
    public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel
    {
        #region Tools

        /// <summary>
        /// Reloads the contract default settings of the chart symbol
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContractDefaultSettingsChanged(object sender, EventArgs e)
        {
            // TryGetValue writes straight into the field and leaves it at its default on a miss,
            // so the fallback call replaces that default with the symbol's default contract
            // setting.
            if (!this.core.UserSettings.GetContractDefaultSettingsDictionary().TryGetValue(this.Symbol, out this.contractSetting))
            {
                this.contractSetting = this.core.UserSettings.GetDefaultContractSetting(this.Symbol);
            }
            // Raises PropertyChanged after the reload so bound views pick up the new setting.
            this.OnPropertyChanged(IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(5098));
        }

        /// <summary>
        /// Removal only succeeds for a delegate equal to the one that was subscribed; any other
        /// delegate leaves the subscription in place.
        /// </summary>
        private void DetachFastTradingUpdated(EventHandler handler)
        {
            this.core.Broker.IsFastTradingUpdated -= handler;
        }

        private void DetachContractDefaultSettingsChanged(EventHandler<EventArgs> handler)
        {
            this.core.UserSettings.ContractDefaultSettingsChanged -= handler;
        }

        /// <summary>
        /// Compares through ChartObject.ObjectKeyEquality rather than plain string equality, so the
        /// matching rule is whatever that method defines.
        /// </summary>
        private static bool HasObjectKey(ChartObject chartObject, string key)
        {
            return ChartObject.ObjectKeyEquality(chartObject.Name, key);
        }

        /// <summary>
        /// Groups a market event record by its event time
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="value"></param>
        private void AddMarketEventRecord(Dictionary<DateTime, MarketEvent> dict, FxServerAdapter.MarketEventRecord value)
        {
            // Records sharing an EventTime merge into one MarketEvent. For example, a record at
            // 10:00 with content "A" and another at 10:00 with "B" and "C" give a single event
            // holding three contents.
            MarketEvent marketEvent;
            if (!dict.TryGetValue(value.EventTime, out marketEvent))
            {
                // EventID is the event time's default ToString form, so it follows the current
                // culture's date format.
                marketEvent = new MarketEvent
                {
                    EventID = value.EventTime.ToString(),
                    Contract = this.Instrument.Contract,
                    EventContents = new List<string>(),
                    EventTime = value.EventTime
                };
                dict.Add(value.EventTime, marketEvent);
            }
            // Null or empty content slots are skipped, so an event can end up with an empty
            // EventContents list.
            if (!string.IsNullOrEmpty(value.EventContent1))
            {
                marketEvent.EventContents.Add(value.EventContent1);
            }
            if (!string.IsNullOrEmpty(value.EventContent2))
            {
                marketEvent.EventContents.Add(value.EventContent2);
            }
            if (!string.IsNullOrEmpty(value.EventContent3))
            {
                marketEvent.EventContents.Add(value.EventContent3);
            }
        }

        private static bool IsContractMarketEvent(FxServerAdapter.MarketEventRecord marketEventRecord, string contractCode)
        {
            // Uses string ==, an exact ordinal match, so case or whitespace differences mean the
            // record does not belong to the contract.
            return marketEventRecord.Contract == contractCode;
        }

        /// <summary>
        /// Generates the bars report
        /// </summary>
        /// <param name="file"></param>
        /// <param name="barsInfo"></param>
        /// <param name="indicatorsHeaders"></param>
        private void GenerateBarsReport(string file, List<Helpers.ChartReportRow> barsInfo, List<string> indicatorsHeaders)
        {
            // Export failures are logged and shown in an error dialog with the exception message,
            // and are not rethrown to the caller.
            try
            {
                Helpers.ReportsManager.GenerateBarsReport(file, barsInfo, indicatorsHeaders);
            }
            catch (Exception exc)
            {
                logger.Log(LogLevel.Error, exc, IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(22204));
                MessageDialogViewModel.DisplayMessage(this.core, ViewNamesTitles.MSGBOX_ErrorMsg, string.Format(Messages.Failed_ExportToXLSX, exc.Message), MessageBoxButtonEnum.Ok);
            }
        }

        private static bool IsPositionObjectName(Position position, string name)
        {
            // A position's chart object name is a fixed prefix followed by ServerPositionRef, and
            // the whole name must match exactly.
            return IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6632) + position.ServerPositionRef == name;
        }

        private static bool IsOrphanOrderObjectName(string name, List<Order> orders)
        {
            // True when no order in the list produces this name from its prefix plus
            // ServerOrderRef. With an empty list, every name counts as orphaned.
            return !orders.Any(o => IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(6660) + o.ServerOrderRef == name);
        }

        #endregion Tools

        #region Commands

        /// <summary>
        /// place an order to sell
        /// </summary>
        private void Sell()
        {
            // The instrument must be found for the symbol, because its ContractSize is read
            // directly. Quantity is lots times contract size: 2 lots with contract size 100000
            // gives 200000.
            var inst = this.core.DataProvider.GetInstrumentBySymbol(this.Symbol);
            var trade = PlaceModifyTradeViewModel.CreateEmptyTrade();
            trade.BuySell = TradeSide.Sell;

            trade.Symbol = this.Symbol;
            trade.RequestedLot = this.contractSetting.LotSize;
            trade.Quantity = this.contractSetting.LotSize * inst.ContractSize;
            trade.ContractSize = inst.ContractSize;
            
            trade.Slippage = this.contractSetting.Slippage;
            // Stop-loss and take-profit pips are used only when their Applied flag is set;
            // otherwise 0 is sent.
            trade.SLOrderPips = this.contractSetting.SLOrderPipsApplied ? this.contractSetting.SLOrderPips : 0;
            trade.TPOrderPips = this.contractSetting.TPOrderPipsApplied ? this.contractSetting.TPOrderPips : 0;

            // Market tickets pass the broker's current fast trading flag, while the price-based
            // tickets below always pass false.
            mFViewModelBase.DisplayView(this.core, new PlaceModifyTradeViewModel(this.core, trade, false, this.core.Broker.IsFastTrading));
        }

        /// <summary>
        /// place an order to buy
        /// </summary>
        private void Buy()
        {
            var inst = this.core.DataProvider.GetInstrumentBySymbol(this.Symbol);
            var trade = PlaceModifyTradeViewModel.CreateEmptyTrade();
            trade.BuySell = TradeSide.Buy;

            trade.Symbol = this.Symbol;
            trade.RequestedLot = this.contractSetting.LotSize;
            trade.Quantity = this.contractSetting.LotSize * inst.ContractSize;
            trade.ContractSize = inst.ContractSize;
            trade.Slippage = this.contractSetting.Slippage;

            trade.SLOrderPips = this.contractSetting.SLOrderPipsApplied ? this.contractSetting.SLOrderPips : 0;
            trade.TPOrderPips = this.contractSetting.TPOrderPipsApplied ? this.contractSetting.TPOrderPips : 0;

            mFViewModelBase.DisplayView(this.core, new PlaceModifyTradeViewModel(this.core, trade, false, this.core.Broker.IsFastTrading));
        }

        /// <summary>
        /// Place a limit or stop order to buy
        /// </summary>
        private void PlaceLimitStopOrderBuy()
        {
            // The order type comes from comparing the context menu price with the buy opening
            // price from the last quote. With an open price of 1.1050, a price of 1.1000 gives
            // Limit and 1.1100 gives Stop. Without a quote, openPrice is 0, so any positive price
            // gives Stop.
            decimal openPrice = this.lastQuote != null ? TradingCalculator.GetPriceToOpenTrade(TradeSide.Buy, this.lastQuote.BSD, this.lastQuote.AskPriceAdjusted, this.lastQuote.BidPriceAdjusted) : (decimal)0;
            var inst = this.core.DataProvider.GetInstrumentBySymbol(this.Symbol);
            var trade = PlaceModifyTradeViewModel.CreateEmptyTrade((decimal)this.contextMenuPriceValue < openPrice ? TradeType.Limit : TradeType.Stop, TradeSide.Buy);

            trade.Symbol = this.Symbol;
            trade.RequestedLot = this.contractSetting.LotSize;
            trade.Quantity = this.contractSetting.LotSize * inst.ContractSize;
            trade.ContractSize = inst.ContractSize;
            trade.Slippage = this.contractSetting.Slippage;

            trade.SLOrderPips = this.contractSetting.SLOrderPipsApplied ? this.contractSetting.SLOrderPips : 0;
            trade.TPOrderPips = this.contractSetting.TPOrderPipsApplied ? this.contractSetting.TPOrderPips : 0;

            // The ticket price is the stored context menu price converted to decimal, which lets
            // the dialog open at the chosen level.
            trade.Price = (decimal)this.contextMenuPriceValue;

            mFViewModelBase.DisplayView(this.core, new PlaceModifyTradeViewModel(this.core, trade, false, false));
        }

        /// <summary>
        /// Place a limit order to sell
        /// </summary>
        private void PlaceLimitSell()
        {
            // Uses the parameterless CreateEmptyTrade and sets the side afterwards. It otherwise
            // fills the same fields as the market tickets, plus the context menu price.
            var inst = this.core.DataProvider.GetInstrumentBySymbol(this.Symbol);
            var trade = PlaceModifyTradeViewModel.CreateEmptyTrade();
            trade.BuySell = TradeSide.Sell;

            trade.Symbol = this.Symbol;
            trade.RequestedLot = this.contractSetting.LotSize;
            trade.Quantity = this.contractSetting.LotSize * inst.ContractSize;
            trade.ContractSize = inst.ContractSize;
            trade.Slippage = this.contractSetting.Slippage;

            trade.SLOrderPips = this.contractSetting.SLOrderPipsApplied ? this.contractSetting.SLOrderPips : 0;
            trade.TPOrderPips = this.contractSetting.TPOrderPipsApplied ? this.contractSetting.TPOrderPips : 0;

            trade.Price = (decimal)this.contextMenuPriceValue;

            mFViewModelBase.DisplayView(this.core, new PlaceModifyTradeViewModel(this.core, trade, false, false));
        }

        /// <summary>
        /// Place a limit or stop order to sell
        /// </summary>
        private void PlaceLimitStopOrderSell()
        {
            // This mirrors the buy case. A price above the sell opening price gives Limit, and a
            // price at or below it gives Stop. Without a quote, openPrice is 0, so any positive
            // price gives Limit.
            decimal openPrice = this.lastQuote != null ? TradingCalculator.GetPriceToOpenTrade(TradeSide.Sell, this.lastQuote.BSD, this.lastQuote.AskPriceAdjusted, this.lastQuote.BidPriceAdjusted) : (decimal)0;
            var inst = this.core.DataProvider.GetInstrumentBySymbol(this.Symbol);
            var trade = PlaceModifyTradeViewModel.CreateEmptyTrade((decimal)this.contextMenuPriceValue > openPrice ? TradeType.Limit : TradeType.Stop, TradeSide.Sell);

            trade.Symbol = this.Symbol;
            trade.RequestedLot = this.contractSetting.LotSize;
            trade.Quantity = this.contractSetting.LotSize * inst.ContractSize;
            trade.ContractSize = inst.ContractSize;
            trade.Slippage = this.contractSetting.Slippage;

            trade.SLOrderPips = this.contractSetting.SLOrderPipsApplied ? this.contractSetting.SLOrderPips : 0;
            trade.TPOrderPips = this.contractSetting.TPOrderPipsApplied ? this.contractSetting.TPOrderPips : 0;

            trade.Price = (decimal)this.contextMenuPriceValue;

            mFViewModelBase.DisplayView(this.core, new PlaceModifyTradeViewModel(this.core, trade, false, false));
        }

        #endregion Commands

        #region Positions and orders

        /// <summary>
        /// Only records which position line was clicked. Other handlers in the class read
        /// clickedPositionRef together with this flag.
        /// </summary>
        private void SelectPositionLine(Position position)
        {
            this.clickedPositionRef = position.ServerPositionRef;
            this.isPositionLineClicked = true;
        }

        /// <summary>
        /// Opens the liquidation view for the clicked image of a position line
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="position"></param>
        private void OnPositionLineImageClick(object sender, Position position)
        {
            // Only string senders are handled, and the string is the clicked image's name. Any
            // other sender type does nothing.
            if (sender is string)
            {
                string imageName = (string)sender;
                if (imageName == IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(7380))
                {
                    // The deep copy by serialization gives the dialog an independent position
                    // object, so edits made there do not change the position passed in.
                    var positionCopy = GlobalHelper.DeepCloneBySerialization(position);
                    mFViewModelBase.DisplayView(this.core, new SingleLiquidationViewModel(this.core, positionCopy, true, null, null));
                    return;
                }
                if (imageName == IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(22236))
                {
                    var positionCopy = GlobalHelper.DeepCloneBySerialization(position);
                    // Takes the first active limit liquidation order with a positive price that
                    // belongs to this position. If there is none, no dialog opens.
                    var limitOrder = this.core.Broker.OrdersNew
                        .Where(o => o.Price > 0)
                        .Where(o => IsActiveLiquidationOrder(o, positionCopy, TradeType.Limit))
                        .FirstOrDefault();
                    if (limitOrder != null)
                    {
                        mFViewModelBase.DisplayView(this.core, new SingleLiquidationViewModel(this.core, positionCopy, false, null, limitOrder.ServerOrderRef));
                    }
                }
                else
                {
                    // Any image name other than the two checked above is treated as the stop
                    // image. The stop order reference goes in the fourth constructor argument,
                    // whereas the limit reference goes in the fifth.
                    var positionCopy = GlobalHelper.DeepCloneBySerialization(position);
                    var stopOrder = this.core.Broker.OrdersNew
                        .Where(o => o.Price > 0)
                        .Where(o => IsActiveLiquidationOrder(o, positionCopy, TradeType.Stop))
                        .FirstOrDefault();
                    if (stopOrder != null)
                    {
                        mFViewModelBase.DisplayView(this.core, new SingleLiquidationViewModel(this.core, positionCopy, false, stopOrder.ServerOrderRef, null));
                    }
                }
            }
        }

        private static bool IsActiveLiquidationOrder(Order order, Position position, TradeType orderType)
        {
            // LiquidationRef is split on '|' and its first part is the position reference only
            // when at least two parts exist. For example, "P1|L" yields "P1", but "P1" alone
            // yields "", which matches no position whose reference is non-empty.
            string positionRef = "";
            if (!string.IsNullOrEmpty(order.LiquidationRef))
            {
                string[] parts = order.LiquidationRef.Split('|');
                if (parts.Length > 1)
                {
                    positionRef = parts[0];
                }
            }
            // All conditions must hold: the order is active, not liquidated, of the requested
            // type, uses one fixed liquidation method, and references this position.
            return order.IsActiveTrade()
                && order.Status != OrderStatus.Liquidated
                && order.OrderType == orderType
                && order.LiquidationMethod == IkK150I8tl5FuPcMvu.GQX69kehknRPoYQNQL.fFVGBUgp3o(4812)
                && positionRef == position.ServerPositionRef;
        }

        private static bool IsWaitingLiquidationOrder(Order order, string liqRef, TradeType orderType)
        {
            // Matches by prefix with StartsWith(string), which compares using the current culture.
            // Only orders still in WaitingSubmit qualify.
            return order.LiquidationRef.StartsWith(liqRef) && order.OrderType == orderType && order.Status == OrderStatus.WaitingSubmit;
        }

        private static void DetachPositionLineHandlers(ChartPositionLine line, MouseButtonEventHandler rightButtonUp, MouseButtonEventHandler leftButtonUp)
        {
            // Both handlers must be the same instances that were attached, or the line keeps
            // firing into this view model.
            line.MouseRightButtonUp -= rightButtonUp;
            line.MouseLeftButtonUp -= leftButtonUp;
        }

        private void SelectOrderLine(Order order)
        {
            // This mirrors SelectPositionLine for orders: it sets the flag and the clicked
            // reference that other handlers read.
            this.isOrderLineClicked = true;
            this.clickedOrderRef = order.ServerOrderRef;
        }

        /// <summary>
        /// Opens the modify view for an order line
        /// </summary>
        /// <param name="order"></param>
        private void ModifyOrderFromLine(Order order)
        {
            // Only the listed statuses open the dialog, and any other status is ignored silently.
            switch (order.Status)
            {
                case OrderStatus.PendingSubmit:
                case OrderStatus.PreSubmitted:
                case OrderStatus.Submitted:
                case OrderStatus.Liquidated:
                case OrderStatus.Rejected:
                case OrderStatus.Error:
                case OrderStatus.WaitingSubmit:
                    // The dialog receives a deep copy, and the second argument is true here,
                    // unlike the new-trade tickets above, which pass false.
                    var orderCopy = GlobalHelper.DeepCloneBySerialization(order);
                    mFViewModelBase.DisplayView(this.core, new PlaceModifyTradeViewModel(this.core, orderCopy, true, false));
                    break;
            }
        }

        #endregion Positions and orders
    }
}
