/*
 * Holds one price alert for a contract along with the current ask and bid, so a bound view updates
 * as these values change. Six numeric values sit in fields behind properties whose setters store
 * the value and then call OnPropertyChanged with the property's name. Contract, Symbol,
 * DisplayName and ID are plain auto-properties that raise nothing. The constructor sets everything
 * except AskPrice and BidPrice, which stay 0 until assigned.
 */
using System;

// for notifying when any of the small building blocks change
using System.ComponentModel;
using GALNOTIA.Common;

namespace GALNOTIA.Common.Classes
{
    public class PriceAlert : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no handler attached the event is null and nothing is raised, so the setters called
        /// from the constructor notify no one.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this,
                  new PropertyChangedEventArgs(propertyName));
        }

        public string Contract { get; set; }
        public string Symbol { get; set; }
        public string DisplayName { get; set; }
        public string ID { get; set; }

        /// <summary>
        /// Writing any of these fields directly changes the value without raising PropertyChanged;
        /// only the properties below notify.
        /// </summary>
        private decimal _askPrice;
        public int _goodTill;
        public int _type;
        public int _active;
        public decimal _alertPrice;
        public decimal _bidPrice;

        /// <summary>
        /// Assigns through the properties, so GoodTill, Type, AlertPrice and Active each pass
        /// through their setters.
        /// </summary>
        public PriceAlert(string contract, string id, int gt, int type, decimal alertPrice,
            int active, string symbol, string displayName)
        {
            this.Contract = contract;
            this.ID = id;
            this.GoodTill = gt;
            this.Type = type;
            this.AlertPrice = alertPrice;
            this.Active = active;
            this.Symbol = symbol;
            this.DisplayName = displayName;
        }

        // make ask price a bindable property
        public decimal AskPrice
        {
            get { return this._askPrice; }
            set
            {
                this._askPrice = value;
                // The name passed must match the property name exactly, or a binding on AskPrice
                // will not refresh; the event is raised on every set, even when the value is
                // unchanged.
                OnPropertyChanged("AskPrice");
            }
        }

        // make bid price a bindable property
        public decimal BidPrice
        {
            get { return this._bidPrice; }
            set
            {
                this._bidPrice = value;
                OnPropertyChanged("BidPrice");
            }
        }

        // make alert price a bindable property
        public decimal AlertPrice
        {
            get { return this._alertPrice; }
            set
            {
                this._alertPrice = value;
                OnPropertyChanged("AlertPrice");
            }
        }

        // make the active flag a bindable property
        public int Active
        {
            get { return _active; }
            set
            {
                this._active = value;
                OnPropertyChanged("Active");
            }
        }

        // make the Type a bindable property
        public int Type
        {
            get { return _type; }
            set
            {
                this._type = value;
                OnPropertyChanged("Type");
            }
        }

        // make the goodtill a bindable property
        public int GoodTill
        {
            get { return this._goodTill; }
            set
            {
                this._goodTill = value;
                OnPropertyChanged("GoodTill");
            }
        }
    }
}
