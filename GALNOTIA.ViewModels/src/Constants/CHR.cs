namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Control characters used to lay out plain-text messages.
    /// </summary>
    public static class CHR
    {
        public const string Tab = "\t";
        public const string CrLf = "\r\n";
        public const string Lf = "\n";
    }
}
