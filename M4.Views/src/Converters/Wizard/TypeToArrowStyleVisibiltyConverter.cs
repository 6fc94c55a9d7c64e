/*
 * Shows an element only when the bound value's text is exactly "UpArrow", compared
 * case-sensitively; anything else collapses it. One-way only, since ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace GALNOTIA.Views.Converters.Wizard {
  public class TypeToArrowStyleVisibiltyConverter: IValueConverter {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public object Convert(object value, Type targetType,
                           object parameter, System.Globalization.CultureInfo culture) {
      return value.ToString().Equals("UpArrow") ? Visibility.Visible : Visibility.Collapsed;
    }
    public object ConvertBack(object value, Type targetType,
                               object parameter, System.Globalization.CultureInfo culture) {
      throw new NotImplementedException();
    }
  }
}
