/*
 * Draws a box chart from an indicator's close series, where N is the first dig parameter. When a
 * close moves above all of the last N box tops or below all of the last N box bottoms, the open
 * box ends and a new one begins. Paint runs the same state machine twice over the bars before
 * RightIndex: first it counts the visible boxes so each gets an equal share of the paintable
 * width, then it draws them through DrawDigChart. DoDig and IsHigherLowerBig share the
 * _highs/_lows window. DrawDigChart also fills the chart's PriceTop, PriceBottom and
 * SignalsOnChart lists, using lastInserted to continue from where the previous box stopped.
 */
using System.Windows.Media;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.Indicators;
using GALNOTIA.StockChartX.PaintObjects.Types;

namespace PointAndFigureCharts
{
    internal class PointAndFigurePainter : ChartPaintBase
    {
        /// <summary>
        /// Rolling window holding the top (_highs) and bottom (_lows) of the last N boxes, where N
        /// is (int)DigParameters[0]. DoDig appends at the end, IsHigherLowerBig tests against every
        /// slot, and 0 marks a slot not yet filled.
        /// </summary>
        private double[] _lows, _highs;
        /// <summary>
        /// Highest bar index already written to the chart's price and signal lists; DrawDigChart
        /// starts after it.
        /// </summary>
        private int lastInserted;

        /// <summary>
        /// Initializes a new instance of the <see cref="PointAndFigurePainter" /> class.
        /// </summary>
        /// <param name="context">The paint context.</param>
        public PointAndFigurePainter(ChartPaintContext context) : base(context)
        {
        }

        public override bool Paint()
        {
            // Returns false, drawing nothing, when there is no OHLC source or when the high, low
            // or close series is missing or empty. Only closes drive the boxes; a bar with a null
            // high or low is still skipped in both passes.
            if (Indicator.OHLCType == Indicator.OHLCSeriesType.Undefined) return false;
            var sSC = Indicator.ChartPane.SSC;

            Series sHigh = sSC.GetSeriesOHLCV(Indicator, SeriesTypeOHLC.High);
            if (sHigh == null || sHigh.IsEmpty || sHigh.Count == 0) return false;
            Series sLow = sSC.GetSeriesOHLCV(Indicator, SeriesTypeOHLC.Low);
            if (sLow == null || sLow.IsEmpty || sLow.Count == 0) return false;
            Series initial = sSC.GetSeriesOHLCV(Indicator, SeriesTypeOHLC.Close);
            if (initial == null || initial.IsEmpty || initial.Count == 0) return false;
            Series sHigh2 = sHigh;
            Series sLow2 = sLow;
            Series series = initial;
            Series current2 = initial;
            sHigh2.Painted = sLow2.Painted = current2.Painted = true;
            var w = sSC.PaintableWidth;
            double num = sSC.DigParameters[0];
            // A lookback outside 1..50 falls back to 3 and is written back. IsHigherLowerBig and
            // DoDig reread DigParameters[0], so they stay in step with these arrays only while the
            // value does not change during a paint.
            if (num > 50 || num < 1)
            {
                num = 3;
                sSC.DigParameters[0] = num;
            }
            _highs = new double[(int)num];
            _lows = new double[(int)num];
            // State shared by both passes: num2 is the open box's top, num3 its bottom, num4 the
            // close that last opened a box and becomes the far edge of the next one, num5 the
            // direction (0 none yet, 1 up, 2 down), and num6 the box count.
            double num2 = 0;
            double num3 = 0;
            double num4 = 0;
            int num5 = 0;
            int num6 = 0;

            // One centre-x slot per bar from LeftIndex to RightIndex inclusive, filled during the
            // drawing pass.
            sSC.TargetPrices = new double[sSC.RightIndex - sSC.LeftIndex + 1];
            int targetPricesIndex = 0;

            // These lists are rebuilt on every paint; DrawDigChart refills them starting from bar
            // lastInserted+1.
            sSC.PriceBottom.Clear();
            sSC.PriceTop.Clear();
            sSC.SignalsOnChart.Clear();
            lastInserted = 0;

            // This first pass counts the box already open at LeftIndex plus every box that starts
            // in the visible range, so a width can be set per box before anything is drawn.
            for (var i = 0; i < sSC.RightIndex; i++)
            {
                var curHigh = sHigh[i].Value;
                if (curHigh == null) continue;
                var curLow = sLow[i].Value;
                if (curLow == null) continue;
                var curClose = series[i].Value;
                if (curClose == null) continue;
                // With RightIndex 1 every bar is skipped, so num6 stays 0 and Paint returns false
                // further down.
                if (sSC.RightIndex == 1)
                {
                    continue;
                }
                var close = (double)series[i].Value;
                // Both tests run in order on the same bar, and the second sees the window already
                // updated by the first. Example with N = 3, state 1, num4 = 100 and lows [95, 97,
                // 98]: a close of 94 opens a down box from 100 to 94, pushes (100, 94) so the lows
                // become [97, 98, 94], and sets num4 to 94.
                switch (num5)
                {
                    case 1:
                        if (IsHigherLowerBig(-1, close))
                        {
                            num2 = num4;
                            num3 = close;
                            num4 = close;
                            num5 = 2;
                            DoDig(num2, num3);
                            if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                            {
                                num6++;
                            }
                        }
                        if (IsHigherLowerBig(1, close))
                        {
                            num2 = close;
                            num3 = num4;
                            num4 = close;
                            num5 = 1;
                            DoDig(num2, num3);
                            if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                            {
                                num6++;
                            }
                        }
                        break;

                    case 2:
                        if (IsHigherLowerBig(1, close))
                        {
                            num2 = close;
                            num3 = num4;
                            num4 = close;
                            num5 = 1;
                            DoDig(num2, num3);
                            if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                            {
                                num6++;
                            }
                        }
                        if (IsHigherLowerBig(-1, close))
                        {
                            num2 = num4;
                            num3 = close;
                            num4 = close;
                            num5 = 2;
                            DoDig(num2, num3);
                            if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                            {
                                num6++;
                            }
                        }
                        break;
                }
                // Seeds the first box at the first bar that has all three values, using the next
                // bar's close, or this close when that one is null. A higher next close gives an
                // up box from close to next; otherwise the box is down from close to next. In both
                // cases num4 takes the lower value, e.g. close 100 and next 102 give state 1, box
                // 102..100 and num4 = 100.
                if (num5 == 0)
                {
                    var num11 = series[i + 1].Value ?? close;
                    if (num11 > close)
                    {
                        num5 = 1;
                        num2 = num11;
                        num3 = close;
                        num4 = close;
                    }
                    else
                    {
                        num5 = 2;
                        num2 = close;
                        num3 = num11;
                        num4 = num11;
                    }
                    DoDig(num2, num3);
                    // The box open at LeftIndex gets a column even when it was seeded before it.
                    num6++;
                }
            }

            // Holds how many box columns will be drawn in the visible range.
            sSC.TargetPricesCount = num6;

            // Fresh zeroed windows make the drawing pass replay exactly the breakouts the counting
            // pass saw, so the number of drawn columns matches num6.
            _highs = new double[(int)num];
            _lows = new double[(int)num];
            var upColorDig = Indicator.DrawingColor.HasValue ? Indicator.DrawingColor.Value : sSC.UpColor;
            var downColorDig = Indicator.DrawingColorDown.HasValue ? Indicator.DrawingColorDown.Value : sSC.DownColor;

            var sbUp = new SolidColorBrush(upColorDig);
            var sbDown = new SolidColorBrush(downColorDig);
            // Darker fills, blended toward black, are used instead of the plain brushes when
            // ThreeDStyle is on.
            var fillUp = ColorBlender.Blend(upColorDig, Colors.Black);
            var fillDown = ColorBlender.Blend(downColorDig, Colors.Black);

            num5 = 0;
            var x = sSC.LeftChartSpace;
            if (num6 == 0)
            {
                return false;
            }
            // Every counted box gets an equal column width, e.g. PaintableWidth 600 and 12 boxes
            // give 50 each. num6 is then reused as a running count.
            var increment = w / num6;
            num6 = 0;

            for (var i = 0; i < sSC.RightIndex; i++)
            {
                var curHigh = sHigh[i].Value;
                if (curHigh == null) continue;
                var curLow = sLow[i].Value;
                if (curLow == null) continue;
                var curClose = series[i].Value;
                if (curClose == null) continue;
                var close = (double)series[i].Value;
                // Same transitions as the first pass, but a box that ends on a visible bar is
                // first drawn at x using the old num2/num3, and then x moves one column right. The
                // direction passed follows the ending box: 1 from state 1, -1 from state 2.
                switch (num5)
                {
                    case 1:
                        if (IsHigherLowerBig(-1, close))
                        {
                            if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                            {
                                DrawDigChart(sbUp, sbDown, fillUp, fillDown, x, increment, num2, num3, 1, i, series);
                                x += increment;
                            }
                            num2 = num4;
                            num3 = close;
                            num4 = close;
                            num5 = 2;
                            DoDig(num2, num3);
                            num6++;
                        }
                        if (IsHigherLowerBig(1, close))
                        {
                            if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                            {
                                DrawDigChart(sbUp, sbDown, fillUp, fillDown, x, increment, num2, num3, 1, i, series);
                                x += increment;
                            }
                            num2 = close;
                            num3 = num4;
                            num4 = close;
                            num5 = 1;
                            DoDig(num2, num3);
                            num6++;
                        }
                        break;

                    case 2:
                        if (IsHigherLowerBig(1, close))
                        {
                            if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                            {
                                DrawDigChart(sbUp, sbDown, fillUp, fillDown, x, increment, num2, num3, -1, i, series);
                                x += increment;
                            }
                            num2 = close;
                            num3 = num4;
                            num4 = close;
                            num5 = 1;
                            DoDig(num2, num3);
                            num6++;
                        }
                        if (IsHigherLowerBig(-1, close))
                        {
                            if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                            {
                                DrawDigChart(sbUp, sbDown, fillUp, fillDown, x, increment, num2, num3, -1, i, series);
                                x += increment;
                            }
                            num2 = num4;
                            num3 = close;
                            num4 = close;
                            num5 = 2;
                            DoDig(num2, num3);
                            num6++;
                        }
                        break;
                }
                // When the first box is seeded, x restarts at the left edge so that box's column
                // sits there.
                if (num5 == 0)
                {
                    var num33 = series[i + 1].Value ?? close;
                    if (num33 > close)
                    {
                        num5 = 1;
                        num2 = num33;
                        num3 = close;
                        num4 = close;
                    }
                    else
                    {
                        num5 = 2;
                        num2 = close;
                        num3 = num33;
                        num4 = num33;
                    }
                    DoDig(num2, num3);
                    if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                    {
                        num6 = 1;
                    }
                    x = sSC.LeftChartSpace;
                }
                // Stores the centre x of the column this bar falls in, e.g. x = 100 and increment
                // 50 give 125.
                if (i >= sSC.LeftIndex && i <= sSC.RightIndex)
                {
                    sSC.TargetPrices[targetPricesIndex] = x + increment / 2;
                    targetPricesIndex++;
                }
            }
            // The box still open after the loop is drawn in the current column and gets the down
            // colour only in state 2. Passing RightIndex as the bar makes DrawDigChart record this
            // box for the bars after the last ended box, up to RightIndex-1.
            if (num5 == 2)
            {
                DrawDigChart(sbUp, sbDown, fillUp, fillDown, x, increment, num2, num3, -1, sSC.RightIndex, series);
            }
            else
            {
                DrawDigChart(sbUp, sbDown, fillUp, fillDown, x, increment, num2, num3, 1, sSC.RightIndex, series);
            }
            return true;
        }

        /// <summary>
        /// With p1 = 1 this is true when price is above every stored top; with -1, when price is
        /// below every stored bottom. Zero slots count as passed. Example with N = 3 and tops [105,
        /// 110, 108]: 111 gives true, 109 fails at 110. With tops [0, 0, 105], 106 gives true.
        /// </summary>
        private bool IsHigherLowerBig(int p1, double price)
        {
            var sSc = Indicator.ChartPane.SSC;
            var height = (int)sSc.DigParameters[0];
            var num2 = 0;
            for (var j = 0; j < height; j++)
            {
                switch (p1)
                {
                    case 1:
                        if (price > _highs[j] || (_highs[j] == 0))
                        {
                            num2++;
                        }
                        break;

                    case -1:
                        if (price < _lows[j] || (_lows[j] == 0))
                        {
                            num2++;
                        }
                        break;
                }
            }
            return num2 == height;
        }

        /// <summary>
        /// Shifts the window one slot toward index 0, dropping the oldest pair, and puts the new
        /// box's top and bottom in the last slot. For example, with N = 3 the tops [a, b, c] become
        /// [b, c, cGreater].
        /// </summary>
        private void DoDig(double cGreater, double cLess)
        {
            var sSc = Indicator.ChartPane.SSC;
            var num = (int)sSc.DigParameters[0] - 1;
            for (var i = 0; i < num; i++)
            {
                _highs[i] = _highs[i + 1];
                _lows[i] = _lows[i + 1];
            }
            _highs[num] = cGreater;
            _lows[num] = cLess;
        }

        /// <summary>
        /// Records the ending box for bars lastInserted+1 through curI-1: PriceTop gets cLWs,
        /// PriceBottom gets cGr, and SignalsOnChart gets the direction c. It then fills a rectangle
        /// from the y of cGr to the y of cLWs, spanning x to x+incr. c = 1 selects the up brush and
        /// any other value the down brush.
        /// </summary>
        private void DrawDigChart(Brush brushUp, Brush brushDw, Brush brushUpFill, Brush brushDnFill, double x, double incr, double cGr, double cLWs, int c, int curI, Series curSerie)
        {
            var sSc = Indicator.ChartPane.SSC;
            // lastInserted is reset at the start of each paint, so the cleared lists are filled
            // again.
            for (var i = lastInserted + 1; i < curI; i++)
            {
                sSc.PriceTop.Add(new DataPoint(curSerie[i].TimeStamp, cLWs));
                sSc.PriceBottom.Add(new DataPoint(curSerie[i].TimeStamp, cGr));
                sSc.SignalsOnChart.Add(new DataPoint(curSerie[i].TimeStamp, c));
            }
            lastInserted = curI;
            var itemRect = new RectEx
            {
                Top = Indicator.ChartPane.GetY(cGr),
                Bottom = Indicator.ChartPane.GetY(cLWs),
                Left = x,
                Right = x + incr
            };
            // A flat box, whose top and bottom are equal, is given a height of 1 pixel so it stays
            // visible.
            if (itemRect.Height < 1) itemRect.Bottom = itemRect.Bottom + 1;
            // ThreeDStyle swaps in the darker blended fills. Each drawing brush built here is
            // disposed right after its rectangle is drawn.
            if (sSc.ThreeDStyle)
            {
                if (c == 1)
                {
                    using (var drawingBrush = BrushConverter.CreateDrawingBrush(brushUpFill))
                    {
                        Indicator.ChartPane.PaintGDef.Rectangle(itemRect.ToRect(), drawingBrush);
                    }
                }
                else
                {
                    using (var drawingBrush = BrushConverter.CreateDrawingBrush(brushDnFill))
                    {
                        Indicator.ChartPane.PaintGDef.Rectangle(itemRect.ToRect(), drawingBrush);
                    }
                }
            }

            else
            {
                if (c == 1)
                {
                    using (var drawingBrush = BrushConverter.CreateDrawingBrush(brushUp))
                    {
                        Indicator.ChartPane.PaintGDef.Rectangle(itemRect.ToRect(), drawingBrush);
                    }
                }
                else
                {
                    using (var drawingBrush = BrushConverter.CreateDrawingBrush(brushDw))
                    {
                        Indicator.ChartPane.PaintGDef.Rectangle(itemRect.ToRect(), drawingBrush);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the paint
        /// </summary>
        public override void RemovePaint() { }
    }
}
