// Stand-in for AvalonEdit's TextEditor and TextEditorOptions (ICSharpCode.AvalonEdit): the editor
// control the code editor derives from. It keeps its document, caret, options and highlighting,
// and raises TextChanged when the document's text changes; it renders nothing of its own.
using System;
using System.ComponentModel;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : Control
    {
        public TextEditor()
        {
            Document = new TextDocument();
            Document.TextChanged += (sender, e) => TextChanged?.Invoke(this, e);
            Options = new TextEditorOptions();
            TextArea = new TextArea();
        }

        public event EventHandler TextChanged;

        public TextDocument Document { get; private set; }

        public TextEditorOptions Options { get; private set; }

        public TextArea TextArea { get; private set; }

        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public string Text
        {
            get { return Document.Text; }
            set { Document.Text = value; }
        }

        public int CaretOffset
        {
            get { return TextArea.Caret.Offset; }
            set { TextArea.Caret.Offset = value; }
        }

        public void ScrollToLine(int line)
        {
        }
    }

    public class TextEditorOptions : INotifyPropertyChanged
    {
        private bool _showEndOfLine;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool ShowEndOfLine
        {
            get { return _showEndOfLine; }
            set
            {
                if (_showEndOfLine == value)
                    return;
                _showEndOfLine = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowEndOfLine"));
            }
        }
    }
}
