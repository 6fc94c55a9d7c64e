/*
 * Keeps a PasswordBox's password and the bindable Password dependency property in step in both
 * directions. Typing in the box copies the text into Password, and any new value set on Password
 * is written back into the box. A shared mIsUpdating flag stops each write from bouncing back
 * through the other side's change notification.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace GALNOTIA.Views.Behaviors
{
    public class BindablePasswordBoxBehavior : Behavior<PasswordBox>
    {
        /// <summary>
        /// True while one side is copying into the other. Without it, writing the box raises
        /// PasswordChanged, which would write Password again, and the reverse.
        /// </summary>
        private bool mIsUpdating;

        private static readonly PropertyMetadata PasswordPropertyMetadata = new PropertyMetadata(null, OnPasswordPropertyChanged);
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password",
            typeof(string), typeof(BindablePasswordBoxBehavior), PasswordPropertyMetadata);

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set
            {
                SetValue(PasswordProperty, value);
            }
        }

        private static void OnPasswordPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as BindablePasswordBoxBehavior;
            if (behavior == null)
            {
                return;
            }

            // Runs for every change of Password, including changes that arrive through a binding
            // before the user types.
            behavior.UpdatePasswordBox();
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PasswordChanged += AssociatedObjectPasswordChange;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing here means a detached box no longer pushes its text into Password.
            AssociatedObject.PasswordChanged -= AssociatedObjectPasswordChange;
        }

        private void AssociatedObjectPasswordChange(object sender, RoutedEventArgs e)
        {
            if (!mIsUpdating)
            {
                mIsUpdating = true;
                Password = AssociatedObject.Password;
                mIsUpdating = false;
            }
        }

        private void UpdatePasswordBox()
        {
            if (!mIsUpdating)
            {
                mIsUpdating = true;
                // This runs only after the behavior is attached; a Password value set before that
                // finds AssociatedObject null.
                AssociatedObject.Password = Password;
                mIsUpdating = false;
            }
        }
    }
}
