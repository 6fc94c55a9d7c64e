/*
 * Edits a chart price style in a dialog. Each of the three bindable properties replaces the held
 * PriceStyle with a new instance that copies the two untouched values and swaps in the edited one,
 * then raises a change notification for that property only. The OK and Cancel commands set the
 * dialog result, and after that the caller reads the edited style through GetResult.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Chart.Settings;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    public class PriceStyleViewModel : mFViewModelBase, IPriceStyleViewModel
    {
        #region Commands

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        #endregion

        private PriceStyle priceStyle;

        public PriceStyleViewModel(ICore core, PriceStyle style)
            : base(core, int.MaxValue)
        {
            Style = style;
            // OK sets the result to true and Cancel sets it to false. Both go through the base
            // DialogResult, which the explicit IDialogSupport member at the end of the class also
            // forwards to.
            OkCommand = new RelayCommand(() => DialogResult = true);
            CancelCommand = new RelayCommand(() => DialogResult = false);
        }

        /// <summary>
        /// The style as edited, read by the caller once the dialog is confirmed.
        /// </summary>
        public PriceStyle GetResult()
        {
            return Style;
        }

        /// <summary>
        /// This property is internal and raises no notification, so bindings observe the three
        /// public wrappers instead.
        /// </summary>
        internal PriceStyle Style
        {
            get
            {
                return priceStyle;
            }
            private set
            {
                priceStyle = value;
            }
        }

        public ChartPriceStyle ChartPriceStyle
        {
            get
            {
                return Style.Style;
            }
            set
            {
                // An equal value returns early, so re-selecting the current style neither rebuilds
                // the style nor raises a notification.
                if (value == Style.Style)
                    return;
                Style = new PriceStyle(value, Style.Parameter1, Style.Parameter2);
                OnPropertyChanged("ChartPriceStyle");
            }
        }

        public double? Parameter1
        {
            get
            {
                return Style.Parameter1;
            }
            set
            {
                var style = Style;
                // Nullable Equals treats two nulls as equal, so clearing a parameter that is
                // already empty is also a no-op.
                if (value.Equals(style.Parameter1))
                    return;
                Style = new PriceStyle(Style.Style, value, Style.Parameter2);
                OnPropertyChanged("Parameter1");
            }
        }

        public double? Parameter2
        {
            get
            {
                return Style.Parameter2;
            }
            set
            {
                var style = Style;
                if (value.Equals(style.Parameter2))
                    return;
                Style = new PriceStyle(Style.Style, Style.Parameter1, value);
                OnPropertyChanged("Parameter2");
            }
        }

        bool? IDialogSupport.DialogResult
        {
            get
            {
                return base.DialogResult;
            }
            set
            {
                base.DialogResult = value;
            }
        }
    }
}
