using System;
using System.Collections.Generic;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Holds the indicators, expert advisors and scripts of the compiled user code
    /// </summary>
    public interface ICodeManager
    {
        event Action CodeUpdated;

        IList<IIndicator> Indicators { get; }

        IEnumerable<IIndicator> DefaultIndicators { get; }

        IEnumerable<IIndicator> CustomIndicators { get; }

        IEnumerable<IExpertAdvisor> ExpertAdvisers { get; }

        IEnumerable<IScript> Scripts { get; }

        IIndicator CreateIndicator(IIndicator indicator);

        IExpertAdvisor CreateExpertAdvisor(IExpertAdvisor expertAdvisor);

        IScript CreateScript(IScript script);

        void Cleanup();
    }
}
