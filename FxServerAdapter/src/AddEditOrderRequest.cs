/*
 * Builds the parameter set for an order request on the FX server protocol, sent with service code
 * 4 and function code 1. The first constructor creates one ProtocolParameter per public field,
 * each with a name, a default value, two flags and a data type. It then appends most of them to
 * the inherited parameters list and sets the two codes. The second constructor runs the first,
 * then appends three opening-position parameters holding caller-supplied values. Callers reach
 * each parameter through its public field.
 */
using System;
using ixroRo.Security;
using ixroRo;

namespace FxServerAdapter {
    /// <summary>
    /// Inherits the parameters list, ServiceCode and FunctionCode from FxServerProtocolRequest, and
    /// only fills them in.
    /// </summary>
    public class AddEditOrderRequest : FxServerProtocolRequest {
        /// <summary>
        /// Each field holds one protocol parameter. Its protocol name is the first constructor
        /// argument and matches the field name, and its default value is the second argument.
        /// </summary>
        public ProtocolParameter GroupCode;
        public ProtocolParameter AccountCode;
        public ProtocolParameter OrderAction;
        public ProtocolParameter OrderRef;
        public ProtocolParameter BuySell;
        public ProtocolParameter Price;
        public ProtocolParameter ContractName;
        public ProtocolParameter Amount;
        public ProtocolParameter ContractSize;
        public ProtocolParameter OrderType;
        public ProtocolParameter LiqOCO;
        public ProtocolParameter GoodTillType;
        public ProtocolParameter GoodTillDate;
        public ProtocolParameter GoodTillTime;
        public ProtocolParameter LiquidationMethod;
        public ProtocolParameter LiquidationRef;
        public ProtocolParameter Comment;
        public ProtocolParameter OCORef;
        public ProtocolParameter LiquidationRate;
        public ProtocolParameter TrailingStopSize;
        public ProtocolParameter CurrentPrice;
        public ProtocolParameter PID;
        public ProtocolParameter DealType;
        public ProtocolParameter ApplicationType;
        public ProtocolParameter AccountID;
        public ProtocolParameter OcoProfitRate;
        public ProtocolParameter OcoProfitGoodTillType15;
        public ProtocolParameter OcoProfitGoodTillType;
        public ProtocolParameter OcoProfitGoodTillDate;
        public ProtocolParameter OcoProfitGoodTillTime;
        public ProtocolParameter OcoCutRate;
        public ProtocolParameter OcoStopGoodTillType15;
        public ProtocolParameter OcoStopGoodTillType;
        public ProtocolParameter OcoStopGoodTillDate;
        public ProtocolParameter OcoStopGoodTillTime;
        public ProtocolParameter PriceLimit;
        public ProtocolParameter PriceStop;
        public ProtocolParameter AutoCancelOrder;
        public ProtocolParameter OcoProfitOrderReference;
        public ProtocolParameter OcoStopOrderReference;
        public ProtocolParameter OcoProfitOrderAmount;
        public ProtocolParameter OcoStopOrderAmount;

        /// <summary>
        /// The three Open fields are created by the first constructor for every instance, but they
        /// reach the parameters list only through the second constructor.
        /// </summary>
        public ProtocolParameter OpenAmount;
        public ProtocolParameter OpenPrice;
        public ProtocolParameter OpenBuySell;

        /// <summary>
        /// Creates all parameters with fixed defaults, appends 38 of them to the list in a fixed
        /// sequence, and sets the service and function codes. Both privatekey and the protocol
        /// version are passed unchanged to the base constructor.
        /// </summary>
        public AddEditOrderRequest(string privatekey, MessageProtocolVersion messageProtocolVersion)
            : base(privatekey, messageProtocolVersion) {
            // Every default is given as text, even for Double and Int parameters, as with Amount
            // "10000.0" and ContractSize "10000"; the DataType argument states how the value is
            // typed.
            GroupCode = new ProtocolParameter("GroupCode", "1", false, false, ProtocolParameter.DataType.String);
            AccountCode = new ProtocolParameter("AccountCode", "integrated_wa", false, false, ProtocolParameter.DataType.String);
            OrderAction = new ProtocolParameter("OrderAction", "1", false, false, ProtocolParameter.DataType.String);
            // OrderRef and LiqOCO start empty, so any value for them comes from the caller.
            OrderRef = new ProtocolParameter("OrderRef", "", true, false, ProtocolParameter.DataType.String);
            BuySell = new ProtocolParameter("BuySell", "SELL", false, false, ProtocolParameter.DataType.String);
            Price = new ProtocolParameter("Price", "0", false, false, ProtocolParameter.DataType.Double);
            ContractName = new ProtocolParameter("ContractName", "USD/JPY", false, false, ProtocolParameter.DataType.String);
            Amount = new ProtocolParameter("Amount", "10000.0", false, false, ProtocolParameter.DataType.Double);
            ContractSize = new ProtocolParameter("ContractSize", "10000", false, false, ProtocolParameter.DataType.Int);
            OrderType = new ProtocolParameter("OrderType", "MARKET", false, false, ProtocolParameter.DataType.String);
            LiqOCO = new ProtocolParameter("LiqOCO", "", true, false, ProtocolParameter.DataType.String);
            GoodTillType = new ProtocolParameter("GoodTillType", "15", false, false, ProtocolParameter.DataType.Int);
            // The good-till date and time are separate strings, the date in year/month/day form
            // and the time in hour:minute:second form.
            GoodTillDate = new ProtocolParameter("GoodTillDate", "2012/12/30", false, true, ProtocolParameter.DataType.String);
            GoodTillTime = new ProtocolParameter("GoodTillTime", "15:00:00", false, true, ProtocolParameter.DataType.String);
            LiquidationMethod = new ProtocolParameter("LiquidationMethod", "3", false, false, ProtocolParameter.DataType.Int);
            LiquidationRef = new ProtocolParameter("LiquidationRef", "56425384", true, false, ProtocolParameter.DataType.String);
            Comment = new ProtocolParameter("Comment", "comment", false, true, ProtocolParameter.DataType.String);
            OCORef = new ProtocolParameter("OCORef", "", false, true, ProtocolParameter.DataType.String);
            LiquidationRate = new ProtocolParameter("LiquidationRate", "0.0", false, true, ProtocolParameter.DataType.String);
            TrailingStopSize = new ProtocolParameter("TrailingStopSize", "0.000", false, false, ProtocolParameter.DataType.String);
            CurrentPrice = new ProtocolParameter("CurrentPrice", "bid", false, false, ProtocolParameter.DataType.String);
            PID = new ProtocolParameter("PID", "USDJPY.05", false, false, ProtocolParameter.DataType.String);
            DealType = new ProtocolParameter("DealType", "ONLINE", true, false, ProtocolParameter.DataType.String);
            ApplicationType = new ProtocolParameter("ApplicationType", "IPHONE", true, false, ProtocolParameter.DataType.String);
            AccountID = new ProtocolParameter("AccountID", "AID000000000000000000", false, false, ProtocolParameter.DataType.String);
            // The OCO parameters describe a profit leg and a stop leg in parallel, each with a
            // rate, good-till fields, an order reference and an amount.
            OcoProfitRate = new ProtocolParameter("OcoProfitRate", "0.000000", true, false, ProtocolParameter.DataType.Double);
            OcoProfitGoodTillType15 = new ProtocolParameter("OcoProfitGoodTillType15", "15", true, false, ProtocolParameter.DataType.Int);
            OcoProfitGoodTillType = new ProtocolParameter("OcoProfitGoodTillType", "15", true, false, ProtocolParameter.DataType.Int);
            OcoProfitGoodTillDate = new ProtocolParameter("OcoProfitGoodTillDate", "2012/12/30", true, true, ProtocolParameter.DataType.String);
            OcoProfitGoodTillTime = new ProtocolParameter("OcoProfitGoodTillTime", "15:00:00", true, true, ProtocolParameter.DataType.String);
            OcoCutRate = new ProtocolParameter("OcoCutRate", "0.000000", true, false, ProtocolParameter.DataType.Double);
            OcoStopGoodTillType15 = new ProtocolParameter("OcoStopGoodTillType15", "15", true, false, ProtocolParameter.DataType.Int);
            OcoStopGoodTillType = new ProtocolParameter("OcoStopGoodTillType", "15", true, false, ProtocolParameter.DataType.Int);
            OcoStopGoodTillDate = new ProtocolParameter("OcoStopGoodTillDate", "2012/12/30", true, true, ProtocolParameter.DataType.String);
            OcoStopGoodTillTime = new ProtocolParameter("OcoStopGoodTillTime","15:00:00", true, true, ProtocolParameter.DataType.String);            
            PriceLimit = new ProtocolParameter("PriceLimit", "0.000000", true, false, ProtocolParameter.DataType.Double);
            PriceStop = new ProtocolParameter("PriceStop", "0.000000", true, false, ProtocolParameter.DataType.Double);
            AutoCancelOrder = new ProtocolParameter("AutoCancelOrder", "FALSE", true, true, ProtocolParameter.DataType.String);
            OcoProfitOrderReference = new ProtocolParameter("OcoProfitOrderReference", "56428572", true, false, ProtocolParameter.DataType.String);
            OcoStopOrderReference = new ProtocolParameter("OcoStopOrderReference", "56428573", true, false, ProtocolParameter.DataType.String);
            OcoProfitOrderAmount = new ProtocolParameter("OcoProfitOrderAmount", "10000.000000", true, false, ProtocolParameter.DataType.Double);
            OcoStopOrderAmount = new ProtocolParameter("OcoStopOrderAmount", "10000.000000", true, false, ProtocolParameter.DataType.Double);
            // These defaults are only placeholders for the second constructor, which overwrites
            // each one with its own argument.
            OpenAmount = new ProtocolParameter("OpenAmount", "10000.000000", true, true, ProtocolParameter.DataType.Double);
            OpenPrice = new ProtocolParameter("OpenPrice", "1104.095210", true, true, ProtocolParameter.DataType.Double);
            OpenBuySell = new ProtocolParameter("OpenBuySell", "BUY", true, true, ProtocolParameter.DataType.String);
            // The list order differs from the declaration order: after AccountID come the two OCO
            // rates, then PriceLimit, PriceStop and AutoCancelOrder, and then the good-till types
            // with the stop leg ahead of the profit leg.
            this.parameters.Add(GroupCode);
            this.parameters.Add(AccountCode);
            this.parameters.Add(OrderAction);
            this.parameters.Add(OrderRef);
            this.parameters.Add(BuySell);
            this.parameters.Add(Price);
            this.parameters.Add(ContractName);
            this.parameters.Add(Amount);
            this.parameters.Add(ContractSize);
            this.parameters.Add(OrderType);
            this.parameters.Add(LiqOCO);
            this.parameters.Add(GoodTillType);
            this.parameters.Add(GoodTillDate);
            this.parameters.Add(GoodTillTime);
            this.parameters.Add(LiquidationMethod);
            this.parameters.Add(LiquidationRef);
            this.parameters.Add(Comment);
            this.parameters.Add(OCORef);
            this.parameters.Add(LiquidationRate);
            this.parameters.Add(TrailingStopSize);
            this.parameters.Add(CurrentPrice);
            this.parameters.Add(PID);
            this.parameters.Add(DealType);
            this.parameters.Add(ApplicationType);
            this.parameters.Add(AccountID);
            this.parameters.Add(OcoProfitRate);
            this.parameters.Add(OcoCutRate);
            this.parameters.Add(PriceLimit);
            this.parameters.Add(PriceStop);
            this.parameters.Add(AutoCancelOrder);
            this.parameters.Add(OcoStopGoodTillType15);
            this.parameters.Add(OcoProfitGoodTillType15);
            this.parameters.Add(OcoStopGoodTillType);
            this.parameters.Add(OcoProfitGoodTillType);
            this.parameters.Add(OcoProfitOrderReference);
            this.parameters.Add(OcoStopOrderReference);
            this.parameters.Add(OcoProfitOrderAmount);
            this.parameters.Add(OcoStopOrderAmount);
            // These two codes are the only request-level values this class sets; the rest of the
            // request state comes from the base constructor.
            this.ServiceCode = 4;
            this.FunctionCode = 1;
        }

        /// <summary>
        /// Chains to the first constructor, so the 38 standard parameters are already in the list
        /// when the three Open parameters are appended after them. Each value is set right after
        /// its parameter is added.
        /// </summary>
        public AddEditOrderRequest(string privatekey, double openAmount, double openPrice, FxServerOrder.BuySellType openBuySell, MessageProtocolVersion messageProtocolVersion):this(privatekey, messageProtocolVersion) {
            this.parameters.Add(OpenAmount);
            // The values are formatted with the invariant culture, so the decimal separator is
            // always a point, as in "1104.09521". This drops the six-decimal form of the
            // defaults.
            OpenAmount.SetValue(openAmount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            this.parameters.Add(OpenPrice);
            OpenPrice.SetValue(openPrice.ToString(System.Globalization.CultureInfo.InvariantCulture));
            this.parameters.Add(OpenBuySell);
            // openBuySell is written as its ToString text, so the value sent depends on how
            // BuySellType renders itself, not on the BUY default.
            OpenBuySell.SetValue(openBuySell.ToString());
        }

        
    }
}
