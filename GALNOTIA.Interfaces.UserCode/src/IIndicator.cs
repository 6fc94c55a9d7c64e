using System;
using System.Collections.Generic;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents an indicator drawn on a chart
    /// </summary>
    public interface IIndicator : IManageableObject, ICloneable
    {
        string ID { get; }

        string DisplayName { get; }

        /// <summary>
        /// Instance number among the indicators of the same name on one chart.
        /// </summary>
        int Number { get; set; }

        /// <summary>
        /// Panel index; negative until a panel is chosen.
        /// </summary>
        int ChartPanel { get; set; }

        bool IsOverlay { get; }

        bool IsChartHolder { get; }

        List<IndicatorSeries> Series { get; }

        void SetCore(ICore core);

        void SetChart(IChart chart);

        bool BaseInit();

        void BaseStart();

        void BaseDeInit(int reason);

        void AddEmptyValueToAllSeries();

        void UpdateProperties(IIndicator indicator);
    }
}
