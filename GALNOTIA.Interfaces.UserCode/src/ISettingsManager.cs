namespace GALNOTIA.Interfaces
{
    /// <summary>
    /// The settings manager that Core holds.
    /// </summary>
    public interface ISettingsManager
    {
    }
}
