/*
 * Backs a dialog where the user picks an instrument symbol, a time frame and a bar count for a
 * chart. The constructor takes the symbol list from the given instruments and sets the defaults:
 * 1000 bars, the first symbol and M30. The bound properties raise change notifications only when a
 * value actually changes. IDataErrorInfo reports an error only for a blank SelectedSymbol.
 * OkCommand and CancelCommand set DialogResult to true or false.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.ComponentModel;
using GALNOTIA.MVVM;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.Common.Classes;
using GALNOTIA.ViewModelInterfaces;
using GalaSoft.MvvmLight.Command;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    public class ChartSelectionViewModel : mFViewModelBase, IChartSelectionViewModel, IDataErrorInfo
    {
        private int _barsCount;
        private string _selectedSymbol;
        private TimeFrame _selectedTimeFrame;
        private IList<Instrument> _instruments;
        private List<string> _symbols;
        private ICommand _okCommand;
        private ICommand _cancelCommand;

        public ChartSelectionViewModel(ICore core, IList<Instrument> instruments)
            : base(core, int.MaxValue)
        {
            Instruments = instruments;
            // Symbols keeps the order of the instruments, and a null instruments list makes Select
            // throw ArgumentNullException.
            Symbols = Instruments.Select(c => c.Symbol).ToList();
            BarsCount = 1000;
            // First throws InvalidOperationException when no instruments were given, so the list
            // must hold at least one.
            SelectedSymbol = Symbols.First();
            // Sets the culture used by EnumTypeNames from the core's CurrentCluture before the
            // time frame default is assigned.
            EnumTypeNames.Culture = _core.CurrentCluture;
            SelectedTimeFrame = TimeFrame.M30;
            OkCommand = new RelayCommand(Ok);
            CancelCommand = new RelayCommand(CloseView);
        }

        public IList<Instrument> Instruments
        {
            get { return _instruments; }
            private set { _instruments = value; }
        }

        public List<string> Symbols
        {
            get { return _symbols; }
            private set { _symbols = value; }
        }

        public string SelectedSymbol
        {
            get { return _selectedSymbol; }
            set
            {
                // Null is rejected here, so the blank-symbol check in the indexer can only fire
                // for an empty or whitespace string.
                if (value == null)
                    throw new ArgumentNullException("value");
                if (value == _selectedSymbol) return;
                _selectedSymbol = value;
                OnPropertyChanged("SelectedSymbol");
            }
        }

        public TimeFrame SelectedTimeFrame
        {
            get { return _selectedTimeFrame; }
            set
            {
                if (value == _selectedTimeFrame) return;
                _selectedTimeFrame = value;
                OnPropertyChanged("SelectedTimeFrame");
            }
        }

        public int BarsCount
        {
            get { return _barsCount; }
            set
            {
                if (value == _barsCount) return;
                _barsCount = value;
                OnPropertyChanged("BarsCount");
            }
        }

        public ICommand OkCommand
        {
            get { return _okCommand; }
            private set { _okCommand = value; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            private set { _cancelCommand = value; }
        }

        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Only the "SelectedSymbol" column is validated; every other column name yields an empty
        /// string, which means no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return columnName == "SelectedSymbol" && string.IsNullOrWhiteSpace(_selectedSymbol) ? "Symbol should be not empty" : string.Empty;
            }
        }

        private void Ok()
        {
            DialogResult = true;
        }

        protected override void CloseView()
        {
            DialogResult = false;
        }

        /// <summary>
        /// Explicit IDialogSupport implementation that reads and writes the base DialogResult, so
        /// callers see the values set by Ok and CloseView through the interface.
        /// </summary>
        bool? IDialogSupport.DialogResult { get { return DialogResult; } set { DialogResult = value; } }
    }
}
