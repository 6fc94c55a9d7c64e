/*
 * Describes one chart document that is both a layout element and IDisposable. It holds a settable
 * Symbol and TimeFrame, exposes the ChartX control, and offers commands plus direct methods for
 * zoom, templates, indicators, line studies, scripts and expert advisors. Typed RelayCommand
 * members carry a ChartPriceStyle, TimeFrame or study type as their parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.Chart;
using GALNOTIA.Chart.Properties;
using GALNOTIA.Chart.Settings;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX.LineStudies;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IChartViewModel : ILayoutElementViewModel, IDisposable
    {
        string Symbol { get; set; }

        bool IsActiveChart { get; set; }

        /// <summary>
        /// Read-only, and separate from the settable LastActiveDateTime inherited from
        /// ILayoutElementViewModel.
        /// </summary>
        DateTime SavedLastActiveDatetime { get; }

        void ClearLineStudy();

        TimeFrame TimeFrame { get; set; }

        int StartBarsCount { get; }

        ChartX ChartX { get; }

        ICommand SettingsCommand { get; }
        ICommand ExportCommand { get; }
        /// <summary>
        /// These come from MvvmLight's CommandWpf namespace, so implementations must return that
        /// RelayCommand type, not the one in GalaSoft.MvvmLight.Command.
        /// </summary>
        RelayCommand<ChartPriceStyle> PriceStyleCommand { get; }
        RelayCommand PriceStyleSettingsCommand { get; }
        RelayCommand<TimeFrame> TimeFrameCommand { get; }
        /// <summary>
        /// Takes the same enum as the AddChartObject method below, so the command and the method
        /// accept the same study types.
        /// </summary>
        RelayCommand<LineStudy.StudyTypeEnum> AddChartObjectCommand { get; }
        ICommand IndicatorsCommand { get; }
        ICommand RefreshCommand { get; }
        ICommand ResetZoomCommand { get; }
        ICommand ResetChartCommand { get; }
        ICommand SaveImageCommand { get; }
        ICommand PrintCommand { get; }
        ICommand LoadTemplateCommand { get; }
        ICommand SaveTemplateCommand { get; }

        /// <summary>
        /// Read-only, so only the implementation changes the loading state.
        /// </summary>
        bool IsChartLoading { get; }
        bool ShowCrossHairs { get; set; }
        bool StaticYAxis { get; set; }

        string LotSizeText { get; }


        ICommand ChartObjectsCommand { get; }
        ICommand RemoveAllIndicatorsCommand { get; }
        ICommand RemoveAllChartObjectsCommand { get; }
        ICommand RemoverSelectedChartObjectCommand { get; }
        ICommand ExpertAdvisorsCommand { get; }
        ICommand DrawUpArrow { get; }
        ICommand DrawDownArrow { get; }


        ICommand DrawBuySymbol { get; }

        ICommand DrawSellSymbol { get; }


        ICommand FastTradingBuyMarket { get; }

        ICommand FastTradingSellMarket { get; }


        /// <summary>
        /// IMainViewModel declares a menu collection with the same name and type.
        /// </summary>
        ObservableCollection<IMenuItemViewModel> IndicatorsMenuItems { get; }

        void AddChartObject(LineStudy.StudyTypeEnum studyType);

        void AddIndicator(IIndicator indicator2Add);

        void AddScript(IScript script);


        void ZoomIn();

        void ZoomOut();

        void ResetZoom();

        void ResetChart();

        void SaveChartTemplate();

        void LoadChartTemplate();

        void ShowIndicatorsList();

        void ShowChartObjectsList();

        /// <summary>
        /// Marked NotNull, so callers must pass a real expert advisor instance.
        /// </summary>
        void AddExpertAdvisor([NotNull] IExpertAdvisor ea);

        /// <summary>
        /// Shows the expert advisors list.
        /// </summary>
        void ShowExpertAdvisorsList();

        string EntryPriceBuy { get; }

        /// <summary>
        /// Takes WPF RoutedEventArgs directly, so the view can pass its menu click arguments on
        /// unchanged.
        /// </summary>
        void OnContextMenuClicked(RoutedEventArgs e);
    }
}
