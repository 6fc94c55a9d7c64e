using System.Windows;
using GALNOTIA.Interfaces;
using Xceed.Wpf.AvalonDock.Layout;

namespace GALNOTIA.Views.CodeEditor
{
    /// <summary>
    /// Interaction logic for CodeEditorWindowView.xaml
    /// </summary>
    public partial class CodeEditorWindowView : Window
    {
        /// <summary>
        /// The window holds only an empty grid and sets no content here.
        /// </summary>
        public CodeEditorWindowView()
        {
            InitializeComponent();
        }
    }
}
