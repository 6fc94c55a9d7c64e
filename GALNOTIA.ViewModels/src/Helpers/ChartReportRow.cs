/*
 * Pairs one Bar with a list of nullable indicator values, forming one data row that
 * ReportsManager.GenerateBarsReport writes as a spreadsheet line: the price columns first, then
 * the indicator values.
 */
using System.Collections.Generic;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.ViewModels.Helpers
{
    public class ChartReportRow
    {
        #region Fields

        private GALNOTIA.Common.Classes.Bar _bar;
        private List<double?> _indicatorsValues;

        #endregion Fields

        #region Constructors

        public ChartReportRow()
        {
            // Starting with an empty list lets the report loop read Count without a null check,
            // and a row with no values writes nothing after Close.
            IndicatorsValues = new List<double?>();
        }

        #endregion Constructors

        #region Properties

        public GALNOTIA.Common.Classes.Bar Bar
        {
            get { return _bar; }
            set { _bar = value; }
        }

        public List<double?> IndicatorsValues
        {
            get { return _indicatorsValues; }
            set { _indicatorsValues = value; }
        }

        #endregion Properties
    }
}
