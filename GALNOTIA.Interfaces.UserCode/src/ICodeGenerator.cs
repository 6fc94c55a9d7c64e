namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Turns the wizard's settings into the source of a new user code
    /// </summary>
    public interface ICodeGenerator
    {
        string GenerateIndicator(ICodeSettings settings);

        string GenerateExpertAdvisor(ICodeSettings settings);

        string GenerateScript(ICodeSettings settings);
    }
}
