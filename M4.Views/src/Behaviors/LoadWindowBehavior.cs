/*
 * Runs a bindable command once, the first time the attached element raises Loaded. A
 * TargetInvocationException from that run is logged at debug level and not rethrown.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using GALNOTIA.Common.Log;
using NLog;
using Logger = GALNOTIA.Common.Log.Logger;

namespace GALNOTIA.Views.Behaviors
{
    public class LoadWindowBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty LoadedCommandProperty =
            DependencyProperty.Register("LoadedCommand", typeof(ICommand), typeof(LoadWindowBehavior),
                                        new PropertyMetadata(null));

        public ICommand LoadedCommand
        {
            get { return (ICommand)GetValue(LoadedCommandProperty); }
            set { SetValue(LoadedCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unsubscribing before the null check makes this one-shot: a later reload never
                // reruns the command, and if LoadedCommand is still unbound at first load it never
                // runs at all.
                AssociatedObject.Loaded -= AssociatedObject_Loaded;

                if (LoadedCommand == null)
                    return;

                // CanExecute and Execute both receive null, so the command must not rely on a
                // parameter.
                if (LoadedCommand.CanExecute(null))
                    LoadedCommand.Execute(null);
            }
            catch (TargetInvocationException exception)
            {
                Logger.Log(LogLevel.Debug, "LoadWindowBehavior error.");
                Logger.Log(LogLevel.Debug, exception);
                Logger.Log(LogLevel.Debug, exception.InnerException);
            }
        }
    }
}
