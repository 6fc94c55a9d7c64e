/*
 * Maps an enum value to a bool that is true when it matches the enum name given as the converter
 * parameter, so each bound control represents one member. ConvertBack turns true into that member
 * and false into null.
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace GALNOTIA.Views.Converters.Wizard {
  public class EnumBooleanConverter: IValueConverter {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public object Convert(object value, Type targetType, object parameter,
                                                                                                                         System.Globalization.CultureInfo culture) {
      string parameterString = parameter.ToString();
      // An undefined value, such as a number cast to the enum with no named member, gives
      // UnsetValue instead of false.
      if(!Enum.IsDefined(value.GetType(), value)) { return DependencyProperty.UnsetValue; }
      // The parameter is parsed as a member of the value's own enum type; with value Line and
      // parameter "Line", Equals yields true.
      object parameterValue = Enum.Parse(value.GetType(), parameterString);
      return parameterValue.Equals(value);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public object ConvertBack(object value, Type targetType, object parameter,
                                                                                                                             System.Globalization.CultureInfo culture) {
      // Unchecking produces null, so only a true state writes an enum member back.
      if(!(bool)value) { return null; }
      string parameterString = parameter.ToString();
      return Enum.Parse(targetType, parameterString);
    }
  }
}
