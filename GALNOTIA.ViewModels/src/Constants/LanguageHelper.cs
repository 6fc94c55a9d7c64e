namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Codes of the deposit and withdrawal dialog. The message codes are the keys that
    /// MessageHelper.GetErrorMessage looks up and that the server sends back in its replies; the
    /// table of the server's codes is not in the tree, so each code is its own member name, but for
    /// WITHDRAW_SUCCESS: the code that the adapter hands on with the new request's number (DN).
    /// </summary>
    public static class LanguageHelper
    {
        public const string DEPOSIT_AVAILABLE = "DEPOSIT_AVAILABLE";
        public const string WITHDRAW_AVAILABLE = "WITHDRAW_AVAILABLE";
        public const string DEPOSIT_CURRENCY = "DEPOSIT_CURRENCY";
        public const string CRYPTO_DEPOSIT_WEB = "CRYPTO_DEPOSIT_WEB";
        public const string WITHDRAW_SUCCESS = "E0121";
        public const string NOT_AVAILABLE_DEPOSIT = "NOT_AVAILABLE_DEPOSIT";
        public const string NOT_AVAILABLE_DEPOSIT_CLOSEONLY = "NOT_AVAILABLE_DEPOSIT_CLOSEONLY";
        public const string REQUIRE_BANKACCOUNT = "REQUIRE_BANKACCOUNT";
        public const string CONFIRM_DEPOSIT_WITHDRAWAL = "CONFIRM_DEPOSIT_WITHDRAWAL";

        /// <summary>
        /// Placeholders in the amount-limit messages, replaced with the limits.
        /// </summary>
        public const string MAX_AMOUNT_CODE = "{MAX_AMOUNT}";
        public const string MIN_AMOUNT_CODE = "{MIN_AMOUNT}";

        public const string DEPOSIT_TYPE = "DEPOSIT";
        public const string WITHDRAW_TYPE = "WITHDRAW";

        /// <summary>
        /// Payment method codes of the cash (pg) and crypto (pgcrypt) gateways; "cash" is also the
        /// default method of fxServerClient.SendDepositWithdrawal.
        /// </summary>
        public const string VND = "cash";
        public const string CRYPTO = "crypto";

        /// <summary>
        /// Currency sent when none is chosen, as fxServerClient.SendDepositWithdrawal defaults it.
        /// </summary>
        public const string DEFAULT_CURRENCY = "";

        public const string LANG_VI = "vi";
        public const string LANG_EN = "en";
        public const string LANG_CN = "cn";

        public const string AMOUNT_FORMAT = "#,##0.##";
        public const string BANK_ACCOUNT_PREFIX = " (";
        public const string BANK_ACCOUNT_SUFFIX = ")";

        /// <summary>
        /// Names of the deposit view model's properties.
        /// </summary>
        public static class Properties
        {
            public const string Account = "Account";
            public const string Amount = "Amount";
            public const string BankList = "BankList";
            public const string DepositMax = "DepositMax";
            public const string DepositMin = "DepositMin";
            public const string Errors = "Errors";
            public const string InputAmount = "InputAmount";
            public const string IsDeposit = "IsDeposit";
            public const string SelectedBank = "SelectedBank";
            public const string SelectedBankIndex = "SelectedBankIndex";
            public const string SelectedPaymentMethodIndex = "SelectedPaymentMethodIndex";
            public const string TermsContent = "TermsContent";
            public const string Title = "Title";
            public const string WithdrawMax = "WithdrawMax";
            public const string WithdrawMin = "WithdrawMin";
        }
    }

    /// <summary>
    /// Keys of the server's withdrawal replies (DepositWithdrawReplyEvent); the server's table is
    /// not in the tree, so each key is its own member name.
    /// </summary>
    public static class IncomingClientMessages
    {
        public const string WithdrawRequestAccept = "WithdrawRequestAccept";
        public const string WithdrawRequestReject = "WithdrawRequestReject";
        public const string CancelWithdrawRequestAccept = "CancelWithdrawRequestAccept";
        public const string CancelWithdrawRequestReject = "CancelWithdrawRequestReject";
    }

    /// <summary>
    /// Named strings; the table is not in the tree, so a name stands for itself.
    /// </summary>
    public static class Global
    {
        public static string GetString(string name)
        {
            return name;
        }
    }

    /// <summary>
    /// Property names raised by the web page view models.
    /// </summary>
    public static class FXProperties
    {
        public const string View_Content = "View_Content";
    }
}
