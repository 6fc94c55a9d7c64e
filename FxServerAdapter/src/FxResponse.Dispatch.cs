/*
 * Routes one decoded server response to the handler for its service and function code, then turns
 * it into update notifications for the connected accounts. ProcessResponse tests the pair in one
 * if/else chain. Each handler either notifies every account in the dictionary, or notifies only
 * the first one the dictionary enumerates. Dealer mode (bDealerMode) changes the path for
 * trade-date and day-end messages: one notification goes to DealerAccount carrying this response.
 * The S6F1 day-end status is split further by its AS and RS fields. Unknown pairs are logged as
 * errors and change no account.
 */
using System;
using System.Collections.Generic;
using NLog;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Linq;
using FxServerCryptoCS;

namespace FxServerAdapter
{
    public partial class FxResponse
    {
        /// <summary>
        /// Dispatches on the ServiceCode/FunctionCode pair, which must already be parsed, together
        /// with ContentPairs. NoInlining keeps each method as its own stack frame, so logs and
        /// traces name the exact handler. bDisableS8F7 gates only S8F7. notifyQueue goes only to
        /// the S10F1 handler. A pair that matches none of the branches reaches the final else and
        /// is logged with its decrypted body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessResponse(ConcurrentDictionary<string, FxServerAccountInfo> accounts, bool bDisableS8F7, BlockingCollection<UpdateMessage> notifyQueue)
        {
            // S7F4 gets this extra dump before the chain runs. Later in the chain it matches an
            // empty branch, so it is logged as a trade response, calls no handler, and does not
            // reach the not-handled log.
            if (ServiceCode == 7 && FunctionCode == 4)
            {
                Dump(string.Format("------- Receive: Trade Response for S:{0} F:{1} ------", ServiceCode, FunctionCode));
            }
            if (ServiceCode == 1 && FunctionCode == 1)
            {
                // Login reply: S1F1 forwards the whole account dictionary to OnLoginResponse.
                Dump("------- Process S1F1 ------");
                S1F1(accounts);
            }
            else if (ServiceCode == 2 && FunctionCode == 67)
            {
                // S2F67 is matched so that it stays out of the not-handled error log; it only
                // writes this dump.
                Dump("------- Process S2F67 ------");

            }
            else if (ServiceCode == 4 && FunctionCode == 1)
            {
                Dump("------- Process S4F1 ------");
                S4F1(accounts);
            }
            else if (ServiceCode == 4 && FunctionCode == 2)
            {
                Dump("------- Process S4F2 ------");
                S4F2(accounts);
            }
            else if (ServiceCode == 4 && FunctionCode == 3)
            {
                Dump("------- Process S4F3 ------");
                S4F3(accounts);
            }
            else if (ServiceCode == 4 && FunctionCode == 4)
            {
                Dump("------- Process S4F4 ------");
                S4F4(accounts);
            }
            else if (ServiceCode == 5 && FunctionCode == 1)
            {
                Dump("------- Process S5F1 ------");
                S5F1(accounts);
            }
            else if (ServiceCode == 5 && FunctionCode == 2)
            {
                Dump("------- Process S5F2 ------");
                S5F2(accounts);
            }
            else if (ServiceCode == 5 && FunctionCode == 3)
            {
                Dump("------- Process S5F3 ------");
                S5F3(accounts);
            }
            else if (ServiceCode == 5 && FunctionCode == 5)
            {
                // The same S5F5 code has two readings. With either dealer mode or the OX gateway
                // flag set it goes to the generic transaction handler. Otherwise it goes to the
                // pending-deal handler that S5F2 also uses.
                if (bDealerMode || bConnectToOXGateway)
                {
                    Dump("------- Process S5F6_5 ------");
                    S5F6_5(accounts);
                }
                else
                {
                    Dump("------- Process S5F5 ------");
                    S5F5(accounts);
                }
            }
            else if (ServiceCode == 5 && FunctionCode == 6)
            {
                Dump("------- Process S5F6 ------");
                S5F6(accounts);
            }
            else if (ServiceCode == 6 && FunctionCode == 1 && ContentPairs.ContainsKey("AS") && ContentPairs["AS"].Equals("Start"))
            {
                Dump("------- Process S6F1 Start EOD ------");
                S6F1(accounts);
            }
            else if (ServiceCode == 6 && FunctionCode == 1)
            {
                // The branches are tried in order and the first match wins. For example, AS "End"
                // with RS "E0022" is treated as a successful end, because this test comes before
                // any RS check.
                if (ContentPairs.ContainsKey("AS") && ContentPairs["AS"].Equals("End"))
                {
                    Dump("------- Process S6F1 End EOD Successfully ------");
                    // With no accounts nothing is sent. Otherwise only the first account yielded
                    // by the concurrent dictionary is notified, and that dictionary does not
                    // define its enumeration order.
                    if (accounts.Count > 0)
                        S6F1_End_Successfully(accounts.Values.FirstOrDefault());
                }
                else if (ContentPairs.ContainsKey("AS") && ContentPairs["AS"].Contains("Completed"))
                {
                    Dump("------- Process S6F1 Complete EOD Successfully ------");
                    if (accounts.Count > 0)
                        S6F1_End_Successfully(accounts.Values.FirstOrDefault());
                }
                else if (ContentPairs.ContainsKey("CT") && ContentPairs.ContainsKey("AS") && ContentPairs["AS"].ToLower().Contains("failed") && ContentPairs.ContainsKey("RS")
                    && (ContentPairs["RS"].Equals("E0022") || ContentPairs["RS"].Equals("E0014")))
                {
                    Dump("------- Process S6F1 EOD Failed, TradeType has been closed  ------");
                    if (accounts.Count > 0)
                        S6F1_Failed_TradeType_Has_Been_Closed(accounts.Values.FirstOrDefault());
                }
                else if (ContentPairs.ContainsKey("RS") && (ContentPairs["RS"].Equals("E0023") || ContentPairs["RS"].Equals("E0024") || ContentPairs["RS"].Equals("E0026") 
                    || ContentPairs["RS"].Equals("E000009") || ContentPairs["RS"].Equals("E0009") || ContentPairs["RS"].Equals("E0010")
                    || ContentPairs["RS"].Equals("E0021")|| ContentPairs["RS"].Equals("E0121")
                    || ContentPairs["RS"].Equals("E0033") || ContentPairs["RS"].Equals("E0034") || ContentPairs["RS"].Equals("E0035")
                    || ContentPairs["RS"].Equals("E0042") || ContentPairs["RS"].Equals("E0043") || ContentPairs["RS"].Equals("E0044")
                    || ContentPairs["RS"].Equals("E0045") || ContentPairs["RS"].Equals("E0046") || ContentPairs["RS"].Equals("E0047")
                    || ContentPairs["RS"].Equals("E0050") || ContentPairs["RS"].Equals("E0051") || ContentPairs["RS"].Equals("E0052")
                    || ContentPairs["RS"].Equals("E0053") || ContentPairs["RS"].Equals("E0054") || ContentPairs["RS"].Equals("E0055")
                    || ContentPairs["RS"].Equals("E0056") || ContentPairs["RS"].Equals("E0057") || ContentPairs["RS"].Equals("E0058")
                    || ContentPairs["RS"].Equals("E0108") || ContentPairs["RS"].Equals("E0109") || ContentPairs["RS"].Equals("E0111")
                    || ContentPairs["RS"].Equals("E0112") || ContentPairs["RS"].Equals("E0113") || ContentPairs["RS"].Equals("E0114")
                    || ContentPairs["RS"].Equals("OX0012") || ContentPairs["RS"].Equals("OX0013") || ContentPairs["RS"].Equals("OX0017")
                    || ContentPairs["RS"].Equals("OX0018") || ContentPairs["RS"].Equals("OX0101") || ContentPairs["RS"].Equals("OX0104")
                    || ContentPairs["RS"].Equals("OX0105") || ContentPairs["RS"].Equals("OX0106") || ContentPairs["RS"].Equals("OX0109")
                    || ContentPairs["RS"].Equals("OX0110") || ContentPairs["RS"].Equals("OX0111") || ContentPairs["RS"].Equals("IF1003")
                    || ContentPairs["RS"].Equals("OX0117") || ContentPairs["RS"].Equals("OX0118") || ContentPairs["RS"].Equals("OX0122")
                    || ContentPairs["RS"].Equals("OX0131") || ContentPairs["RS"].Equals("OX0144") || ContentPairs["RS"].Equals("OX0145") 
                    || ContentPairs["RS"].Equals("OX0147") || ContentPairs["RS"].Equals("OX0190") || ContentPairs["RS"].Equals("OX0191")
                    || ContentPairs["RS"].Equals("OX0192") || ContentPairs["RS"].Equals("OX0204")
                    ))
                {
                    Dump("------- Process S6F1 EOD Failed, has 12 scenarios with different RS code  ------");
                    // RS is known to be present here, but AS is not; the handler checks AS itself.
                    if (accounts.Count > 0)
                        EOD_Failed_with_12_scenarios(accounts.Values.FirstOrDefault());
                }
                else
                {
                    Dump("------- Process S6F1 EOD Failed, TradeType Has Not Been Closed, Echo from Client Side or Issue happened in Server Side ------");
                    // Every account in the dictionary is passed, not just the first. The handler
                    // returns early when RS is missing.
                    S6F1_Failed_TradeType_Has_Not_Been_Closed(accounts);
                }
            }
            else if (ServiceCode == 6 && FunctionCode == 3)
            {
                // S6F3 is logged with the S2F67 text and calls no handler.
                Dump("------- Process S2F67 ------");

            }
            else if (ServiceCode == 7 && FunctionCode == 1)
            {
                // S7F1 is logged with the S2F67 text and calls no handler.
                Dump("------- Process S2F67 ------");

            }
            else if (ServiceCode == 7 && FunctionCode == 3)
            {
                // S7F3 is logged with the S2F67 text and calls no handler.
                Dump("------- Process S2F67 ------");

            }
            else if (ServiceCode == 8 && FunctionCode == 2)
            {
                Dump("------- Process S8F2 ------");
                S8F2(accounts);
            }
            else if (ServiceCode == 8 && FunctionCode == 3)
            {
                Dump("------- Process S8F3 ------");
                S8F3(accounts);
            }
            else if (ServiceCode == 8 && FunctionCode == 4)
            {
                Dump("------- Process S8F4 ------");
                S8F4(accounts);
            }
            else if (ServiceCode == 8 && FunctionCode == 7)
            {
                // S8F7 reaches the position handler only when bDisableS8F7 is false. When it is
                // true, the message is just logged.
                if (bDisableS8F7 == false)
                {
                    Dump("------- Process S8F7_23 ------");
                    S8F7_23(accounts);
                }
                else
                {
                    Dump("------- Process S2F67 ------");
                }
                    
            }
            else if (ServiceCode == 8 && FunctionCode == 8)
            {
                Dump("------- Process S8F8 ------");
                S8F8(accounts);
            }
            else if (ServiceCode == 8 && FunctionCode == 9)
            {
                // S8F9 uses the same position handler as S8F7, but bDisableS8F7 does not gate it.
                Dump("------- Process S8F7_23 ------");
                S8F7_23(accounts);
            }
            else if (ServiceCode == 8 && FunctionCode == 10)
            {
                // S8F10 uses the same margin-call handler as S8F8.
                Dump("------- Process S8F8 ------");
                S8F8(accounts);
            }
            else if (ServiceCode == 8 && FunctionCode == 13)
            {
                Dump("------- Process S8F13_24 ------");
                // Only one account is passed. With an empty dictionary FirstOrDefault yields null,
                // and no count check stands before this call.
                S8F13(accounts.Values.FirstOrDefault());
            }
            else if (ServiceCode == 9 && FunctionCode == 0)
            {
                Dump("------- Process S9F0 ------");
                S9F0(accounts);
            }
            else if (ServiceCode == 10 && FunctionCode == 1)
            {
                Dump("------- Process S10F1 ------");
                // The only branch that passes notifyQueue on to its handler.
                S10F1(accounts, notifyQueue);
            }
            else if (ServiceCode == 12 && FunctionCode == 1)
            {
                // Only bDealerMode decides the outcome. With just the OX gateway flag set, S12F1
                // is logged and no spread settings are applied.
                if (bConnectToOXGateway || bDealerMode)
                {
                    if (bDealerMode)
                    {
                        Dump("------- Process S12F1 ------");
                        S12F1(accounts);
                    }
                    else
                        Dump("------- Process S2F67 ------");
                }
                else
                    Dump("------- Process S2F67 ------");
            }
            else if (ServiceCode == 16 && FunctionCode == 2)
            {
                Dump("------- Process S16F2 ------");
                S16F2(accounts);
            }
            else if (ServiceCode == 16 && FunctionCode == 3)
            {
                Dump("------- Process S16F3 ------");
                S16F3(accounts);
            }
            else if (ServiceCode == 16 && FunctionCode == 4)
            {
                Dump("------- Process S16F4 ------");
                S16F4(accounts);
            }
            else if (ServiceCode == 16 && FunctionCode == 5)
            {
                // S16F5 through S16F7 reuse the S8F2 through S8F4 handlers in the same order.
                Dump("------- Process S8F2 ------");
                S8F2(accounts);
            }
            else if (ServiceCode == 16 && FunctionCode == 6)
            {
                Dump("------- Process S8F3 ------");
                S8F3(accounts);
            }
            else if (ServiceCode == 16 && FunctionCode == 7)
            {
                Dump("------- Process S8F4 ------");
                S8F4(accounts);
            }
            else if (ServiceCode == 16 && FunctionCode == 8)
            {
                Dump("------- Process S16F8 ------");
                S16F8(accounts);
            }
            else if (ServiceCode == 6 && FunctionCode == 2)
            {
                Dump("------- Process S6F2 ------");
                // From here, the single-account branches pass only the first enumerated account,
                // which is null when the dictionary is empty.
                S6F2(accounts.Values.FirstOrDefault());
            }
            else if (ServiceCode == 11 && FunctionCode == 1)
            {
                Dump("------- Process S11F1 ------");
                S11F1(accounts.Values.FirstOrDefault());
            }
            else if (ServiceCode == 13 && FunctionCode == 2)
            {
                Dump("------- Process S13F2 ------");
                S13F2(accounts.Values.FirstOrDefault());
            }
            else if (ServiceCode == 6 && FunctionCode == 4)
            {
                Dump("------- Process S6F4 ------");
                S6F4(accounts);
            }
            else if (ServiceCode == 13 && FunctionCode == 1)
            {
                Dump("------- Process S13F1 ------");
                S13F1(accounts.Values.FirstOrDefault());
            }
            else if (ServiceCode == 15 && FunctionCode == 1)
            {
                Dump("------- Process S15F1 ------");
                S15F1(accounts.Values.FirstOrDefault());
            }
            else if (ServiceCode == 16 && FunctionCode == 1)
            {
                Dump("------- Receive: Trade Response for S16F1 ------");
                S16F1(accounts.Values.FirstOrDefault());
            }
            else if (ServiceCode == 20 && FunctionCode == 1)
            {
                Dump("------- Process S20F1 ------");
                S20F1(accounts.Values.FirstOrDefault());
            }
            else if (ServiceCode == 20 && FunctionCode == 2)
            {
                Dump("------- Process S20F2 ------");
                // S20F2 and S20F3 share one handler and are told apart by the mode argument: 1 for
                // F2, 2 for F3.
                S20F2(accounts.Values.FirstOrDefault(), 1);
            }
            else if (ServiceCode == 20 && FunctionCode == 3)
            {
                Dump("------- Process S20F3 ------");
                S20F2(accounts.Values.FirstOrDefault(), 2);
            }
            else if (ServiceCode == 20 && FunctionCode == 4)
            {
                Dump("------- Process S20F4 ------");
                S20F4(accounts.Values.FirstOrDefault());
            }            
            else if (ServiceCode == 7 && FunctionCode == 4)
            {
            }
            else
            {
                Dump("------- Receive: NOT HANDLE Response ------");
                // Covers any pair not listed above, for example S3F1. ContentPairs is not read
                // here. The decrypted body is written at Error level so that the unknown message
                // can be inspected.
                _logger.Log(LogLevel.Error, string.Format("S{0}F{1} is new service!!! Please debug and check ContentPairs is NULL. {2}", ServiceCode, FunctionCode, DecryptedBody));
            }
        }

        /// <summary>
        /// Trade-date change. In dealer mode a single TradeDateChanged notification goes to
        /// DealerAccount with this response attached. Otherwise every account gets one with empty
        /// text fields and no body. The dictionary argument is unused in dealer mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S9F0(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            if (this.bDealerMode == true)
            {
                this.DealerAccount.AddResponseNotify(UpdateMessage.UpdateType.TradeDateChanged, this);
            }
            else
            {
                foreach (FxServerAccountInfo info in o.Values)
                {
                    info.AddNotify(UpdateMessage.UpdateType.TradeDateChanged, "", "", "", null);
                }
            }
        }

        /// <summary>
        /// Start of day-end processing. It follows the same dealer-or-all-accounts split as S9F0,
        /// sending DayEndProcessing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S6F1(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            if (this.bDealerMode == true)
            {
                this.DealerAccount.AddResponseNotify(UpdateMessage.UpdateType.DayEndProcessing, this);
            }
            else
            {
                foreach (FxServerAccountInfo info in o.Values)
                {
                    info.AddNotify(UpdateMessage.UpdateType.DayEndProcessing, "", "", "", null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S6F1_End_Successfully(FxServerAccountInfo o)
        {
            // Relays the AS status text, such as "End", as a system message to the single account
            // passed in. Without AS nothing is sent.
            if (ContentPairs.ContainsKey("AS"))
            {
                o.AddNotify(UpdateMessage.UpdateType.SystemMessage, "", this.ContentPairs["AS"], "", null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S6F1_Failed_TradeType_Has_Been_Closed(FxServerAccountInfo o)
        {
            // The gate tests AS, but the message sent is the RS code, delivered as a
            // ChangePasswordReply. RS is present because the dispatch condition required it.
            if (ContentPairs.ContainsKey("AS"))
            {
                o.AddNotify(UpdateMessage.UpdateType.ChangePasswordReply, "", this.ContentPairs["RS"], "", null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EOD_Failed_with_12_scenarios(FxServerAccountInfo o)
        {
            // RS is guaranteed by the dispatch test. AS is checked here and, by default, becomes
            // the transaction id.
            if (ContentPairs.ContainsKey("AS"))
            {
                string txid = this.ContentPairs["AS"];
                // For E0121 alone, DN replaces AS as the id. Example: RS "E0121", AS "Failed", DN
                // "A17" gives the reply ("E0121", "A17"). Any other listed code keeps AS, as in
                // ("E0009", "Failed").
                if (ContentPairs["RS"] == "E0121")
                {
                    txid = this.ContentPairs["DN"];
                }
                // The RS code goes in the message slot and txid in the slot after it, sent as a
                // DepositWithdrawReply to one account.
                o.AddNotify(UpdateMessage.UpdateType.DepositWithdrawReply, "", this.ContentPairs["RS"], txid, null);
            }
        }

        /// <summary>
        /// Every other S6F1 status, the echo of a client request such as a password change: the RS
        /// code ("OK" when the change succeeded) is passed to each account as its reply. A reply
        /// without RS notifies no account.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S6F1_Failed_TradeType_Has_Not_Been_Closed(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            if (!ContentPairs.ContainsKey("RS"))
            {
                return;
            }
            // Unlike the closed-trade-type case, every account receives the reply, and AS is not
            // required.
            foreach (FxServerAccountInfo info in o.Values)
            {
                info.AddNotify(UpdateMessage.UpdateType.ChangePasswordReply, "", this.ContentPairs["RS"], "", null);
            }
        }

        /// <summary>
        /// Tells the account that its positions changed with an order's completion status.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePositions(FxServerAccountInfo o, string msg, string cause, List<byte> encryptedbody)
        {
            // msg fills the message slot and cause the one after it. The encrypted body is passed
            // on as is, which may let the receiver keep the raw payload.
            o.AddNotify(UpdateMessage.UpdateType.PositionUpdate, "", msg, cause, encryptedbody);
        }

        // The handlers that ProcessResponse names for each service and function code.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S1F1(ConcurrentDictionary<string, FxServerAccountInfo> o) { OnLoginResponse(o); }
        /// <summary>
        /// S4F1: pending order replies across all accounts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S4F1(ConcurrentDictionary<string, FxServerAccountInfo> o) { HandlePendingOrderResponse(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S4F2(ConcurrentDictionary<string, FxServerAccountInfo> o) { OnSendOrderResponse(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S4F3(ConcurrentDictionary<string, FxServerAccountInfo> o) { OnOrderAccQueryResponse(o); }
        /// <summary>
        /// S4F4: order completion messages.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S4F4(ConcurrentDictionary<string, FxServerAccountInfo> o) { ProcessOrderCompletionMessage(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S5F1(ConcurrentDictionary<string, FxServerAccountInfo> o) { HandlePendingDealRequestReply(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S5F2(ConcurrentDictionary<string, FxServerAccountInfo> o) { HandlePendingDealResponse(o); }
        /// <summary>
        /// S5F3: fill reports that may cover several accounts, so the whole dictionary is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S5F3(ConcurrentDictionary<string, FxServerAccountInfo> o) { HandleMultiAccountFillReport(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S5F5(ConcurrentDictionary<string, FxServerAccountInfo> o) { HandlePendingDealResponse(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S5F6_5(ConcurrentDictionary<string, FxServerAccountInfo> o) { ProcessGenericTransactionResponse(o); }
        /// <summary>
        /// S5F6: the redirect handler, separate from the S5F6_5 path that S5F5 takes in dealer or
        /// gateway mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S5F6(ConcurrentDictionary<string, FxServerAccountInfo> o) { ReturnRedirectMessage(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S6F4(ConcurrentDictionary<string, FxServerAccountInfo> o) { HandleLiquidateResponse(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S8F2(ConcurrentDictionary<string, FxServerAccountInfo> o) { AcceptPost(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S8F3(ConcurrentDictionary<string, FxServerAccountInfo> o) { ProcessOrderMessage(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S8F4(ConcurrentDictionary<string, FxServerAccountInfo> o) { DecodeCanceledOrders(o); }
        /// <summary>
        /// Shared by S8F7 (when enabled) and S8F9.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S8F7_23(ConcurrentDictionary<string, FxServerAccountInfo> o) { ProcessPositionUpdate(o); }
        /// <summary>
        /// Shared by S8F8 and S8F10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S8F8(ConcurrentDictionary<string, FxServerAccountInfo> o) { ProcessMarginCallData(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S12F1(ConcurrentDictionary<string, FxServerAccountInfo> o) { ApplyContractSpreadSettings(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S16F2(ConcurrentDictionary<string, FxServerAccountInfo> o) { LogonResponseHandler(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S16F3(ConcurrentDictionary<string, FxServerAccountInfo> o) { SpreadUpdateResponseHandler(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S16F4(ConcurrentDictionary<string, FxServerAccountInfo> o) { RefreshTransactionPrice(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S16F8(ConcurrentDictionary<string, FxServerAccountInfo> o) { RefreshLastPrice(o); }
        /// <summary>
        /// The only handler that receives the notify queue, as well as the accounts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S10F1(ConcurrentDictionary<string, FxServerAccountInfo> o, BlockingCollection<UpdateMessage> q) { ProcessLimitSetting(o, q); }
        /// <summary>
        /// Server messages (S6F2) go to one account only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S6F2(FxServerAccountInfo o) { ServerMessage(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S8F13(FxServerAccountInfo o) { ProcessPriceManageRecord(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S11F1(FxServerAccountInfo o) { HandleNews(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S13F1(FxServerAccountInfo o) { GetBankInfo(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S13F2(FxServerAccountInfo o) { HandleHedgeResponse(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S15F1(FxServerAccountInfo o) { processCompanyTermsReply(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S16F1(FxServerAccountInfo o) { processWithdrawalHistoryReply(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S20F1(FxServerAccountInfo o) { processPriceAlertReply(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S20F4(FxServerAccountInfo o) { processPriceAlertTrigger(o); }
        /// <summary>
        /// The mode argument separates the two price-alert update replies: 1 for S20F2 and 2 for
        /// S20F3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void S20F2(FxServerAccountInfo o, int mode) { processPriceAlertUpdate(o, mode); }
    }
}
