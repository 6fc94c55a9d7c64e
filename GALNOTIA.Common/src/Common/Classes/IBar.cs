namespace GALNOTIA.Common.Classes
{
    /// <summary>
    /// A chart bar as user code sees it.
    /// </summary>
    public interface IBar
    {
    }
}
