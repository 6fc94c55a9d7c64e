/*
 * Describes the output panel: messages stored as DateTime/string pairs in an observable list, so
 * two entries may share a time, plus a clear command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IOutputViewModel : ILayoutElementViewModel
    {
        ObservableCollection<KeyValuePair<DateTime, string>> Messages { get; }
        ICommand ClearAllCommand { get; }
    }
}
