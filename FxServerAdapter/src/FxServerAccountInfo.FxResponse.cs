/*
 * Turns server replies into typed records and passes them to an FxServerAccountInfo: withdrawal
 * history, single price alert updates and triggers, the list of active alerts with their history,
 * and company terms. Each method reads the reply's ContentPairs by key and builds records field by
 * field. Repeated entries carry their position as a key suffix, such as Acc1, id0 or CurLg2. The
 * result goes to a notify method on the account info together with an UpdateMessage type. A
 * missing key leaves a field empty or null, but a present value that fails int or DateTime parsing
 * throws. Every method except the company terms one catches that at method level, logs it with
 * DecryptedBody and sends nothing further.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using NLog;

namespace FxServerAdapter
{
    public partial class FxResponse
    {
        /// <summary>
        /// Record fields use a 1-based suffix, so Count "2" reads Acc1, Ref1, and so on, then Acc2,
        /// Ref2. A missing string field becomes empty, and a missing Status or date stays null.
        /// Count "0" still notifies, with an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processWithdrawalHistoryReply(FxServerAccountInfo accountInfo)
        {
            try
            {
                // A missing or empty Count only logs at debug level and sends no notification. A
                // non-numeric Count throws into the catch below.
                if (ContentPairs.ContainsKey("Count") && !string.IsNullOrEmpty(ContentPairs["Count"]))
                {
                    int count = int.Parse(ContentPairs["Count"]);
                    List<WithdrawalRecord> historylist = new List<WithdrawalRecord>();
                    // The loop runs from 1 to count inclusive, matching the 1-based suffixes. A
                    // missing key does not stop it, so every index up to count yields a record,
                    // possibly with all fields blank.
                    for (int i = 1; i <= count; i++)
                    {

                        string key;
                        // These are declared fresh in each iteration, so a value from the previous
                        // record never carries over when a key is absent.
                        string WDAccount = string.Empty, WDRef = string.Empty, WDBankAccount = string.Empty, WDBankName = string.Empty;
                        string WDLastUpdatedBy = string.Empty;
                        string WDAmount = string.Empty;
                        int? statusValue = null;
                        DateTime? requestDate = null, UpdateDate = null;

                        key = string.Format("Acc{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            WDAccount = ContentPairs[key];
                        }

                        key = string.Format("Ref{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            WDRef = ContentPairs[key];
                        }

                        key = string.Format("BankName{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            WDBankName = ContentPairs[key];
                        }

                        key = string.Format("BankAccount{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            WDBankAccount = ContentPairs[key];
                        }

                        key = string.Format("BankAccount{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            WDBankAccount = ContentPairs[key];
                        }

                        key = string.Format("Amount{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            WDAmount = ContentPairs[key];
                        }

                        key = string.Format("Status{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            // Status and the two dates are parsed strictly, so a present but empty
                            // or malformed value throws and ends the whole reply. The dates use
                            // the invariant culture, as the price alert methods do.
                            statusValue = int.Parse(ContentPairs[key]);
                        }

                        key = string.Format("RequestDate{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            requestDate = DateTime.Parse(ContentPairs[key], CultureInfo.InvariantCulture);
                        }

                        key = string.Format("UpdateDate{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            UpdateDate = DateTime.Parse(ContentPairs[key], CultureInfo.InvariantCulture);
                        }

                        key = string.Format("LastUpdatedBy{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            WDLastUpdatedBy = ContentPairs[key];
                        }

                        // Amount stays the raw text sent by the server. Only Status and the two
                        // dates are converted.
                        historylist.Add(new WithdrawalRecord
                        {
                            Account = WDAccount,
                            Ref = WDRef,
                            BankName = WDBankName,
                            BankAccount = WDBankAccount,
                            Status = statusValue,
                            Amount = WDAmount,
                            RequestDate = requestDate,
                            UpdateDate = UpdateDate,
                            LastUpdateBy = WDLastUpdatedBy
                        });
                    }
                    // This is reached only if every index parsed. An exception on any one record
                    // means none of the records are delivered.
                    accountInfo.AddWithdrawalRecordsNotify(UpdateMessage.UpdateType.WithdrawHistoryReply, historylist);
                }
                else
                {
                    _logger.Log(LogLevel.Debug, string.Format("DecryptedBody not contain Count => \n{0}", DecryptedBody));
                }
            }
            catch (Exception ex)
            {
                // Logged at Error with the exception and the whole DecryptedBody, and no
                // withdrawal notification is sent.
                _logger.Log(LogLevel.Error, ex, string.Format(">> trucated DecryptedBody error=> \n{0}", DecryptedBody));
            }
        }

        /// <summary>
        /// Handles one price alert change, using keys without a suffix. The caller's mode becomes
        /// the record's Mode unless the login field carries an outcome marker that overrides it.
        /// For example, a call with mode 2 and login "del-success" delivers Mode 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processPriceAlertUpdate(FxServerAccountInfo accountInfo, int mode)
        {
            try
            {
                string ID = string.Empty, Ref = string.Empty, alertPrice = string.Empty, logInNo = string.Empty;
                int? GoodTillValue = null, TypeValue = null, ActiveValue = null;
                DateTime? timeinforce = null;

                if (ContentPairs.ContainsKey("id"))
                {
                    ID = ContentPairs["id"];
                }
                if (ContentPairs.ContainsKey("ref"))
                {
                    Ref = ContentPairs["ref"];
                }
                if (ContentPairs.ContainsKey("gt"))
                {
                    // gt, type and status go through int.Parse, which throws on an empty or
                    // non-numeric value. The catch then drops the whole update.
                    GoodTillValue = int.Parse(ContentPairs["gt"]);
                }
                if (ContentPairs.ContainsKey("type"))
                {
                    TypeValue = int.Parse(ContentPairs["type"]);
                }
                if (ContentPairs.ContainsKey("status"))
                {
                    ActiveValue = int.Parse(ContentPairs["status"]);
                }
                if (ContentPairs.ContainsKey("alertPrice"))
                {
                    alertPrice = ContentPairs["alertPrice"];
                }

                if (ContentPairs.ContainsKey("timeInForce"))
                {
                    timeinforce = DateTime.Parse(ContentPairs["timeInForce"], CultureInfo.InvariantCulture);
                }

                if (ContentPairs.ContainsKey("login"))
                {
                    logInNo = ContentPairs["login"];
                }
                // The match is exact and case-sensitive. Any other login value, or no login key at
                // all (logInNo stays empty), leaves mode as passed in.
                if (logInNo == "add-success")
                    mode = 0;
                if (logInNo == "del-success")
                    mode = 4;

                PriceAlertRecord record = new PriceAlertRecord
                {
                    ID = ID,
                    Contract = Ref,
                    GoodTill = GoodTillValue,
                    Type = TypeValue,
                    Active = ActiveValue,
                    AlertPrice = alertPrice,
                    Mode = mode,
                    timeinforce = timeinforce
                };
                // Sent as PriceAlertUpdate. If any earlier parse failed, this call is skipped
                // entirely.
                accountInfo.AddPriceAlertNotify(UpdateMessage.UpdateType.PriceAlertUpdate, record);
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, ex, string.Format(">> trucated DecryptedBody error=> \n{0}", DecryptedBody));
            }
        }

        /// <summary>
        /// Handles a fired alert using the same unsuffixed keys as the update handler, plus
        /// lastAlerted. Mode is fixed at 1 whatever the login field holds, and the record is sent
        /// as PriceAlertTrigger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processPriceAlertTrigger(FxServerAccountInfo accountInfo)
        {
            try
            {
                string ID = string.Empty, Ref = string.Empty, alertPrice = string.Empty, logInNo = string.Empty;
                int? GoodTillValue = null, TypeValue = null, ActiveValue = null;
                DateTime? timeinforce = null, lastalerted = null;

                if (ContentPairs.ContainsKey("id"))
                {
                    ID = ContentPairs["id"];
                }
                if (ContentPairs.ContainsKey("ref"))
                {
                    Ref = ContentPairs["ref"];
                }
                if (ContentPairs.ContainsKey("gt"))
                {
                    GoodTillValue = int.Parse(ContentPairs["gt"]);
                }
                if (ContentPairs.ContainsKey("type"))
                {
                    TypeValue = int.Parse(ContentPairs["type"]);
                }
                if (ContentPairs.ContainsKey("status"))
                {
                    ActiveValue = int.Parse(ContentPairs["status"]);
                }
                if (ContentPairs.ContainsKey("alertPrice"))
                {
                    alertPrice = ContentPairs["alertPrice"];
                }

                if (ContentPairs.ContainsKey("timeInForce"))
                {
                    timeinforce = DateTime.Parse(ContentPairs["timeInForce"], CultureInfo.InvariantCulture);
                }

                if (ContentPairs.ContainsKey("lastAlerted"))
                {
                    lastalerted = DateTime.Parse(ContentPairs["lastAlerted"], CultureInfo.InvariantCulture);
                }

                if (ContentPairs.ContainsKey("login"))
                {
                    logInNo = ContentPairs["login"];
                }

                PriceAlertRecord record = new PriceAlertRecord
                {
                    ID = ID,
                    Contract = Ref,
                    GoodTill = GoodTillValue,
                    Type = TypeValue,
                    Active = ActiveValue,
                    AlertPrice = alertPrice,
                    Mode = 1,
                    timeinforce = timeinforce,
                    lastalerted = lastalerted
                };
                accountInfo.AddPriceAlertNotify(UpdateMessage.UpdateType.PriceAlertTrigger, record);
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, ex, string.Format(">> trucated DecryptedBody error=> \n{0}", DecryptedBody));
            }
        }

        /// <summary>
        /// Reads two independent lists from one reply inside a single try: active alerts under
        /// "count" and alert history under "alertHistoryCount", both with 0-based suffixes. Each
        /// list is notified separately, the active one first. If building the active list throws,
        /// the history list is never read. If the history part throws, the active list has already
        /// been delivered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processPriceAlertReply(FxServerAccountInfo accountInfo)
        {
            try
            {
                // get alert count
                if (ContentPairs.ContainsKey("count") && !string.IsNullOrEmpty(ContentPairs["count"]))
                {
                    int count = int.Parse(ContentPairs["count"]);
                    List<PriceAlertRecord> alertList = new List<PriceAlertRecord>();
                    // The suffixes are 0-based here, unlike the withdrawal loop, so count "2"
                    // reads id0 and id1.
                    for (int i = 0; i < count; i++)
                    {
                        string key;
                        string ID = string.Empty, Ref = string.Empty, alertPrice = string.Empty;
                        int? goodtill = null, type = null, active = null;
                        DateTime? timeinforce = null, lastalerted = null;
                        key = string.Format("id{0}", i);
                        // The first index without an id ends the list. With count "3", if id0 and
                        // id2 exist but id1 does not, only the id0 record is kept. The fields
                        // after the id stay optional.
                        if (!ContentPairs.ContainsKey(key))
                            break;
                        ID = ContentPairs[key];

                        key = string.Format("ref{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            Ref = ContentPairs[key];
                        }

                        key = string.Format("gt{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            goodtill = int.Parse(ContentPairs[key]);
                        }

                        key = string.Format("type{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            type = int.Parse(ContentPairs[key]);
                        }

                        key = string.Format("status{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            active = int.Parse(ContentPairs[key]);
                        }

                        key = string.Format("alertPrice{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            alertPrice = ContentPairs[key];
                        }

                        key = string.Format("timeInForce{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            timeinforce = DateTime.Parse(ContentPairs[key], CultureInfo.InvariantCulture);
                        }
                        key = string.Format("lastAlerted{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            lastalerted = DateTime.Parse(ContentPairs[key], CultureInfo.InvariantCulture);
                        }

                        // Every active alert is tagged Mode 0, the same value the update handler
                        // assigns for "add-success".
                        alertList.Add(new PriceAlertRecord
                        {
                            ID = ID,
                            Contract = Ref,
                            GoodTill = goodtill,
                            Type = type,
                            Active = active,
                            AlertPrice = alertPrice,
                            Mode = 0,
                            lastalerted = lastalerted,
                            timeinforce = timeinforce
                        });
                    }
                    // Sent as PriceAlertReply even when the break above cut the list short or
                    // count was "0".
                    accountInfo.AddPriceAlertListNotify(UpdateMessage.UpdateType.PriceAlertReply, alertList);
                }
                else
                {
                    _logger.Log(LogLevel.Debug, string.Format("DecryptedBody not contain Count => \n{0}", DecryptedBody));
                }

                // get alert history count
                if (ContentPairs.ContainsKey("alertHistoryCount") && !string.IsNullOrEmpty(ContentPairs["alertHistoryCount"]))
                {
                    int count = int.Parse(ContentPairs["alertHistoryCount"]);
                    List<PriceAlertRecord> alertList = new List<PriceAlertRecord>();
                    // Unlike the active loop, a missing historyAlertId does not stop this loop, so
                    // each index up to the count yields a record. The contract is read from
                    // "Ref{i}" with a capital R rather than "ref{i}". alertPrice{i} and
                    // lastAlerted{i} are the same key names the active loop reads for index i.
                    for (int i = 0; i < count; i++)
                    {
                        string key;
                        string ID = string.Empty, Ref = string.Empty, alertPrice = string.Empty;
                        int? type = null, active = null;
                        DateTime? lastalerted = null;
                        key = string.Format("historyAlertId{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            ID = ContentPairs[key];
                        }

                        key = string.Format("alertType{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            type = int.Parse(ContentPairs[key]);
                        }

                        key = string.Format("alertPrice{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            alertPrice = ContentPairs[key];
                        }

                        key = string.Format("lastAlerted{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            lastalerted = DateTime.Parse(ContentPairs[key], CultureInfo.InvariantCulture);
                        }

                        key = string.Format("Ref{0}", i);
                        if (ContentPairs.ContainsKey(key))
                        {
                            Ref = ContentPairs[key];
                        }

                        // History records set neither GoodTill, timeinforce nor Mode. Active is
                        // passed as null because nothing in this loop assigns it.
                        alertList.Add(new PriceAlertRecord
                        {
                            ID = ID,
                            Contract = Ref,
                            Type = type,
                            Active = active,
                            AlertPrice = alertPrice,
                            lastalerted = lastalerted
                        });
                    }
                    // This uses the same notify method as the active list, told apart only by the
                    // PriceAlertHistoryReply type.
                    accountInfo.AddPriceAlertListNotify(UpdateMessage.UpdateType.PriceAlertHistoryReply, alertList);
                }
                else
                {
                    _logger.Log(LogLevel.Debug, string.Format("DecryptedBody not contain Count => \n{0}", DecryptedBody));
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, ex, string.Format(">> trucated DecryptedBody error=> \n{0}", DecryptedBody));
            }
        }

        /// <summary>
        /// Collects the company terms text fields and a currency list. CurLg keys are 1-based, so
        /// Count "2" reads CurLg1 and CurLg2, and a missing one is skipped without ending the loop.
        /// The terms are notified even when Count is absent, and any absent tm, dtm, dcryptotm, pg
        /// or pgcrypt field becomes an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processCompanyTermsReply(FxServerAccountInfo accountInfo)
        {
            List<string> list = new List<string>();
            if (ContentPairs.ContainsKey("Count"))
            {
                // Only the Count parsing and list building are guarded. A non-numeric Count is
                // swallowed without logging, the list stays empty, and the notification below
                // still goes out.
                try
                {
                    int count = int.Parse(ContentPairs["Count"], CultureInfo.InvariantCulture);
                    for (int i = 0; i < count; i++)
                    {
                        string key = "CurLg" + (i + 1);
                        if (ContentPairs.ContainsKey(key))
                        {
                            list.Add(ContentPairs[key]);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // No try surrounds this call, so an exception from the notify method reaches the
            // caller instead of being logged as in the other handlers.
            accountInfo.AddCompanyTermsNotify(UpdateMessage.UpdateType.CompanyTerms, new CompanyTerms
            {
                tm1 = ContentPairs.ContainsKey("tm1") ? ContentPairs["tm1"] : string.Empty,
                tm2 = ContentPairs.ContainsKey("tm2") ? ContentPairs["tm2"] : string.Empty,
                tm3 = ContentPairs.ContainsKey("tm3") ? ContentPairs["tm3"] : string.Empty,
                tm4 = ContentPairs.ContainsKey("tm4") ? ContentPairs["tm4"] : string.Empty,
                dtm1 = ContentPairs.ContainsKey("dtm1") ? ContentPairs["dtm1"] : string.Empty,
                dtm2 = ContentPairs.ContainsKey("dtm2") ? ContentPairs["dtm2"] : string.Empty,
                dtm3 = ContentPairs.ContainsKey("dtm3") ? ContentPairs["dtm3"] : string.Empty,
                dtm4 = ContentPairs.ContainsKey("dtm4") ? ContentPairs["dtm4"] : string.Empty,
                dcryptotm1 = ContentPairs.ContainsKey("dcryptotm1") ? ContentPairs["dcryptotm1"] : "",
                dcryptotm2 = ContentPairs.ContainsKey("dcryptotm2") ? ContentPairs["dcryptotm2"] : "",
                dcryptotm3 = ContentPairs.ContainsKey("dcryptotm3") ? ContentPairs["dcryptotm3"] : "",
                dcryptotm4 = ContentPairs.ContainsKey("dcryptotm4") ? ContentPairs["dcryptotm4"] : string.Empty,
                pg = ContentPairs.ContainsKey("pg") ? ContentPairs["pg"] : "",
                pgcrypt = ContentPairs.ContainsKey("pgcrypt") ? ContentPairs["pgcrypt"] : "",
                currencyList = list
            });
        }
    }
}
