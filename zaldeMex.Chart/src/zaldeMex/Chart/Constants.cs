/*
 * Enumerations used by the chart code for server kind, bar time scale and language.
 */
namespace zaldeMex.Chart
{
    /// <summary>
    /// Streaming has the same value as Realtime, so the two are equal.
    /// </summary>
    public enum ServerType {  Historical, Realtime, Streaming = Realtime }

    /// <summary>
    /// Numbering starts at 1, so Min5 follows Month with value 6.
    /// </summary>
    public enum TimeScale { Min = 1, Hour, Day, Week, Month, Min5, Min15, Min30, Hour2, Hour4,
        TS_1_MIN = Min, TS_5_MIN = Min5, TS_15_MIN = Min15, TS_30_MIN = Min30, TS_60_MIN = Hour, TS_4_HOUR = Hour4,
        TS_1_DAY = Day, TS_1_WEEK = Week, TS_1_MONTH = Month }

    public enum LanguageType { EN, CN, TC }
}
