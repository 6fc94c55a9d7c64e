namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Kind of user code
    /// </summary>
    public enum CodeType
    {
        Indicator,
        ExpertAdvisor,
        Script
    }
}
