/*
 * Backs one editor tab: it holds the text and display toggles, tracks unsaved changes, reads and
 * writes the text on disk, and reaches the view only through the default messenger. Setting Text
 * marks the document dirty, while LoadFile and SaveFile clear that flag and set EditedFile. The
 * EditedFile change notification in turn renames Title to the file's name. SaveFileAs only writes
 * the text. Close requests and cursor moves go out as messages; cursor messages are addressed by
 * Token.
 */
using System;
using System.Diagnostics;
using System.IO;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.MVVM.Properties;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModelInterfaces.Classes;

namespace GALNOTIA.ViewModels
{
    [DebuggerDisplay("Title: {Title}; IsActive: {IsActive}; IsSelected: {IsSelected};")]
    class CodeEditorViewModel : LayoutElementViewModel, ICodeEditorViewModel
    {
        /// <summary>
        /// A new document starts dirty, titled "New File" and with no EditedFile, so it counts as
        /// unsaved until it is first saved or loaded.
        /// </summary>
        public CodeEditorViewModel()
        {
            Title = "New File";
            CloseCommand = new RelayCommand(TryToClose);
            IsDirty = true;
        }

        /// <summary>
        /// Closing is only requested here: a DocumentPanelCloseMessage carrying this instance goes
        /// to whatever listens on the default messenger.
        /// </summary>
        private void TryToClose()
        {
            var msg = new DocumentPanelCloseMessage(this);
            Messenger.Default.Send(msg);
        }

        #region Text property
        private string text;
        public string Text
        {
            get { return text; }
            set
            {
                // Equal text is ignored, so assigning the same content again neither raises a
                // change nor marks the document dirty.
                if (value == text) return;
                text = value;
                OnPropertyChanged("Text");
                IsDirty = true;
            }
        }
        #endregion

        #region WordWrap property
        private bool wordWrap;
        public bool WordWrap
        {
            get { return wordWrap; }
            set
            {
                if (value.Equals(wordWrap)) return;
                wordWrap = value;
                OnPropertyChanged("WordWrap");
            }
        }
        #endregion

        #region ShowLineNumbers property
        private bool showLineNumbers;
        public bool ShowLineNumbers
        {
            get { return showLineNumbers; }
            set
            {
                if (value.Equals(showLineNumbers)) return;
                showLineNumbers = value;
                OnPropertyChanged("ShowLineNumbers");
            }
        }
        #endregion

        #region ShowEndOfLine property
        private bool showEndOfLine;
        public bool ShowEndOfLine
        {
            get { return showEndOfLine; }
            set
            {
                if (value.Equals(showEndOfLine)) return;
                showEndOfLine = value;
                OnPropertyChanged("ShowEndOfLine");
            }
        }
        #endregion

        #region EditedFile property
        private string editedFile;
        public string EditedFile
        {
            get { return editedFile; }
            set
            {
                if (value == editedFile) return;
                editedFile = value;
                OnPropertyChanged("EditedFile");
            }
        }

        /// <summary>
        /// Created lazily on first read of Token and kept for the rest of the instance's life.
        /// </summary>
        private Guid token;
        public Guid Token
        {
            get
            {
                if (token == Guid.Empty) { token = Guid.NewGuid(); }
                return token;
            }
        }
        #endregion


        #region IsDirty property
        private bool isDirty;
        public bool IsDirty
        {
            get { return isDirty; }
            private set
            {
                if (value.Equals(isDirty)) return;
                isDirty = value;
                OnPropertyChanged("IsDirty");
            }
        }
        #endregion

        public void SaveFile([NotNull] string fileName)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");

            using (var sw = new StreamWriter(fileName))
                sw.Write(Text);
            // Cleared only after the writer is disposed, so if writing throws, IsDirty and
            // EditedFile keep their old values.
            IsDirty = false;
            EditedFile = fileName;
        }

        public void LoadFile([NotNull] string fileName)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");

            using (var sr=new StreamReader(fileName))
                Text=sr.ReadToEnd();
            // Must come after the Text assignment, because setting Text marks the document dirty
            // again; in the other order a freshly loaded file would stay flagged as changed.
            IsDirty = false;
            EditedFile = fileName;
        }


        /// <summary>
        /// Unlike SaveFile, this leaves IsDirty, EditedFile and Title unchanged after writing.
        /// </summary>
        public void SaveFileAs(string fileName)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");

            using (var sw = new StreamWriter(fileName))
                sw.Write(Text);
        }

        public void SetCursorPosition(CursorPosition pos)
        {
            var msg = new SetPositionMessage(this) { Position = pos };
            // Token is passed as the messenger token, so only receivers registered under this same
            // Guid get the position.
            Messenger.Default.Send(msg, Token);
            
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Title follows the file name, for example EditedFile "scripts\main.txt" gives Title
            // "main.txt".
            if (propertyName.Equals("EditedFile"))
                Title = Path.GetFileName(EditedFile);
        }
    }
}
