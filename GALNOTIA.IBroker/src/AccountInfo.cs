/*
 * Holds a snapshot of a broker account as plain settable figures, plus a few read-only properties
 * derived from them. TotalEquity is worked out from PartialEquity and Profit. The credit-related
 * flags are chosen from the integer CreditType. Some display switches are read from FxConstants
 * rather than from the account. Nothing here validates or links the stored figures, so callers
 * must fill them in consistently.
 */
using zaldeMex.Settings;

namespace GALNOTIA.IBroker
{
    /// <summary>
    /// 账户信息
    /// </summary>
    public class AccountInfo
    {
        //风险度
        public const decimal RiskNormal = 1m;
        /// <summary>
        /// Together with RiskNormal these give three fixed risk marks: 1, 0 and -1. Nothing in this
        /// class compares RiskLevel or Risk against them.
        /// </summary>
        public const decimal RiskPurple = 0m;
        public const decimal RiskRed = -1m;

        public string Currency { get; set; }
        public decimal Balance { get; set; }
        public decimal Profit { get; set; }
        public decimal RealizedPL { get; set; }
        public decimal CreditLimit { get; set; }
        public decimal MarginLimit { get; set; }
        public decimal Equity { get; set; }
        public decimal PartialEquity { get; set; }
        /// <summary>
        /// Recomputed on every read, for example PartialEquity 1000 and Profit -50 give 950. Equity
        /// is stored separately and plays no part.
        /// </summary>
        public decimal TotalEquity { get { return PartialEquity + Profit; } }
        public decimal Commission { get; set; }
        public decimal UsedMargin { get; set; }
        public decimal UsableMargin { get; set; }
        public decimal RiskLevel { get; set; }
        public string DisplayCurrency { get; set; }
        public decimal DisplayMultiplier { get; set; }
        public decimal DepoositMax { get; set; }
        public decimal DepoositMin { get; set; }
        public decimal WithdrawMax { get; set; }
        public decimal WithdrawMin { get; set; }
        public decimal UsableMargin2 { get; set; }
        public decimal CallMargin { get; set; }
        public decimal TradableMargin { get; set; }
        public decimal NonTradableMargin { get; set; }
        public decimal NonTradableCredit { get; set; }
        public decimal FreeLot { get; set; }
        public int CreditType { get; set; }
        public int EnableOnlineDeposit { get; set; }
        public int EnableOnlineWithdrawal { get; set; }
        public int AdjustmentMode { get; set; }
        /// <summary>
        /// Only CreditType -1 hides the credit type; any other value, including 0, shows it.
        /// </summary>
        public bool ShowCreditType { get { return (this.CreditType != -1); } }
        public bool ShowCreditLimit
        {
            get
            {
                // For -1 the shared FxConstants setting decides, 1 always shows the limit, and
                // every other value hides it.
                if (this.CreditType == -1)
                    return FxConstants.DisplayCreditLimit;

                if (this.CreditType == 1)
                    return true;

                return false;
            }
        }
        public bool IsCreditLimitAcc
        {
            get
            {
                if (this.CreditType == 1)
                    return true;
                return false;
            }
        }
        public bool IsFreeLotAcc
        {
            get
            {
                // Only CreditType 2 marks a free-lot account; the FreeLot amount itself is not
                // consulted.
                if (this.CreditType == 2)
                    return true;

                return false;
            }
        }
        /// <summary>
        /// Same answer for every account, since it reads FxConstants and no instance data.
        /// </summary>
        public bool ShowMarginLimit { get { return FxConstants.DisplayMarginLimit; } }

        public bool ShowOperateMargin { get { return FxConstants.DisplayOperateMargin; } }

        public decimal Risk { get; set; }
    }
}
