/*
 * Holds the chart view model's persistence and user-action handlers. SaveWorkspace packs the chart
 * template, symbol, bar count, time frame and each serializable chart object into a
 * ChartWorkspace, then serializes it through core. The template methods read and write template
 * files and apply a loaded template's indicators to ChartX. OnCoreInitialized must run once core
 * exists: it subscribes to chart, data provider, broker and settings events, creates the menu and
 * context-menu commands whose actions are mostly the handlers below, builds the indicator menu and
 * loads chart settings. Most handlers first call SetChartWithoutLineMouseMode, and some also call
 * ClearLineStudy, before they act.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.Chart;
using GALNOTIA.Chart.Settings;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.UserSettings;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModels.Helpers;
using zaldeMex.Languages;
using zaldeMex.Settings;
using NLog;
using color = GALNOTIA.Interfaces.UserCode.color;
using GALNOTIA.Chart.ChartDrawings;

namespace GALNOTIA.ViewModels
{
    public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel
    {
        /// <summary>
        /// Builds a ChartWorkspace and serializes it with core.Serializer. The saved template is
        /// _template when it is set, otherwise the live ChartX template. Any exception outside the
        /// per-object loop is logged and turned into a zero-length array, so callers get an empty
        /// result instead of an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] SaveWorkspace()
        {
            try
            {
                var ws = new ChartWorkspace
                {
                    ChartXTemplate = ChartTemplate.Save(_template ?? ChartX.ChartTemplate),
                    Symbol = Symbol,
                    BarsCount = StartBarsCount,
                    TimeFrame = TimeFrame,
                    LastActiveDatetime = LastActiveDateTime
                };

                // Null entries are skipped, and an object whose ToBinary throws is logged and left
                // out, so one drawing that cannot be serialized does not stop the rest of the
                // workspace from saving.
                foreach (var item in ChartX.ChartObjects.Where(item => item != null))
                {
                    byte[] bytes;
                    try
                    {
                        bytes = item.ToBinary();
                    }
                    catch (Exception ex)
                    {
                        logger.Log(LogLevel.Error, ex, "Exception on serializing chart object: for item {0}");
                        continue;
                    }
                    ws.ChartObjects.Add(bytes);
                }

                var bytesWorkspace = core.Serializer.Serialize(ws);
                return bytesWorkspace;

            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, ex, "Exception on saving workspace Chart");
                return new byte[0];
            }
        }
        
        /// <summary>
        /// Opens the chart objects list dialog over a snapshot list of ChartX.ChartObjects, whose
        /// items are matched to each other by Name. When key is null or empty nothing is
        /// preselected. Otherwise the object with that name is preselected, or nothing if no name
        /// matches. Changes are applied only when the dialog returns true: deletions by name first,
        /// then edits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PropertiesForChartObject(string key)
        {
            var chartObjects = ChartX.ChartObjects.Cast<ChartObject>().ToList();

            // The list view model is disposed on leaving this block, including the early return
            // after a cancelled dialog.
            using (ObjectsListViewModel<ChartObject> lvm = new ObjectsListViewModel<ChartObject>(core, chartObjects, (chObj1, chObj2) => chObj1.Name == chObj2.Name))
            {
                if (!String.IsNullOrEmpty(key))
                {
                    lvm.SelectedItem = chartObjects.SingleOrDefault(chObj => chObj.Name == key);
                }

                var dialogResult = core.ViewFactory.ShowDialogView(lvm);

                // A null result counts as a cancel, just like false.
                if (dialogResult != true) return;

                foreach (var item in lvm.ItemsToDelete)
                {
                    ChartX.RemoveChartObject(item.Name);
                }

                foreach (var item in lvm.ItemsToUpdate)
                {
                    ChartX.EditChartObject(item);
                }
            }
        }

        /// <summary>
        /// Reads the file and passes its bytes to ChartTemplate.Load together with the runtime
        /// types of every indicator held by core.CodeManager. A read failure and a null result from
        /// Load each show an error message and return null, so callers only need a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartTemplate LoadTemplate(string templateFile)
        {
            byte[] template;
            try
            {
                template = File.ReadAllBytes(templateFile);
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, ex, "Exception on loading chart template");

                MessageDialogViewModel.DisplayMessage(core, ViewNamesTitles.MSGBOX_ErrorMsg,
                    string.Format(Messages.Failed_OpenChartTemplateFile, ex.Message), MessageBoxButtonEnum.Ok);

                return null;
            }

            var templ = ChartTemplate.Load(template, core.CodeManager.Indicators.Select(i => i.GetType()));

            if (templ == null)
            {
                MessageDialogViewModel.DisplayMessage(core, ViewNamesTitles.MSGBOX_ErrorMsg,
                    Messages.Failed_LoadChartTemplate, MessageBoxButtonEnum.Ok);

                return null;
            }

            return templ;
        }

        /// <summary>
        /// An empty or null path from SelectTemplateFile means nothing was chosen, and the chart is
        /// left untouched. Only a successfully loaded template has its indicators applied to
        /// ChartX.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadTemplate()
        {
            string templateFile = SelectTemplateFile();

            if (string.IsNullOrEmpty(templateFile)) return;

            var template = LoadTemplate(templateFile);
            if (template != null)
            {
                ChartX.SetChartTemplateIndicators(template);
            }
        }

        /// <summary>
        /// Writes the live ChartX template to the given path, overwriting any existing file. Unlike
        /// SaveWorkspace, it does not use _template. A failure while serializing or writing is
        /// logged and shown as an error message, not thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveTemplate(string templateFile)
        {
            try
            {
                var bytes = ChartTemplate.Save(ChartX.ChartTemplate);
                File.WriteAllBytes(templateFile, bytes);
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, ex, "Exception on saving chart template");

                MessageDialogViewModel.DisplayMessage(core, ViewNamesTitles.MSGBOX_ErrorMsg, 
                    string.Format(Messages.Failed_SaveChartTemplateFile, ex.Message), MessageBoxButtonEnum.Ok);
            }
        }

        /// <summary>
        /// Always targets default.template inside core's chart template folder, so each call
        /// replaces the previously saved default template.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveTemplate()
        {
            var templateFile = Path.Combine(core.FolderManager.ChartTemplateDirectory, "default.template");

            if (string.IsNullOrEmpty(templateFile)) return;

            SaveTemplate(templateFile);
        }

        #region Events handlers

        /// <summary>
        /// Runs once the core is available. It hooks chart, data and broker events, builds every
        /// menu command, and loads chart settings. The commands are created here because their
        /// actions depend on core.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCoreInitialized(ICore core)
        {
            _swapped = false;

            ChartX.ChartLoaded += OnChartLoaded;
            ChartX.ChartObjectDoubleClicked += OnChartObjectDoubleClicked;
            // A press on the chart makes it the main window's active chart.
            ChartX.PreviewMouseDown += (sender, e) => OnMouseDown();

            // The data provider, broker and settings handlers are attached here, so their events
            // reach this chart only after core has been initialized.
            core.DataProvider.HistoryReady += OnHistoryReady;
            core.DataProvider.NewQuote += OnNewQuote;

            core.Broker.OpenPositionsUpdated += BrokerOpenPositionsUpdated;
            core.Broker.ExistingOrdersUpdated += BrokerExistingOrdersUpdated;
            core.Broker.MarketEventRecordUpdateEvent += DataProviderOnEventDataReceived;

            core.Settings.PriceThemeChanged += SettingsPriceThemeChanged;


            ResetContextMenuHistoryRecords();


            Name = Title;

            // Inside these can-execute lambdas, core is the method parameter, which shadows the
            // field, so each lambda tests the value passed to this call.
            SettingsCommand = new RelayCommand(EditChartSettings, () => core != null);

            ExportCommand = new RelayCommand(ExportChartReport, () => core != null);

            PriceStyleCommand = new RelayCommand<ChartPriceStyle>(ChangePriceStyle, style => core != null);

            PriceStyleSettingsCommand = new RelayCommand(EditPriceStyle, () => core != null);

            TimeFrameCommand = new RelayCommand<TimeFrame>(ChangeTimeFrame, interval => core != null);

            ChartObjectsCommand = new RelayCommand(() => PropertiesForChartObject(null), () => core != null);

            AddChartObjectCommand = new RelayCommand<LineStudy.StudyTypeEnum>(AddChartObject, type => core != null);

            // Both removal commands are enabled only while ChartX has a selected chart object.
            RemoverSelectedChartObjectCommand = new RelayCommand(RemoveSelectedLineStudies, () => ChartX.SelectedChartObject != null);

            RemoveAllChartObjectsCommand = new RelayCommand(RemoveAllChartObjects, () => ChartX.SelectedChartObject != null);

            // Enabled when the chart shows any indicator or when core.CodeManager holds any
            // indicator.
            RemoveAllIndicatorsCommand = new RelayCommand(RemoveAllIndicators, () => ChartX.Indicators.Count > 0 || core.CodeManager.Indicators.Count > 0);

            IndicatorsCommand = new RelayCommand(ShowIndicators, () => ChartX != null);

            ExpertAdvisorsCommand = new RelayCommand(ShowExpertAdvisors, () => core != null);

            RefreshCommand = new RelayCommand(RefreshChart, () => core != null);

            SaveImageCommand = new RelayCommand(SaveImage, () => core != null);

            PrintCommand = new RelayCommand(PrintChart, () => core != null);

            LoadTemplateCommand = new RelayCommand(LoadChartTemplateForCurrentChart, () => core != null);

            SaveTemplateCommand = new RelayCommand(SaveChartTemplateForCurrentChart, () => core != null);

            // The four drawing commands pass an arrow code and a colour to AddArrow: 233 and 234
            // for the up and down arrows, 82 and 83 for the buy and sell symbols. AddArrow uses
            // the colour only under the Mid price theme.
            DrawUpArrow = new RelayCommand(() => AddArrow(233, Colors.Green), () => core != null);

            DrawDownArrow = new RelayCommand(() => AddArrow(234, Colors.Red), () => core != null);

            DrawBuySymbol = new RelayCommand(() => AddArrow(82, Colors.Green), () => core != null);

            DrawSellSymbol = new RelayCommand(() => AddArrow(83, Colors.Red), () => core != null);

            ResetZoomCommand = new RelayCommand(ResetZoom, () => core != null);

            ResetChartCommand = new RelayCommand(ResetChart, () => core != null);

            CompareChartCommand = new RelayCommand(CompareChart, () => core != null);

            OnClickMarketBuyContextMenuItem = new Command(() => Buy(), () => core != null);

            OnClickMarketSellContextMenuItem = new Command(() => Sell(), () => core != null);

            OnClickLimitStopBuyContextMenuItem = new Command(() => PlaceLimitStopOrderBuy(), () => core != null);

            OnClickLimitStopSellContextMenuItem = new Command(() => PlaceLimitStopOrderSell(), () => core != null);

            OnClickLiuidatePositionContextMenuItem = new Command(ShowMultipleLiquidation, () => core != null);

            OnClickTradeRecordContextMenuItem = new Command(ShowTradeRecord, () => core != null);

            OnClickEditPendingOrderContextMenuItem = new Command(ModifySelectedOrder, () => core != null);

            OnClickDeletePendingOrderContextMenuItem = new Command(DeleteSelectedOrder, () => core != null);


            // The indicator menu is built here because it reads core.CodeManager.
            RefreshIndicatorsMenuItems();


            core.DataProvider.ConnectionStatusChanged += onDataProviderConnectionChanged;


            // Chart settings saved as XML in core.Settings take priority. Without them, defaults
            // are derived from the current price theme and colour theme.
            if (core.Settings.ChartSettings != null)
                _chartSettings = Helpers.SerializerHelper.XmlDeserialize<ChartSettings>(core.Settings.ChartSettings);
            else
                _chartSettings = ChartSettings.GetChartSettings(core.Settings.PriceTheme, core.Settings.ColorTheme);

            // SetSelectedInstrument runs only when a non-blank symbol is already set.
            if (!(string.IsNullOrWhiteSpace(Symbol)))
                SetSelectedInstrument();

        }

        /// <summary>
        /// Rebuilds the indicators menu from scratch, sorted by DisplayName, and gives every entry
        /// CreateIndicator as its action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshIndicatorsMenuItems()
        {
            IndicatorsMenuItems.Clear();

            var indicators = core.CodeManager.Indicators.OrderBy(ind => ind.DisplayName);

            foreach (var indicator in indicators)
            {
                IndicatorsMenuItems.Add(new MenuItemViewModel<IIndicator>(indicator, indicator.DisplayName, CreateIndicator));
            }
        }

        /// <summary>
        /// Asks core.CodeManager for a new instance based on the menu's indicator and adds that
        /// instance to the chart. A null result adds nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateIndicator(IIndicator indicator)
        {
            var copy = core.CodeManager.CreateIndicator(indicator);
            if (copy != null)
            {
                AddIndicator(copy);
            }
        }

        /// <summary>
        /// Recolours a drawing from the given theme. Arrows with code 233 take the positive brush,
        /// and arrows with any other code take the negative brush. ChartText with the description
        /// "Buy" takes the positive brush and "Sell" takes the negative brush. Other text and other
        /// object types are left unchanged. Both brushes are cast to SolidColorBrush, so the theme
        /// must supply that brush type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetHistoryObjectColors(ChartObject drawing, PriceTheme prTheme)
        {
            if (drawing is ChartArrow)
            {
                var arrow = (ChartArrow)drawing;
                if (arrow.ArrowCode == 233)
                {
                    arrow.Color = (color)((SolidColorBrush)prTheme.PositiveNumberBrush).Color;
                }
                else
                {
                    arrow.Color = (color)((SolidColorBrush)prTheme.NegativeNumberBrush).Color;
                }
            }
            else if (drawing is ChartText)
            {
                var txt = (ChartText)drawing;
                if (txt.Description == "Buy")
                {
                    txt.Color = (color)((SolidColorBrush)prTheme.PositiveNumberBrush).Color;

                }
                else if (txt.Description == "Sell")
                {
                    txt.Color = (color)((SolidColorBrush)prTheme.NegativeNumberBrush).Color;
                }
            }
        }

        /// <summary>
        /// Runs when the price theme setting changes. It iterates a copied list of
        /// ChartX.ChartObjects, recolours each drawing and then passes it to EditChartObject.
        /// EditChartObject is called for every object, even those ResetHistoryObjectColors left as
        /// they were.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SettingsPriceThemeChanged(object sender, GALNOTIA.Common.EventArgs<PriceThemeEnum> e)
        {
            var prTheme = PriceTheme.GetTheme(e.Value);

            var objList = ChartX.ChartObjects.Cast<ChartObject>().ToList();
            foreach (var drawing in objList)
            {
                ResetHistoryObjectColors(drawing, prTheme);
                ChartX.EditChartObject(drawing);
            }
        }

        /// <summary>
        /// Acts on the first ChartLoaded only, because it unsubscribes itself before doing anything
        /// else. After setting _isLoaded, it drains queueOnChartLoaded and starts each queued
        /// action as its own Task on the current task scheduler. None of these tasks is awaited, so
        /// the actions can overlap and may finish after this handler returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChartLoaded(object sender, EventArgs ev)
        {
            ChartX.ChartLoaded -= OnChartLoaded;
            _isLoaded = true;
            while (queueOnChartLoaded.Count != 0)
            {
                var task = new Task(queueOnChartLoaded.Dequeue());
                task.Start();
            }
        }

        /// <summary>
        /// A double-click opens the chart objects dialog with the clicked object preselected by
        /// name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChartObjectDoubleClicked(object sender, GALNOTIA.StockChartX.EventArgs<ChartObject> ev)
        {
            PropertiesForChartObject(ev.Data.Name);
        }

        /// <summary>
        /// Takes a snapshot of the chart's indicators before showing the confirmation dialog, then
        /// deletes exactly that snapshot once the user confirms. Declining removes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveAllIndicators()
        {
            SetChartWithoutLineMouseMode();

            // OfType keeps only entries that implement IIndicator, so other entries in
            // ChartX.Indicators are never deleted here.
            var indicators = ChartX.Indicators.OfType<IIndicator>().ToList();

            using (var confirmationDialog = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE,
                Messages.RemoveAllIndicatorsConfirmationMessage, true))
            {
                var result = mFViewModelBase.DisplayViewAndWait(core, confirmationDialog);

                if (!result) return;

                foreach (var indicator in indicators)
                {
                    ChartX.DeleteIndicator(indicator);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowIndicators()
        {
            SetChartWithoutLineMouseMode();
            // Unlike ShowExpertAdvisors, this handler also clears the current line study before
            // opening the list.
            ClearLineStudy();

            ShowIndicatorsList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowExpertAdvisors()
        {
            SetChartWithoutLineMouseMode();

            ShowExpertAdvisorsList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshChart()
        {
            SetChartWithoutLineMouseMode();

            ChartX.Update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveImage()
        {
            SetChartWithoutLineMouseMode();

            // The save dialog opens in core's main directory with a PNG filter. A null or empty
            // path means the user cancelled.
            var path = core.ViewFactory.ShowSaveFileDialog("PNG Image|*.png", core.FolderManager.MainDirectory);

            if (string.IsNullOrEmpty(path)) return;

            ChartX.SaveAsImage(path);
        }

        /// <summary>
        /// Renders the chart to an image only after the print dialog is accepted. The image is
        /// stretched to the full printable width and height from origin 0,0, so its aspect ratio is
        /// not kept, and it is printed under the job name "Chart".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrintChart()
        {
            SetChartWithoutLineMouseMode();

            var printDialog = new PrintDialog();
            var showDialog = printDialog.ShowDialog();
            if (showDialog != true) return;

            var image = ChartX.GetImage();

            var drawVisual = new DrawingVisual();
            using (var ctx = drawVisual.RenderOpen())
            {
                ctx.DrawImage(image.Source, 
                    new System.Windows.Rect {Width = printDialog.PrintableAreaWidth, Height = printDialog.PrintableAreaHeight});
                ctx.Close();
            }

            printDialog.PrintVisual(drawVisual, "Chart");
        }

        /// <summary>
        /// Lets the user pick a second instrument from the data provider's chart instruments,
        /// excluding the chart's own Instrument. When the pick is accepted, it removes the previous
        /// comparison series if any, sets SubInstrument, requests its history, hides positions and
        /// sets IsComparing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareChart()
        {
            SetChartWithoutLineMouseMode();
            ClearLineStudy();

            var dataSource = new System.Collections.Generic.List<Instrument>
            {
                Instrument
            };

            // Except removes the current Instrument from the candidates, so the chart cannot be
            // compared with itself.
            ChartCompareSelectionViewModel selectionViewModel = new ChartCompareSelectionViewModel(core, core.DataProvider.ChartInstruments.Except(dataSource).ToList());

            bool? result;
            try
            {
                result = core.ViewFactory.ShowDialogView(selectionViewModel);
                if (result != true)
                {
                    return;
                }

                if (SubInstrument != null)
                {
                    ChartX.RemoveSeries(SubInstrument.Symbol);
                }

                SubInstrument = core.DataProvider.GetInstrumentBySymbol(selectionViewModel.SelectedSymbol);
                RequestHistory();
                ShowPosition = false;
                IsComparing = true;
            }
            finally
            {
                // The selection view model is disposed here whether the dialog was accepted,
                // cancelled or threw.
                selectionViewModel?.Dispose();
            }
        }

        /// <summary>
        /// Does nothing without a SubInstrument. Otherwise every call creates a fresh GUID token,
        /// stores it in _compareHistoryToken in place of any earlier one, subscribes to the
        /// sub-instrument's symbol and requests StartBarsCount bars of its history at the chart's
        /// TimeFrame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestHistory()
        {
            if (SubInstrument != null)
            {
                _compareHistoryToken = Guid.NewGuid().ToString();
                core.DataProvider.Subscribe(SubInstrument.Symbol);
                core.DataProvider.GetHistory(_compareHistoryToken, SubInstrument.Symbol, TimeFrame, StartBarsCount);
            }
        }

        /// <summary>
        /// Menu entry point: leaves line-drawing mouse mode, then saves to the default template
        /// file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveChartTemplateForCurrentChart()
        {
            SetChartWithoutLineMouseMode();

            SaveTemplate();
        }

        /// <summary>
        /// Menu entry point: leaves line-drawing mouse mode, then lets the user pick a template and
        /// applies its indicators.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadChartTemplateForCurrentChart()
        {
            SetChartWithoutLineMouseMode();

            LoadTemplate();
        }

        #endregion

        /// <summary>
        /// Adds an arrow only while an arrow or buy/sell symbol tool is selected on the chart.
        /// Otherwise it clears the line study and returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddArrow(int arrowCode, Color positiveOrNegativeColor)
        {
            SetChartWithoutLineMouseMode();

            if (!ChartX.UpArrowSelected && !ChartX.DownArrowSelected && !ChartX.BuySymbolSelected && !ChartX.SellSymbolSelected)
            {
                ClearLineStudy();
                return;
            }

            var arrow = new ChartArrow(24);
            arrow.InitializeForDrawing();

            // Colour rule: under the Mid price theme the passed colour is used. Under any other
            // theme, code 233 becomes red and every other code becomes green, and the passed
            // colour is ignored. For example, DrawUpArrow passes 233 with green, which ends up
            // green under Mid and red under any other theme.
            arrow.ArrowCode = arrowCode;

            if (core.Settings.PriceTheme != PriceThemeEnum.Mid)
            {
                if (arrowCode == 233)
                {
                    arrow.Color = (color)Colors.Red;
                }
                else
                {
                    arrow.Color = (color)Colors.Green;
                }
            }
            else
            {
                arrow.Color = (color)positiveOrNegativeColor;
            }



            ChartX.AddUserChartObject(arrow);
        }
    }
}
