/*
 * Chains any number of value converters, feeding each one's output into the next in list order and
 * returning the last result. Converters are added as XAML content through the Pipeline property.
 * An empty pipeline returns the input unchanged.
 */
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows;
using System;

namespace GALNOTIA.Views.Converters
{
    [ContentProperty("Pipeline")]
    public class PipelineConverter : IValueConverter
    {
        public PipelineConverter()
        {
            this.Pipeline = new List<IValueConverter>();
        }
        public List<IValueConverter> Pipeline { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object intermediate = value;
            foreach (var converter in this.Pipeline)
            {
                // Every stage receives the same target type, parameter and culture, so
                // intermediate stages see the final target type rather than a type of their own.
                intermediate = converter.Convert(intermediate, targetType, parameter, culture);
            }
            return intermediate;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Pipeline is one way only");
        }
    }
}
