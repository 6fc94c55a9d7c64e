using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Chart.Properties;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using zaldeMex.Languages;
using NLog;
using ICore = GALNOTIA.Interfaces.UserCode.ICore;

namespace GALNOTIA.ViewModels {
    /// <summary>
    /// DialogResult is set to true only after every unsaved tab has been saved or discarded, and is
    /// left unset if the user cancels.
    /// </summary>
    public class CodeEditorWindowViewModel : ViewModelBase, ICodeEditorWindowViewModel, IDialogSupport {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Supplies the code builder, the dialogs and message boxes (ViewFactory) and the code
        /// folder (FolderManager); the constructor rejects null.
        /// </summary>
        private readonly ICore m_core;
        /// <summary>
        /// Save and Build act on this tab. It stays null until the first tab is created, and while
        /// it is null CanCompile disables Build, Save and SaveAs.
        /// </summary>
        private ICodeEditorViewModel m_selectedCodeEditor;
        private string m_status;
        private IErrorsViewModel m_errorsPanel;
        private ICommand m_build;
        private ICommand m_new;
        private ICommand m_open;
        private ICommand m_save;
        private ICommand m_saveAs;
        private ICommand m_closing;
        private ObservableCollection<ICodeEditorViewModel> m_documentPanels;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CodeEditorWindowViewModel([NotNull] ICore core) {
            if (core == null) {
                throw new ArgumentNullException("core");
            }
            m_core = core;

            // Build, Save and SaveAs share CanCompile, so they only run while a tab is selected.
            // New, Open and Closing have no guard.
            Build = new RelayCommand(DoBuild, CanCompile);
            New = new RelayCommand(() => DoNew());
            Open = new RelayCommand(DoOpen);
            // The lambda drops DoSave's bool result because RelayCommand takes a plain Action.
            Save = new RelayCommand(() => DoSave(), CanCompile);
            SaveAs = new RelayCommand(DoSaveAs, CanCompile);
            Closing = new RelayCommand(DoClosingPanel);

            // Paired with the unsubscribe in Dispose; until then the builder's event keeps a
            // reference to this view model.
            core.CodeBuilder.CodeCompiled += OnCodeCompiled;

            Status = "Ready";
            DocumentPanels = new ObservableCollection<ICodeEditorViewModel>();
            ErrorsPanel = new ErrorsViewModel();

            // Both registrations are keyed on this instance and are removed in Dispose.
            Messenger.Default.Register<TextEditorGoToPositionMessage>(this, OpenFileFromErrorMessage);
            Messenger.Default.Register<DocumentPanelCloseMessage>(this, OnDocumentPanelCloseMessage);
        }

        public IErrorsViewModel ErrorsPanel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_errorsPanel; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_errorsPanel = value; }
        }

        public ICodeEditorViewModel SelectedCodeEditor {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_selectedCodeEditor; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Reassigning the same tab raises no PropertyChanged.
                if (Equals(value, m_selectedCodeEditor))
                    return;
                m_selectedCodeEditor = value;
                OnPropertyChanged("SelectedCodeEditor");
            }
        }

        public ICommand Build {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_build; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { m_build = value; }
        }

        public ICommand New {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_new; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { m_new = value; }
        }

        public ICommand Open {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_open; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { m_open = value; }
        }

        public ICommand Save {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_save; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { m_save = value; }
        }

        public ICommand SaveAs {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_saveAs; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { m_saveAs = value; }
        }

        public ICommand Closing {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_closing; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { m_closing = value; }
        }

        public string Status {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_status; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if (value == m_status)
                    return;
                m_status = value;
                OnPropertyChanged("Status");
            }
        }

        public ObservableCollection<ICodeEditorViewModel> DocumentPanels {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_documentPanels; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { m_documentPanels = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DoBuild() {
            if (!DoSave())
                return;
            Status = "Compiling.....";
            ErrorsPanel.Errors.Clear();
            m_core.CodeBuilder.CompileCode();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ICodeEditorViewModel DoNew() {
            SelectedCodeEditor = new CodeEditorViewModel {
                Title = Constants.TempFileName,
                IsActive = true,
                IsSelected = true,
                EditedFile = Constants.TempFileName
            };
            DocumentPanels.Add(SelectedCodeEditor);
            return SelectedCodeEditor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DoOpen() {
            string fileName = m_core.ViewFactory.ShowOpenFileDialog(
                Constants.CsExtension
                , m_core.FolderManager.CodeDirectory);
            if (String.IsNullOrEmpty(fileName))
                return;
            // Exact, case-sensitive comparison, so an already open file is reselected rather than
            // loaded into a second tab. If LoadFile throws, TryCatchHandler reports it and the tab
            // added by DoNew is kept.
            var r = DocumentPanels.FirstOrDefault(vm => vm.EditedFile.Equals(fileName));
            if (r != null)
                SelectedCodeEditor = r;
            else {
                DoNew();
                TryCatchHandler(() => SelectedCodeEditor.LoadFile(fileName));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OpenFile(string fileName) {
            if (String.IsNullOrEmpty(fileName))
                return;
            var r = DocumentPanels.FirstOrDefault(vm => vm.EditedFile.Equals(fileName));
            if (r != null)
                SelectedCodeEditor = r;
            else {
                DoNew();
                TryCatchHandler(() => SelectedCodeEditor.LoadFile(fileName));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddNewTab() {
            DoNew();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool DoSave() {
            string fileName = SelectedCodeEditor.EditedFile;
            if (String.Equals(fileName, Constants.TempFileName)) {
                fileName = m_core.ViewFactory.ShowSaveFileDialog(Constants.CsExtension, m_core.FolderManager.CodeDirectory);
                if (String.IsNullOrEmpty(fileName))
                    return false;
            }
            return TryCatchHandler(() => SelectedCodeEditor.SaveFile(fileName));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DoSaveAs() {
            // Always asks for a path, even for a titled tab, and calls SaveFileAs; whether the
            // save succeeded is not passed on.
            string fileName = m_core.ViewFactory.ShowSaveFileDialog(Constants.CsExtension, m_core.FolderManager.CodeDirectory);
            if (String.IsNullOrEmpty(fileName))
                return;
            TryCatchHandler(() => SelectedCodeEditor.SaveFileAs(fileName));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DoClosingPanel() {
            if (DocumentPanels.All(c => !c.IsDirty)) {
                DialogResult = true;
                return;
            }
            // The snapshot is needed because the loop removes from DocumentPanels; enumerating the
            // collection while removing from it would throw InvalidOperationException.
            var tmp = DocumentPanels.Where(c => c.IsDirty).ToList();
            foreach (var vm in tmp) {
                SelectedCodeEditor = vm;
                MessageBoxResult MBResult = m_core.ViewFactory.ShowMessageBoxX(
                    string.Format(ViewNamesTitles.MSGBOX_SaveChanges, vm.EditedFile)
                    , ViewNamesTitles.MSGBOX_WarningMsg
                    , MessageBoxButton.YesNoCancel
                    , MessageBoxImage.Exclamation);
                // There is no default case, so any other result falls through to the removal, just
                // as No does.
                switch (MBResult) {
                    case MessageBoxResult.Yes:
                        if (!DoSave())
                            return;
                        break;
                    case MessageBoxResult.Cancel: 
                        return;
                    case MessageBoxResult.No:
                        break;
                }
                // Both a saved Yes and No drop the tab, so each file is asked about at most once per
                // closing attempt.
                DocumentPanels.Remove(vm);
            }
            DialogResult = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        bool TryCatchHandler(Action work) {
            try {
                work();
                return true;
            }
// ReSharper disable once CatchAllClause
            catch (Exception ex) {
                Logger.Log(LogLevel.Error, ex, work.Method.Name);
                m_core.ViewFactory.ShowMessageBoxX(
                    ex.Message
                    , ViewNamesTitles.MSGBOX_ErrorMsg
                    , MessageBoxButton.OK
                    , MessageBoxImage.Hand);
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnCodeCompiled(CompilerResults results) {
            if (results.Errors.HasErrors) {
                Status = "Errors...";
                var errors = results.Errors.OfType<CompilerError>().OrderBy(c => c.IsWarning).ToList();
                m_core.ViewFactory.BeginInvokeInUI(() => {
                    foreach (var err in errors)
                        ErrorsPanel.Errors.Add(err);
                });
                Status = "Errors...";
            }
            else {
                Status = "Build succeded";
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OpenFileFromErrorMessage(TextEditorGoToPositionMessage message) {
            var vm = DocumentPanels.FirstOrDefault(p => p.EditedFile.Equals(message.FileName, StringComparison.OrdinalIgnoreCase));
            if (vm == null) {
                bool wasSuccessful = false;
                // wasSuccessful is read straight after this call, so InvokeInUI must run the
                // delegate before it returns.
                m_core.ViewFactory.InvokeInUI(() => {
                    vm = DoNew();
                    wasSuccessful = TryCatchHandler(() => SelectedCodeEditor.LoadFile(message.FileName));
                    if (!wasSuccessful)
                        m_core.ViewFactory.ShowMessageBoxX(
                            ExceptionMessages.FileNotExists
                            , ViewNamesTitles.MSGBOX_ErrorMsg
                            , MessageBoxButton.OK
                            , MessageBoxImage.Hand);
                });
                if (!wasSuccessful)
                    return;
            }
            SelectedCodeEditor = vm;
            SelectedCodeEditor.SetCursorPosition(message.Position);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnDocumentPanelCloseMessage(DocumentPanelCloseMessage message) {
            var vm = (CodeEditorViewModel)message.Sender;
            if (!DocumentPanels.Contains(vm))
                return;
            if (vm.IsDirty) {
                SelectedCodeEditor = vm;
                if (!DoSave())
                    return;
            }
            DocumentPanels.Remove(vm);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanCompile() {
            return SelectedCodeEditor != null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (!disposing) 
                return;
            Messenger.Default.Unregister<TextEditorGoToPositionMessage>(this);
            Messenger.Default.Unregister<DocumentPanelCloseMessage>(this);
            foreach (var d in DocumentPanels)
                ((IDisposable)d).Dispose();
            m_core.CodeBuilder.CodeCompiled -= OnCodeCompiled;
        }

        /// <summary>
        /// The explicit IDialogSupport member forwards to the class's own DialogResult, so both
        /// names read and write the same value.
        /// </summary>
        bool? IDialogSupport.DialogResult { 
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return DialogResult; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { DialogResult = value; }
        }


        /// <summary>
        /// Title of a tab not saved yet, and the filter of the C# file dialogs.
        /// </summary>
        private static class Constants
        {
            public const string TempFileName = "TempFileName";
            public const string CsExtension = "CsExtension|*.cs";
        }

        /// <summary>
        /// Its text is shown when a file named in a go-to-position message cannot be loaded.
        /// </summary>
        private static class ExceptionMessages
        {
            public const string FileNotExists = "FileNotExists";
        }
    }
}
