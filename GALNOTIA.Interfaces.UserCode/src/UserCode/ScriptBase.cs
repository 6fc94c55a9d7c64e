using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.UserCode
{
    /// <summary>
    /// Base of the user's scripts. Start runs once, on the script's own thread.
    /// </summary>
    public abstract class ScriptBase : UserCodeBase, IScript
    {
        public void BaseTick(SourceData data, bool isNewBar)
        {
            RefreshRates();
            Start();
        }
    }
}
