namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// How an indicator series is drawn; IndicatorSeries.Type holds its number.
    /// </summary>
    public enum SeriesType
    {
        Line = 0,
        Section = 1,
        Histogram = 2,
        Arrow = 3,
        Zigzag = 4,
        Dot = 5,
        None = 6
    }
}
