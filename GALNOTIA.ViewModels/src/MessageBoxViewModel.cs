using System.Windows;
using GALNOTIA.Common.Enums;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// The plain-text message dialog for callers that name a WPF MessageBoxButton; OKCancel shows
    /// the Cancel button, every other choice OK alone.
    /// </summary>
    public class MessageBoxViewModel : MessageDialogViewModel
    {
        public MessageBoxViewModel(string title, string message, MessageBoxButton button)
            : base(title, message, button == MessageBoxButton.OKCancel ? MessageBoxButtonEnum.OkCancel : MessageBoxButtonEnum.Ok)
        {
        }
    }
}
