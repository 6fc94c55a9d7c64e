/*
 * Implements ICommand over delegates. Execute and CanExecute call the stored actions and ignore
 * the command parameter, and RaiseCanExecuteChanged lets the owner tell bound controls to query
 * CanExecute again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace GALNOTIA.ViewModels.Helpers
{
    public class Command : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Action execute;
        private EventHandler canExecuteChanged;
        
        public Command(Action execute)
        {
            this.execute = execute;
            // With no predicate supplied, the command can always execute.
            this.canExecute = () => true;
        }

        public Command(Action execute, Func<bool> canExecute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }
                       
        #region ICommand Members

        public event EventHandler CanExecuteChanged
        {
            // Subscribers are combined in a compare-and-swap loop instead of a lock: if another
            // thread replaced the field between the read and the exchange, the loop retries with
            // the newer list.
            add
            {
                EventHandler prev;
                EventHandler result = this.canExecuteChanged;
                do
                {
                    prev = result;
                    var desired = (EventHandler)Delegate.Combine(prev, value);
                    result = System.Threading.Interlocked.CompareExchange(ref this.canExecuteChanged, desired, prev);
                }
                while (result != prev);
            }
            // Removal follows the same retry loop, so concurrent add and remove calls do not lose
            // each other's changes.
            remove
            {
                EventHandler prev;
                EventHandler result = this.canExecuteChanged;
                do
                {
                    prev = result;
                    var desired = (EventHandler)Delegate.Remove(prev, value);
                    result = System.Threading.Interlocked.CompareExchange(ref this.canExecuteChanged, desired, prev);
                }
                while (result != prev);
            }
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute();
        }

        public void Execute(object parameter)
        {
            this.execute();
        }

        #endregion

        /// <summary>
        /// Handlers run synchronously on the calling thread, with this command as sender.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (this.canExecuteChanged != null)
            {
                this.canExecuteChanged(this, EventArgs.Empty);
            }
        }
    }
}
