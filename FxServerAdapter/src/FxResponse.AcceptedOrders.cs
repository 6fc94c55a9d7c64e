/*
 * Applies an accepted-orders post, held as key/value pairs in ContentPairs, to the accounts in the
 * supplied dictionary keyed by login. AcceptPost reads a record count, then for each numbered
 * record builds keys from per-field format strings, collects the fields with defaults, and either
 * creates or updates an FxServerOrder in the account's AcceptedOrders or marks it cancelled,
 * queuing a notification on the account each time. In dealer mode records are not applied; each
 * affected account instead receives this response as a redirect once the loop ends. Separately
 * from the record loop, an application-reference or NAV key triggers an existing-order
 * notification, or a redirect in dealer mode, for the account it names. Failures are logged with
 * the decrypted body, per record inside the loop and for the whole record block outside it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using NLog;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    public partial class FxResponse
    {
        /// <summary>
        /// Reads ContentPairs, bDealerMode, EncryptedBody and DecryptedBody from this response and
        /// changes only accounts already present in o; a login missing from o is logged and never
        /// added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AcceptPost(ConcurrentDictionary<String, FxServerAccountInfo> o)
        {
            // Without the count key the record loop and its fallback are skipped and only the
            // reference block at the end runs.
            if (ContentPairs.ContainsKey(stringResources.IdxOfAccounts))
            {
                String NumOfAccounts = ContentPairs[stringResources.IdxOfAccounts];
                try
                {
                    // A count that is not an integer throws here, is caught by the outer handler
                    // and logged, and processing then goes on to the reference block at the end.
                    int num = int.Parse(NumOfAccounts);
                    // Records are numbered from 1 to num inclusive; with num 3, keys are built for
                    // i = 1, 2 and 3 from each format string.
                    if (num > 0)
                    {
                        // Collects accounts to redirect in dealer mode, keyed by login so each
                        // account is redirected once however many of its records arrive.
                        var redirectAccounts = new ConcurrentDictionary<String, FxServerAccountInfo>();
                        for (int i = 1; i <= num; i++)
                        {
                            // Each record has its own try, so a parse failure in record 2 drops
                            // only that record while records 1 and 3 are still applied.
                            try
                            {
                                String Login, ServerOrderRef, OrderType, BuySell, ApplicationType, DealType;
                                String ContractName, RequestedPrice, RequestedAmount;
                                DateTime time;
                                FxServerOrder.OrderType postOt;
                                FxServerOrder.OrderGoodTillType postGoodTill; DateTime postNextGoodTillTime;
                                String ContractSize, LiquidationMethod;
                                String OCORefs, TrailingStopPips;
                                // Defaults for fields a record omits: empty strings, the current
                                // time for date fields, Normal order type, Friday good-till, Today
                                // for both OCO legs and zero OCO prices.
                                Login = ServerOrderRef = OrderType = BuySell = ContractName = TrailingStopPips = ApplicationType = DealType = RequestedPrice = RequestedAmount = OCORefs = LiquidationMethod = ContractSize = string.Empty;
                                time = DateTime.Now;
                                postOt = FxServerOrder.OrderType.Normal;
                                postGoodTill = FxServerOrder.OrderGoodTillType.Friday;
                                postNextGoodTillTime = DateTime.Now;
                                DateTime postTime = DateTime.Now;
                                double postOcoLimitPrice, postOcoStopPrice;
                                FxServerOrder.OrderGoodTillType postOcoLimitGoodTill, postOcoStopGoodTill;
                                String postLiquidationRef, postComment, postAutoCancelOrder;
                                postOcoLimitPrice = postOcoStopPrice = 0;
                                postOcoLimitGoodTill = FxServerOrder.OrderGoodTillType.Today;
                                postOcoStopGoodTill = FxServerOrder.OrderGoodTillType.Today;
                                DateTime postOcoLimitGoodTillTime = DateTime.Now, postOcoStopGoodTillTime = DateTime.Now;
                                postLiquidationRef = postComment =string.Empty;
                                postAutoCancelOrder = String.Empty;

                                String idx;
                                // The key for each field is rebuilt from its format string and the
                                // record number i before every lookup.
                                idx = String.Format(stringResources.IdxOfLogin, i);
                                // Every other field is read only when the record carries a login;
                                // otherwise Login and all other fields keep their defaults and the
                                // record goes straight to the account lookup.
                                if (ContentPairs.ContainsKey(idx))
                                {
                                    Login = ContentPairs[idx];
                                    // This value is compared only against the deleted marker
                                    // below; whether the order is Normal, Limit or Stop comes from
                                    // the separate ot key.
                                    idx = String.Format(stringResources.IdxOfOrderType, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        OrderType = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfServerOrderRef, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        ServerOrderRef = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfContractName, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        ContractName = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfLiquidationMethod, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        LiquidationMethod = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfBS, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        BuySell = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfodt, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        // DateTime.Parse throws on text it cannot read, which
                                        // drops the whole record through the per-record catch; the
                                        // same holds for the other date fields below.
                                        time = DateTime.Parse(ContentPairs[idx]);
                                    }
                                    idx = String.Format(stringResources.IdxOfRp, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        RequestedPrice = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfRa, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        RequestedAmount = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfot, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        // An ot value matching neither the limit nor the stop
                                        // string leaves the type at Normal.
                                        if (ContentPairs[idx].Equals(stringResources.ot_Limit))
                                        {
                                            postOt = FxServerOrder.OrderType.Limit;
                                        }
                                        else if (ContentPairs[idx].Equals(stringResources.ot_Stop))
                                        {
                                            postOt = FxServerOrder.OrderType.Stop;
                                        }
                                    }
                                    idx = String.Format(stringResources.IdxOfgt, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        // An unrecognised good-till value keeps the default
                                        // Friday; the two OCO legs below use the same mapping but
                                        // default to Today.
                                        if (ContentPairs[idx].Equals(stringResources.gt_Friday))
                                        {
                                            postGoodTill = FxServerOrder.OrderGoodTillType.Friday;
                                        }
                                        else if (ContentPairs[idx].Equals(stringResources.gt_GTC))
                                        {
                                            postGoodTill = FxServerOrder.OrderGoodTillType.Cancel;
                                        }
                                        else if (ContentPairs[idx].Equals(stringResources.gt_TodayEndOfDay))
                                        {
                                            postGoodTill = FxServerOrder.OrderGoodTillType.Today;
                                        }
                                    }
                                    idx = String.Format(stringResources.IdxOfngt, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        postNextGoodTillTime = DateTime.Parse(ContentPairs[idx]);
                                    }
                                    idx = String.Format(stringResources.IdxOfContractSize, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        ContractSize = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfOCORefs, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        OCORefs = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfTrailingStopPips, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        TrailingStopPips = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfDealType, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        DealType = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfApplicationType, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        ApplicationType = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfPostTime, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        postTime = DateTime.Parse(ContentPairs[idx]);
                                    }
                                    idx = String.Format(stringResources.IdxOfOcoLimitPrice, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        // TryParse does not throw, so an unreadable OCO price is
                                        // stored as 0 instead of dropping the record.
                                        double.TryParse(ContentPairs[idx], out postOcoLimitPrice);
                                    }
                                    idx = String.Format(stringResources.IdxOfOcoLimitGoodTill, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        if (ContentPairs[idx].Equals(stringResources.gt_Friday))
                                        {
                                            postOcoLimitGoodTill = FxServerOrder.OrderGoodTillType.Friday;
                                        }
                                        else if (ContentPairs[idx].Equals(stringResources.gt_GTC))
                                        {
                                            postOcoLimitGoodTill = FxServerOrder.OrderGoodTillType.Cancel;
                                        }
                                        else if (ContentPairs[idx].Equals(stringResources.gt_TodayEndOfDay))
                                        {
                                            postOcoLimitGoodTill = FxServerOrder.OrderGoodTillType.Today;
                                        }
                                    }
                                    idx = String.Format(stringResources.IdxOfOcoLimitGoodTillTime, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        postOcoLimitGoodTillTime = DateTime.Parse(ContentPairs[idx]);
                                    }
                                    idx = String.Format(stringResources.IdxOfOcoStopPrice, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        double.TryParse(ContentPairs[idx], out postOcoStopPrice);
                                    }
                                    idx = String.Format(stringResources.IdxOfOcoStopGoodTill, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        if (ContentPairs[idx].Equals(stringResources.gt_Friday))
                                        {
                                            postOcoStopGoodTill = FxServerOrder.OrderGoodTillType.Friday;
                                        }
                                        else if (ContentPairs[idx].Equals(stringResources.gt_GTC))
                                        {
                                            postOcoStopGoodTill = FxServerOrder.OrderGoodTillType.Cancel;
                                        }
                                        else if (ContentPairs[idx].Equals(stringResources.gt_TodayEndOfDay))
                                        {
                                            postOcoStopGoodTill = FxServerOrder.OrderGoodTillType.Today;
                                        }
                                    }
                                    idx = String.Format(stringResources.IdxOfOcoStopGoodTillTime, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        postOcoStopGoodTillTime = DateTime.Parse(ContentPairs[idx]);
                                    }
                                    idx = String.Format(stringResources.IdxOfLiquidationRef, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        postLiquidationRef = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfComment, i);
                                    if (ContentPairs.ContainsKey(idx))
                                    {
                                        postComment = ContentPairs[idx];
                                    }
                                    idx = String.Format(stringResources.IdxOfACO, i);
                                    // TryGetValue leaves the out string null when the key is
                                    // absent, so it is reset to empty to keep AutoCancelOrder
                                    // non-null.
                                    if (!ContentPairs.TryGetValue(idx, out postAutoCancelOrder))
                                    {
                                        postAutoCancelOrder = String.Empty;
                                    }
                                }

                                // The login check comes before the dealer-mode check, so a record
                                // with an unknown login is logged and skipped in both modes and
                                // its account is never redirected.
                                FxServerAccountInfo pre = null;
                                if (o.ContainsKey(Login))
                                {
                                    pre = o[Login];
                                }
                                else
                                {
                                    _logger.Log(LogLevel.Error, String.Format(stringResources.UnrecognizedLoginMessage, Login));
                                    continue;
                                }

                                // In dealer mode every record puts its account in redirectAccounts
                                // and is not applied. A later record for the same login finds the
                                // key already present and is skipped as well. With records for
                                // logins A, A, B, no record is applied locally, and A and B each
                                // get one redirect after the loop.
                                if (bDealerMode)
                                {
                                    redirectAccounts.TryAdd(pre.Login, pre);
                                    continue;
                                }

                                FxServerOrder postOrder = null;
                                // Any record not marked deleted is an upsert keyed by
                                // ServerOrderRef within the account's AcceptedOrders.
                                if (!OrderType.Equals(stringResources.OrderType_Deleted))
                                {
                                    // Because these fields default to empty, a record that omits
                                    // price, amount or trailing-stop pips also throws here and is
                                    // dropped; the delete branch does not parse them.
                                    double newRequestedPrice = double.Parse(RequestedPrice);
                                    double newRequestedAmount = double.Parse(RequestedAmount);
                                    int newTrailingStopPips = int.Parse(TrailingStopPips);
                                    bool mBCreateOrder = false;
                                    // An existing order object is updated in place and is not
                                    // added to the dictionary again.
                                    if (pre.AcceptedOrders.ContainsKey(ServerOrderRef))
                                    {
                                        postOrder = pre.AcceptedOrders[ServerOrderRef];
                                    }
                                    else
                                    {
                                        postOrder = new FxServerOrder();
                                        mBCreateOrder = true;
                                    }

                                    // Price, amount and trailing-stop pips are parsed before the
                                    // order is looked up, so a malformed value drops the record
                                    // and leaves an existing order unchanged.
                                    postOrder.request.RequestedPrice = newRequestedPrice;
                                    postOrder.request.RequestedAmount = newRequestedAmount;
                                    postOrder.request.time = time;

                                    // A BuySell value that is neither the buy nor the sell string,
                                    // or is empty, maps to Unknown.
                                    postOrder.BuySell = BuySell.Equals(stringResources.OrderType_Buy) ? FxServerOrder.BuySellType.B : BuySell.Equals(stringResources.OrderType_Sell) ? FxServerOrder.BuySellType.S : FxServerOrder.BuySellType.Unknown;
                                    // A missing or unreadable contract size sets the order's
                                    // ContractSize to 0, since TryParse writes 0 through the out
                                    // field on failure.
                                    double.TryParse(ContractSize, out postOrder.ContractSize);
                                    postOrder.LiquidationMethod = LiquidationMethod;

                                    // Good-till and order type always take the record's value or
                                    // its default, so an update that omits them turns a limit or
                                    // stop order back into Normal with Friday good-till.
                                    postOrder.GoodTill = postGoodTill;
                                    postOrder.Order_Type = postOt;
                                    postOrder.ApplicationType = ApplicationType;
                                    postOrder.DealType = DealType;
                                    // Every applied record resets status to Received, including an
                                    // order cancelled earlier and sent again with the same
                                    // reference.
                                    postOrder.status = FxServerOrder.OrderStatus.Received;
                                    postOrder.TrailingStopPips = newTrailingStopPips;
                                    postOrder.OcoLimitPrice = postOcoLimitPrice;
                                    postOrder.OcoLimitGoodTill = postOcoLimitGoodTill;
                                    postOrder.OcoStopPrice = postOcoStopPrice;
                                    postOrder.OcoStopGoodTill = postOcoStopGoodTill;
                                    // Liquidation reference, comment and auto-cancel value are
                                    // overwritten as well, so fields the record omits become empty
                                    // on an existing order.
                                    postOrder.LiquidationRef = postLiquidationRef;
                                    postOrder.Comment = postComment;
                                    postOrder.AutoCancelOrder = postAutoCancelOrder;
                                    // Contract name and IDs are set only on creation; an update
                                    // keeps the order's original contract name and references even
                                    // if the record carries a different contract name.
                                    if (mBCreateOrder)
                                    {
                                        postOrder.ContractName = ContractName;
                                        postOrder.OrderID = postOrder.ServerOrderRef = ServerOrderRef;
                                    }

                                    // The symbol comes from the account's tradable contract for
                                    // the order's stored name; if that contract is not listed for
                                    // this account, Symbol keeps whatever it already held.
                                    if (pre.TradableContracts.ContainsKey(postOrder.ContractName))
                                    {
                                        postOrder.Symbol = pre.TradableContracts[postOrder.ContractName].symbol;
                                    }
                                    // OCO references are replaced, not merged: the list ends with
                                    // at most one entry, the OCORefs text exactly as received.
                                    postOrder.OCORefs.Clear();
                                    if (!String.IsNullOrEmpty(OCORefs))
                                    {
                                        postOrder.OCORefs.Add(OCORefs);
                                    }

                                    if (mBCreateOrder)
                                    {
                                        // A new order is added only after all its fields are set.
                                        pre.AcceptedOrders.TryAdd(ServerOrderRef, postOrder);
                                    }

                                    // The order object itself is passed along with the
                                    // accepted-order update.
                                    pre.AddOrderNotify(UpdateMessage.UpdateType.AcceptedOrderUpdate, postOrder);
                                }
                                else
                                {//delete existing order
                                    // A deleted order is only marked Cancelled and stays in
                                    // AcceptedOrders.
                                    if (pre.AcceptedOrders.ContainsKey(ServerOrderRef))
                                    {
                                        postOrder = pre.AcceptedOrders[ServerOrderRef];
                                        postOrder.status = FxServerOrder.OrderStatus.Cancelled;
                                    }
                                    // The delete notification is queued even when no order with
                                    // that reference exists, and it carries the encrypted body of
                                    // this response.
                                    pre.AddNotify(UpdateMessage.UpdateType.AcceptedOrderDelete, ServerOrderRef,string.Empty, string.Empty, EncryptedBody);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The log message holds the full decrypted body, not just the
                                // failing record.
                                _logger.Log(LogLevel.Error, ex, String.Format(stringResources.FailedToAcceptPost, DecryptedBody));
                            }
                        }

                        // Runs only after all records, so each collected account gets a single
                        // redirect.
                        if (redirectAccounts.Count > 0)
                        {
                            foreach (var account in redirectAccounts.Values)
                            {
                                // The whole response is passed, so each redirected account
                                // receives every record in the post, including records for other
                                // logins.
                                account.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                            }
                        }
                    }
                    else if (ContentPairs.ContainsKey(stringResources.IdxOfApplicationRef)|| ContentPairs.ContainsKey(stringResources.IdxOfNAV))
                    {
                        // When both keys are present, the application reference is used instead of
                        // the NAV key.
                        String applicationRef = ContentPairs.ContainsKey(stringResources.IdxOfApplicationRef) ? ContentPairs[stringResources.IdxOfApplicationRef] : ContentPairs[stringResources.IdxOfNAV];
                        if (o.ContainsKey(applicationRef))
                        {
                            var pre = o[applicationRef];
                            if (bDealerMode)
                            {
                                pre.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                            }
                            else
                            {
                                // With a count of zero or less this fallback sends an
                                // accepted-order update with the existing-order trigger, and the
                                // block after the outer try then runs as well, so a non-dealer
                                // account gets this update followed by an existing-order update,
                                // and in dealer mode it gets two redirects.
                                pre.AddNotify(UpdateMessage.UpdateType.AcceptedOrderUpdate, stringResources.ExistingOrderTrigger, string.Empty, string.Empty,null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures outside the per-record handler, such as an unreadable
                    // count.
                    _logger.Log(LogLevel.Error, ex, String.Format(stringResources.FailedToAcceptPost, DecryptedBody));
                }
            }
            // Runs whether or not the count key exists and whether or not the record block failed,
            // so a post carrying only a reference still reaches its account.
            if (ContentPairs.ContainsKey(stringResources.IdxOfApplicationRef)|| ContentPairs.ContainsKey(stringResources.IdxOfNAV))
            {
                String applicationRef = ContentPairs.ContainsKey(stringResources.IdxOfApplicationRef) ? ContentPairs[stringResources.IdxOfApplicationRef] : ContentPairs[stringResources.IdxOfNAV];
                // A reference that names no account in o is ignored without a log entry, unlike
                // unknown logins in the record loop.
                if (o.ContainsKey(applicationRef))
                {
                    var pre = o[applicationRef];
                    if (bDealerMode)
                    {
                        pre.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                    }
                    else
                    {
                        // Queues an existing-order update with empty values and no body.
                        pre.AddNotify(UpdateMessage.UpdateType.ExistingOrderUpdate, string.Empty, string.Empty, string.Empty,null);
                    }
                }
            }
        }
    }
}
