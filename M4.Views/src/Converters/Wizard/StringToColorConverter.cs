/*
 * Converts between colour text and Color. Convert parses names or hex strings such as
 * "Aquamarine". Text that cannot be parsed becomes Red. ConvertBack returns the Color's ToString
 * text in #AARRGGBB hex form.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
namespace GALNOTIA.Views.Converters.Wizard {
  public class StringToColorConverter: IValueConverter {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public object Convert(object value, Type targetType,
                                       object parameter,
                                       System.Globalization.CultureInfo culture) {
      string val = value.ToString();
      try {
        object ret = ColorConverter.ConvertFromString(val);
        return (Color)ret;
      } catch(FormatException) {
        return Colors.Red;
      }
    }
    public object ConvertBack(object value, Type targetType,
                              object parameter,
                              System.Globalization.CultureInfo culture) {
      return value.ToString();
    }
  }
}
