// Stand-in for AvalonEdit's completion and insight windows (ICSharpCode.AvalonEdit.CodeCompletion):
// CompletionWindow keeps its list of ICompletionData, the selected item and the start offset
// (the caret's when it opens); OverloadInsightWindow keeps its IOverloadProvider. Neither renders
// anything: Close (and, for the completion list, RequestInsertion) raises Closed, which the code
// editor handles.
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public interface ICompletionData
    {
        string Text { get; }
    }

    public interface IOverloadProvider
    {
    }

    public abstract class CompletionWindowBase
    {
        protected CompletionWindowBase(TextArea textArea)
        {
            StartOffset = textArea.Caret.Offset;
        }

        public event EventHandler Closed;

        public int StartOffset { get; set; }

        public void Show()
        {
        }

        public void Close()
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class CompletionWindow : CompletionWindowBase
    {
        public CompletionWindow(TextArea textArea)
            : base(textArea)
        {
            CompletionList = new CompletionList();
            CompletionList.InsertionRequested += (sender, e) => Close();
        }

        public CompletionList CompletionList { get; private set; }

        public bool CloseWhenCaretAtBeginning { get; set; }
    }

    public class CompletionList
    {
        private readonly List<ICompletionData> _completionData = new List<ICompletionData>();

        public event EventHandler InsertionRequested;

        public IList<ICompletionData> CompletionData
        {
            get { return _completionData; }
        }

        public ICompletionData SelectedItem { get; set; }

        public void SelectItem(string text)
        {
            SelectedItem = _completionData.FirstOrDefault(d => d.Text.StartsWith(text, StringComparison.OrdinalIgnoreCase));
        }

        public void RequestInsertion(EventArgs e)
        {
            InsertionRequested?.Invoke(this, e);
        }
    }

    public class OverloadInsightWindow : CompletionWindowBase
    {
        public OverloadInsightWindow(TextArea textArea)
            : base(textArea)
        {
        }

        public IOverloadProvider Provider { get; set; }
    }
}
