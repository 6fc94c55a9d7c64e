namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Line style of series, levels and drawings; IndicatorSeries.Style holds its number.
    /// </summary>
    public enum MqlDashStyle
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4
    }
}
