/*
 * Builds the request for adding a deal on top of FxServerProtocolRequest. The constructor creates
 * one ProtocolParameter per wire field, each with a wire key, a field name, two flags and a data
 * type, and appends them to the inherited parameters list. Values are then set through SetValue on
 * the public fields, as the overloads do. The two overloads first run the basic constructor and
 * then add opening-position fields, which the basic constructor creates but leaves out of the
 * list.
 */
using System;
using System.Net.Sockets;
using ixroRo;
using System.Runtime.CompilerServices;
namespace FxServerAdapter
{
    /// <summary>
    /// Declares no methods of its own; its work is filling the inherited parameters list and the
    /// service and function codes.
    /// </summary>
    public class AddDealRequest : FxServerProtocolRequest{
        /// <summary>
        /// Creates 32 parameter objects but adds only 29 to parameters; OpenAmount, OpenPrice and
        /// OpenBuySell stay out until an overload adds them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddDealRequest(string privatekey, MessageProtocolVersion messageProtocolVersion)
            : base(privatekey, messageProtocolVersion)
        {
            // The first argument is the wire key, such as Group_Code, and the second the field
            // name. The two boolean flags differ between fields, for example PriceTag (true, true)
            // and Slippage (true, false), and the last argument fixes the value type.
            this.GroupCode = new ProtocolParameter("Group_Code", "GroupCode", false, false, ProtocolParameter.DataType.String);
            this.AccountCode = new ProtocolParameter("ACC_Code", "AccountCode", false, false, ProtocolParameter.DataType.String);
            this.BuySell = new ProtocolParameter("BuySell", "BuySell", false, false, ProtocolParameter.DataType.String);
            this.Price = new ProtocolParameter("Price", "Price", false, false, ProtocolParameter.DataType.Double);
            this.PriceTag = new ProtocolParameter("PriceTag", "PriceTag", true, true, ProtocolParameter.DataType.String);
            this.Slippage = new ProtocolParameter("Slippage", "Slippage", true, false, ProtocolParameter.DataType.Int);
            this.MktRange = new ProtocolParameter("MktRange", "MktRange", true, false, ProtocolParameter.DataType.Int);
            this.ContractName = new ProtocolParameter("Contract_Name", "ContractName", false, false, ProtocolParameter.DataType.String);
            this.Amount = new ProtocolParameter("Amount", "Amount", false, false, ProtocolParameter.DataType.Double);
            this.ReqAmount = new ProtocolParameter("ReqAmount", "ReqAmount", false, false, ProtocolParameter.DataType.Double);
            this.ContractSize = new ProtocolParameter("Contract_Size", "ContractSize", false, false, ProtocolParameter.DataType.Int);
            this.LiquidationMethod = new ProtocolParameter("Liquidation_Method", "LiquidationMethod", false, false, ProtocolParameter.DataType.Int);
            this.Comment = new ProtocolParameter("Comment", "Comment", false, true, ProtocolParameter.DataType.String);
            this.AutoGen = new ProtocolParameter("AutoGen", "AutoGen", false, true, ProtocolParameter.DataType.String);
            this.PID = new ProtocolParameter("PID", "PID", false, false, ProtocolParameter.DataType.String);
            this.LiquidationRef = new ProtocolParameter("Liquidation_Ref", "LiquidationRef", true, false, ProtocolParameter.DataType.String);
            this.DealType = new ProtocolParameter("DealType", "DealType", true, false, ProtocolParameter.DataType.String);
            this.ApplicationType = new ProtocolParameter("ApplicationType", "ApplicationType", true, false, ProtocolParameter.DataType.String);
            this.AccountID = new ProtocolParameter("Account_ID", "AccountID", false, false, ProtocolParameter.DataType.String);
            this.OcoLimitPrice = new ProtocolParameter("Oco_Limit_Price", "OcoLimitPrice", true, false, ProtocolParameter.DataType.Double);
            this.OcoLimitGoodTill15 = new ProtocolParameter("Oco_Limit_GoodTill15", "OcoLimitGoodTill15", true, false, ProtocolParameter.DataType.Int);
            this.OcoLimitGoodTill = new ProtocolParameter("Oco_Limit_GoodTill", "OcoLimitGoodTill", true, false, ProtocolParameter.DataType.Int);
            this.OcoStopPrice = new ProtocolParameter("Oco_Stop_Price", "OcoStopPrice", true, false, ProtocolParameter.DataType.Double);
            this.OcoStopGoodTill15 = new ProtocolParameter("Oco_Stop_GoodTill15", "OcoStopGoodTill15", true, false, ProtocolParameter.DataType.Int);
            this.OcoStopGoodTill = new ProtocolParameter("Oco_Stop_GoodTill", "OcoStopGoodTill", true, false, ProtocolParameter.DataType.Int);
            this.OpenAmount = new ProtocolParameter("Open_Amount", "OpenAmount", true, true, ProtocolParameter.DataType.Double);
            this.OpenPrice = new ProtocolParameter("Open_Price", "OpenPrice", true, true, ProtocolParameter.DataType.Double);
            this.OpenBuySell = new ProtocolParameter("Open_BuySell", "OpenBuySell", true, true, ProtocolParameter.DataType.String);
            this.TrailingStopPips = new ProtocolParameter("Trailing_Stop_Pips", "TrailingStopPips", true, false, ProtocolParameter.DataType.Int);
            this.RefPrice = new ProtocolParameter("Ref_Price", "RefPrice", true, true, ProtocolParameter.DataType.Double);
            this.IsUnrestrictedMarket = new ProtocolParameter("UnrestrictedMarket", "IsUnrestrictedMarket", true, true, ProtocolParameter.DataType.String);
            this.ClientReference = new ProtocolParameter("ClientReference", "ClientReference", true, true, ProtocolParameter.DataType.String);

            // The order of these Add calls is the order of entries in parameters. A new field must
            // be created above and also added here to be part of the list.
            this.parameters.Add(this.GroupCode);
            this.parameters.Add(this.AccountCode);
            this.parameters.Add(this.BuySell);
            this.parameters.Add(this.Price);
            this.parameters.Add(this.PriceTag);
            this.parameters.Add(this.Slippage);
            this.parameters.Add(this.MktRange);
            this.parameters.Add(this.ContractName);
            this.parameters.Add(this.Amount);
            this.parameters.Add(this.ReqAmount);
            this.parameters.Add(this.ContractSize);
            this.parameters.Add(this.LiquidationMethod);
            this.parameters.Add(this.Comment);
            this.parameters.Add(this.AutoGen);
            this.parameters.Add(this.PID);
            this.parameters.Add(this.LiquidationRef);
            this.parameters.Add(this.DealType);
            this.parameters.Add(this.ApplicationType);
            this.parameters.Add(this.AccountID);
            this.parameters.Add(this.OcoLimitPrice);
            this.parameters.Add(this.OcoLimitGoodTill15);
            this.parameters.Add(this.OcoLimitGoodTill);
            this.parameters.Add(this.OcoStopPrice);
            this.parameters.Add(this.OcoStopGoodTill15);
            this.parameters.Add(this.OcoStopGoodTill);
            this.parameters.Add(this.TrailingStopPips);
            this.parameters.Add(this.RefPrice);
            this.parameters.Add(this.IsUnrestrictedMarket);
            this.parameters.Add(this.ClientReference);

            // This is the only value the constructor sets, so IsUnrestrictedMarket starts as "0"
            // unless a caller changes it.
            this.IsUnrestrictedMarket.SetValue("0");

            // Set after the list is built. Both codes are the same for every AddDealRequest,
            // whichever constructor is used, because the overloads run this constructor first.
            this.ServiceCode = 0x05;
            this.FunctionCode = 0x01;
        }

        /// <summary>
        /// Chains to the basic constructor, so parameters already holds 29 entries, then appends
        /// the three opening fields, giving 32.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddDealRequest(string privatekey, Double openAmount, Double openPrice, FxServerOrder.BuySellType openBuySell, MessageProtocolVersion messageProtocolVersion)
            : this(privatekey,messageProtocolVersion)
        {
            this.parameters.Add(this.OpenAmount);
            // Values are passed as text from Double.ToString(), which formats with the current
            // culture, so 1.5 becomes "1,5" under a culture that uses a decimal comma.
            this.OpenAmount.SetValue(openAmount.ToString());
            this.parameters.Add(this.OpenPrice);
            this.OpenPrice.SetValue(openPrice.ToString());
            this.parameters.Add(this.OpenBuySell);
            // Enum ToString() gives the member name of the BuySellType value, not its number.
            this.OpenBuySell.SetValue(openBuySell.ToString());
        }

        /// <summary>
        /// Chains the same way but adds only OpenAmount, so the list ends with 30 entries.
        /// OpenPrice and OpenBuySell stay out of parameters and get no value here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddDealRequest(string privatekey, Double openTotalAmount, FxServerOrder.BuySellType openBuySell, MessageProtocolVersion messageProtocolVersion)
            : this(privatekey,messageProtocolVersion)
        {
            this.parameters.Add(this.OpenAmount);
            // openTotalAmount fills the same OpenAmount field that the other overload fills from
            // openAmount.
            this.OpenAmount.SetValue(openTotalAmount.ToString());
        }

        /// <summary>
        /// Public fields, each assigned once in the basic constructor; callers set the request's
        /// values through them.
        /// </summary>
        public ProtocolParameter GroupCode;
        public ProtocolParameter AccountCode;
        public ProtocolParameter BuySell;
        public ProtocolParameter Price;
        public ProtocolParameter PriceTag;
        public ProtocolParameter Slippage;
        public ProtocolParameter MktRange;
        public ProtocolParameter ContractName;
        public ProtocolParameter Amount;
        public ProtocolParameter ReqAmount;
        public ProtocolParameter ContractSize;
        public ProtocolParameter LiquidationMethod;
        public ProtocolParameter Comment;
        public ProtocolParameter AutoGen;
        public ProtocolParameter PID;
        public ProtocolParameter LiquidationRef;
        public ProtocolParameter DealType;
        public ProtocolParameter ApplicationType;
        public ProtocolParameter AccountID;
        public ProtocolParameter OcoLimitPrice;
        public ProtocolParameter OcoLimitGoodTill15;
        public ProtocolParameter OcoLimitGoodTill;
        public ProtocolParameter OcoStopPrice;
        public ProtocolParameter OcoStopGoodTill15;
        public ProtocolParameter OcoStopGoodTill;
        public ProtocolParameter OpenAmount;
        public ProtocolParameter OpenPrice;
        public ProtocolParameter OpenBuySell;
        public ProtocolParameter TrailingStopPips;
        public ProtocolParameter RefPrice;
        public ProtocolParameter IsUnrestrictedMarket;
        public ProtocolParameter ClientReference;
    }
}
