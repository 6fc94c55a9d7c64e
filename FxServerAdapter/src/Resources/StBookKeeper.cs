namespace FxServer.BaseFinance
{
	/// <summary>
	/// Placeholder for a string table that is not in the tree: each member is its own name (with
	/// the format slots its callers fill), nothing decoded.
	/// </summary>
	public static class StBookKeeper
	{
		/// <summary>
		/// A member ending in {0} expects one format argument; with string.Format, passing none
		/// throws FormatException and extra arguments are ignored. Values are compile-time
		/// constants copied into each caller, so a changed text needs the callers rebuilt.
		/// </summary>
		public const string ADJVARIANCE = "ADJVARIANCE{0}";
		public const string ARRIVEDTIME = "ARRIVEDTIME{0}";
		public const string ASK = "ASK{0}";
		public const string ASKHIGH = "ASKHIGH{0}";
		public const string ASKLOW = "ASKLOW{0}";
		public const string ASKSWAP = "ASKSWAP{0}";
		public const string BASEASK = "BASEASK{0}";
		public const string BASEBID = "BASEBID{0}";
		public const string BID = "BID{0}";
		public const string BIDHIGH = "BIDHIGH{0}";
		public const string BIDLOW = "BIDLOW{0}";
		public const string BIDSWAP = "BIDSWAP{0}";
		public const string BOS_POINTS = "BOS_POINTS{0}";
		public const string BOS_POINTS_ASK = "BOS_POINTS_ASK{0}";
		public const string CANTRADE = "CANTRADE{0}";
		public const string CANVIEW = "CANVIEW{0}";
		public const string COUNTERCONVERTRATE = "COUNTERCONVERTRATE{0}";
		public const string CURR1 = "CURR1{0}";
		public const string CURR2 = "CURR2{0}";
		public const string CURRENCY = "CURRENCY{0}";
		public const string DECIMALS = "DECIMALS{0}";
		public const string DISPLAY = "DISPLAY{0}";
		public const string ISCOUNTERDIRECT = "ISCOUNTERDIRECT{0}";
		public const string ISDIRECTBASEQUOTE = "ISDIRECTBASEQUOTE{0}";
		public const string ISDIRECTBSD = "ISDIRECTBSD{0}";
		public const string ISDIRECTQUOTE = "ISDIRECTQUOTE{0}";
		public const string ISSUSPEND = "ISSUSPEND{0}";
		public const string ITEMCATEGORY = "ITEMCATEGORY{0}";
		public const string JAPANESE = "JAPANESE{0}";
		public const string MAXLOTSIZE = "MAXLOTSIZE{0}";
		public const string MAX_TRAILING_BOS = "MAX_TRAILING_BOS{0}";
		public const string MIDRATE = "MIDRATE{0}";
		public const string MIN_TRAILING_BOS = "MIN_TRAILING_BOS{0}";
		public const string MKDEPTH = "MKDEPTH{0}";
		public const string ORDER = "ORDER{0}";
		/// <summary>
		/// The only member here without a slot: formatting it with an argument returns the text
		/// unchanged.
		/// </summary>
		public const string PriceString = "PriceString";
		public const string QUOTATIONTIME = "QUOTATIONTIME{0}";
		public const string SCHINESE = "SCHINESE{0}";
		public const string STATUS = "STATUS{0}";
		public const string SWAPTYPE = "SWAPTYPE{0}";
		public const string TCHINESE = "TCHINESE{0}";
		public const string UNITAMOUNT = "UNITAMOUNT{0}";
	}

	/// <summary>
	/// Placeholder for a string table that is not in the tree: each member is its own name (with
	/// the format slots its callers fill), nothing decoded.
	/// </summary>
	public static class ri
	{
		/// <summary>
		/// Most members here carry no slot, so formatting one with arguments returns it unchanged.
		/// </summary>
		public const string UserText100 = "UserText100";
		public const string UserText101 = "UserText101";
		public const string UserText102 = "UserText102";
		public const string UserText103 = "UserText103";
		public const string UserText104 = "UserText104";
		public const string UserText105 = "UserText105";
		public const string UserText106 = "UserText106";
		/// <summary>
		/// This member and UserText108, UserText163 and UserText55 take exactly one argument, {0}.
		/// </summary>
		public const string UserText107 = "UserText107{0}";
		public const string UserText108 = "UserText108{0}";
		public const string UserText116 = "UserText116";
		public const string UserText117 = "UserText117";
		public const string UserText118 = "UserText118";
		public const string UserText119 = "UserText119";
		public const string UserText120 = "UserText120";
		public const string UserText121 = "UserText121";
		public const string UserText122 = "UserText122";
		public const string UserText123 = "UserText123";
		public const string UserText124 = "UserText124";
		public const string UserText125 = "UserText125";
		public const string UserText126 = "UserText126";
		public const string UserText127 = "UserText127";
		public const string UserText128 = "UserText128";
		public const string UserText129 = "UserText129";
		public const string UserText130 = "UserText130";
		public const string UserText131 = "UserText131";
		public const string UserText132 = "UserText132";
		public const string UserText133 = "UserText133";
		public const string UserText134 = "UserText134";
		public const string UserText135 = "UserText135";
		public const string UserText136 = "UserText136";
		public const string UserText137 = "UserText137";
		public const string UserText138 = "UserText138";
		public const string UserText150 = "UserText150";
		public const string UserText151 = "UserText151";
		public const string UserText152 = "UserText152";
		public const string UserText153 = "UserText153";
		public const string UserText154 = "UserText154";
		public const string UserText155 = "UserText155";
		public const string UserText156 = "UserText156";
		public const string UserText157 = "UserText157";
		public const string UserText158 = "UserText158";
		public const string UserText160 = "UserText160";
		public const string UserText161 = "UserText161";
		/// <summary>
		/// Two slots, filled in argument order, as in UserText24; string.Format with only one
		/// argument throws FormatException.
		/// </summary>
		public const string UserText162 = "UserText162{0}{1}";
		public const string UserText163 = "UserText163{0}";
		public const string UserText21 = "UserText21";
		public const string UserText24 = "UserText24{0}{1}";
		public const string UserText27 = "UserText27";
		public const string UserText55 = "UserText55{0}";
		public const string UserText9 = "UserText9";
		public const string UserText99 = "UserText99";
	}
}
