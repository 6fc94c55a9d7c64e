/*
 * Serializable withdrawal request record. Amount is kept as a string, and Status, RequestDate and
 * UpdateDate are nullable so that absent values stay null.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
	[Serializable]
	public class WithdrawalRecord
	{
        public string Account;
        public string Ref;
        public string BankName;
        public string BankAccount;
        public string Amount;
        public Nullable<int> Status;
        public Nullable<DateTime> RequestDate;
        public Nullable<DateTime> UpdateDate;
        public string LastUpdateBy;
    }
}
