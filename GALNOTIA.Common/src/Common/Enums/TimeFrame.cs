namespace GALNOTIA.Common.Enums
{
    /// <summary>
    /// Chart period; each value is its length in minutes.
    /// </summary>
    public enum TimeFrame
    {
        M1 = 1,
        M5 = 5,
        M15 = 15,
        M30 = 30,
        H1 = 60,
        H4 = 240,
        D1 = 1440,
        W1 = 10080,
        MN1 = 43200
    }
}
