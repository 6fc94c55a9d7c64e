/*
 * Handles three kinds of server replies by reading fields from the ContentPairs map of the current
 * response and writing them into FxServerAccountInfo entries in the shared dictionary passed in.
 * The login handler decides success from one field, then gathers either error details or the
 * account's settings, copies them onto the matching account and raises a LogonReply notification.
 * On failure it puts the failure details on the first account in the dictionary instead. The two
 * order handlers find the account by one key, then either re-key a pending order from its
 * temporary id to the server's id or mark it taken up and raise a pending-deal update. Exceptions
 * inside each handler are logged together with DecryptedBody instead of reaching the caller.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection.Emit;
using System.Runtime.Remoting;

using NLog;

using FxServerCryptoCS;

using ixroRo;

#endregion

namespace FxServerAdapter
{
    public partial class FxResponse
    {
        #region Methods

        /// <summary>
        /// Builds the result of a logon reply in local variables first and only then copies them
        /// onto an account. Success copies them onto the account named in the reply; failure copies
        /// them onto the first account in the dictionary, so exactly one LogonReply notification is
        /// raised in most paths. An empty dictionary gets no notification.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoginResponse(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {   
            try
            {
                #region Login

                // Login starts as true, so a reply without the result key, or with a null value
                // for it, is handled as a success.
                bool login         = true;
                string loginerror  = string.Empty;
                string loginerrorcode = string.Empty;
                int expiry = 0;
                string prefix = string.Empty;
                int twofa = 0;
                string email = string.Empty;
                string mobile = string.Empty;

                // The result field is compared lowercased, so the match is case-insensitive on the
                // reply side. Only an exact match with the string from GHkRvHVHQ1(38400) counts as
                // success.
                if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32958)))
                {
                    if (ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32958)] != null)
                    {
                        login = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32958)].ToLower().Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38400));
                    }

                    // On failure, an explicit error message wins. Only when no message is present
                    // is the raw result value checked for the second-factor case, which fills the
                    // twofa, prefix, email, mobile and expiry fields.
                    if (!login)
                    {
                        if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52016)))
                        {
                            loginerror = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52016)];
                        }
                        else if (ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32958)].ToLower().Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52028)))
                        {
                            // The error code is set to the same string the result value was
                            // matched against. The later code field can still overwrite it.
                            loginerrorcode = lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52028);

                            // A failed int.TryParse writes 0 into twofa, so a malformed value is
                            // logged and then carried on as 0. An absent key also leaves it at 0.
                            if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52038)) && !int.TryParse(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52038)], out twofa))
                            {
                                _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52052) + ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52038)]);
                            }

                            if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52084)))
                            {
                                prefix = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52084)];
                            }

                            if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52100)))
                            {
                                email = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52100)];
                            }

                            if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52114)))
                            {
                                mobile = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52114)];
                            }

                            // Same pattern as twofa: a missing or malformed expiry ends up as 0.
                            // Only the malformed case is logged.
                            if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52130)) && !int.TryParse(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52130)], out expiry))
                            {
                                _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52146) + ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52130)]);
                            }
                        }

                        // An explicit code field overrides any code set above, including the
                        // second-factor code.
                        if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32990)))
                        {
                            loginerrorcode = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(32990)];
                        }
                    }
                }

                // This block runs for a successful result and can still flip login to false when
                // the account cannot be resolved. The failure block below depends on that.
                if (login)
                {
                    string web = string.Empty;
                    string aeweb = string.Empty;
                    string chartlink = string.Empty;
                    string firstimelogin = string.Empty;
                    string displayCurrency = string.Empty;
                    // Defaults used when the reply omits a field: rate and leverage 1.0, operator
                    // D, no password rules, and a maximum password age of int.MaxValue.
                    decimal conversionRate = 1.0m;
                    decimal leverage = 1.0m;
                    string conversionOperator = ConversionOperator.D.ToString();
                    string passctrl_msg = string.Empty;
                    string passctrl_sblist = string.Empty;
                    int passwd_age = 0;
                    int passwd_min_length = 0;
                    int passwd_max_length = 0;
                    int passwd_num_lower = 0;
                    int passwd_num_upper = 0;
                    int passwd_num_digit = 0;
                    int passwd_num_symbol = 0;
                    bool passwd_allow_reuse = false;
                    int passwd_max_age = int.MaxValue;
                    int priceDepth = 0;

                    // This value is handed to the static setIsHex before any account lookup. It
                    // therefore takes effect even if the account turns out to be unknown.
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(31926)))
                    {
                        FxServerProtocolRequest.setIsHex(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(31926)]);
                    }
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52180)))
                    {
                        web = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52180)];
                    }
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52190)))
                    {
                        aeweb = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52190)];
                    }
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52204)))
                    {
                        chartlink = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52204)];
                    }
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52226)))
                    {
                        firstimelogin = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52226)];
                    }
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52252)))
                    {
                        displayCurrency = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52252)];
                    }
                    // A failed TryParse resets the out value to zero, so a malformed rate or
                    // leverage is logged and set back to its 1.0 default.
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52278)) && !decimal.TryParse(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52278)], out conversionRate))
                    {
                        _logger.Log(LogLevel.Error,
                                lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52300) + ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52278)]);
                        conversionRate = 1.0m;
                    }
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52340)) && !decimal.TryParse(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52340)], out leverage))
                    {
                        _logger.Log(LogLevel.Error,
                                lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52360) + ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52340)]);
                        leverage = 1.0m;
                    }
                    // The operator is kept as the raw string here and only mapped to the enum when
                    // it is copied to the account.
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52398)))
                    {
                        conversionOperator = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52398)];
                    }

                    // Password Control
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52426)))
                    {
                        passctrl_msg = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52426)];
                    }
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52454)))
                    {
                        passctrl_sblist = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52454)];
                    }
                    // A malformed password age is logged and left at 0 by the failed TryParse.
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52488)) && !int.TryParse(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52488)], out passwd_age))
                    {
                        _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52512) + ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52488)]);
                    }
                    // priceDepth is parsed here but used only in the non-dealer branch, and only
                    // when its key is present. A malformed value leaves it at 0.
                    if (ContentPairs.Keys.Contains(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52554)) && !int.TryParse(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52554)], out priceDepth))
                    {
                        _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52576) + ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52554)]);
                    }

                    // The rules string is a comma-separated list of name:value pairs. For example,
                    // two pairs "x:8,y:2" split into ["x:8","y:2"], and each is then split into
                    // name and value. A pair whose name matches none of the branches is ignored.
                    if (passctrl_msg != string.Empty)
                    {
                        foreach (var passCtrlItem in passctrl_msg.Split(','))
                        {
                            // item[0] is the rule name and item[1] its value. A later pair with
                            // the same name overwrites the earlier one.
                            string[] item = passCtrlItem.Split(':');

                            if (lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52616) == item[0])
                            {
                                if (!int.TryParse(item[1], out passwd_min_length))
                                {
                                    _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52626) + item[1]);
                                }
                            }
                            else if (lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52682) == item[0])
                            {
                                if (!int.TryParse(item[1], out passwd_max_length))
                                {
                                    _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52692) + item[1]);
                                }
                            }
                            else if (lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52748) == item[0])
                            {
                                if (!int.TryParse(item[1], out passwd_num_lower))
                                {
                                    _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52758) + item[1]);
                                }
                            }
                            else if (lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52812) == item[0])
                            {
                                if (!int.TryParse(item[1], out passwd_num_upper))
                                {
                                    _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52822) + item[1]);
                                }
                            }
                            else if (lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52874) == item[0])
                            {
                                if (!int.TryParse(item[1], out passwd_num_digit))
                                {
                                    _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52884) + item[1]);
                                }
                            }
                            else if (lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52936) == item[0])
                            {
                                if (!int.TryParse(item[1], out passwd_num_symbol))
                                {
                                    _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52884) + item[1]);
                                }
                            }
                            else if (lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52946) == item[0])
                            {
                                // Reuse is allowed only when the value parses to exactly 1. Any
                                // other number, or a parse failure, leaves it false.
                                int temp;

                                if (!int.TryParse(item[1], out temp))
                                {
                                    _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52956) + item[1]);
                                }
                                else
                                {
                                    passwd_allow_reuse = (temp == 1);
                                }
                            }
                            else if (lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53012) == item[0])
                            {
                                // A failed parse sets the maximum age to 0, not back to the
                                // int.MaxValue default.
                                if (!int.TryParse(item[1], out passwd_max_age))
                                {
                                    _logger.Log(LogLevel.Error, lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53022) + item[1]);
                                }
                            }
                        }
                    }

                    // Dealer mode finds the account by a different key and copies only the core
                    // login fields and group code. Password rules, leverage, contracts, timeouts
                    // and price depth are set only in the other branch.
                    if (bDealerMode)
                    {
                        if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53070)))
                        {
                            string acc = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53070)];
                            // In dealer mode, an account that is missing from the dictionary gets
                            // no update and no notification. Login stays true, so the failure
                            // block below does not run either.
                            if (o.ContainsKey(acc))
                            {
                                FxServerAccountInfo account = o[acc];
                                if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25210)))
                                {
                                    account.GroupCode = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25210)];
                                }

                                // These assignments mirror those in the non-dealer branch. A field
                                // added to one branch needs adding to the other if dealer accounts
                                // should see it.
                                account.bLoginSuccess = login;
                                account.LoginFailedMsg = loginerror;
                                account.LoginFailedMsgCode = loginerrorcode;
                                account.web = web;
                                account.aeweb = aeweb;

                                account.chartlink = chartlink;
                                // First-time login is true only when the string equals
                                // GHkRvHVHQ1(24634) exactly. The comparison is ordinal and
                                // case-sensitive, and an absent field gives false.
                                account.FirstTimeLogin = firstimelogin.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(24634));
                                account.displayCurrency = displayCurrency;
                                account.conversionRate = conversionRate;
                                // Only the exact string produced by
                                // ConversionOperator.M.ToString() maps to M; anything else,
                                // lowercase included, maps to D. For example, "M" gives M, while
                                // "m" or an empty string gives D.
                                account.conversionOperator = conversionOperator == ConversionOperator.M.ToString()
                                                                    ? ConversionOperator.M
                                                                    : ConversionOperator.D;

                                // The notification is raised after all fields are set, so a
                                // listener reading the account sees the complete state.
                                account.AddNotify(UpdateMessage.UpdateType.LogonReply, "", "", "", null);
                            
                            }
                        }
                    }
                    else
                    {
                        // Outside dealer mode, a missing account key or an unknown account turns
                        // the result into a failure. The failure block below then reports the
                        // error on the first account in the dictionary.
                        if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25140)))
                        {
                            string acc = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25140)];
                            if (o.ContainsKey(acc))
                            {
                                FxServerAccountInfo account = o[acc];
                                account.bLoginSuccess = login;
                                account.LoginFailedMsg = loginerror;
                                account.LoginFailedMsgCode = loginerrorcode;
                                account.web = web;
                                account.aeweb = aeweb;
                                account.chartlink = chartlink;
                                account.FirstTimeLogin = firstimelogin.Equals(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(24634));
                                account.displayCurrency = displayCurrency;
                                account.conversionRate = conversionRate;
                                account.conversionOperator = conversionOperator == ConversionOperator.M.ToString()
                                                                    ? ConversionOperator.M
                                                                    : ConversionOperator.D;
                                // The raw rules string and list are stored along with the parsed
                                // numbers, so the account holds both forms.
                                account.passctrl_msg = passctrl_msg;
                                account.passctrl_sblist = passctrl_sblist;
                                account.passwd_age = passwd_age;
                                account.passwd_min_length = passwd_min_length;
                                account.passwd_max_length = passwd_max_length;
                                account.passwd_num_lower = passwd_num_lower;
                                account.passwd_num_upper = passwd_num_upper;
                                account.passwd_num_digit = passwd_num_digit;
                                account.passwd_num_symbol = passwd_num_symbol;
                                account.passwd_allow_reuse = passwd_allow_reuse;
                                account.passwd_max_age = passwd_max_age;

                                // Leverage
                                account.leverage = leverage;

                                if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25210)))
                                {
                                    account.GroupCode = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(25210)];
                                }

                                // Each contract named in the list is marked tradable. Contracts
                                // already on the account but not named keep their current
                                // AllowTrade value. RemoveEmptyEntries drops blanks from doubled
                                // separators.
                                if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38392)))
                                {
                                    string[] sep = { lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26982) };
                                    string[] allContract = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(38392)].Split(sep, StringSplitOptions.RemoveEmptyEntries);
                                    // The lock on gun94wiop1 keeps the check and the add for each
                                    // contract together while this list is applied.
                                    lock (gun94wiop1)
                                    {
                                        foreach (var s in allContract)
                                        {
                                            // An existing contract is updated in place rather than
                                            // replaced, so its other fields are kept. A name that
                                            // appears twice in the list takes this path the second
                                            // time.
                                            if (account.TradableContracts.ContainsKey(s))
                                            {
                                                account.TradableContracts[s].AllowTrade = true;

                                                continue;
                                            }

                                            // A new contract is created with an empty first
                                            // argument and the name as its second, then flagged
                                            // tradable before it is added.
                                            Contract c = new Contract(String.Empty, s);
                                            c.ContractName = s;
                                            c.AllowTrade = true;

                                            account.TradableContracts.TryAdd(s, c);
                                        }
                                    }
                                }

                                if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53082)))
                                {
                                    // A malformed value leaves the timeout at 0, which turns the
                                    // session countdown off, and the update goes on.
                                    int.TryParse(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53082)], out account.sesstimeoutalert);
                                    _logger.Log(LogLevel.Trace, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53118), account.sesstimeoutalert));
                                }

                                // Same rule as the alert timeout: a malformed value leaves the
                                // field at 0, and its value is traced.
                                if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53172)))
                                {
                                    int.TryParse(ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53172)], out account.sesstimeoutdisconn);
                                    _logger.Log(LogLevel.Trace, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53212), account.sesstimeoutdisconn));
                                }

                                if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(52554)))
                                {
                                    // Only the value 1 turns price depth on; any other value
                                    // turns it off. A bad value was logged by the earlier
                                    // TryParse, which left priceDepth at 0.
                                    account.viewPriceDepth = (priceDepth == 1);
                                    _logger.Log(LogLevel.Trace, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53276), account.viewPriceDepth));
                                }

                                // This notification is raised only after contracts, timeouts and
                                // price depth are in place.
                                account.AddNotify(UpdateMessage.UpdateType.LogonReply, "", "", "", null);
                            }
                            else
                            {
                                // The message is formatted with the unknown account id, so it
                                // names which account was not found.
                                login = false;
                                loginerror = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53316), acc);
                            }
                        }
                        else
                        {
                            // With no account key at all, the whole decrypted body goes into the
                            // error message.
                            login = false;
                            loginerror = string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53408), DecryptedBody);
                        }
                    }
                }

                // This runs both for a failed result from the server and for an account that could
                // not be resolved above.
                if (!login)
                {
                    #region Create dummy and trigger login Reply

                    // An empty dictionary means there is no account to carry the failure, so no
                    // LogonReply is raised.
                    if (o.Count > 0)
                    {
                        // First() takes whichever entry the ConcurrentDictionary enumerates first.
                        // Its enumeration order is not defined, so the account used is not fixed.
                        FxServerAccountInfo dummy = o.First().Value;

                        if (dummy != null)
                        {
                            // The second-factor fields are set only when the failure was the
                            // second-factor case; otherwise they keep the 0 and empty-string
                            // defaults from the top.
                            dummy.twofa = twofa;
                            dummy.prefix = prefix;

                            dummy.mobile = mobile;
                            dummy.email = email;

                            dummy.expiry = expiry;

                            dummy.bLoginSuccess = login;
                            dummy.LoginFailedMsg = loginerror;
                            dummy.LoginFailedMsgCode = loginerrorcode;
                        }

                        dummy.AddNotify(UpdateMessage.UpdateType.LogonReply, "", "", "", null);
                    }

                    #endregion
                }
                #endregion
            }
            catch (Exception e)
            {
                // Any exception in the handler ends up here. Because the notification calls come
                // last in each path, a parse error thrown earlier means no LogonReply is raised
                // for this reply.
                _logger.Log(LogLevel.Error, e, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53494), this.DecryptedBody));
            }
        }

        /// <summary>
        /// Links a pending order to the id the server assigned. The order stored under the
        /// temporary id is moved to the server's id in PendingDealAndOrders, and its npid field is
        /// set to that id. Replies for an unknown account, without both ids, or whose temporary id
        /// is not pending change nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSendOrderResponse(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            try
            {
                #region Detail respond

                // An unknown account returns at once, with nothing logged and no notification.
                if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(41344)))
                {
                    string acc = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(41344)];
                    FxServerAccountInfo account = null;

                    if (o.ContainsKey(acc))
                    {
                        account = o[acc];
                    }
                    else
                    {
                        return;
                    }

                    // Both the temporary id and the server id must be present, or the reply is
                    // ignored.
                    if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26732)) && ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(50022)))
                    {
                        string tempid  = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26732)];
                        string npid    = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(50022)];

                        if (account.PendingDealAndOrders.ContainsKey(tempid))
                        {
                            FxServerOrder FxOrder = account.PendingDealAndOrders[tempid];
                            lock (FxOrder)
                            {
                                FxOrder.npid = npid;
                            }
                            // The order is added under the new id before it is removed from the
                            // old one, so it can be found under one of the two keys throughout. If
                            // the new id is already present, TryAdd keeps that entry and the entry
                            // under the temporary id is still removed.
                            account.PendingDealAndOrders.TryAdd(npid, FxOrder);
                            FxServerOrder temp = null;
                            account.PendingDealAndOrders.TryRemove(tempid, out temp);
                        }
                    }
                }

                #endregion
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, e, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53560), this.DecryptedBody));
            }

        }

        /// <summary>
        /// Marks a pending order as taken up and raises a PendingDealUpdate for its account. The
        /// order must already be stored under the id in the reply, which is the key
        /// OnSendOrderResponse moves it to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOrderAccQueryResponse(ConcurrentDictionary<string, FxServerAccountInfo> o)
        {
            try
            {
                #region Detail respond

                if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(41344)))
                {
                    string acc = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(41344)];
                    FxServerAccountInfo account = null;

                    if (o.ContainsKey(acc))
                    {
                        account = o[acc];
                    }
                    else
                    {
                        return;
                    }

                    // The id read here is used as the key into PendingDealAndOrders, so it has to
                    // be the id the order was re-keyed to.
                    if (ContentPairs.ContainsKey(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26732)))
                    {
                        string npid = ContentPairs[lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(26732)];
                        // The indexer throws when the id is not pending. The catch below then logs
                        // it, and no update notification is raised.
                        FxServerOrder FxOrder = account.PendingDealAndOrders[npid];
                        FxOrder.npid = npid;

                        // Only the status change is made under the order's lock. The npid
                        // assignment above happens outside it.
                        lock (FxOrder)
                        {
                            FxOrder.status = FxServerOrder.OrderStatus.TakeUp;
                        }

                        // The notification is raised after the status change, so listeners see
                        // TakeUp.
                        account.AddNotify(UpdateMessage.UpdateType.PendingDealUpdate, "", "", "", null);
                    }
                }

                #endregion
            }
            catch (Exception e)
            {
                // This uses the same log text as OnSendOrderResponse, so the log entry alone does
                // not show which of the two handlers failed.
                _logger.Log(LogLevel.Error, e, string.Format(lH2Ocn1cv4LJWPa6Bi.sOM6XgHTsofAi9eKnx.GHkRvHVHQ1(53560), this.DecryptedBody));
            }

        }
        #endregion
    }
}
