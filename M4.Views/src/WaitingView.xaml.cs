using System.Windows;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for WaitingView.xaml
    /// </summary>
    public partial class WaitingView
    {
        /// <summary>
        /// A plain window that holds no logic of its own.
        /// </summary>
        public WaitingView()
        {
            InitializeComponent();
        }
    }
}
