/*
 * Resource dictionary backed by a class, so that code can create it with new and load its XAML
 * resources.
 */
using System.Windows;
using System.Reflection;

namespace GALNOTIA.Views.Skins
{
    [Obfuscation(Exclude = true, Feature = "default", StripAfterObfuscation = false)]
    public partial class PricesSkin : ResourceDictionary
    {
        public PricesSkin()
        {
            InitializeComponent();
        }

    }
}
