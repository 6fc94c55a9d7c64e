// Stand-in for AvalonEdit's indentation strategies (ICSharpCode.AvalonEdit.Indentation and
// .Indentation.CSharp): the C# strategy that the folding behaviour installs, keeping the editor
// options it is made with.
namespace ICSharpCode.AvalonEdit.Indentation
{
    public interface IIndentationStrategy
    {
    }
}

namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    public class CSharpIndentationStrategy : IIndentationStrategy
    {
        private readonly TextEditorOptions _options;

        public CSharpIndentationStrategy(TextEditorOptions options)
        {
            _options = options;
        }
    }
}
