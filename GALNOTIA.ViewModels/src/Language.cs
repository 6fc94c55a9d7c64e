namespace zaldeMex.Languages
{
    /// <summary>
    /// Placeholder for the language string table whose text is not in the tree: each member returns
    /// its own name (README, "Hidden strings").
    /// </summary>
    internal static class Language
    {
        public static string strRealOrderGen { get { return "strRealOrderGen"; } }
    }
}
