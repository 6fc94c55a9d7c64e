/*
 * Resource dictionary of images backed by a class, so that code can create it with new and load
 * its XAML.
 */
using System.Windows;
using System.Reflection;

namespace GALNOTIA.Views.Skins.Themes
{
    [Obfuscation(Exclude = true, Feature = "default", StripAfterObfuscation = false)]
    public partial class ImagesTheme2 : ResourceDictionary
    {
        public ImagesTheme2()
        {
            InitializeComponent();
        }
    }
}
