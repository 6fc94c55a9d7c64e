/*
 * Builds an editor control for a wizard parameter, chosen by the text of its type name. Each
 * branch creates a new control and binds one of its properties to the "Value" path of the current
 * data context. The binding updates on every property change, not on focus loss. Unknown type
 * names and null yield null, so no editor is shown. Only the forward direction is supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
namespace GALNOTIA.Views.Converters.Wizard {
  public class ParameterToEditorConverter : IValueConverter
  {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      if(value == null) { return null; }
      string type = value.ToString();
      // A fresh binding per call, so each editor gets its own binding instance.
      var bndig =
          new Binding("Value") {UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged};

      FrameworkElement _editor;

      // Type names are compared case-sensitively, so "int" matches no branch.
      if(type == "Int") {
        _editor = new IntegerUpDown {Background = Brushes.Transparent, BorderThickness = new Thickness(0), BorderBrush = Brushes.Transparent};
        _editor.SetBinding(InputBase.TextProperty, bndig);
        return _editor;
      }
      if(type == "Double") {
        _editor = new DoubleUpDown {Value = 0.0};
        _editor.SetBinding(InputBase.TextProperty, bndig);
        return _editor;
      }
      if(type == "String") {
        _editor = new System.Windows.Controls.TextBox {Background = Brushes.Transparent, BorderThickness = new Thickness(0), BorderBrush = Brushes.Transparent, Foreground = Brushes.White};
        _editor.SetBinding(System.Windows.Controls.TextBox.TextProperty, bndig);
        return _editor;
      }
      // The colour choice is limited to these two named items; the selected item string is written
      // to Value.
      if(type == "Color") {
        _editor = new System.Windows.Controls.ComboBox {
          Background = Brushes.Transparent,
          BorderThickness = new Thickness(0),
          BorderBrush = Brushes.Transparent,
          Items =
          {"Aquamarine",
          "AntiqueWhite"}
        };
        _editor.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, bndig);
        return _editor;
      }
      if(type == "DateTime") {
        _editor = new DateTimePicker {
          Background = Brushes.Transparent, BorderThickness = new Thickness(0), BorderBrush = Brushes.Transparent, FormatString = "yyyy.MM.dd HH:mm", Format = DateTimeFormat.Custom
        };
        _editor.SetBinding(InputBase.TextProperty, bndig);
        return _editor;
      }
      if(type == "Brush") {
        _editor = new ColorPicker {Background = Brushes.Transparent, BorderThickness = new Thickness(0), BorderBrush = Brushes.Transparent};
        // bndg refers to the same binding as bndig; the converter turns the source string into a
        // Color for the picker, and a picked Color back into its string form.
        var bndg = bndig; bndg.Converter = new StringToColorConverter();
        _editor.SetBinding(ColorPicker.SelectedColorProperty, bndg);
        return _editor;
      }
      return null;
    }
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException("This mode is not supportet by DefaultTextConverter");
    }
  }
}
