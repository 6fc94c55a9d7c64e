// Stand-in for wyDay's AutomaticUpdater control for WPF (wyDay.Controls, assembly
// AutomaticUpdaterWPF): it keeps the wyUpdate command line and update type that are set on it and
// never finds an update. A forced check finishes, once the dispatcher is free, with
// FinishedCheckingForUpdate; ReadyToBeInstalled is never raised and InstallNow has nothing to
// install. It renders nothing of its own and reaches no server.
using System;
using System.Windows;
using System.Windows.Controls;

namespace wyDay.Controls
{
    public enum UpdateType
    {
        DoNothing
    }

    public class SuccessArgs : EventArgs
    {
    }

    public class AutomaticUpdater : Control
    {
        public event EventHandler<SuccessArgs> FinishedCheckingForUpdate;

        public event EventHandler ReadyToBeInstalled;

        public string wyUpdateCommandline { get; set; }

        public UpdateType UpdateType { get; set; }

        public void ForceCheckForUpdate()
        {
            Dispatcher.BeginInvoke(new Action(() => FinishedCheckingForUpdate?.Invoke(this, new SuccessArgs())));
        }

        public void InstallNow()
        {
        }
    }
}
