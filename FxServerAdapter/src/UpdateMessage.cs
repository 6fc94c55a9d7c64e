/*
 * Serializable envelope for updates from the FX server. The type field names the kind of update,
 * and one class carries the payload fields for every kind, so a given message leaves most of them
 * null. The constructor sets only four strings to empty. UpdateMessagePool hands these objects out
 * and takes them back for reuse.
 */
using System;

using System.Collections.Generic;

namespace FxServerAdapter
{
	[ Serializable ] 	
	public class UpdateMessage
	{
		/// <summary>
		/// Values run from 0 to 52 with no gaps. Serialization stores an enum field by its number,
		/// so renumbering changes the meaning of messages that were already serialized.
		/// </summary>
		public enum UpdateType
		{
			Unknown = 0,
			PendingDealUpdate = 1,
			AccountUpdate = 2,
			PendingDealReject = 3,
			PendingDealAccept = 4,
			PendingDealReceived = 5,
			PendingLiquidateAll = 6,
			SinglePositionUpdate = 7,
			SinglePositionDelete = 8,
			PositionUpdate = 9,
			PendingOrderReject = 10,
			PendingOrderReceived = 11,
			PendingOrderAccept = 12,
			PendingOrderUpdate = 13,
			AcceptedOrderUpdate = 14,
			AcceptedOrderDelete = 15,
            OrderExecuted = 16,
			SingleExecutedOrderUpdate = 17,
			ExecutedOrderUpdate = 18,
			SingleCancelledOrderUpdate = 19,
			CancelledOrderUpdate = 20,
			LogonReply = 21,
			LogonComplete = 22,
			PriceUpdate = 23,
            PriceStream = 24,
			SingleLiquidationHistoryUpdate = 25,
			LiquidationHistoryUpdate = 26,
			PriceSettingUpdate = 27,
			RedirectMessage = 28,
			SpreadUpdate = 29,
			RedirectMessageToAll = 30,
			DistributePriceToAll = 31,
			DayEndProcessing = 32,
			TradeDateChanged = 33,
			ExistingOrderUpdate = 34,
			PendingCancelRejected = 35,
			ChangePasswordReply = 36,
			SystemMessage = 37,
			NewsMessage = 38,
			ServerReplyMessage = 39,
			HeartBeatResponsed = 40,
            SpeedTest = 41,
            NewHedgeOrderReply = 42,
            OrderRequestResultsReply = 43,
            BankInformation = 44,
            CompanyTerms = 45,
            DepositWithdrawReply = 46,
            WithdrawHistoryReply = 47,
            PriceAlertReply = 48,
            PriceAlertUpdate = 49,
            PriceAlertTrigger = 50,
            PriceAlertHistoryReply = 51,
            MarketEventUpdate = 52
        }

        /// <summary>
        /// Starts at Unknown (0), because the constructor does not set it.
        /// </summary>
        public UpdateType type;		
		public string ReferenceID;
		public string Message;
        public string Cause;        
		public FxServerAccountInfo Account;
		public FxServerPosition Position;
        public FxServerOrder Order;
		
        /// <summary>
        /// EncryptedBody and all the list payloads start null, because nothing here allocates them.
        /// </summary>
        public List<byte> EncryptedBody;

		public ixroRo.Contract contract;
		public FxResponse fxResponse;
		public HeartBeatResponse heartBeatResp;
		public DateTime tradeDate;
		public OrderDealLink orderDealLink;
		public PriceAlertRecord priceAlert;      

        public IList<NewsMessage> newsMessageList;
        public IList<BankInformation> bankInformationList;
        public IList<ixroRo.ServerReplyMessage> serverReplyMessageList;
        public IList<WithdrawalRecord> withdrawalRecordList;
        public IList<PriceAlertRecord> priceAlertRecordList;
        public IList<MarketEventRecord> marketEventRecordList;
        public bool bulkMsg;
        public ProcessingReply<HedgeOrder> hedgeReply;
        public Quote Quote;
        public CompanyTerms CompanyTerms;
        public string SpeedTestTime;
        public int MsgLen;
        public string requestID;
        public IList<ixroRo.OrderRequestResult> orderResultList;

		/// <summary>
		/// Only ReferenceID, Message, Cause and requestID are set to empty, and every other field
		/// keeps its default. A pooled instance runs this constructor once, not on each reuse.
		/// </summary>
		public UpdateMessage()
		{		            
            ReferenceID = string.Empty;
            Message = string.Empty;
            Cause = string.Empty;
            requestID = string.Empty;
		}
		
	}
}
