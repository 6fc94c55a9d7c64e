using System.Linq;
using System.Windows.Media;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.UserCode.CustomMethod
{
    /// <summary>
    /// Conversions between the chart's line styles and the numbers user code works with
    /// </summary>
    public static class CodeBase
    {
        /// <summary>
        /// Matches by dash pattern only. Null and any unlisted pattern both give Solid.
        /// </summary>
        public static int DashStyleToInt(DashStyle style)
        {
            if (style == null)
                return (int)MqlDashStyle.Solid;
            // SequenceEqual compares the dash arrays by value, so a separately built DashStyle
            // with the same pattern still matches.
            if (style.Dashes.SequenceEqual(DashStyles.Dash.Dashes))
                return (int)MqlDashStyle.Dash;
            if (style.Dashes.SequenceEqual(DashStyles.Dot.Dashes))
                return (int)MqlDashStyle.Dot;
            if (style.Dashes.SequenceEqual(DashStyles.DashDot.Dashes))
                return (int)MqlDashStyle.DashDot;
            if (style.Dashes.SequenceEqual(DashStyles.DashDotDot.Dashes))
                return (int)MqlDashStyle.DashDotDot;
            return (int)MqlDashStyle.Solid;
        }
    }
}
