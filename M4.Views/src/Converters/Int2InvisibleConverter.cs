using System;
using System.Windows;
using System.Windows.Data;

namespace GALNOTIA.Views.Converters
{
    [ValueConversion(typeof(int), typeof(Visibility))]
    public class Int2InvisibleConverter : MarkupExtensionConverter
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="Int2InvisibleConverter" /> class.
        /// </summary>
        public Int2InvisibleConverter()
        {
            // Defaults hide the element when the integer equals ExpectedValue and show it
            // otherwise; ExpectedValue defaults to 0.
            TrueValue = Visibility.Collapsed;
            FalseValue = Visibility.Visible;
        }

        #endregion Constructors

        #region Methods (2)

        // Public Methods (2) 

        public override object Convert(object value, Type targetType, object parameter,
                                       System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            // ExpectedValue is boxed as int, so a long or a string holding the same number counts
            // as unequal.
            bool condition = ExpectedValue.Equals(value);
            return condition ? TrueValue : FalseValue;
        }

        /// <summary>
        /// ConvertBack returns a bool rather than an int, and when TrueValue equals FalseValue it
        /// always returns true.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter,
                                           System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            // Anything other than a Visibility, or one matching neither configured value, throws
            // ArgumentException.
            if (!(value is Visibility))
                throw new ArgumentException();

            var v = (Visibility)value;

            if (v == TrueValue)
                return true;

            if (v == FalseValue)
                return false;

            throw new ArgumentException();
        }

        #endregion Methods
        #region Properties (3)

        /// <summary>
        /// Gets or sets the true value.
        /// </summary>
        /// <value>The true value.</value>
        public Visibility TrueValue { get; set; }

        /// <summary>
        /// Gets or sets the false value.
        /// </summary>
        /// <value>The false value.</value>
        public Visibility FalseValue { get; set; }

        /// <summary>
        /// Gets or sets the expected value.
        /// </summary>
        /// <value>The expected value.</value>
        public int ExpectedValue { get; set; }

        #endregion Properties
    }
}
