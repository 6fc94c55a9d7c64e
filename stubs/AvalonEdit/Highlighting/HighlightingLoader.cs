// Stand-in for AvalonEdit's highlighting definitions (ICSharpCode.AvalonEdit.Highlighting and
// .Highlighting.Xshd): HighlightingLoader reads an .xshd file into a definition that keeps the
// name the file gives, for the editor to keep as its SyntaxHighlighting; nothing is coloured.
using System.Xml;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public class HighlightingManager
    {
        private static readonly HighlightingManager _instance = new HighlightingManager();

        public static HighlightingManager Instance
        {
            get { return _instance; }
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager resolver)
        {
            reader.MoveToContent();
            return new XshdHighlightingDefinition(reader.GetAttribute("name"));
        }

        private class XshdHighlightingDefinition : IHighlightingDefinition
        {
            public XshdHighlightingDefinition(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }
        }
    }
}
