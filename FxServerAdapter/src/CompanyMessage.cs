/*
 * Two serializable data holders with public fields only: one pairs a bank name with a bank
 * account, and the other groups sets of string terms with a currency list.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
	[Serializable]
	public class BankInformation
	{
        public string BankAccount;
        public string BankName;
    }

	[Serializable]
	public class CompanyTerms
	{
	    public string tm1;
	    public string tm2;
	    public string tm3;
	    public string tm4;
	    public string dtm1;
	    public string dtm2;
	    public string dtm3;
	    public string dtm4;
	    public string dcryptotm1;
	    public string dcryptotm2;
	    public string dcryptotm3;
	    public string dcryptotm4;
	    public string pg;
	    public string pgcrypt;
	    /// <summary>
	    /// Left null by default, because this class has no constructor to create the list.
	    /// </summary>
	    public IList<string> currencyList;
	}
}
