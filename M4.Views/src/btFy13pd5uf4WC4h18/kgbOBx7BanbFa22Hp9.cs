namespace btFy13pd5uf4WC4h18
{
    /// <summary>
    /// Placeholder for the hidden-string accessor: its table is not in the tree, so each call
    /// returns a stable token made from its argument (the number as decimal text).
    /// </summary>
    internal static class kgbOBx7BanbFa22Hp9
    {
        internal static string l70jrHdDGY(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
