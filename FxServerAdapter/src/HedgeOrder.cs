/*
 * Holds one hedge order as a serializable record: its account, contract, side, request and feed
 * prices, amount, and execution figures that stay null until set. Static helpers map an integer id
 * to a string id with an "HP" prefix and back. ToLogString renders every property as "Name=value"
 * lines for logging.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ixroRo;

namespace FxServerAdapter
{
    [Serializable]
    public class HedgeOrder
    {
        /// <summary>
        /// Prefixes the decimal text of the id, so 42 becomes "HP42" and -5 becomes "HP-5".
        /// </summary>
        public static string ConvertIDToPId(int id)
        {
            return "HP" + id.ToString();
        }
        /// <summary>
        /// Reverses ConvertIDToPId and returns null when the "HP" prefix is absent or the rest is
        /// not an int. A null pId throws, because StartsWith is called on it.
        /// </summary>
        public static int? ConvertPIdToID(string pId)
        {
            if (!pId.StartsWith("HP"))
                return null;
            int v;
            // Remove(0, 2) strips the prefix. Under TryParse's default style, "HP-5" gives -5,
            // "HPx" gives null, and "HP" alone gives null.
            if (!int.TryParse(pId.Remove(0, 2), out v))
                return null;
            return v;
        }

        public string OrderReference { get; set; }
        public string LiquidationReference { get; set; }
        public string AccountCode { get; set; }
        public UserTypeCode UserType { get; set; }

        public BuySellType BuySell { get; set; }
        public string ExchangeContract { get; set; }
        public string MFContract { get; set; }

        public double RequestPrice { get; set; }
        public double FeedPrice { get; set; }
        public double Amount { get; set; }
        public DateTime TxnDate { get; set; }
        public TradeType TradeType { get; set; }

        public string Comment { get; set; }
        public string TimeInForce { get; set; }
        public string OrderType { get; set; }

        public double? ExecuteAmount { get; set; }
        public double? ExecutePrice { get; set; }
        public double? ReqAmountAdjusted { get; set; }
        public double? ReqPriceToLP { get; set; }

        /// <summary>
        /// Leaves every string property null, including LiquidationReference, unlike the other
        /// constructor.
        /// </summary>
        public HedgeOrder()
        {

        }

        /// <summary>
        /// An empty account is accepted, but an empty orderReference is rejected. Both checks throw
        /// ArgumentNullException.
        /// </summary>
        public HedgeOrder(string account, UserTypeCode userType, string orderReference)
        {
            if (account == null)
                throw new ArgumentNullException("account");
            if (string.IsNullOrEmpty(orderReference))
                throw new ArgumentNullException("orderReference");

            AccountCode = account;
            UserType = userType;
            OrderReference = orderReference;
            LiquidationReference = string.Empty;
            ExecuteAmount = null;
            ExecutePrice = null;
            ReqAmountAdjusted = null;
            ReqPriceToLP = null;
        }

        /// <summary>
        /// Nullable execution fields print an empty value when unset rather than failing.
        /// </summary>
        public string ToLogString()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.AppendLine("orderReference=" + this.OrderReference);
                sb.AppendLine("LiquidationReference=" + this.LiquidationReference);
                sb.AppendLine("AccountCode=" + this.AccountCode);
                sb.AppendLine("UserType=" + this.UserType.ToString());
                sb.AppendLine("BuySell=" + this.BuySell.ToString());
                sb.AppendLine("ExchangeContract=" + this.ExchangeContract);
                sb.AppendLine("MFContract=" + this.MFContract);
                sb.AppendLine("RequestPrice=" + this.RequestPrice.ToString());
                sb.AppendLine("FeedPrice=" + this.FeedPrice.ToString());
                sb.AppendLine("Amount=" + this.Amount.ToString());
                // Includes milliseconds so that orders placed within the same second can be told
                // apart in logs.
                sb.AppendLine("TxnDate=" + this.TxnDate.ToString("yyyy.MM.dd HH:mm:ss.fff"));
                sb.AppendLine("TradeType=" + this.TradeType.ToString());
                sb.AppendLine("Comment=" + this.Comment);
                // TimeInForce and OrderType are strings, so calling ToString on a null one throws.
                // The catch below then appends the exception message, and the lines already
                // written are kept.
                sb.AppendLine("TimeInForce=" + this.TimeInForce.ToString());
                sb.AppendLine("OrderType=" + this.OrderType.ToString());
                sb.AppendLine("ExecuteAmount=" + (this.ExecuteAmount == null ? "" : this.ExecuteAmount.ToString()));
                sb.AppendLine("ExecutePrice=" + (this.ExecutePrice == null ? "" : this.ExecutePrice.ToString()));
                sb.AppendLine("ReqAmountAdjusted=" + (this.ReqAmountAdjusted == null ? "" : this.ReqAmountAdjusted.ToString()));
                sb.AppendLine("ReqPriceToLP=" + (this.ReqPriceToLP == null ? "" : this.ReqPriceToLP.ToString()));
            }
            catch (Exception ex)
            {
                sb.AppendLine(ex.Message);
            }
            return sb.ToString();
        }
    }

}
