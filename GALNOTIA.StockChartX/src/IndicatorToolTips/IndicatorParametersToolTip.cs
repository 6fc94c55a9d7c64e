using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.Indicators;

namespace IndicatorToolTips
{
    /// <summary>
    ///   Tooltip. 
    ///   To allow tooltip colorization we inherit from <see cref="ToolTip"/>.
    /// </summary>
    internal class IndicatorParametersToolTip : ToolTip
    {
        /// <summary>
        /// Holds the wrapped indicator, not the wrapper, so parameter lookups use the real
        /// indicator type.
        /// </summary>
        private readonly Indicator _indicator;
        private ItemsControl _itemsControl;
        private readonly ObservableCollection<string> _observable = new ObservableCollection<string>();

        /// <summary>
        ///   Initializes static members of the <see cref = "IndicatorParametersToolTip" /> class.
        /// </summary>
        static IndicatorParametersToolTip()
        {
            // The template is looked up by this type, not by ToolTip.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IndicatorParametersToolTip), new FrameworkPropertyMetadata(typeof(IndicatorParametersToolTip)));
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref = "IndicatorParametersToolTip" /> class.
        /// </summary>
        /// <param name = "indicator">The indicator.</param>
        public IndicatorParametersToolTip(Indicator indicator)
        {
            _indicator = indicator;

            var indicatorWrapper = _indicator as IndicatorWrapper;
            if (indicatorWrapper != null)
            {
                _indicator = indicatorWrapper.Indicator;
            }
        }

        private void SetSource()
        {
            _observable.Clear();

            var list = StockChartX_IndicatorsParameters.GetIndicatorParameters(_indicator.IndicatorType);

            // Each row gets the height of the text plus 4 pixels; 5 parameters with 12-pixel text
            // gives 80.
            _itemsControl.Height = list.Count * (_indicator.ChartPane.SSC.GetTextHeight("T") + 4);
            _observable.Clear();
            var i = 0;
            foreach (var parameter in list)
            {
                // Parameter values are read by position, so the list order must match the
                // indicator's parameter indexes.
                _observable.Add(string.Format("{0}  {1}", parameter.Name, _indicator.GetParameterValue(i++)));
            }

            _itemsControl.ItemsSource = _observable;
        }

        internal void UpdateParameters()
        {
            // Before the template has been applied there is no list to fill.
            if (_itemsControl == null) return;

            SetSource();
        }

        /// <summary>
        ///   When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref = "M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _itemsControl = GetTemplateChild("PART_ListBox") as ItemsControl;
            // The template must supply an ItemsControl named PART_ListBox.
            if (_itemsControl == null) throw new System.NullReferenceException();

            SetSource();
        }
    }
}
