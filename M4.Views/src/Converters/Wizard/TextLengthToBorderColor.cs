/*
 * Colours a border by text length as a simple validity cue: null or text shorter than 3 characters
 * gives IndianRed, otherwise LightGreen. For example, "ab" is red and "abc" is green.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
namespace GALNOTIA.Views.Converters.Wizard {
  public class TextLengthToBorderColor: IValueConverter {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public object Convert(object value, Type targetType,
                           object parameter, System.Globalization.CultureInfo culture) {
      if(value == null || value.ToString().Length < 3) {
        return Brushes.IndianRed;
      }
      return Brushes.LightGreen;
    }
    public object ConvertBack(object value, Type targetType,
                               object parameter, System.Globalization.CultureInfo culture) {
      throw new NotImplementedException();
    }
  }
}
