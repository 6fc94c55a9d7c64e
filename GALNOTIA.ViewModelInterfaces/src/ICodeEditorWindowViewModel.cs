/*
 * Describes the code editor window: build, new, open, save, save-as and closing commands, a
 * settable status text and the open editor documents. Through IDialogSupport it also carries a
 * nullable DialogResult.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using GALNOTIA.Chart;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;


namespace GALNOTIA.ViewModelInterfaces
{
    public interface ICodeEditorWindowViewModel : IDialogSupport
    {
        ICommand Build { get; }
        ICommand New { get; }
        ICommand Open { get; }
        ICommand Save { get; }
        ICommand SaveAs { get; }
        ICommand Closing { get; }

        string Status { get; set; }

        ObservableCollection<ICodeEditorViewModel> DocumentPanels { get; }
    }
}
