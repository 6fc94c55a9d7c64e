/*
 * Code-behind for a resource dictionary that forwards context-menu-opened events to the chart view
 * model held in the menu's DataContext.
 */
namespace GALNOTIA.Views.Chart
{
    using System.Windows;
    using System.Windows.Controls;
    
    public partial class ChartView : ResourceDictionary
    {
       public ChartView()
       {
           this.InitializeComponent();
       }

       public void OnContextMenuOpened(object sender, RoutedEventArgs e)
       {
           if (e.Source is ContextMenu)
           {
               // The DataContext must implement IChartViewModel, otherwise this cast throws
               // InvalidCastException.
               ContextMenu m = (ContextMenu) e.Source;
               ((GALNOTIA.ViewModelInterfaces.IChartViewModel)m.DataContext).OnContextMenuClicked(e);
           }
       }
    }
}
