/*
 * Converts a closed position from the FX server into a Liquidation record that pairs the closing
 * deal with the opening deal it offsets. CreateFromFxPosition copies the amounts and commissions,
 * then picks the refs, prices and times for each leg by the closing side. It also resolves the app
 * id and maps the close reason to a localized trigger label. The derived properties are computed
 * on each read, so they follow any later change to the stored fields.
 */
using System;
using GALNOTIA.Common.Enums;
using FxServerAdapter;
using System.Globalization;
using zaldeMex.Languages;

namespace GALNOTIA.Common.Classes
{
    public class Liquidation
    {
        /// <summary>
        /// Padding with zeros to ten characters lets numeric refs sort correctly as strings, e.g.
        /// "42" becomes "0000000042". Refs longer than ten characters are left unchanged.
        /// </summary>
        public string SortedClosePositionRef { get { return ClosePositionRef.PadLeft(10, '0'); } }
        public string SortedOpenPositionRef { get { return OpenPositionRef.PadLeft(10, '0'); } }
        public string ClosePositionRef { get; set; }
        public string OpenPositionRef { get; set; }
        public string Symbol { get; set; }
        public string LiquidationRemark { get; set; }
        public decimal ContractSize { get; set; }
        public TradeSide CloseBuySell { get; set; }
        /// <summary>
        /// The open side is the opposite of the closing side, and Unknown maps to Unknown.
        /// </summary>
        public TradeSide OpenBuySell { get { switch (CloseBuySell) { case TradeSide.Buy: return TradeSide.Sell; case TradeSide.Sell: return TradeSide.Buy; } return TradeSide.Unknown; } }
        public decimal CloseAmount { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal Profit { get; set; }
        public decimal CloseCommission { get; set; }
        public decimal OpenCommission { get; set; }
        public decimal TotalCommission { get { return this.CloseCommission + this.OpenCommission; } }
        /// <summary>
        /// Lots are the amount divided by the contract size, e.g. 250000 / 100000 = 2.5. A zero
        /// contract size returns 1 instead of dividing by zero.
        /// </summary>
        public decimal CloseLots { get { return (this.ContractSize != 0) ? (this.CloseAmount / this.ContractSize) : 1; } }
        public DateTime CloseTime { get; set; }
        public DateTime OpenTime { get; set; }
        public string AppId { get; set; }
        public string Trigger { get; set; }

        /// <summary>
        /// Every string starts empty, every number zero, both times MinValue and the side Unknown,
        /// so a fresh record has a defined value in every field.
        /// </summary>
        public Liquidation()
        {
            this.ClosePositionRef = String.Empty;
            this.OpenPositionRef = String.Empty;
            this.Symbol = String.Empty;
            this.ContractSize = 0;
            this.CloseBuySell = TradeSide.Unknown;
            this.CloseAmount = 0;
            this.ClosePrice = 0;
            this.OpenPrice = 0;
            this.Profit = 0;
            this.CloseCommission = 0;
            this.OpenCommission = 0;
            this.CloseTime = DateTime.MinValue;
            this.OpenTime = DateTime.MinValue;
            this.LiquidationRemark = String.Empty;
            this.AppId = String.Empty;
            this.Trigger = String.Empty;
        }

        public static Liquidation CreateFromFxPosition(FxServerPosition position, CultureInfo cultureInfo)
        {
            Liquidation liquidation = new Liquidation();
            liquidation.ClosePositionRef = position.LiquidationDealRef;
            liquidation.Symbol = position.Symbol;
            liquidation.ContractSize = (decimal)position.ContractSize;
            // Decimal.Parse uses the current thread culture, not the cultureInfo parameter, and it
            // throws on a null or unparsable amount.
            liquidation.CloseAmount = Decimal.Parse(position.LiquidationAmount);
            liquidation.Profit = (decimal)position.ProfitAndLoss;
            // When the InverseCommissionSign setting is on, both commissions are negated before
            // they are stored, so the sign convention is applied only here.
            liquidation.CloseCommission = (decimal)(zaldeMex.Settings.FxConstants.InverseCommissionSign ? (-position.LiquidationCommission) : position.LiquidationCommission); //该关闭仓的总手续费
            liquidation.OpenCommission = (decimal)(zaldeMex.Settings.FxConstants.InverseCommissionSign ? (-position.NewPoistionCommission) : position.NewPoistionCommission); ; //该开仓的总手续费
            liquidation.CloseTime = position.ExecutionDate;
            liquidation.LiquidationRemark = MessageHelper.GetLiquidationRemark(position.LiquidationRemark, cultureInfo);
            // A buy close offsets a sell open, so the open ref, price and time come from the sell
            // leg and the close price from the buy leg. Any value other than B takes the reverse
            // mapping.
            if (position.BuySell == FxServerOrder.BuySellType.B)
            {
                liquidation.OpenPositionRef = position.SellRefNum;
                liquidation.CloseBuySell = TradeSide.Buy;
                liquidation.ClosePrice = (decimal)position.BuyPositionExecutedPrice;
                liquidation.OpenPrice = (decimal)position.SellPositionExecutedPrice;
                liquidation.OpenTime = position.SellExecutionDate;
            }
            else
            {
                liquidation.OpenPositionRef = position.BuyRefNum;
                liquidation.CloseBuySell = TradeSide.Sell;
                liquidation.ClosePrice = (decimal)position.SellPositionExecutedPrice;
                liquidation.OpenPrice = (decimal)position.BuyPositionExecutedPrice;
                liquidation.OpenTime = position.BuyExecutionDate;
            }

            // For DealingHouse positions the app id comes from appid. Otherwise the ptype value
            // itself is used, and null becomes empty.
            if (position.ptype != null && position.ptype == "DealingHouse")
            {
                liquidation.AppId = position.appid ?? String.Empty;
            }
            else
            {
                liquidation.AppId = position.ptype ?? String.Empty;
            }

            // Trigger and loss-cut reasons in lpr take priority, and miscinfo is read only when
            // neither matches.
            if (position.lpr != null && (position.lpr == "TriggerOrder" || position.lpr == "Trigger"))
            {
                liquidation.Trigger = zaldeMex.Languages.Messages.TRIGGER_ORDER;
            }
            else if (position.lpr != null && position.lpr == "LossCutoffOrder")
            {
                liquidation.Trigger = zaldeMex.Languages.Messages.TRIGGER_CUTLOSS;
            }
            else
            {
                if (position.miscinfo != null)
                {
                    // Tokens are compared case-insensitively, and a later match overwrites an
                    // earlier one, e.g. "semi;Auto" yields TRIGGER_AUTO.
                    string[] list = position.miscinfo.Split(new char[] { ';' });
                    foreach (string info in list)
                    {
                        if (info.ToLower() == "auto")
                        {
                            liquidation.Trigger = zaldeMex.Languages.Messages.TRIGGER_AUTO;
                        }
                        else if (info.ToLower() == "semi")
                        {
                            liquidation.Trigger = zaldeMex.Languages.Messages.TRIGGER_SEMI;
                        }
                    }
                }

                // When no token matched, or miscinfo is null, the close is labelled manual.
                if (String.IsNullOrEmpty(liquidation.Trigger))
                {
                    liquidation.Trigger = zaldeMex.Languages.Messages.TRIGGER_MANUAL;
                }
            }

            return liquidation;
        }
    }
}
