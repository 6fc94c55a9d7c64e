using System;
using GALNOTIA.Common.Enums;
using zaldeMex.Settings;

namespace GALNOTIA.Common.Classes
{
    /// <summary>
    /// A tradable symbol with its contract settings and its latest prices.
    /// </summary>
    public class Instrument
    {
        public string Symbol { get; set; }
        public string Contract { get; set; }
        public string ContractName { get; set; }
        public string DisplayName { get; set; }
        public InstrumentType Type { get; set; }
        public int CurrencyType { get; set; }
        public string BaseCurrency { get; set; }
        public string CounterCurrency { get; set; }
        public string Source { get; set; }
        public BrokerTradeStatus Status { get; set; }
        public bool DirectQuote { get; set; }

        public decimal ContractSize { get; set; }
        public int Digits { get; set; }
        public int OrderPips { get; set; }
        public int OrderPipsAsk { get; set; }
        /// <summary>
        /// Taken from FxConstants for every instrument, not from the contract settings.
        /// </summary>
        public int AmountDigits { get { return FxConstants.AmountDigits; } }
        /// <summary>
        /// Recomputed from Digits on each read, so it follows any change UpdateSettings makes to
        /// Digits.
        /// </summary>
        public double Point { get { return (double)GlobalHelper.GetPipValue(Digits); } }
        public int NumDepth { get; set; }

        public decimal Open { get; set; }
        public decimal PrevClose { get; set; }
        public long Volume { get; set; }
        public decimal Bid { get; set; }
        public decimal Ask { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal High2 { get; set; }
        public decimal Low2 { get; set; }
        public DateTime FeedTime { get; set; }
        public DateTime ArrivedTime { get; set; }
        public DateTime ProcessedTime { get; set; }
        public string PriceTag { get; set; }
        public string QuoteID { get; set; }

        public decimal BuyInterest { get; set; }
        public decimal SellInterest { get; set; }
        public bool AllowTrade { get; set; }
        public bool AllowView { get; set; }
        public decimal ActualBidSpreadAdjust { get; set; }
        public decimal ActualAskSpreadAdjust { get; set; }
        public decimal LimitOrderBS { get; set; }
        public decimal LimitOrderBSAsk { get; set; }
        public decimal TrailingStopMin { get; set; }
        public decimal TrailingStopMax { get; set; }
        public DateTime TradeDateofQuote { get; set; }
        public int CurrOrder { get; set; }
        public decimal MaxLot { get; set; }
        public decimal MinTradeLot { get; set; }
        public decimal IncrementalTradeLot { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// Stores the latest prices; a null high or low keeps the one held before.
        /// </summary>
        public void UpdateQuote(decimal bid, decimal ask, decimal? low, decimal? high, DateTime time, DateTime tradeDate, string tag, string id, decimal? low2 = null, decimal? high2 = null)
        {
            Bid = bid;
            Ask = ask;
            if (low != null)
                Low = low.Value;
            if (high != null)
                High = high.Value;
            if (low2 != null)
                Low2 = low2.Value;
            if (high2 != null)
                High2 = high2.Value;
            FeedTime = time;
            TradeDateofQuote = tradeDate;
            PriceTag = tag;
            QuoteID = id;
        }

        /// <summary>
        /// Takes the settings and prices of a contract the server sent again. Before client version
        /// 1.33.2.0 the server sends the high in askhigh and no ask range.
        /// </summary>
        public void UpdateSettings(string culture, ixroRo.Contract cc, Version version)
        {
            Contract = cc.ContractName;
            ContractName = cc.ContractName;
            CurrencyType = cc.CurrencyType;
            BaseCurrency = cc.BaseCurrency;
            CounterCurrency = cc.CounterCurrency;
            ContractSize = (decimal)cc.ContractSize;
            Source = cc.source;
            Digits = cc.DecimalPlace;
            OrderPips = cc.OrderPips;
            OrderPipsAsk = cc.OrderPipsAsk;
            DirectQuote = cc.DirectQuote;
            Status = EnumConversionHelper.ConvertTradeStatus(cc.status);
            Open = (decimal)cc.Open;
            Volume = (long)cc.volume;
            PrevClose = (decimal)cc.PrevClose;
            ArrivedTime = cc.arrivedTime;
            ProcessedTime = cc.processedTime;
            BuyInterest = (decimal)cc.AskInterestRate;
            SellInterest = (decimal)cc.BidInterestRate;
            // Trading needs both the contract's flag and the global one, and either one false
            // turns it off.
            AllowTrade = cc.AllowTrade && cc.GlobalAllowTrade;
            // Viewing also needs the contract's AllowTrade, so a contract closed to trade at
            // contract level is hidden as well. The global trade flag plays no part here.
            AllowView = cc.AllowTrade && cc.AllowView && cc.GlobalAllowView;
            ActualAskSpreadAdjust = (decimal)cc.ActualAskSpreadAdjust;
            ActualBidSpreadAdjust = (decimal)cc.ActualBidSpreadAdjust;
            // One less than the order pips, e.g. OrderPips 5 gives 4. The ask side below does the
            // same with OrderPipsAsk.
            LimitOrderBS = (decimal)cc.OrderPips - 1;
            LimitOrderBSAsk = (decimal)cc.OrderPipsAsk - 1;
            TrailingStopMin = (decimal)cc.MinimumTrailingStop;
            TrailingStopMax = (decimal)cc.MaximumTrailingStop;
            CurrOrder = cc.CurrOrder;
            // A contract MaxLot of -1 falls back to the global limit, e.g. -1 with GlobalMaxLot 50
            // gives 50. Any other value, zero included, is used as it is.
            MaxLot = (decimal)cc.MaxLot == -1 ? (decimal)cc.GlobalMaxLot : (decimal)cc.MaxLot;
            MinTradeLot = (decimal)cc.MinTradeLot;
            IncrementalTradeLot = (decimal)cc.IncrementalTradeLot;
            NumDepth = cc.NumDepth;
            // Hours are picked for the local machine's weekday at the time of this call and are
            // not picked again when the day turns. With no map or no entry for today, StartTime
            // and EndTime keep what they held.
            if (cc.NormalTradingHours != null && cc.NormalTradingHours.ContainsKey(DateTime.Now.DayOfWeek))
            {
                StartTime = cc.NormalTradingHours[DateTime.Now.DayOfWeek].tsStartTrade;
                EndTime = cc.NormalTradingHours[DateTime.Now.DayOfWeek].tsEndTrade;
            }
            DisplayName = Util.GetDisplayByCulture(culture, cc.EnglishDisplay, cc.TChineseDisplay, cc.SChineseDisplay, cc.JapaneseDisplay);

            // version must not be null. For older versions askhigh goes in as the high and no ask
            // range is passed, so Low2 and High2 keep their earlier values. The trade date passed
            // is the one already held, so this call never changes TradeDateofQuote. bidlow is
            // always given, so Low is always replaced.
            if (version.CompareTo(new Version("1.33.2.0")) < 0)
                UpdateQuote((decimal)cc.bid, (decimal)cc.ask, (decimal)cc.bidlow, (decimal)cc.askhigh, cc.feedTime, TradeDateofQuote, cc.PriceTag, cc.QuoteID);
            else
                UpdateQuote((decimal)cc.bid, (decimal)cc.ask, (decimal)cc.bidlow, (decimal)cc.bidhigh, cc.feedTime, TradeDateofQuote, cc.PriceTag, cc.QuoteID, (decimal)cc.asklow, (decimal)cc.askhigh);
        }
    }
}
