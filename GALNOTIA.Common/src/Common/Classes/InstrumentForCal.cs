/*
 * Holds a tradable contract's code, display name, and current bid and ask prices as a bindable
 * object. The constructor sets all four fields directly without raising events. Each property
 * setter stores the value and then raises PropertyChanged with the property's name, so bound views
 * can refresh.
 */
namespace GALNOTIA.Common.Classes
{
	using System.ComponentModel;
	using System.Runtime.CompilerServices;

	public class InstrumentForCal : INotifyPropertyChanged
	{
		private string contract;
		private string displayName;
		private decimal bid;
		private decimal ask;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InstrumentForCal(string contract, string displayName, decimal bid, decimal ask)
		{
			this.contract = contract;
			this.displayName = displayName;
			this.bid = bid;
			this.ask = ask;
		}

		public string DisplayName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.displayName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.displayName = value;
				this.OnPropertyChanged("DisplayName");
			}
		}

		public string Contract
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.contract;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.contract = value;
				this.OnPropertyChanged("Contract");
			}
		}

		/// <summary>
		/// Prices are kept as decimal, so values keep their exact decimal digits rather than being
		/// approximated as binary floating point.
		/// </summary>
		public decimal Bid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Notifies on every assignment, including when the bid is unchanged.
				this.bid = value;
				this.OnPropertyChanged("Bid");
			}
		}

		public decimal Ask
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.ask;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.ask = value;
				this.OnPropertyChanged("Ask");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
			// Reading the delegate once into a local means a subscriber detaching between the
			// check and the call cannot leave a null delegate to invoke.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
