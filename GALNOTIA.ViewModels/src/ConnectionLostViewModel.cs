/*
 * Backs a dialog that is shown when the connection drops. OK starts a reconnect attempt on a
 * background task, and Cancel closes the dialog with a false result. While the attempt runs,
 * IsConnecting is true and Status reports progress.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.MVVM;
using GALNOTIA.Common;
using System.Threading.Tasks;

namespace GALNOTIA.ViewModels
{
	public class ConnectionLostViewModel : ViewModelBase, IConnectionLostViewModel
	{
		private readonly ICore core;

		private string _error;

		private bool _isConnecting;

		private string _reason;

		private string _status;

		public bool IsConnecting
		{
			get { return _isConnecting; }
			set
			{
				// Change notification fires only when the value really changes, and the other
				// setters follow the same pattern.
				if (value.Equals(_isConnecting))
					return;
				_isConnecting = value;
				OnPropertyChanged("IsConnecting");
			}
		}

		public string Status
		{
			get { return _status; }
			set
			{
				if (value == _status)
					return;
				_status = value;
				OnPropertyChanged("Status");
			}
		}

		public string Error
		{
			get { return _error; }
			set
			{
				if (value == _error)
					return;
				_error = value;
				OnPropertyChanged("Error");
			}
		}

		public string Reason
		{
			get { return _reason; }
			set
			{
				if (value == _reason)
					return;
				_reason = value;
				OnPropertyChanged("Reason");
			}
		}

		public ICommand OkCommand { get; private set; }

		public ICommand CancelCommand { get; private set; }

		bool? IDialogSupport.DialogResult
		{
			get { return base.DialogResult; }
			set { base.DialogResult = value; }
		}

		public ConnectionLostViewModel(ICore core)
			: base()
		{
			this.core = core;
            OkCommand = new RelayCommand(OkCommandExecute);
            CancelCommand = new RelayCommand(() => this.DialogResult = false);
		}

        private void OkCommandExecute()
		{
			IsConnecting = true;
            Task.Factory.StartNew(() =>
				{
					Status = "Connecting...";
					Error = null;
					try
					{
						// A null or empty return means the reconnect succeeded. Any other text, or
						// a thrown exception's message, becomes Error.
						Error = core.DataProvider.Reconnect();
					}
					catch (Exception ex)
					{
						Error = ex.Message;
					}
					finally
					{
						// This is cleared in finally so the busy flag resets whether the reconnect
						// returned or threw.
						IsConnecting = false;
					}
					if (string.IsNullOrEmpty(Error))
					{
						DialogResult = true;
						return;
					}
					// On failure the error is shown and the dialog stays open, so OK can be
					// pressed again for another attempt.
					core.ViewFactory.ShowMessageBoxX(Error);
					Status = "Please try again...";
				});
		}
	}
}
