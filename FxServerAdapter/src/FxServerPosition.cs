/*
 * Serializable position record holding a position's contract, buy and sell execution details,
 * liquidation data, margins, commissions and profit and loss. The constructor sets the string
 * fields to empty and the five DateTime fields to the current local time. Numeric fields and the
 * lowercase string fields at the end keep their defaults. BuySell reuses
 * FxServerOrder.BuySellType, so orders and positions share one buy/sell encoding.
 */
using System;

namespace FxServerAdapter
{
	[Serializable]
	public class FxServerPosition
	{
        /// <summary>
        /// A new position keeps status at Unknown (0), because the constructor does not set it.
        /// </summary>
        public enum FxServerPositionStatus
        {
            Unknown = 0,
            OpenedPosition = 1,
            ClosedPosition = 2
        }

        public enum FxServerPositionType
        {
            Unknown = 0,
            Buy = 1,
            Sell = 2
        }

        public FxServerPosition()
        {
            this.npid = string.Empty;
            this.ServerPositionRef = string.Empty;
            this.ContractName = string.Empty;
            this.Symbol = string.Empty;
            this.Interest = string.Empty;  
            // Each date is read by its own DateTime.Now call, so the five values may differ by a
            // few ticks. A date that was never filled still holds its construction time, not null.
            this.time = DateTime.Now;
            this.DealType = string.Empty;
            this.ApplicationType = string.Empty;
            this.BuyExecutionDate = DateTime.Now;
            this.BuyRefNum = string.Empty;
            this.SellExecutionDate = DateTime.Now;
            this.SellRefNum = string.Empty;
            // DecimalPlace and LiquidationAmount are strings, not numbers, and start empty.
            this.DecimalPlace = string.Empty;
            this.ExecutionDate = DateTime.Now;
            this.LiquidationDealRef = string.Empty;
            this.LiquidationAmount = string.Empty;
            this.SellClientExecutor = string.Empty;
            this.SellDealerExecutor = string.Empty;
            this.BuyClientExecutor = string.Empty;
            this.BuyDealerExecutor = string.Empty;
            this.ValueDate = DateTime.Now;
            this.NewPoistionRemark = string.Empty;
            this.LiquidationRemark = string.Empty;
            this.AccountId = string.Empty;
        }

    
        public string npid;
        public string ServerPositionRef;        
        public string ContractName;
        public string Symbol;
        public double ContractSize;
        public string Interest;
        public double Commission;        
        /// <summary>
        /// Not set by the constructor, so it starts at BuySellType.Unknown (0).
        /// </summary>
        public FxServerOrder.BuySellType BuySell;
        public FxServerPositionStatus status;
		public double Price;
		public double OrigPrice;
		public double Amount;
		public DateTime time;
		public string DealType;
		public string ApplicationType;
		public DateTime BuyExecutionDate;
		public string BuyRefNum;
		public DateTime SellExecutionDate;
		public string SellRefNum;
		public string DecimalPlace;
		public DateTime ExecutionDate;
		public string LiquidationDealRef;
		public string LiquidationAmount;
		public double SellPositionExecutedPrice;
		public string SellClientExecutor;
		public string SellDealerExecutor;
		public double BuyPositionExecutedPrice;
		public string BuyClientExecutor;
		public string BuyDealerExecutor;
		public double ProfitAndLoss;
		public DateTime ValueDate;
		public double CounterConvertRate;
		public double NewPositionMargin;
		public double HedgePositionMargin;
		public double InitMarginRatio;
		public string NewPoistionRemark;		
		public double NewPoistionCommission;		
		public string LiquidationRemark;		
		public double LiquidationCommission;		
		public string AccountId;
        
        /// <summary>
        /// appid, ptype, miscinfo, npr and lpr have no initializer and stay null until assigned.
        /// </summary>
        public string appid;
        public string ptype;
        public string miscinfo;
        public string npr;
        public string lpr;
    }
}
