/*
 * Declares one member, the read-only ExportHistoryCommand.
 */
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface ITradesHistoryViewModel
    {
         ICommand ExportHistoryCommand { get; }
    }
}
