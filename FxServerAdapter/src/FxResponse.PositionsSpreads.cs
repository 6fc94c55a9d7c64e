/*
 * Applies index-suffixed key/value pairs from a decoded server response, held in ContentPairs, to
 * per-account state. InsertReplacePos reads the fields for one position index i. It then either
 * creates or updates that position in the account's Positions map under a lock, or removes it, and
 * queues an update or delete notification. SpreadUpdateResponseHandler finds the account named by
 * LogonUID and runs UpdateAccountInfo, which walks contract indexes 1..N and copies spread, pip,
 * lot and depth settings onto the account's tradable contracts with one notification each. The
 * handler then sets the account's spread-update event and, in dealer mode, redirects the response.
 */
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace FxServerAdapter
{
    public partial class FxResponse
    {
        /// <summary>
        /// Reads every field of position number i by appending i to each key name; for example, i =
        /// 3 reads PosNum3, Login3, OpenPrice3 and so on. PosNum{i} gates the rest: when it is
        /// absent, no other key is read and the method only logs that processing was ignored. A
        /// Login{i} value of "D" removes the position instead of updating it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InsertReplacePos(int i, FxServerAccountInfo accinfo)
        {
            // num is reused as the key buffer for every lookup below; this first key gives the
            // server position reference that indexes the account's Positions map.
            string num = string.Format("PosNum{0}", i);

            string serverpos = String.Empty;
            string symbol = String.Empty;
            string login = String.Empty;
            string contractname = String.Empty;
            string buysell = String.Empty;
            string tm = String.Empty;
            string posrefWithoutMC = String.Empty;
            string open = String.Empty;
            string orgPrice = String.Empty;
            string initmarginratio = String.Empty;
            string openlot = String.Empty;
            string orgLotref = String.Empty;
            string commission = String.Empty;
            string interest = String.Empty;
            string contractsize = String.Empty;
            string dealtype = String.Empty;
            string apptype = String.Empty;
            string newposmargin = String.Empty;
            string hedgeposmargin = String.Empty;
            string accountRef = String.Empty;

            // otime defaults to the local current time, so a position with no Date key is stamped
            // with the moment of processing.
            DateTime otime = DateTime.Now;
            DateTime settleTime = DateTime.Now;
            String remark = String.Empty;
            String placeholder = String.Empty;

            // These four stay null rather than empty when their keys are missing, so an update
            // without them sets the matching position fields to null.
            String appID = null;
            String pType = null;
            String misc = null;
            String npr = null;

            if (ContentPairs.ContainsKey(num))
            {
                serverpos = ContentPairs[num];

                num = string.Format("Login{0}",i);
                if (ContentPairs.ContainsKey(num))
                    login = ContentPairs[num];

                num = string.Format("Symbol{0}",i);
                if (ContentPairs.ContainsKey(num))
                    symbol = ContentPairs[num];

                num = string.Format("ContractName{0}", i);
                if (ContentPairs.ContainsKey(num))
                    contractname = ContentPairs[num];

                num = string.Format("BuySell{0}", i);
                if (ContentPairs.ContainsKey(num))
                    buysell = ContentPairs[num];

                num = string.Format("Date{0}", i);
                if (ContentPairs.ContainsKey(num))
                {
                    tm = ContentPairs[num];
                    // DateTime.Parse runs outside any try block, so a malformed Date value throws
                    // to the caller before any position is touched.
                    otime = DateTime.Parse(tm);
                }

                num = string.Format("Pos_ref_no{0}",i);
                if (ContentPairs.ContainsKey(num))
                    posrefWithoutMC = ContentPairs[num];

                num = string.Format("OpenPrice{0}",i);
                if (ContentPairs.ContainsKey(num))
                    open = ContentPairs[num];

                num = string.Format("OrgPrice{0}", i);
                if (ContentPairs.ContainsKey(num))
                    orgPrice = ContentPairs[num];

                num = string.Format("Init_Margin_Ratio{0}", i);
                if (ContentPairs.ContainsKey(num))
                    initmarginratio = ContentPairs[num];

                num = string.Format("OpenLot{0}",i);
                if (ContentPairs.ContainsKey(num))
                    openlot = ContentPairs[num];

                num = string.Format("OrgLot_ref{0}",i);
                if (ContentPairs.ContainsKey(num))
                {
                    orgLotref = ContentPairs[num];
                    // OrgLot_ref is parsed as a date; a malformed value throws out of the method
                    // in the same way.
                    settleTime = DateTime.Parse(orgLotref);
                }

                num = string.Format("Commission{0}",i);
                if (ContentPairs.ContainsKey(num))
                    commission = ContentPairs[num];

                num = string.Format("Interest{0}",i);
                if (ContentPairs.ContainsKey(num))
                    interest = ContentPairs[num];

                num = string.Format("ContractRate{0}",i);
                // The ContractRate key supplies the value later stored as the position's
                // ContractSize.
                if (ContentPairs.ContainsKey(num))
                    contractsize = ContentPairs[num];

                num = string.Format("PL{0}",i);
                if (ContentPairs.ContainsKey(num))
                    placeholder = ContentPairs[num];

                num = string.Format("DealType{0}",i);
                if (ContentPairs.ContainsKey(num))
                    dealtype = ContentPairs[num];

                num = string.Format("ApplicationType{0}",i);
                if (ContentPairs.ContainsKey(num))
                    apptype = ContentPairs[num];

                num = string.Format("NPR{0}", i);
                if (ContentPairs.ContainsKey(num))
                {
                    // The NPR value feeds both the position's remark and its npr field.
                    remark = ContentPairs[num];
                    npr = remark;
                }

                num = string.Format("OpenMarginChg{0}", i);
                if (ContentPairs.ContainsKey(num))
                {
                    newposmargin = ContentPairs[num];
                }

                num = string.Format("NewMarginChg{0}", i);
                if (ContentPairs.ContainsKey(num))
                {
                    hedgeposmargin = ContentPairs[num];
                }

                num = string.Format("cus_ref{0}", i);
                if (ContentPairs.ContainsKey(num))
                {
                    appID = ContentPairs[num];
                }

                num = string.Format("PosRMK_other{0}", i);
                if (ContentPairs.ContainsKey(num))
                {
                    pType = ContentPairs[num];
                }

                num = string.Format("InsertTokenCommissionInfo{0}", i);
                if (ContentPairs.ContainsKey(num))
                {
                    misc = ContentPairs[num];
                }

                num = string.Format("AccountRef{0}", i);
                if (ContentPairs.ContainsKey(num))
                {
                    accountRef = ContentPairs[num];
                }
            }

            // An empty reference, from either a missing PosNum key or an empty value, skips both
            // the update and the removal.
            if (!String.IsNullOrEmpty(serverpos))
            {
                FxServerPosition pos = null;
                // Any Login value other than exactly "D" (ordinal, case-sensitive Equals),
                // including an empty one, takes the insert/replace path.
                if (!login.Equals("D"))
                {
                    // Locking the Positions object serializes this find-or-create-then-add
                    // sequence with other code that locks the same object; the removal branch
                    // below does not take this lock. Monitor.Exit follows a catch that handles
                    // every exception, so the lock is also released after a failed parse.
                    Monitor.Enter(accinfo.Positions);

                    try
                    {
                        bool bAddNew = false;
                        // A missing OpenPrice or OpenLot leaves an empty string that Double.Parse
                        // rejects, so the catch logs the body and no notification is queued.
                        // OrgPrice alone is optional: its fallback 0 is never applied, because the
                        // assignment below uses the same emptiness check.
                        double newPrice = Double.Parse(open);
                        double newOrigPrice = orgPrice != String.Empty ? Double.Parse(orgPrice) : 0;
                        double newAmount = Double.Parse(openlot);
                        if (accinfo.Positions.ContainsKey(serverpos))
                        {
                            pos=accinfo.Positions[serverpos];
                        }
                        else
                        {
                            // A new position is added to the map only after all its fields are
                            // set, whereas an existing one is changed in place while it stays in
                            // the map.
                            bAddNew = true;
                            pos = new FxServerPosition();
                        }

                        pos.ServerPositionRef = serverpos;
                        pos.AccountId = accountRef;
                        pos.ContractName = contractname;
                        // Only "B", in any case, maps to buy; every other value, including an
                        // empty BuySell, becomes sell.
                        if (buysell.Equals("B", StringComparison.OrdinalIgnoreCase))
                        {
                            pos.BuySell = FxServerOrder.BuySellType.B;
                        }
                        else
                        {
                            pos.BuySell = FxServerOrder.BuySellType.S;
                        }

                        // OpenPrice, OrgPrice and OpenLot were parsed above, before any field was
                        // changed, so a malformed value leaves the position untouched and, if it
                        // is new, never added.
                        pos.Price = newPrice;
                        // Without an OrgPrice key, an existing position keeps its previous
                        // OrigPrice and a new one keeps the default.
                        if (orgPrice != String.Empty)
                        {
                          pos.OrigPrice = newOrigPrice;
                        }
                        pos.Amount = newAmount;

                        // TryParse writes 0 into the field when the text is empty or malformed. A
                        // missing Commission, ContractRate, margin or ratio key therefore resets
                        // that field to 0 instead of keeping the old value.
                        Double.TryParse(commission, out pos.Commission);

                        Double.TryParse(contractsize, out pos.ContractSize);
                        // Interest is stored as the raw string, with no numeric check.
                        pos.Interest = interest;
                        Double.TryParse(newposmargin, out pos.NewPositionMargin);
                        Double.TryParse(hedgeposmargin, out pos.HedgePositionMargin);
                        Double.TryParse(initmarginratio, out pos.InitMarginRatio);

                        pos.time = otime;

                        pos.DealType = dealtype;
                        pos.ApplicationType = apptype;

                        pos.NewPoistionRemark = remark;

                        pos.appid = appID;
                        pos.ptype = pType;
                        pos.miscinfo = misc;
                        pos.npr = npr;

                        // Symbol comes from the account's contract table, not from the Symbol key
                        // read above. If contractname is not tradable, Symbol is left as it was:
                        // the prior value on an existing position, the default on a new one.
                        if (accinfo.TradableContracts.ContainsKey(contractname))
                        {
                            pos.Symbol = accinfo.TradableContracts[contractname].symbol;
                        }
                        if (bAddNew)
                            accinfo.Positions.TryAdd(serverpos, pos);

                        // The update notification carries only serverpos, not the position object,
                        // and is queued for both new and replaced positions.
                        accinfo.AddNotify(UpdateMessage.UpdateType.SinglePositionUpdate, serverpos, "", "", null);
                    }
                    catch (Exception ex)
                    {
                        // The log includes the whole decrypted body, so the field values that
                        // failed to parse can be seen.
                        _logger.Log(LogLevel.Error, ex, "InsertReplacePos {0}",this.DecryptedBody);
                        
                    }

                    Monitor.Exit(accinfo.Positions);
                }
                else
                {
                    // Removal runs without the Monitor lock. The out value, which TryRemove sets
                    // to null when the reference is not in the map, is passed as it is to the
                    // delete notification.
                    accinfo.Positions.TryRemove(serverpos, out pos);
                    accinfo.AddPositionNotify(UpdateMessage.UpdateType.SinglePositionDelete, pos);
                }
            }
            else
            {
                _logger.Log(LogLevel.Error, String.Format("Position Processing ignored "));
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("InsertReplacePos: posref ")
                .Append(serverpos)
                .Append(" Account: ")
                .Append(accinfo.Login)
                .Append(" symbol: ")
                .Append(symbol)
                .Append(" Login: ")
                .Append(login)
                .Append(" contractname: ")
                .Append(contractname)
                .Append(" buy/sell: ")
                .Append(buysell)
                .Append(" time: ")
                .Append(tm)
                .Append(" price: ")
                .Append(open)
                .Append(" init_margin_ratio: ")
                .Append(initmarginratio)
                .Append(" open lot: ")
                .Append(openlot)
                .Append(" orgLotRef: ")
                .Append(orgLotref)
                .Append(" commission: ")
                .Append(commission)
                .Append(" interest: ")
                .Append(interest)
                .Append(" contract size: ")
                .Append(contractsize)
                .Append(" PL: ")
                .Append(placeholder)
                .Append(" NewPos margin: ")
                .Append(newposmargin)
                .Append(" HedgePos margin: ")
                .Append(hedgeposmargin)
                .Append(" appID: ")
                .Append(appID??"empty")
                .Append(" ptype: ")
                .Append(pType??"empty")
                .Append(" misc: ")
                .Append(misc??"empty")
                .Append(" npr: ")
                .Append(npr??"empty");
        }

        /// <summary>
        /// Passes its argument straight to RefreshLoginAuth. The parameter is a dictionary of
        /// FxServerAccountInfo values, the same type SpreadUpdateResponseHandler receives as
        /// accounts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogonResponseHandler(ConcurrentDictionary<string, FxServerAccountInfo> TradableContracts)
        {
            RefreshLoginAuth(TradableContracts);
        }

        /// <summary>
        /// Looks up the account by the LogonUID value. An unknown login is ignored without logging,
        /// while a missing LogonUID key is logged with the body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SpreadUpdateResponseHandler(ConcurrentDictionary<string, FxServerAccountInfo> accounts)
        {
            if (ContentPairs.ContainsKey("LogonUID"))
            {
                String login = ContentPairs["LogonUID"];

                if (accounts.ContainsKey(login))
                {
                    FxServerAccountInfo accinfo = accounts[login];
                    // Contract settings are applied before the event is set, so any thread waiting
                    // on OXGatewayAccountSpreadUpdateEvent is released only after the new values
                    // are in place.
                    UpdateAccountInfo(accinfo);
                    accinfo.OXGatewayAccountSpreadUpdateEvent.Set();

                    // In dealer mode, the whole response object is also queued for that account as
                    // a RedirectMessage; without a matching account, nothing is redirected.
                    if (bDealerMode)
                    {
                        accinfo.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                        return;
                    }
                }
            }
            else
            {
                _logger.Log(LogLevel.Error, String.Format("OXGATEWAY_ACCOUNT_SPREAD_UPDATE without login {0}", DecryptedBody));
            }
        }

        /// <summary>
        /// The contract count comes from PCC, or from TradeContract when PCC is absent, so PCC wins
        /// if both are present. int.Parse throws on a non-numeric count, before any contract is
        /// changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAccountInfo(FxServerAccountInfo o)
        {
            if (ContentPairs.ContainsKey("PCC") || ContentPairs.ContainsKey("TradeContract"))
            {
                string numcontracts = ContentPairs.ContainsKey("PCC")? ContentPairs["PCC"]: ContentPairs["TradeContract"];
                int len = int.Parse(numcontracts);
                // Indexes are 1-based and inclusive: a count of 3 reads Symbol1, Symbol2 and
                // Symbol3, and a count of 0 or less runs no iterations.
                for (int i = 1; i <= len; i++)
                {
                    string contractname = String.Empty;
                    double bidspreadadjust = 0;
                    double askspreadadjust = 0;
                    double orderpipsadjust = 0;
                    double OrderPipsAdjustAsk = 0;
                    // Each TryParse call below overwrites these defaults. A value reaches the
                    // contract only when parsing succeeds and passes the range check.
                    double MinTradeLot = -1;
                    double CLSLot = -1;
                    double CLSLot2 = -1;
                    double IncrementalTradeLot = -1;
                    int NumDepth = 1;

                    string num = string.Format(
                        @"Symbol{0}"
                        , i);
                    if (ContentPairs.ContainsKey(num))
                    {
                        contractname = ContentPairs[num];

                        // A symbol that is empty or not in the account's TradableContracts is
                        // skipped without a log entry, unlike a missing Symbol key.
                        if (!String.IsNullOrEmpty(contractname) && o.TradableContracts.ContainsKey(contractname))
                        {
                            ixroRo.Contract o_contract = o.TradableContracts[contractname];
                            // CurrOrder records the index i at which this contract appeared in the
                            // message.
                            o_contract.CurrOrder = i;

                            num = string.Format(@"BidSpreadAdjust{0}", i);
                            if (ContentPairs.ContainsKey(num))
                            {
                                if (Double.TryParse(ContentPairs[num], out bidspreadadjust))
                                {
                                    o_contract.BidSpreadAdjust = bidspreadadjust;
                                    if (o_contract.DecimalPlace > 0)
                                    {
                                        // The stored actual value is the raw adjustment scaled by
                                        // 10 to the power of minus DecimalPlace; for example,
                                        // BidSpreadAdjust 15 with DecimalPlace 5 gives 15 / 100000
                                        // = 0.00015. With DecimalPlace 0 or less, the raw value is
                                        // used unchanged.
                                        o_contract.ActualBidSpreadAdjust = o_contract.BidSpreadAdjust / Math.Pow(10, o_contract.DecimalPlace);
                                    }
                                    else
                                        o_contract.ActualBidSpreadAdjust = bidspreadadjust;
                                }
                            }

                            num = string.Format(@"AskSpreadAdjust{0}", i);
                            if (ContentPairs.ContainsKey(num))
                            {

                                if (Double.TryParse(ContentPairs[num], out askspreadadjust))
                                {
                                    o_contract.AskSpreadAdjust = askspreadadjust;
                                    if (o_contract.DecimalPlace > 0)
                                    {
                                        // Same scaling as the bid side, using the same
                                        // DecimalPlace.
                                        o_contract.ActualAskSpreadAdjust = o_contract.AskSpreadAdjust / Math.Pow(10, o_contract.DecimalPlace);
                                    }
                                    else
                                        o_contract.ActualAskSpreadAdjust = askspreadadjust;
                                }
                            }

                            num = string.Format(@"PipsAdjust{0}", i);
                            if (ContentPairs.ContainsKey(num))
                            {
                                if (Double.TryParse(ContentPairs[num], out orderpipsadjust))
                                {
                                    // A pip adjustment of zero or less is ignored, leaving the
                                    // contract's previous value.
                                    if (orderpipsadjust > 0)
                                        o_contract.OrderPipsAdjust = orderpipsadjust;
                                }
                            }

                            num = string.Format(@"PipsAdjust_asked{0}", i);
                            if (ContentPairs.ContainsKey(num))
                            {
                                if (Double.TryParse(ContentPairs[num], out OrderPipsAdjustAsk))
                                {
                                    if (OrderPipsAdjustAsk > 0)
                                        o_contract.OrderPipsAdjustAsk = OrderPipsAdjustAsk;
                                }
                            }

                            num = string.Format(@"MinTradableLot{0}", i);
                            if (ContentPairs.ContainsKey(num))
                            {
                                if (Double.TryParse(ContentPairs[num], out MinTradeLot))
                                {
                                    // A MinTradableLot of zero or less is ignored, so the contract
                                    // keeps its earlier minimum.
                                    if (MinTradeLot > 0)
                                        o_contract.MinTradeLot = MinTradeLot;
                                }
                            }

                            num = string.Format(@"CLSLot{0}", i);
                            if (ContentPairs.ContainsKey(num))
                            {
                                if (Double.TryParse(ContentPairs[num], out CLSLot))
                                {
                                    // MaxLot accepts a positive value or exactly -1; other values,
                                    // such as 0 or -2, are dropped.
                                    if ((CLSLot > 0) || (CLSLot == -1))
                                        o_contract.MaxLot = CLSLot;
                                }
                            }
                            // CLSLot2_ is applied after CLSLot, so when both are valid the second
                            // wins: CLSLot 50 and CLSLot2_ 100 leave MaxLot at 100.
                            num = string.Format(@"CLSLot2_{0}", i);
                            if (ContentPairs.ContainsKey(num))
                            {
                                if (Double.TryParse(ContentPairs[num], out CLSLot2))
                                {
                                    if ((CLSLot2 > 0) || (CLSLot2 == -1))
                                        o_contract.MaxLot = CLSLot2;
                                }
                            }

                            num = string.Format(@"IncrementalTradableLot{0}", i);
                            if (ContentPairs.ContainsKey(num))
                            {
                                if (Double.TryParse(ContentPairs[num], out IncrementalTradeLot))
                                {
                                    // Only a positive increment replaces the contract's
                                    // IncrementalTradeLot.
                                    if (IncrementalTradeLot > 0)
                                        o_contract.IncrementalTradeLot = IncrementalTradeLot;
                                }
                            }

                            num = string.Format(@"NumDepth{0}", i);
                            if (ContentPairs.ContainsKey(num))
                            {
                                // NumDepth has no range check, so any parsed integer, including 0
                                // or a negative one, is stored.
                                if (Int32.TryParse(ContentPairs[num], out NumDepth))
                                {
                                    o_contract.NumDepth = NumDepth;
                                }
                            }

                            // The log shows the contract's resulting values, including any that
                            // this message did not change.
                            _logger.Info("{0} BidSpreadAdjust {1} AskSpreadAdjust {2} PipsAdjust {3} ActualBidSpreadAdjust {4}"
                                + " ActualAskSpreadAdjust {5} MinTradeLot {6} IncrementalTradeLot {7} NumDepth {8} MaxLot {9} OrderPipsAdjustAsk {10}",
                                contractname, o_contract.BidSpreadAdjust, o_contract.AskSpreadAdjust, o_contract.OrderPipsAdjust, o_contract.ActualBidSpreadAdjust,
                                o_contract.ActualAskSpreadAdjust, o_contract.MinTradeLot, o_contract.IncrementalTradeLot, o_contract.NumDepth, o_contract.MaxLot, o_contract.OrderPipsAdjustAsk);
                             
                            // Queues one notification per updated contract, after all of its
                            // fields have been applied.
                            o.AddNotify(o_contract);
                        }                        
                    }
                    else
                    {
                        // A missing Symbol{i} key is logged with the account login, the declared
                        // count and the missing key name, and the loop continues with the next
                        // index.
                        _logger.Log(LogLevel.Error, String.Format(@"{0} OXGATEWAY_ACCOUNT_SPREAD_UPDATE {1} {2} not exists",
                            o.Login, numcontracts, num));
                    }
                }
            }
        }

    }
}
