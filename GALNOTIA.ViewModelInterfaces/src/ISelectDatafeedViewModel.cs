/*
 * Describes a dialog with a settable list of datafeed names and the chosen name as a string.
 */
using System.Collections.Generic;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface ISelectDatafeedViewModel : IDialogDecisionSupport
    {
        List<string> Datafeeds { get; set; }
        string SelectedDatafeed { set; get; }
    }
}
