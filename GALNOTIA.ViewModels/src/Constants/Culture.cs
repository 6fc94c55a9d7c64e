using zaldeMex.Settings;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Culture names the deposit dialog picks its terms and request language by.
    /// </summary>
    public static class Culture
    {
        public const string EN = FxConstants.CULTURE_ENGLISH;
        public const string TW = "zh-TW";
        public const string VI = "vi-VN";
        public const string CLUTURE_EN = EN;
        public const string CLUTURE_TW = TW;
        public const string CLUTURE_VI = VI;
    }
}
