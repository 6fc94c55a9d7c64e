/*
 * Holds fixed sample values for a deposit form: two payment methods, two currencies, an amount and
 * its unit, all set in the constructor; nothing raises PropertyChanged, so bindings see only these
 * initial values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GALNOTIA.Views
{
	public class DepositViewModelDesign : INotifyPropertyChanged
	{
		#region other
		public event PropertyChangedEventHandler PropertyChanged;

		public List<string> PaymentMethodList { set; get; }

		public int SelectedPaymentMethodIndex { set; get; }

		public List<string> CurrencyList { set; get; }

		public int SelectedCurrencyIndex { set; get; }

		public string InputAmount { set; get; }

		public string AmountUnit { set; get; }

		public DepositViewModelDesign()
		{
			this.PaymentMethodList = new List<string> { "China Construction Bank", "中国建设银行" };
			// Index 1 selects the second entry of each two-item list, e.g. "USD" as currency while
			// AmountUnit stays "CNY".
			this.SelectedPaymentMethodIndex = 1;
			this.CurrencyList = new List<string> { "CNY", "USD" };
			this.SelectedCurrencyIndex = 1;
			this.InputAmount = "50.0";
			this.AmountUnit = "CNY";
		}
		#endregion other
	}
}
