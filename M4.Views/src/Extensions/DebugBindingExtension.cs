/*
 * A pass-through converter that returns every value unchanged in both directions. Placing it in a
 * binding gives a spot where a breakpoint can observe the values flowing, without altering them.
 */
using System;
using System.Globalization;
using GALNOTIA.Views.Converters;
namespace GALNOTIA.Views.Extensions
{
  class DebugBindingExtension: ParameterlessConverter<DebugBindingExtension> {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      return value;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return value;
    }
  }
}
