// Stand-in for the XAML namespace map of Xceed Extended WPF Toolkit: the views name its controls
// under xmlns:xctk="http://schemas.xceed.com/wpf/xaml/toolkit".
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid")]
