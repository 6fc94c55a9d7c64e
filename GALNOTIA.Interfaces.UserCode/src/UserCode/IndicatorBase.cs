using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.UserCode
{
    /// <summary>
    /// Base of the user's indicators. Start writes the series values, index 0 being the latest bar.
    /// </summary>
    public abstract class IndicatorBase : UserCodeBase, IIndicator
    {
        protected IndicatorBase()
        {
            ID = Guid.NewGuid().ToString("N");
            ChartPanel = -1;
            Series = new List<IndicatorSeries>();
        }

        [Browsable(false)]
        public string ID { get; private set; }

        [Browsable(false)]
        public virtual string DisplayName
        {
            get { return Name; }
        }

        [Browsable(false)]
        public int Number { get; set; }

        [Browsable(false)]
        public int ChartPanel { get; set; }

        [Browsable(false)]
        public bool IsOverlay { get; protected set; }

        [Browsable(false)]
        public bool IsChartHolder { get; protected set; }

        /// <summary>
        /// Left out of chart templates: the indicator's constructor adds its series.
        /// </summary>
        [XmlIgnore]
        public List<IndicatorSeries> Series { get; private set; }

        /// <summary>
        /// Fills every series up to the bar count with its empty value, then runs Start. Only the
        /// values Start writes count as updated.
        /// </summary>
        public void BaseStart()
        {
            RefreshRates();
            foreach (IndicatorSeries series in Series)
            {
                while (series.Values.Count < Bars)
                    series.Values.Add(series.EmptyValue);
                series.Values.ClearMinValUpdate();
            }
            Start();
        }

        public void AddEmptyValueToAllSeries()
        {
            foreach (IndicatorSeries series in Series)
                series.Values.Add(series.EmptyValue);
        }

        /// <summary>
        /// Takes over the parameters, panel and series look of another instance of the same indicator.
        /// </summary>
        public void UpdateProperties(IIndicator indicator)
        {
            CopyUserProperties(indicator);
            ChartPanel = indicator.ChartPanel;
            for (int i = 0; i < Series.Count && i < indicator.Series.Count; i++)
                Series[i].UpdateProperties(indicator.Series[i]);
        }

        /// <summary>
        /// The copy keeps the ID, so it can replace this instance on the chart; its series start empty.
        /// </summary>
        public object Clone()
        {
            var clone = (IndicatorBase)MemberwiseClone();
            clone.Series = Series.Select(s => (IndicatorSeries)s.Clone()).ToList();
            return clone;
        }
    }
}
