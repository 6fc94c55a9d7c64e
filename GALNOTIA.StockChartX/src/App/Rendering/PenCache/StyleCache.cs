using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using GALNOTIA.StockChartX;

namespace App.Rendering.PenCache
{
    /// <summary>
    /// Object store for all pens rendered in a chart.
    /// </summary>
    internal class StyleCache
    {
        /// <summary>
        /// Global instance of a <see cref="StyleCache"/> class.
        /// </summary>
        private static readonly StyleCache Instance = new StyleCache();

        /// <summary>
        /// A list of geometry pens.
        /// </summary>
        private readonly List<BrushPen> penGeometryStore;

        /// <summary>
        /// A list of custom pens.
        /// </summary>
        private readonly List<ColorPen> customPenStore;

        /// <summary>
        /// Returns <see cref="PenStyle"/> instance validate against given parameters or a new one.
        /// </summary>
        public static PenStyle GetBrushPen(
            Brush brush, int strokeThickness, LinePattern pattern)
        {
            // All callers share one static store, so equal requests anywhere in the chart return
            // the same pen object.
            return Instance.instanceGetPen(brush, strokeThickness, pattern);
        }

        /// <summary>
        /// Returns <see cref="PenStyle"/> instance validate against given parameters or a new one.
        /// </summary>
        public static PenStyle GetColorPen(
            Color color, int strokeThickness, double opacity, LinePattern pattern, bool isAntialiased = false)
        {
            return Instance.instanceGetCustomPen(color, strokeThickness, opacity, pattern, isAntialiased);
        }

        /// <summary>
        /// Returns <see cref="PenStyle"/> instance validate against given parameters or a new one.
        /// </summary>
        private PenStyle instanceGetPen(
            Brush brush, int strokeThickness, LinePattern pattern)
        {
            // Solid brushes are reduced to colour and opacity and served from the colour store, so
            // a brush and a colour request with equal values share one pen.
            var sBrush = brush as SolidColorBrush;
            if (sBrush != null)
                return instanceGetCustomPen(sBrush.Color, strokeThickness, brush.Opacity, pattern, false);

            // Lookup is a linear scan, so cost grows with the number of distinct pens ever
            // requested; entries are never removed.
            var pen = penGeometryStore.FirstOrDefault(
                item =>
                item.StrokeThickness == strokeThickness &&
                item.LinePattern == pattern && 
                ReflectionHelper.AreEqual(item.Brush, brush));

            // A miss creates the pen once and keeps it, so later equal requests reuse it.
            if (pen == null)
            {
                pen = new BrushPen(brush, strokeThickness, pattern);
                penGeometryStore.Add(pen);
            }

            return pen;
        }

        /// <summary>
        /// Returns <see cref="PenStyle"/> instance validate against given parameters or a new one.
        /// </summary>
        private PenStyle instanceGetCustomPen(
            Color color, int strokeThickness, double opacity, LinePattern pattern, bool isAntialiased)
        {
            // Opacity is matched with a tolerance of 0.001, so 0.5 and 0.5004 share one pen while
            // 0.5 and 0.502 get separate pens.
            var pen = customPenStore.FirstOrDefault(
                item =>
                item.Color.Equals(color) && 
                item.StrokeThickness == strokeThickness &&
                Math.Abs(item.Opacity - opacity) <= 0.001 &&
                item.LinePattern == pattern &&
                item.IsAntialiased == isAntialiased);

            if (pen == null)
            {
                pen = new ColorPen(color, strokeThickness, opacity, pattern, isAntialiased);
                customPenStore.Add(pen);
            }

            return pen;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public StyleCache()
        { 
            penGeometryStore = new List<BrushPen>();
            customPenStore = new List<ColorPen>();
        }
    }
}
