// Stand-in for the dealing server's deposits and withdrawals (a part of TradingServer.cs): the
// company's bank accounts and terms, deposit and withdrawal requests, the withdrawal history and
// cancelling a withdrawal. A deposit is credited at once; a withdrawal is kept in the account's
// state until it is cancelled. Replies use the adapter's (002) key names and codes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FxServerAdapter;

namespace Stubs.TradingServer
{
    public partial class TradingServer
    {
        /// <summary>
        /// The reply codes of a deposit or withdrawal request. The adapter hands only its listed
        /// codes on as a deposit or withdrawal reply, taking the request number from DN for
        /// E0121; the texts of the codes are not in the tree.
        /// </summary>
        private const string RequestTaken = "E0121", RequestRefused = "E0023";

        private class Withdrawal
        {
            public string Ref, BankAccount, BankName;
            public double Amount;
            public DateTime Time;
        }

        /// <summary>A deal of the account's statement: an opening or a closing one.</summary>
        private class Deal
        {
            public string Ref, Contract;
            public bool Buy;
            public double Amount, Price, Profit;
            public DateTime Time;
        }

        /// <summary>The company's bank accounts (the client reads three at most).</summary>
        private void OnBankInformation(Session session)
        {
            var body = new Body();
            int i = 0;
            foreach (var bank in settings.Banks)
            {
                body.Add("OXAccount" + ++i, bank.Key);
                body.Add("OXName" + i, bank.Value);
            }
            Send(session, IDDictionary.TRADER_BANK_INFORMATION_TYPE, IDDictionary.TRADER_BANK_INFORMATION, body);
        }

        /// <summary>
        /// The terms (the same text in every language, for deposits and withdrawals), the
        /// account's currency and the cash payment method; there is no crypto gateway.
        /// </summary>
        private void OnCompanyTerms(Session session)
        {
            var body = new Body { { "Count", 1 }, { "CurLg1", settings.Currency }, { "pg", "cash" } };
            for (int n = 1; n <= 4; n++)
            {
                body.Add("tm" + n, settings.Terms);
                body.Add("dtm" + n, settings.Terms);
            }
            Send(session, IDDictionary.TRADER_COMPANY_INFORMATION_TYPE, IDDictionary.TRADER_COMPANY_INFORMATION, body);
        }

        /// <summary>
        /// A request with a ref_num cancels that withdrawal. Otherwise a "DEPOSIT" adds the amount
        /// to the balance, and any other type asks to withdraw it to the bank account_num (1 is the
        /// first bank), refused when it is over the balance.
        /// </summary>
        private void OnDepositWithdrawal(Session session, FxResponse request)
        {
            Account account = session.Account;
            string number = null;
            lock (sync)
            {
                double amount = Number(request, "amount");
                int bank;
                int.TryParse(Get(request, "account_num"), out bank);
                if (Get(request, "ref_num") != string.Empty)
                {
                    if (account.Withdrawals.RemoveAll(w => w.Ref == Get(request, "ref_num")) > 0)
                        number = Get(request, "ref_num");
                }
                else if (Get(request, "type") == "DEPOSIT" && amount > 0)
                {
                    account.Balance += amount;
                    number = NextRef();
                    Push(account, IDDictionary.TRADER_ACCOUNT_INFO_TYPE, IDDictionary.TRADER_UPDATE_ACCOUNT_INFO, AccountBody(account));
                }
                else if (Get(request, "type") != "DEPOSIT" && amount > 0 && amount <= account.Balance && bank >= 1 && bank <= settings.Banks.Count)
                {
                    var to = settings.Banks.ElementAt(bank - 1);
                    number = NextRef();
                    account.Withdrawals.Add(new Withdrawal { Ref = number, BankAccount = to.Key, BankName = to.Value, Amount = amount, Time = DateTime.Now });
                }
            }
            Send(session, IDDictionary.TRADER_SYSTEM_TYPE, IDDictionary.TRADER_SHOW_SYSTEM_MSG, new Body
            {
                { "CT", "DW" },
                { "AS", number ?? "refused" },
                { "DN", number },
                { "RS", number != null ? RequestTaken : RequestRefused },
            });
        }

        /// <summary>The account's withdrawals requested between the request's dates.</summary>
        private void OnWithdrawalHistory(Session session, FxResponse request)
        {
            var body = new Body();
            lock (sync)
            {
                List<Withdrawal> list = session.Account.Withdrawals.FindAll(w => InRange(request, w.Time));
                body.Add("Count", list.Count);
                for (int i = 1; i <= list.Count; i++)
                {
                    Withdrawal w = list[i - 1];
                    body.Add("Acc" + i, session.Account.Login);
                    body.Add("Ref" + i, w.Ref);
                    body.Add("BankName" + i, w.BankName);
                    body.Add("BankAccount" + i, w.BankAccount);
                    body.Add("Amount" + i, w.Amount);
                    // Status 0: processing (WithdrawalStatusEnum.PROCESSING).
                    body.Add("Status" + i, 0);
                    body.Add("RequestDate" + i, w.Time.ToString(TimeFormat, CultureInfo.InvariantCulture));
                    body.Add("UpdateDate" + i, w.Time.ToString(TimeFormat, CultureInfo.InvariantCulture));
                    body.Add("LastUpdatedBy" + i, session.Account.Login);
                }
            }
            Send(session, IDDictionary.TRADER_WITHDRAWAL_LIST_TYPE, IDDictionary.TRADER_WITHDRAWAL_HISTORY, body);
        }
    }
}
