using System;
using System.Collections.Generic;

namespace ixroRo
{
	/// <summary>
	/// A tradable contract with its settings and latest prices, keyed by contract name in
	/// FxServerAccountInfo.TradableContracts.
	/// </summary>
	[Serializable]
	public class Contract
	{
		public enum TradeStatus
		{
			/// <summary>
			/// Suspend is -1, so a new Contract, whose status starts at 0, reads None until
			/// something assigns a status.
			/// </summary>
			Suspend = -1,
			None = 0,
			PricingSuspend = 1,
			MarketClosed = 2,
			Stopping = 3,
			Tradeable = 4
		}

		/// <summary>
		/// Must stay [Serializable]: NormalTradingHours holds these, and a binary deep copy of a
		/// Contract fails on any field type that is not serializable.
		/// </summary>
		[Serializable]
		public class TradingHours
		{
			public TimeSpan tsStartTrade;
			public TimeSpan tsEndTrade;
		}

		public string symbol;
		public string ContractName;
		public string source;
		public string PriceTag;
		public string QuoteID;
		public string BaseCurrency;
		public string CounterCurrency;
		public string EnglishDisplay;
		public string TChineseDisplay;
		public string SChineseDisplay;
		public string JapaneseDisplay;
		public string MKDepth;

		public int CurrOrder;
		public int DecimalPlace;
		public int ItemCategory;
		public int OrderPips;
		public int OrderPipsAsk;
		public int IntestMethod;
		public int MaximumTrailingStop;
		public int MinimumTrailingStop;
		public int CurrencyType;
		public int NumDepth;

		public double bid;
		public double ask;
		public double bidhigh;
		public double bidlow;
		public double askhigh;
		public double asklow;
		public double Open;
		public double PrevClose;
		public double volume;
		public double BaseBid;
		public double BaseAsk;
		public double CounterRate;
		public double RateVariance;
		public double ContractSize;
		public double BidInterestRate;
		public double AskInterestRate;
		public double MeanRate;
		public double GlobalMaxLot;
		public double BidSpreadAdjust;
		public double AskSpreadAdjust;
		public double ActualBidSpreadAdjust;
		public double ActualAskSpreadAdjust;
		public double OrderPipsAdjust;
		public double OrderPipsAdjustAsk;
		public double MinTradeLot;
		public double MaxLot;
		public double IncrementalTradeLot;

		public bool DirectQuote;
		public bool BSD;
		public bool BaseDirectQuote;
		public bool CounterDirectQuote;
		public bool AllowTrade;
		/// <summary>The account's own view permission, which no reply carries: a contract the account
		/// holds is viewable while the server's CANVIEW (GlobalAllowView) and its trade permission allow it.</summary>
		public bool AllowView = true;
		public bool GlobalAllowTrade;
		public bool GlobalAllowView;
		public bool Suspended;

		public DateTime arrivedTime;
		public DateTime feedTime;
		public DateTime processedTime;

		public TradeStatus status;
		public Dictionary<DayOfWeek, TradingHours> NormalTradingHours;

		/// <summary>
		/// Only symbol and ContractName are set here; NormalTradingHours stays null and every bool
		/// but AllowView starts false.
		/// </summary>
		public Contract(string symbol, string contractName)
		{
			this.symbol = symbol;
			ContractName = contractName;
		}
	}
}
