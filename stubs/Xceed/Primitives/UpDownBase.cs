// Stand-in for Xceed Extended WPF Toolkit's UpDownBase<T> (Xceed.Wpf.Toolkit.Primitives): keeps a
// Value and its Text in step, the Text written in FormatString; text that does not parse leaves
// Value as it was and raises InputValidationError, which the views handle. It keeps the Minimum
// and Increment set on it and shows InputBase's text box.
using System;
using System.Globalization;
using System.Windows;
using Xceed.Wpf.Toolkit.Core.Input;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public abstract class UpDownBase<T> : InputBase
    {
        private bool _syncing;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(null, OnValueChanged));

        /// <summary>
        /// Minimum and Increment are only stored here; nothing steps Value by Increment as the
        /// toolkit's spinner buttons and arrow keys do.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(T), typeof(UpDownBase<T>), new FrameworkPropertyMetadata(default(T)));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(T), typeof(UpDownBase<T>), new FrameworkPropertyMetadata(default(T)));

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        public T Minimum
        {
            get { return (T)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T Increment
        {
            get { return (T)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public event InputValidationErrorEventHandler InputValidationError;

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (UpDownBase<T>)d;
            if (upDown._syncing)
                return;
            upDown._syncing = true;
            var value = upDown.Value as IFormattable;
            upDown.Text = value == null ? string.Empty : value.ToString(upDown.FormatString, CultureInfo.CurrentCulture);
            upDown._syncing = false;
        }

        protected override void OnTextChanged(string oldValue, string newValue)
        {
            if (_syncing)
                return;
            _syncing = true;
            try
            {
                Value = string.IsNullOrEmpty(newValue) ? default(T) : ConvertTextToValue(newValue);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                InputValidationError?.Invoke(this, new InputValidationErrorEventArgs(e));
            }
            finally
            {
                _syncing = false;
            }
        }

        protected abstract T ConvertTextToValue(string text);
    }
}
