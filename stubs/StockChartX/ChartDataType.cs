// Stand-in for the charting library's chart data type enum (GALNOTIA.StockChartX.ChartDataType).
// Its only caller (018's ChartDataTypeToDoubleConverter) converts it to and from its number, so
// no member is named here.
namespace GALNOTIA.StockChartX
{
    public enum ChartDataType
    {
    }
}
