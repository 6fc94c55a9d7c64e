/*
 * The base contract for panels and documents in the layout. It covers identity through Name,
 * ContentId and TabType, a title, selection and activation state, and load and close commands.
 * Workspace state round-trips as a byte array: the bytes from SaveWorkspace are what LoadWorkspace
 * receives.
 */
using System;
using System.Windows.Input;
using GALNOTIA.Interfaces.UserCode;


namespace GALNOTIA.ViewModelInterfaces
{
    public interface ILayoutElementViewModel : IDisposable
    {
        string Name { get; }

        DateTime LastActiveDateTime { get; set; }

        bool IsVisible { get; }

        string Title { get; set; }

        string ContentId { get; set; }

        bool IsSelected { get; set; }
        bool IsActive { get; set; }
        TabType TabType { get; set; }

        ICommand LoadCommand { get; }

        ICommand CloseCommand { get; }
        byte[] SaveWorkspace();
        void LoadWorkspace(byte[] data);
    }
}
