/*
 * Rebuilds the main price chart from loaded bars, adds a second instrument's close series, and
 * keeps order, position and market-event markers on the chart. ChartOnChartDataLoaded re-posts
 * itself to the chart's dispatcher when needed, freezes the chart, and clears and rebuilds panels
 * and series. It then restores a template or saved settings, runs the queued onLoadedActions, and
 * draws positions and events. The data-provider handlers only post RefreshChart or
 * DrawMarketEvents to the UI thread. Event markers are placed at bar start times from
 * GetCHartObjectTime and named "MarketEvent Id:" plus the event id, so later updates find an
 * existing marker by that name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using FxServerAdapter;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Chart;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Chart.Settings;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Common.Log;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;
using zaldeMex.Settings;
using ixroRo;

namespace GALNOTIA.ViewModels
{
	public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ChartOnChartDataLoaded(IEnumerable<Bar> data)
		{
			Logger.Log(NLog.LogLevel.Trace, Resources.FunctionBegin);

			// The line-study and arrow/buy/sell selections are reset before anything else, so they
			// are cleared even when the method returns early because Instrument is null.
			ChartX.SelectedLineStudyType = LineStudy.StudyTypeEnum.unknown;
			ChartX.UpArrowSelected = false;
			ChartX.DownArrowSelected = false;
			ChartX.BuySymbolSelected = false;
			ChartX.SellSymbolSelected = false;

			if (Instrument == null)
			{
				Logger.Log(NLog.LogLevel.Trace, Resources.FunctionEnd);
				return;
			}

			// When called off the chart's thread, the same call with the same data is queued on
			// the chart's dispatcher and this call returns, so all of the rebuild below runs on
			// the chart thread.
			if (!ChartX.Dispatcher.CheckAccess())
			{
				ChartX.Dispatcher.BeginInvoke(
					(Action) (() => ChartOnChartDataLoaded(data))
				);
				return;
			}


			// With fewer than three bars the error is logged and a close message is sent, but the
			// method does not return here, so the rebuild below still runs on that data.
			if (data.Count() < 3)
			{
				logger.Error(String.Format(Resources.NotEnoughData, Title));

				Messenger.Default.Send(new CloseLayoutElementMessage(this));
			
			}
			IsChartLoading = false;

			ChartX.Freeze();

			// The chart objects are copied before ClearAll so RestoreChartObjects can put them
			// back on the rebuilt chart. The current template is kept only when no pending
			// template waits, because a pending one replaces it later anyway.
			var chartObjects = ChartX.ChartObjects.ToList();
			ChartTemplate templateBuffer = null;
			if (loadChartTemplatePendingData == null)
			{
				templateBuffer = ChartX.ChartTemplate;
			}

			ChartX.ClearAll();
			ChartX.Symbol = Symbol;
			var instrument = core.DataProvider.GetInstrumentBySymbol(Symbol);
			ChartX.DisplayName = instrument == null ? Symbol : instrument.DisplayName;

			var priceChartPanel = ChartX.AddChartPanel();
			priceChartPanel.TitleBarBackground = Brushes.Transparent;

			ToggleScaleAlignment(priceChartPanel.Index);


			// Both series go on the price panel; the volume series exists but is hidden.
			var series = ChartX.AddOHLCSeries(ChartX.Symbol, priceChartPanel.Index);
			var volumeSeries = ChartX.AddVolumeSeries(ChartX.Symbol, priceChartPanel.Index);
			volumeSeries.Visible = false;

			// Bars is cleared and refilled in the same loop that appends each bar to the series,
			// so Bars matches the series bar for bar; DrawMarketEvents later reads its last entry.
			ChartX.Bars.Clear();
			foreach (var item in data)
			{
				ChartX.AppendOHLCVValues(Symbol, item.BarTime, item.Open, item.High, item.Low, item.Close, item.Volume, false);
				ChartX.Bars.Add(item);
			}

			ChartX.Points = Instrument.Point;
			ChartX.Digits = Instrument.Digits;

			// Only the fourth of the series returned for the OHLC symbol gets its tick box on the
			// left.
			series[3].TickBox = TickBoxPosition.Left;

			// The first panel is asked for three quarters of the summed panel heights; with a
			// single panel of height 400 that is 300.
			var totalPanelHeight = ChartX.PanelsCollection.Sum(panel => panel.Height);
			ChartX.SetPanelHeight(0, totalPanelHeight * 0.75);

			ChartX.RealTimeXLabels = true;
			ChartX.DisableZoomArea = true;
			ChartX.ThreeDStyle = false;
			ChartX.GridStroke = new SolidColorBrush(Color.FromArgb(51, 204, 204, 204));
			// Both visible-record settings are set to 0 here; SetViewBars near the end picks the
			// final range once everything is drawn.
			ChartX.MaxVisibleRecords = 0;
			ChartX.FirstVisibleRecord = 0;
			// Melt ends the Freeze begun before ClearAll, and Update then redraws the rebuilt
			// chart.
			ChartX.Melt();
			ChartX.Update();

			// The flag is set before the queue is drained, so queued actions see the chart as
			// loaded.
			_isChartLoaded = true;

			// The settings queued by the constructor need the loaded chart; they run here once, on
			// the chart's thread.
			while (onLoadedActions.Count != 0)
				onLoadedActions.Dequeue()();

			if (Instrument != null)
			{
				priceChartPanel.YAxisScalePrecision = Instrument.Digits;
			}

			// Precedence: a pending template wins and also discards saved settings; otherwise
			// saved settings are applied once and cleared; otherwise the template read before
			// ClearAll is put back.
			if (loadChartTemplatePendingData == null)
			{
				if (_restoreChartSettings != null)
				{
					ChartX.ChartSettings = _restoreChartSettings;
					_restoreChartSettings = null;
				}
				else
				{
					ChartX.ChartTemplate = templateBuffer;
				}
			}
			else
			{
				ChartX.ChartTemplate = loadChartTemplatePendingData;
				loadChartTemplatePendingData = null;
				_restoreChartSettings = null;
			}

			// Advisors are shown and initialized before the saved chart objects are restored onto
			// the new panels.
			DisplayAdvisors();
			ChartX.InitializeAllExpertAdvisors();
			RestoreChartObjects(chartObjects);

			if (ShowPosition)
			{
				AddPositionsAndOrdersToChart();
			}

			// Drawing the events holds _syncRoot so marketEvents is read under the same lock as
			// its other users. A failure is logged and does not abort the rest of the load.
			lock (_syncRoot)
			{
				try
				{
					DrawMarketEvents();

				}
				catch (Exception ex)
				{
					logger.Info(ex, Resources.CheckErrorLog);
				}
			}

			// The assigned indicator template is applied once and then cleared, so the next reload
			// does not apply it again.
			if (_assignedIndicatorTemplate != null)
			{
				ChartX.SetChartTemplateIndicators(_assignedIndicatorTemplate);
				_assignedIndicatorTemplate = null;
			}

			// The view ends at the last bar and shows at most 150 bars: with 400 bars it spans 250
			// to 400; with 150 or fewer it starts at 0.
			ChartX.SetViewBars(data.Count() < 151 ? 0 : data.Count() - 150, data.Count());

			ChartX.Update();
			ChartX.CancelLineStudy();

		}

		/// <summary>
		/// Adds the second instrument's close prices as one series on its own panel, without
		/// clearing the chart. It uses the same null check and dispatcher hand-off as the main
		/// load, sets that panel's left Y-axis precision to the instrument's digits, and takes the
		/// series colour from the current template's foreground colour.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ChartOnChartDataLoaded2(IEnumerable<Bar> data)
		{
			Logger.Log(NLog.LogLevel.Trace, Resources.FunctionBegin);
			if (SubInstrument == null)
			{
				Logger.Log(NLog.LogLevel.Trace, Resources.FunctionEnd);
				return;
			}

			if (!ChartX.Dispatcher.CheckAccess())
			{
				ChartX.Dispatcher.BeginInvoke(
					(Action)(() => ChartOnChartDataLoaded2(data))
				);
				return;
			}


			if (SubInstrument != null)
			{
				var ChartPanelRight = ChartX.GetPanelByIndex(GetSubInstrumentPanelIndex());
				ChartPanelRight.LeftYAxisScalePrecision = SubInstrument.Digits;
				ChartX.ScaleAlignment = ScaleAlignmentTypeEnum.Left;
			}
			
			// As in the main load, short data logs and sends a close message but the series is
			// still added.
			if (data.Count() < 3)
			{
				logger.Error(String.Format(Resources.NotEnoughData, Title));

				Messenger.Default.Send(new CloseLayoutElementMessage(this));
			}
			IsChartLoading = false;
			
			var correlationSeries = ChartX.AddSeries(SubInstrument.Symbol, GetSubInstrumentPanelIndex(), SeriesTypeEnum.ClosePrice);
			correlationSeries.Title = SubInstrument.DisplayName;
			correlationSeries.DisplayName = SubInstrument.DisplayName;

			var settings = ChartX.ChartTemplate.Settings;

			correlationSeries.StrokeColor = settings.ForeColor;

			foreach (var item in data)
			{
				ChartX.AppendValue(SubInstrument.Symbol, item.BarTime, item.Close);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DataProviderOnBarClosed(object sender, EventArgs e)
		{
			// These handlers ignore their arguments and only post work to the UI thread through
			// the view factory.
			core.ViewFactory.BeginInvokeInUI(RefreshChart);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DataProviderOnQuoteReceived(object sender, EventArgs e)
		{
			core.ViewFactory.BeginInvokeInUI(RefreshChart);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DataProviderOnEventDataReceived(object sender, mFEventArgs<IList<MarketEventRecord>> e)
		{
			// The record list carried by the event is not used; DrawMarketEvents redraws from the
			// marketEvents field.
			core.ViewFactory.BeginInvokeInUI(DrawMarketEvents);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InvokeChartRefresh()
		{
			core.ViewFactory.BeginInvokeInUI(RefreshChart);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InvokePositionsRefresh()
		{
			core.ViewFactory.BeginInvokeInUI(RefreshPositions);
		}

		/// <summary>
		/// Draws one ChartPositionLine per open position, then one per active order, for this
		/// chart's Symbol only. Each line is added at index _lastTradesCount, which then goes up by
		/// one. Point 0 holds the entry price, with Side 0 for buy and 1 for sell, and Type 0 for a
		/// position or 1 for an order. Points 1 and 2 take Types 2 and 3 when their prices exist.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddPositionsAndOrdersToChart()
		{
			foreach (var item in core.Broker.OpenPositionsNew)
			{
				if (Symbol == item.Symbol)
				{
					var chartPos = new ChartPositionLine();
					chartPos.InitializeForDrawing();
					chartPos.Color = Colors.White;
					chartPos.Name = "Position No. " + item.ServerPositionRef;
					chartPos.LotSize = item.Lot;
					var liqRef = item.ServerPositionRef + "-L";

					// The order whose LiquidationRef equals the position ref fills point 1, and
					// the one whose LiquidationRef is that ref plus "-L" fills point 2; for ref
					// 123 these are "123" and "123-L".
					var contingentOrder = core.Broker.OrdersNew.Where(i => i.LiquidationRef == item.ServerPositionRef).FirstOrDefault();
					var pendingOrder = core.Broker.OrdersNew.Where(i => i.LiquidationRef == liqRef).FirstOrDefault();
					
					chartPos.Points[0].Price = (double)item.OpenPrice;
					if (item.BuySell == TradeSide.Buy)
					{
						chartPos.Points[0].Side = 0;
						chartPos.Points[0].Type = 0;
					}
					else if (item.BuySell == TradeSide.Sell)
					{
						chartPos.Points[0].Side = 1;
						chartPos.Points[0].Type = 0;
					}

					if (contingentOrder != null)
					{
						chartPos.Points[1].Price = (double)contingentOrder.Price;
						chartPos.Points[1].Type = 2;
					}
					if (pendingOrder != null)
					{
						chartPos.Points[2].Price = (double)pendingOrder.Price;
						chartPos.Points[2].Type = 3;
					}

					// A right-button release selects this position; a left-button release resets
					// the line's SelectedType to 0 and redraws it.
					MouseButtonEventHandler p1 = (sender, args) =>
					{
						var x = args.GetPosition(chartPos.Chart).X;
						var chartStartTimeScale = ChartX.ChartDateTime(x);

						SelectPositionLine(item);
					};

					MouseButtonEventHandler p2 = (sender, args) =>
					{
						chartPos.SelectedType = 0;
						chartPos.Invalidate();
					};

					chartPos.MouseRightButtonUp += p1;
					chartPos.MouseLeftButtonUp += p2;
					
					// The queued cleanup captures the same handler instances, so it can unhook
					// exactly these two handlers and remove the chart positions of types 2 and 3.
					_positionActionQueue.Enqueue(() =>
					{
						chartPos.MouseRightButtonUp -= p1;
						chartPos.MouseLeftButtonUp -= p2;
						ChartX.RemovedChartPositionByType(2, 2);
						ChartX.RemovedChartPositionByType(3, 2);
					});
					
					ChartX.AddChartPositions(chartPos, _lastTradesCount);
					_lastTradesCount++;
				}
			}

			// Only pending, expired, submitted or locked orders are drawn, ordered by
			// SortedOrderRef, so their indices follow that order.
			var sortedOrders = core.Broker.OrdersNew.Where(i => i.Status == OrderStatus.Pending ||
																 i.Status == OrderStatus.Expired ||
																 i.Status == OrderStatus.Submitted ||
																 i.Status == OrderStatus.Locked).OrderBy(i => i.SortedOrderRef).ToList();
			
			foreach (var item in sortedOrders)
			{
				if (Symbol == item.Symbol)
				{
					var chartPos = new ChartPositionLine();
					chartPos.InitializeForDrawing();
					chartPos.Color = Colors.White;
					chartPos.Name = "Order No. " + item.ServerOrderRef;
					chartPos.LotSize = item.RequestedLot;

					chartPos.Points[0].Price = (double)item.Price;

					if (item.BuySell == TradeSide.Buy)
					{
						chartPos.Points[0].Side = 0;
						chartPos.Points[0].Type = 1;
					}
					else if (item.BuySell == TradeSide.Sell)
					{
						chartPos.Points[0].Side = 1;
						chartPos.Points[0].Type = 1;
					}
					
					// An OCO price of zero or below counts as absent, and that point stays unset.
					if (item.OcoLimitPrice > 0m)
					{
						chartPos.Points[1].Price = (double) item.OcoLimitPrice;
						chartPos.Points[1].Type = 2;
					}

					if (item.OcoStopPrice > 0m)
					{
						chartPos.Points[2].Price = (double) item.OcoStopPrice;
						chartPos.Points[2].Type = 3;
					}

					MouseButtonEventHandler p = (sender, args) =>
					{
						var x = args.GetPosition(chartPos.Chart).X;
						var chartStartTimeScale = ChartX.ChartDateTime(x);

						SelectOrderLine(item);
					};

					MouseButtonEventHandler p2 = (sender, args) =>
					{
						chartPos.SelectedType = 0;
						chartPos.Invalidate();
					};

					chartPos.MouseRightButtonUp += p;
					chartPos.MouseLeftButtonUp += p2;

					_positionActionQueue.Enqueue(() =>
					{
						chartPos.MouseRightButtonUp -= p;
						chartPos.MouseLeftButtonUp -= p2;
						ChartX.RemovedChartPositionByType(2, 2);
						ChartX.RemovedChartPositionByType(3, 2);
					});
					
					ChartX.AddChartPositions(chartPos, _lastTradesCount);
					_lastTradesCount++;
				}
			}
		}

		/// <summary>
		/// Moves an event time back to the start of its bar for the current TimeFrame and always
		/// drops the seconds. For example, on M15 10:37:42 becomes 10:30:00, on H1 it becomes
		/// 10:00:00, and on H4 13:20 becomes 12:00. Other time frames keep the hour and minute.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private DateTime GetCHartObjectTime(DateTime eventTime)
		{
			var minutes = eventTime.Minute;
			var hour = eventTime.Hour;

			if (TimeFrame == TimeFrame.M5 && eventTime.Minute % 5 != 0)
			{
				minutes = eventTime.Minute / 5 * 5;
			}
			else if (TimeFrame == TimeFrame.M15 && eventTime.Minute % 15 != 0)
			{
				minutes = eventTime.Minute / 15 * 15;
			}
			else if (TimeFrame == TimeFrame.M30 && eventTime.Minute % 30 != 0)
			{
				minutes = eventTime.Minute / 30 * 30;
			}
			else if (TimeFrame == TimeFrame.H1)
			{
				minutes = 0;
			}
			else if (TimeFrame == TimeFrame.H4 && eventTime.Hour % 4 != 0)
			{
				minutes = 0;
				hour = eventTime.Hour / 4 * 4;
			}

			var objectTime = new DateTime(eventTime.Year, eventTime.Month, eventTime.Day, hour, minutes, 00);

			return objectTime;
		}
		
		/// <summary>
		/// Nothing is drawn on D1 or W1 charts. Events without contents, and events whose bar time
		/// is after the last loaded bar, are skipped; each remaining event gets a new marker at its
		/// bar start time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawMarketEvents()
		{
			if (TimeFrame == TimeFrame.D1 || TimeFrame == TimeFrame.W1)
				return;

			foreach (var item in marketEvents)
			{
				if (item.EventContents.Count <= 0) continue;

				var lastBar = ChartX.Bars.LastOrDefault();
				var objectTime = GetCHartObjectTime(item.EventTime);

				if (lastBar.BarTime < objectTime) continue;

				var chartObject = new ChartEventImage();
				chartObject.InitializeForDrawing();
				chartObject.Name = "MarketEvent Id:" + item.EventID;
				chartObject.Points[0].Time = DateTime.SpecifyKind(objectTime, DateTimeKind.Local);
				
				var builder = new StringBuilder();
				// The description is the raw event time followed by the contents numbered from 1;
				// ++i turns the zero-based index into 1, so ["A","B"] gives "1. A" and "2. B".
				builder.AppendLine(item.EventTime.ToString());

				item.EventContents
						.Select((t, i) => string.Concat(++i, ". ", t))
						.ToList()
						.ForEach(t => builder.AppendLine(t));

				chartObject.Description = builder.ToString();
				ChartX.AddChartMarketEvent(chartObject);
			}
		}

		/// <summary>
		/// Handles only events whose bar start time equals eventTime, and adds a marker only when
		/// none with that name exists yet. The new marker is placed at the event's own time, not
		/// the bar start time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawMarketEvents(DateTime eventTime)
		{
			if (TimeFrame == TimeFrame.D1 || TimeFrame == TimeFrame.W1)
				return;

			foreach (var item in marketEvents)
			{
				var objectTime = GetCHartObjectTime(item.EventTime);

				if (eventTime != objectTime)continue;

				var name = "MarketEvent Id:" + item.EventID;

				var chartObject = (ChartEventImage)ChartX.GetChartMarketEventObjectByName(name);

				if (chartObject == null)
				{
					chartObject = new ChartEventImage();
					chartObject.InitializeForDrawing();
					chartObject.Name = name;
					chartObject.Points[0].Time = DateTime.SpecifyKind(item.EventTime, DateTimeKind.Local);

					var builder = new StringBuilder();
					builder.AppendLine(item.EventTime.ToString());

					item.EventContents
						.Select((t, i) => string.Concat(++i, ". ", t))
						.ToList()
						.ForEach(t => builder.AppendLine(t));

					chartObject.Description = builder.ToString();
					ChartX.AddChartMarketEvent(chartObject);
				}
			}
		}

		/// <summary>
		/// Merges a batch of events into existing markers; the parameter hides the marketEvents
		/// field. A missing marker is added unless its bar time is after the last bar. An existing
		/// marker is removed when the event has no contents, and otherwise gets its description
		/// rewritten and is edited in place.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawMarketEvents(IList<MarketEvent> marketEvents)
		{
			if (TimeFrame == TimeFrame.D1 || TimeFrame == TimeFrame.W1)
				return;

			foreach (var mev in marketEvents)
			{
				var marketEvent = marketEvents.Where(i => i.EventID == mev.EventID).FirstOrDefault();

				if (marketEvent != null)
				{
					var name = "MarketEvent Id:" + mev.EventID;

					var chartObject = (ChartEventImage)ChartX.GetChartMarketEventObjectByName(name);

					if (chartObject == null)
					{
						var lastBar = ChartX.Bars.LastOrDefault();
						var objectTime = GetCHartObjectTime(mev.EventTime);

						if (lastBar.BarTime < objectTime) continue;

						chartObject = new ChartEventImage();
						chartObject.InitializeForDrawing();
						chartObject.Name = name;
						chartObject.Points[0].Time = DateTime.SpecifyKind(objectTime, DateTimeKind.Local);

						var builder = new StringBuilder();
						builder.AppendLine(mev.EventTime.ToString());

						mev.EventContents
							.Select((t, i) => string.Concat(++i, ". ", t))
							.ToList()
							.ForEach(t => builder.AppendLine(t));

						chartObject.Description = builder.ToString();
						ChartX.AddChartMarketEvent(chartObject);

					}
					else
					{
						if (mev.EventContents.Count == 0)
						{
							ChartX.RemoveChartMarketEventObject(name);
						}
						else
						{
							var builder = new StringBuilder();
							builder.AppendLine(mev.EventTime.ToString());

							mev.EventContents
								.Select((t, i) => string.Concat(++i, ". ", t))
								.ToList()
								.ForEach(t => builder.AppendLine(t));

							chartObject.Description = builder.ToString();
							ChartX.EditChartMarketEventObject(chartObject);
						}

					}
				}
			}
		}
	}
}
