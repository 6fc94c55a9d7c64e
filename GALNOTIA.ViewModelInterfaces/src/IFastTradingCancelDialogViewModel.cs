using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    /// <summary>
    /// Confirmation dialog for cancelling one-click trading.
    /// </summary>
    public interface IFastTradingCancelDialogViewModel
    {
        ICommand OkCommand { get; }

        ICommand CancelCommand { get; }
    }
}
