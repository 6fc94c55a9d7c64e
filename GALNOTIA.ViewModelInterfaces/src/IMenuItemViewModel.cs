/*
 * One menu node: a read-only command and text, settable state flags, an Icon of any type, and
 * child nodes. Menus can nest to any depth through MenuItems.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IMenuItemViewModel
    {
        ICommand Command { get; }
        string Text { get; }
        bool IsEnabled { get; set; }
        bool IsChecked { get; set; }
        bool IsSeparator { get; set; }
        object Icon { get; set; }
        ObservableCollection<IMenuItemViewModel> MenuItems { get; }
    }
}
