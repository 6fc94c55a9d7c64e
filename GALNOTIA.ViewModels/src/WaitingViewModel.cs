/*
 * Runs a function on a background task while a waiting dialog shows a message, then ends the
 * dialog with the outcome. OnLoadedCommand starts one task that calls the stored function with the
 * stored int parameter, and a second task that waits for the first. On success the returned string
 * is stored in Result and DialogResult becomes true. On failure DialogResult becomes false and
 * Result stays null.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Threading;
using GALNOTIA.MVVM;
using GALNOTIA.Interfaces.UserCode;
using GalaSoft.MvvmLight.Command;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public class WaitingViewModel : ViewModelBase
    {
        private ICore _core;
        private string _result;
        private int _parameter;
        private Func<int, string> _action;
        private Task<string> _task;

        private string _currentMessage;
        public string CurrentActivity
        {
            get { return _currentMessage; }
            set
            {
                if (value == _currentMessage) return;
                _currentMessage = value;
                OnPropertyChanged("CurrentActivity");
            }
        }
        public ICommand OnLoadedCommand { get; private set; }
        /// <summary>
        /// The function does not run here; it starts only when OnLoadedCommand executes.
        /// </summary>
        public WaitingViewModel(ICore core, string message, Func<int, string> action, int param)
        {
            _core = core;
            _currentMessage = message;
            _closeView = false;
            _parameter = param;
            _action = action;
            OnLoadedCommand = new RelayCommand(OnLoaded);
        }

        private void OnLoaded()
        {
            // _task is assigned before the waiting task starts, because Call waits on it.
            _task = Task.Factory.StartNew<string>(Action);
            Task.Factory.StartNew(Proc);
        }

        private void Call()
        {
            // Wait rethrows a failure of the action as AggregateException on this worker task, in
            // which case Result stays null and DialogResult is set to false.
            try
            {
                _task.Wait();
            }
            catch (AggregateException)
            {
                DialogResult = false;
                return;
            }
            // Result is stored before DialogResult is set, so it is already in place when the
            // dialog reports success.
            _result = _task.Result;
            DialogResult = true;
        }

        public string Result
        {
            get { return _result; }
        }

        private bool _closeView;
        public bool CloseView
        {
            get { return _closeView; }
            set
            {
                if (value == _closeView) return;
                _closeView = value;
                OnPropertyChanged("CloseView");
            }
        }

        private string Action()
        {
            return _action(_parameter);
        }

        private void Proc()
        {
            Call();
        }

    }
}
