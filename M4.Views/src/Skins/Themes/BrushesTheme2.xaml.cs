/*
 * Resource dictionary of brushes backed by a class, so that code can create it with new and load
 * its XAML.
 */
using System.Windows;
using System.Reflection;

namespace GALNOTIA.Views.Skins.Themes
{
    [Obfuscation(Exclude = true, Feature = "default", StripAfterObfuscation = false)]
    public partial class BrushesTheme2 : ResourceDictionary
    {
        public BrushesTheme2()
        {
            InitializeComponent();
        }
    }
}
