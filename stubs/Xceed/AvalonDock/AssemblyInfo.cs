// Stand-in for the XAML namespace map of Xceed's AvalonDock, for views that name the docking
// manager and its layout under xmlns:avalonDock="http://schemas.xceed.com/wpf/xaml/avalondock".
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]
