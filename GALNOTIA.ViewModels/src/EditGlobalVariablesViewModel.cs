using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Edits a copy of the global variables; OK writes the copy back to the global manager and
    /// saves it, Cancel leaves the variables as they were.
    /// </summary>
    public class EditGlobalVariablesViewModel : ViewModelBase, IEditGlobalVariablesViewModel
    {
        private readonly ICore _core;

        public EditGlobalVariablesViewModel(ICore core)
        {
            _core = core;
            // Copies every item, so edits touch only the dialog's copies until OK. Cancel just
            // drops them.
            Variables = new ObservableCollection<GlobalVariableItem>(
                core.GlobalManager.Variables.Select(v => new GlobalVariableItem { Key = v.Key, Value = v.Value, LastUsage = v.LastUsage }));
            // A new row starts with an empty Key, and Save skips it until it is named.
            AddNew = new RelayCommand(() => Variables.Add(new GlobalVariableItem { Key = string.Empty }));
            Remove = new RelayCommand(() => Variables.Remove(SelectedVariable), () => SelectedVariable != null);
            OkCommand = new RelayCommand(Save);
            CancelCommand = new RelayCommand(() => DialogResult = false);
        }

        public ObservableCollection<GlobalVariableItem> Variables { get; private set; }

        private GlobalVariableItem _selectedVariable;

        public GlobalVariableItem SelectedVariable
        {
            get { return _selectedVariable; }
            set
            {
                _selectedVariable = value;
                OnPropertyChanged("SelectedVariable");
            }
        }

        public ICommand AddNew { get; private set; }

        public ICommand Remove { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        private void Save()
        {
            IGlobalManager manager = _core.GlobalManager;
            // ToList fixes the keys first, so deleting does not change the sequence being
            // enumerated.
            foreach (var old in manager.Variables.Select(v => v.Key).ToList())
            {
                // A key missing from the dialog is deleted. Renaming a row therefore deletes the
                // old name and sets the new one.
                if (Variables.All(v => v.Key != old))
                    manager.DeleteGlobalVariable(old);
            }
            // Rows with a null or empty Key are never written.
            foreach (var item in Variables.Where(v => !string.IsNullOrEmpty(v.Key)))
                manager.SetGlobalVariable(item.Key, item.Value);
            // Saved once, after all deletes and sets.
            manager.Save();
            DialogResult = true;
        }
    }
}
