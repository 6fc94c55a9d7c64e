namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents the data handed to a script tick
    /// </summary>
    public class SourceData
    {
    }
}
