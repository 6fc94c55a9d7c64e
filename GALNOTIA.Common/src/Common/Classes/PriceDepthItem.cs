/*
 * Represents one row of a price depth view, with a bid side and an ask side, each having a price,
 * a lot, a cumulative lot and a change value. Each of these eight values is a property whose
 * setter stores it and calls OnPropertyChanged. That method raises PropertyChanged and then, for
 * the price and lot properties, refreshes a matching zero flag. Clone returns a shallow copy.
 */
using System;

using System.ComponentModel;

namespace GALNOTIA.Common.Classes
{
    public class PriceDepthItem : INotifyPropertyChanged, ICloneable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event fires before the zero flag is updated, so a handler reacting to "Ask" still
        /// reads the IsAskZero value from before this change. Change and cumulative-lot names match
        /// none of the checks and only raise the event.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this,
                  new PropertyChangedEventArgs(propertyName));

            if (propertyName == "Ask")
            {
                // Example: setting Ask to 0m makes IsAskZero true and setting 1.2345m makes it
                // false; 0.00m also compares equal to 0.
                if (Ask == 0) IsAskZero = true; else IsAskZero = false;
            }
            if (propertyName == "Bid")
            {
                if (Bid == 0) IsBidZero = true; else IsBidZero = false;
            }
            if (propertyName == "BidLot")
            {
                if (BidLot == 0) IsBidLotZero = true; else IsBidLotZero = false;
            }
            if (propertyName == "AskLot")
            {
                if (AskLot == 0) IsAskLotZero = true; else IsAskLotZero = false;
            }
        }

        private decimal _bidPrice;
        private decimal _bidLot;
        private decimal _bidChange;
        private decimal _bidCumLot;
        private decimal _askPrice;
        private decimal _askLot;
        private decimal _askChange;
        private decimal _askCumLot;


        /// <summary>
        /// Neither constructor sets these strings, so they start null.
        /// </summary>
        public string BidLeft { get; set; }
        public string BidMid { get; set; }
        public string BidRight { get; set; }
        public string AskLeft { get; set; }
        public string AskMid { get; set; }
        public string AskRight { get; set; }
        /// <summary>
        /// These flags stay in step with Ask, Bid, AskLot and BidLot only through
        /// OnPropertyChanged; changing them raises no PropertyChanged.
        /// </summary>
        public bool IsAskZero { get; set; }
        public bool IsBidZero { get; set; }
        public bool IsAskLotZero { get; set; }
        public bool IsBidLotZero { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public PriceDepthItem()
        {
            // Assigning through the setters rather than the fields makes all four zero flags end
            // up true, instead of their default false.
            Bid = 0;
            BidLot = 0;
            BidCumLot = 0;
            BidChange = 0;
            Ask = 0;
            AskLot = 0;
            AskCumLot = 0;
            AskChange = 0;
        }

        /// <summary>
        /// this means we create an item with db list or something
        /// just fast 
        /// </summary>
        /// <param name="bid"></param>
        /// <param name="bidAmount"></param>
        /// <param name="bidCumAmount"></param>
        /// <param name="ask"></param>
        /// <param name="askAmount"></param>
        /// <param name="askCumAmount"></param>
        public PriceDepthItem(decimal bid, decimal bidAmount, decimal bidCumAmount, decimal ask, decimal askAmount, decimal askCumAmount)
        {
            // Change values always start at 0. Example: bid 1.25m with bidAmount 0 gives IsBidZero
            // false and IsBidLotZero true. Cumulative amounts are stored as given, not computed
            // from the lots.
            Bid = bid;
            BidLot = bidAmount;
            BidCumLot = bidCumAmount;
            BidChange = 0;

            Ask = ask;
            AskLot = askAmount;
            AskCumLot = askCumAmount;
            AskChange = 0;
        }


        // make the bidPrice a bindable property
        public decimal Bid
        {
            get { return this._bidPrice; }
            set
            {
                this._bidPrice = value;
                OnPropertyChanged("Bid");
            }
        }

        // make the bid lot a bindable property
        public decimal BidLot
        {
            get { return this._bidLot; }
            set
            {
                this._bidLot = value;
                OnPropertyChanged("BidLot");
            }
        }

        // make the bid change a bindable property
        public decimal BidChange
        {
            get { return this._bidChange; }
            set
            {
                this._bidChange = value;
                OnPropertyChanged("BidChange");
            }
        }

        // make the bid cumulative lot a bindable property
        public decimal BidCumLot
        {
            get { return this._bidCumLot; }
            set
            {
                this._bidCumLot = value;
                OnPropertyChanged("BidCumLot");
            }
        }

        // make  ask a bindable property
        public decimal Ask
        {
            get { return this._askPrice; }
            set
            {
                this._askPrice = value;
                OnPropertyChanged("Ask");
            }
        }

        // make ask lot a bindable property
        public decimal AskLot
        {
            get { return this._askLot; }
            set
            {
                this._askLot = value;
                OnPropertyChanged("AskLot");
            }
        }

        // make ask change a bindable property
        public decimal AskChange
        {
            get { return this._askChange; }
            set
            {
                this._askChange = value;
                OnPropertyChanged("AskChange");
            }
        }

        // make ask cumulative a bindable property
        public decimal AskCumLot
        {
            get { return this._askCumLot; }
            set
            {
                this._askCumLot = value;
                OnPropertyChanged("AskCumLot");
            }
        }

        // interface for copying objects
        public object Clone()
        {
            // MemberwiseClone copies every field, including the PropertyChanged backing delegate,
            // so the copy starts with the original's subscribers. The other fields are decimals,
            // bools or strings.
            return this.MemberwiseClone();
        }

    }
}
