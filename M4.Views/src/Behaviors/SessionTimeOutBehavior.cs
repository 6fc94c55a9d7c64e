/*
 * Attaches to a window and, on each mouse press or key press reaching it, broadcasts a
 * ResetSessionMessage through the default MVVM Light messenger, letting listeners treat user
 * activity as session renewal.
 */
namespace GALNOTIA.Views.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Interactivity;
    using GalaSoft.MvvmLight.Messaging;

    public class SessionTimeOutBehavior : Behavior<Window>
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Reviewed.")]
        protected override void OnAttached()
        {
            // PreviewMouseDown tunnels, so the window sees clicks before child controls can mark
            // them handled.
            this.AssociatedObject.PreviewMouseDown += this.OnPreviewMouseDown;
            this.AssociatedObject.KeyDown += this.OnKeyDown;
        }

        protected override void OnDetaching()
        {
            // Unsubscribing stops messages once the behavior is detached.
            this.AssociatedObject.PreviewMouseDown -= this.OnPreviewMouseDown;
            this.AssociatedObject.KeyDown -= this.OnKeyDown;
        }

        private void OnPreviewMouseDown(object sender, EventArgs e)
        {
            Messenger.Default.Send(new GALNOTIA.ViewModelInterfaces.Classes.ResetSessionMessage());
        }

        private void OnKeyDown(object sender, EventArgs e)
        {
            Messenger.Default.Send(new GALNOTIA.ViewModelInterfaces.Classes.ResetSessionMessage());
        }
    }
}
