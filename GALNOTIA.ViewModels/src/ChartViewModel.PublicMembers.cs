namespace GALNOTIA.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using GALNOTIA.Chart;
    using GALNOTIA.Chart.ChartDrawings;
    using GALNOTIA.Chart.Properties;
    using GALNOTIA.Chart.Settings;
    using GALNOTIA.Common.Classes;
    using GALNOTIA.Common.Enums;
    using GALNOTIA.Interfaces.UserCode;
    using GALNOTIA.MVVM;
    using GALNOTIA.StockChartX;
    using GALNOTIA.StockChartX.LineStudies;
    using GALNOTIA.UserSettings;
    using GALNOTIA.ViewModelInterfaces;
    using GALNOTIA.Views;
    using zaldeMex.Languages;
    using zaldeMex.Settings;
    using NLog;

    /// <summary>
    ///     <para>Represents <see cref="ChartViewModel" /></para>
    /// </summary>
    public partial class ChartViewModel : LayoutElementViewModel, IChartViewModel
    {
        #region Properties

        /// <summary>
        ///     <para>Gets the remove all chart objects command</para>
        /// </summary>
        public ICommand RemoveAllChartObjectsCommand
        {
            get => this._removeAllChartObjectsCommand;
            private set => this._removeAllChartObjectsCommand = value;
        }

        /// <summary>
        ///     <para>Gets the remove all indicators command</para>
        /// </summary>
        public ICommand RemoveAllIndicatorsCommand
        {
            get => this._removeAllIndicatorsCommand;
            private set => this._removeAllIndicatorsCommand = value;
        }

        /// <summary>
        /// <para>Gets the indicators command</para>
        /// </summary>
        /// <remarks>
        /// <value>The indicators command.</value>
        /// </remarks>
        public ICommand IndicatorsCommand
        {
            get => this._indicatorsCommand;
            private set => this._indicatorsCommand = value;
        }

        /// <summary>
        /// <para>Gets the expert advisors command</para>
        /// </summary>
        /// <remarks>
        /// <value>The expert advisors command.</value>
        /// </remarks>
        public ICommand ExpertAdvisorsCommand
        {
            get => this._expertAdvisorsCommand;
            private set => this._expertAdvisorsCommand = value;
        }

        /// <summary>
        /// <para>Gets the refresh command</para>
        /// </summary>
        /// <remarks>
        /// <value>The refresh command.</value>
        /// </remarks>
        public ICommand RefreshCommand
        {
            get => this._refreshCommand;
            private set => this._refreshCommand = value;
        }

        /// <summary>
        ///     <para>Gets the reset zoom command</para>
        /// </summary>
        public ICommand ResetZoomCommand
        {
            get => this._resetZoomCommand;
            private set => this._resetZoomCommand = value;
        }

        /// <summary>
        ///     <para>Gets the reset chart command</para>
        /// </summary>
        public ICommand ResetChartCommand
        {
            get => this._resetChartCommand;
            private set => this._resetChartCommand = value;
        }

        /// <summary>
        ///     <para>Gets the compare chart command</para>
        /// </summary>
        public ICommand CompareChartCommand
        {
            get => this._compareChartCommand;
            private set => this._compareChartCommand = value;
        }

        /// <summary>
        ///     <para>Gets the show position command</para>
        /// </summary>
        public ICommand ShowPositionCommand
        {
            get => this._showPositionCommand;
            private set => this._showPositionCommand = value;
        }

        /// <summary>
        ///     <para>Gets the save image command</para>
        /// </summary>
        public ICommand SaveImageCommand
        {
            get => this._saveImageCommand;
            private set => this._saveImageCommand = value;
        }

        /// <summary>
        ///     <para>Gets the print command</para>
        /// </summary>
        public ICommand PrintCommand
        {
            get => this._printCommand;
            private set => this._printCommand = value;
        }

        /// <summary>
        ///     <para>Gets the load template command</para>
        /// </summary>
        public ICommand LoadTemplateCommand
        {
            get => this._loadTemplateCommand;
            private set => this._loadTemplateCommand = value;
        }

        /// <summary>
        ///     <para>Gets the save template command</para>
        /// </summary>
        public ICommand SaveTemplateCommand
        {
            get => this._saveTemplateCommand;
            private set => this._saveTemplateCommand = value;
        }

        /// <summary>
        /// <para>Gets the draw up arrow</para>
        /// </summary>
        /// <remarks>
        /// <value>The draw up arrow.</value>
        /// </remarks>
        public ICommand DrawUpArrow
        {
            get => this._drawUpArrow;
            private set => this._drawUpArrow = value;
        }

        /// <summary>
        /// <para>Gets the draw down arrow</para>
        /// </summary>
        /// <remarks>
        /// <value>The draw down arrow.</value>
        /// </remarks>
        public ICommand DrawDownArrow
        {
            get => this._drawDownArrow;
            private set => this._drawDownArrow = value;
        }

        /// <summary>
        /// <para>Gets the draw buy symbol</para>
        /// </summary>
        /// <remarks>
        /// <value>The draw buy symbol.</value>
        /// </remarks>
        public ICommand DrawBuySymbol
        {
            get => this._drawBuySymbol;
            private set => this._drawBuySymbol = value;
        }

        /// <summary>
        /// <para>Gets the draw sell symbol</para>
        /// </summary>
        /// <remarks>
        /// <value>The draw sell symbol.</value>
        /// </remarks>
        public ICommand DrawSellSymbol
        {
            get => this._drawSellSymbol;
            private set => this._drawSellSymbol = value;
        }

        /// <summary>
        /// <para>Gets the fast trading buy market</para>
        /// </summary>
        /// <remarks>
        /// <value>The fast trading buy market.</value>
        /// </remarks>
        public ICommand FastTradingBuyMarket
        {
            get => this._fastTradingBuyMarket;
            private set => this._fastTradingBuyMarket = value;
        }

        /// <summary>
        /// <para>Gets the fast trading sell market</para>
        /// </summary>
        /// <remarks>
        /// <value>The fast trading sell market.</value>
        /// </remarks>
        public ICommand FastTradingSellMarket
        {
            get => this._fastTradingSellMarket;
            private set => this._fastTradingSellMarket = value;
        }

        /// <summary>
        ///     <para>Gets the indicators menu items</para>
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> IndicatorsMenuItems
        {
            get => this._indicatorsMenuItems;
            private set => this._indicatorsMenuItems = value;
        }

        /// <summary>
        ///     <para>Gets the lot size text</para>
        /// </summary>
        public string LotSizeText =>
            this.contractSetting == null ? "" : this.contractSetting.LotSize.ToString(this.contractSetting.LotStringFormat);

        /// <summary>
        ///     <para>Gets or sets a value indicating whether show crosshairs</para>
        /// </summary>
        public bool ShowCrossHairs
        {
            get =>
                this.ChartX.CrossHairs;
            set
            {
                if (value.Equals(this.ChartX.CrossHairs))
                {
                    return;
                }

                this.ChartX.CrossHairs = value;
                this.OnPropertyChanged("ShowCrossHairs");
            }
        }

        /// <summary>
        ///     <para>Gets or sets a value indicating whether show position</para>
        /// </summary>
        public bool ShowPosition
        {
            get =>
                this._showPosition;
            set
            {
                if (value.Equals(this._showPosition))
                {
                    return;
                }

                this._showPosition = value;
                this.OnPropertyChanged("ShowPosition");
            }
        }

        /// <summary>
        ///     <para>Gets a value indicating whether disable position</para>
        /// </summary>
        public bool DisablePosition => this.SubInstrument != null;

        /// <summary>
        ///     <para>Gets or sets a value indicating whether static y axis</para>
        /// </summary>
        public bool StaticYAxis
        {
            get =>
                this.ChartX.StaticYAxis;
            set
            {
                if (value.Equals(this.ChartX.StaticYAxis))
                {
                    return;
                }

                this.ChartX.StaticYAxis = value;
                this.OnPropertyChanged("StaticYAxis");
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     <para>Run zoom in operation</para>
        /// </summary>
        public void ZoomIn()
        {
            // Any drawing still being placed is finished and the active drawing tool is cleared
            // before the view changes, so a half-drawn object is not left tied to the old scale.
            this.SetChartWithoutLineMouseMode();
            this.ClearLineStudy();
            // Zooms by a tenth of the loaded bars, truncated toward zero. With 250 records the
            // step is 25 bars; with fewer than 10 records the step is 0.
            this.ChartX.ZoomIn((int)(this.ChartX.RecordCount * 0.1));
            // Zooming is followed by a jump to the last bar, so the newest prices stay in view
            // after the visible range changes.
            this.ChartX.MoveToLastBar();
        }

        /// <summary>
        ///     <para>Run zoom out operation</para>
        /// </summary>
        public void ZoomOut()
        {
            this.SetChartWithoutLineMouseMode();
            this.ClearLineStudy();
            this.ChartX.ZoomOut((int)(this.ChartX.RecordCount * 0.1));
            this.ChartX.MoveToLastBar();
        }

        /// <summary>
        ///     <para>Run reset zoom operation</para>
        /// </summary>
        public void ResetZoom()
        {
            this.SetChartWithoutLineMouseMode();
            this.ClearLineStudy();
            this.ChartX.ResetZoom();
            // Each panel has its own Y scale, so every panel index from 0 to PanelsCount - 1 is
            // reset. Without this loop, indicator panels would keep their old vertical zoom.
            for (int i = 0; i < this.ChartX.PanelsCount; i++)
            {
                this.ChartX.ResetYScale(i);
            }

            // One redraw after all panels are reset, rather than one per panel.
            this.ChartX.Update();
        }

        /// <summary>
        ///     <para>Run chart reset operation</para>
        /// </summary>
        public void ResetChart()
        {
            this.SetChartWithoutLineMouseMode();
            this.ClearLineStudy();
            // The list is copied with ToList before any deletion, so DeleteIndicator does not
            // change the collection while it is being walked. Indicators marked IsChartHolder are
            // left out and are never deleted here.
            var indicators = (from IIndicator i in this.ChartX.Indicators
                              where i.IsChartHolder == false
                              select i).ToList();
            using (var confirmationViewModel = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE, Messages.ResetChartConfirmationMessage, true))
            {
                // The confirmation is modal. The indicator list was taken before it opened, so
                // indicators added while it was shown are not deleted.
                var result = mFViewModelBase.DisplayViewAndWait(this.core, confirmationViewModel);
                // Cancelling the confirmation leaves indicators, drawings, the compared series and
                // the zoom all unchanged, because the method returns before any of them is
                // touched.
                if (result == false)
                {
                    return;
                }

                foreach (var indicator in indicators)
                {
                    this.ChartX.DeleteIndicator(indicator);
                }

                this.ChartX.RemoveAllChartObject();
            }

            // The compared symbol is removed only after the user has confirmed. DisablePosition
            // and IsComparing follow SubInstrument, so it is cleared together with the return to
            // left scale alignment.
            if (this.SubInstrument != null)
            {
                this.ChartX.RemoveSeries(this.SubInstrument.Symbol);
                this.SubInstrument = null;
                this.ChartX.ScaleAlignment = ScaleAlignmentTypeEnum.LeftAlignment;
                this.IsComparing = false;
            }

            // The zoom reset runs last so that the Y scales are rebuilt for the panels that remain
            // after the deletions.
            this.ResetZoom();
        }

        /// <summary>
        ///     <para>Run save chart template operation</para>
        /// </summary>
        public void SaveChartTemplate()
        {
            this.SaveTemplate();
        }

        /// <summary>
        ///     <para>Run load chart template operation</para>
        /// </summary>
        public void LoadChartTemplate()
        {
            this.LoadTemplate();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     <para>Gets a value indicating whether chart isloading</para>
        /// </summary>
        public bool IsChartLoading
        {
            get => this._isChartLoading;
            private set
            {
                if (this._isChartLoading == value)
                {
                    return;
                }

                this._isChartLoading = value;
                this.OnPropertyChanged("IsChartLoading");
            }
        }

        /// <summary>
        ///     <para>Gets or sets a value indicating whether is open</para>
        /// </summary>
        public bool IsOpen
        {
            get => this._isOpen;
            private set
            {
                if (this._isOpen == value)
                {
                    return;
                }

                this._isOpen = value;
                this.OnPropertyChanged("IsOpen");
            }
        }

        /// <summary>
        ///     <para>Gets or sets a value indicating whether is comparing</para>
        /// </summary>
        public bool IsComparing
        {
            get => this._isComparing;
            private set
            {
                if (this._isComparing == value)
                {
                    return;
                }

                this._isComparing = value;
                this.OnPropertyChanged("IsComparing");
            }
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowIndicatorsList()
        {
            var indicatorsCollection = this.ChartX.Indicators;
            // IsChartHolder indicators are filtered out, so the user can neither edit nor delete
            // them from this list.
            var indicators = (from indicator in indicatorsCollection.OfType<IIndicator>()
                              where indicator.IsChartHolder == false
                              select indicator).ToList();
            // Items are matched by ID with IsEqualTo, so an edited copy maps back to the indicator
            // on the chart.
            using (var itemsListViewModel = new ObjectsListViewModel<IIndicator>(this.core, indicators, (left, right) => left.ID.IsEqualTo(right.ID)))
            {
                var result = this.core.ViewFactory.ShowDialogView(itemsListViewModel);
                // A null dialog result, which happens when the window is closed without a choice,
                // is treated like Cancel. Only an explicit true applies the changes.
                if (result.GetValueOrDefault() == false || result.HasValue == false)
                {
                    return;
                }

                // Deletions are applied before updates. An item listed in both is removed first,
                // and the edit is then passed for an item that is no longer on the chart.
                foreach (var item in itemsListViewModel.ItemsToDelete)
                {
                    this.ChartX.DeleteIndicator(item);
                }

                foreach (var item in itemsListViewModel.ItemsToUpdate)
                {
                    this.ChartX.EditIndicator(item);
                }
            }
        }

        /// <summary>
        /// <para>Shows the expert advisors list</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowExpertAdvisorsList()
        {
            var expertAdvisorsListView = this.ChartX.ExpertAdvisors;
            var expertAdvisors = (from expertAdvisor in expertAdvisorsListView.OfType<IExpertAdvisor>()
                                  select expertAdvisor).ToList();
            // Here the items are compared with ==, not IsEqualTo as in the indicator list.
            using (var itemsListViewModel = new ObjectsListViewModel<IExpertAdvisor>(this.core, expertAdvisors, (left, right) => left.Id == right.Id))
            {
                var result = this.core.ViewFactory.ShowDialogView(itemsListViewModel);
                if (result.GetValueOrDefault() == false || result.HasValue == false)
                {
                    return;
                }

                foreach (var item in itemsListViewModel.ItemsToDelete)
                {
                    // Expert advisors are deleted by ID, while indicators are deleted by object
                    // reference.
                    this.ChartX.DeleteExpertAdvisor(item.Id);
                }

                foreach (var item in itemsListViewModel.ItemsToUpdate)
                {
                    this.ChartX.EditExpertAdvisor(item);
                }
            }
        }

        /// <summary>
        /// <para>Shows the chart objects list</para>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowChartObjectsList()
        {
            this.ShowChartObjectsList(null);
        }

        /// <summary>
        /// <para>Executes the Add Script operation</para>
        /// </summary>
        /// <param name="script">
        /// <para>The script</para>
        /// <value>The script.</value>
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>The script</para>
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddScript([NotNull] IScript script)
        {
            // A null argument throws at once, before any dialog is shown.
            if (script == null)
            {
                throw new ArgumentNullException(nameof(script));
            }

            // The script is added only after its settings dialog returns true. The view model is
            // disposed before AddScript runs, so the script keeps whatever values the dialog wrote
            // into it.
            using (var scrpitsViewModel = new SettingsViewModel(script))
            {
                var dialogResult = this.core.ViewFactory.ShowDialogView(scrpitsViewModel);
                if (dialogResult.GetValueOrDefault() == false || dialogResult.HasValue == false)
                {
                    return;
                }
            }

            this.ChartX.AddScript(script);
        }

        /// <summary>
        /// <para>Executes the Add Indicator operation</para>
        /// </summary>
        /// <param name="indicator">
        /// <para>The indicator</para>
        /// <value>The indicator.</value>
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>The indicator</para>
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddIndicator([NotNull] IIndicator indicator)
        {
            if (indicator == null)
            {
                throw new ArgumentNullException(nameof(indicator));
            }

            using (var indicatorsViewModel = new SettingsViewModel(indicator))
            {
                var dialogResult = this.core.ViewFactory.ShowDialogView(indicatorsViewModel);
                if (dialogResult.GetValueOrDefault() == false || dialogResult.HasValue == false)
                {
                    return;
                }
            }

            this.ChartX.AddIndicator(indicator);
        }

        /// <summary>
        /// <para>Executes the Add Expert Advisor operation</para>
        /// </summary>
        /// <param name="ea">
        /// <para>The ea</para>
        /// <value>The ea.</value>
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>The ea</para>
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddExpertAdvisor([NotNull] IExpertAdvisor ea)
        {
            if (ea == null)
            {
                throw new ArgumentNullException(nameof(ea));
            }

            using (var expertAdvisor = new SettingsViewModel(ea))
            {
                var dialogResult = this.core.ViewFactory.ShowDialogView(expertAdvisor);
                if (dialogResult.GetValueOrDefault() == false || dialogResult.HasValue == false)
                {
                    return;
                }
            }

            this.ChartX.AddExpertAdvisor(ea);
        }

        /// <summary>
        /// <para>Adds a chart object</para>
        /// </summary>
        /// <param name="studyType">
        /// <para>Type of the study</para>
        /// <value>The type of the study.</value>
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddChartObject(LineStudy.StudyTypeEnum studyType)
        {
            // Any drawing in progress is finished first, so switching tools never leaves two
            // objects open at once.
            this.SetChartWithoutLineMouseMode();

            // Choosing the tool that is already active acts as a toggle: it clears the tool and
            // creates no object.
            if (studyType == this.ChartX.SelectedLineStudyType)
            {
                this.ClearLineStudy();
                return;
            }

            // The window is made active so that the following mouse input goes to this chart.
            if (!this.IsActive)
            {
                this.IsActive = true;
            }

            var chartObjectType = ChartObject.GetObjectTypeByStudyType(studyType);

            var chartObject = (ChartObject)Activator.CreateInstance(chartObjectType);
            chartObject.InitializeForDrawing();
            // The color index is the current object count, so each new drawing gets the next color
            // in the sequence. With no objects the index is 0.
            chartObject.Color = CreateColor(this.ChartX.ChartObjects.Count());

            // The tool type is set before the text dialog opens. If that dialog is cancelled, the
            // tool is put back to Cursor so that no text tool stays armed.
            this.ChartX.SelectedLineStudyType = studyType;

            // Only text objects need their settings, such as the text itself, before placement.
            // Other drawings are placed straight away with default settings.
            if (chartObjectType == typeof(ChartText))
            {
                using (var settingsViewModel = new SettingsViewModel(chartObject))
                {
                    var dialogResult = this.core.ViewFactory.ShowDialogView(settingsViewModel);
                    if (dialogResult.GetValueOrDefault() == false || dialogResult.HasValue == false)
                    {
                        this.ChartX.SelectedLineStudyType = LineStudy.StudyTypeEnum.Cursor;
                        return;
                    }
                }
            }

            this.ChartX.AddUserChartObject(chartObject);
        }

        /// <summary>
        /// <para>Executes the Load Workspace operation</para>
        /// </summary>
        /// <param name="data">
        /// <para>The data</para>
        /// <value>The data.</value>
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadWorkspace(byte[] data)
        {
            // A workspace that deserializes to null is logged as a warning and ignored, leaving
            // the chart's current state in place.
            var chartWorkspace = this.core.Serializer.Deserialize<ChartWorkspace>(data);

            if (chartWorkspace == null)
            {
                logger.Warn("Loaded workspace is null");
                return;
            }

            // Load chartx template
            this.loadChartTemplatePendingData = ChartTemplate.Load(chartWorkspace.ChartXTemplate, this.core.CodeManager.Indicators.Select(a => a.GetType()));
            this.Symbol = chartWorkspace.Symbol;
            this.TimeFrame = chartWorkspace.TimeFrame;
            this.StartBarsCount = chartWorkspace.BarsCount;
            // The same value is stored twice: LastActiveDateTime may change later, while
            // SavedLastActiveDatetime keeps the value that was loaded.
            this.LastActiveDateTime = chartWorkspace.LastActiveDatetime;
            this.SavedLastActiveDatetime = chartWorkspace.LastActiveDatetime;
            // The title is built only after Symbol and TimeFrame are set, because it is derived
            // from them.
            this.SetTitles();

            // Prepare objects
            this._cachedChartObjects = new List<ChartObject>();
            // The price theme is looked up once, outside the loop, and is used to recolor every
            // restored drawing so they match the current settings.
            var priceTheme = PriceTheme.GetTheme(this.core.Settings.PriceTheme);
            foreach (var chartObjectData in chartWorkspace.ChartObjects)
            {
                ChartObject chartObject;
                try
                {
                    // One damaged drawing is logged and skipped, and the rest of the workspace
                    // still loads.
                    chartObject = ChartObject.FromBinary(chartObjectData);
                }
                catch (Exception ex)
                {
                    logger.Log(LogLevel.Error, ex, "Error deserializing chart object");
                    continue;
                }

                // Set colors
                this.ResetHistoryObjectColors(chartObject, priceTheme);

                // Add cached object
                this._cachedChartObjects.Add(chartObject);
            }

            // Runs after the template, symbol and cached drawings are all in place, so the loaded
            // handler sees a complete state.
            this.OnWorkspaceLoaded();
        }

        #endregion
    }
}
