using System;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using mCrypto;
using static mCrypto.Cryptography;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    /// <summary>
    /// This message is sent from a client to the FXServer to cancel an order.
    /// This message is sent independently (not in response) when a SetOrderRequest is successful.
    /// </summary>
    public class CancelOrderRequest : FxServerProtocolRequest
    {
        // Request Parameters
        /// <summary>
        /// The Group code (CFD2's Dealer's tag).
        /// </summary>
        public ProtocolParameter GroupCode;

        /// <summary>
        /// The AccountCode the order is Set against.
        /// </summary>
        public ProtocolParameter AccountCode;

        /// <summary>
        /// The action/Cancel type for the order being Cancelled
        /// </summary>
        public ProtocolParameter OrderAction;
        
        /// <summary>
        /// The OrderRef that was generated for the order that was cancelled.
        /// </summary>
        public ProtocolParameter OrderRef;
        
        /// <summary>
        /// Used to Buy or Sell. (applicable to non-vanilla cancellations)
        /// </summary>
        public ProtocolParameter BuySell;

        /// <summary>
        /// The dealing price in this two decimal form. (required for vanilla cancellations)
        /// </summary>
        public ProtocolParameter Price;

        /// <summary>
        /// The Contract Name for the security that is being cancelled. (applicable to non-vanilla cancellations)
        /// </summary>
        public ProtocolParameter ContractName;

        /// <summary>
        /// The quantity to 'Cancel'. (applicable to non-vanilla cancellations)
        /// </summary>
        public ProtocolParameter Amount;

        /// <summary>
        /// The size of each contract in barrel or ounces to give full size of  order. (required for vanilla cancellations)
        /// </summary>
        public ProtocolParameter ContractSize;
        
        /// <summary>
        /// The current limit associated with the derivative order if this is a TPSL
        /// </summary>
        public ProtocolParameter PriceLimit;

        /// <summary>
        /// The current stop-loss associated with the derivative order if this is a TPSL
        /// </summary>
        public ProtocolParameter PriceStop;

        /// <summary>
        /// The client's reference for the cancelled order.. 
        /// </summary>
        public ProtocolParameter Reply;

        /// <summary>
        /// The order type: 1 = Vanilla, 2 = TP/SB
        /// </summary>
        public ProtocolParameter _Type;

        /// <summary>
        /// The string equivalent of Type, can be TP, SL or RD (only use 2.2.27 onwards)
        /// </summary>
        public ProtocolParameter OrderType;

        /// <summary>
        /// Can be updated per message pair to allow override of permissions. (possibly only allow for Specialist - 0)
        /// Default = 0
        /// </summary>
        public ProtocolParameter Override;

        /// <summary>
        /// ID of the user who is cancelling the order (must be set against account)(Only used with gateway, fxserver ignores)
        /// It is required for the legacy Password Format
        /// </summary>
        public ProtocolParameter UserID;

        /// <summary>
        /// Password (Only used with gateway, fxserver ignores)
        /// </summary>
        public ProtocolParameter UserPW;

        /// <summary>
        /// If 0, NAT deals will be completed between user and company, if 1 deals will be transfered between accounts in NAT software (only used for AB NAT cancelaltions) (Only used with gateway, fxserver ignores)
        /// Not Required for FXServer so is default 0
        /// </summary>
        public ProtocolParameter Direct;

        /// <summary>
        /// If 1 deals will be immediately done (default 0)  (Only used with gateway, fxserver ignores)
        /// </summary>
        public ProtocolParameter AutoDeal;

        /// <summary>
        /// ID of the user (only used with Methuselah API, ignored 95% of the time)
        /// </summary>
        public ProtocolParameter UserRole;

        /// <summary>
        /// Liquidation Method-Can be Active or a Contra
        /// Default = Active
        /// </summary>
        public ProtocolParameter LiquidationMethod;

        /// <summary>
        /// Reference corresponding to an order that has been liquidated... Cant Group more than One (only for Contra) 
        /// </summary>
        public ProtocolParameter LiquidationRef;

        /// <summary>
        /// Comment (only for Contra) 
        /// </summary>
        public ProtocolParameter Comment;

        /// <summary>
        /// Used to match corresponding order to the OCO
        /// </summary>
        public ProtocolParameter OCORef;

        /// <summary>
        /// Rate
        /// </summary>
        public ProtocolParameter LiquidationRate;

        /// <summary>
        /// For EVBENIA a new PID can be created for the group of orders
        /// </summary>
        public ProtocolParameter PID;


        /// <summary>
        /// The EVBENIA message to Cancel an order (buy or sell) for Trading. Map to: OrderTypes.Trading.
        /// </summary>

        public ProtocolParameter DealType; //1 = Trading; 2 = NonCommercialService

        /// <summary>
        /// The EVBENIA message to SET an order (buy or sell) for Bullion. Map to OrderTypes.BullionOrder
        /// </summary>
        public ProtocolParameter ApplicationType; //0 = Bullion; 1 = NonBullion

        /// <summary>
        /// (Required only for Contractor and AB2 Account Types from FXServer v2.2.17 ++. Optional for all other Account Types from FXServer v2.2.17 ++).
        /// For an Account Type of OTC, Signal Account and Virtuoso Accounts, the system will generate the account ID.
        /// </summary>
        public ProtocolParameter AccountID;

        /// <summary>
        /// Number of pips for a trailing stop; registered as the last parameter of the message.
        /// </summary>
        public ProtocolParameter TrailingStopPips;


        /// <summary>
        /// Initializes a new instance of the CancelOrderRequest class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CancelOrderRequest(string privatekey, MessageProtocolVersion messageProtocolVersion)
            : base(privatekey, messageProtocolVersion)
        {
            // Each parameter pairs a tag with its ISO counterpart and a data type; the two
            // booleans vary per field, e.g. PriceLimit, PriceStop, DealType, ApplicationType and
            // TrailingStopPips set the first, AutoDeal, UserRole, LiquidationRef and Comment set
            // the second.
            GroupCode = new ProtocolParameter(Tags.GroupCode, Tags.IsoGroupCode, false, false, ProtocolParameter.DataType.String);
            AccountCode = new ProtocolParameter(Tags.AccountCode, Tags.IsoAccountCode, false, false, ProtocolParameter.DataType.String);
            OrderAction = new ProtocolParameter(Tags.OrderAction, Tags.IsoAction, false, false, ProtocolParameter.DataType.String);
            OrderRef = new ProtocolParameter(Tags.OrderRef, Tags.IsoOrderRef, false, false, ProtocolParameter.DataType.String);
            BuySell = new ProtocolParameter(Tags.BuySell, Tags.IsoBuySell, false, false, ProtocolParameter.DataType.String);
            Price = new ProtocolParameter(Tags.Price, Tags.IsoPrice, false, false, ProtocolParameter.DataType.Double);
            ContractName = new ProtocolParameter(Tags.ContractName, Tags.IsoContractName, false, false, ProtocolParameter.DataType.String);
            Amount = new ProtocolParameter(Tags.Amount, Tags.IsoAmount, false, false, ProtocolParameter.DataType.Double);
            ContractSize = new ProtocolParameter(Tags.ContractSize, Tags.IsoContractSize, false, false, ProtocolParameter.DataType.Int);
            PriceLimit = new ProtocolParameter(Tags.PriceLimit, Tags.IsoPriceLimit, true, false, ProtocolParameter.DataType.Double);
            PriceStop = new ProtocolParameter(Tags.PriceStop, Tags.IsoPriceStop, true, false, ProtocolParameter.DataType.Double);
            Reply = new ProtocolParameter(Tags.Reply, Tags.IsoReply, false, false, ProtocolParameter.DataType.String);
            // _Type and OrderType share the ISO tag IsoOrderType but use different tags and data
            // types (Int and String), so both can be present in one message.
            _Type = new ProtocolParameter(Tags.Type, Tags.IsoOrderType, false, false, ProtocolParameter.DataType.Int);
            OrderType = new ProtocolParameter(Tags.VOrderType, Tags.IsoOrderType, false, false, ProtocolParameter.DataType.String);
            Override = new ProtocolParameter(Tags.Override, Tags.IsoOverride, false, false, ProtocolParameter.DataType.Int);
            UserID = new ProtocolParameter(Tags.UserID, Tags.IsoUserID, false, false, ProtocolParameter.DataType.String);
            // The extra trailing true is passed only for password fields here, marking UserPW
            // differently from the other string parameters.
            UserPW = new ProtocolParameter(Tags.UserPW, Tags.IsoUserPW, false, false, ProtocolParameter.DataType.String, true);
            Direct = new ProtocolParameter(Tags.Direct, Tags.IsoDirect, false, false, ProtocolParameter.DataType.String);
            AutoDeal = new ProtocolParameter(Tags.AutoDeal, Tags.IsoAutoDeal, false, true, ProtocolParameter.DataType.Int);
            UserRole = new ProtocolParameter(Tags.UserRole, Tags.IsoUserRole, false, true, ProtocolParameter.DataType.Int);

            // LiquidationMethod is carried as an Int even though its documented values are names
            // such as Active and Contra.
            LiquidationMethod = new ProtocolParameter(Tags.LiquidationMethod, Tags.IsoLiquidationMethod, false, false, ProtocolParameter.DataType.Int);
            LiquidationRef = new ProtocolParameter(Tags.LiquidationRef, Tags.IsoLiquidationRef, false, true, ProtocolParameter.DataType.String);
            Comment = new ProtocolParameter(Tags.Comment, Tags.IsoComment, false, true, ProtocolParameter.DataType.String);
            OCORef = new ProtocolParameter(Tags.OCORef, Tags.IsoOCORef, false, true, ProtocolParameter.DataType.Int);
            LiquidationRate = new ProtocolParameter(Tags.LiquidationRate, Tags.IsoLiquidationRate, false, true, ProtocolParameter.DataType.Double);
            PID = new ProtocolParameter(Tags.PID, Tags.IsoPID, false, false, ProtocolParameter.DataType.String);


            // DealType and ApplicationType are strings here although their documented values are
            // numeric codes.
            DealType = new ProtocolParameter(Tags.DealType, Tags.IsoDealType, true, false, ProtocolParameter.DataType.String);
            ApplicationType = new ProtocolParameter(Tags.ApplicationType, Tags.IsoApplicationType, true, false, ProtocolParameter.DataType.String);

            AccountID = new ProtocolParameter(Tags.AccountID, Tags.IsoAccountID, false, false, ProtocolParameter.DataType.String);
            TrailingStopPips = new ProtocolParameter(Tags.TrailingStopPips, Tags.IsoTrailingStopPips, true, false, ProtocolParameter.DataType.Int);

            // Parameters are added in declaration order; this list is what the base request works
            // from, so a field that is constructed but never added here is not part of the
            // message.
            parameters.Add(GroupCode);
            parameters.Add(AccountCode);
            parameters.Add(OrderAction);
            parameters.Add(OrderRef);
            parameters.Add(BuySell);
            parameters.Add(Price);
            parameters.Add(ContractName);
            parameters.Add(Amount);
            parameters.Add(ContractSize);
            parameters.Add(PriceLimit);
            parameters.Add(PriceStop);
            parameters.Add(Reply);
            parameters.Add(_Type);
            parameters.Add(OrderType);
            parameters.Add(Override);
            parameters.Add(UserID);
            parameters.Add(UserPW);
            parameters.Add(Direct);
            parameters.Add(AutoDeal);
            parameters.Add(UserRole);
            parameters.Add(LiquidationMethod);
            parameters.Add(LiquidationRef);
            parameters.Add(Comment);
            parameters.Add(OCORef);
            parameters.Add(LiquidationRate);
            parameters.Add(PID);

            parameters.Add(DealType);
            parameters.Add(ApplicationType);

            parameters.Add(AccountID);
            parameters.Add(TrailingStopPips);

            // Cancellation goes through the Order service, the same service used by the
            // liquidation history request.
            ServiceCode = Services.Order;

            // Only V2_4 selects the newer function code; every other protocol version, including
            // any added later, falls back to the original CancelOrderRequest code.
            if (messageProtocolVersion == MessageProtocolVersion.V2_4)
                FunctionCode = Functions.CancelOrderRequestV2_4;
            else
                FunctionCode = Functions.CancelOrderRequest;
        }
    }
}
