// Stand-in for NRefactory's editor document types (ICSharpCode.NRefactory.Editor): the read-only
// snapshot of the editor's text that the code editor hands to its completion engine.
namespace ICSharpCode.NRefactory.Editor
{
    public interface IDocument
    {
        string Text { get; }
    }

    public class ReadOnlyDocument : IDocument
    {
        public ReadOnlyDocument(string text)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; private set; }
    }
}
