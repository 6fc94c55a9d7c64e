/*
 * Mutable price snapshot for one contract, marked Serializable. Callers create it with the
 * parameterless constructor and then fill it through the public setters.
 */
using System;
using System.Runtime.Serialization.Json;

namespace FxServerAdapter
{
    [Serializable]
    public class Quote
    {
        public Quote()
        {
            // QuoteTime starts null so an unset time can be told apart from a real one. TradeDate
            // is non-nullable, so it starts at DateTime.MinValue instead.
            this.QuoteTime = null;
        }

        public double Ask
        {
            get;
            set;
        }

        public double Bid
        {
            get;
            set;
        }

        /// <summary>
        /// The high and low figures are nullable, so null means not supplied while 0 stays a real
        /// price. Ask and Bid have no such case and default to 0.
        /// </summary>
        public double? High
        {
            get;
            set;
        }

        public double? Low
        {
            get;
            set;
        }

        public double? AskHigh
        {
            get;
            set;
        }

        public double? AskLow
        {
            get;
            set;
        }

        public string ContractName
        {
            get;
            set;
        }

        public DateTime TradeDate
        {
            get;
            set;
        }

        public DateTime? QuoteTime
        {
            get;
            set;
        }

        public string PriceTag
        {
            get;
            set;
        }

        public string QuoteID
        {
            get;
            set;
        }

        public int MarketDepth
        {
            get;
            set;
        }

        public string OrderBook
        {
            get;
            set;
        }
    }
}
