/*
 * Mirrors the core alert manager's alert list as a bindable collection with one selected entry.
 * The constructor copies the existing alerts and selects the first, then subscribes to the
 * manager's new-alert event; each new message becomes an item inserted at the top and selected.
 * Later changes to the collection, clearing and inserting, both run through the view factory's UI
 * dispatcher, and Dispose removes the event handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Abstracts <see cref="Common.Classes.AlertManager"/> content for *.xaml to access. The class also manages
    /// the display of alert history.
    /// </summary>
    public class AlertViewModel : MVVM.ViewModelBase, IAlertViewModel
    {
        private readonly ICore _core;

        public AlertViewModel(ICore c)
        {
            _core = c;
            Items = new ObservableCollection<AlertItem>(_core.AlertManager.Alerts);

            if (Items.Count > 0)
            {
                SelectedItem = Items.First();
            }

            // Empties the manager's list as well as the local copy, so a view model built later
            // starts with no history either.
            ClearAll = new RelayCommand(() =>
            {
                _core.ViewFactory.BeginInvokeInUI(() =>
                {
                    _core.AlertManager.Alerts.Clear();
                    Items.Clear();
                    SelectedItem = null;
                });
            });

            //subscribe to alert event
            _core.AlertManager.NewAlert += _core_NewAlert;
        }

        /// <summary>
        /// The item and its timestamp are created on the thread that raised the event, before the
        /// hop to the UI thread, so the time reflects when the alert arrived rather than when it
        /// was displayed.
        /// </summary>
        private void _core_NewAlert(string message)
        {
            AlertItem newAlert = new AlertItem(message, DateTime.Now);

            _core.ViewFactory.BeginInvokeInUI(() =>
            {
                Items.Insert(0, newAlert);
                SelectedItem = newAlert; //select the first item now
            });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposing)
                return;

            // Unhooking matters because the manager's event holds a reference to this instance and
            // would otherwise keep it receiving alerts after its view is gone.
            _core.AlertManager.NewAlert -= _core_NewAlert;
        }

        public AlertItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (Equals(value, _selectedItem)) return;
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Command bound with a button for removing alert items
        /// </summary>
        public ICommand ClearAll { get; private set; }

        /// <summary>
        /// Data source for alert history
        /// </summary>
        public ObservableCollection<AlertItem> Items
        {
            get { return _items; }
            private set { _items = value; }
        }

        private AlertItem _selectedItem;
        private ObservableCollection<AlertItem> _items;
    }
}
