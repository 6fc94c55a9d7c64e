using System.Collections.Generic;
using System.Windows.Media;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents the chart that user code runs on
    /// </summary>
    public interface IChart
    {
        string Symbol { get; }

        /// <summary>
        /// The chart's bars, oldest first.
        /// </summary>
        List<Bar> Bars { get; }

        int BarsPerChart { get; }
        int FirstVisibleBar { get; }
        int WindowsTotal { get; }
        double BidPrice { get; }
        double AskPrice { get; }
        int Digits { get; }
        double Points { get; }

        /// <summary>
        /// Each drawing is named by name and placed in window. Two-point shapes take their (time,
        /// price) anchors in pairs. The result is a RunTimeErrors code, and NO_ERROR (0) is the
        /// no-error case.
        /// </summary>
        RunTimeErrors DrawTrendLine(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawArrow(string name, int window, datetime time1, double price1, int arrow);
        RunTimeErrors DrawChannel(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawRectangle(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawCycles(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawFiboArc(string name, int window, datetime time1, double price1, datetime time2, double price2);
        /// <summary>
        /// This shape has three anchors. DrawFibExpansion, DrawPitchfork and DrawTriangle take the
        /// same third (time, price) pair.
        /// </summary>
        RunTimeErrors DrawFibChannel(string name, int window, datetime time1, double price1, datetime time2, double price2, datetime time3, double price3);
        RunTimeErrors DrawFibExpansion(string name, int window, datetime time1, double price1, datetime time2, double price2, datetime time3, double price3);
        RunTimeErrors DrawFibFan(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawFibTimes(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawFibRetracement(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawGannFan(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawGannGrid(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawGannLine(string name, int window, datetime time1, double price1, datetime time2, double price2);
        RunTimeErrors DrawEllipse(string name, int window, datetime time1, double price1, datetime time2, double price2);
        /// <summary>
        /// Takes a price only; DrawVLine takes a time only.
        /// </summary>
        RunTimeErrors DrawHLine(string name, int window, double price1);
        /// <summary>
        /// Label and text take one anchor plus a string.
        /// </summary>
        RunTimeErrors DrawLabel(string name, int window, datetime time1, double price1, string text);
        RunTimeErrors DrawPitchfork(string name, int window, datetime time1, double price1, datetime time2, double price2, datetime time3, double price3);
        /// <summary>
        /// Takes two times and no prices, unlike the other two-point drawings.
        /// </summary>
        RunTimeErrors DrawRegression(string name, int window, datetime time1, datetime time2);
        RunTimeErrors DrawStdDeviationChannel(string name, int window, datetime time1, datetime time2);
        RunTimeErrors DrawText(string name, int window, datetime time1, double price1, string text);
        /// <summary>
        /// One anchor; angle stands in for the second point.
        /// </summary>
        RunTimeErrors DrawTrendByAngle(string name, int window, datetime time1, double price1, double angle);
        RunTimeErrors DrawTriangle(string name, int window, datetime time1, double price1, datetime time2, double price2, datetime time3, double price3);
        RunTimeErrors DrawVLine(string name, int window, datetime time1);

        /// <summary>
        /// The object functions below are keyed by the name passed to the Draw call.
        /// </summary>
        RunTimeErrors DeleteObject(string name);
        string ObjectDescription(string name);
        RunTimeErrors ObjectSetText(string name, string text, int fontSize, string fontName, color fontColor);
        int ObjectFind(string name);
        /// <summary>
        /// index picks a level of the named object.
        /// </summary>
        ChartResult<string> ObjectGetFiboDescription(string name, int index);
        RunTimeErrors ObjectSetFiboDescription(string name, int index, string text);
        ChartResult<int> ObjectGetShiftByValue(string name, double value);
        ChartResult<double> ObjectGetValueByShift(string name, int shift);
        /// <summary>
        /// point picks which anchor time1 and price1 replace.
        /// </summary>
        RunTimeErrors ObjectMove(string name, int point, datetime time1, double price1);
        ChartResult<string> ObjectName(int index);
        ChartResult<int> ObjectsDeleteAll(int panel, int objectType);
        ChartResult<int> GetObjectType(string name);
        ChartResult<int> ObjectsTotal(int objectType);

        int FindWindowByName(string name);
        bool IsWindowVisible(int index);
        double GetWindowMaxPrice(int index);
        double GetWindowPriceMin(int index);
        void RedrawAll();
        bool SaveScreenToFile(string filename);

        /// <summary>
        /// Setters and getters come in pairs per property. The anchor setters Time1 to Price3 each
        /// change one coordinate.
        /// </summary>
        RunTimeErrors SetObjectTime1(string name, datetime value);
        RunTimeErrors SetObjectPrice1(string name, double value);
        RunTimeErrors SetObjectTime2(string name, datetime value);
        RunTimeErrors SetObjectPrice2(string name, double value);
        RunTimeErrors SetObjectTime3(string name, datetime value);
        RunTimeErrors SetObjectPrice3(string name, double value);
        RunTimeErrors SetObjectColor(string name, color value);
        /// <summary>
        /// Back, Ray and Ellipse are set as bool but read back as int by their getters.
        /// </summary>
        RunTimeErrors SetObjectBack(string name, bool value);
        RunTimeErrors SetObjectRay(string name, bool value);
        RunTimeErrors SetObjectEllipse(string name, bool value);
        RunTimeErrors SetObjectScale(string name, double value);
        RunTimeErrors SetObjectAngle(string name, double value);
        RunTimeErrors SetObjectArrowCode(string name, int value);
        RunTimeErrors SetObjectTimeFrames(string name, int value);
        RunTimeErrors SetObjectDeviation(string name, double value);
        /// <summary>
        /// Font size is a float both ways, unlike the other numeric properties.
        /// </summary>
        RunTimeErrors SetObjectFontSize(string name, float value);
        RunTimeErrors SetObjectCorner(string name, int value);
        RunTimeErrors SetObjectXDistance(string name, int value);
        RunTimeErrors SetObjectYDistance(string name, int value);
        RunTimeErrors SetObjectFiboLevels(string name, int value);
        RunTimeErrors SetObjectLevelColor(string name, color value);
        /// <summary>
        /// Level style is set as a DashStyle but read back as an int. CodeBase.DashStyleToInt gives
        /// that number form for a DashStyle.
        /// </summary>
        RunTimeErrors SetObjectLevelStyle(string name, DashStyle value);
        RunTimeErrors SetObjectLevelWidth(string name, int value);
        /// <summary>
        /// index picks the level; GetObjectFirstLevel takes the same index.
        /// </summary>
        RunTimeErrors SetObjectFirstLevel(string name, int index, double value);

        /// <summary>
        /// Getters wrap their value in ChartResult&lt;T&gt;, typed to match the setter except where
        /// noted above.
        /// </summary>
        ChartResult<datetime> GetObjectTime1(string name);
        ChartResult<double> GetObjectPrice1(string name);
        ChartResult<datetime> GetObjectTime2(string name);
        ChartResult<double> GetObjectPrice2(string name);
        ChartResult<datetime> GetObjectTime3(string name);
        ChartResult<double> GetObjectPrice3(string name);
        ChartResult<color> GetObjectColor(string name);
        ChartResult<int> GetObjectStyle(string name);
        ChartResult<double> GetObjectWidth(string name);
        ChartResult<int> GetObjectBack(string name);
        ChartResult<int> GetObjectRay(string name);
        ChartResult<int> GetObjectEllipse(string name);
        ChartResult<double> GetObjectScale(string name);
        ChartResult<double> GetObjectAngle(string name);
        ChartResult<int> GetObjectArrowCode(string name);
        ChartResult<int> GetObjectTimeFrames(string name);
        ChartResult<double> GetObjectDeviation(string name);
        ChartResult<float> GetObjectFontSize(string name);
        ChartResult<int> GetObjectCorner(string name);
        ChartResult<int> GetObjectXDistance(string name);
        ChartResult<int> GetObjectYDistance(string name);
        ChartResult<int> GetObjectFiboLevels(string name);
        ChartResult<color> GetObjectLevelColor(string name);
        ChartResult<int> GetObjectLevelStyle(string name);
        ChartResult<double> GetObjectLevelWidth(string name);
        ChartResult<double> GetObjectFirstLevel(string name, int index);
    }
}
