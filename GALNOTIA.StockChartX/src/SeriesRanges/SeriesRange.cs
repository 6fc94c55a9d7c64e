/*
 * Holds one span of a series: its start and end indices, an overnight flag, its series type and
 * the Series it belongs to. All values are set once by the constructor and are read-only from
 * outside.
 */
using GALNOTIA.StockChartX;

namespace SeriesRanges
{
    class SeriesRange
    {
        public int StartIndex { get; private set; }

        public int EndIndex { get; private set; }

        public bool Overnight { get; private set; }

        public SeriesTypeEnum SeriesType { get; private set; }

        public Series Series { get; private set; }

        public SeriesRange(int startIndex, int endIndex, bool overnight, SeriesTypeEnum seriesType, Series series)
        {
            StartIndex = startIndex;
            EndIndex = endIndex;
            Overnight = overnight;
            SeriesType = seriesType;
            Series = series;
        }
    }
}
