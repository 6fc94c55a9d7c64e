using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GALNOTIA.Chart.Properties;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.MVVM;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
	/// <summary>
	/// View model for typed list of objects.
	/// </summary>
	/// <typeparam name="T">The type of the item.</typeparam>
	public class ObjectsListViewModel<T> : mFViewModelBase, IObjectsListViewModel<T>, IDialogDecisionSupport, IDialogSupport where T : class
	{
		/// <summary>
		/// Called with each tracked record and the current selection; it is never checked for null
		/// here, so a null comparer only fails once a change is handled.
		/// </summary>
		private readonly Func<T, T, bool> _equalityComparer;

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectsListViewModel&lt;T&gt;"/> class.
		/// </summary>
		/// <param name="core">The core.</param>
		/// <param name="items">The items.</param>
		/// <param name="equalityComparer">The function to determine the equality of objects.</param>
		/// <exception cref="System.ArgumentNullException">items</exception>
		public ObjectsListViewModel(ICore core,
			[NotNull] IEnumerable<T> items,
			Func<T, T, bool> equalityComparer)
			: base(core, int.MaxValue)
		{
			this._equalityComparer = equalityComparer;

			if (items == null)
				throw new ArgumentNullException("items");

			// The records are copied into a new collection, so deletions change this list and not
			// the caller's sequence.
			this.Items = new ObservableCollection<T>(items);
			this.ItemsToUpdate = new List<T>();
			this.ItemsToDelete = new List<T>();

			// Create commands
			this.PropertyChangedCommand = new RelayCommand(this.HandleItemChanged);
			// Both edit commands share one handler, because a record counts as changed whichever
			// way it was edited.
			this.SelectedPropertyItemChangedCommand = new RelayCommand(this.HandleItemChanged);
			this.OkCommand = new RelayCommand(this.HandleOkClicked);
			this.CancelCommand = new RelayCommand(this.CloseView);
			// Deletion is enabled only while a record is selected, and DeleteItem repeats that
			// check because the command can still be executed directly.
			this.DeleteCommand = new RelayCommand(this.DeleteItem, this.CanDeleteItem);
		}

		/// <summary>
		/// Gets the items to update.
		/// </summary>
		/// <value>
		/// The items to update.
		/// </value>
		public List<T> ItemsToUpdate { get; private set; }

		/// <summary>
		/// Gets the items to delete.
		/// </summary>
		/// <value>
		/// The items to delete.
		/// </value>
		public List<T> ItemsToDelete { get; private set; }

		/// <summary>
		/// Gets the property changed command.
		/// </summary>
		/// <value>
		/// The property changed command.
		/// </value>
		public ICommand PropertyChangedCommand { get; private set; }

		/// <summary>
		/// Gets the selected property item changed command.
		/// </summary>
		/// <value>
		/// The selected property item changed command.
		/// </value>
		public ICommand SelectedPropertyItemChangedCommand { get; private set; }

		/// <summary>
		/// Gets the filter watermark.
		/// </summary>
		/// <value>
		/// The filter watermark.
		/// </value>
		public string FilterWatermark { get { return Messages.PropertyGridSearch; } }

		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		/// <value>
		/// The items.
		/// </value>
		public ObservableCollection<T> Items
		{
			get
			{
				return this._items;
			}
			set
			{
				if (Equals(value, this._items))
					return;
				this._items = value;
				this.OnPropertyChanged("Items");
			}
		}
		private ObservableCollection<T> _items;

		/// <summary>
		/// Gets or sets the selected item.
		/// </summary>
		/// <value>
		/// The selected item.
		/// </value>
		public T SelectedItem
		{
			get
			{
				return this._selectedItem;
			}
			set
			{
				this._selectedItem = value;
			}
		}
		private T _selectedItem;

		/// <summary>
		/// Gets the ok command.
		/// </summary>
		/// <value>
		/// The ok command.
		/// </value>
		public ICommand OkCommand { get; private set; }

		/// <summary>
		/// Gets the cancel command.
		/// </summary>
		/// <value>
		/// The cancel command.
		/// </value>
		public ICommand CancelCommand { get; private set; }

		/// <summary>
		/// Gets the delete command.
		/// </summary>
		/// <value>
		/// The delete command.
		/// </value>
		public ICommand DeleteCommand
		{
			get
			{
				return this._deleteCommand;
			}
			set
			{
				this._deleteCommand = value;
			}
		}
		private ICommand _deleteCommand;

		/// <summary>
		/// Handles the item changed.
		/// </summary>
		private void HandleItemChanged()
		{
			if (Equals(this.SelectedItem, null))
				return;
			// Records each selected record at most once however many edits arrive, judged by the
			// supplied comparer rather than by reference, so two instances the comparer calls
			// equal count as one entry.
			if (this.ItemsToUpdate.Any(this.IsSelectedItem))
				return;
			this.ItemsToUpdate.Add(this.SelectedItem);
		}

		/// <summary>
		/// Deletes the item.
		/// </summary>
		private void DeleteItem()
		{
			if (Equals(this.SelectedItem, null))
				return;
			// Queue the record for deletion before dropping it from the visible list, so the
			// caller still receives it after it disappears from the view.
			this.ItemsToDelete.Add(this.SelectedItem);
			// Only the first matching record is removed; a record deleted twice is also queued
			// twice, since this list has no duplicate check.
			this.Items.Remove(this.SelectedItem);
		}

		/// <summary>
		/// Closes the view.
		/// </summary>
		protected override void CloseView()
		{
			// Cancel only sets the result to false; the pending update and delete lists are left
			// as they are, so the caller must read them only after confirmation.
			this.DialogResult = false;
		}

		bool? IDialogSupport.DialogResult
		{
			get
			{
				return this.DialogResult;
			}
			set
			{
				this.DialogResult = value;
			}
		}

		/// <summary>
		/// Handles the ok click.
		/// </summary>
		private void HandleOkClicked()
		{
			// Confirming sets the result to true, which tells the caller to apply ItemsToUpdate
			// and ItemsToDelete.
			DialogResult = true;
		}

		/// <summary>
		/// Determines whether the selected item can be deleted.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance can delete item; otherwise, <c>false</c>.
		/// </returns>
		private bool CanDeleteItem()
		{
			return !Equals(this.SelectedItem, null);
		}

		private bool IsSelectedItem(T item)
		{
			return this._equalityComparer(item, this.SelectedItem);
		}
	}
}
