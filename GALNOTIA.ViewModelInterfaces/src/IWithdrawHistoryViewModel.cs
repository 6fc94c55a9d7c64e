using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.ViewModelInterfaces
{
    /// <summary>
    /// ViewModel for withdraw history window.
    /// </summary>
    public interface IWithdrawHistoryViewModel : ILayoutElementViewModel, IDisposable
    {
        /// <summary>
        /// Command.
        /// This command is invoked to obtain the today's operations.
        /// </summary>
        ICommand QueryTodayCommand { get; }

        /// <summary>
        /// Command.
        /// This command is invoked to obtain the last 5 days operations.
        /// </summary>
        ICommand QueryFiveDaysCommand { get; }

        /// <summary>
        /// Collection of records.
        /// </summary>
        ObservableCollection<WithdrawRecord> Records { get; }
    }
}
