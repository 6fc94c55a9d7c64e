/*
 * Describes one code editor document: its text, display toggles, the edited file path and a
 * read-only IsDirty flag. It adds file load and save methods, a cursor setter and, through
 * IMessageTokenProvider, a message Token.
 */
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces.Classes;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface ICodeEditorViewModel : ILayoutElementViewModel, IMessageTokenProvider
    {
        string Text { get; set; }
        bool WordWrap { get; set; }
        bool ShowLineNumbers { get; set; }
        bool ShowEndOfLine { get; set; }
        string EditedFile { get; set; }
        bool IsDirty { get; }

        void SaveFile(string fileName);
        void LoadFile(string fileName);
        void SaveFileAs(string fileName);

        void SetCursorPosition(CursorPosition position);
    }
}
