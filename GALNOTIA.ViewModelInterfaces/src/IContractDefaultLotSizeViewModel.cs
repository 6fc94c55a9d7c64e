/*
 * Describes a dialog listing ContractSetting entries for default lot sizes. OkCommand and
 * CancelCommand repeat the members of IDialogDecisionSupport.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALNOTIA.Common.Classes;
using zaldeMex.Settings;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IContractDefaultLotSizeViewModel : IDialogDecisionSupport
    {
        ObservableCollection<ContractSetting> Items { get; }

        ICommand OkCommand { get; }
        ICommand CancelCommand { get; }
    }
}
