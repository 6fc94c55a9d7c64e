namespace GALNOTIA.DataServer.CommonObjects
{
    /// <summary>
    /// The feed that serves a history request.
    /// </summary>
    public interface IDataFeed
    {
    }
}
