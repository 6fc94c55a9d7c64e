/*
 * Reads single drawing properties from chart objects and returns them in numeric form. Yes/no
 * flags become 1 or 0, enum values are cast to int, and the Fibonacci level dash style is
 * converted by CodeBase.DashStyleToInt. Each accessor takes a typed drawing object, so callers
 * must already hold the matching subclass, such as a ChartLabel for the corner and distance
 * getters. None of them keep state or check for null.
 */
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.Indicators;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.UserCode;
using GALNOTIA.UserCode.CustomMethod;
using NLog;
using System;
using System.Windows.Media;
using ChartDrawings = GALNOTIA.Chart.ChartDrawings;
using zaldeMex.Languages;
using System.Runtime.CompilerServices;

namespace GALNOTIA.Chart
{
    public sealed partial class ChartX : StockChartX.StockChartX, IDisposable, IChart
    {
        #region Shortway to old Drawing Related MethodContext
        /// <summary>
        /// NoInlining stops the JIT from folding these one-line getters into their callers, so each
        /// one stays a separate method call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static color GetLineColor(ChartDrawings.ChartObject e) => e.Color;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetStyle(ChartDrawings.ChartObject e) => (int)e.Style;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetLineWidth(ChartDrawings.ChartObject e) => e.Width;
        /// <summary>
        /// A false Back flag returns 0 and a true one returns 1. GetIsRay and GetIsEllipse below
        /// use the same mapping.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetBack(ChartDrawings.ChartObject e) => e.Back ? 1 : 0;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetIsRay(ChartDrawings.ChartRay e) => e.IsRay ? 1 : 0;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetIsEllipse(ChartDrawings.ChartFiboArc e) => e.IsEllipse ? 1 : 0;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetScale(ChartDrawings.ChartObject e) => e.Scale;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetAngle(ChartDrawings.ChartTrendLineByAngle e) => e.Angle;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetArrowCode(ChartDrawings.ChartArrow e) => e.ArrowCode;
        /// <summary>
        /// Casting the enum returns its underlying number as it is, with no remapping, so callers
        /// see the enum's declared values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetTimeFrameVisibility(ChartDrawings.ChartObject e) => (int)e.TimeFrameVisibility;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetDeviation(ChartDrawings.ChartStdDevChannel e) => e.Deviation;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float GetFontSize(ChartDrawings.ChartTextObject e) => e.FontSize;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetCorner(ChartDrawings.ChartLabel e) => e.Corner;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetXDistance(ChartDrawings.ChartLabel e) => e.XDistance;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetYDistance(ChartDrawings.ChartLabel e) => e.YDistance;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetFLevels(ChartDrawings.ChartFiboObject e) => e.Levels;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static color GetFLevelColor(ChartDrawings.ChartFiboObject e) => e.LevelColor;
        /// <summary>
        /// GetStyle casts its style straight to int, but the level style goes through
        /// CodeBase.DashStyleToInt to get its integer code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetFLevelStyle(ChartDrawings.ChartFiboObject e) => CodeBase.DashStyleToInt(e.LevelStyle);
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetFLevelWidth(ChartDrawings.ChartFiboObject e) => e.LevelWidth;
        #endregion
    }
}
