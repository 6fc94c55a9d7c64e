namespace IkK150I8tl5FuPcMvu
{
    /// <summary>
    /// Placeholder for the string accessor, whose table is not in the tree: it decodes nothing
    /// and returns the number as decimal text.
    /// </summary>
    internal static class GQX69kehknRPoYQNQL
    {
        internal static string fFVGBUgp3o(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
