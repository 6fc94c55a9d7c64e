/*
 * Two view models: a dialog for editing the watch list and an output pane that shows messages. The
 * dialog loads the saved watch-list symbols and splits the viewable instruments into an available
 * list and an ordered selected list. Its commands move entries between the two lists and reorder
 * the selected list, and all of them share one `_canExecute` flag. OK writes the selected symbols
 * back through the data provider and sets `DialogResult` to true, while cancel sets it to false.
 * The output pane subscribes to the output manager and puts each message, with a timestamp, at the
 * top of its list on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GALNOTIA.Common.Log;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;
using GalaSoft.MvvmLight.CommandWpf;

namespace GALNOTIA.ViewModels
{
    public class AddDropListViewModel : mFViewModelBase, IAddDropListViewModel, IDialogDecisionSupport, IDialogSupport
    {
        private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private int _selectedAvailableIndex;
        private int _selectedSelectedIndex;
        /// <summary>
        /// Saved symbol order read by `CreateLists`, so `LoadSymbolsList` must fill it first; after
        /// loading it is never null, because a failed load leaves an empty list.
        /// </summary>
        private List<string> symbolList;

        /// <summary>
        /// Stays false until the constructor finishes, and each move command clears it while it
        /// runs; it gates every command except cancel.
        /// </summary>
        private bool _canExecute;

        public ObservableCollection<KeyValuePair<string, string>> AvailableList { get; set; }
        public ObservableCollection<KeyValuePair<string, string>> SelectedList { get; set; }

        public int SelectedAvailableIndex
        {
            get { return _selectedAvailableIndex; }
            set
            {
                if (Equals(value, _selectedAvailableIndex)) return;
                _selectedAvailableIndex = value;
                OnPropertyChanged(() => SelectedAvailableIndex);
            }
        }

        public int SelectedSelectedIndex
        {
            get { return _selectedSelectedIndex; }
            set
            {
                if (Equals(value, _selectedSelectedIndex)) return;
                _selectedSelectedIndex = value;
                OnPropertyChanged(() => SelectedSelectedIndex);
            }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand UpCommand { get; private set; }

        public ICommand LeftCommand { get; private set; }

        public ICommand RightCommand { get; private set; }

        public ICommand DownCommand { get; private set; }

        public AddDropListViewModel(GALNOTIA.Interfaces.UserCode.ICore core)
            : base(core, int.MaxValue)
        {
            this.LoadSymbolsList();
            CreateLists();

            OkCommand = new RelayCommand(() =>
            {
                Logger.Debug("In Ok Command");
                this.SaveList();

                DialogResult = true;
            }, () => _canExecute);
            CancelCommand = new RelayCommand(CloseView);
            UpCommand = new RelayCommand(() =>
            {
                _canExecute = false;

                Logger.Debug("In Up Command");

                // Moves the entry up one place: for [A,B,C] at index 2, inserting C at 1 gives
                // [A,C,B,C], and removing at 3 gives [A,C,B], with selection 1. Index 0 is left
                // unchanged.
                int index = SelectedSelectedIndex;
                if (index > 0 && index < SelectedList.Count)
                {
                    var pair = SelectedList[index];
                    SelectedList.Insert(index - 1, pair);
                    SelectedList.RemoveAt(index + 1);
                    SelectedSelectedIndex = index - 1;
                }
                _canExecute = true;
            }, () => _canExecute);
            LeftCommand = new RelayCommand(() =>
            {
                _canExecute = false;

                Logger.Debug("In Left Command");

                int index = SelectedSelectedIndex;
                // The moved entry is appended to the available list and selected there. The
                // selection in the selected list stays on the same index, which is now the next
                // entry; if that index is past the end it goes to 0, or to -1 when the list is
                // empty. For [A,B,C], removing index 2 leaves [A,B] and selection 0.
                if (index < SelectedList.Count && index >= 0)
                {
                    var pair = SelectedList[index];
                    AvailableList.Add(pair);
                    SelectedAvailableIndex = AvailableList.Count - 1;
                    SelectedList.RemoveAt(index);

                    if (SelectedList.Count > index)
                    {
                        SelectedSelectedIndex = index;
                    }
                    else if (SelectedList.Count > 0)
                    {
                        SelectedSelectedIndex = 0;
                    }
                    else
                    {
                        SelectedSelectedIndex = -1;
                    }
                }
                _canExecute = true;
            }, () => _canExecute);
            RightCommand = new RelayCommand(() =>
            {
                _canExecute = false;

                Logger.Debug("In Right Command");
                int index = SelectedAvailableIndex;
                // Mirror of the left command: the entry goes to the end of the selected list, and
                // the available selection follows the same rule of same index, then 0, then -1.
                if (index < AvailableList.Count && index >= 0)
                {
                    var pair = AvailableList[index];
                    SelectedList.Add(pair);
                    SelectedSelectedIndex = SelectedList.Count - 1;
                    AvailableList.RemoveAt(index);

                    if (AvailableList.Count > index)
                    {
                        SelectedAvailableIndex = index;
                    }
                    else if (AvailableList.Count > 0)
                    {
                        SelectedAvailableIndex = 0;
                    }
                    else
                    {
                        SelectedAvailableIndex = -1;
                    }

                }
                _canExecute = true;
            }, () => _canExecute);
            DownCommand = new RelayCommand(() =>
            {
                _canExecute = false;

                Logger.Debug("In Down Command");
                int index = SelectedSelectedIndex;
                // The last index is excluded because inserting at Count + 1 would be out of range.
                // For [A,B,C] at index 0, inserting A at 2 gives [A,B,A,C], and removing at 0
                // gives [B,A,C], with selection 1.
                if (index >= 0 && index != SelectedList.Count - 1 && index < SelectedList.Count)
                {
                    KeyValuePair<string, string> pair = SelectedList[index];
                    SelectedList.Insert(index + 2, pair);
                    SelectedList.RemoveAt(index);

                    SelectedSelectedIndex = index + 1;

                }
                _canExecute = true;
            }, () => _canExecute);

            StartCountdown();

            _canExecute = true;
        }

        protected override void CloseView()
        {
            DialogResult = false;
        }

        private void CreateLists()
        {
            AvailableList = new ObservableCollection<KeyValuePair<string, string>>();
            SelectedList = new ObservableCollection<KeyValuePair<string, string>>();

            // Only instruments with `AllowView` take part. The available list keeps the data
            // provider's order, and the selected list follows the saved symbol order.
            List<GALNOTIA.Common.Classes.Instrument> instruments = _core.DataProvider.Instruments.Where(c => c.AllowView).ToList();

            foreach (var instrument in instruments)
            {
                if (!symbolList.Contains(instrument.Symbol))
                {
                    AvailableList.Add(new KeyValuePair<string, string>(instrument.Symbol, instrument.DisplayName));
                }
            }

            foreach (string symbol in symbolList)
            {
                // A saved symbol with no viewable instrument is dropped; a symbol saved twice is
                // added twice.
                GALNOTIA.Common.Classes.Instrument instrument = instruments.FirstOrDefault(i => i.Symbol == symbol);
                if (instrument != null)
                {
                    SelectedList.Add(new KeyValuePair<string, string>(instrument.Symbol, instrument.DisplayName));
                }
            }
            // For an empty list the index keeps its previous value, and the commands' range checks
            // then skip the move.
            if (AvailableList.Count > 0)
            {
                SelectedAvailableIndex = 0;
            }
            if (SelectedList.Count > 0)
            {
                SelectedSelectedIndex = 0;
            }
        }

        private void LoadSymbolsList()
        {
            try
            {
                symbolList = _core.DataProvider.GetWatchListSymbols();
                // An empty saved list falls back to every viewable symbol, so all instruments
                // start in the selected list.
                if (symbolList.Count == 0)
                {
                    symbolList = _core.DataProvider.Instruments.Where(i => i.AllowView).Select(i => i.Symbol).ToList();
                }
            }
            catch (Exception exception)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_WarningMsg, Messages.WATCHV_FailedToLoadWatchListMsg, exception, GALNOTIA.Common.Enums.MessageBoxButtonEnum.Ok);
                // After a load failure every viewable instrument lands in the available list.
                symbolList = new List<string>();
            }
        }

        private void SaveList()
        {
            // An empty selection is only warned about and is not saved, yet the OK command still
            // sets `DialogResult` to true after this returns.
            if (SelectedList.Count == 0)
            {
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_WarningMsg, ValidationMessages.CHGLSTV_ListEmpty, GALNOTIA.Common.Enums.MessageBoxButtonEnum.Ok);
                return;
            }
            try
            {
                // Only the keys (symbols) are stored, in the order shown in the selected list.
                List<string> newList = SelectedList.Select(c => c.Key).ToList();
                this._core.DataProvider.SaveWatchListSymbols(newList);
            }
            catch (Exception exception)
            {
                // A save failure is reported to the user and not rethrown, so OK still closes with
                // true.
                MessageDialogViewModel.DisplayMessage(_core, ViewNamesTitles.MSGBOX_WarningMsg, Messages.WATCHV_FailedToSaveWatchListMsg, exception, GALNOTIA.Common.Enums.MessageBoxButtonEnum.Ok);
            }
            
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #region Implementation of IDialogSupport

        /// <summary>
        /// Explicit implementation that forwards to the base `DialogResult`, so both views of the
        /// property share one value.
        /// </summary>
        bool? IDialogSupport.DialogResult
        {
            get { return DialogResult; }
            set { DialogResult = value; }
        }
        #endregion Implementation of IDialogSupport
    }

    public class OutputViewModel : LayoutElementViewModel, IOutputViewModel
    {
        private readonly GALNOTIA.Interfaces.UserCode.ICore _core;

        /// <summary>
        /// `new` hides an inherited `Messages` member; items hold the time the message was received
        /// and its text.
        /// </summary>
        public new ObservableCollection<KeyValuePair<DateTime, string>> Messages { get; private set; }

        public ICommand ClearAllCommand { get; private set; }

        public OutputViewModel(GALNOTIA.Interfaces.UserCode.ICore core)
        {
            _core = core;

            Name = "Output";
            Title = "Output";
            Messages = new ObservableCollection<KeyValuePair<DateTime, string>>();

            this.TabType = GALNOTIA.Interfaces.UserCode.TabType.OutputWindow;

            // Clear all is enabled only while at least one message is listed.
            ClearAllCommand = new RelayCommand(() => this.Messages.Clear(),
                                               () => this.Messages.Count > 0);

            core.OutputManager.Message += (c, m) =>
                                              {
                                                  // The timestamp is taken when the event is handled,
                                                  // before the insert is queued on the UI thread.
                                                  KeyValuePair<DateTime, string> message = new KeyValuePair<DateTime, string>(DateTime.Now, m.Message);
                                                  // The insert goes through `BeginInvokeInUI` so the
                                                  // bound collection changes only on the UI thread;
                                                  // index 0 keeps the newest message first.
                                                  core.ViewFactory.BeginInvokeInUI(() => this.Messages.Insert(0, message));
                                              };
        }

        
    }
}
