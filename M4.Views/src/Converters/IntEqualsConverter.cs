using System;
using System.Windows.Data;

namespace GALNOTIA.Views.Converters
{
    [ValueConversion(typeof(int), typeof(bool))]
    public class IntEqualsConverter : MarkupExtensionConverter
    {
        #region Methods (2)

        // Public Methods (2) 

        public override object Convert(object value, Type targetType, object parameter,
                                       System.Globalization.CultureInfo culture)
        {
            // Both branches box the comparison result as bool; an undefined enum value throws.
            switch (Operation)
            {
                case EqualsOp.Equals:
                    // object.Equals needs a boxed int, so a bound long or double of 3 never equals
                    // Value 3.
                    return (object.Equals(value, Value));
                case EqualsOp.NotEquals:
                    return (!object.Equals(value, Value));
                default:
                    throw new NotSupportedException("Not support");
            }
        }

        public override object ConvertBack(object value, Type targetType, object parameter,
                                           System.Globalization.CultureInfo culture)
        {
            // A bool that says the comparison holds gives back Value (true for Equals, false for
            // NotEquals); the other bool leaves the source unchanged.
            return object.Equals(value, Operation == EqualsOp.Equals) ? (object)Value : Binding.DoNothing;
        }

        #endregion Methods
        #region Properties (2)

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public int Value { get; set; }

        /// <summary>
        /// Gets or sets the operation.
        /// </summary>
        /// <value>The operation.</value>
        public EqualsOp Operation { get; set; }

        #endregion Properties
    }
}
