/*
 * Formats DateTime binding values as text for one-way WPF bindings. DateTime.MinValue is shown as
 * a configurable placeholder instead of a date. Because it is also a MarkupExtension returning
 * itself, XAML can create it inline, setting ZeroEqualsPresentation and ToStringFormat on that
 * instance. Convert reads those two properties on every call.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
namespace GALNOTIA.Views.Converters {
  public class DateMinValueToEmptyStringConverter: MarkupExtension, IValueConverter {
    /// <summary>
    /// Text returned for DateTime.MinValue; if it is never set, Convert returns null for that date.
    /// </summary>
    string _zeroEqualsPresentation;
    string _toStringFormat;
    public string ZeroEqualsPresentation { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _zeroEqualsPresentation; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _zeroEqualsPresentation = value; } }
    public string ToStringFormat { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _toStringFormat; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _toStringFormat = value; } }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      // Null or any non-DateTime value yields null, so the target shows nothing rather than
      // failing.
      if(!( value is DateTime)) { return null; }
      var dateTime = (DateTime)value;
      // Exact equality only, so for example 0001-01-01 00:00:01 still goes on to be formatted as a
      // date.
      if(dateTime == DateTime.MinValue) { return ZeroEqualsPresentation; }
      // Both ToString overloads use the current thread culture, not the culture argument passed
      // in.
      if(!string.IsNullOrEmpty(ToStringFormat)) { return dateTime.ToString(ToStringFormat); }
      return dateTime.ToString();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      throw new NotImplementedException("This mode is not supportet by DefaultTextConverter");
    }
    /// <summary>
    /// Returning this lets each XAML usage construct and configure its own converter instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override object ProvideValue(IServiceProvider serviceProvider) {
      return this;
    }
  }
}
