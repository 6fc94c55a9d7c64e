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
        /// The window's content is defined in its XAML; nothing is set here.
        /// </summary>
        public CodeEditorWindowView()
        {
            InitializeComponent();
        }
    }
}
