/*
 * Copies fields from a parsed gateway reply, held as key/value strings in ContentPairs, onto
 * per-login FxServerAccountInfo objects taken from a shared dictionary keyed by login ID.
 * RefreshTransactionPrice walks an indexed batch of logins and passes each index to
 * RefreshAccountInfo. That method reads keys of the form code[index](name), parses them into the
 * account and queues an account-update notice. RefreshLastPrice and RefreshLoginAuth each handle a
 * single login read from a fixed key. After an account is updated, the matching wait event on that
 * account is set, and in dealer mode the whole response is also queued to the account as a
 * redirect message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using ixroRo;
using NLog;

namespace FxServerAdapter
{
    /// @brief Models status key=value pairs in response.
    public partial class FxResponse
    {
        /// <summary>
        /// Refesh上下文内容。
        /// MT4 OX的价格、持仓是分Account请求，账户数量大于10个或者20个时，
        /// OX的账户请求就会Response包Exceed Maximum Stack，目前的OX4不支持此部分API。
        /// 通过封装某些交易所的登录、账户信息查询、交易合约查询、价格查询等业务API。
        /// 以保证OX可以应付账户数量较大的情况。
        /// </summary>
        /// <param name="x"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshAccountInfo(int idx,FxServerAccountInfo x)
        {
            // Per-index key whose presence decides whether any of the account fields below are
            // read; the variable is then reused for every later lookup. With idx 2 the key is
            // DD0003[2](LoginAuthReply).
            string keyLogin = string.Format("DD0003[{0}](LoginAuthReply)",idx);

            // Every raw value starts empty, so a key missing from the reply leaves its string
            // empty, and the parse step below turns it into 0, or -1 for the permission flags.
            string LoginAuthReply = "";
            string GroupCode = "";
            string ClosingReferencePrice = "";
            string LastPrice = "";
            string AskOrderQty = "";
            string BidOrderQty = "";
            string Balance = "";
            string CreditLimit = "";
            string PartialEquity = "";
            string MarginTypeName = "";
            string OpenPriceMargin = "";
            string MarginCurrency = "";
            string SettlementCurrency = "";
            string ExchangeRateSettlementType = "";
            string ExchangeRate = "";
            string FixedSettlementExchangeRate = "";
            string MinSingleOrderQty = "";
            string MinAddOrderQty = "";
            string NewPositionMargin = "";
            string HedgePositionMargin = "";
            string CurrentProfitAndLoss = "";
            string CloseoutMarginLevel = "";
            string CallMarginLevel = "";
            string AlertMarginLevel = "";
            string DepositMax = "";
            string DepositMin = "";
            string WithdrawMax = "";
            string WithdrawMin = "";
            string TradableEquity = "";
            string NonTradableEquity = "";
            string NonTradableCredit = "";
            string CallMargin = "";
            string TradingMethod = "";
            string EnableDeposit = "";
            string EnableWithdrawal = "";
            string AccountAdjustmentMode = "";
            string AdjustmentCreditType = "";
            string FreeLot = "";
            string TradeLimitMode = "";

            //response sequence is "DD0001","DD0002","DD0003",...,"DD0008".
            //"DD0003[idx](LoginAuthReply)" is the request ID and idx is the unique request incremental sequence.
            if (ContentPairs.ContainsKey(keyLogin))
            {
                // The other per-index keys are probed only when the gate key exists; each lookup
                // is independent, so any one key may be missing without affecting the rest.
                LoginAuthReply = ContentPairs[keyLogin];

                //
                keyLogin = string.Format("DD0024[{0}](FXGroup)", idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    GroupCode = ContentPairs[keyLogin];
                }
                keyLogin = string.Format("DD0007[{0}](ClosingReferencePrice)", idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    ClosingReferencePrice = ContentPairs[keyLogin];
                }

                //Latest Price 5.4.5 Last Price
                keyLogin = string.Format("DD0008[{0}](Last Price)", idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    LastPrice = ContentPairs[keyLogin];
                }

                //“委托挂单，买入方向订单量（按商品）”
                keyLogin = string.Format("DD0009[{0}](OpenBuyOrderQty)", idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    AskOrderQty = ContentPairs[keyLogin];
                }

                //“委托挂单，卖出方向订单量（按商品）”
                keyLogin = string.Format("DD0010[{0}](OpenSellOrderQty)", idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    BidOrderQty = ContentPairs[keyLogin];
                }

                //（5.6.1）关键的账户资金信息列表。
                //Account Balance.
                keyLogin = string.Format("DD0011[{0}](Balance)", idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    Balance = ContentPairs[keyLogin];
                }

                //Account Credit Limit.
                keyLogin = string.Format("DD0012[{0}](CreditLimit)", idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    CreditLimit = ContentPairs[keyLogin];
                }

                //Account Partial Equity
                keyLogin = string.Format("DD0013[{0}](PartialEquity)", idx);
                if ( ContentPairs.ContainsKey(keyLogin))
                {
                    PartialEquity = ContentPairs[keyLogin];
                }

                //保证金计算方式（5.6.5）保证金类型
                keyLogin = string.Format("DD0014[{0}](MarginType)", idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    MarginTypeName = ContentPairs[keyLogin];
                }

                //Account支持的浮动点数
                keyLogin = string.Format( "DD0015[{0}](OpenPriceMargin)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    OpenPriceMargin = ContentPairs[keyLogin];
                }

                //保证金计算币种
                keyLogin = string.Format("DD0016[{0}](MarginCurrency)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    MarginCurrency = ContentPairs[keyLogin];
                }

                //交易结算币种
                keyLogin = string.Format("DD0017[{0}](SettlementCurrency)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    SettlementCurrency = ContentPairs[keyLogin];
                }

                //结算货币兑换汇率取值类型
                keyLogin = string.Format("DD0018[{0}](ExchangeRateSettlementType)",idx);
                if ( ContentPairs.ContainsKey(keyLogin) )
                {
                    ExchangeRateSettlementType = 
                ContentPairs[keyLogin];
                }

                //结算货币兑换汇率
                keyLogin = string.Format("DD0019[{0}](ExchangeRate)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    ExchangeRate = ContentPairs[keyLogin];
                }

                //固定的结算货币兑换汇率值
                keyLogin = string.Format("DD0020[{0}](FixedSettlementExchangeRate)",idx);
                if ( ContentPairs.ContainsKey(keyLogin))
                {
                    FixedSettlementExchangeRate = ContentPairs[keyLogin];
                }

                //单笔交易最小手数
                keyLogin = string.Format("DD0021[{0}](MinSingleOrderQty)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    MinSingleOrderQty = ContentPairs[keyLogin];
                }

                //追加单位下限
                //In OX5.1, this field is refered to as
                //key "DD0022(MiniIncrementLotLimit)"
                keyLogin = string.Format("DD0022[{0}](MiniIncrementLotLimit)",idx);
                // The value read under the MiniIncrementLotLimit key fills MinAddOrderQty, which
                // is later parsed into x.MiniIncrementLotLimit.
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    MinAddOrderQty = ContentPairs[keyLogin];
                }
                

                //新仓保证金量。
                keyLogin = string.Format("DD0023[{0}](NewPositionMargin)",idx);
                if ( ContentPairs.ContainsKey(keyLogin) )
                {
                    NewPositionMargin = ContentPairs[keyLogin];
                }

                //在保仓、部分平仓保证金量
                keyLogin = string.Format("DD0024[{0}](HedgePositionMargin)",idx);
                if ( ContentPairs.ContainsKey(keyLogin))
                {
                    HedgePositionMargin = ContentPairs[keyLogin];
                }

                //盈亏状态
                keyLogin = string.Format("DD0025[{0}](CurrentProfitAndLoss)",idx);
                if ( ContentPairs.ContainsKey(keyLogin))
                {
                    CurrentProfitAndLoss = ContentPairs[keyLogin];
                }

                //强平保证金比例
                keyLogin = string.Format("DD0040[{0}](CloseoutMarginLevel)",idx);
                if ( ContentPairs.ContainsKey(keyLogin))
                {
                    CloseoutMarginLevel = ContentPairs[keyLogin];
                }

                //警报保证金比例
                keyLogin = string.Format("DD0041[{0}](CallMarginLevel)",idx);
                if ( ContentPairs.ContainsKey(keyLogin) )
                {
                    CallMarginLevel = ContentPairs[keyLogin];
                }

                //通知保证金比例
                keyLogin = string.Format("DD0042[{0}](AlertMarginLevel)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    AlertMarginLevel = ContentPairs[keyLogin];
                }

                //入金最大金额
                keyLogin = string.Format("DD0046[{0}](DepositMax)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    DepositMax = ContentPairs[keyLogin];
                }

                //入金最小金额
                keyLogin = string.Format("DD0047[{0}](DepositMin)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    DepositMin = ContentPairs[keyLogin];
                }

                //出金最大金额
                keyLogin = string.Format("DD0046[{0}](WithdrawMax)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    WithdrawMax = ContentPairs[keyLogin];
                }

                //出金最小金额
                keyLogin = string.Format("DD0049[{0}](WithdrawMin)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    WithdrawMin = ContentPairs[keyLogin];
                }

                //当前可交易资金
                keyLogin = string.Format("DD0050[{0}](TradableMargin)",idx);
                // The TradableMargin key fills TradableEquity, which ends up in x.TradeableMargin;
                // the next two keys follow the same margin-to-equity naming.
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    TradableEquity = ContentPairs[keyLogin];
                }

                //不可交易资金
                keyLogin = string.Format("DD0051[{0}](NonTradableMargin)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    NonTradableEquity = ContentPairs[keyLogin];
                }

                //不可交易金额
                keyLogin = string.Format("DD0052[{0}](NonTradableCredit)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    NonTradableCredit = ContentPairs[keyLogin];
                }

                //强平警报金额
                keyLogin = string.Format("DD0053[{0}](CallMargin)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    CallMargin = ContentPairs[keyLogin];
                }

                //交易方式
                keyLogin = string.Format("DD0054[{0}](ChangeTradingMethodMode)",idx);
                // The ChangeTradingMethodMode text becomes TradingMethod and is parsed as an int
                // further down.
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    TradingMethod = ContentPairs[keyLogin];
                }

                //线上入金是否允许（需要查询在线入金审核）
                //DD0056[<Ix>](EnableOnlineDeposit)
                keyLogin = string.Format("DD0056[{0}](EnableOnlineDeposit)",idx);
                if ( ContentPairs.ContainsKey(keyLogin))
                {
                    EnableDeposit = ContentPairs[keyLogin];
                }

                //线上出金是否允许（需要查询在线入金审核）
                //DD0057[<Ix>](EnableOnlineWithdrawal)
                keyLogin = string.Format("DD0057[{0}](EnableOnlineWithdrawal)",idx);
                if (ContentPairs.ContainsKey(keyLogin) )
                {
                    EnableWithdrawal = ContentPairs[keyLogin];
                }

                //账户调整操作是否允许
                //DD0060[<Ix>](AccountAdjustmentMode)
                keyLogin = string.Format("DD0060[{0}](AccountAdjustmentMode)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    AccountAdjustmentMode = ContentPairs[keyLogin];
                }

                //授信操作类型
                //DD0061[<Ix>](AdjustmentCreditType)
                keyLogin = string.Format("DD0061[{0}](AdjustmentCreditType)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    AdjustmentCreditType = ContentPairs[keyLogin];
                }

                //自由手数，即临时挂在计算保证金的账户可用资金烁手数
                //DD0062[<Ix>](Freelot)
                keyLogin = string.Format("DD0062[{0}](Freelot)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    FreeLot = ContentPairs[keyLogin];
                }

                //交易限制状态
                //DD0069[<Ix>](TradeLimitMode)
                keyLogin = string.Format("DD0069[{0}](TradeLimitMode)",idx);
                if (ContentPairs.ContainsKey(keyLogin))
                {
                    TradeLimitMode = ContentPairs[keyLogin];
                }
            }   // if (ContentPairs.ContainsKey(keyLogin) )

            // All conversions sit in one try block, so an exception part way through is logged and
            // the assignments after it are skipped, but the notice below is still queued.
            try
            {
                // Strings are copied as they are, so an absent key overwrites the account's
                // previous group code and currencies with an empty string.
                x.GroupCode = GroupCode;
                x.MarginCurrency = MarginCurrency;
                x.SettlementCurrency = SettlementCurrency;
                // double.TryParse writes 0 into the target field when the text is empty or
                // unparsable, and it reads numbers in the current culture's format, so each
                // refresh replaces the previous value rather than keeping it.
                double.TryParse(FixedSettlementExchangeRate, out x.FixedSettlementExchangeRate);
                double.TryParse(MinSingleOrderQty, out x.MiniLotLimit);
                double.TryParse(MinAddOrderQty, out x.MiniIncrementLotLimit);
                double.TryParse(Balance, out x.Balance);
                double.TryParse(CreditLimit, out x.CreditLimit);
                double.TryParse(PartialEquity, out x.PartialEquity);
                double.TryParse(NewPositionMargin, out x.NewPositionMargin);
                double.TryParse(HedgePositionMargin, out x.HedgePositionMargin);
                double.TryParse(CurrentProfitAndLoss, out x.CurrentProfitAndLoss);
                // The closeout level arrives as a percentage and is scaled to a fraction through
                // decimal: "120" becomes 120 / 100 = 1.2. A double outside decimal's range throws
                // here, which lands in the catch below.
                double.TryParse(CloseoutMarginLevel, out x.MaintenanceMarginLevel);
                x.MaintenanceMarginLevel = decimal.ToDouble(decimal.Divide(
                    new decimal(x.MaintenanceMarginLevel), new decimal(100.0f)));
                // Same percent-to-fraction scaling as the closeout level: "80" gives 0.8, and an
                // empty value stays 0.
                double.TryParse(CallMarginLevel, out x.CallMarginLevel);
                x.CallMarginLevel = decimal.ToDouble(decimal.Divide(
                    new decimal(x.CallMarginLevel), new decimal(100.0f)));
                // The alert level is scaled the same way, so "50" is stored as 0.5.
                double.TryParse(AlertMarginLevel, out x.AlertMarginLevel);
                x.AlertMarginLevel = decimal.ToDouble(decimal.Divide(
                    new decimal(x.AlertMarginLevel), new decimal(100.0f)));
                //If the response contain non-float value in decimal,return the string 
                //MarginType enum value in response packet.
                if (MarginTypeName == MarginType.RatioNet.ToString())
                {
                    // Reached only when the reply text equals the enum member name exactly, for
                    // example "RatioNet"; the chain compares case-sensitively and stops at the
                    // first match.
                    x.MarginType = MarginType.RatioNet;
                }
                else if (MarginTypeName == MarginType.RatioNoNet.ToString())
                {
                    x.MarginType = MarginType.RatioNoNet;
                }
                else if (MarginTypeName == MarginType.FixedNet.ToString())
                {
                    x.MarginType = MarginType.FixedNet;
                }
                else if (MarginTypeName == MarginType.FixedNoNet.ToString())
                {
                    x.MarginType = MarginType.FixedNoNet;
                }
                else if (MarginTypeName == MarginType.FixedOpenPriceA.ToString())
                {
                    x.MarginType = MarginType.FixedOpenPriceA;
                }
                else if (MarginTypeName == MarginType.FixedOpenPriceB.ToString())
                {
                    x.MarginType = MarginType.FixedOpenPriceB;
                }
                else if (MarginTypeName == MarginType.MaxAmountRatioNet.ToString())
                {
                    x.MarginType = MarginType.MaxAmountRatioNet;
                }
                else if (MarginTypeName == MarginType.MaxAmountRatioNoNet.ToString())
                {
                    x.MarginType = MarginType.MaxAmountRatioNoNet;
                }
                else if (MarginTypeName == MarginType.TalvitiaFixedNet.ToString())
                {
                    x.MarginType = MarginType.TalvitiaFixedNet;
                }
                else if (MarginTypeName == MarginType.TalvitiaFixedNoNet.ToString())
                {
                    x.MarginType = MarginType.TalvitiaFixedNoNet;
                }else
                {
                    // Any other text, including an empty one when the key was absent, leaves
                    // x.MarginType unchanged and only logs a warning with the text received.
                    _logger.Log(LogLevel.Warn, "ReplyPacket has invalid value:" + MarginTypeName);
                }

                // Deposit and withdrawal limits follow the same rule as the other doubles, so a
                // missing limit is stored as 0.
                double.TryParse(DepositMax, out x.DepositMax);
                double.TryParse(DepositMin, out x.DepositMin);
                double.TryParse(WithdrawMax, out x.WithdrawMax);
                double.TryParse(WithdrawMin, out x.WithdrawMin);
                double.TryParse(TradableEquity, out x.TradeableMargin);
                double.TryParse(NonTradableEquity, out x.NonTradeableMargin);
                double.TryParse(NonTradableCredit, out x.NonTradeableCredit);
                double.TryParse(CallMargin, out x.CallMargin);
                // TradingMethod has no fallback, so an unparsable value becomes 0. The four
                // permission fields below use -1 instead, which keeps a missing or unparsable
                // value apart from a real 0.
                int.TryParse(TradingMethod, out x.TradingMethod);
                
                // For example, "1" stores 1, while an absent or non-numeric value stores -1.
                if (!int.TryParse(EnableDeposit, out x.EnableOnlineDeposit))
                {
                    x.EnableOnlineDeposit = -1;
                }
                if (!int.TryParse(EnableWithdrawal, out x.EnableOnlineWithdrawal))
                {
                    x.EnableOnlineWithdrawal = -1;
                }
                if (!int.TryParse(AccountAdjustmentMode, out x.AdjustmentMode))
                {
                    x.AdjustmentMode = -1;
                }
                if (!int.TryParse(AdjustmentCreditType, out x.CreditType))
                {
                    x.CreditType = -1;
                }
                // FreeLot and TradeLimit are parsed as doubles, so a mode value such as "2" is
                // stored as 2.0.
                double.TryParse(FreeLot, out x.FreeLot);
                double.TryParse(TradeLimitMode, out x.TradeLimit);

                //256 OpenPriceMargin
                if (!string.IsNullOrEmpty(OpenPriceMargin))
                {
                    // Unlike the other numeric fields, OpenPriceMargin is touched only when the
                    // reply carries a value, so an absent key keeps the account's previous value;
                    // a non-empty but unparsable value still resets it to 0.
                    double.TryParse(OpenPriceMargin, out x.OpenPriceMargin);
                }
            }
            catch (Exception ex)
            {
                // The error is only logged; the method carries on, so the account-update notice is
                // sent even when some fields were not converted.
                _logger.Log(LogLevel.Error, ex, "Value Convert Failed.");
            }

            // Queues an account-update notice on the account carrying this response's encrypted
            // body; it runs whether or not the gate key was found.
            x.AddNotify(UpdateMessage.UpdateType.AccountUpdate, "", "", "", EncryptedBody);

            // Builds a labelled text from the raw reply strings rather than the parsed values, so
            // it shows exactly what the gateway sent.
            var bStr = new StringBuilder();
            bStr.Append("\r\n")
                .Append("Refresh Account Info for：").Append(x.Login)
                .Append(" Cache Result:").Append(GroupCode)
                .Append(" 前收盘价参考价:").Append(LastPrice)
                .Append(" 账户买方持仓中Order总量:").Append(AskOrderQty)
                .Append(" 账户卖方持仓中Order总量:").Append(BidOrderQty)
                .Append(" 当前账户的可用资金:").Append(Balance)
                .Append(" 当前账户的授信额度:").Append(CreditLimit)
                .Append(" 账户资金权益:").Append(PartialEquity)
                .Append(" 账户的保证金类型:").Append(MarginTypeName)
                .Append(" 账户支持的浮动点差:").Append(OpenPriceMargin)
                .Append(" 账户的保证金结算币种:").Append(MarginCurrency)
                .Append(" 账户交易结算币种:").Append(SettlementCurrency)
                .Append(" 账户的交易结算币种兑USD汇率:").Append(ExchangeRate)
                .Append(" 账户的交易结算币种兑USD固定汇率值:").Append(FixedSettlementExchangeRate)
                .Append(" 账户的单笔开仓最小手数:").Append(MinSingleOrderQty)
                .Append(" 账户的追加开仓最小手数:").Append(MinAddOrderQty)
                .Append(" 账户的新开仓保证金:").Append(NewPositionMargin)
                .Append(" 账户的中途仓保证金:").Append(HedgePositionMargin)
                .Append(" 当前账户的盈亏值:").Append(CurrentProfitAndLoss)
                .Append(" 账户的强平保证金比例值:").Append(CloseoutMarginLevel)
                .Append(" 账户的提示保证金比例值:").Append(CallMarginLevel)
                .Append(" 账户的特定操作保证金比例值:").Append(AlertMarginLevel)
                .Append(" 账户的特定操作保证金比例值:").Append(AlertMarginLevel);


        }//RefreshAccountInfo(...)

        /// <summary>
        /// RefreshTransactionPrice 
        /// </summary>
        /// <param name="x"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshTransactionPrice(ConcurrentDictionary<string, FxServerAccountInfo> dic)
        {
            // DD0009 carries the number of per-account entries in the batch; an absent or empty
            // count skips the whole refresh.
            if (ContentPairs.ContainsKey("DD0009")
                && !string.IsNullOrEmpty(ContentPairs["DD0009"]))
            {
                // int.Parse sits outside the per-entry try, so a non-numeric count throws out of
                // this method to its caller.
                int RequestCount = int.Parse(ContentPairs["DD0009"]);
                // Indexes are 1-based and inclusive: a count of 3 visits entries 1, 2 and 3, which
                // match keys such as DD0009[3](LoginID).
                for (int i = 1; i <= RequestCount; i++)
                {
                    try
                    {
                        // Each entry names its login through this key, and that login selects the
                        // account from the shared dictionary.
                        string s1 = string.Format("DD0009[{0}](LoginID)", i);
                        string s2 = string.Empty;
                        if (ContentPairs.ContainsKey(s1))
                        {
                            s2 = ContentPairs[s1];
                        }

                        FxServerAccountInfo accountInfo = null;
                        // An entry whose login is absent or not registered in the dictionary is
                        // skipped without logging.
                        if (dic.ContainsKey(s2))
                        {
                            accountInfo = dic[s2];
                        }
                        else
                        {
                            continue;
                        }
                        // The same index is passed on, so RefreshAccountInfo reads only the keys
                        // that belong to this entry.
                        RefreshAccountInfo(i,accountInfo);
                        // The event is set only after the fields are filled, so a thread waiting
                        // on it sees the refreshed values.
                        accountInfo.OXGatewayAccountUpdateEvent.Set();
                        // In dealer mode the full response is also queued to the account for
                        // forwarding.
                        if(bDealerMode)
                            accountInfo.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage,this);
                    }
                    catch (Exception ex)
                    {
                        // This catch is per entry: a failure on one account is logged with the
                        // decrypted body, and the loop moves on to the next index.
                        _logger.Log(LogLevel.Error, ex, string.Format(
                            "Refresh Transaction Price Exception.Response:{0}",
                            this.DecryptedBody));
                    }
                }
            }
        }


        /// <summary>
        /// RefreshLastPrice 
        /// </summary>
        /// <param name="x"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshLastPrice(ConcurrentDictionary<string, FxServerAccountInfo> dic)
        {
            // Unlike the batch refresh, a price reply names a single login, read directly from
            // DD0013.
            string keyLoginID = string.Empty;
            if (ContentPairs.ContainsKey("DD0013"))
            {
                try
                {
                    keyLoginID = ContentPairs["DD0013"];
                    if (dic.ContainsKey(keyLoginID))
                    {
                        FxServerAccountInfo x = dic[keyLoginID];
                        // ProcessPriceUpdate applies the price fields, and the price event is set
                        // only after it returns.
                        ProcessPriceUpdate(x);
                        x.OXGatewayPriceUpdateUpdateEvent.Set();

                        if(bDealerMode)
                          x.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage,this);
                    }
                    else
                    {
                        // An unknown login is logged as an error with its ID in the message, and
                        // no event is set.
                        _logger.Log(LogLevel.Error, string.Format("OXGateway:ResponseEventArgs->ReplyPacket->map doesn't contain LoginID:{0}", keyLoginID));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions, including any from ProcessPriceUpdate, are logged with the
                    // decrypted body and not rethrown.
                    _logger.Log(LogLevel.Error, ex, string.Format("RefreshLastPrice(x) Exception:{0}", this.DecryptedBody));
                }
            }
        }//RefreshLastPrice(...)

        /// <summary>
        /// RefreshLoginAuth(X x)
        /// </summary>
        /// <param name="x"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshLoginAuth(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            string initLoginID = string.Empty;
            string LoginID = string.Empty;
            string GroupCode = string.Empty;
            string Contracts = string.Empty;
            string ConnectResult = string.Empty;

            // RED holds the login outcome; only the exact, case-sensitive text "True" counts as
            // success, so "true" or an absent key is handled as a failure.
            string keyX = "RED";
            if (ContentPairs.ContainsKey(keyX))
            {
                initLoginID = ContentPairs[keyX];
            }

            keyX = "DD0001";
            if (ContentPairs.ContainsKey(keyX))
            {
                LoginID = ContentPairs[keyX];
            }

            // DD0003 lists the tradable contracts in one string, which is split on double tabs
            // below.
            keyX = "DD0003";
            if (ContentPairs.ContainsKey(keyX))
            {
                Contracts = ContentPairs[keyX];
            }

            keyX = "DD0006";
            if (ContentPairs.ContainsKey(keyX))
            {
                GroupCode = ContentPairs[keyX];
            }

            keyX = "DD0031";
            if (ContentPairs.ContainsKey(keyX))
            {
                ConnectResult = ContentPairs[keyX];
            }

            // For a login that is not in the dictionary, nothing is updated and no event is set.
            if (o.ContainsKey(LoginID))
            {
                FxServerAccountInfo accountInfo = o[LoginID];
                // The group code is stored whether the login succeeded or failed.
                accountInfo.GroupCode = GroupCode;

                if (initLoginID.Equals("True"))
                {
                    //Login Success,Pump Current Request's Tradable Products.
                    accountInfo.bLoginSuccess = true;
                    accountInfo.LoginFailedMsg = string.Empty;
                    accountInfo.LoginFailedMsgCode = string.Empty;
                    // Contract names are separated by two tab characters, and RemoveEmptyEntries
                    // drops empty pieces, so "EURUSD\t\tUSDJPY\t\t" yields two names.
                    string[] tradableProductArray = { "\t\t" };
                    string[] strArray = Contracts.Split(tradableProductArray
                        , StringSplitOptions.RemoveEmptyEntries);
                    // Locking the account object serialises these additions with any other code
                    // that locks the same account. TryAdd leaves an existing entry with the same
                    // name in place, and contracts already on the account are never removed here.
                    lock (accountInfo)
                    {
                        foreach (var strProduct in strArray)
                        {
                            // Each contract is created with the name as its second argument, gets
                            // the same name as ContractName and is marked tradable.
                            var innerContract = new ixroRo.Contract(string.Empty, strProduct);
                            innerContract.ContractName = strProduct;
                            innerContract.AllowTrade = true;
                            accountInfo.TradableContracts.TryAdd(strProduct, innerContract);
                        }
                    }

                    // The login event is released once the contracts are in place, so waiters see
                    // the full tradable list.
                    accountInfo.OXGatewayLoginReplyEvent.Set();

                    // Dealer mode forwards the raw response; otherwise a LogonReply notice with
                    // empty text fields is queued.
                    if (bDealerMode)
                    {
                        accountInfo.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
                    }
                    else
                    {
                        accountInfo.AddNotify(UpdateMessage.UpdateType.LogonReply, "", "", "", null);
                    }
                }//if (initLoginID.Equals("True"))
                else
                {
                    //Login Failed
                    accountInfo.OXGatewayLoginReplyEvent.Set();
                    // On failure the DD0031 text is kept as the failure message and a LogonReply
                    // notice is queued; LoginFailedMsgCode and the tradable contracts are left as
                    // they were.
                    accountInfo.bLoginSuccess = false;
                    accountInfo.LoginFailedMsg = ConnectResult;
                    accountInfo.AddNotify(UpdateMessage.UpdateType.LogonReply, "", "", "", null);
                }
            }
        }
    }// FxResponse
}
