using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Chart;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Chart.Settings;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.ViewModels.Helpers;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Settings;
using Microsoft.Win32;
using NLog;
using System.Xml.Serialization;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// ViewModel for Chart
    /// </summary>
    [DebuggerDisplay("Title: {Title}")]
    public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel
    {
        /// <summary>
        /// One logger serves every instance of this class. The market order commands use it to
        /// record failures at Error level before they show the message to the user.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly ICore core;
        private readonly Queue<Action> queueOnChartLoaded = new Queue<Action>();
        private List<ChartObject> chartObjects;
        private ChartSettings _chartSettings;
        private Instrument instrument;
        private Instrument _subInstrument;
        private bool starteDownload;
        private bool starteDownload2;
        private bool _isLoaded;
        private bool isLoaded;
        private string symbol;
        private string symbol2;
        private ChartTemplate loadChartTemplatePendingData;
        private ChartTemplate savedChartTemplate;
        private int startBarsCount;
        private IList<MarketEvent> marketEvents = new List<MarketEvent>();
        private ContractSetting contractSetting;
        /// <summary>
        /// Both constructors queue actions here that repeat, from the current values, the work that
        /// the broker and settings event handlers do. The event handlers run only when something
        /// changes later, so these queued actions carry the starting state. The queue keeps
        /// first-in, first-out order.
        /// </summary>
        private Queue<Action> onLoadedActions = new Queue<Action>();
        /// <summary>
        /// This palette is read only through getColor, which wraps the index so that any count of
        /// levels maps onto these 15 colors.
        /// </summary>
        private readonly Color[] MarketLevelColors =
        {
            Colors.Red, Colors.Orange, Colors.Green, Colors.Violet,
            Colors.Brown, Colors.BlueViolet, Colors.BurlyWood, Colors.CadetBlue,
            Colors.Coral, Colors.CornflowerBlue, Colors.DarkCyan, Colors.DarkMagenta,
            Colors.DarkSlateGray, Colors.MediumSeaGreen, Colors.Teal
        };

        bool lastStaticYAxis;

        bool isFastTrading;

        Quote q;

        CancellationTokenSource _ct1;

        CancellationTokenSource _ct2 = null;

        object locker = new object();

        bool profitLineDiraggableTemp = false;

        int quantityLabelTemp;

        int orderEditingEnabledTemp;

        double lastY = -1;

        string lastTooltip = "";

        string lastTooltip2 = "";

        bool isLimit;

        bool isStop = true;

        DateTime _savedLastActiveDatetime;

        public DateTime SavedLastActiveDatetime { get { return _savedLastActiveDatetime; } 
            private set { _savedLastActiveDatetime = value; } }

        int quantity;
        /// <summary>
        /// This is the order size that both market order commands send to the broker.
        /// </summary>
        int Quantity { get { return quantity; } 
            set { quantity = value; } }

        /// <summary>
        /// The index wraps by remainder. For example, c = 17 gives 17 % 15 = 2, which is Green. The
        /// index must not be negative, because C# % keeps the sign of c.
        /// </summary>
        Color getColor(int c)
        {
            c = c % MarketLevelColors.Length;
            return MarketLevelColors[c];
        }

        /// <summary>
        /// Chart ViewModel constructor
        /// </summary>
        /// <param name="core">Core assembly</param>
        public ChartViewModel(ICore core)
        {
            // These lines set the culture on the calling thread, not on the chart alone. Number
            // and date formatting on that thread then follows core.CurrentCluture.
            System.Threading.Thread.CurrentThread.CurrentCulture = core.CurrentCluture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = core.CurrentCluture;

            IndicatorsMenuItems = new ObservableCollection<IMenuItemViewModel>();
            TabType = TabType.Chart;
            isLoaded = true;

            this.core = core;
            // Symbol and TimeFrame on this view model read and write straight through to ChartX.
            // This initializer is therefore their starting state: no symbol and the one-hour
            // frame.
            ChartX = new ChartX(core)
            {
                Symbol = string.Empty,
                TimeFrame = TimeFrame.H1
            };
            ChartX.StaticYAxis = FxConstants.DefaultChartStaticYAxisEnable;

            // Buy and sell market commands use the current Symbol and Quantity when they run. An
            // exception from verification or placement is logged and shown to the user.
            FastTradingBuyMarket = new Command(() =>
            {
                try
                {
                    VerifyOrder(TradeSide.Buy);
                    core.Broker.PlaceMarketOrder(TradeSide.Buy, Symbol, Quantity);
                }
                catch (Exception ex)
                {
                    logger.Log(LogLevel.Error, ex, "Failed to place the market buy order");
                    MessageDialogViewModel.DisplayMessage(core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_ErrorMsg, ex.Message, MessageBoxButtonEnum.Ok);
                }
            });

            // This command mirrors the buy command. VerifyOrder runs first, so no order reaches
            // the broker if it throws.
            FastTradingSellMarket = new Command(() =>
            {
                try
                {
                    VerifyOrder(TradeSide.Sell);
                    core.Broker.PlaceMarketOrder(TradeSide.Sell, Symbol, Quantity);
                }
                catch (Exception ex)
                {
                    logger.Log(LogLevel.Error, ex, "Failed to place the market sell order");
                    MessageDialogViewModel.DisplayMessage(core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_ErrorMsg, ex.Message, MessageBoxButtonEnum.Ok);
                }
            });

        
            // This handler keeps the chart in step with the broker's fast trading mode. When fast
            // trading turns on, editing of chart objects is switched off. When it turns off,
            // editing is switched back on, and the theme flag follows the same value.
            isFastTradingUpdated = (sender, args) =>
            {
                ChartX.StockChartXTheme.FastTradingEnabled = this.core.Broker.IsFastTrading;
                if(this.core.Broker.IsFastTrading)
                    ChartX.SetChartObjectsEditingIsEnable (false);
                else
                    ChartX.SetChartObjectsEditingIsEnable (true);
            };

            // The handler is kept in a field so that Dispose can detach it from the broker.
            core.Broker.IsFastTradingUpdated += isFastTradingUpdated;

            // The handler above fires only on later changes. This queued action copies the
            // broker's current mode into the theme.
            onLoadedActions.Enqueue(() =>
            {
                ChartX.StockChartXTheme.FastTradingEnabled = core.Broker.IsFastTrading;
            });

            // On every change to contract default settings, the handler reads the global default
            // order quantity and the order quantity settings again. It does not use the per-symbol
            // contractSetting.
            settingChanged = (sender, args) =>
            {
                ChartX.DefaultOrderQuantity = core.UserSettings.ContractDefaultSettings.DefaultOrderQuantity;
                ChartX.SetOrderQuantitySettings(core.UserSettings.GetOrderQuantitySettings());
            };

            core.UserSettings.ContractDefaultSettingsChanged += settingChanged;

            // The same values are queued so that the chart starts with them even if no settings
            // change is ever raised.
            onLoadedActions.Enqueue(() =>
            {
                ChartX.DefaultOrderQuantity = core.UserSettings.ContractDefaultSettings.DefaultOrderQuantity;
                ChartX.SetOrderQuantitySettings(core.UserSettings.GetOrderQuantitySettings());
            });

            // Without an explicit count, the chart asks for 500 bars at start.
            StartBarsCount = 500;

            // Init runs last, after ChartX, the commands and the handlers exist.
            Init(core);
        }
        
        /// <summary>
        /// Chart ViewModel constructor
        /// </summary>
        /// <param name="core">Core assembly</param>
        /// <param name="symbol">symbol</param>
        public ChartViewModel(ICore core, string symbol, TimeFrame timeFrame, int startBarsCount)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = core.CurrentCluture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = core.CurrentCluture;

            IndicatorsMenuItems = new ObservableCollection<IMenuItemViewModel>();
            TabType = TabType.Chart;
            isLoaded = true;

            this.core = core;
            ChartX = new ChartX(core)
            {
                Symbol = symbol,
                TimeFrame = timeFrame
            };
            ChartX.StaticYAxis = FxConstants.DefaultChartStaticYAxisEnable;

            // StartBarsCount is set before Init runs.
            StartBarsCount = startBarsCount;

            FastTradingBuyMarket = new Command(() =>
            {
                try
                {
                    VerifyOrder(TradeSide.Buy);
                    core.Broker.PlaceMarketOrder(TradeSide.Buy, Symbol, Quantity);
                }
                catch (Exception ex)
                {
                    logger.Log(LogLevel.Error, ex, "Failed to place the market buy order");
                    MessageDialogViewModel.DisplayMessage(core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_ErrorMsg, ex.Message, MessageBoxButtonEnum.Ok);
                }
            });

            FastTradingSellMarket = new Command(() =>
            {
                try
                {
                    VerifyOrder(TradeSide.Sell);
                    core.Broker.PlaceMarketOrder(TradeSide.Sell, Symbol, Quantity);
                }
                catch (Exception ex)
                {
                    logger.Log(LogLevel.Error, ex, "Failed to place the market sell order");
                    MessageDialogViewModel.DisplayMessage(core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_ErrorMsg, ex.Message, MessageBoxButtonEnum.Ok);
                }
            });
        
            isFastTradingUpdated = (sender, args) =>
            {
                ChartX.StockChartXTheme.FastTradingEnabled = this.core.Broker.IsFastTrading;
                if(this.core.Broker.IsFastTrading)
                    ChartX.SetChartObjectsEditingIsEnable (false);
                else
                    ChartX.SetChartObjectsEditingIsEnable (true);
            };

            core.Broker.IsFastTradingUpdated += isFastTradingUpdated;

            onLoadedActions.Enqueue(() =>
            {
                ChartX.StockChartXTheme.FastTradingEnabled = core.Broker.IsFastTrading;
            });

            // The lookup prefers a stored setting for this symbol. When none is found, it falls
            // back to a default that the user settings generate for the symbol. The Symbol setter
            // uses the same lookup.
            if (!core.UserSettings.GetContractDefaultSettingsDictionary().TryGetValue(symbol, out contractSetting))
                contractSetting = core.UserSettings.GetDefaultContractSetting(symbol);

            settingChanged = (sender, args) =>
            {
                ChartX.DefaultOrderQuantity = core.UserSettings.ContractDefaultSettings.DefaultOrderQuantity;
                ChartX.SetOrderQuantitySettings(core.UserSettings.GetOrderQuantitySettings());
            };

            core.UserSettings.ContractDefaultSettingsChanged += settingChanged;

            onLoadedActions.Enqueue(() =>
            {
                ChartX.DefaultOrderQuantity = core.UserSettings.ContractDefaultSettings.DefaultOrderQuantity;
                ChartX.SetOrderQuantitySettings(core.UserSettings.GetOrderQuantitySettings());
            });

            // The template is only read into savedChartTemplate here. Nothing in this constructor
            // applies it to the chart.
            if (FxConstants.EnableDefaultChartIndicator)
                LoadDefaultIndicator();

            Init(core);
        }

        /// <summary>
        /// A template the user saved in the chart template directory wins over the bundled one. The
        /// bundled template is resolved against the process working directory, so its location
        /// depends on where the process was started. When neither file exists, the result is null.
        /// </summary>
        string GetChartTemplatePath()
        {
            string chartTemplateFile = Path.Combine(Directory.GetCurrentDirectory(), "terminal", "defaultSavedChartTemplate.m4ct");
            string userChartTemplateFile = Path.Combine(core.FolderManager.ChartTemplateDirectory, "saved_1m1_chart_template.m4ct");

            if (File.Exists(userChartTemplateFile))
                return userChartTemplateFile;

            if (File.Exists(chartTemplateFile))
                return chartTemplateFile;

            return null;
        }

        /// <summary>
        /// When no template file is found, nothing is loaded and savedChartTemplate keeps its
        /// previous value.
        /// </summary>
        private void LoadDefaultIndicator()
        {
            string chartPath = GetChartTemplatePath();

            if (!string.IsNullOrEmpty(chartPath))
                savedChartTemplate = LoadTemplate(chartPath);
        }


        /// <summary>
        /// Instrument
        /// </summary>
        public Instrument Instrument
        {
            // Resolved lazily and cached on first use with a non-empty Symbol; the Symbol setter
            // clears the cache. A null result from the provider is retried on the next read.
            get
            {
                if (instrument == null && !string.IsNullOrEmpty(Symbol))
                    instrument = core.DataProvider.GetInstrumentBySymbol(Symbol);

                return instrument;
            }
        }

        /// <summary>
        /// Instrument for formula
        /// </summary>
        public Instrument SubInstrument
        {
            get { return _subInstrument; }
            set
            {
                // Assigning the same reference again returns early, so no change notification is
                // raised.
                if (_subInstrument == value)
                    return;

                _subInstrument = value;
                OnPropertyChanged("SubInstrument");
            }
        }

        /// <summary>
        /// Instrument symbol name
        /// </summary>
        public string Symbol
        {
            get
            {
                return ChartX.Symbol;
            }
            set
            {
                // A symbol that GlobalHelper.EqualsSymbol judges equal to the current one changes
                // nothing. The contract setting and the cached instrument are kept.
                if (GlobalHelper.EqualsSymbol(ChartX.Symbol, value))
                    return;

                // The getter reads ChartX.Symbol, so ChartX is the only store for the value.
                ChartX.Symbol = value;

                // The contract setting follows the new symbol. It uses the stored per-symbol entry
                // when one exists, and otherwise a generated default.
                if (!core.UserSettings.GetContractDefaultSettingsDictionary().TryGetValue(value, out contractSetting))
                    contractSetting = core.UserSettings.GetDefaultContractSetting(value);

                // The cached instrument belongs to the old symbol, so it is cleared before
                // Instrument is announced as changed.
                instrument = null;
                OnPropertyChanged("Instrument");
                OnPropertyChanged("Symbol");
              
            }
        }

        /// <summary>
        /// TimeFrame
        /// </summary>
        public TimeFrame TimeFrame
        {
            get { return ChartX.TimeFrame; }
            set
            {
                // As with Symbol, the value is kept only in ChartX. An unchanged value raises no
                // notification.
                if (ChartX.TimeFrame == value)
                    return;

                ChartX.TimeFrame = value;
                OnPropertyChanged("TimeFrame");
            }
        }

        /// <summary>
        /// Number of bars to load at start
        /// </summary>
        public int StartBarsCount { get; private set; }

        /// <summary>
        /// ChartX
        /// </summary>
        public ChartX ChartX { get; private set; } 

    
        /// <summary>
        /// Settings command
        /// </summary>
        public ICommand SettingsCommand { get; private set; }

        /// <summary>
        /// Export command
        /// </summary>
        public ICommand ExportCommand { get; private set; }

        /// <summary>
        /// Price style command
        /// </summary>
        public RelayCommand<ChartPriceStyle> PriceStyleCommand { get; private set; }

        /// <summary>
        /// Show price style settings command 
        /// </summary>
        public RelayCommand PriceStyleSettingsCommand { get; private set; }

        /// <summary>
        /// TimeFrame command
        /// </summary>
        public RelayCommand<TimeFrame> TimeFrameCommand { get; private set; }

        /// <summary>
        /// ChartObjects command
        /// </summary>
        public ICommand ChartObjectsCommand { get; private set; }

        /// <summary>
        /// Add chart object command
        /// </summary>
        public RelayCommand<GALNOTIA.StockChartX.LineStudies.LineStudy.StudyTypeEnum> AddChartObjectCommand { get; private set; }

        /// <summary>
        /// Remover any of the selected chart drawings command
        /// </summary>
        public ICommand RemoverSelectedChartObjectCommand { get; private set; }
    }
}
