using System;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using mCrypto;
using static mCrypto.Cryptography;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    /// <summary>
    /// This message is used to get information from the FXServer on any liquidations (CLOSE or CANCEL operations) that
    /// have been carried out by all/specific users for the market maker account.
    /// </summary>
    public class LiquidationHistoryRequest : FxServerProtocolRequest
    {
        // Request Parameters
        /// <summary>
        /// The Account Type for retrieving Liquidation History (1; Dealer; 2; Branch/; 3: Specialist).
        /// </summary>
        public ProtocolParameter UserType;

        /// <summary>
        /// Used to get liquidation history for all derivative trades
        /// </summary>
        public ProtocolParameter GetAll;

        /// <summary>
        /// Earliest date and time to retrieve liquidation events from. Can only go back two years.
        /// </summary>
        public ProtocolParameter FromDate;

        /// <summary>
        /// Latest date and time to retrieve liquidation events from.
        /// </summary>
        public ProtocolParameter ToDate;

        /// <summary>
        /// To be used only with Methuselah API
        /// </summary>
        public ProtocolParameter ContractName;

        /// <summary>
        /// The AccountCode whose history we will be retrieving
        /// </summary>
        public ProtocolParameter AccountCode;

        /// <summary>
        /// ID of the user (only used with Methuselah API, ignored 95% of the time)
        /// </summary>
        public ProtocolParameter UserRole;

        /// <summary>
        /// Dealer's Tag
        /// </summary>
        public ProtocolParameter GroupCode;

        /// <summary>
        /// (not applicable for EVBENIA TradingDealType)
        /// </summary>
        public ProtocolParameter DealType;

        /// <summary>
        /// if DealType = NonCommercialService then: 0 = NonCommercialBullion; 1 = NonCommercialOtherMetal
        /// </summary>
        public ProtocolParameter ApplicationType;
        
        /// <summary>
        /// (when omitted then all GlobalAccountIDs are returned for the market session) - only valid if UserType = 3
        /// </summary>
        public ProtocolParameter AccountID;


        /// <summary>
        /// Initializes a new instance of the LiquidationHistoryRequest class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiquidationHistoryRequest(string privatekey, MessageProtocolVersion messageProtocolVersion)
            : base(privatekey, messageProtocolVersion)
        {
            // UserType is sent under the generic Type tag but paired with IsoGroupCode, and
            // GroupCode further down uses IsoGroupCode as well, so both fields map to the same ISO
            // tag.
            UserType = new ProtocolParameter(Tags.Type, Tags.IsoGroupCode, false, false, ProtocolParameter.DataType.String);
            GetAll = new ProtocolParameter(Tags.GetAll, Tags.IsoGetAll, false, false, ProtocolParameter.DataType.String);
            // FromDate and ToDate are plain strings, so no date formatting or range check happens
            // in this class; the caller supplies text in the form the server expects.
            FromDate = new ProtocolParameter(Tags.FromDate, Tags.IsoFromDate, false, false, ProtocolParameter.DataType.String);
            ToDate = new ProtocolParameter(Tags.ToDate, Tags.IsoToDate, false, false, ProtocolParameter.DataType.String);
            // ContractName is the one field here that sets the second boolean, matching its note
            // that it applies only to the Methuselah API.
            ContractName = new ProtocolParameter(Tags.ContractName, Tags.IsoContractName, false, true, ProtocolParameter.DataType.String);
            AccountCode = new ProtocolParameter(Tags.AccountCode, Tags.IsoAccountCode, false, false, ProtocolParameter.DataType.String);
            UserRole = new ProtocolParameter(Tags.UserRole, Tags.IsoUserRole, false, false, ProtocolParameter.DataType.Int);
            GroupCode = new ProtocolParameter(Tags.GroupCode, Tags.IsoGroupCode, false, false, ProtocolParameter.DataType.String);
            DealType = new ProtocolParameter(Tags.DealType, Tags.IsoDealType, true, false, ProtocolParameter.DataType.String);
            ApplicationType = new ProtocolParameter(Tags.ApplicationType, Tags.IsoApplicationType, true, false, ProtocolParameter.DataType.String);
            AccountID = new ProtocolParameter(Tags.AccountID, Tags.IsoAccountID, false, false, ProtocolParameter.DataType.String);

            // The add order differs from the declaration order (AccountCode comes before FromDate,
            // GetAll after ContractName); keep this sequence when adding fields, since the list
            // order is what the request carries.
            parameters.Add(UserType);
            parameters.Add(AccountCode);
            parameters.Add(FromDate);
            parameters.Add(ToDate);
            parameters.Add(ContractName);
            parameters.Add(GetAll);
            parameters.Add(UserRole);
            parameters.Add(GroupCode);
            parameters.Add(DealType);
            parameters.Add(ApplicationType);
            parameters.Add(AccountID);

            // Uses the Order service with a single function code for all protocol versions, unlike
            // CancelOrderRequest.
            ServiceCode = Services.Order;
            FunctionCode = Functions.GetLiquidationHistoryRequest;
        }
    }
}
