/*
 * Attached property that, when set to true on a DoubleUpDown, filters typed text through a
 * PreviewTextInput handler so only digits and the current culture's decimal separator reach the
 * control. Setting it back to false removes the handler.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace GALNOTIA.Views.Behaviors
{
    public static class DoubleUpDownRetrictInputBehavior
    {
        public static readonly DependencyProperty RestrictInputProperty = DependencyProperty.RegisterAttached("RestrictInput",
            typeof(bool),
            typeof(DoubleUpDownRetrictInputBehavior),
            new UIPropertyMetadata(false, OnRestrictInputChange));
        public static void SetRestrictInput(DoubleUpDown ctrl, bool value)
        {
            ctrl.SetValue(RestrictInputProperty, value);
        }

        public static bool GetRestrictInput(DoubleUpDown ctrl)
        {
            return (bool)ctrl.GetValue(RestrictInputProperty);
        }

        private static void OnRestrictInputChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DoubleUpDown ctrl = d as DoubleUpDown;
            if (ctrl == null)
            {
                return;
            }

            if (!(e.NewValue is bool))
            {
                return;
            }
            // Change callbacks fire only when the value actually changes, so setting true twice
            // never adds the handler twice.
            if ((bool)e.NewValue)
            {
                ctrl.PreviewTextInput += OnTextInput;
            }
            else
            {
                ctrl.PreviewTextInput -= OnTextInput;
            }
            
        }

        private static void OnTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character is tested for a digit, while the separator must match the
            // whole text; with a ',' separator, for example, a typed '.' is blocked.
            if (!char.IsNumber(e.Text[0]) && (e.Text != System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
            {
                e.Handled = true;
            }
        }
    }
}
