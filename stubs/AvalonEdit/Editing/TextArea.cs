// Stand-in for AvalonEdit's TextArea and Caret (ICSharpCode.AvalonEdit.Editing): the editing area
// keeps its caret position and indentation strategy and carries the TextEntering/TextEntered
// events the code editor handles. It renders nothing of its own.
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Indentation;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea : Control
    {
        public TextArea()
        {
            Caret = new Caret();
        }

        public event TextCompositionEventHandler TextEntering;

        public event TextCompositionEventHandler TextEntered;

        public Caret Caret { get; private set; }

        public IIndentationStrategy IndentationStrategy { get; set; }
    }

    public class Caret
    {
        public int Offset { get; set; }

        public int Line { get; set; }

        public int Column { get; set; }

        public void Show()
        {
        }
    }
}
