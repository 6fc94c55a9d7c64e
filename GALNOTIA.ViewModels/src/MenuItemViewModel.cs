using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.ViewModelInterfaces;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALNOTIA.MVVM;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// View model for the menu item.
    /// </summary>
    /// <typeparam name="T">The type of the data used in the view model.</typeparam>
    public class MenuItemViewModel<T> : ViewModelBase, IMenuItemViewModel
    {
        private readonly Func<T, bool> canExecute;
        private readonly Action<T> execute;
        private bool isChecked;
        private bool isEnabled;
        private bool isSeparator;
        private object icon;
        private T data;
        private ICommand command;
        private string text;
        private ObservableCollection<IMenuItemViewModel> menuItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemViewModel{T}"/> class.
        /// </summary>
        public MenuItemViewModel()
        {
            this.Text = string.Empty;
            this.MenuItems = new ObservableCollection<IMenuItemViewModel>();
            // The parameterless constructor gives the command no can-execute check and leaves
            // execute null, so invoking it does nothing.
            this.Command = new RelayCommand<object>(this.OnExecute);
            // Items built without a payload start disabled; items built with a payload start
            // enabled.
            this.IsEnabled = false;
            this.IsSeparator = false;
            this.Icon = null;
        }
	
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemViewModel{T}"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="text">The text.</param>
        /// <param name="execute">The execute action.</param>
        /// <param name="canExecute">The can execute function.</param>
        public MenuItemViewModel(T data, string text, Action<T> execute = null, Func<T, bool> canExecute = null)
        {
            this.Data = data;
            this.Text = text;
            this.IsEnabled = true;
            this.MenuItems = new ObservableCollection<IMenuItemViewModel>();
            // Only this constructor passes a can-execute check; with no canExecute supplied the
            // command is always executable, and the result is recomputed when WPF requeries, not
            // when IsEnabled changes.
            this.Command = new RelayCommand<object>(this.OnExecute, this.OnCanExecute);
            // The execute and canExecute fields are readonly and assigned only here, so an item's
            // behaviour cannot change after it is built.
            this.execute = execute;
            this.canExecute = canExecute;
            this.IsSeparator = false;
            this.Icon = null;
        }
	
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public T Data
        {
            get { return this.data; }
            private set { this.data = value;  }
        }

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>The command.</value>
        public ICommand Command
        {
            get { return this.command; }
            protected set { this.command = value; }
        }

        /// <summary>
        /// Gets the Text.
        /// </summary>
        /// <value>The Text.</value>
        public string Text
        {
            get { return this.text; }
            // Data, Text and Command raise no change notification, so a value set after the view
            // has bound to it may not be shown.
            protected set { this.text = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                // Each notifying setter returns early on an unchanged value, so bindings are told
                // only about real changes.
                if (this.isEnabled == value)
                {
                    return;
                }

                this.isEnabled = value;
                this.OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// </summary>
        /// <value><c>true</c> if this instance is checked; otherwise, <c>false</c>.</value>
        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                if (this.isChecked == value)
                {
                    return;
                }

                this.isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a separator.
        /// </summary>
        public bool IsSeparator
        {
            get { return this.isSeparator; }
            set
            {
                if (this.isSeparator == value)
                {
                    return;
                }

                this.isSeparator = value;
                this.OnPropertyChanged("IsSeparator");
            }
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public object Icon
        {
            get { return this.icon; }
            set
            {
                // Reference comparison, so an equal but distinct icon object still raises a change
                // notification.
                if (this.icon == value)
                {
                    return;
                }

                this.icon = value;
                this.OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Gets the menu items.
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> MenuItems
        {
            get { return this.menuItems; }
            // Private setter: bindings hold this one collection instance, so add or remove child
            // items in it instead of replacing it.
            private set { this.menuItems = value; }
        }

        /// <summary>
        /// Determines whether this instance can execute the specified command.
        /// </summary>
        /// <param name="c">The command.</param>
        /// <returns><c>true</c> if this instance can execute the specified command; otherwise, <c>false</c>.</returns>
        private bool OnCanExecute(object c)
        {
            return this.canExecute == null || this.canExecute(this.Data);
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="c">The command.</param>
        private void OnExecute(object c)
        {
            if (this.execute != null)
            {
                this.execute(this.Data);
            }
        }
    }
}
