/*
 * Turns the key/value content of a server response into account updates for executed-order
 * messages, order-completion messages and price-stream quotes. Each handler reads from
 * ContentPairs, where per-item keys carry a 1-based index suffix such as "orderref3", finds the
 * owning FxServerAccountInfo in the dictionary passed in, changes that account's collections and
 * queues notifications on it. The executed-order handler gathers every account it touches and
 * notifies each one once after all blocks are read; in dealer mode it forwards this whole response
 * to those accounts without building orders. Parse errors are logged together with DecryptedBody
 * rather than rethrown. Price updates run inside a lock on gun94wiop1.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.IO;
using NLog;
using ixroRo;
using System.Runtime.CompilerServices;
using FxServerCryptoCS;
namespace FxServerAdapter
{
    public partial class FxResponse
    {
        /// <summary>
        /// Reads a batch of executed-order blocks, creates or updates entries in each account's
        /// ExecutedOrders and queues one notification per block and one per affected account. The
        /// attribute stops the JIT from inlining this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessOrderMessage(ConcurrentDictionary<string, FxServerAccountInfo> accounts)
        {
            // Without a messagecount key the method returns without doing anything, including
            // sending no account notifications.
            if (ContentPairs.ContainsKey("messagecount"))
            {
                // Despite the variable name, this holds the block count text, not an account
                // reference.
                String account = ContentPairs["messagecount"];
                // Keyed by accountRef, so each account is notified once however many blocks name
                // it; blocks for accounts A, A and B produce two notifications.
                ConcurrentDictionary<string, FxServerAccountInfo> AffectedAccounts = new ConcurrentDictionary<string, FxServerAccountInfo>();
                // A failure outside the per-block try, such as a non-numeric count, lands in the
                // outer catch, and the notification loop below still runs for whatever accounts
                // were collected.
                try
                {
                    // int.Parse throws on non-numeric or out-of-range text, which sends control to
                    // the outer catch.
                    int MessCountInt = int.Parse(account);
                    // A count of zero or less skips block parsing and falls to the single
                    // accountref/clientref branch.
                    if (MessCountInt > 0)
                    {
                        int MessIndex;
                        // Indices run from 1 to the count inclusive; a count of 2 reads keys
                        // ending in 1 and 2.
                        for (MessIndex = 1; MessIndex <= MessCountInt; MessIndex++)
                        {
                            // Each block has its own try, so one malformed block is logged and the
                            // loop moves on to the next index.
                            try
                            {
                                string strPrice;
                                // 定义基本变量
                                var accountRef = string.Empty;
                                // Each field starts at a default and is replaced only if its
                                // indexed key is present.
                                var orderRef = string.Empty;
                                var orderTransactRef = string.Empty;
                                var contractName = string.Empty;
                                var buySell = string.Empty;
                                // The time fields default to the moment the block is processed
                                // when their keys are absent.
                                var requestTime = DateTime.Now;
                                var executionTime = DateTime.Now;
                                var requestedPrice = string.Empty;
                                var requestedAmount = string.Empty;

                                var orderType = FxServerOrder.OrderType.Normal;
                                var goodTillType = FxServerOrder.OrderGoodTillType.Friday;
                                var goodTillTime = DateTime.Now;
                                var orderStatus = string.Empty;
                                var comment = string.Empty;
                                var contractSize = string.Empty;
                                var liquidationMethod = string.Empty;
                                var liquidationRef = string.Empty;
                                var linkedOrderRef = string.Empty;
                                var symbol = string.Empty;
                                var totalDealAmount = string.Empty;
                                var dealType = string.Empty;
                                var applicationType = string.Empty;
                                // Defaults to "0" so the int.Parse of TrailingStopPips succeeds
                                // when the key is missing; the empty-string defaults of
                                // requestedPrice, requestedAmount, totalDealAmount and dealPrice
                                // make their double.Parse calls throw, so those keys are in effect
                                // required for an update.
                                var trailingStopPips = "0";
                                var dealPrice = string.Empty;
                                var dealRef = string.Empty;

                                var liquidationPrice = string.Empty;

                                //oco
                                var ocoLimitPrice = 0.0;
                                var ocoLimitGoodTillType = FxServerOrder.OrderGoodTillType.Friday;
                                var ocoStopPrice = 0.0;
                                var ocoStopGoodTillType = FxServerOrder.OrderGoodTillType.Friday;
                                var ocoRef = string.Empty;
                                var executionPrice = 0.0;

                                // Builds the indexed key for this block, e.g. "accountref2" when
                                // MessIndex is 2.
                                string key = $"accountref{MessIndex}";
                                if (ContentPairs.ContainsKey(key))
                                {
                                    accountRef = ContentPairs[key];
                                }
                                FxServerAccountInfo affectedAccount = null;
                                // A block whose account is not in the dictionary is logged and
                                // skipped, and its account is not added to AffectedAccounts.
                                if (accounts.ContainsKey(accountRef))
                                {
                                    affectedAccount = accounts[accountRef];
                                }
                                else
                                {
                                    _logger.Log(LogLevel.Error, $"Cannot get the corresponding account[{accountRef}] of the message block");
                                    continue;
                                }
                                // The account is recorded before the dealer-mode check so that
                                // dealer mode still forwards the response to it.
                                if (!AffectedAccounts.ContainsKey(accountRef))
                                {
                                    AffectedAccounts.TryAdd(accountRef, affectedAccount);
                                }
                                // In dealer mode only the set of affected accounts is built; no
                                // order fields are read.
                                if (bDealerMode)
                                {
                                    continue;
                                }
                                // All further fields are read only when executiontime is present;
                                // otherwise orderStatus stays empty, the update branch below still
                                // runs, and double.Parse of the empty requestedPrice throws, so
                                // the block is logged.
                                key = $"executiontime{MessIndex}";
                                if (ContentPairs.ContainsKey(key))
                                {
                                    // DateTime.Parse uses the current culture and throws on
                                    // unrecognised text, ending this block in the catch.
                                    executionTime = DateTime.Parse(ContentPairs[key]);
                                    key = $"orderstatus{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        orderStatus = ContentPairs[key];
                                    }
                                    key = $"orderref{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        orderRef = ContentPairs[key];
                                    }
                                    key = $"ordertransactionref{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        orderTransactRef = ContentPairs[key];
                                    }
                                    key = $"contractname{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        contractName = ContentPairs[key];
                                    }
                                    key = $"buysell{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        buySell = ContentPairs[key];
                                    }
                                    key = $"time{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        requestTime = DateTime.Parse(ContentPairs[key]);
                                    }
                                    key = $"requestedprice{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        requestedPrice = ContentPairs[key];
                                    }
                                    key = $"requestedamount{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        requestedAmount = ContentPairs[key];
                                    }
                                    // Code "1" maps to Limit and "2" to Stop; any other value
                                    // leaves the Normal default.
                                    key = $"ordertype{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        if (ContentPairs[key].Equals("1"))
                                        {
                                            orderType = FxServerOrder.OrderType.Limit;
                                        }
                                        else if (ContentPairs[key].Equals("2"))
                                        {
                                            orderType = FxServerOrder.OrderType.Stop;
                                        }
                                    }
                                    // Code "1" maps to Friday, "2" to Cancel and "3" to Today; any
                                    // other value leaves the Friday default.
                                    key = $"ordergoodtilltype{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        if (ContentPairs[key].Equals("1"))
                                        {
                                            goodTillType = FxServerOrder.OrderGoodTillType.Friday;
                                        }
                                        else if (ContentPairs[key].Equals("2"))
                                        {
                                            goodTillType = FxServerOrder.OrderGoodTillType.Cancel;
                                        }
                                        else if (ContentPairs[key].Equals("3"))
                                        {
                                            goodTillType = FxServerOrder.OrderGoodTillType.Today;
                                        }
                                    }
                                    key = $"ordergoodtilltime{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        goodTillTime = DateTime.Parse(ContentPairs[key]);
                                    }
                                    key = $"liquidationprice{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        liquidationPrice = ContentPairs[key];
                                    }
                                    key = $"symbol{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        symbol = ContentPairs[key];
                                    }
                                    key = $"contractsize{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        contractSize = ContentPairs[key];
                                    }
                                    key = $"liquidationmethod{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        liquidationMethod = ContentPairs[key];
                                    }
                                    key = $"ocoref{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        ocoRef = ContentPairs[key];
                                    }
                                    key = $"linkedorderref{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        linkedOrderRef = ContentPairs[key];
                                    }
                                    key = $"liquidationorderref{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        liquidationRef = ContentPairs[key];
                                    }
                                    key = $"trailingstoppips{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        trailingStopPips = ContentPairs[key];
                                    }
                                    key = $"dealprice{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        dealPrice = ContentPairs[key];
                                    }
                                    key = $"totaldealamount{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        totalDealAmount = ContentPairs[key];
                                    }
                                    key = $"dealref{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        dealRef = ContentPairs[key];
                                    }
                                    key = $"applicationtype{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        applicationType = ContentPairs[key];
                                    }
                                    key = $"dealtype{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        dealType = ContentPairs[key];
                                    }
                                    key = $"ocolimitgoodtilltime{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        double.TryParse(ContentPairs[key], out ocoLimitPrice);
                                    }
                                    // Same code mapping as ordergoodtilltype, with Friday kept for
                                    // unknown codes.
                                    key = $"ocolimitgoodtilltype{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        if (ContentPairs[key].Equals("1"))
                                        {
                                            ocoLimitGoodTillType = FxServerOrder.OrderGoodTillType.Friday;
                                        }
                                        else if (ContentPairs[key].Equals("2"))
                                        {
                                            ocoLimitGoodTillType = FxServerOrder.OrderGoodTillType.Cancel;
                                        }
                                        else if (ContentPairs[key].Equals("3"))
                                        {
                                            ocoLimitGoodTillType = FxServerOrder.OrderGoodTillType.Today;
                                        }
                                    }
                                    key = $"ocostopgoodtilltime{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        double.TryParse(ContentPairs[key], out ocoStopPrice);
                                    }
                                    // Same code mapping again, applied to the stop side of the
                                    // pair.
                                    key = $"ocostopgoodtilltype{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        if (ContentPairs[key].Equals("1"))
                                        {
                                            ocoStopGoodTillType = FxServerOrder.OrderGoodTillType.Friday;
                                        }
                                        else if (ContentPairs[key].Equals("2"))
                                        {
                                            ocoStopGoodTillType = FxServerOrder.OrderGoodTillType.Cancel;
                                        }
                                        else if (ContentPairs[key].Equals("3"))
                                        {
                                            ocoStopGoodTillType = FxServerOrder.OrderGoodTillType.Today;
                                        }
                                    }
                                    key = $"ordercomment{MessIndex}";
                                    if (ContentPairs.ContainsKey(key))
                                    {
                                        comment = ContentPairs[key];
                                    }
                                    key = $"executionprice{MessIndex}";
                                    // TryGetValue and TryParse together mean a missing or
                                    // unparsable executionprice leaves 0.0 instead of failing the
                                    // block.
                                    if (ContentPairs.TryGetValue(key, out strPrice))
                                    {
                                        double.TryParse(strPrice, out executionPrice);
                                    }
                                }
                                // Stays null when the status is "996", and that null is what the
                                // notification below receives.
                                FxServerOrder executed = null;
                                bool bIsNew;
                                // Status "996" skips creating or updating any ExecutedOrders
                                // entry; any other status, including an empty one, goes through
                                // the update.
                                if (!orderStatus.Equals("996"))
                                {
                                    bIsNew = false;
                                    // An existing order is updated in place, so several blocks
                                    // with the same orderRef overwrite its fields and each append
                                    // a deal to the same object.
                                    if (affectedAccount.ExecutedOrders.ContainsKey(orderRef))
                                    {
                                        executed = affectedAccount.ExecutedOrders[orderRef];
                                    }
                                    else
                                    {
                                        executed = new FxServerOrder();
                                        bIsNew = true;
                                    }
                                    executed.ContractName = contractName;
                                    executed.ServerOrderRef = orderRef;
                                    // double.Parse throws on empty or non-numeric text, failing
                                    // the block after earlier fields on an existing order have
                                    // already been overwritten.
                                    executed.request.RequestedPrice = double.Parse(requestedPrice);
                                    executed.request.RequestedAmount = double.Parse(requestedAmount);
                                    executed.request.time = requestTime;
                                    // "1" gives B, "2" gives S and anything else, including an
                                    // empty value, gives Unknown.
                                    executed.BuySell = buySell.Equals("1") ? FxServerOrder.BuySellType.B : buySell.Equals("2") ? FxServerOrder.BuySellType.S : FxServerOrder.BuySellType.Unknown;
                                    // TryParse writes straight into the field, so unparsable or
                                    // missing text sets ContractSize to 0.
                                    double.TryParse(contractSize, out executed.ContractSize);
                                    executed.LiquidationMethod = liquidationMethod;

                                    executed.GoodTill = goodTillType;
                                    executed.Order_Type = orderType;

                                    executed.TotalDealAmount = double.Parse(totalDealAmount);
                                    // The status is set to Complete whatever the orderStatus text
                                    // was, apart from the "996" case skipped above.
                                    executed.status = FxServerOrder.OrderStatus.Complete;

                                    executed.DealType = dealType;
                                    executed.ApplicationType = applicationType;

                                    executed.OcoLimitPrice = ocoLimitPrice;
                                    executed.OcoLimitGoodTill = ocoLimitGoodTillType;

                                    executed.OcoStopPrice = ocoStopPrice;
                                    executed.OcoStopGoodTill = ocoStopGoodTillType;

                                    executed.LiquidationRef = liquidationRef;
                                    executed.TrailingStopPips = int.Parse(trailingStopPips);

                                    executed.Comment = comment;
                                    executed.ExecutionPrice = executionPrice;
                                    // Uses the tradable contract's symbol when the account knows
                                    // the contract name, otherwise the contract name itself
                                    // becomes the symbol.
                                    if (affectedAccount.TradableContracts.ContainsKey(contractName))
                                    {
                                        executed.Symbol = affectedAccount.TradableContracts[contractName].symbol;
                                    }
                                    else
                                    {
                                        executed.Symbol = contractName;
                                    }
                                    // An order present in AcceptedOrders keeps its OrderID and is
                                    // removed from that collection, moving it into the executed
                                    // set; otherwise orderRef doubles as OrderID.
                                    if (affectedAccount.AcceptedOrders.ContainsKey(orderRef))
                                    {
                                        executed.OrderID = affectedAccount.AcceptedOrders[orderRef].OrderID;
                                        _ = affectedAccount.AcceptedOrders.TryRemove(orderRef, out FxServerOrder ignored);
                                    }
                                    else
                                    {
                                        executed.OrderID = orderRef;
                                    }
                                    // Each block appends exactly one deal, whose amount is the
                                    // block's totaldealamount and whose price is its dealprice.
                                    var deal = new SuccessfulDeal();
                                    deal.DealRef = dealRef;
                                    deal.time = executionTime;
                                    deal.DealAmount = double.Parse(totalDealAmount);
                                    deal.DealPrice = double.Parse(dealPrice);
                                    executed.deals.Add(deal);
                                    // OCO references are appended without checking for duplicates,
                                    // so repeated blocks carrying the same ocoRef add it again.
                                    if (!string.IsNullOrEmpty(ocoRef))
                                    {
                                        executed.OCORefs.Add(ocoRef);
                                    }
                                    // A new order enters ExecutedOrders only after every field and
                                    // its deal are set; TryAdd's result is discarded, so if the
                                    // key appears meanwhile the new object is dropped.
                                    if (bIsNew)
                                    {
                                        _ = affectedAccount.ExecutedOrders.TryAdd(orderRef, executed);
                                    }

                                }

                                // Sent for every block that reaches this point, including "996"
                                // blocks where the order is null.
                                affectedAccount.AddOrderNotify(UpdateMessage.UpdateType.SingleExecutedOrderUpdate, executed);

                                var orderdetails = new StringBuilder();
                                // 添加必要的参数
                                orderdetails.Append($"orderRef[{orderRef}],accountRef[{accountRef}],orderTransactRef[{orderTransactRef}],orderStatus[{orderStatus}],")
                              .Append($"contractName[{contractName}],buySell[{buySell}],requestTime[{requestTime}],requestedPrice[{requestedPrice}],")
                              .Append($"requestedAmount[{requestedAmount}],orderType[{orderType}],goodTillType[{goodTillType}],")
                              .Append($"liquidationPrice[{liquidationPrice}],liquidationPrice[{liquidationPrice}],")
                              .Append($"contractSize[{contractSize}],liquidationMethod[{liquidationMethod}],ocoRef[{ocoRef}],linkedOrderRef[{linkedOrderRef}],")
                              .Append($"liquidationRef[{liquidationRef}],trailingStopPips[{trailingStopPips}],goodTillTime[{goodTillTime}],executionTime[{executionTime}],")
                              .Append($"dealPrice[{dealPrice}],totalDealAmount[{totalDealAmount}],dealRef[{dealRef}],")
                              .Append($"ocoLimitPrice[{ocoLimitPrice}],ocoStopPrice[{ocoStopPrice}],comment[{comment}]");
                            }
                            catch (Exception exException)
                            {
                                // The log carries the whole decrypted body, not just the failing
                                // block, so the block index has to be found from the content.
                                _logger.Log(LogLevel.Error, exException, $"Cannot get the order transaction detail from block[{DecryptedBody}]");
                            }
                        }
                    }
                    else if (ContentPairs.ContainsKey("accountref") || ContentPairs.ContainsKey("clientref"))
                    {
                        // accountref wins when both keys are present; clientref is used only when
                        // accountref is absent.
                        string accountRef = ContentPairs.ContainsKey("accountref") ? ContentPairs["accountref"] : ContentPairs["clientref"];
                        // An unknown account here is ignored without logging, unlike the per-block
                        // path.
                        if (accounts.ContainsKey(accountRef))
                        {
                            FxServerAccountInfo affectedAccount = accounts[accountRef];
                            if (!AffectedAccounts.ContainsKey(accountRef))
                            {
                                AffectedAccounts.TryAdd(accountRef, affectedAccount);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Catches failures outside the per-block handler; execution continues to the
                    // notifications below.
                    _logger.Log(LogLevel.Error, exception, $"Cannot get the order transaction detail from block[{DecryptedBody}]");
                }
                // Runs even after an exception above, notifying whatever accounts were gathered
                // before it.
                if (bDealerMode)
                {
                    foreach (FxServerAccountInfo aAccount in AffectedAccounts.Values)
                    {
                        // The whole response object is handed to each affected account rather than
                        // parsed orders.
                        aAccount.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                    }
                }
                else
                {
                    // Outside dealer mode each affected account gets a single ExecutedOrderUpdate
                    // with empty arguments, after all of its per-block notifications.
                    foreach (FxServerAccountInfo aAccount in AffectedAccounts.Values)
                    {
                        // 通知更新事件
                        aAccount.AddNotify(UpdateMessage.UpdateType.ExecutedOrderUpdate, "", "", "", null);
                    }
                }
            }
        }
        /// <summary>
        /// Handles a single order-completion message whose keys have no index suffix: it needs
        /// clientref to find the account, passes any orderstatus to UpdatePositions, and queues an
        /// order-to-deal link when both server references are present. The attribute stops the JIT
        /// from inlining this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessOrderCompletionMessage(ConcurrentDictionary<string, FxServerAccountInfo> accounts)
        {
            if (ContentPairs.ContainsKey("clientref"))
            {
                String account = ContentPairs["clientref"];
                FxServerAccountInfo affectedAccount = null;
                // An unknown client reference is logged and ends processing, so neither the status
                // update nor the link notification happens.
                if (accounts.ContainsKey(account))
                {
                    affectedAccount = accounts[account];
                }
                else
                {
                    _logger.Log(LogLevel.Error, $"Cannot get the corresponding account[{account}] of the message block");
                    return;
                }
                if (ContentPairs.ContainsKey("orderstatus"))
                {
                    // Passes the raw status text with an empty string and null for the remaining
                    // arguments.
                    UpdatePositions(affectedAccount, ContentPairs["orderstatus"], string.Empty, null);
                }
                // Both references are needed; a message carrying only one of them produces no link
                // notification.
                if (ContentPairs.ContainsKey("orderserverref") && ContentPairs.ContainsKey("dealserverref"))
                {
                    String orderRef = ContentPairs["orderserverref"];
                    String dealRef = ContentPairs["dealserverref"];
                    var orderDealLink = new OrderDealLink
                    {
                        OrderServerRef = orderRef,
                        DealServerRef = dealRef
                    };
                    affectedAccount.AddOrderDealLinkNotify(UpdateMessage.UpdateType.OrderExecuted, orderDealLink);
                }
            }
        }
        /// <summary>
        /// Reads messagecount quotes from indexed keys, copies their prices onto matching tradable
        /// contracts of the account and queues a quote notification for each. The attribute stops
        /// the JIT from inlining this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessPriceStream(FxServerAccountInfo account)
        {
            // Called before any parsing, so it runs even when the message turns out to be
            // malformed.
            DumpPriceUpdate("m_slLastPriceMessage");
            try
            {
                // A missing messagecount key throws KeyNotFoundException and no quotes are
                // processed.
                var quotesCount = int.Parse(ContentPairs["messagecount"]);
                // The whole batch runs under one lock, so other code taking gun94wiop1 never sees
                // a batch half applied to the contracts.
                lock (gun94wiop1)
                {
                    for (int i = 1; i <= quotesCount; i++)
                    {
                        // ask, bid, contractref and timestamp are required; a missing or bad one
                        // throws and stops the rest of the batch, while quotes already notified
                        // stay sent.
                        var quote = new Quote
                        {
                            Ask = double.Parse(ContentPairs["ask" + i]),
                            Bid = double.Parse(ContentPairs["bid" + i]),
                            High = null,
                            Low = null,
                            ContractName = ContentPairs["contractref" + i].Trim(),
                            PriceTag = ContentPairs["timestamp" + i].Trim(),
                        };
                        // The timestamp is split at its first underscore: "123_ab" gives PriceTag
                        // "123" and QuoteID "ab"; without an underscore QuoteID is left unset.
                        var sepindex = quote.PriceTag.IndexOf("_");
                        if (sepindex > -1)
                        {
                            quote.QuoteID = quote.PriceTag.Substring(sepindex + 1);
                            quote.PriceTag = quote.PriceTag.Substring(0, sepindex);
                        }
                        // High and Low come from the bid-side keys; the ask-side extremes go to
                        // AskHigh and AskLow.
                        if (ContentPairs.ContainsKey("bidhigh" + i))
                        {
                            quote.High = double.Parse(ContentPairs["bidhigh" + i]);
                        }
                        if (ContentPairs.ContainsKey("bidlow" + i))
                        {
                            quote.Low = double.Parse(ContentPairs["bidlow" + i]);
                        }
                        if (ContentPairs.ContainsKey("askhigh" + i))
                        {
                            quote.AskHigh = double.Parse(ContentPairs["askhigh" + i]);
                        }
                        if (ContentPairs.ContainsKey("asklow" + i))
                        {
                            quote.AskLow = double.Parse(ContentPairs["asklow" + i]);
                        }

                        //update contract info
                        Contract c = null;
                        // Quotes for contracts the account does not trade are still notified but
                        // change no contract.
                        if (account.TradableContracts.ContainsKey(quote.ContractName))
                        {
                            c = account.TradableContracts[quote.ContractName];
                            c.bid = quote.Bid;
                            c.ask = quote.Ask;
                            // The null-coalescing keeps the contract's previous high or low when
                            // this quote did not carry that value.
                            c.bidhigh = quote.High ?? c.bidhigh;
                            c.bidlow = quote.Low ?? c.bidlow;
                            c.askhigh = quote.AskHigh ?? c.askhigh;
                            c.asklow = quote.AskLow ?? c.asklow;
                            c.PriceTag = quote.PriceTag;
                            // QuoteID is always overwritten, so a timestamp without an underscore
                            // replaces a previous ID with the quote's unset value.
                            c.QuoteID = quote.QuoteID;
                        }
                        //send update notification event
                        account.AddQuoteNotify(quote);
                    }
                }
            }
            catch (Exception exception)
            {
                // The error is logged with the full decrypted body, and the message is dumped a
                // second time under the same label.
                _logger.Log(LogLevel.Error, exception, $"Cannot get the Price Stream from block[{DecryptedBody}]");
                Dump("m_slLastPriceMessage");
            }
        }
    }
}
