/*
 * Applies parsed server replies about pending orders, pending deals, multi-account fill reports
 * and per-contract spread settings to the account objects in a login-keyed dictionary, reading
 * every field from this response's ContentPairs. Each handler first resolves the account by its
 * login field. In dealer mode (bDealerMode) it hands the account this response as a redirect
 * notification instead of changing any state. Orders move between an account's
 * PendingDealAndOrders and AcceptedOrders, ApplyFilledOrderToPositions turns a filled
 * FxServerOrder into position changes, and account, order and position objects are locked while
 * they change. Most failures are logged through _logger with DecryptedBody rather than thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
    public partial class FxResponse
    {
        /// <summary>
        /// Reads the order ID, sub action, action and login fields, then either accepts the pending
        /// order or marks it rejected. The value in action is the PendingDealAndOrders key, and
        /// orderID is the server's reference, which becomes the AcceptedOrders key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandlePendingOrderResponse(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            try
            {
                string key = string.Empty;
                string action = string.Empty;
                string subAction = string.Empty;
                string orderID = string.Empty;
                // A field missing from ContentPairs leaves its variable as string.Empty, so later
                // comparisons and lookups run against an empty string instead of null.
                string fieldKey = lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38418);
                if (ContentPairs.ContainsKey(fieldKey))
                {
                    orderID = ContentPairs[fieldKey];
                }
                fieldKey = lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38436);
                if (ContentPairs.ContainsKey(fieldKey))
                {
                    subAction = ContentPairs[fieldKey];
                }
                fieldKey = lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26732);
                if (ContentPairs.ContainsKey(fieldKey))
                {
                    action = ContentPairs[fieldKey];
                }
                fieldKey = lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25140);
                if (ContentPairs.ContainsKey(fieldKey))
                {
                    key = ContentPairs[fieldKey];
                }
                // A login not held in the dictionary ends processing quietly, with nothing logged.
                if (!o.ContainsKey(key))
                {
                    return;
                }
                FxServerAccountInfo account = o[key];
                // In dealer mode the whole response is forwarded to the account, and no order
                // state changes.
                if (bDealerMode)
                {
                    account.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                    return;
                }
                // Sub action is compared without regard to case. This branch moves the order out
                // of PendingDealAndOrders and into AcceptedOrders.
                if (subAction.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26036), StringComparison.OrdinalIgnoreCase))
                {
                    FxServerOrder result = null;
                    // With no pending entry under the action value, the body is logged and nothing
                    // is notified.
                    if (account.PendingDealAndOrders.ContainsKey(action))
                    {
                        account.PendingDealAndOrders.TryRemove(action, out result);
                    }
                    else
                    {
                        _logger.Log(NLog.LogLevel.Error, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38450), DecryptedBody));
                        return;
                    }
                    // The lock on the order object serializes this with the reject paths, which
                    // lock the same FxServerOrder. ServerOrderRef is set before the order is
                    // published under orderID.
                    lock (result)
                    {
                        result.ServerOrderRef = orderID;
                        // TryAdd leaves any accepted order already stored under the same orderID
                        // in place. The notification below is still sent.
                        account.AcceptedOrders.TryAdd(orderID, result);
                    }
                    account.AddNotify(UpdateMessage.UpdateType.PendingOrderAccept, orderID, string.Empty, string.Empty, null);
                }
                else if (subAction.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38606), StringComparison.OrdinalIgnoreCase))
                {
                    // The indexer throws KeyNotFoundException when no pending entry exists, and
                    // the outer catch logs it. A rejected order stays in PendingDealAndOrders with
                    // status Rejected.
                    FxServerOrder order = account.PendingDealAndOrders[action];
                    lock (order)
                    {
                        order.status = FxServerOrder.OrderStatus.Rejected;
                        // The reject reason is trimmed and translated through
                        // FxServerError.MessagesMap2, and unknown codes fall back to the map's
                        // default entry. Without the reason field, RejectReason keeps whatever
                        // value it already had.
                        if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32184)))
                        {
                            if (FxServerError.MessagesMap2.ContainsKey(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32184)].Trim()))
                            {
                                order.RejectReason = FxServerError.MessagesMap2[ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32184)].Trim()];
                            }
                            else
                            {
                                order.RejectReason = FxServerError.MessagesMap2[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(0)];
                            }
                        }
                    }
                    // The reject notification is keyed by the pending key (action), not by
                    // orderID, and passes the reason text in both message slots.
                    account.AddNotify(UpdateMessage.UpdateType.PendingOrderReject, action, order.RejectReason, order.RejectReason, null);
                }
                else
                {
                    // Any other sub action is logged together with the decrypted body.
                    _logger.Log(NLog.LogLevel.Error, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38846), DecryptedBody));
                }
            }
            catch (Exception ex)
            {
                _logger.Log(NLog.LogLevel.Error, ex, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38964), DecryptedBody));
            }
        }

        /// <summary>
        /// Holds the monitor on x.Positions for the whole update, so callers that lock the same
        /// dictionary never see a half-applied amount. A closing order reduces the position named
        /// by LiquidationRef. Any other order creates a new position keyed by ServerOrderRef. The
        /// amount used is the first deal's DealAmount when a deal exists, otherwise the requested
        /// amount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyFilledOrderToPositions(FxServerOrder o, FxServerAccountInfo x)
        {
            FxServerPosition position = null;
            System.Threading.Monitor.Enter(x.Positions);
            try
            {
                if (o.isClosePosition)
                {
                    // An unknown LiquidationRef makes the indexer throw. The catch logs it, and
                    // the finally still releases the monitor.
                    position = x.Positions[o.LiquidationRef];
                    // Example: a 100000 position closed by a 40000 deal leaves 60000, which sends
                    // an update. A 100000 or larger deal brings it to zero or below, and the
                    // position is removed.
                    position.Amount -= ((o.deals.Count > 0) ? o.deals[0].DealAmount : o.request.RequestedAmount);
                    if (position.Amount <= 0.0)
                    {
                        FxServerPosition removed = null;
                        // Removal uses ServerPositionRef, which for positions opened here equals
                        // the ServerOrderRef they were added under.
                        x.Positions.TryRemove(position.ServerPositionRef, out removed);
                        // Position notifications are only sent when bConnectToOXGateway is set.
                        // Otherwise the dictionary changes silently.
                        if (bConnectToOXGateway)
                        {
                            x.AddPositionNotify(UpdateMessage.UpdateType.SinglePositionDelete, position);
                        }
                    }
                    else if (bConnectToOXGateway)
                    {
                        x.AddNotify(UpdateMessage.UpdateType.SinglePositionUpdate, position.ServerPositionRef, string.Empty, string.Empty, null);
                    }
                }
                else
                {
                    // Price, amount and time come from the first deal. Without a deal, they come
                    // from the request and the current local time.
                    position = new FxServerPosition();
                    // When the contract is not in TradableContracts, Symbol stays at its default.
                    if (x.TradableContracts.ContainsKey(o.ContractName))
                    {
                        position.Symbol = x.TradableContracts[o.ContractName].symbol;
                    }
                    position.ServerPositionRef = o.ServerOrderRef;
                    position.ContractName = o.ContractName;
                    position.BuySell = o.BuySell;
                    position.Price = ((o.deals.Count > 0) ? o.deals[0].DealPrice : o.request.RequestedPrice);
                    position.Amount = ((o.deals.Count > 0) ? o.deals[0].DealAmount : o.request.RequestedAmount);
                    position.ContractSize = o.ContractSize;
                    position.Interest = o.Interest;
                    position.time = ((o.deals.Count > 0) ? o.deals[0].time : DateTime.Now);
                    position.DealType = o.DealType;
                    position.ApplicationType = o.ApplicationType;
                    // TryAdd keeps any position already stored under the same ServerOrderRef, yet
                    // the update notification below still names it.
                    x.Positions.TryAdd(o.ServerOrderRef, position);
                    if (bConnectToOXGateway)
                    {
                        x.AddNotify(UpdateMessage.UpdateType.SinglePositionUpdate, position.ServerPositionRef, string.Empty, string.Empty, null);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(NLog.LogLevel.Error, ex, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39054), DecryptedBody));
            }
            finally
            {
                // The monitor is released in finally, so a thrown indexer or notify call cannot
                // leave Positions locked.
                System.Threading.Monitor.Exit(x.Positions);
            }
        }

        /// <summary>
        /// The count field gives N entries numbered 1 to N, and each entry's fields are found by
        /// formatting its index into a per-field key. Accounts in dealer mode are gathered so each
        /// gets a single redirect, even when it appears in several entries. In other cases,
        /// matching entries become completed FxServerOrder objects stored in PendingDealAndOrders
        /// under their server reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleMultiAccountFillReport(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            // Keyed by Login, so an account appearing in several entries is redirected once.
            ConcurrentDictionary<string, FxServerAccountInfo> redirectAccounts = new ConcurrentDictionary<string, FxServerAccountInfo>();
            List<FxServerAccountInfo> updatedAccounts = new List<FxServerAccountInfo>();
            // Pairs each filled order with its account for the position pass after parsing.
            ConcurrentDictionary<FxServerOrder, FxServerAccountInfo> filledOrders = new ConcurrentDictionary<FxServerOrder, FxServerAccountInfo>();
            if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(29904)))
            {
                try
                {
                    // int.Parse throws on non-numeric text. The ex3 catch logs it, and execution
                    // continues to the position and redirect loops. A count of zero or less runs
                    // no iterations.
                    int count = int.Parse(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(29904)]);
                    for (int i = 1; i <= count; i++)
                    {
                        // The index is formatted into the login key, so every entry has its own
                        // key. Entries with no login, or with a login not held here, are skipped
                        // without logging.
                        string key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(34638), i);
                        if (!ContentPairs.ContainsKey(key))
                        {
                            continue;
                        }
                        string login = ContentPairs[key];
                        if (!o.ContainsKey(login))
                        {
                            continue;
                        }
                        try
                        {
                            FxServerAccountInfo account = o[login];
                            // Dealer-mode accounts are only collected, and their entry's fields
                            // are never read.
                            if (bDealerMode)
                            {
                                if (!redirectAccounts.ContainsKey(account.Login))
                                {
                                    redirectAccounts.TryAdd(account.Login, account);
                                }
                                continue;
                            }
                            // Each entry field defaults to an empty string when its indexed key is
                            // absent.
                            string serverRef = string.Empty;
                            string buySell = string.Empty;
                            string price = string.Empty;
                            string contractName = string.Empty;
                            string dealTime = string.Empty;
                            string liquidationRef = string.Empty;
                            string contractSize = string.Empty;
                            string amount = string.Empty;
                            string state = string.Empty;
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(34338), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                serverRef = ContentPairs[key];
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(29218), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                amount = ContentPairs[key];
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39148), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                price = ContentPairs[key];
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(35544), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                contractName = ContentPairs[key];
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39168), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                dealTime = ContentPairs[key];
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39184), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                liquidationRef = ContentPairs[key];
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(34398), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                buySell = ContentPairs[key];
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(34550), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                contractSize = ContentPairs[key];
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(36378), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                state = ContentPairs[key];
                            }
                            // Locks the account's PendingDealAndOrders dictionary so the new order
                            // is added while other code holding that monitor waits. The inner
                            // catch logs failures with the login, and the monitor is exited after
                            // it.
                            System.Threading.Monitor.Enter(account.PendingDealAndOrders);
                            try
                            {
                                // Orders are built only when the entry's state matches exactly
                                // (ordinal comparison) and the gateway connection flag is set. All
                                // other entries are ignored.
                                if (state.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39202)) && bConnectToOXGateway)
                                {
                                    FxServerOrder order = new FxServerOrder();
                                    // double.Parse and DateTime.Parse use the invariant culture and
                                    // throw on malformed input. The catch logs the error with the
                                    // login, and this entry adds no order.
                                    order.request.RequestedPrice = double.Parse(price, CultureInfo.InvariantCulture);
                                    order.request.RequestedAmount = double.Parse(amount, CultureInfo.InvariantCulture);
                                    // The single deal mirrors the parsed price and amount, so the
                                    // order reads as fully filled at its requested price.
                                    SuccessfulDeal deal = new SuccessfulDeal();
                                    deal.DealAmount = order.request.RequestedAmount;
                                    deal.DealPrice = order.request.RequestedPrice;
                                    deal.time = DateTime.Parse(dealTime, CultureInfo.InvariantCulture);
                                    order.deals.Add(deal);
                                    order.TotalDealAmount += deal.DealAmount;
                                    order.status = FxServerOrder.OrderStatus.Complete;
                                    // A liquidation reference equal to the marker value means the
                                    // fill opens a position. Any other value names the position to
                                    // close, which ApplyFilledOrderToPositions looks up in
                                    // Positions.
                                    if (liquidationRef.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25688)))
                                    {
                                        order.isClosePosition = false;
                                    }
                                    else
                                    {
                                        order.LiquidationRef = liquidationRef;
                                        order.isClosePosition = true;
                                    }
                                    order.ServerOrderRef = serverRef;
                                    // OrderID and ServerOrderRef both take the server reference,
                                    // which is also the PendingDealAndOrders key below.
                                    order.OrderID = serverRef;
                                    order.ContractName = contractName;
                                    // Unlike price and amount, contract size does not throw.
                                    // TryParse uses the current culture and leaves ContractSize at
                                    // 0 on failure.
                                    double.TryParse(contractSize, out order.ContractSize);
                                    // The symbol falls back to the contract name when the account
                                    // has no such tradable contract.
                                    if (account.TradableContracts.ContainsKey(contractName))
                                    {
                                        order.Symbol = account.TradableContracts[contractName].symbol;
                                    }
                                    else
                                    {
                                        order.Symbol = contractName;
                                    }
                                    // Buy and sell are matched without regard to case. Any other
                                    // value leaves BuySell at its default.
                                    if (buySell.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(34734), StringComparison.OrdinalIgnoreCase))
                                    {
                                        order.BuySell = FxServerOrder.BuySellType.B;
                                    }
                                    else if (buySell.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39216), StringComparison.OrdinalIgnoreCase))
                                    {
                                        order.BuySell = FxServerOrder.BuySellType.S;
                                    }
                                    order.status = FxServerOrder.OrderStatus.Complete;
                                    // TryAdd keeps an existing entry with the same server
                                    // reference, so a repeated fill report does not replace it.
                                    account.PendingDealAndOrders.TryAdd(order.ServerOrderRef, order);
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.Log(NLog.LogLevel.Error, ex, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39550), login));
                            }
                            System.Threading.Monitor.Exit(account.PendingDealAndOrders);
                        }
                        catch (Exception ex2)
                        {
                            // Covers failures outside the inner try for this entry, such as the
                            // account lookup. The loop then moves on to the next index.
                            _logger.Log(NLog.LogLevel.Error, ex2, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39652), login, DecryptedBody));
                        }
                    }
                }
                catch (Exception ex3)
                {
                    _logger.Log(NLog.LogLevel.Error, ex3, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39792), DecryptedBody));
                }
                // Each account touched by a filled order is recorded once, so it gets a single
                // PositionUpdate however many of its orders were applied.
                foreach (KeyValuePair<FxServerOrder, FxServerAccountInfo> item in filledOrders)
                {
                    ApplyFilledOrderToPositions(item.Key, item.Value);
                    if (!updatedAccounts.Contains(item.Value))
                    {
                        updatedAccounts.Add(item.Value);
                    }
                }
                foreach (FxServerAccountInfo updatedAccount in updatedAccounts)
                {
                    updatedAccount.AddNotify(UpdateMessage.UpdateType.PositionUpdate, string.Empty, string.Empty, string.Empty, null);
                }
            }
            else
            {
                // Without a count field nothing is parsed, and the redirect loop below finds no
                // accounts.
                _logger.Log(NLog.LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(39898));
            }
            // Runs after parse failures too, so dealer-mode accounts reached before an exception
            // still get their redirect.
            foreach (FxServerAccountInfo value in redirectAccounts.Values)
            {
                value.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
            }
        }

        /// <summary>
        /// Needs the login, order key and sub action fields. It has no try/catch, so an exception
        /// here reaches the caller. Accept removes the pending order and records one deal at the
        /// requested price and amount. Reject leaves the order pending with status Rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandlePendingDealRequestReply(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25140)))
            {
                string key = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25140)];
                if (o.ContainsKey(key))
                {
                    FxServerAccountInfo account = o[key];
                    if (bDealerMode)
                    {
                        account.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                        return;
                    }
                    else if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26732)) && ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38436)))
                    {
                        string orderKey = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26732)];
                        string subAction = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38436)];
                        // An order key with no pending entry is logged with the key.
                        if (account.PendingDealAndOrders.ContainsKey(orderKey))
                        {
                            FxServerOrder order = null;
                            // npid is set before the branch, so both the accept and reject paths
                            // carry it.
                            if (account.PendingDealAndOrders.TryGetValue(orderKey, out order))
                            {
                                order.npid = orderKey;
                            }
                            // Accepting removes the order. The notification is only sent when the
                            // server reference field is present. Without that field the order is
                            // gone from the pending dictionary, and the method ends at the final
                            // return with no notification.
                            if (subAction.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26036), StringComparison.OrdinalIgnoreCase))
                            {
                                if (account.PendingDealAndOrders.TryRemove(orderKey, out order))
                                {
                                    if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40014)))
                                    {
                                        // A reference value containing a comma is not copied into
                                        // ServerOrderRef. The deal is still recorded and the
                                        // accept notification sent.
                                        if (ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40014)].Contains(','))
                                        {
                                            // The deal takes the requested price and amount with
                                            // the current local time, and TotalDealAmount is set,
                                            // not added to, so it equals the requested amount.
                                            SuccessfulDeal deal = new SuccessfulDeal();
                                            deal.DealPrice = order.request.RequestedPrice;
                                            deal.DealAmount = order.request.RequestedAmount;
                                            deal.time = DateTime.Now;
                                            order.deals.Add(deal);
                                            order.TotalDealAmount = order.request.RequestedAmount;
                                            account.AddOrderNotify(UpdateMessage.UpdateType.PendingDealAccept, order);
                                            return;
                                        }
                                        // A single reference value becomes the order's
                                        // ServerOrderRef before the deal is recorded.
                                        string serverOrderRef = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40014)];
                                        order.ServerOrderRef = serverOrderRef;
                                        SuccessfulDeal acceptedDeal = new SuccessfulDeal();
                                        acceptedDeal.DealPrice = order.request.RequestedPrice;
                                        acceptedDeal.DealAmount = order.request.RequestedAmount;
                                        acceptedDeal.time = DateTime.Now;
                                        order.deals.Add(acceptedDeal);
                                        order.TotalDealAmount = order.request.RequestedAmount;
                                        account.AddOrderNotify(UpdateMessage.UpdateType.PendingDealAccept, order);
                                        return;
                                    }
                                }
                            }
                            else if (subAction.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38606), StringComparison.OrdinalIgnoreCase))
                            {
                                // Rejecting leaves the order in PendingDealAndOrders, with the
                                // same reason mapping and MessagesMap2 fallback as
                                // HandlePendingOrderResponse.
                                order = account.PendingDealAndOrders[orderKey];
                                lock (order)
                                {
                                    order.status = FxServerOrder.OrderStatus.Rejected;
                                    if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32184)))
                                    {
                                        if (FxServerError.MessagesMap2.ContainsKey(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32184)].Trim()))
                                        {
                                            order.RejectReason = FxServerError.MessagesMap2[ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32184)].Trim()];
                                        }
                                        else
                                        {
                                            order.RejectReason = FxServerError.MessagesMap2[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(0)];
                                        }
                                    }
                                }
                                // The reject notification is keyed by the pending order key.
                                account.AddNotify(UpdateMessage.UpdateType.PendingOrderReject, orderKey, order.RejectReason, order.RejectReason, null);
                                return;
                            }
                        }
                        else
                        {
                            _logger.Log(NLog.LogLevel.Error, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40276), orderKey));
                        }
                        // Reached after an unknown sub action, an accept without the reference
                        // field, or an unknown order key.
                        return;
                    }
                    // Logged when the order key or sub action field is missing for a known,
                    // non-dealer account.
                    _logger.Log(NLog.LogLevel.Error, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40404), DecryptedBody));
                }
                else
                {
                    // The login field was present but names no account held here.
                    _logger.Log(NLog.LogLevel.Error, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40540), key));
                }
            }
            else
            {
                // Without a login field the response cannot be routed to any account.
                _logger.Log(NLog.LogLevel.Error, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40684), DecryptedBody));
            }
        }

        /// <summary>
        /// The count field gives N entries numbered 1 to N, each naming a login and a contract. A
        /// missing contract is created in the account's TradableContracts, and then the bid and ask
        /// spread adjustments and the trade flag present in the entry are applied. In dealer or
        /// gateway mode, each touched account is notified once at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyContractSpreadSettings(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(35534)))
            {
                string countText = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(35534)];
                int count = 0;
                // The count must parse and be positive. Otherwise it is logged with its raw text
                // and nothing is applied.
                if (int.TryParse(countText, out count) && count > 0)
                {
                    List<FxServerAccountInfo> accounts = new List<FxServerAccountInfo>();
                    for (int i = 1; i <= count; i++)
                    {
                        string key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(34638), i);
                        if (!ContentPairs.ContainsKey(key))
                        {
                            continue;
                        }
                        string login = ContentPairs[key];
                        // A missing or unknown login is logged with the count text, and the entry
                        // is skipped.
                        if (string.IsNullOrEmpty(login) || !o.ContainsKey(login))
                        {
                            _logger.Log(NLog.LogLevel.Error, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40948), login, countText));
                            continue;
                        }
                        FxServerAccountInfo account = o[login];
                        // The account is recorded before the contract fields are checked, so it
                        // gets the final notification even when its contract entry is skipped.
                        if ((bDealerMode || bConnectToOXGateway) && !accounts.Contains(account))
                        {
                            accounts.Add(account);
                        }
                        key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(34384), i);
                        if (!ContentPairs.ContainsKey(key))
                        {
                            continue;
                        }
                        string contractName = ContentPairs[key];
                        if (string.IsNullOrEmpty(contractName))
                        {
                            continue;
                        }
                        ixroRo.Contract contract = null;
                        try
                        {
                            // Locking the account makes the check and the add of a contract one
                            // step for other code locking the same account. Later field writes
                            // happen outside this lock.
                            lock (account)
                            {
                                if (account.TradableContracts.ContainsKey(contractName))
                                {
                                    contract = account.TradableContracts[contractName];
                                }
                                else
                                {
                                    contract = new ixroRo.Contract(string.Empty, contractName);
                                    account.TradableContracts.TryAdd(contractName, contract);
                                }
                            }
                            contract.ContractName = contractName;
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40800), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                // double.Parse uses the current culture and throws on malformed
                                // text. The catch logs it, and fields after the failing one are
                                // not applied for this entry. Example: an adjustment of 15 with
                                // DecimalPlace 5 gives 15 / 100000 = 0.00015.
                                contract.BidSpreadAdjust = double.Parse(ContentPairs[key]);
                                // With DecimalPlace 0 or less, only the raw adjustment is stored,
                                // and the scaled value keeps its previous value.
                                if (contract.DecimalPlace > 0)
                                {
                                    contract.ActualBidSpreadAdjust = contract.BidSpreadAdjust / Math.Pow(10.0, contract.DecimalPlace);
                                }
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40814), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                contract.AskSpreadAdjust = double.Parse(ContentPairs[key]);
                                if (contract.DecimalPlace > 0)
                                {
                                    contract.ActualAskSpreadAdjust = contract.AskSpreadAdjust / Math.Pow(10.0, contract.DecimalPlace);
                                }
                            }
                            key = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40828), i);
                            if (ContentPairs.ContainsKey(key))
                            {
                                // AllowTrade becomes true only when the value equals the marker
                                // exactly (ordinal). Any other present value sets it to false.
                                contract.AllowTrade = ContentPairs[key].Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(24634));
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Log(NLog.LogLevel.Error, ex, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(40842), DecryptedBody));
                        }
                        // The contract notification is queued for each entry that passed the login
                        // and contract-name checks, also after a logged parse failure.
                        account.AddNotify(contract);
                    }
                    // Dealer mode forwards EncryptedBody to each collected account as a redirect.
                    // Gateway mode sends a PriceSettingUpdate instead.
                    if (accounts.Count > 0)
                    {
                        foreach (FxServerAccountInfo item in accounts)
                        {
                            if (bDealerMode)
                            {
                                item.AddNotify(UpdateMessage.UpdateType.RedirectMessage, string.Empty, string.Empty, string.Empty, EncryptedBody);
                            }
                            else
                            {
                                item.AddNotify(UpdateMessage.UpdateType.PriceSettingUpdate, string.Empty, string.Empty, string.Empty, null);
                            }
                        }
                    }
                }
                else
                {
                    // Logged when the count is missing a number or is zero or negative.
                    _logger.Log(NLog.LogLevel.Error, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(41088), countText));
                }
            }
            else
            {
                // Without a count field, no entry is read.
                _logger.Log(NLog.LogLevel.Error, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(41196), DecryptedBody));
            }
        }
    }
}
