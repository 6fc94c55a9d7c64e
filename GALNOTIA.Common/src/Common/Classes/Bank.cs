/*
 * Holds a bank account identifier and bank name as a bindable pair. The constructor sets both
 * fields directly without raising events, while each property setter stores the new value and then
 * raises PropertyChanged with that property's name.
 */
namespace GALNOTIA.Common.Classes
{
	using System.ComponentModel;
	using System.Runtime.CompilerServices;

	public class Bank : INotifyPropertyChanged
	{		
		private string bankAccount;
		private string bankName;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Bank(string account, string name)
		{
			this.bankAccount = account;
			this.bankName = name;
		}

		public string BankAccount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bankAccount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Raises the event on every assignment, even when the new value equals the old
				// one.
				this.bankAccount = value;
				this.OnPropertyChanged("BankAccount");
			}
		}

		public string BankName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bankName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.bankName = value;
				this.OnPropertyChanged("BankName");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate to a local means the null check and the call use the same
			// delegate, even if a subscriber detaches in between.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
