/*
 * Shows a wait cursor until the UI dispatcher next goes idle. A long operation on the UI thread
 * thus gets a busy cursor without needing a matching reset call.
 */
namespace GALNOTIA.ViewModels.Helpers
{
    public static class UIServices
    {
        /// <summary>
        /// Guards against stacking timers: while true, further SetBusyState calls do nothing.
        /// </summary>
        private static bool busywaitingisOn;

        public static void SetBusyState()
        {
            setBusyState(true);
        }

        private static void setBusyState(bool busyState)
        {
            if (busyState != busywaitingisOn)
            {
                busywaitingisOn = busyState;

                System.Windows.Input.Mouse.OverrideCursor = busyState ? System.Windows.Input.Cursors.Wait : null;

                if (busywaitingisOn)
                {
                    // This DispatcherTimer constructor starts the timer at once. With a zero
                    // interval and ApplicationIdle priority, its tick runs only after pending
                    // higher-priority work, then clears the cursor.
                    new System.Windows.Threading.DispatcherTimer(System.TimeSpan.FromSeconds(0),
                               System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                                                               dispatcherTimer_Tick,
                                                              System.Windows.Application.Current.Dispatcher);
                }
            }
        }

        private static void dispatcherTimer_Tick(object sender, System.EventArgs e)
        {
            var dispatcherTimer = sender as System.Windows.Threading.DispatcherTimer;
            if (dispatcherTimer != null)
            {
                setBusyState(false);
                dispatcherTimer.Stop();
            }
        }
    }
}
