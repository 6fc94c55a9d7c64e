/*
 * Returns a task that completes after a delay driven by a one-shot timer, or ends canceled if the
 * token fires first.
 */
using System.Threading;
using System.Threading.Tasks;

using Timer = System.Timers.Timer;

namespace GALNOTIA.ViewModels.Helpers
{
    public static class TaskHelper
    {
        public static Task Delay(int millisecondsDelay, CancellationToken cancellationToken)
        {
            // Interval rejects values of zero or less by throwing, so millisecondsDelay must be
            // positive.
            var timer = new Timer
            {
                AutoReset = false,
                Interval = millisecondsDelay
            };

            var taskCompletion = new TaskCompletionSource<object>();

            System.Timers.ElapsedEventHandler timerElapsed = (sender, e) =>
             {
                 if (cancellationToken.IsCancellationRequested == false)
                 {
                     taskCompletion.TrySetResult(null);
                 }
                 else
                 {
                     taskCompletion.TrySetCanceled();
                 }
             };

            // If the token is already canceled, this runs at once, cancels the task and disposes
            // the timer before it is ever started.
            cancellationToken.Register(() =>
                {
                    if (taskCompletion.TrySetCanceled())
                    {
                        timer.Stop();
                        timer.Elapsed -= timerElapsed;
                        timer.Dispose();
                    }
                });

            timer.Elapsed += timerElapsed;

            try
            {
                return taskCompletion.Task;
            }
            finally
            {
                // The timer starts only while the task is still pending, so an already-canceled
                // token never starts it.
                if (taskCompletion.Task.IsCompleted == false)
                {
                    timer.Start();
                }
            }
        }
    }
}
