using System;
using System.Windows;

namespace GALNOTIA.MVVM
{
    /// <summary>
    /// Shows the view registered for a view model, and runs work on the UI thread.
    /// </summary>
    public interface IViewFactory
    {
        void BeginInvokeInUI(Action action);

        void InvokeInUI(Action action);

        bool? ShowDialogView<T>(T viewModel, object context = null);

        void ShowView<T>(T viewModel, Action onClosed = null, string context = null);

        MessageBoxResult ShowMessageBoxX(string message, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None);

        string ShowOpenFileDialog(string filter, string initialDirectory);

        string ShowSaveFileDialog(string filter, string initialDirectory);
    }
}
