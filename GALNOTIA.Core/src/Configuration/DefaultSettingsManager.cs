namespace GALNOTIA.Core.Configuration
{
    using GALNOTIA.Interfaces;

    /// <summary>
    /// The settings manager that Core holds.
    /// </summary>
    public class DefaultSettingsManager : ISettingsManager
    {
    }
}
