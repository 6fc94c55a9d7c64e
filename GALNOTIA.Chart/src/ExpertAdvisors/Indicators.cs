namespace GALNOTIA.Chart.ExpertAdvisor.Core
{
    /// <summary>
    /// Base of the indicators an expert advisor's core places on the chart itself; a reload of
    /// user code leaves them in place.
    /// </summary>
    public abstract class Indicators : GALNOTIA.UserCode.IndicatorBase
    {
    }
}
