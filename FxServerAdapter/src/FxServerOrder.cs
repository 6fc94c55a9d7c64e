/*
 * Serializable order model exchanged with the FX server. FxServerOrder carries the order's
 * identity, pricing, OCO and liquidation details, status and filled deals, and it owns an
 * OrderRequest with the requested price and amount. The default constructor sets the strings it
 * touches to empty, creates empty lists and picks the enum defaults, so those fields can be read
 * without null checks. The four-argument constructor chains to it and adds a required liquidation
 * reference. ConvertPIDToPPId builds a combined reference string.
 */
using System;

using System.Collections.Generic;

using FxServerAdapter;

namespace FxServerAdapter
{
	[ Serializable ] 	
	public class OrderRequest
	{						
		public double RequestedPrice;
		public double RequestedAmount;
		public string PriceTag;
        public string QuoteID;
		public DateTime time;

		public OrderRequest()
		{
			this.PriceTag = string.Empty;
            this.QuoteID = string.Empty;
			// Stamped with local time when the object is constructed.
			this.time = DateTime.Now;
		}                
	}

	[ Serializable ] 	
	public class FxServerOrder
	{						
		public bool isClosePosition;
		public const string OpenPosition = "-1";
		public const string ClosePosition = "3";
		public const string AddOrderAction = "new";
		public const string EditOrderAction = "amend";
		public const string CancelOrderAction = "cancel";
		/// <summary>
		/// Starts as an empty list from the default constructor. Fields with no initializer, such
		/// as isClosePosition, TotalDealAmount and the OCO prices, stay at false or 0.
		/// </summary>
		public List<string> OCORefs; 
		public OrderGoodTillType GoodTill;
		public OrderType Order_Type;
		public LiquidationOrderType LiqOCO;

		public FxServerOrder()
		{
            OCORefs = new List<string>();
			ClientReference = string.Empty;
			OrderID = string.Empty;
			GoodTill = OrderGoodTillType.Today;
			Order_Type = OrderType.Normal;
			LiqOCO = LiquidationOrderType.NA;
			npid = string.Empty;
			ContractName = string.Empty;
			Symbol = string.Empty;
			RejectReason = string.Empty;
			ServerOrderRef = string.Empty;
            Interest = string.Empty;
			LiquidationMethod = string.Empty;
            status = OrderStatus.Pending;
			request = new OrderRequest();
			deals = new List<SuccessfulDeal>();                
            DealType = string.Empty;
            ApplicationType = string.Empty;
            LiquidationRef = string.Empty;		
            OcoLimitGoodTill = OrderGoodTillType.Today;
            OcoStopGoodTill = OrderGoodTillType.Today;
            Comment = string.Empty;
            DealRemark = string.Empty;
            // Set to -1 rather than the field default of 0, so a value of 0 can only come from an
            // explicit assignment.
            TrailingStopPips = -1;
            AutoCancelOrder = string.Empty;
		}

        /// <summary>
        /// Normal is -1, which keeps it apart from Limit (0) through Cancel (3).
        /// LiquidationOrderType uses the same numbering, with NA as -1.
        /// </summary>
        public enum OrderType
        {
            Normal = -1,
            Limit = 0,
            Stop = 1,
            LimitStop = 2,
            Cancel = 3
        }

        public enum BuySellType
        {
            Unknown = 0,
            B = 1,
            S = 2
        }

        /// <summary>
        /// The default constructor picks Today (2) rather than the zero value Friday for GoodTill
        /// and for both OCO good-till fields.
        /// </summary>
        public enum OrderGoodTillType
        {
            Friday = 0,
            Cancel = 1,
            Today = 2
        }

        public enum LiquidationOrderType
        {
            NA = -1,
            Limit = 0,
            Stop = 1,
            LimitStop = 2,
            Cancel = 3
        }

        /// <summary>
        /// A newly constructed order starts at Pending (2). Unknown (0) is the value of an
        /// uninitialized field.
        /// </summary>
        public enum OrderStatus
        {
            Unknown = 0,
            Error = 1,
            Pending = 2,
            TakeUp = 3,
            Rejected = 4,
            Complete = 5,
            PartialDeal = 6,
            Cancelled = 7,
            Cancelling = 8,
            Received = 9
        }

        /// <summary>
        /// Joins pid and then liquidationReference with no separator, so pid "P12" and reference
        /// "345" give "P12345". A null argument adds an empty string.
        /// </summary>
        public static string ConvertPIDToPPId(string liquidationReference, string pid)
        {
            return pid + liquidationReference;
        }

        public FxServerOrder(string symbol, string contractName, string liquidationReference, double amount)
            : this()
        {
            // A null or empty liquidationReference throws ArgumentNullException before any of the
            // four arguments is stored. symbol and contractName are not checked and may be null.
            if (string.IsNullOrEmpty(liquidationReference))
                throw new ArgumentNullException("liquidationReference can not be empty");

			this.Symbol = symbol;
			this.ContractName = contractName;
            this.LiquidationRef = liquidationReference;
            // The amount goes into the OrderRequest created by the default constructor, not into
            // TotalDealAmount.
            this.request.RequestedAmount = amount;
        }

        public string ClientReference;		
		public string OrderID;		
		public string npid;
        public string ContractName;
        public string Symbol;		        
		public double TotalDealAmount;
		public string RejectReason;
		public string ServerOrderRef;
		public double ContractSize;
		public string Interest;		
		public string LiquidationMethod;
		public double CurrentPrice;
		public int Slippage;
        public BuySellType BuySell;
		public OrderStatus status;
        public OrderRequest request;
        public List<SuccessfulDeal> deals;
        public string DealType;
        public string ApplicationType;
        public string LiquidationRef;   
        public DateTime CancellationDate;
        public double OcoLimitPrice;
        public OrderGoodTillType OcoLimitGoodTill;
        public double OcoStopPrice;
        public OrderGoodTillType OcoStopGoodTill;
        public string Comment;
        public string DealRemark;
        public int TrailingStopPips;
        public string AutoCancelOrder;
        public double ExecutionPrice;
        }
}
