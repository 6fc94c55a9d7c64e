namespace GALNOTIA.ViewModels.Wizard.Constants
{
    /// <summary>
    /// Property names the wizard pages raise, and the header of the start page.
    /// </summary>
    internal static class Constants
    {
        public const string CustomIndicatorString = "CustomIndicatorString";
        public const string AllowCancelString = "AllowCancel";
        public const string AllowNextString = "AllowNext";
        public const string AllowBackString = "AllowBack";
        public const string AllowFinishString = "AllowFinish";
        public const string ShowCancelString = "ShowCancel";
        public const string ShowNextString = "ShowNext";
        public const string ShowBackString = "ShowBack";
        public const string NextPageString = "NextPage";
        public const string Header = "Header";
        public const string Subtitle = "Subtitle";
        public const string Icon = "Icon";
        public const string IsFinishPage = "IsFinishPage";
        public const string ConvertFromMql = "ConvertFromMql";
        public const string CodeType = "CodeType";
    }
}

namespace GALNOTIA.ViewModels.Wizard
{
    /// <summary>
    /// Type names a wizard property can take, as the code generator writes them.
    /// </summary>
    internal static class PropertyTypes
    {
        public const string Int = "Int32";
        public const string Bool = "bool";
        public const string Double = "double";
        public const string PriceSeries = "Array<double>";
        public const string PriceSeriesArray = "Array<double>[]";
        public const string String = "string";
    }
}
