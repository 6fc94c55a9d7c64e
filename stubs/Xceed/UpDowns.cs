// Stand-in for Xceed Extended WPF Toolkit's numeric up-down controls (Xceed.Wpf.Toolkit):
// DoubleUpDown, DecimalUpDown and IntegerUpDown, each a text field with a nullable number Value,
// parsed in the current culture. They show InputBase's text box.
using System.Globalization;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class DoubleUpDown : UpDownBase<double?>
    {
        protected override double? ConvertTextToValue(string text)
        {
            return double.Parse(text, NumberStyles.Any, CultureInfo.CurrentCulture);
        }
    }

    public class DecimalUpDown : UpDownBase<decimal?>
    {
        protected override decimal? ConvertTextToValue(string text)
        {
            return decimal.Parse(text, NumberStyles.Any, CultureInfo.CurrentCulture);
        }
    }

    public class IntegerUpDown : UpDownBase<int?>
    {
        protected override int? ConvertTextToValue(string text)
        {
            return int.Parse(text, NumberStyles.Integer, CultureInfo.CurrentCulture);
        }
    }
}
