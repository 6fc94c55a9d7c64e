/*
 * Presents one order for display and tracks the price to open a trade on the order's side from the
 * latest quote for its symbol, the change since the previous quote, and the order's profit. The
 * constructor subscribes to price theme changes, assigns the order and derives the lot-size
 * decimal places. Assigning the order looks up the instrument, applies the current quote and
 * computes profit. Callers then feed quotes to UpdateQuote, and Dispose detaches the theme
 * handler.
 */
using System;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.MVVM.Properties;
using zaldeMex.Settings;

namespace GALNOTIA.ViewModels
{
	public class OrderViewModel : ViewModelBase, GALNOTIA.ViewModelInterfaces.IOrderViewModel
	{
		readonly ICore _core;
		private DateTime _lastquotetime;

		public OrderViewModel([NotNull] ICore core, [NotNull] Order order)
		{
			if (core == null) throw new ArgumentNullException("core");
			if (order == null) throw new ArgumentNullException("order");
			_core = core;
			// The handler stays attached to the settings event until this view model is disposed.
			_core.Settings.PriceThemeChanged += OnPriceThemeChanged;
			// Prices start at zero so the first quote applied while the order is assigned records
			// no price change.
			CurrentPrice = CurrentPriceChange = 0M;
		    Order = order;
		    // This replaces the profit that SetOrder computed during the assignment above with the
		    // order's own value.
		    Profit = order.Profit;
			_lastquotetime = DateTime.Now;
			var instrument = _core.DataProvider.GetInstrumentBySymbol(order.Symbol);
			if (instrument != null)
			{
				// The decimal places come from the instrument's lot increment, or from the
				// account's minimum increment lot limit when the symbol has no instrument.
				LotSizeDigits = instrument.IncrementalTradeLot.GetDecimalPlaces();
			}
			else
			{
				LotSizeDigits = ((decimal)_core.Broker.Account.MiniIncrementLotLimit).GetDecimalPlaces();
			}
			IsChecked = false;
		}

		public int LotSizeDigits { get; private set; }

		public GALNOTIA.UserSettings.PriceThemeEnum CurrentPriceTheme
		{
			get
			{
				return _core.Settings.PriceTheme;
			}
		}

		private Order _order;

		public Order Order
		{
			get
			{
				return _order;
			}
			private set
			{
				// Assigning an equal order does nothing, so there is no lookup or notification.
				if (Equals(value, _order))
				{
					return;
				}
				SetOrder(value);
				OnPropertyChanged("Order");
			}
		}

		/// <summary>
		/// Notifies bindings of an order that was changed in place, without replacing it.
		/// </summary>
		public void ModelPropertyChanged()
		{
			OnPropertyChanged("Order");
		}

		public Instrument Instrument { get; private set; }
		
		public bool IsChecked { get; set; }

		private Quote _lastQuote;

		public Quote LastQuote
		{
			get
			{
				return _lastQuote;
			}
			private set
			{
				if(Equals(value, _lastQuote))
				{
					return;
				}
				_lastQuote = value;
				OnPropertyChanged("LastQuote");
			}
		}

		private decimal _currentPrice;
		public decimal CurrentPrice
		{
			get { return _currentPrice; }
			private set
			{
				if (value.Equals(_currentPrice)) return;
				_currentPrice = value;
				OnPropertyChanged("CurrentPrice");
			}
		}
		private decimal _currentPriceChange;
		public decimal CurrentPriceChange
		{
			get { return _currentPriceChange; }
			private set
			{
				if (value.Equals(_currentPriceChange)) return;
				_currentPriceChange = value;
				OnPropertyChanged("CurrentPriceChange");
			}
		}
		private decimal _profit;
		public decimal Profit
		{
			get { return _profit; }
			private set
			{
				if (value.Equals(_profit)) return;
				_profit = value;
				OnPropertyChanged("Profit");
			}
		}

		public void UpdateQuote(Quote quote)
		{
			if (quote == null)
			{
				// A null quote means no new price. A non-zero change is cleared only after
				// PRICE_COLOR_RESET_TIME milliseconds have passed since the last accepted quote.
				if(CurrentPriceChange != 0)
				{
					if((DateTime.Now - _lastquotetime).TotalMilliseconds >= FxConstants.PRICE_COLOR_RESET_TIME)
					{
						CurrentPriceChange = 0;
					}
				}
				return;
			}
			// Quotes for other symbols are ignored, as are all quotes while Instrument is unknown.
			// Instrument is set by SetOrder.
			if (Instrument == null || !quote.Symbol.EqualsSymbol(Instrument.Symbol)) return;
		    LastQuote = quote;
			_lastquotetime = DateTime.Now;
		    var current = TradingCalculator.GetPriceToOpenTrade(Order.Side, LastQuote.BSD, LastQuote.AskPriceAdjusted, LastQuote.BidPriceAdjusted);
            // The first price gives no change. Going from 0 to 1.2345 gives a change of 0, and
            // then 1.2350 gives +0.0005.
            if(CurrentPrice == 0M)
			{
				CurrentPriceChange = 0M;
			}
			else
			{
				CurrentPriceChange = current - CurrentPrice;
			}
			CurrentPrice = current;
		}
		private void SetOrder(Order c)
		{
			_order = c;
			// The instrument must be resolved before the quote is applied, because UpdateQuote
			// ignores quotes while Instrument is null.
			Instrument = _core.DataProvider.GetInstrumentBySymbol(_order.Symbol);
			var q = _core.DataProvider.GetQuote(_order.Symbol);
		    if (q != null)
		    {
				UpdateQuote(q);
			}
			Profit = TradingCalculator.CalculateClosedOrderProfit(Order, Instrument);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_core.Settings.PriceThemeChanged -= OnPriceThemeChanged;
			}
			base.Dispose(disposing);
		}

		private void OnPriceThemeChanged(object sender, GALNOTIA.Common.EventArgs<GALNOTIA.UserSettings.PriceThemeEnum>  e)
		{
			OnPropertyChanged("CurrentPriceTheme");
		}
	}
}
