/*
 * Backs a selection dialog that picks one symbol from a given instrument list. The constructor
 * derives Symbols from the instruments and preselects the first one. OkCommand and CancelCommand
 * only set DialogResult, so the caller reads SelectedSymbol afterwards. The indexer reports a
 * validation message for SelectedSymbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using zaldeMex.Languages;
using System.Windows.Input;

namespace GALNOTIA.ViewModels
{
    public class ChartCompareSelectionViewModel : mFViewModelBase
    {
        private string m_selectedSymbol;

        public ChartCompareSelectionViewModel(ICore core, List<Instrument> instruments) 
            : base(core, int.MaxValue)
        {

            this.Instruments = instruments;
            this.Symbols = this.Instruments.Select(c => c.Symbol).ToList();

            // First throws InvalidOperationException on an empty list, so callers must pass at
            // least one instrument. Symbols keeps duplicates and the list's order.
            this.SelectedSymbol = this.Symbols.First();

            // Points EnumTypeNames at the core's current culture.
            EnumTypeNames.Culture = this._core.CurrentCluture;
            OkCommand = new RelayCommand(OkClick);
            CancelCommand = new RelayCommand(this.CloseView);
        }

        public List<Instrument> Instruments
        {
            get; private set;
        }
        public List<String> Symbols
        {
            get; private set;
        }


        public string SelectedSymbol
        {
            get { return m_selectedSymbol; }

            set
            {
                // Null is rejected here, so the indexer's error can only come from an empty or
                // whitespace value.
                if (value == null)
                {
                    throw new ArgumentNullException("ChartList");
                }

                if (value == m_selectedSymbol)
                {
                    return;
                }

                m_selectedSymbol = value;

                OnPropertyChanged("SelectedSymbol");
            }
        }

        /// <summary>
        /// Gets the command to exit the window
        /// </summary>
        public ICommand OkCommand{ get; private set; }

        /// <summary>
        /// Gets the command to exit the window
        /// </summary>
        public ICommand CancelCommand{ get; private set; }

        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string columnName]
        {
            get
            {
                // Only the SelectedSymbol column is checked. Every other name, like Error, yields
                // an empty string, meaning no error.
                if (columnName == "SelectedSymbol" && string.IsNullOrWhiteSpace(this.m_selectedSymbol))
                {
                    return "SelectedSymbolError";
                }

                return string.Empty;
            }
        }

        private void OkClick()
        {
            this.DialogResult = true;
        }

        protected override void CloseView()
        {
            // Cancel sets DialogResult to false without taking _processingLock.
            this.DialogResult = false;
        }
    }
}
