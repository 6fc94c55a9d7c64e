/*
 * Applies a price-update message, already split into key/value pairs in ContentPairs, to the
 * contracts an account holds. A count entry says how many numbered contract blocks the message
 * carries. For each index the code reads the symbol, fetches or creates the matching contract in
 * account.TradableContracts, and overwrites only those fields whose indexed keys are present.
 * Every contract write happens while gun94wiop1 is held, and parse failures are caught and logged
 * at the field-group, index or whole-message level. Afterwards the account gets notifications
 * whose kind depends on bDealerMode and on whether any view or trade permission changed.
 */
using System;
using System.Text;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using FxServer.BaseFinance;
using NLog;

namespace FxServerAdapter
{
    public partial class FxResponse
    {
        /// <summary>
        /// NoInlining keeps this method as its own frame, so it appears by name in stack traces and
        /// profiler output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessPriceUpdate(FxServerAccountInfo account)
        {
            // Called before the count key is checked, so it runs for every message passed here,
            // even one that later fails to parse.
            DumpPriceUpdate(ri.UserText9);

            // Becomes true only when a CANVIEW or CANTRADE value differs from the contract's
            // current permission. It stays set even if a later field of the same contract throws,
            // and it drives the extra notifications at the end of the method.
            bool bFutureParameterChanged = false;

            // Without the count key no contract is touched and only the error in the else branch
            // is logged, but the notifications at the end are still queued.
            if(ContentPairs.ContainsKey(StBookKeeper.PriceString))
            {
                // The count is kept as text here and converted inside the try, so a malformed
                // value is caught and logged instead of escaping the method.
                String priceCount = ContentPairs[StBookKeeper.PriceString];
                try
                {
                    // int.Parse throws on a non-numeric or out-of-range count, and the outer catch
                    // logs it. A count of zero or less skips the loop without any log entry.
                    int priceUpdateVolume = int.Parse(priceCount);
                    if (priceUpdateVolume > 0)
                    {
                        // Held for the whole loop, so no other thread that locks gun94wiop1 can
                        // run between the indices of this message.
                        lock(gun94wiop1)
                        {
                            // Indices run from 1 to the count inclusive, so a count of 3 formats
                            // keys for 1, 2 and 3. An index whose ORDER key is missing is skipped
                            // without logging.
                            for (int i = 1; i <= priceUpdateVolume; i++)
                            {
                                // This try isolates one index: an exception escaping the field
                                // handling is logged with the whole decrypted body, and the loop
                                // moves on to the next index.
                                try
                                {
                                    // StBookKeeper constants serve as format templates with the
                                    // index as the argument, so each field key belongs to exactly
                                    // one contract block in the message.
                                    string orderString = String.Format(StBookKeeper.ORDER, i);
                                    if (ContentPairs.ContainsKey(orderString))
                                    {
                                        // Declared null here, but both branches below assign it
                                        // inside the lock before any field is set.
                                        ixroRo.Contract contract = null;
                                        string symbol = ContentPairs[orderString];
                                        // Monitor locks are reentrant, so taking gun94wiop1 again
                                        // on a thread that already holds it from the outer lock
                                        // does not block.
                                        lock (gun94wiop1)
                                        {
                                            // An existing contract is reused and mutated in place,
                                            // so fields absent from this message keep the values
                                            // left by earlier updates.
                                            if (account.TradableContracts.ContainsKey(symbol))
                                            {
                                                contract = account.TradableContracts[symbol];
                                                // CurrOrder records the position this contract held
                                                // in the most recent message that mentioned it.
                                                contract.CurrOrder = i;
                                            }
                                            else
                                            {
                                                // A contract seen for the first time is created with
                                                // an empty first argument and the symbol, then
                                                // stored under that symbol so later messages reuse
                                                // it. TryAdd leaves any existing entry for the key
                                                // in place.
                                                contract = new ixroRo.Contract("", symbol);
                                                contract.CurrOrder = i;
                                                account.TradableContracts.TryAdd(symbol, contract);
                                            }
                                        }


                                        // Collects a readable trace of each field applied to this
                                        // contract, starting with the symbol.
                                        StringBuilder dumpmsg = new StringBuilder();
                                        dumpmsg.Append(ri.UserText99).Append(symbol);

                                        // All fields are applied in order inside one try. The
                                        // first parse failure stops the remaining fields for this
                                        // contract but keeps those already set. It also skips the
                                        // symbol rebuild and the dealer-mode distribution at the
                                        // end of the block.
                                        try
                                        {
                                            // orderString is reused for each key in turn. Each
                                            // block below checks for its key, parses the value,
                                            // stores it on the contract and appends it to the
                                            // trace.
                                            orderString = String.Format(StBookKeeper.DECIMALS, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // DecimalPlace uses int.Parse, so a value with a
                                                // decimal point, or a blank value, throws and ends
                                                // this contract's updates here.
                                                contract.DecimalPlace = int.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText100).Append(contract.DecimalPlace);
                                            }

                                            // Bid and ask each replace the stored quote only when
                                            // present; a message carrying only one side leaves the
                                            // other side as it was.
                                            orderString = String.Format(StBookKeeper.BID, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // Double.Parse without a culture argument reads the
                                                // text using the current thread culture. The
                                                // CurrencyType parse further down uses the invariant
                                                // culture instead.
                                                contract.bid = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText101).Append(contract.bid);
                                            }
                                            orderString = String.Format(StBookKeeper.ASK, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.ask = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText102).Append(contract.ask);
                                            }
                                            // The four high/low values are independent: each is
                                            // overwritten only when its own key appears.
                                            orderString = String.Format(StBookKeeper.BIDHIGH, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.bidhigh = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText103).Append(contract.bidhigh);
                                            }
                                            orderString = String.Format(StBookKeeper.BIDLOW, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.bidlow = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText104).Append(contract.bidlow);
                                            }
                                            orderString = String.Format(StBookKeeper.ASKHIGH, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.askhigh = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText105).Append(contract.askhigh);
                                            }
                                            orderString = String.Format(StBookKeeper.ASKLOW, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.asklow = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText106).Append(contract.asklow);
                                            }
                                            orderString = String.Format(StBookKeeper.QUOTATIONTIME, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // The quotation time value may carry a second part
                                                // after the ri.UserText21 marker. The text before
                                                // the marker stays in PriceTag, and the text from
                                                // one character past the marker's index goes to
                                                // QuoteID. For a 10-character value with the marker
                                                // found at index 6, PriceTag keeps characters 0 to 5
                                                // and QuoteID gets characters 7 to 9.
                                                contract.PriceTag = ContentPairs[orderString];
                                                int index = contract.PriceTag.IndexOf(ri.UserText21);
                                                // When the marker is absent, PriceTag holds the
                                                // whole value and QuoteID keeps whatever an earlier
                                                // update left, which the trace then records.
                                                if (index > -1)
                                                {
                                                    contract.QuoteID = contract.PriceTag.Substring(index + 1);
                                                    contract.PriceTag = contract.PriceTag.Substring(0, index);
                                                }
                                                dumpmsg.Append(String.Format(ri.UserText107,
                                                    contract.PriceTag));
                                                dumpmsg.Append(String.Format(ri.UserText108,
                                                    contract.QuoteID));
                                            }
                                            orderString = String.Format(StBookKeeper.ARRIVEDTIME, i);
                                            // A value equal to ri.UserText116 leaves arrivedTime
                                            // unchanged. Any other value goes through
                                            // DateTime.Parse, which throws on text it cannot read
                                            // and so ends this contract's field updates.
                                            if (ContentPairs.ContainsKey(orderString) &&
                                                ContentPairs[orderString] != ri.UserText116)
                                            {
                                                contract.arrivedTime = DateTime.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText117).Append(contract.arrivedTime);
                                            }
                                            orderString = String.Format(StBookKeeper.ISDIRECTQUOTE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // Each flag field is true only for an exact,
                                                // case-sensitive match with ri.UserText27. Any other
                                                // text present under the key sets the flag false
                                                // rather than leaving it unchanged.
                                                contract.DirectQuote = ContentPairs[orderString].Equals(ri.UserText27);
                                                dumpmsg.Append(ri.UserText118).Append(contract.DirectQuote);
                                            }
                                            orderString = String.Format(StBookKeeper.ISDIRECTBSD, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.BSD = ContentPairs[orderString].Equals(ri.UserText27);
                                                dumpmsg.Append(ri.UserText119).Append(contract.BSD);
                                            }
                                            orderString = String.Format(StBookKeeper.ISDIRECTBASEQUOTE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.BaseDirectQuote = ContentPairs[orderString].Equals(ri.UserText27);
                                                dumpmsg.Append(ri.UserText120).Append(contract.BaseDirectQuote);
                                            }
                                            // Base bid and ask are stored alongside the
                                            // BaseDirectQuote flag set just above. Each is written
                                            // only if its own key is present, with no check that
                                            // they arrive together.
                                            orderString = String.Format(StBookKeeper.BASEBID, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.BaseBid = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText121).Append(contract.BaseBid);
                                            }
                                            orderString = String.Format(StBookKeeper.BASEASK, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.BaseAsk = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText122).Append(contract.BaseAsk);
                                            }
                                            orderString = String.Format(StBookKeeper.ISCOUNTERDIRECT, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.CounterDirectQuote = ContentPairs[orderString].Equals(ri.UserText27);
                                                dumpmsg.Append(ri.UserText123).Append(contract.CounterDirectQuote);
                                            }
                                            orderString = String.Format(StBookKeeper.COUNTERCONVERTRATE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // CounterRate and RateVariance below are stored as
                                                // parsed doubles, with no range check.
                                                contract.CounterRate = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText124).Append(contract.CounterRate);
                                            }
                                            orderString = String.Format(StBookKeeper.ADJVARIANCE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.RateVariance = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText125).Append(contract.RateVariance);
                                            }
                                            orderString = String.Format(StBookKeeper.STATUS, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // Only 0, -1 and 1 are mapped to a status. Any other
                                                // number leaves the previous status in place, and
                                                // the trace still records that value.
                                                int nstatus = int.Parse(ContentPairs[orderString]);
                                                if (nstatus == 0)
                                                    contract.status = ixroRo.Contract.TradeStatus.None;
                                                else if (nstatus == -1)
                                                    contract.status = ixroRo.Contract.TradeStatus.Suspend;
                                                else if (nstatus == 1)
                                                    contract.status = ixroRo.Contract.TradeStatus.PricingSuspend;

                                                dumpmsg.Append(ri.UserText126).Append(contract.status);
                                            }
                                            orderString = String.Format(StBookKeeper.ITEMCATEGORY, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // ItemCategory is stored as a plain integer, and a
                                                // non-numeric value throws here like the other
                                                // int.Parse fields.
                                                contract.ItemCategory = int.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText127).Append(contract.ItemCategory);
                                            }
                                            orderString = String.Format(StBookKeeper.UNITAMOUNT, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.ContractSize = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText128).Append(contract.ContractSize);
                                            }
                                            orderString = String.Format(StBookKeeper.BOS_POINTS, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // OrderPips uses int.Parse and so can throw, whereas
                                                // the ask-side value below uses TryParse.
                                                contract.OrderPips = int.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText129).Append(contract.OrderPips);
                                            }
                                            orderString = String.Format(StBookKeeper.BOS_POINTS_ASK, i);

                                            string maskString;
                                            int askpips;
                                            // Because TryGetValue is combined with TryParse, a
                                            // missing or non-numeric ask value is skipped silently
                                            // and does not stop the fields after it.
                                            if (ContentPairs.TryGetValue(orderString, out maskString)
                                                && Int32.TryParse(maskString, out askpips))
                                            {
                                                contract.OrderPipsAsk = askpips;
                                                dumpmsg.Append(ri.UserText130).Append(contract.OrderPipsAsk);
                                            }
                                            orderString = String.Format(StBookKeeper.CURR1, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // Both currencies feed the symbol rebuilt at the end
                                                // of this block. If a message omits them, the values
                                                // kept from an earlier update are used.
                                                contract.BaseCurrency = ContentPairs[orderString];
                                                dumpmsg.Append(ri.UserText131).Append(contract.BaseCurrency);
                                            }
                                            orderString = String.Format(StBookKeeper.CURR2, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.CounterCurrency = ContentPairs[orderString];
                                                dumpmsg.Append(ri.UserText132).Append(contract.CounterCurrency);
                                            }
                                            orderString = String.Format(StBookKeeper.BIDSWAP, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.BidInterestRate = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText133).Append(contract.BidInterestRate);
                                            }
                                            orderString = String.Format(StBookKeeper.ASKSWAP, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.AskInterestRate = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText134).Append(contract.AskInterestRate);
                                            }
                                            orderString = String.Format(StBookKeeper.SWAPTYPE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // SWAPTYPE is stored in IntestMethod as a plain
                                                // integer, without a range check.
                                                contract.IntestMethod = int.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText135).Append(contract.IntestMethod);
                                            }
                                            orderString = String.Format(StBookKeeper.CANVIEW, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // The new permission is compared with the current
                                                // one before it is assigned. Only a real change, not
                                                // a repeat of the current value, sets
                                                // bFutureParameterChanged.
                                                bool NewValue = ContentPairs[orderString].Equals(ri.UserText27);
                                                if (NewValue != contract.GlobalAllowView)
                                                {
                                                    bFutureParameterChanged = true;
                                                    contract.GlobalAllowView = NewValue;
                                                }
                                                dumpmsg.Append(ri.UserText136).Append(contract.GlobalAllowView);
                                            }
                                            orderString = String.Format(StBookKeeper.CANTRADE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // Same change test as the view flag; a flip of
                                                // either one is enough to trigger the settings
                                                // notification after the loop.
                                                bool NewValue = ContentPairs[orderString].Equals(ri.UserText27);
                                                if (NewValue != contract.GlobalAllowTrade)
                                                {
                                                    bFutureParameterChanged = true;
                                                    contract.GlobalAllowTrade = NewValue;
                                                }
                                                dumpmsg.Append(ri.UserText137).Append(contract.GlobalAllowTrade);
                                            }

                                            orderString = String.Format(StBookKeeper.MAX_TRAILING_BOS, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // The maximum and minimum trailing stops are stored
                                                // independently as integers, and either can arrive
                                                // without the other.
                                                contract.MaximumTrailingStop = int.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText138).Append(contract.MaximumTrailingStop);
                                            }
                                            orderString = String.Format(StBookKeeper.MIN_TRAILING_BOS, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.MinimumTrailingStop = int.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText150).Append(contract.MinimumTrailingStop);
                                            }
                                            orderString = String.Format(StBookKeeper.DISPLAY, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // The display names are copied verbatim from the
                                                // message with no parsing, so they cannot throw.
                                                contract.EnglishDisplay = ContentPairs[orderString];
                                                dumpmsg.Append(ri.UserText151).Append(contract.EnglishDisplay);
                                            }
                                            orderString = String.Format(StBookKeeper.TCHINESE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.TChineseDisplay = ContentPairs[orderString];
                                                dumpmsg.Append(ri.UserText152).Append(contract.TChineseDisplay);
                                            }
                                            orderString = String.Format(StBookKeeper.SCHINESE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.SChineseDisplay = ContentPairs[orderString];
                                                dumpmsg.Append(ri.UserText153).Append(contract.SChineseDisplay);
                                            }
                                            orderString = String.Format(StBookKeeper.JAPANESE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.JapaneseDisplay = ContentPairs[orderString];
                                                dumpmsg.Append(ri.UserText154).Append(contract.JapaneseDisplay);
                                            }
                                            orderString = String.Format(StBookKeeper.MIDRATE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                contract.MeanRate = Double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText155).Append(contract.MeanRate);
                                            }
                                            orderString = String.Format(StBookKeeper.ISSUSPEND, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // Suspended is a boolean kept separately from the
                                                // numeric status mapped above; one can change
                                                // without the other.
                                                contract.Suspended =
                                                    ContentPairs[orderString].Equals(ri.UserText27);
                                                dumpmsg.Append(ri.UserText156).Append(contract.Suspended);
                                            }
                                            orderString = String.Format(StBookKeeper.MKDEPTH, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // Market depth is kept as the raw string from the
                                                // message.
                                                contract.MKDepth = ContentPairs[orderString];
                                                dumpmsg.Append(ri.UserText157).Append(contract.MKDepth);
                                            }
                                            orderString = String.Format(StBookKeeper.MAXLOTSIZE, i);
                                            if (ContentPairs.ContainsKey(orderString))
                                            {
                                                // GlobalMaxLot is parsed as a double with the
                                                // current thread culture, like the other prices.
                                                contract.GlobalMaxLot = double.Parse(ContentPairs[orderString]);
                                                dumpmsg.Append(ri.UserText158).Append(contract.GlobalMaxLot);
                                            }
                                            orderString = String.Format(StBookKeeper.CURRENCY, i);

                                            // maskString is reused from the ask-pips lookup;
                                            // TryGetValue overwrites it with this key's value when
                                            // the key is present.
                                            if (ContentPairs.TryGetValue(orderString, out maskString))
                                            {
                                                // CurrencyType is parsed with the invariant culture,
                                                // so its digits are read the same way whatever the
                                                // thread culture.
                                                contract.CurrencyType = int.Parse(maskString, CultureInfo.InvariantCulture);
                                                dumpmsg.Append(ri.UserText160).Append(contract.CurrencyType);
                                            }

                                            // The symbol is rebuilt from the base and counter
                                            // currencies through the ri.UserText24 template,
                                            // overwriting the symbol given to the constructor. The
                                            // dictionary key stays the symbol received in the
                                            // message.
                                            contract.symbol = String.Format(ri.UserText24,
                                                contract.BaseCurrency, contract.CounterCurrency);
                                            dumpmsg.Append(ri.UserText161).Append(contract.symbol);
                                            // In dealer mode, each contract whose fields all
                                            // parsed is queued for distribution, one at a time.
                                            // Outside dealer mode, a single account-wide notice is
                                            // raised after the loop instead.
                                            if (bDealerMode)
                                            {
                                                account.AddDistributePriceNotify(contract);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Logs the decrypted body and the symbol; the contract
                                            // keeps any fields set before the failure.
                                            _logger.Log(LogLevel.Error, ex,
                                                String.Format(ri.UserText162,
                                                    DecryptedBody, symbol));
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Per-index catch: logs the whole decrypted body and lets the
                                    // loop continue with the next index.
                                    _logger.Log(
                                        LogLevel.Error,
                                        ex,
                                        String.Format(ri.UserText55, DecryptedBody));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached mainly when the count fails to parse, since each index has its own
                    // catch inside the loop.
                    _logger.Log(
                        LogLevel.Error,
                        ex,
                        String.Format(ri.UserText55, DecryptedBody));
                }
            }
            else
            {
                // Missing count key: the decrypted body is logged, and account.TradableContracts
                // is left unchanged.
                _logger.Log(LogLevel.Error,
                    String.Format(ri.UserText163, DecryptedBody));
            }

            // Outside dealer mode a PriceUpdate notice is queued on every call, even when nothing
            // was parsed. A PriceSettingUpdate follows only when a permission flag changed.
            if (!bDealerMode)
            {
                account.AddNotify(UpdateMessage.UpdateType.PriceUpdate, "", "", "", null);
                if (bFutureParameterChanged)
                {
                    account.AddNotify(UpdateMessage.UpdateType.PriceSettingUpdate, "", "", "", null);
                }
            }
            else
            {
                if (bFutureParameterChanged)
                {
                    // In dealer mode, a permission change forwards the body to all recipients
                    // unless ServiceCode is 0x10 and FunctionCode is 8 together. If either code
                    // differs, the body is forwarded.
                    if (this.ServiceCode != 0x10 || this.FunctionCode != 8)
                    {
                        // EncryptedBody is passed instead of the parsed contracts, so recipients
                        // get the message as it arrived.
                        account.AddNotify(UpdateMessage.UpdateType.RedirectMessageToAll, "", "", "", this.EncryptedBody);
                    }
                }
            }
        }
    }
}
