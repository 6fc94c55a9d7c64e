/*
 * Message window that shows a caption and text given by the caller, and closes itself when its
 * button is clicked.
 */
using System.Windows;

namespace GALNOTIA.Views
{
    public partial class MessageBox : Window
    {
        public MessageBox(string message, string caption)
        {
            InitializeComponent();
            Title = caption;
            messageTextBlock.Text = message;
        }
 
        private void button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
