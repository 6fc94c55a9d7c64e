namespace GALNOTIA.Common.Enums
{
    /// <summary>
    /// Unit of a history request's interval: minutes or days.
    /// </summary>
    public enum Periodicity
    {
        EveryMinute,
        EveryDay
    }
}
