namespace zaldeMex.Chart
{
    public enum ServerType {  Historical, Realtime }

    /// <summary>
    /// Members after Month get implicit values 6 to 10, so reordering changes stored numbers.
    /// </summary>
    public enum TimeScale { Min = 1, Hour, Day, Week, Month, Min5, Min15, Min30, Hour2, Hour4 }

    public enum LanguageType { EN, CN, TC }
}
