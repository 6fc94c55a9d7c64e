/*
 * Code-behind for the event sound settings window, which applies Util.ChangeLanguage before
 * building its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for EventSoundSettingsView.xaml
    /// </summary>
    public partial class EventSoundSettingsView : Window
    {
        public EventSoundSettingsView()
        {
            GALNOTIA.Common.Util.ChangeLanguage();
            InitializeComponent();
        }
    }
}
