/*
 * Holds one trading position as plain properties that a UI can bind to and that can be serialized,
 * and builds such a position from a server position record. CreateFromFxPosition copies and
 * converts the record's fields. It also works out an application id and a trigger label from the
 * record's type, originator rule and misc info, and formats a ticket name. Lot and
 * MaxLiquidateAmount derive sizes from Amount, ContractSize and the editable LiquidateLot. The two
 * floating-profit methods pass those sizes, the open price and a quote to
 * mFCalculator.CalculateProfit. Only LiquidateLot raises PropertyChanged; every other setter just
 * stores its value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using zaldeMex.Languages;
using GALNOTIA.Common.Enums;
using FxServerAdapter;
using FxServerClient;
using zaldeMex.Settings;

namespace GALNOTIA.Common.Classes
{
    /// <summary>
    /// Marked serializable so whole positions can be serialized; the change-notification event is
    /// kept out of that through the NonSerialized backing field below.
    /// </summary>
    [Serializable]
    public class Position : INotifyPropertyChanged
    {
        /// <summary>
        /// The attribute targets the compiler-generated delegate field, so subscribers are not
        /// serialized with the position; after deserialization this field is null and nothing is
        /// notified until handlers subscribe again.
        /// </summary>
        [field: NonSerialized]
        private event PropertyChangedEventHandler propertyChanged;
    
        /// <summary>
        /// Starts every string at empty and every number at zero, so SortedPositionRef and the
        /// string properties can be read without null checks on a fresh instance; TicketName is not
        /// set here and stays null until CreateFromFxPosition assigns it, and LiquidateLot starts
        /// at zero.
        /// </summary>
        public Position()
        {
            this.ServerPositionRef = string.Empty;
            this.LimitOrderRef = string.Empty;
            this.StopOrderRef = string.Empty;
            this.ContractName = string.Empty;
            this.Symbol = string.Empty;
            this.BuySell = TradeSide.Unknown;
            this.Amount = 0m;
            this.ContractSize = 0m;
            this.OpenPrice = 0m;
            this.OrigPrice = 0m;
            this.CurrentPrice = 0m;
            this.Profit = 0m;
            this.Commission = 0m;
            this.CreationTime = DateTime.MinValue;
            this.LiquidatedTime = DateTime.MinValue;
            this.StopOrderAmount = 0m;
            this.StopOrderGoodTill = TimeInForce.Unknown;
            this.StopOrderPrice = 0m;
            this.LimitOrderAmount = 0m;
            this.LimitOrderGoodTill = TimeInForce.Unknown;
            this.LimitOrderPrice = 0m;
            this.NewPositionMargin = 0m;
            this.HedgePositionMargin = 0m;
            this.MarginRatio = 0m;
            // DirectQuote is the one flag that defaults to true rather than to its type's default.
            this.DirectQuote = true;
            this.TrailingStopPips = 0;
            this.AppId = string.Empty;
            this.Trigger = string.Empty;
        }
        
        /// <summary>
        /// Left-pads the reference with zeros to ten characters so string ordering follows numeric
        /// ordering, e.g. "123" becomes "0000000123" and sorts before "0000001000"; references
        /// already ten or more characters long are returned unchanged, and an empty reference gives
        /// ten zeros.
        /// </summary>
        public string SortedPositionRef
        {
            get
            {
                return this.ServerPositionRef.PadLeft(10, '0');
            }
        }

        private string serverPositionRef;
        public string ServerPositionRef
        {
            get { return this.serverPositionRef; }
            set
            {
                this.serverPositionRef = value;
            }
        }

        private string limitOrderRef;
        public string LimitOrderRef
        {
            get { return this.limitOrderRef; }
            set
            {
                this.limitOrderRef = value;
            }
        }

        private string stopOrderRef;
        public string StopOrderRef
        {
            get { return this.stopOrderRef; }
            set
            {
                this.stopOrderRef = value;
            }
        }

        private string contractName;
        public string ContractName
        {
            get { return this.contractName; }
            set
            {
                this.contractName = value;
            }
        }

        private string symbol;
        public string Symbol
        {
            get { return this.symbol; }
            set
            {
                this.symbol = value;
            }
        }

        /// <summary>
        /// Display label built by CreateFromFxPosition from the reference, the side's display name
        /// and the server price.
        /// </summary>
        private string ticketName;
        public string TicketName
        {
            get { return this.ticketName; }
            set { this.ticketName = value; }
        }

        private TradeSide buySell;
        public TradeSide BuySell
        {
            get { return this.buySell; }
            set
            {
                this.buySell = value;
            }
        }
        
        /// <summary>
        /// Converts the raw amount into lots by dividing by the contract size, e.g. Amount 200000
        /// with ContractSize 100000 gives 2; when ContractSize is zero or negative the division is
        /// skipped and Amount itself is returned, which also avoids a divide-by-zero.
        /// </summary>
        public decimal Lot
        {
            get
            {
                if (this.ContractSize > 0)
                    return this.Amount / this.ContractSize;
                return this.Amount;
            }
        }
        /// <summary>
        /// Turns the chosen liquidation lots back into an amount, e.g. LiquidateLot 1.5 with
        /// ContractSize 100000 gives 150000; unlike Lot it has no fallback, so a zero ContractSize
        /// yields zero here.
        /// </summary>
        public decimal MaxLiquidateAmount
        {
            get { return this.LiquidateLot * this.ContractSize; }
        }

        private decimal maxLiquidateLot;

        /// <summary>
        /// The only property that raises PropertyChanged, so a bound view is told when the lot to
        /// liquidate is edited; MaxLiquidateAmount depends on it but is not announced separately.
        /// </summary>
        public decimal LiquidateLot
        {
          get { return this.maxLiquidateLot; }
          set {
            this.maxLiquidateLot = value;
            this.OnPropertyChanged("LiquidateLot");
          }
        }

        private decimal amount;
        public decimal Amount
        {
            get { return this.amount; }
            set
            {
                this.amount = value;
            }
        }
        
        private decimal contractSize;
        public decimal ContractSize
        {
            get { return this.contractSize; }
            set
            {
                this.contractSize = value;
            }
        }

        private decimal openPrice;
        public decimal OpenPrice
        {
            get { return this.openPrice; }
            set
            {
                this.openPrice = value;
            }
        }

        private decimal origPrice;
        public decimal OrigPrice
        {
            get { return this.origPrice; }
            set
            {
                this.origPrice = value;
            }
        }

        private decimal currentPrice;
        public decimal CurrentPrice
        {
            get { return this.currentPrice; }
            set
            {
                this.currentPrice = value;
            }
        }

        private decimal profit;
        public decimal Profit
        {
            get { return this.profit; }
            set
            {
                this.profit = value;
            }
        }

        private decimal commission;
        public decimal Commission
        {
            get { return this.commission; }
            set
            {
                this.commission = value;
            }
        }

        private DateTime creationTime;
        public DateTime CreationTime
        {
            get { return this.creationTime; }
            set
            {
                this.creationTime = value;
            }
        }

        private DateTime liquidatedTime;
        public DateTime LiquidatedTime
        {
            get { return this.liquidatedTime; }
            set
            {
                this.liquidatedTime = value;
            }
        }

        private TimeInForce stopOrderGoodTill;
        public TimeInForce StopOrderGoodTill
        {
            get { return this.stopOrderGoodTill; }
            set
            {
                this.stopOrderGoodTill = value;
            }
        }

        private decimal stopOrderPrice;
        public decimal StopOrderPrice
        {
            get { return this.stopOrderPrice; }
            set
            {
                this.stopOrderPrice = value;
            }
        }

        private decimal stopOrderAmount;
        public decimal StopOrderAmount
        {
            get { return this.stopOrderAmount; }
            set
            {
                this.stopOrderAmount = value;
            }
        }

        private TimeInForce limitOrderGoodTill;
        public TimeInForce LimitOrderGoodTill
        {
            get { return this.limitOrderGoodTill; }
            set
            {
                this.limitOrderGoodTill = value;
            }
        }

        private decimal limitOrderPrice;
        public decimal LimitOrderPrice
        {
            get { return this.limitOrderPrice; }
            set
            {
                this.limitOrderPrice = value;
            }
        }

        private decimal limitOrderAmount;
        public decimal LimitOrderAmount
        {
            get { return this.limitOrderAmount; }
            set
            {
                this.limitOrderAmount = value;
            }
        }

        private decimal newPositionMargin;
        public decimal NewPositionMargin
        {
            get { return this.newPositionMargin; }
            set
            {
                this.newPositionMargin = value;
            }
        }

        private decimal hedgePositionMargin;
        public decimal HedgePositionMargin
        {
            get { return this.hedgePositionMargin; }
            set
            {
                this.hedgePositionMargin = value;
            }
        }

        /// <summary>
        /// CreateFromFxPosition stores this as a fraction, dividing the server's ratio by 100, so
        /// 25 becomes 0.25.
        /// </summary>
        private decimal marginRatio;
        public decimal MarginRatio
        {
            get { return this.marginRatio; }
            set
            {
                this.marginRatio = value;
            }
        }

        private bool directQuote;
        public bool DirectQuote
        {
            get { return this.directQuote; }
            set
            {
                this.directQuote = value;
            }
        }

        private int trailingStopPips;
        public int TrailingStopPips
        {
            get { return this.trailingStopPips; }
            set
            {
                this.trailingStopPips = value;
            }
        }

        private string appId;
        public string AppId
        {
            get { return this.appId; }
            set
            {
                this.appId = value;
            }
        }

        private string trigger;
        public string Trigger
        {
            get { return this.trigger; }
            set { this.trigger = value; }
        }

        #region Calculated Others

        /// <summary>
        /// Public event with explicit accessors that forward to the private NonSerialized field, so
        /// the interface can be implemented while the attribute stays on the backing delegate.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this.propertyChanged += value; }
            remove { this.propertyChanged -= value; }
        }

        /// <summary>
        /// Checks for subscribers before invoking, because the delegate is null when none are
        /// attached, including right after deserialization.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        #region Calculated Properties
        
        /// <summary>
        /// Floating profit for the whole position: passes BuySell, Amount and OpenPrice with the
        /// quote's BSD, adjusted bid and ask prices and its base and counter currencies to
        /// mFCalculator.CalculateProfit; currentQuote is dereferenced and must not be null.
        /// </summary>
        public decimal GetFloatingProfit(FxServerAccountInfo account, IList<Quote> quoteList, Quote currentQuote)
        {
            return mFCalculator.CalculateProfit(account, quoteList, this.BuySell, this.Amount, this.OpenPrice,
                                                     currentQuote.BSD,
                                                     currentQuote.BidPriceAdjusted, currentQuote.AskPriceAdjusted,
                                                     currentQuote.BaseCurrency, currentQuote.CounterCurrency);
        }

        /// <summary>
        /// Same call as GetFloatingProfit but with MaxLiquidateAmount in place of Amount, giving
        /// the profit for only the part chosen for liquidation; with LiquidateLot at zero the
        /// amount passed is zero.
        /// </summary>
        public decimal GetFloatingLiquidateLotProfit(FxServerAccountInfo account, IList<Quote> quoteList,
                                                     Quote currentQuote)
        {

            return mFCalculator.CalculateProfit(account, quoteList, this.BuySell, this.MaxLiquidateAmount, this.OpenPrice,
                                                     currentQuote.BSD,
                                                     currentQuote.BidPriceAdjusted, currentQuote.AskPriceAdjusted,
                                                     currentQuote.BaseCurrency, currentQuote.CounterCurrency);
        }

        /// <summary>
        /// Builds a Position from a server record, which must not be null: first derives appId and
        /// trigger, then copies and converts the fields, then formats TicketName from the finished
        /// result.
        /// </summary>
        public static Position CreateFromFxPosition(FxServerPosition position)
        {
            string appId = string.Empty;
            string trigger = string.Empty;

            // For an auto-system position the record's application id is kept; for any other type
            // the type string itself becomes appId, and a null in either case becomes empty.
            if (position.ptype != null && position.ptype == PositionType.AutoSystem)
            {
                appId = position.appid ?? string.Empty;
            }
            else
            {
                appId = position.ptype ?? string.Empty;
            }

            // Trigger rules are checked in priority order: explicit or implicit trigger rules give
            // the order label, implicit cut loss gives the cut-loss label, and only when neither
            // applies is the misc info inspected.
            if (position.npr != null && ((position.npr == PositionOriginatorRule.Explicit_Trigger) ||
                                         (position.npr == PositionOriginatorRule.Implicit_Trigger)))
            {
                trigger = Messages.TRIGGER_ORDER;
            }
            else if (position.npr != null &&
                     (position.npr == PositionOriginatorRule.Implicit_Cut_Loss))
            {
                trigger = Messages.TRIGGER_CUTLOSS;
            }
            else
            {
                // Misc info is a semicolon-separated list; every entry is compared, so when
                // several entries match, the last matching one decides the label.
                if (position.miscinfo != null)
                {
                    // Entries are not trimmed, so an entry with surrounding spaces does not equal
                    // either constant; an empty string splits into a single empty entry.
                    string[] infoArray = position.miscinfo.Split(';');
                    foreach (string info in infoArray)
                    {
                        // Each entry is lowercased before being compared with the two
                        // authorization constants, which map to the auto and semi labels
                        // respectively.
                        if (info.ToLower() == AutorizationConstants.DiamondPro)
                        {
                            trigger = Messages.TRIGGER_AUTO;
                        }
                        else if (info.ToLower() == AutorizationConstants.DiamondPlus)
                        {
                            trigger = Messages.TRIGGER_SEMI;
                        }
                    }
                }

                // Falls back to the manual label when misc info was null or no entry matched.
                if (string.IsNullOrEmpty(trigger))
                {
                    trigger = Messages.TRIGGER_MANUAL;
                }
            }

            // Server numeric fields are cast to decimal here. Commission is negated when
            // FxConstants.InverseCommissionSign is set, so 5 becomes -5. The initial margin ratio
            // is divided by 100 after the cast. CreationTime and LiquidatedTime come from the
            // record's time and execution date.
            Position result = new Position
                                  {
                                      ServerPositionRef = position.ServerPositionRef,
                                      ContractName = position.ContractName,
                                      Symbol = position.Symbol,
                                      BuySell = position.BuySell.ConvertBuySellTypeToTradeSide(),
                                      Amount = (decimal) position.Amount,
                                      ContractSize = (decimal) position.ContractSize,
                                      OpenPrice = (decimal) position.Price,
                                      OrigPrice = (decimal) position.OrigPrice,
                                      Commission = (decimal)(FxConstants.InverseCommissionSign ? -position.Commission : position.Commission),
                                      CreationTime = position.time,
                                      LiquidatedTime = position.ExecutionDate,
                                      NewPositionMargin = (decimal) position.NewPositionMargin,
                                      HedgePositionMargin = (decimal) position.HedgePositionMargin,
                                      MarginRatio = (decimal) position.InitMarginRatio/100m,
                                      AppId = appId,
                                      Trigger = trigger
                                  };

            // The side display name is taken from the already converted TradeSide, so it matches
            // the BuySell stored on the result.
            string posdir = MessageHelper.GetTradeSideDisplayName(result.BuySell);

            // Uses the record's raw Price rather than the converted OpenPrice, giving a label such
            // as "123 - <side name> @ 1.2345" for reference "123" and price 1.2345.
            result.TicketName = string.Format("{0} - {1} @ {2}", position.ServerPositionRef, posdir,
                                               position.Price);

            return result;
        }
        
        #endregion
    }
}
