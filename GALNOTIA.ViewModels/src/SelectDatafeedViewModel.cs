/*
 * Backs a dialog that lets the user pick one datafeed from those the data provider offers. The OK
 * and Cancel commands set the dialog result to true or false.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Linq;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.Interfaces;
using GALNOTIA.MVVM;

namespace GALNOTIA.ViewModels
{
    public class SelectDatafeedViewModel : ViewModelBase, ISelectDatafeedViewModel
    {
        public SelectDatafeedViewModel(IDataProvider dataProvider)
        {
            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            // The list is a copy taken now, so later changes to the provider's feeds do not show
            // here.
            Datafeeds = new List<string>(dataProvider.AvailableDatafeeds);

            // Preselects the first feed, or null when the provider offers none.
            SelectedDatafeed = dataProvider.AvailableDatafeeds.FirstOrDefault();

            OkCommand = new RelayCommand(() =>
            {
                this.DialogResult = true;
            });

            CancelCommand = new RelayCommand(() =>
            {
                this.DialogResult = false;
            });
        }

        #region ISelectDatafeedViewModel members

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public List<string> Datafeeds { get; set; }
        public string SelectedDatafeed { get; set; }

        /// <summary>
        /// This explicit interface member reads and writes the base class's DialogResult.
        /// </summary>
        bool? IDialogSupport.DialogResult
        {
            get
            {
                return base.DialogResult;
            }
            set
            {
                base.DialogResult = value;
            }
        }

        #endregion
    }
}
