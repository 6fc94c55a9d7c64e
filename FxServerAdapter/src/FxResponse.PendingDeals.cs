/*
 * Handlers on a parsed FX server reply that read the decoded key/value pairs in ContentPairs and
 * turn them into notifications on an FxServerAccountInfo. The handlers that take allAccounts find
 * the account by loginid or FromID and return quietly when it is unknown; the others get the
 * account from their caller. Pending orders live in the account's PendingDealAndOrders concurrent
 * map keyed by npid. Replies take them out, change them under a lock on the order, and sometimes
 * put them back or store them under a new key. ReturnRedirectMessage, HandlePendingDealResponse
 * and HandleLiquidateResponse catch exceptions and log them with DecryptedBody; ServerMessage,
 * HandleHedgeResponse and GetBankInfo pass parse failures on to their caller.
 */
using System;
using System.Collections.Generic;
using OXGatewayEncryption;
using ixroRo;
using NLog;
using System.Collections.Concurrent;
using System.Globalization;
using SimpleDataModels.Messages;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    /// <summary>
    /// Class with parseed FX response data. 
    /// Constain basic (header) data and message content (bady) in fields and dictionary.
    /// </summary>
    public partial class FxResponse
    {
        /// <summary>
        /// NoInlining keeps this method as its own frame in stack traces and profiles. It redirects
        /// the reply in dealer mode; otherwise it marks the pending order named by npid as
        /// rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReturnRedirectMessage(ConcurrentDictionary<string, FxServerAccountInfo> allAccounts)
        {
            try
            {
                // The account key is loginid only when dealer mode and the gateway connection are
                // both off and loginid is present; in every other case it is FromID. For example,
                // with bDealerMode set, only a reply carrying FromID gets past this check.
                if ((!bDealerMode && !bConnectToOXGateway && ContentPairs.ContainsKey("loginid")) || ContentPairs.ContainsKey("FromID"))
                {
                    // Repeats the condition from the if above, so it picks the same key that let
                    // the reply through.
                    string userId = !bDealerMode && !bConnectToOXGateway && ContentPairs.ContainsKey("loginid") ? ContentPairs["loginid"] : ContentPairs["FromID"];
                    FxServerAccountInfo user = null;
                    // An unknown account ends handling without a log entry.
                    if (allAccounts.ContainsKey(userId))
                    {
                        user = allAccounts[userId];
                    }
                    else
                    {
                        return;
                    }
                    ///////////////Just redirect message
                    if (bDealerMode)    //Direct message between to client
                    {
                        // The whole response object is passed on, not just selected fields.
                        user.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                        return;
                    }
                    // Without npid, a reply that is not in dealer mode changes nothing.
                    if (ContentPairs.ContainsKey("npid"))
                    {
                        string npid = ContentPairs["npid"];
                        // The indexer throws if npid is not pending, and the outer catch logs it.
                        // Unlike the handler below, the order stays in PendingDealAndOrders and is
                        // only marked.
                        FxServerOrder o = user.PendingDealAndOrders[npid];
                        lock (o)
                        {
                            o.npid = npid;
                            o.status = FxServerOrder.OrderStatus.Rejected;
                            // The text always comes from the OXUserError entry, whatever the reply
                            // says.
                            o.RejectReason = FxServerError.MessagesMap2["OXUserError"];
                        }
                        // Runs after the lock is released and reads RejectReason, which was set
                        // just above.
                        user.AddNotify(UpdateMessage.UpdateType.PendingDealReject, npid, o.RejectReason, o.RejectReason);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, ex, string.Format("Response message error: Can not decode:{0}", DecryptedBody));
            }
        }

        /// <summary>
        /// Handles a reply to a pending deal: fill, pending reference change (092), or reject. Each
        /// reply except a fill whose contract does not match or whose DealAmount/DealPrice cannot
        /// be parsed removes the order from PendingDealAndOrders.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandlePendingDealResponse(ConcurrentDictionary<string, FxServerAccountInfo> allAccounts)
        {
            // The catch at the end logs any failure here with the decoded body, including a
            // missing key read through an indexer.
            try{
                            if (ContentPairs.ContainsKey("loginid"))
                            {
                                string userId = ContentPairs["loginid"];
                                FxServerAccountInfo user = null;
                                if (allAccounts.ContainsKey(userId))
                                {
                                    user = allAccounts[userId];
                                }
                                else
                                {
                                    // Replies for accounts that are not in allAccounts are dropped
                                    // without a log entry.
                                    return;
                                }
                                // npid stays empty only when the reply has no npid. That also
                                // fails the check below, so the empty value can only reach
                                // HandleLiquidationReply.
                                string npid = string.Empty;
                                if (ContentPairs.ContainsKey("npid"))
                                {
                                    npid = ContentPairs["npid"];
                                }
                                // A Notice is handled first, and the fill or reject handling below
                                // still runs on the same reply.
                                if (ContentPairs.ContainsKey("Notice"))
                                {
                                    HandleLiquidationReply(user, ContentPairs["Notice"], npid, null);
                                }
                                if (ContentPairs.ContainsKey("npid") && ContentPairs.ContainsKey("ResponseMessage"))
                                {
                                    string ResMsg = ContentPairs["ResponseMessage"];
                                    string ResCode = string.Empty;
                                    if (ContentPairs.ContainsKey("ResponseCode"))
                                    {
                                        ResCode = ContentPairs["ResponseCode"];
                                    }
                                    // ResCode defaults to empty, so a reply without ResponseCode
                                    // counts as a success only when ResponseMessage is exactly
                                    // "Success". Both comparisons are ordinal and case-sensitive.
                                    if ((ResCode.Equals("000")) || (ResMsg.Equals("Success")))
                                    {
                                        // All five keys are needed for a fill, StartPrice
                                        // included. If any is missing, the order is left pending
                                        // and the missing names are logged.
                                        if (ContentPairs.ContainsKey("DealPrice") && ContentPairs.ContainsKey("ContractName") && ContentPairs.ContainsKey("StartPrice") && ContentPairs.ContainsKey("DealAmount") && ContentPairs.ContainsKey("ServerOrderRef"))
                                        {
                                            string ContractName = ContentPairs["ContractName"];
                                            string DealPrice = ContentPairs["DealPrice"];
                                            string DealAmount = ContentPairs["DealAmount"];
                                            string ServerOrderRef = ContentPairs["ServerOrderRef"];
                                            // Taken before the order is removed, so the remark is
                                            // ready to store inside the lock.
                                            string DealRemark = GetReplyErrorMessage();
                                            FxServerOrder fxOrder;
                                            // TryRemove takes the order out of the pending map
                                            // before it is checked, so a fill whose ContractName
                                            // does not match puts the order back into
                                            // PendingDealAndOrders.
                                            if (user.PendingDealAndOrders.TryRemove(npid, out fxOrder))
                                            {
                                                // The contract check ignores case. For example,
                                                // "eurusd" matches an order for "EURUSD".
                                                if (!ContractName.Equals(fxOrder.ContractName, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    _logger.Log(LogLevel.Error, string.Format("Response message error: Can not decode:{0}", DecryptedBody));
                                                    user.PendingDealAndOrders.TryAdd(npid, fxOrder);
                                                    return;
                                                }
                                                // The lock keeps the order's fields consistent while
                                                // the deal is recorded and the status is chosen.
                                                lock (fxOrder)
                                                {
                                                    try
                                                    {
                                                        SuccessfulDeal deal = new SuccessfulDeal();
                                                        // double.Parse uses the current culture, which the
                                                        // client's decoding threads set to the invariant one.
                                                        deal.DealAmount = double.Parse(DealAmount);
                                                        deal.DealPrice = double.Parse(DealPrice);
                                                        // Local wall-clock time of processing, not a time
                                                        // sent by the server.
                                                        deal.time = DateTime.Now;
                                                        fxOrder.npid = npid;
                                                        fxOrder.deals.Add(deal);
                                                        // Adds this deal to whatever total the order already
                                                        // carries. The comparison with RequestedAmount below
                                                        // uses that total.
                                                        fxOrder.TotalDealAmount += deal.DealAmount;
                                                        fxOrder.ServerOrderRef = ServerOrderRef;
                                                        fxOrder.DealRemark = DealRemark;
                                                        string KindDesc = string.IsNullOrEmpty(fxOrder.LiquidationRef) ? "[ServerOrderRef:" + fxOrder.ServerOrderRef + "] " : "LiquidationRef:" + fxOrder.LiquidationRef + "] ";
                                                        string CompleteOrderRemark;
                                                        // With a requested amount of 100 and a starting
                                                        // total of 0: a deal of 60 gives 60, which is
                                                        // Partially Done with the status unchanged. A deal
                                                        // of 100 gives Complete, and a deal of 120 gives
                                                        // Error.
                                                        if (fxOrder.request.RequestedAmount > fxOrder.TotalDealAmount)
                                                        {
                                                            CompleteOrderRemark = string.Format("{0}:{1}:{2}:Partially Done:{3}/{4}@{5}:{6}<{7}>", fxOrder.OrderID, fxOrder.npid, fxOrder.ContractName, fxOrder.request.RequestedAmount, fxOrder.TotalDealAmount, deal.DealPrice, KindDesc, DealRemark);
                                                        }
                                                        else if (fxOrder.request.RequestedAmount == fxOrder.TotalDealAmount)
                                                        {
                                                            fxOrder.status = FxServerOrder.OrderStatus.Complete;
                                                            CompleteOrderRemark = string.Format("{0}:{1}:{2}:Done:{3}@{4}:{5}<{6}>", fxOrder.OrderID, fxOrder.npid, fxOrder.ContractName, fxOrder.TotalDealAmount, deal.DealPrice, KindDesc, DealRemark);
                                                        }
                                                        else if (fxOrder.request.RequestedAmount < fxOrder.TotalDealAmount)
                                                        {
                                                            fxOrder.status = FxServerOrder.OrderStatus.Error;
                                                            CompleteOrderRemark = string.Format("{0}:{1}:{2}:Overdone:{3}/{4}@{5}:{6}<{7}>", fxOrder.OrderID, fxOrder.npid, fxOrder.ContractName, fxOrder.request.RequestedAmount, fxOrder.TotalDealAmount, deal.DealPrice, KindDesc, DealRemark);
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // A parse failure of DealAmount or DealPrice lands
                                                        // here after the order was taken out, so it is put
                                                        // back under the same npid. No accept notification
                                                        // is sent.
                                                        _logger.Log(LogLevel.Error, ex, string.Format("Response message error: Can not decode:{0}", DecryptedBody));
                                                        user.PendingDealAndOrders.TryAdd(npid, fxOrder);
                                                        return;
                                                    }
                                                }
                                                // This runs outside the lock. If parsing failed
                                                // inside it, the order was put back as pending and
                                                // this is not reached.
                                                user.AddPendingDealNotify(UpdateMessage.UpdateType.PendingDealAccept, fxOrder, "", "");
                                            }
                                            else
                                            {
                                                // No pending order under this npid, for example one
                                                // already settled by an earlier reply; the fill is
                                                // only logged.
                                                _logger.Log(LogLevel.Error, string.Format("Response message error: Can not decode:{0}", DecryptedBody));
                                            }

                                        }
                                        else
                                        {
                                            // Builds a list of only the absent key names, each
                                            // followed by a semicolon. For example,
                                            // "StartPrice;DealAmount;" when those two are missing.
                                            string Migssing = string.Format("{0}{1}{2}{3}{4}", (!ContentPairs.ContainsKey("DealPrice")) ? "DealPrice;" : "", (!ContentPairs.ContainsKey("ContractName")) ? "ContractName;" : "", (!ContentPairs.ContainsKey("StartPrice")) ? "StartPrice;" : "", (!ContentPairs.ContainsKey("DealAmount")) ? "DealAmount;" : "", (!ContentPairs.ContainsKey("ServerOrderRef")) ? "ServerOrderRef;" : "");
                                            _logger.Log(LogLevel.Error, string.Format("Response message error: can't find [{0}] Message:{1}", Migssing, DecryptedBody));
                                        }
                                    }
                                    else if (ResMsg.Equals("092") && ContentPairs.ContainsKey("PendingDealRef"))
                                    {
                                        string PendingDealRef = ContentPairs["PendingDealRef"];
                                        FxServerOrder fxOrder;
                                        if (user.PendingDealAndOrders.TryRemove(npid, out fxOrder))
                                        {
                                            lock (fxOrder)
                                            {
                                                // npid is changed under the lock, while the order is
                                                // out of the map, before it is added under its new
                                                // key.
                                                fxOrder.npid = PendingDealRef;
                                            }
                                            user.PendingDealAndOrders.TryAdd(PendingDealRef, fxOrder);
                                            // The order stays pending; the notification only
                                            // reports that the server took it.
                                            user.AddPendingDealNotify(UpdateMessage.UpdateType.PendingDealReceived, fxOrder, "", "");
                                        }
                                        else
                                        {
                                            _logger.Log(LogLevel.Warn, "Debug: Response message error: not exist in [PendingDealAndOrders]. Message:{0}", npid);
                                        }
                                    }
                                    else if (ResMsg.Equals("090") && ContentPairs.ContainsKey("AltRejectCode") && ContentPairs.ContainsKey("AltRejectReason"))
                                    {
                                        string AltRejectCode = ContentPairs["AltRejectCode"];
                                        FxServerOrder fxOrder;
                                        if (user.PendingDealAndOrders.TryRemove(npid, out fxOrder))
                                        {
                                            fxOrder.status = FxServerOrder.OrderStatus.Rejected;
                                            fxOrder.npid = npid;
                                            // Here the lookup uses the trimmed reason text, not
                                            // the code. Any text missing from MessagesMap2 maps to
                                            // the Unknown API Error message.
                                            if (FxServerError.MessagesMap2.ContainsKey((ContentPairs["AltRejectReason"].Trim())))
                                                fxOrder.RejectReason = FxServerError.MessagesMap2[ContentPairs["AltRejectReason"].Trim()];
                                            else
                                                fxOrder.RejectReason = FxServerError.MessagesMap2["Unknown API Error"];
                                            // The untrimmed server text is passed on next to the
                                            // mapped message.
                                            user.AddPendingDealNotify(UpdateMessage.UpdateType.PendingDealReject, fxOrder, ContentPairs["AltRejectReason"], fxOrder.RejectReason);
                                        }
                                        else
                                        {
                                            _logger.Log(LogLevel.Warn, "Debug: Response message error: not exist in [PendingDealAndOrders]. Message:{0}", npid);
                                        }

                                    }
                                    else if (ContentPairs.ContainsKey("AltRejectCode") && ContentPairs.ContainsKey("ResponseMessage"))
                                    {
                                        string AltRejectCode = ContentPairs["AltRejectCode"].Trim();
                                        string AltRejectReason = ContentPairs["ResponseMessage"];
                                        FxServerOrder fxOrder;
                                        if (user.PendingDealAndOrders.TryRemove(npid, out fxOrder))
                                        {
                                            fxOrder.status = FxServerOrder.OrderStatus.Rejected;
                                            fxOrder.npid = npid;
                                            // This branch looks up the trimmed code itself in
                                            // MessagesMap2 and falls back to the Unknown API Error
                                            // message.
                                            if (FxServerError.MessagesMap2.ContainsKey(AltRejectCode))
                                                fxOrder.RejectReason = FxServerError.MessagesMap2[AltRejectCode];
                                            else
                                                fxOrder.RejectReason = FxServerError.MessagesMap2["Unknown API Error"];
                                            user.AddPendingDealNotify(UpdateMessage.UpdateType.PendingDealReject, fxOrder, AltRejectCode, fxOrder.RejectReason);
                                        }
                                        else
                                        {
                                            _logger.Log(LogLevel.Warn, "Debug: Response message error: not exist in [PendingDealAndOrders]. Message:{0}", npid);
                                        }

                                    }
                                }
                            }
            }catch(Exception ex)
                {
                    _logger.Log(LogLevel.Error, ex, string.Format("Response message error: Can not decode:{0}", DecryptedBody));
                }
        }

        /// <summary>
        /// Sends each numbered system message in the reply to the account as a SystemMessage
        /// notification.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ServerMessage(FxServerAccountInfo user)
        {
                if (ContentPairs.ContainsKey("MessageCount"))
                {
                    string MessageCount = ContentPairs["MessageCount"];
                    // int.Parse throws on a non-numeric count, and nothing here catches it.
                    // Capping the count at the number of pairs limits the loop: a MessageCount of
                    // 5 with 4 pairs reads only Message1 to Message4. A count of zero or less
                    // reads nothing.
                    int count = Math.Min(int.Parse(MessageCount), ContentPairs.Count);
                    for (int i = 1; i <= count; i++)
                    {
                        string MessageKey = string.Format("Message{0}", i);
                        // A numbered message missing from the reply is skipped, and the rest are
                        // still sent.
                        if (ContentPairs.ContainsKey(MessageKey))
                        {
                            user.AddNotify(UpdateMessage.UpdateType.SystemMessage, "", ContentPairs[MessageKey], "");
                        }
                    }
                }                
        }

        /// <summary>
        /// Collects one result per numbered entry of a liquidation reply and sends them all in a
        /// single notification with the reply's LiquidationRef.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleLiquidateResponse(ConcurrentDictionary<string, FxServerAccountInfo> allAccounts)
        {
            try { 
            // A missing or empty MessageCount is logged at Debug level and nothing is sent.
            if (ContentPairs.ContainsKey("MessageCount") && !string.IsNullOrEmpty(ContentPairs["MessageCount"]))
            {
                 // Capped by the pair count like ServerMessage. A non-numeric value throws, and
                 // the catch below logs it.
                 int count = Math.Min(int.Parse(ContentPairs["MessageCount"]), ContentPairs.Count);
                // Unlike the lookups above, this indexer throws when loginid is absent, and the
                // catch below logs it.
                string loginid = ContentPairs["loginid"];
                FxServerAccountInfo user = null;
                if (allAccounts.ContainsKey(loginid))
                {
                    user = allAccounts[loginid];
                }
                else
                {
                    _logger.Log(LogLevel.Debug, string.Format("Debug: Can't Find the neccessary instance to record the reponse message :{0}", loginid));
                    return;
                }
                // Stays empty when the reply has no LiquidationRef, and the empty value is still
                // passed to the notification.
                string liquidationRef = string.Empty;
                if (ContentPairs.ContainsKey("LiquidationRef"))
                {
                    liquidationRef = ContentPairs["LiquidationRef"];
                }
                // Sized to count because exactly one result is added per index, even when none of
                // its keys are present.
                IList<OrderRequestResult> results = new List<OrderRequestResult>(count);
                // Index i is a suffix on every field name. For example, entry 2 reads RequestID2,
                // mFReference2, DealAmount2 and so on.
                for (int i = 1; i <= count; i++)
                {
                    string keyname = string.Empty;
                    string RequestID = string.Empty;
                    string mFReference = string.Empty;
                    string mFReferenceType = string.Empty;
                    keyname = string.Format("RequestID{0}", i);
                    if (ContentPairs.ContainsKey(keyname))
                    {
                        RequestID = ContentPairs[keyname];
                    }
                    keyname = string.Format("mFReference{0}", i);
                    if (ContentPairs.ContainsKey(keyname))
                    {
                        mFReference = ContentPairs[keyname];
                    }
                    keyname = string.Format("mFReferenceType{0}", i);
                    if (ContentPairs.ContainsKey(keyname))
                    {
                        mFReferenceType = ContentPairs[keyname];
                    }
                    OrderRequestResult r = new OrderRequestResult() { 
                        RequestID = RequestID,
                        mFReference = mFReference,
                        mFReferenceType = mFReferenceType
                        
                    };
                    keyname = string.Format("DealAmount{0}",i);
                    if (ContentPairs.ContainsKey(keyname))
                    {
                        // A value that fails to parse leaves Amount at 0, because TryParse sets
                        // its out argument to the default. The same applies to Price.
                        double.TryParse(ContentPairs[keyname], out r.Amount);
                    }
                    keyname = string.Format("DealPrice{0}",i);
                    if (ContentPairs.ContainsKey(keyname))
                    {
                        double.TryParse(ContentPairs[keyname], out r.Price);
                    }
                    keyname = string.Format("DealDateTime{0}",i);
                    if (ContentPairs.ContainsKey(keyname))
                    {
                        // The format is two-digit month, day and year, then a 24-hour time. A
                        // mismatch leaves ExTime at DateTime.MinValue.
                        DateTime.TryParseExact(ContentPairs[keyname], "MM/dd/yy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out r.ExTime);
                    }
                    results.Add(r);
                }
                user.AddOrderRequestResultsNotify(liquidationRef, results);
                }
            else
            {
                _logger.Log(LogLevel.Debug, string.Format("Debug: Can't Find MessageCount field to record the reponse message :{0}", DecryptedBody));
            }
            }catch(Exception ex)
            {
                _logger.Log(LogLevel.Error, ex, string.Format("Response message error: Can not decode:{0}", DecryptedBody));
            }
        }

        /// <summary>
        /// Builds a processing reply for a hedge order from the reply fields and queues it as a
        /// notification on the account.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleHedgeResponse(FxServerAccountInfo user)
        {
                string code = string.Empty;
                string requestSite = string.Empty;
                string request = string.Empty;
                DateTime? execTime = null;
                double? executeAmount = null;
                double? executePrice = null;
                double? reqAmountAdjusted = null;
                double? reqPriceToLp = null;
                // A reply without Status keeps 0, which maps to the Unknonw result code below.
                int status = 0;
                string reason = string.Empty;
                if (ContentPairs.ContainsKey("npid"))
                {
                    code = ContentPairs["npid"];
                }
                if (ContentPairs.ContainsKey("RequestSite"))
                {
                    requestSite = ContentPairs["RequestSite"];
                }
                if (ContentPairs.ContainsKey("RequestDate"))
                {
                    request = ContentPairs["RequestDate"];
                }
                if (ContentPairs.ContainsKey("Status"))
                {
                    // int.Parse and the double.Parse calls below are not guarded, so bad numbers
                    // reach the caller as exceptions.
                    status = int.Parse(ContentPairs["Status"]);
                }
                if (ContentPairs.ContainsKey("Request"))
                {
                    // The reason text comes from the Request key, while RequestDate fills request.
                    reason = ContentPairs["Request"];
                }
                if (ContentPairs.ContainsKey("ExecTime"))
                {
                    execTime = ixroRo.mfUtility.ParseDateTime(ContentPairs["ExecTime"], "yyyy-MM-dd HH:mm:ss");
                }

                if (ContentPairs.ContainsKey("ExecuteAmount"))
                {
                    executeAmount = double.Parse(ContentPairs["ExecuteAmount"]);
                }
                if (ContentPairs.ContainsKey("ExecutePrice"))
                {
                    executePrice = double.Parse(ContentPairs["ExecutePrice"]);
                }
                if (ContentPairs.ContainsKey("ReqAmountAdjusted"))
                {
                    reqAmountAdjusted = double.Parse(ContentPairs["ReqAmountAdjusted"]);
                }
                if (ContentPairs.ContainsKey("ReqPriceToLP"))
                {
                    reqPriceToLp = double.Parse(ContentPairs["ReqPriceToLP"]);
                }
                // The sign of status picks the code: 5 gives Accepted, -3 gives Rejected, and 0
                // keeps Unknonw.
                ProcessingResultCode adminResultCode = ProcessingResultCode.Unknonw;
                if (status > 0)
                    adminResultCode = ProcessingResultCode.Accepted;
                else if (status < 0)
                    adminResultCode = ProcessingResultCode.Rejected;
                HedgeOrder hedgeOrder = null;
                // A hedge order pending under npid is taken out of PendingNewHedgeOrders. Without
                // a match, including when npid is absent and code is empty, a new dealer hedge
                // order is built from the request string.
                if (!user.PendingNewHedgeOrders.TryRemove(code, out hedgeOrder))
                {
                    hedgeOrder = new HedgeOrder(user.LoginID, UserTypeCode.Dealer, request);
                }
                // These four fields are always overwritten, so any that the reply leaves out are
                // set to null.
                hedgeOrder.ExecuteAmount = executeAmount;
                hedgeOrder.ExecutePrice = executePrice;
                hedgeOrder.ReqAmountAdjusted = reqAmountAdjusted;
                hedgeOrder.ReqPriceToLP = reqPriceToLp;
                // A missing ExecTime is passed as DateTime.MinValue.
                ProcessingReply<HedgeOrder> reply = new ProcessingReply<HedgeOrder>(code, request, requestSite, execTime.HasValue ? execTime.Value : DateTime.MinValue, adminResultCode, status, reason, hedgeOrder);
                user.AddNotify(reply);
        }

        /// <summary>
        /// Collects up to three alternate bank accounts from the reply and sends them to the
        /// account.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetBankInfo(FxServerAccountInfo user)
        {
                var spareBankAccounts = new List<BankInformation>();
                // Slots 1 to 3 are read independently. If OXAccount2 is present but OXName2 is
                // missing, only slot 2 is skipped.
                for (int i = 1; i <= 3; i++)
                {
                    string bankAccount = string.Empty;
                    string nanmeAndBranch = string.Empty;
                    string key1 = string.Format("OXAccount{0}", i);
                    if (this.ContentPairs.ContainsKey(key1))
                        bankAccount = this.ContentPairs[key1];
                    string key2 = string.Format("OXName{0}", i);
                    if (this.ContentPairs.ContainsKey(key2))
                        nanmeAndBranch = this.ContentPairs[key2];
                    // Only slots with both a non-empty account and a non-empty name are added.
                    if (bankAccount != string.Empty && nanmeAndBranch != string.Empty)
                        spareBankAccounts.Add(new BankInformation() { BankAccount = bankAccount, BankName = nanmeAndBranch });
                }
                // Sent even when no slot qualified, in which case the list is empty.
                user.AddBankInformationNotify(UpdateMessage.UpdateType.BankInformation, spareBankAccounts);
        }

    }
}
