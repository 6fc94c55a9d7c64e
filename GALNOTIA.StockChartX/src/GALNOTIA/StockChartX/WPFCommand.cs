using System;
using System.Windows.Input;

namespace GALNOTIA.StockChartX
{
    /// <summary>
    /// Simple Class to implement the ICommand interface for WPF Controls
    /// </summary>
    public class WPFCommand : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Action execute;

        /// <summary>
        /// Initializes a new instance of the <see cref="WPFCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        public WPFCommand(Action execute)
        {
            this.execute = execute;
            // With no predicate given the command always reports that it can run, so bound buttons
            // stay enabled.
            canExecute = () => true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WPFCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        public WPFCommand(Action execute, Func<bool> canExecute)
        {
            // Neither delegate is checked for null here; a null one fails only when the command is
            // queried or run.
            this.canExecute = canExecute;
            this.execute = execute;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // The command parameter is ignored; the state is decided by the stored predicate
            // alone.
            return canExecute();
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            execute();
        }

        /// <summary>
        /// Called when [can execute changed].
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // WPF does not requery this command on its own, so callers must invoke this after any
            // state change that affects the predicate.
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
