using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Common;
using Common.DragAndDrop;

namespace GALNOTIA.Views
{
    public partial class AddDropListView : Window
    {
        /// <summary>
        /// The window's content and bindings come from its XAML.
        /// </summary>
        public AddDropListView()
        {
            InitializeComponent();
        }
    }
}
