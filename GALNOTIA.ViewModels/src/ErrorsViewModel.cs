/*
 * Holds the compiler error list shown under the Errors title and turns a selection into a
 * navigation request. The view binds SelectedError and invokes ErrorSelect. OpenErrorLine then
 * sends a TextEditorGoToPositionMessage with the error's file, line and column through the default
 * MVVM Light messenger to whichever recipient is registered for it.
 */
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModelInterfaces.Classes; 

namespace GALNOTIA.ViewModels
{
    public class ErrorsViewModel : LayoutElementViewModel, IErrorsViewModel
    {
        private ObservableCollection<CompilerError> _progs;
        private object _selectedProg;

        public ErrorsViewModel()
        {
            Title = "Errors";

            Errors = new ObservableCollection<CompilerError>();
            ErrorSelect = new RelayCommand(OpenErrorLine);
        }

        public ICommand ErrorSelect { get; private set; }

        public object SelectedError
        {
            get { return _selectedProg; }
            set
            {
                if (Equals(value, _selectedProg)) return;
                _selectedProg = value;
                OnPropertyChanged("SelectedError");
            }
        }

        public ObservableCollection<CompilerError> Errors
        {
            get { return _progs; }
            private set
            {
                if (Equals(value, _progs)) return;
                _progs = value;
                OnPropertyChanged("Errors");
            }
        }

        private void OpenErrorLine()
        {
            if (SelectedError == null) return;

            // Sending happens on a thread-pool task, so recipients receive the message off the
            // calling thread. SelectedError is read inside the task and cast to CompilerError
            // there.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var e = (CompilerError)SelectedError;
                var pos = new CursorPosition { Line = e.Line, Column = e.Column };
                Messenger.Default.Send(new TextEditorGoToPositionMessage(this, e.FileName, pos));
            });
        }
    }
}
