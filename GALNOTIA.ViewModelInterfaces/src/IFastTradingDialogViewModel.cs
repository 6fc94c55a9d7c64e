/*
 * Describes the fast trading dialog: OK and Cancel commands and an entry price background brush.
 * It does not extend IDialogSupport.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IFastTradingDialogViewModel
    {
        ICommand OkCommand { get; }

        ICommand CancelCommand { get; }

        Brush EntryPriceBackground { get; }
    }
}
