namespace GALNOTIA.Common.Classes
{
    // Server codes of a position's type, originator rule and authorisation token, with the values
    // that Liquidation.CreateFromFxPosition compares for the same fields.

    public static class PositionType
    {
        public const string AutoSystem = "DealingHouse";
    }

    public static class PositionOriginatorRule
    {
        public const string Explicit_Trigger = "TriggerOrder";
        public const string Implicit_Trigger = "Trigger";
        public const string Implicit_Cut_Loss = "LossCutoffOrder";
    }

    /// <summary>
    /// Lower-case miscinfo tokens of automatic and semi-automatic trading.
    /// </summary>
    public static class AutorizationConstants
    {
        public const string DiamondPro = "auto";
        public const string DiamondPlus = "semi";
    }
}
