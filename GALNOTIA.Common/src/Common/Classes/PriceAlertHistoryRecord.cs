/*
 * Holds one alert's contract, symbol, display name, alert price, type and time as a plain record.
 * Each value is a get/set property over a private field that raises no change notification, so a
 * view bound to it will not see later edits.
 */
using System;

namespace GALNOTIA.Common.Classes
{
    public class PriceAlertHistoryRecord
    {

        /// <summary>
        /// Each underscore-prefixed parameter goes to the property of the same name; because the
        /// setters only store, the order of assignment has no effect.
        /// </summary>
        public PriceAlertHistoryRecord(string _contract, decimal _alertPrice, int _type, DateTime _time, string _symbol, string _displayName)
        {
            this.Symbol = _symbol;
            this.DisplayName = _displayName;
            this.Contract = _contract;
            this.AlertPrice = _alertPrice;
            this.Type = _type;
            this.Time = _time;
        }

        string _contract;

        public string Contract
        {
            get { return _contract; }
            set { _contract = value; }
        }

        string _symbol;

        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        string _displayName;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        decimal _alertPrice;

        public decimal AlertPrice
        {
            get { return _alertPrice; }
            set { _alertPrice = value; }
        }

        int _type;

        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        DateTime _time;

        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }
    }
}
