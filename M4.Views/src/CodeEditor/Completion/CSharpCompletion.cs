using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.NRefactory.Editor;

namespace GALNOTIA.Views.CodeEditor.Completion
{
    /// <summary>
    /// Word completion over the document's own text: the identifiers written elsewhere in the
    /// document that begin with the word before the caret. After '(' it offers an overload hint.
    /// </summary>
    public static class CSharpCompletion
    {
        public static CodeCompletionResult GetCompletions(IDocument document, int offset, bool controlSpace)
        {
            string text = document.Text;
            CodeCompletionResult result = new CodeCompletionResult();
            // Right after '(' only an overload hint is offered, with no word list.
            if (offset > 0 && text[offset - 1] == '(')
            {
                result.OverloadProvider = new CSharpOverloadProvider(offset);
                return result;
            }

            // Walk back over word characters. For text ending "x.Cou" at offset, the trigger word
            // is "Cou" and start is the index of 'C'.
            int start = offset;
            while (start > 0 && IsWordChar(text[start - 1]))
                start--;
            result.TriggerWord = text.Substring(start, offset - start);
            result.TriggerWordLength = result.TriggerWord.Length;
            // With nothing typed, words are listed only when controlSpace is set or just after
            // '.'.
            if (result.TriggerWordLength == 0 && !controlSpace && !(offset > 0 && text[offset - 1] == '.'))
                return result;

            // The set drops repeats; its order is not sorted.
            HashSet<string> words = new HashSet<string>();
            int i = 0;
            while (i < text.Length)
            {
                if (!IsWordChar(text[i]))
                {
                    i++;
                    continue;
                }
                int wordStart = i;
                while (i < text.Length && IsWordChar(text[i]))
                    i++;
                string word = text.Substring(wordStart, i - wordStart);
                // Skip the word at the caret itself, words starting with a digit, and exact
                // matches. An empty trigger word matches every other word.
                if (wordStart != start && !char.IsDigit(word[0]) && word.StartsWith(result.TriggerWord) && word != result.TriggerWord)
                    words.Add(word);
            }
            result.CompletionData = words.Select(w => (ICompletionData)new CompletionData(w)).ToList();
            return result;
        }

        /// <summary>
        /// Letters, digits and '_' count as word characters; any other character, '.' included,
        /// ends a word.
        /// </summary>
        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        private class CompletionData : ICompletionData
        {
            public CompletionData(string text)
            {
                Text = text;
            }

            public string Text { get; private set; }
        }
    }

    /// <summary>
    /// The defaults give an empty list and an empty trigger word, so the early returns still hand
    /// back a usable result.
    /// </summary>
    public class CodeCompletionResult
    {
        public List<ICompletionData> CompletionData = new List<ICompletionData>();

        public IOverloadProvider OverloadProvider;

        public string TriggerWord = string.Empty;

        public int TriggerWordLength;
    }

    /// <summary>
    /// Stays open while the caret is inside the parentheses opened at its start offset.
    /// </summary>
    public class CSharpOverloadProvider : IOverloadProvider
    {
        private readonly int _startOffset;

        public CSharpOverloadProvider(int startOffset)
        {
            _startOffset = startOffset;
        }

        public bool RequestClose { get; private set; }

        public void Update(IDocument document, int offset)
        {
            string text = document.Text;
            // Close when the caret moves before the start offset or past the end of the text, e.g.
            // after deleting back past the '('.
            if (offset < _startOffset || offset > text.Length)
            {
                RequestClose = true;
                return;
            }
            // Starts at 1 for the '(' just before _startOffset. For "f(a(b)" depth goes 1, 2, 1
            // and the hint stays open.
            int depth = 1;
            for (int i = _startOffset; i < offset && depth > 0; i++)
            {
                if (text[i] == '(') depth++;
                else if (text[i] == ')') depth--;
            }
            RequestClose = depth == 0;
        }
    }
}
