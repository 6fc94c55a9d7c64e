// The texts and message codes of the password reset and the day-end notice, which only FxBroker
// reads.
namespace zaldeMex.Languages
{
    internal static class LocalizedStrings
    {
        internal static string StrErrorResetingPassword
        {
            get { return "Error resetting the password."; }
        }

        internal static string StrPasswordResetSentMessage
        {
            get { return "The password reset has been sent."; }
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
