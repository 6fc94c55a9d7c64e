/*
 * Shows an element only when the bound value is a non-empty string; null, "" and any non-string
 * value collapse it, so it takes no layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace GALNOTIA.Views.Converters.Wizard {
  public class StringLengthToVisibilityConverter: IValueConverter {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public object Convert(object value, Type targetType,
                           object parameter, System.Globalization.CultureInfo culture) {
      var val = value as string;
      return string.IsNullOrEmpty(val) ? Visibility.Collapsed : Visibility.Visible;
    }
    public object ConvertBack(object value, Type targetType,
                               object parameter, System.Globalization.CultureInfo culture) {
      throw new NotImplementedException();
    }
  }
}
