/*
 * Applies three kinds of parsed server response, whose fields are already in ContentPairs, to
 * account state: a price-setting update for one account, a batch of closed-position (liquidation)
 * records, and a batch of market event records. Each method reads values by key from ContentPairs
 * and picks the target FxServerAccountInfo, either from the account dictionary it is given or, for
 * positions in dealer mode, DealerAccount. It then changes that account's state and queues
 * notifications through AddNotify, AddResponseNotify or AddMarketEventNotify. The batch methods
 * read a record count and build per-record keys from a 1-based index, logging exceptions together
 * with DecryptedBody.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using FxServerCryptoCS;
using zaldeMex;
using NLog;

namespace FxServerAdapter
{
    public partial class FxResponse
    {
        /// <summary>
        /// Finds the account for a price-setting update and refreshes it. In dealer mode it first
        /// queues this response on the account as a RedirectMessage. It then calls
        /// UpdateAccountInfo and queues PriceSettingUpdate. If neither login key is present, the
        /// whole body is logged as an error. If a key is present but names no known account,
        /// nothing happens and nothing is logged. There is no try block here, so exceptions reach
        /// the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessPriceSettingUpdate(ConcurrentDictionary<string, FxServerAccountInfo> accounts)
        {
            // Dump runs before any key check, so messages that are later rejected are still
            // dumped.
            Dump(CustomIO.GetString(41304));

            // Either of two keys can carry the login name. When both are present, the value under
            // CustomIO.GetString(41344) wins.
            if (ContentPairs.ContainsKey(CustomIO.GetString(41344)) || ContentPairs.ContainsKey(CustomIO.GetString(25140)))
            {
                //先尋找符合的帳號
                var poriginalLoginName = ContentPairs.ContainsKey(CustomIO.GetString(41344)) ?
                                            ContentPairs[CustomIO.GetString(41344)] : ContentPairs[CustomIO.GetString(25140)];

                // A login name that is not in the dictionary is dropped silently.
                if (accounts.ContainsKey(poriginalLoginName))
                {
                    FxServerAccountInfo acc = accounts[poriginalLoginName];

                    if (bDealerMode)
                    {
                        // The response object itself is queued on the account, before the account
                        // info is updated.
                        acc.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                    }

                    // The account is updated before the PriceSettingUpdate notification is queued.
                    UpdateAccountInfo(acc);
                    acc.AddNotify(UpdateMessage.UpdateType.PriceSettingUpdate);
                }
            }
            else
            {
                _logger.Log(LogLevel.Error, string.Format(CustomIO.GetString(41356), DecryptedBody));
            }
        }

        /// <summary>
        /// Merges a batch of liquidation records into ClosedPositions, keyed by liquidation deal
        /// reference. It needs the count key and the flag key. Client mode also needs the login
        /// key. Record i is read from keys formatted with i. Each stored record gets a
        /// SingleLiquidationHistoryUpdate notify. After the loop, every affected account gets one
        /// LiquidationHistoryUpdate. The parameter o maps account ids to accounts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessMarginCallData(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            if (ContentPairs.ContainsKey(CustomIO.GetString(29904)) &&
                ContentPairs.ContainsKey(CustomIO.GetString(41456)))
            {
                // Dealer mode skips the login-key requirement. Client mode needs it, because the
                // clear-and-replace branch reads that key.
                if (bDealerMode || ContentPairs.ContainsKey(CustomIO.GetString(41344)))
                {
                    var spnum = ContentPairs[CustomIO.GetString(29904)];
                    var supdateflag = ContentPairs[CustomIO.GetString(41456)];
                    var sckupdateonly = ContentPairs.ContainsKey(CustomIO.GetString(41472)) ? ContentPairs[CustomIO.GetString(41472)] : string.Empty;
                    FxServerAccountInfo updateonlyacc = null;
                    // Holds each distinct account touched by a record, so that each one gets a
                    // single LiquidationHistoryUpdate after the loop.
                    List<FxServerAccountInfo> updated_accinfo = new List<FxServerAccountInfo>();

                    try
                    {
                        // A count that is not numeric throws here and is caught by the outer
                        // handler, so no records are read. The notification steps after the try
                        // still run. For example, in dealer mode DealerAccount is still notified,
                        // while in client mode nothing is sent because both updateonlyacc and the
                        // list are empty.
                        int supnum = int.Parse(spnum);
                        // In client mode, when the flag matches CustomIO.GetString(41490), the
                        // login account's ClosedPositions is cleared before records are applied.
                        // The batch then replaces that history instead of merging into it, and the
                        // account is remembered as updateonlyacc.
                        if (!bDealerMode && supdateflag.Equals(CustomIO.GetString(41490)) && ContentPairs.ContainsKey(CustomIO.GetString(41344)))
                        {
                            var sc = ContentPairs[CustomIO.GetString(41344)];
                            if (o.ContainsKey(sc))
                            {
                                updateonlyacc = o[sc];
                                updateonlyacc.ClosedPositions.Clear();
                            }
                        }
                        // A count of zero or less skips the loop. With the clear flag set, this
                        // leaves the account with an empty ClosedPositions, and it is still
                        // notified below.
                        if (supnum > 0)
                        {
                            // Indices run from 1 up to and including the count. For example, a
                            // count of 3 reads records 1, 2 and 3.
                            for (int i = 1; i <= supnum; i++)
                            {
                                // Each record has its own try, so a record that fails is logged
                                // and skipped while later indices still run.
                                try
                                {
                                    var sclid = string.Empty;
                                    var sintcomment = string.Empty;
                                    var soppclid = string.Empty;
                                    // The date fields default to the current time when their key
                                    // is absent from the record.
                                    DateTime edtm1 = DateTime.Now;
                                    var sbuyrefnum = string.Empty;
                                    DateTime edtm2 = DateTime.Now;
                                    var ssellrefnum = string.Empty;
                                    var scontractname = string.Empty;
                                    var sdecimal = string.Empty;
                                    DateTime edtm3 = DateTime.Now;
                                    var sliqui_deal_reference = string.Empty; //訂單號碼
                                    var sliqui_amt = string.Empty;
                                    var ssell_exec_price = string.Empty;
                                    var ssell_Cexecutor = string.Empty;
                                    var ssell_Dexecutor = string.Empty;
                                    var sbuy_exec_price = string.Empty;
                                    var sbuy_Cexecutor = string.Empty;
                                    var sbuy_Dexecutor = string.Empty;
                                    var sbuysell = FxServerOrder.BuySellType.Unknown;
                                    var sbuysellComm = string.Empty;
                                    var sstartComm = string.Empty;
                                    var sendComm = string.Empty;
                                    var s_PandL_amt = string.Empty;
                                    var s_o_Interest_amt = string.Empty;
                                    DateTime edtm4 = DateTime.Now; //value date
                                    var s_o_amt_per_comm = string.Empty;
                                    var s_o_counter_conv = string.Empty;
                                    var s_open_remark = string.Empty;
                                    var s_liqui_remark = string.Empty;
                                    // These stay null rather than empty when absent, so the
                                    // description below can substitute CustomIO.GetString(35348)
                                    // for them.
                                    string appid = null, ptype = null,
                                        miscinfo = null, npr = null, lpr = null;

                                    // The account-id key gates every other field. Without it, all
                                    // values keep their defaults and sclid stays empty, which
                                    // normally fails the account lookup further down.
                                    var sprefix = string.Format(CustomIO.GetString(34638), i);
                                    if (ContentPairs.ContainsKey(sprefix))
                                    {
                                        sclid = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34370), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            soppclid = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41496), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            edtm1 = DateTime.Parse(ContentPairs[sprefix]);
                                        sprefix = string.Format(CustomIO.GetString(41512), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sbuyrefnum = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41528), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            edtm2 = DateTime.Parse(ContentPairs[sprefix]);
                                        sprefix = string.Format(CustomIO.GetString(41544), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            ssellrefnum = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34354), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sintcomment = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34384), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            scontractname = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34428), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sdecimal = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34414), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            edtm3 = DateTime.Parse(ContentPairs[sprefix]);
                                        sprefix = string.Format(CustomIO.GetString(34338), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sliqui_deal_reference = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34490), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sliqui_amt = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41560), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            ssell_exec_price = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41576), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            ssell_Cexecutor = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41600), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            ssell_Dexecutor = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41624), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sbuy_exec_price = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41640), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sbuy_Cexecutor = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41664), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sbuy_Dexecutor = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41688), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                        {
                                            // Only two exact values map to B or S. Any other
                                            // value, or a missing key, leaves the side as Unknown.
                                            if (ContentPairs[sprefix].Equals(CustomIO.GetString(34734)))
                                            {
                                                sbuysell = FxServerOrder.BuySellType.B;
                                            }
                                            else if (ContentPairs[sprefix].Equals(CustomIO.GetString(39216)))
                                            {
                                                sbuysell = FxServerOrder.BuySellType.S;
                                            }
                                        }
                                        sprefix = string.Format(CustomIO.GetString(34520), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sbuysellComm = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41704), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sstartComm = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41726), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            sendComm = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41748), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            s_PandL_amt = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34536), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            s_o_Interest_amt = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34506), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            edtm4 = DateTime.Parse(ContentPairs[sprefix]);
                                        sprefix = string.Format(CustomIO.GetString(34550), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            s_o_amt_per_comm = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(41762), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            s_o_counter_conv = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34652), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                        {
                                            s_open_remark = ContentPairs[sprefix];
                                            // npr copies the open remark but stays null when the
                                            // key is absent, whereas s_open_remark stays empty.
                                            npr = s_open_remark;
                                        }
                                        sprefix = string.Format(CustomIO.GetString(41782), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                        {
                                            s_liqui_remark = ContentPairs[sprefix];
                                            // lpr follows the same rule for the liquidation
                                            // remark.
                                            lpr = s_liqui_remark;
                                        }

                                        sprefix = string.Format(CustomIO.GetString(34668), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            appid = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34688), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            ptype = ContentPairs[sprefix];
                                        sprefix = string.Format(CustomIO.GetString(34708), i);
                                        if (ContentPairs.ContainsKey(sprefix))
                                            miscinfo = ContentPairs[sprefix];
                                    }
                                    FxServerAccountInfo updatedaccinfo = null;
                                    // A record whose account id is not in the dictionary is logged
                                    // and skipped before anything is stored.
                                    if (o.ContainsKey(sclid))
                                        updatedaccinfo = o[sclid];
                                    else
                                    {
                                        _logger.Log(LogLevel.Error, string.Format(CustomIO.GetString(41798), sclid));
                                        continue;
                                    }
                                    // Duplicate accounts are kept out of the list, so an account
                                    // that appears in several records is notified once at the end.
                                    if (!updated_accinfo.Contains(updatedaccinfo))
                                        updated_accinfo.Add(updatedaccinfo);
                                    //105.11.02 new record不予交易紀錄上。
                                    FxServerPosition fdr = null;
                                    bool fdrNew;
                                    // Records whose internal comment equals
                                    // CustomIO.GetString(26966) are not stored as positions. Their
                                    // account is still added to updated_accinfo above.
                                    if (!sintcomment.Equals(CustomIO.GetString(26966)))
                                    {
                                        fdrNew = false;
                                        // Dealer mode keeps every closed position under
                                        // DealerAccount. Client mode keeps it under the record's
                                        // own account. An entry with the same liquidation deal
                                        // reference is updated in place rather than replaced.
                                        var closedPositions = bDealerMode ? DealerAccount.ClosedPositions : updatedaccinfo.ClosedPositions;
                                        if (closedPositions.ContainsKey(sliqui_deal_reference))
                                        {
                                            fdr = closedPositions[sliqui_deal_reference];
                                        }
                                        else
                                        {
                                            fdr = new FxServerPosition();
                                            fdrNew = true;
                                        }
                                        // Symbol is set only when the contract is tradable for the
                                        // account. Otherwise a reused position keeps its earlier
                                        // symbol.
                                        if (updatedaccinfo.TradableContracts.ContainsKey(scontractname))
                                            fdr.Symbol = updatedaccinfo.TradableContracts[scontractname].symbol;
                                        fdr.AccountId = sclid;
                                        fdr.BuyExecutionDate = edtm1;
                                        fdr.BuyRefNum = sbuyrefnum;
                                        fdr.SellExecutionDate = edtm2;
                                        fdr.SellRefNum = ssellrefnum;
                                        fdr.ContractName = scontractname;
                                        fdr.DecimalPlace = sdecimal;
                                        fdr.ExecutionDate = edtm3;
                                        fdr.LiquidationDealRef = sliqui_deal_reference;
                                        fdr.LiquidationAmount = sliqui_amt;
                                        // The two execution prices, ProfitAndLoss and
                                        // CounterConvertRate use double.Parse. A missing field is
                                        // an empty string, which throws. The record is then
                                        // skipped, but a reused position keeps the fields already
                                        // written above it. A new position is never added, because
                                        // TryAdd comes later.
                                        fdr.SellPositionExecutedPrice = double.Parse(ssell_exec_price);
                                        fdr.SellClientExecutor = ssell_Cexecutor;
                                        fdr.SellDealerExecutor = ssell_Dexecutor;
                                        fdr.BuyPositionExecutedPrice = double.Parse(sbuy_exec_price);
                                        fdr.BuyClientExecutor = sbuy_Cexecutor;
                                        fdr.BuyDealerExecutor = sbuy_Dexecutor;
                                        fdr.BuySell = sbuysell;
                                        // The commissions and ContractSize use TryParse, so a
                                        // missing or bad value writes 0 instead of throwing.
                                        double.TryParse(sbuysellComm, out fdr.Commission);
                                        double.TryParse(sstartComm, out fdr.NewPoistionCommission);
                                        double.TryParse(sendComm, out fdr.LiquidationCommission);
                                        fdr.ProfitAndLoss = double.Parse(s_PandL_amt);
                                        fdr.Interest = s_o_Interest_amt;
                                        fdr.ValueDate = edtm4;
                                        double.TryParse(s_o_amt_per_comm, out fdr.ContractSize);
                                        fdr.CounterConvertRate = double.Parse(s_o_counter_conv);
                                        fdr.NewPoistionRemark = s_open_remark;
                                        fdr.LiquidationRemark = s_liqui_remark;
                                        fdr.appid = appid;
                                        fdr.ptype = ptype;
                                        fdr.miscinfo = miscinfo;
                                        fdr.npr = npr;
                                        fdr.lpr = lpr;

                                        if (!bDealerMode)   //for client mode
                                        {
                                            // Only a newly created position needs adding. A reused
                                            // one is already in the dictionary and was changed in
                                            // place. The per-record notify carries the deal
                                            // reference in both cases.
                                            if (fdrNew)
                                                updatedaccinfo.ClosedPositions.TryAdd(sliqui_deal_reference, fdr);
                                            updatedaccinfo.AddNotify(UpdateMessage.UpdateType.SingleLiquidationHistoryUpdate, sliqui_deal_reference);
                                        }
                                        else    //for dealer mode, top level will be dealer level
                                        {
                                            // Dealer mode follows the same add-if-new rule against
                                            // DealerAccount, and DealerAccount also receives the
                                            // per-record notify.
                                            if (fdrNew)
                                                DealerAccount.ClosedPositions.TryAdd(sliqui_deal_reference, fdr);
                                            DealerAccount.AddNotify(UpdateMessage.UpdateType.SingleLiquidationHistoryUpdate, sliqui_deal_reference);
                                        }
                                    }

                                    // Builds a one-line description of record i from every parsed
                                    // field. Null optional fields are replaced with
                                    // CustomIO.GetString(35348).
                                    StringBuilder rm_chgdesc = new StringBuilder(string.Concat(CustomIO.GetString(41908), i));
                                    rm_chgdesc.Append(CustomIO.GetString(41964)).Append(sliqui_deal_reference).Append(CustomIO.GetString(34884)).Append(sclid).Append(CustomIO.GetString(34914)).Append(soppclid.ToString()).Append(CustomIO.GetString(42010)).Append(sintcomment.ToString()).Append(CustomIO.GetString(42038)).Append(scontractname).Append(CustomIO.GetString(34998)).Append(sbuysell).Append(CustomIO.GetString(42070)).Append(edtm1).Append(CustomIO.GetString(42110)).Append(sbuyrefnum)
                                                .Append(CustomIO.GetString(42136)).Append(edtm2).Append(CustomIO.GetString(42178)).Append(ssellrefnum.ToString()).Append(CustomIO.GetString(42206)).Append(sdecimal.ToString()).Append(CustomIO.GetString(42238)).Append(edtm3).Append(CustomIO.GetString(42272)).Append(sliqui_amt)
                                                .Append(CustomIO.GetString(35202)).Append(s_o_amt_per_comm).Append(CustomIO.GetString(42314)).Append(ssell_exec_price)
                                                .Append(CustomIO.GetString(42372)).Append(ssell_Cexecutor).Append(CustomIO.GetString(42416)).Append(ssell_Dexecutor).Append(CustomIO.GetString(42460)).Append(sbuy_exec_price).Append(CustomIO.GetString(42516)).Append(sbuy_Cexecutor).Append(CustomIO.GetString(42558)).Append(sbuy_Dexecutor)
                                                .Append(CustomIO.GetString(35178)).Append(s_o_Interest_amt).Append(CustomIO.GetString(42600)).Append(sbuysellComm).Append(CustomIO.GetString(42628)).Append(sstartComm).Append(CustomIO.GetString(42662)).Append(sendComm)
                                                .Append(CustomIO.GetString(37848)).Append(s_PandL_amt).Append(CustomIO.GetString(35128)).Append(edtm4)
                                                .Append(CustomIO.GetString(42696)).Append(s_o_counter_conv)
                                                .Append(CustomIO.GetString(42738)).Append(s_open_remark)
                                                .Append(CustomIO.GetString(42780)).Append(s_liqui_remark).Append(CustomIO.GetString(35330)).Append(appid ?? CustomIO.GetString(35348)).Append(CustomIO.GetString(35364)).Append(ptype ?? CustomIO.GetString(35348)).Append(CustomIO.GetString(35382)).Append(miscinfo ?? CustomIO.GetString(35348)).Append(CustomIO.GetString(35406)).Append(npr ?? CustomIO.GetString(35348)).Append(CustomIO.GetString(42822)).Append(lpr ?? CustomIO.GetString(35348));
                                }
                                catch (Exception ee)
                                {
                                    // The whole decrypted body is logged, not the failing index.
                                    _logger.Log(LogLevel.Error, ee, string.Format(CustomIO.GetString(42836), DecryptedBody));
                                }
                            }
                        }
                    }
                    catch (Exception reee)
                    {
                        _logger.Log(LogLevel.Error, reee, string.Format(CustomIO.GetString(42836), DecryptedBody));
                    }
                    // The account cleared by the flag is notified even when no record in the batch
                    // named it.
                    if (updateonlyacc != null)
                        updateonlyacc.AddNotify(UpdateMessage.UpdateType.LiquidationHistoryUpdate);
                    // Dealer mode sends one LiquidationHistoryUpdate to DealerAccount regardless
                    // of how many records were applied.
                    if (bDealerMode)    //for dealer, top level will be dealer
                    {
                        DealerAccount.AddNotify(UpdateMessage.UpdateType.LiquidationHistoryUpdate);
                    }
                    else
                    {
                        foreach (var info in updated_accinfo)
                        {
                            // This is a reference comparison. It skips updateonlyacc, which was
                            // already notified above, so that account does not get a second
                            // LiquidationHistoryUpdate.
                            if ((object)updateonlyacc != (object)info)
                                info.AddNotify(UpdateMessage.UpdateType.LiquidationHistoryUpdate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects a batch of market event records and hands the whole list to account o in one
        /// AddMarketEventNotify call. Records without a time key are left out with a warning. Any
        /// exception, such as a bad count or a bad date, is caught and logged. In that case the
        /// list built so far is discarded and no notify is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ProcessPriceManageRecord(FxServerAccountInfo o)
        {
            try
            {
                // A count key that is missing or empty is logged only at Debug level and sends
                // nothing.
                if (ContentPairs.ContainsKey(CustomIO.GetString(29904)) && !string.IsNullOrEmpty(ContentPairs[CustomIO.GetString(29904)]))
                {
                    // A count of zero or less skips the loop, and an empty list is still sent.
                    int supnum = int.Parse(ContentPairs[CustomIO.GetString(29904)]);
                    List<MarketEventRecord> ret = new List<MarketEventRecord>();
                    for (int i = 1; i <= supnum; i++)
                    {
                        string sprefix;
                        string stic_id = string.Empty;
                        string scontract = string.Empty;
                        string stic_info1 = string.Empty;
                        string stic_info2 = string.Empty;
                        string stic_info3 = string.Empty;
                        // This is nullable so that a missing time key can be told apart from a
                        // parsed time.
                        DateTime? sdtm;
                        sprefix = string.Format(CustomIO.GetString(42930), i);
                        if (ContentPairs.ContainsKey(sprefix))
                            stic_id = ContentPairs[sprefix];
                        sprefix = string.Format(CustomIO.GetString(42946), i);
                        if (ContentPairs.ContainsKey(sprefix))
                            scontract = ContentPairs[sprefix];
                        sprefix = string.Format(CustomIO.GetString(42962), i);
                        if (ContentPairs.ContainsKey(sprefix))
                            stic_info1 = ContentPairs[sprefix];
                        sprefix = string.Format(CustomIO.GetString(42978), i);
                        if (ContentPairs.ContainsKey(sprefix))
                            stic_info2 = ContentPairs[sprefix];
                        sprefix = string.Format(CustomIO.GetString(42994), i);
                        if (ContentPairs.ContainsKey(sprefix))
                            stic_info3 = ContentPairs[sprefix];
                        sprefix = string.Format(CustomIO.GetString(40828), i);
                        // A time that cannot be parsed throws out of the loop into the outer
                        // catch. That loses every record already collected, not just this one.
                        if (ContentPairs.ContainsKey(sprefix))
                            sdtm = DateTime.Parse(ContentPairs[sprefix]);
                        else
                            sdtm = null;
                        // Only records with a time are kept. The warning names the event id, which
                        // may be empty when its key is missing.
                        if (sdtm.HasValue)
                            ret.Add(new MarketEventRecord
                            {
                                EventID = stic_id,
                                Contract = scontract,
                                EventContent1 = stic_info1,
                                EventContent2 = stic_info2,
                                EventContent3 = stic_info3,
                                EventTime = sdtm.Value,
                            });
                        else
                            _logger.Warn(string.Format(CustomIO.GetString(43010), stic_id));
                    }
                    // The list is sent even when it is empty, for example when every record lacked
                    // a time.
                    o.AddMarketEventNotify(UpdateMessage.UpdateType.MarketEventUpdate, ret);
                }
                else
                {
                    _logger.Log(LogLevel.Debug, string.Format(CustomIO.GetString(43130), DecryptedBody));
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, ex, string.Format(CustomIO.GetString(43244), DecryptedBody));
            }
        }
    }
}
