/*
 * Resolves a view for a view model from the static ViewModelToView list and shows it as a modal or
 * modeless WPF window, switching to the UI dispatcher when called from another thread.
 * ShowDialogView and ShowView both build the window through CreateWindow, which sets the
 * DataContext and, for a ViewModelBase, subscribes to PropertyChanged so that DialogResult,
 * CloseDialog and Activated drive the window. That subscription is removed when the window closes.
 * The remaining methods wrap message boxes and file dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace GALNOTIA.MVVM
{
    /// <summary>
    /// Shows the view registered in ViewModelToView for a view model, with the view model as its
    /// DataContext, and closes it when the view model sets DialogResult or CloseDialog.
    /// </summary>
    public abstract class ViewFactoryBase : IViewFactory
    {
        /// <summary>
        /// Shared by every factory instance; entry order matters, because the fallback lookup takes
        /// the first assignable entry.
        /// </summary>
        protected static readonly List<ResolveItem> ViewModelToView = new List<ResolveItem>();

        public void BeginInvokeInUI(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        public void InvokeInUI(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }

        public bool? ShowDialogView<T>(T viewModel, object context = null)
        {
            // A view model that has decided before it is shown (the identity check answers in its
            // constructor) gives its result without a window.
            ViewModelBase decided = viewModel as ViewModelBase;
            if (decided != null && decided.DialogResult.HasValue)
                return decided.DialogResult;
            // View models open views from worker threads too (login replies, countdowns); windows
            // are made and shown on the UI thread.
            if (!Application.Current.Dispatcher.CheckAccess())
                return Application.Current.Dispatcher.Invoke(() => ShowDialogView(viewModel, context));
            // A context that is not a string becomes null here, so only entries registered without
            // a context match exactly.
            Window window = CreateWindow(viewModel, context as string, true);
            return window.ShowDialog();
        }

        public void ShowView<T>(T viewModel, Action onClosed = null, string context = null)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke blocks the caller only until the window is created and shown, because
                // Show returns at once.
                Application.Current.Dispatcher.Invoke(() => ShowView(viewModel, onClosed, context));
                return;
            }
            Window window = CreateWindow(viewModel, context, false);
            if (onClosed != null)
                window.Closed += (sender, e) => onClosed();
            window.Show();
        }

        public MessageBoxResult ShowMessageBoxX(string message, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None)
        {
            return MessageBox.Show(message, caption, button, image);
        }

        public string ShowOpenFileDialog(string filter, string initialDirectory)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = filter, InitialDirectory = initialDirectory };
            // ShowDialog returns bool?, so both false and null from a cancelled dialog give null.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public string ShowSaveFileDialog(string filter, string initialDirectory)
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = filter, InitialDirectory = initialDirectory };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private static Window CreateWindow(object viewModel, string context, bool modal)
        {
            Type viewModelType = viewModel.GetType();
            // The exact type and context are tried first; otherwise the first entry whose type is
            // the view model's type, a base class or an interface wins, whatever its context. A
            // derived view model asked for with context "x", where only its base is registered,
            // gets the base's view.
            ResolveItem item = ViewModelToView.FirstOrDefault(i => i.ViewModelType == viewModelType && i.Context == context)
                               ?? ViewModelToView.FirstOrDefault(i => i.ViewModelType.IsAssignableFrom(viewModelType));
            if (item == null)
                throw new InvalidOperationException("No view registered for " + viewModelType.FullName);

            object view = Activator.CreateInstance(item.ViewType);
            // A view that is not a Window is hosted in a new window sized to its content.
            Window window = view as Window ?? new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
            window.DataContext = viewModel;
            // Only modal windows get an owner, and only once the main window is loaded and is not
            // this window.
            if (modal && Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow != window && Application.Current.MainWindow.IsLoaded)
                window.Owner = Application.Current.MainWindow;

            ViewModelBase model = viewModel as ViewModelBase;
            if (model != null)
            {
                // Declared as null first, so that the lambda can refer to itself when re-posting
                // and when unsubscribing.
                PropertyChangedEventHandler handler = null;
                bool closed = false;
                handler = (sender, e) =>
                {
                    // View models set DialogResult from worker and timer threads too; the window
                    // is only touched on its own thread, and not after it has closed.
                    if (!window.Dispatcher.CheckAccess())
                        window.Dispatcher.BeginInvoke(handler, sender, e);
                    else if (closed)
                        return;
                    else if (e.PropertyName == "DialogResult" && model.DialogResult.HasValue)
                    {
                        // Setting DialogResult on a visible modal window closes it and becomes
                        // ShowDialog's return value; a modeless window does not accept
                        // DialogResult, so it is closed instead.
                        if (modal && window.IsVisible)
                            window.DialogResult = model.DialogResult;
                        else
                            window.Close();
                    }
                    else if (e.PropertyName == "CloseDialog" && model.CloseDialog)
                        window.Close();
                    else if (e.PropertyName == "Activated" && model.Activated)
                        window.Activate();
                };
                model.PropertyChanged += handler;
                // The flag makes calls already queued by BeginInvoke do nothing, and unsubscribing
                // drops the view model's reference to the window.
                window.Closed += (sender, e) => { closed = true; model.PropertyChanged -= handler; };
            }
            return window;
        }
    }
}
