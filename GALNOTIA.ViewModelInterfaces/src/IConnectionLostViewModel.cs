/*
 * Describes a lost-connection dialog whose connecting flag and status, error and reason texts are
 * all settable.
 */
using System.Runtime.CompilerServices;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IConnectionLostViewModel : IDialogDecisionSupport
    {
        bool IsConnecting { get; set; }
        string Status { get; set; }
        string Error { get; set; }

        string Reason { get; set; }
    }
}
