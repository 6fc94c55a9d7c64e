namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents a script that runs once on a chart
    /// </summary>
    public interface IScript
    {
        string Name { get; }

        void SetCore(ICore core);

        void SetChart(IChart chart);

        bool BaseInit();

        void BaseTick(SourceData data, bool isNewBar);
    }
}
