namespace GALNOTIA.DataServer.CommonObjects
{
    /// <summary>
    /// The user a request or response belongs to.
    /// </summary>
    public interface IUserInfo
    {
    }
}
