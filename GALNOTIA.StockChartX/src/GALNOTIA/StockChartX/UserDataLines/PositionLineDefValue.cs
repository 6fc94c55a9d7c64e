/*
 * Builds the label text for a position line from a quantity and an entry price, and raises
 * PropertyChanged when that text changes so bound UI can refresh. AttachDataSupplier only stores
 * the line, and NotifyDataChanged writes the formatted text into Value. The brush and font
 * properties just hold values and raise no notification.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GALNOTIA.StockChartX.Interfaces;

namespace GALNOTIA.StockChartX.UserDataLines
{
    public class PositionLineDefValue : IValueBridge<Line>, INotifyPropertyChanged
    {
        private Line _line;
        private string _value;
        private Brush _foreground;
        private Brush _backgroundEx;
        private double _fontSize;
        private FontFamily _fontFamily;

        public void AttachDataSupplier(Line lineStudy, Type[] parameterTypes)
        {
            _line = lineStudy;
        }

        public void NotifyDataChanged(params object[] values)
        {
            // The format string depends on ScalePrecision. At 0 or below, and also at 1 because
            // PadRight to length 3 leaves "0.#" unchanged, the format stays "0.#". At 3, PadRight
            // to length 5 gives "0.#00", which has three decimal placeholders.
            string format = "0.#";

            if (ScalePrecision > 0)
                format = "0.#".PadRight(ScalePrecision + 2, '0');

            // values[0] must be a boxed double or the cast fails; values[1] is written with its
            // own ToString.
            double value = (double)values[0];
            Value = string.Format("Qty = {0}, Ent. Price = {1}", value.ToString(format), values[1].ToString());
        }

        public string Value
        {
            get { return _value; }
            set
            {
                // Setting the same text again raises no event.
                if (_value == value)
                    return;

                _value = value;

                InvokePropertyChanged(new PropertyChangedEventArgs("Value"));
            }
        }

        public Brush Foreground
        {
            get { return _foreground; }
            set
            {
                if (ReferenceEquals(_foreground, value))
                    return;
                
                _foreground = value;
            }
        }

        public Brush BackgroundEx
        { 
            get { return _backgroundEx; }
            set
            {
                if (!ReferenceEquals(_backgroundEx, value))
                {
                    _backgroundEx = value;
                }
            }
        }

        public double FontSize
        {
            get { return _fontSize; }
            set
            {
                if (_fontSize == value)
                    return;

                _fontSize = value;
            }
        }

        public FontFamily FontFamily
        {
            get { return _fontFamily; }
            set
            {
                if (ReferenceEquals(_fontFamily, value))
                    return;
                
                _fontFamily = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void InvokePropertyChanged(PropertyChangedEventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            var eventArgs = PropertyChanged;
            if (eventArgs != null)
                eventArgs(this, e);
        }

        public override string ToString()
        {
            return Convert.ToString(_value);
        }

        public ICommand OnRightClick { get; set; }
        public ICommand OnLeftClick { get; set; }

        /// <summary>
        /// NotifyDataChanged reads this, so it must be set before the data arrives for the
        /// precision to apply.
        /// </summary>
        public int ScalePrecision { get; set; }
    }
}
