/*
 * Backs a confirmation dialog with two commands: OK runs the supplied callback and then sets
 * DialogResult to true, while Cancel only sets DialogResult to true, so the callback is the sole
 * difference between them.
 */
using System;
using System.Windows;
using System.Windows.Input;

using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModels.Helpers;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    public class FastTradingCancelDialogViewModel : ViewModelBase, IFastTradingCancelDialogViewModel       
    {
        public FastTradingCancelDialogViewModel(ICore core, Action onOkClicked)
        {         
            OkCommand = new Command(() => { onOkClicked();  DialogResult = true; });

            CancelCommand = new Command(() => DialogResult = true);            
        }

        #region IFastTradingDialogViewModel Members

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }


        #endregion
    }
}
