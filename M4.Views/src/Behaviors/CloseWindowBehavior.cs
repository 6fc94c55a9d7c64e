/*
 * Closes the window it is attached to when the bindable CloseTrigger property changes to true, so
 * a data-bound flag decides when the window goes away.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace GALNOTIA.Views.Behaviors
{
    public class CloseWindowBehavior : Behavior<Window>
    {
        /// <summary>
        /// Defaults to false and sends every value change to the static callback below.
        /// </summary>
        private static readonly PropertyMetadata _closeTriggerMetadata = new PropertyMetadata(false,
           new PropertyChangedCallback(OnCloseTriggerPropertyChanged));

        public static readonly DependencyProperty CloseTriggerProperty =
            DependencyProperty.Register("CloseTrigger", typeof(bool), typeof(CloseWindowBehavior), _closeTriggerMetadata);


        public bool CloseTrigger
        {
            get { return (bool)GetValue(CloseTriggerProperty); }
            set { SetValue(CloseTriggerProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so a trigger that is already true
        /// must be reset to false before it can fire again.
        /// </summary>
        private static void OnCloseTriggerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CloseWindowBehavior)
            {
                ((CloseWindowBehavior)d).CloseAssosiatedWindow();
            }
        }

        private void CloseAssosiatedWindow()
        {
            try
            {
                if (CloseTrigger)
                {
                    AssociatedObject.Close();
                }
            }
            catch(Exception e)
            {
               
            }
           
        }
    }
}
