// Stand-in for AvalonEdit's TextDocument (ICSharpCode.AvalonEdit.Document): keeps the editor's
// text and raises TextChanged when it changes.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    public class TextDocument
    {
        private string _text = string.Empty;

        public event EventHandler TextChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (_text == value)
                    return;
                _text = value;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
