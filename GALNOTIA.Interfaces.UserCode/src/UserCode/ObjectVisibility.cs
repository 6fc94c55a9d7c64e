namespace GALNOTIA.UserCode
{
    /// <summary>
    /// Time frames on which a chart drawing is shown
    /// </summary>
    public enum ObjectVisibility
    {
        All = 0
    }
}
