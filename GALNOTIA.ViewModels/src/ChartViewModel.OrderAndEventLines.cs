/*
 * Keeps the chart's order lines and market-event markers in step with the broker's current data.
 * UpdateChartOrder first deletes "_Position_Line_" objects that no longer match an order without a
 * LiquidationRef. It then edits or creates a ChartPositionLine for each such order on the chart's
 * Symbol, and finally refreshes the limit and stop points of existing "_Position_Line_Neu_" lines
 * from related liquidation orders. UpdateChartMarketEvents gathers event records for the
 * instrument, its category code and "SYS", keeps one per timestamp, draws them under
 * _chartUpdateLock and caches the list in _drawnMarketEvents. Both update methods do nothing until
 * ChartX.IsChartLoaded is true; clearPositions and removeEvents delete the drawn objects by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using FxServerAdapter;
using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.Chart;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using Language = zaldeMex.Languages.Language;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.StockChartX;
using NLog;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel
    {     
        /// <summary>
        /// One market event per timestamp, built by ADD_MARKETEVENT from a MarketEventRecord; that
        /// builder fills EventID, EventTime and EventContents but not Contract.
        /// </summary>
        public class MarketEvent
        {
            /// <summary>
            /// Holds "yyyyMMddHHmmss_EventID_" followed by the record's own EventID, so the id
            /// carries the event time to the second.
            /// </summary>
            public string EventID;
            public string Contract;
            public List<string> EventContents;
            public DateTime EventTime;
        }

        /// <summary>
        /// Syncs position lines with the broker's orders in two passes: standalone orders (empty
        /// LiquidationRef) get a full line, then liquidation-linked groups only have their limit
        /// and stop points refreshed.
        /// </summary>
        void UpdateChartOrder()
        {

            // When positions are hidden the method returns before touching the chart, so lines
            // already drawn stay as they are until clearPositions is called.
            if (ShowPosition == false) return;
            if (ChartX.IsChartLoaded == true)
            {
                List<string> existingObjectName = ChartX.GetExistingUserDataObject("_Position_Line_");
                // Sorting by ServerOrderRef fixes the order in which new lines are created and
                // therefore the index each one receives from _lastTradesCount.
                var orders = core.Broker.OrdersNew.Where(c => c.LiquidationRef == "").OrderBy(c => c.ServerOrderRef).ToList(); ;
                // Existing chart objects whose names do not match the line name of a current
                // order are removed before any line is drawn or updated; "_Position_Line_Neu_" lines are kept.
                var remove = existingObjectName.Where(n => !n.StartsWith("_Position_Line_Neu_") && !(orders.Select(c => "_Position_Line_" + c.ServerOrderRef).Contains(n))).ToList(); ;
                foreach(var rm in remove)
                {
                    ChartX.RemoveChartUserDataObject(rm);                  
                }
                foreach (var o in orders)
                {
                  
                        // The remove step above checks names against orders of every symbol, but
                        // lines are only drawn or edited for orders on this chart's Symbol.
                        if (Symbol == o.Symbol)
                        {
                            string key = "_Position_Line_" + o.ServerOrderRef;
                            var objOrder = (GALNOTIA.Chart.ChartDrawings.ChartPositionLine)ChartX.GetChartUserDataObjectByName(key);
                            if (objOrder != null)
                            {
                            
                            double requestedPrice = Decimal.ToDouble(o.Price);
                            // A zero OCO price means that leg is absent and is stored as NaN;
                            // double.Equals treats NaN as equal to NaN, so an order without legs
                            // still passes the check below and is not re-edited on every call.
                            double limitPrice = o.OcoLimitPrice == (decimal)0 ? double.NaN : Decimal.ToDouble(o.OcoLimitPrice);
                            double stopPrice = o.OcoStopPrice == (decimal)0 ? double.NaN : Decimal.ToDouble(o.OcoStopPrice);

                            // The line is edited only if the order price, either leg or the lot
                            // size changed, which avoids a chart edit call on every update.
                            if (objOrder.Points[0].Price.Equals(requestedPrice) && objOrder.Points[1].Price.Equals(limitPrice) && objOrder.Points[2].Price.Equals(stopPrice) && objOrder.LotSize.Equals(o.RequestedLot))
                                continue;

                            // Only prices, leg types and lot size are rewritten on edit; the Side
                            // of point 0 is set once when the line is created and is not changed
                            // here.
                            objOrder.Points[0].Price = requestedPrice;
                            objOrder.Points[1].Price = limitPrice;
                            objOrder.Points[1].Type = 2;
                            objOrder.Points[2].Price = stopPrice;
                            objOrder.Points[2].Type = 3;

                            objOrder.LotSize = o.RequestedLot;

                            ChartX.EditChartUserDataObject(objOrder);
                            }
                            else
                            {
                                // No line exists yet for this order, so a white line named by
                                // ServerOrderRef is built, wired to mouse handlers and added to
                                // the chart.
                                var co = new GALNOTIA.Chart.ChartDrawings.ChartPositionLine();

                                co.InitializeForDrawing();
                                co.Color = Colors.White;
                                co.Name = key;
                                co.LotSize = o.RequestedLot;

                                co.Points[0].Price = Decimal.ToDouble(o.Price);
                                // Point 0 gets Side 0 for Buy and 1 for Sell; any other side
                                // leaves Side and Type at whatever InitializeForDrawing gave them.
                                if (o.BuySell == TradeSide.Buy)
                                {
                                    co.Points[0].Side = 0;
                                    co.Points[0].Type = 1;
                                }
                                else if (o.BuySell == TradeSide.Sell)
                                {
                                    co.Points[0].Side = 1;
                                    co.Points[0].Type = 1;
                                }
                                // Legs are filled only for positive prices; a zero or negative OCO
                                // price leaves that point unset on a new line.
                                if (o.OcoLimitPrice > (decimal)0)
                                {
                                    co.Points[1].Price = Decimal.ToDouble(o.OcoLimitPrice);
                                    co.Points[1].Type = 2;
                                }
                                if (o.OcoStopPrice > (decimal)0)
                                {
                                    co.Points[2].Price = Decimal.ToDouble(o.OcoStopPrice);
                                    co.Points[2].Type = 3;
                                }

                                // Right-click handler that opens a Buy order dialog prefilled from
                                // the contract defaults; it reads Symbol when clicked, not when
                                // the line was created.
                                MouseButtonEventHandler p = (sender, e) =>
                                {
                                    // Per-symbol settings win; when the dictionary has no entry
                                    // for Symbol, GetDefaultContractSetting supplies the values.
                                    if (core.UserSettings.GetContractDefaultSettingsDictionary().TryGetValue(Symbol, out zaldeMex.Settings.ContractSetting defaultContractSettings) == false)
                                    {
                                        // default settings not exist
                                        defaultContractSettings = core.UserSettings.GetDefaultContractSetting(Symbol);
                                    }

                                    Instrument instrument = core.DataProvider.GetInstrumentBySymbol(Symbol);
                                    Order order = PlaceModifyTradeViewModel.CreateEmptyTrade();
                                    order.BuySell = TradeSide.Buy;
                                    order.Symbol = Symbol;
                                    // RequestedLot is one contract while Quantity scales with the
                                    // default lot size, e.g. LotSize 2 and ContractSize 1000 give
                                    // RequestedLot 1000 and Quantity 2000.
                                    order.RequestedLot = instrument.ContractSize;
                                    order.Quantity = defaultContractSettings.LotSize * instrument.ContractSize;
                                    order.ContractSize = instrument.ContractSize;
                                    order.Slippage = defaultContractSettings.Slippage;
                                    // Stop-loss and take-profit pips are sent as 0 unless their
                                    // Applied flags are set.
                                    order.SLOrderPips = defaultContractSettings.SLOrderPipsApplied ? defaultContractSettings.SLOrderPips : 0;
                                    order.TPOrderPips = defaultContractSettings.TPOrderPipsApplied ? defaultContractSettings.TPOrderPips : 0;
                                    mFViewModelBase.DisplayView(core, new PlaceModifyTradeViewModel(core, order, false,
                                        core.Broker.IsFastTrading));

                                };

                                // Left-click handler, identical to the right-click one except that
                                // it prepares a Sell order.
                                MouseButtonEventHandler p2 = (sender, e) =>
                                {
                                    if (core.UserSettings.GetContractDefaultSettingsDictionary().TryGetValue(Symbol, out zaldeMex.Settings.ContractSetting defaultContractSettings) == false)
                                    {
                                        // default settings not exist
                                        defaultContractSettings = core.UserSettings.GetDefaultContractSetting(Symbol);
                                    }

                                    Instrument instrument = core.DataProvider.GetInstrumentBySymbol(Symbol);
                                    Order order = PlaceModifyTradeViewModel.CreateEmptyTrade();
                                    order.BuySell = TradeSide.Sell;
                                    order.Symbol = Symbol;
                                    order.RequestedLot = instrument.ContractSize;
                                    order.Quantity = defaultContractSettings.LotSize * instrument.ContractSize; 
                                    order.ContractSize = instrument.ContractSize;
                                    order.Slippage = defaultContractSettings.Slippage;
                                    order.SLOrderPips = defaultContractSettings.SLOrderPipsApplied ? defaultContractSettings.SLOrderPips : 0;
                                    order.TPOrderPips = defaultContractSettings.TPOrderPipsApplied ? defaultContractSettings.TPOrderPips : 0;
                                    mFViewModelBase.DisplayView(core, new PlaceModifyTradeViewModel(core, order, false,
                                        core.Broker.IsFastTrading));
                                };

                                co.MouseRightButtonUp += p;
                                co.MouseLeftButtonUp += p2;

                                // The matching unsubscribe is queued in _positionActionQueue so
                                // both handlers can be detached from the line later, outside this
                                // method.
                                Action a = () =>
                                {
                                    co.MouseRightButtonUp -= p;
                                    co.MouseLeftButtonUp -= p2;
                                };
                                _positionActionQueue.Enqueue(a);

                                // _lastTradesCount goes up by one after every added line, so each new
                                // line gets the next index.
                                ChartX.AddChartPositions(co, _lastTradesCount);
                                _lastTradesCount++;                             
                            }
                        }
                   
                }
                // Collects the parent name of each liquidation-linked order: the text before the
                // first '|', taken only when the ref contains at least one '|', and each name
                // listed once.
                List<string> existingObjectName2 = new List<string>();
                var orders2 = core.Broker.OrdersNew.Where(c => c.LiquidationRef != "").OrderBy(c => c.ServerOrderRef).ToList();
                foreach (var order2 in orders2)
                {
                    string[] liqName = order2.LiquidationRef.Split('|');
                    if (liqName.Length > 1)
                    {
                        if (existingObjectName2.Contains(liqName[0]) == false)
                            existingObjectName2.Add(liqName[0]);
                    }       

                }
                foreach (string eon in existingObjectName2)
                {
               
                        // Lines with this "Neu" name are only looked up and edited here; when none
                        // exists for a group, nothing is created.
                        string key = "_Position_Line_Neu_" + eon;
                        var objOrder = (GALNOTIA.Chart.ChartDrawings.ChartPositionLine)ChartX.GetChartUserDataObjectByName(key);
                        if (objOrder != null)
                        {
                            // Related orders are found by matching LiquidationRef against the
                            // parent name followed by Language.strRealOrderGen.
                            string liqRef = eon + Language.strRealOrderGen;

                            // The first pending Limit order sets point 1 and the first pending
                            // Stop order sets point 2; a missing order leaves that point at NaN,
                            // hiding the leg.
                            Order liqOrder = core.Broker.OrdersNew.Where(c => c.LiquidationRef == liqRef && c.Status == OrderStatus.Pending && c.OrderType == GALNOTIA.Common.Enums.TradeType.Limit).FirstOrDefault();
                            Order slOrder = core.Broker.OrdersNew.Where(c => c.LiquidationRef == liqRef && c.Status == OrderStatus.Pending && c.OrderType == GALNOTIA.Common.Enums.TradeType.Stop).FirstOrDefault();

                            double limitPrice = double.NaN;
                            double stopPrice = double.NaN;
                            if (liqOrder != null)
                                limitPrice = Decimal.ToDouble(liqOrder.Price);
                            if (slOrder != null)
                                stopPrice = Decimal.ToDouble(slOrder.Price);
                       
                            // When both legs already match, including both NaN, the edit is
                            // skipped.
                            if (objOrder.Points[1].Price.Equals(limitPrice) && objOrder.Points[2].Price.Equals(stopPrice))
                                continue;

                            objOrder.Points[1].Price = limitPrice;
                            objOrder.Points[1].Type = 2;
                            objOrder.Points[2].Price = stopPrice;
                            objOrder.Points[2].Type = 3;

                            ChartX.EditChartUserDataObject(objOrder);
                        }
                }
            }
        }

        /// <summary>
        /// Rebuilds the chart's market-event markers from the broker's event records for this
        /// instrument and redraws them.
        /// </summary>
        void UpdateChartMarketEvents()
        {
            if (ChartX.IsChartLoaded == true)
            {
                // Keyed by exact EventTime, so events from different sources that share a
                // timestamp collapse into one marker.
                Dictionary<DateTime, MarketEvent> dict = new Dictionary<DateTime, MarketEvent>();

                Action<MarketEventRecord>  ADD_MARKETEVENT = (c) =>
                        {
                            // The id combines the event time, formatted to the second, with the
                            // record's EventID.
                            string strEventId = string.Format("{0}_EventID_{1}", c.EventTime.ToString("yyyyMMddHHmmss"), c.EventID);
                            // When the time is already present, c.EventTime equals the stored
                            // EventTime, so the "later" branch never replaces it. The first record
                            // read for a time is the one kept.
                            if (dict.ContainsKey(c.EventTime) == false)
                            {
                                dict[c.EventTime] = new MarketEvent()
                                {
                                    EventID = strEventId,
                                    EventTime = c.EventTime,
                                    EventContents = c.EventContents == null ? null : c.EventContents.ToList()
                                };
                            }
                            else if (c.EventTime > dict[c.EventTime].EventTime)
                            {
                                dict[c.EventTime] = new MarketEvent()
                                {
                                    EventID = strEventId,
                                    EventTime = c.EventTime,
                                    EventContents = c.EventContents == null ? null : c.EventContents.ToList()
                                };
                            }
                        };


                var MarketEventRecords = core.Broker.GetMarketEvents(Instrument.Contract, false); 
                string contractCode = "";
                // Maps the instrument's CurrencyType to a category code whose records also apply
                // to this chart; Forex and any unlisted type fall back to "^E".
                switch (Instrument.CurrencyType)
                {
                    case (int)CurrencyTypeEnum.Index:
                        contractCode = "^I";
                        break;
                    case (int)CurrencyTypeEnum.Commodity:
                        contractCode = "^C";
                        break;
                    case (int)CurrencyTypeEnum.Bond:
                        contractCode = "BondR_";
                        break;
                    case (int)CurrencyTypeEnum.Stock:
                        contractCode = "^S";
                        break;
                    case (int)CurrencyTypeEnum.Forex:
                    default:
                        contractCode = "^E";
                        break;
                }
                // Sources are read in this order (own contract, then category code, then "SYS");
                // because the first record for a time is kept, an instrument event beats a
                // category or system event at the same time.
                foreach (var c in MarketEventRecords.Where(c => c.Contract == Instrument.Contract))
                {
                    ADD_MARKETEVENT(c);
                }
                foreach (var c in MarketEventRecords.Where(c => c.Contract == contractCode))
                {
                    ADD_MARKETEVENT(c);
                }
				
			    foreach (var c in MarketEventRecords.Where(c => c.Contract == "SYS"))
			    {
                    ADD_MARKETEVENT(c);
                }

                try
                {
                    // The chart is redrawn under _chartUpdateLock. A failure is only logged at Info
                    // level, and the cached list below is still replaced afterwards.
                    lock (_chartUpdateLock)
                    {
                        DrawMarketEvents(dict.Values.ToList());
                    }
                }
                catch (Exception ex)
                {
                     logger.Info(ex, "Failed to process market events for chart");
                }
                // The cached list is replaced even if drawing threw, so _drawnMarketEvents
                // reflects the data fetched rather than what reached the chart.
                _drawnMarketEvents = dict.Values.ToList();
            }

        }

        /// <summary>
        /// Removes every object found for "_Position_Line_NotCreate" and then for
        /// "_Position_Line_"; unlike the update methods it does not check IsChartLoaded first.
        /// </summary>
        void clearPositions()
        {
            var lits = ChartX.GetExistingUserDataObject("_Position_Line_NotCreate");
            foreach (var l in lits)
            {
                ChartX.RemoveChartUserDataObject(l);
            }
            var lits2 = ChartX.GetExistingUserDataObject("_Position_Line_");
            foreach (var l in lits2)
            {
                ChartX.RemoveChartUserDataObject(l);
            }
        }
        /// <summary>
        /// Removes every market-event object found for "Event_" from the chart; it does not clear
        /// _drawnMarketEvents or check IsChartLoaded.
        /// </summary>
        void removeEvents()
        {
           var lits = ChartX.GetExistingMarketEventObject("Event_");
            foreach (var l in lits)
            {
                ChartX.RemoveChartMarketEventObject(l);
            }
        }
    }
}
