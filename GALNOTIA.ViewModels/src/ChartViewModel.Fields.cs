using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Chart.Settings;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Backing fields the other parts of the class read and write, and the few steps of the chart
    /// chain that no other part holds.
    /// </summary>
    public partial class ChartViewModel
    {
        private bool _isChartLoaded;
        private Quote lastQuote;
        private string _historyRequestId;
        private string _compareHistoryToken;
        private int _buyPriceDirection;
        private int _sellPriceDirection;
        private CancellationTokenSource _buyColorResetCts;
        private CancellationTokenSource _sellColorResetCts;
        private EventHandler isFastTradingUpdated;
        private EventHandler<EventArgs> settingChanged;
        private readonly Queue<Action> _positionActionQueue = new Queue<Action>();
        private readonly object _chartUpdateLock = new object();
        private readonly object _syncRoot = new object();
        private bool _swapped;
        private int _lastTradesCount;
        private double contextMenuPriceValue;
        private bool isPositionLineClicked;
        private bool isOrderLineClicked;
        private string clickedPositionRef = "";
        private string clickedOrderRef = "";
        private Position positionRefFromMenu;
        private Instrument _subscribedInstrument;
        private List<MarketEvent> _drawnMarketEvents;
        private List<ChartObject> _cachedChartObjects;
        private ChartTemplate _template;
        private ChartTemplate _assignedIndicatorTemplate;
        private ChartSettings _restoreChartSettings;
        private bool _showPosition;

        private bool _isOpen;
        private ICommand _onClickEditPendingOrderContextMenuItem;
        private ICommand _onClickTradeRecordContextMenuItem;
        private bool _isComparing;
        private ICommand _compareChartCommand;
        private ICommand _saveTemplateCommand;
        private ICommand _onClickLimitStopBuyContextMenuItem;
        private ICommand _drawBuySymbol;
        private ICommand _loadTemplateCommand;
        private ObservableCollection<IMenuItemViewModel> _indicatorsMenuItems;
        private ICommand _onClickMarketSellContextMenuItem;
        private ICommand _resetChartCommand;
        private ICommand _drawDownArrow;
        private ICommand _removeAllIndicatorsCommand;
        private Visibility _tradeRecordContextMenuVisibility;
        private bool _isActiveChart;
        private bool _isChartLoading;
        private ICommand _saveImageCommand;
        private ICommand _fastTradingBuyMarket;
        private ICommand _resetZoomCommand;
        private ICommand _printCommand;
        private ICommand _refreshCommand;
        private Visibility _liquidatePositionContextMenuVisibility;
        private ICommand _removeAllChartObjectsCommand;
        private ICommand _fastTradingSellMarket;
        private ICommand _onClickDeletePendingOrderContextMenuItem;
        private Visibility _deletePendingContextMenuVisibility;
        private ICommand _drawUpArrow;
        private ICommand _drawSellSymbol;
        private ICommand _expertAdvisorsCommand;
        private Visibility _editPendingContextMenuVisibility;
        private ICommand _showPositionCommand;
        private ICommand _onClickLimitStopSellContextMenuItem;
        private ICommand _onClickLiquidatePositionContextMenuItem;
        private ICommand _onClickMarketBuyContextMenuItem;
        private ICommand _indicatorsCommand;

        /// <summary>
        /// Hooks the chart to the core and asks for the history; the request waits in
        /// queueOnChartLoaded until the chart control has loaded.
        /// </summary>
        private void Init(ICore core)
        {
            OnCoreInitialized(core);
            DownloadHistory();
        }

        /// <summary>
        /// Loads the history again, after a time frame change.
        /// </summary>
        private void ReloadChartData()
        {
            DownloadHistory();
            RequestHistory();
        }

        /// <summary>
        /// Brings the position, liquidation and order lines in line with the broker: new ones are
        /// drawn, changed ones edited, closed ones removed.
        /// </summary>
        private void RefreshPositions()
        {
            UpdateLiquidationLines();
            UpdateChartOrder();
        }

        private void BrokerOpenPositionsUpdated(object sender, EventArgs e)
        {
            InvokePositionsRefresh();
        }

        private void BrokerExistingOrdersUpdated(object sender, EventArgs e)
        {
            InvokePositionsRefresh();
        }
        /// <summary>
        /// Leaves any line drawing still being placed, so the next chart command starts from the
        /// plain mouse mode; the arrow and symbol tools stay as they are.
        /// </summary>
        private void SetChartWithoutLineMouseMode()
        {
            ChartX.CancelLineStudy();
        }

        /// <summary>
        /// A one-click order needs a known instrument and a positive quantity: the contract's
        /// default lot, as the chart's order tickets take it.
        /// </summary>
        private void VerifyOrder(GALNOTIA.Common.Enums.TradeSide side)
        {
            Quantity = Instrument == null || contractSetting == null ? 0 : (int)(contractSetting.LotSize * Instrument.ContractSize);
            if (Instrument == null || Quantity <= 0)
                throw new InvalidOperationException(Symbol);
        }
        private bool BrokerIsConnected()
        {
            return core.DataProvider.IsConnected;
        }

        private bool ChartViewModelHasSelectedObject()
        {
            return ChartX.SelectedChartObject != null;
        }

        private void DisplayAdvisors()
        {
            RefreshIndicatorsMenuItems();
        }

        private void OnWorkspaceLoaded()
        {
            DownloadHistory();
        }

        private void OnHistoryDownloadFailed()
        {
            IsChartLoading = false;
        }

        private void RemoveOldMarketEvents()
        {
            marketEvents.Clear();
        }

        private int GetMainPanelIndex()
        {
            return 0;
        }

        private int GetSubInstrumentPanelIndex()
        {
            return GetMainPanelIndex();
        }

        private Color CreateColor(int index)
        {
            return MarketLevelColors[index % MarketLevelColors.Length];
        }

        private void AddChartObjectToChart(ChartObject chartObject)
        {
            ChartX.AddChartObject(chartObject);
        }

        private void RestoreChartObject(ChartObject chartObject)
        {
            ChartX.AddChartObject(chartObject);
        }

        private string SelectTemplateFile()
        {
            return core.ViewFactory.ShowOpenFileDialog("Template|*.template", core.FolderManager.ChartTemplateDirectory);
        }

        private void SetSelectedInstrument()
        {
            OnPropertyChanged("Instrument");
        }

        private void TrySetPositionMessageOnChart()
        {
            InvokePositionsRefresh();
        }

        private void TryRemovePositionMessageFromChart()
        {
            foreach (var position in core.Broker.OpenPositionsNew.Where(p => p.Symbol == Symbol))
                ChartX.RemoveChartUserDataObject("Position No. " + position.ServerPositionRef);
        }

        private void TryUpdatePositionAndAccount(DateTime barTime)
        {
            if (ShowPosition)
                InvokePositionsRefresh();
        }

        private const double Font12 = 12;
        private static readonly double DefaultFontSize = zaldeMex.Settings.FxConstants.DefaultFontSize;
        private System.Windows.Controls.ContextMenu OpenTradesContextMenu;

        private void ResetContextMenuHistoryRecords()
        {
            isPositionLineClicked = false;
            isOrderLineClicked = false;
            clickedPositionRef = "";
            clickedOrderRef = "";
        }

        private void ToggleScaleAlignment(int panelIndex)
        {
            ChartX.ScaleAlignment = SubInstrument != null ? GALNOTIA.StockChartX.ScaleAlignmentTypeEnum.Left : GALNOTIA.StockChartX.ScaleAlignmentTypeEnum.Right;
        }

        private void RaiseChangeBarSizeQueue()
        {
            SetTitles();
        }

        private void GetUpdatedLayoutData()
        {
            ChartX.Update();
        }

        private void EntryTimeProfitLossLine(string name, Color color)
        {
            InvokePositionsRefresh();
        }

        /// <summary>
        /// Lists the drawings of the chart; the ones deleted in the list leave the chart and the
        /// edited ones are drawn again.
        /// </summary>
        public void ShowChartObjectsList(ChartObject selected)
        {
            var drawings = ChartX.ChartObjects.ToList();
            using (var itemsListViewModel = new ObjectsListViewModel<ChartObject>(core, drawings, (left, right) => left.Name == right.Name))
            {
                var result = core.ViewFactory.ShowDialogView(itemsListViewModel);
                if (result != true)
                    return;

                foreach (var item in itemsListViewModel.ItemsToDelete)
                    ChartX.RemoveChartObject(item.Name);

                foreach (var item in itemsListViewModel.ItemsToUpdate)
                    ChartX.EditChartObject(item);
            }
        }

        /// <summary>
        /// Texts the chart writes to its log and shows in the trade record.
        /// </summary>
        private static class Resources
        {
            public const string FunctionBegin = "Begin";
            public const string FunctionEnd = "End";
            public const string NotEnoughData = "NotEnoughData {0}";
            public const string CheckErrorLog = "CheckErrorLog";
            public const string MNU_Chart_TradeRecord = "MNU_Chart_TradeRecord";
        }

        /// <summary>
        /// What a point of a position line marks: the entry, the liquidation level, the limit
        /// (take profit) order or the stop order; the values are the point types the lines use.
        /// </summary>
        private enum OrderPriority
        {
            Entry,
            Liquidation,
            LimitOrder,
            StopOrder
        }

        /// <summary>
        /// Asset classes by the number an instrument's CurrencyType carries; any other number is
        /// treated as Forex.
        /// </summary>
        private enum CurrencyTypeEnum
        {
            Forex,
            Index,
            Commodity,
            Bond,
            Stock
        }

        /// <summary>
        /// Keeps the saved drawings whose first point lies between the first and the last bar.
        /// </summary>
        private sealed class ChartObjectDateRange
        {
            public DateTime? dateOfFirstBar;
            public DateTime? dateOfLastBar;

            public bool IsInRange(ChartObject chartObject)
            {
                var time = chartObject.Points[0].Time;
                return time >= dateOfFirstBar && time <= dateOfLastBar;
            }
        }
    }
}
