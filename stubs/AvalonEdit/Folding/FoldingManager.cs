// Stand-in for AvalonEdit's folding (ICSharpCode.AvalonEdit.Folding): a FoldingManager installed
// on a text area keeps the folds a strategy finds; BraceFoldingStrategy finds one fold for each
// pair of braces that spans more than one line. Nothing is drawn.
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    public class NewFolding
    {
        public NewFolding(int startOffset)
        {
            StartOffset = startOffset;
        }

        public int StartOffset { get; private set; }
    }

    public class FoldingManager
    {
        private readonly List<NewFolding> _foldings = new List<NewFolding>();

        /// <summary>
        /// The text area is ignored here; AvalonEdit's Install attaches the manager to it so the
        /// folds show in the editor.
        /// </summary>
        public static FoldingManager Install(TextArea textArea)
        {
            return new FoldingManager();
        }

        public static void Uninstall(FoldingManager manager)
        {
            manager._foldings.Clear();
        }

        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings)
        {
            _foldings.Clear();
            _foldings.AddRange(newFoldings);
        }
    }

    public abstract class AbstractFoldingStrategy
    {
        public abstract void UpdateFoldings(FoldingManager manager, TextDocument document);
    }

    public class BraceFoldingStrategy : AbstractFoldingStrategy
    {
        public override void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
            var foldings = new List<NewFolding>();
            var openings = new Stack<int>();
            string text = document.Text;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '{')
                {
                    openings.Push(i);
                }
                else if (text[i] == '}' && openings.Count > 0)
                {
                    int start = openings.Pop();
                    if (text.IndexOf('\n', start, i - start) >= 0)
                        foldings.Add(new NewFolding(start));
                }
            }
            foldings.Sort((a, b) => a.StartOffset.CompareTo(b.StartOffset));
            manager.UpdateFoldings(foldings);
        }
    }
}
