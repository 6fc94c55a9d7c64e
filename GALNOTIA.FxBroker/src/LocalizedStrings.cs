// The texts and message codes of the password reset and the day-end notice, which only FxBroker
// reads; their text tables are not in the tree, so each text is its own name, except the reset's
// success text, which is the "OK" that the reset dialog takes for success.
namespace zaldeMex.Languages
{
    internal static class LocalizedStrings
    {
        internal static string StrErrorResetingPassword
        {
            get { return "StrErrorResetingPassword"; }
        }

        internal static string StrPasswordResetSentMessage
        {
            get { return "OK"; }
        }
    }

    /// <summary>
    /// Codes that MessageHelper.GetErrorMessage looks up in ServerMessages; a code with no entry
    /// is shown as it is.
    /// </summary>
    internal static class mFCoreMessageCode
    {
        internal const string DayEndProcessing = "DayEndProcessing";
    }
}
