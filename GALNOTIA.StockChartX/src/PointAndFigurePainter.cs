/*
 * Draws a high/low point-and-figure chart, with X marks for rising columns and O marks for falling
 * ones. Paint runs the same column-tracking state machine twice over the high and low series. The
 * first pass counts columns and widens max and min. The second pass draws each column when a
 * reversal closes it and records per-index data. X marks are line pairs drawn on the panel's Lines
 * drawing. O marks are Ellipse shapes pooled in paintObjects, which RemovePaint clears.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.PaintObjects.Types;
using App.Rendering.PenCache;

internal class PointAndFigurePainter : ChartPaintBase
{
    /// <summary>
    /// Pool of canvas items that hold the O ellipses. It is attached to the panel's root canvas on
    /// each Paint, filled between BeginUpdate and EndUpdate, and emptied by RemovePaint.
    /// </summary>
    readonly LineSegmentList<ChartPaintObject> paintObjects;
    public PointAndFigurePainter(Series mSeries)
            : base(mSeries)
    {
        paintObjects = new LineSegmentList<ChartPaintObject>();
    }

    public override bool Paint()
    {
        // Painting runs only for a high or low series; both the high and low series are fetched
        // below either way.
        if (OwnerSeries.OHLCType != SeriesTypeOHLC.High &&
            OwnerSeries.OHLCType != SeriesTypeOHLC.Low)
        {
            return false;
        }

        StockChartX mChart = OwnerSeries.Panel.Chart;

        Series highs = mChart.GetSeriesOHLCV(OwnerSeries, SeriesTypeOHLC.High);
        // Missing, invalid or empty high or low data stops the paint with false.
        if (highs == null || highs.IsInvalid() || highs.RecordCount() == 0)
        {
            return false;
        }
        Series lows = mChart.GetSeriesOHLCV(OwnerSeries, SeriesTypeOHLC.Low);
        if (lows == null || lows.IsInvalid() || lows.RecordCount() == 0)
        {
            return false;
        }

        Series series = highs;

        lows.MarkUsed(true);
        series.MarkUsed(true);

        var upBrush = new SolidColorBrush(OwnerSeries.UpColorOverride != null ? OwnerSeries.UpColor.Value : mChart.UpColor);
        var downBrush = new SolidColorBrush(OwnerSeries.DownColorOverride != null ? OwnerSeries.DownColorOverride.Value : mChart.DownColor);

        var w = mChart.PaintableWidth;

        double max = mChart.GetMaxValue(highs, true);
        double min = mChart.GetMinValue(lows, true);

        double boxSize = mChart.PriceStyleParams[0];
        // A box size outside 1E-23 to 50 falls back to a 25th of max minus min, so max 110 and min
        // 60 give 2. The reversal count falls back to 3 outside 1 to 50, and both values are
        // stored back for later reads.
        if (boxSize > 50 || boxSize < 1E-23)
        {
            boxSize = (max - min) / 25;
        }
        double reversalValue = mChart.PriceStyleParams[1];
        if (reversalValue > 50 || reversalValue < 1)
        {
            reversalValue = 3;
        }

        mChart.PriceStyleParams[0] = boxSize;
        mChart.PriceStyleParams[1] = reversalValue;

        // val is the top of a rising column and val2 the bottom of a falling one. prevRes is 0
        // before the first column, 1 for a rising X column and 2 for a falling O column;
        // currBoxCount counts the boxes in the current column.
        double val = 0;
        double val2 = 0;

        int prevRes = 0;
        int currBoxCount = 0;
        int barsCount = 0;

        mChart.PriceStyleValues1.Clear();
        mChart.PriceStyleValues2.Clear();
        mChart.PriceStyleValues3.Clear();
        mChart.XMap = new double[mChart.EndIndex - mChart.StartIndex + 1];
        int iChartPoints = 0;
        int i;

        // This pass counts columns and stretches max and min to cover every column end; its
        // stepping must match the drawing pass below.
        for (i = 0; i < mChart.EndIndex; i++)
        {
            if (highs[i].Value != null && lows[i].Value != null)
            {
                double high = (double)highs[i].Value;
                double low = (double)lows[i].Value;
                switch (prevRes)
                {
                    case 1:
                        // Boxes are counted by truncation, so a high 2.7 boxes above the top adds
                        // 2 boxes and raises val by 2 boxes.
                        var res = (int)((high - val) / boxSize);
                        if (res >= 1)
                        {
                            currBoxCount += res;
                            val += boxSize * res;
                            if (val > max)
                            {
                                max = val;
                            }
                        }
                        else
                        {
                            // Without a new box up, the column reverses only when the low is at
                            // least reversalValue whole boxes below the top. With box 1 and
                            // reversal 3, top 22 and low 18.5 give 3, so a falling column of 3
                            // boxes opens with bottom 19.
                            res = (int)((val - low) / boxSize);
                            if (res >= reversalValue)
                            {
                                prevRes = 2;
                                currBoxCount = res;
                                if (i >= mChart.StartIndex)
                                {
                                    barsCount++;
                                }
                                val2 = val - res * boxSize;
                                // min is only lowered while it is non-zero.
                                if (val2 < min && min != 0)
                                {
                                    min = val2;
                                }
                            }
                        }
                        break;
                    case 2:
                        // This is the mirror case: extend the falling column by whole boxes below
                        // val2, or else reverse up when the high is at least reversalValue boxes
                        // above it.
                        res = (int)((val2 - low) / boxSize);
                        if (res >= 1)
                        {
                            currBoxCount += res;
                            val2 -= boxSize * res;
                            if (val2 < min && min != 0)
                            {
                                min = val2;
                            }
                        }
                        else
                        {
                            res = (int)((high - val2) / boxSize);
                            if (res >= reversalValue)
                            {
                                prevRes = 1;
                                currBoxCount = res;
                                if (i >= mChart.StartIndex)
                                {
                                    barsCount++;
                                }
                                val = val2 + res * boxSize;
                                if (val > max)
                                {
                                    max = val;
                                }
                            }
                        }
                        break;
                }

                // The first bar with both values opens a rising column, sized by how many boxes
                // its range exceeds the reversal size, rounded to the nearest. With box 1,
                // reversal 3, high 20 and low 15: (20 - 18) / 1 + 0.5 floors to 2, giving top 20
                // and bottom 18.
                if (prevRes == 0)
                {
                    prevRes = 1;
                    var x = (int)Math.Floor((high - (low + boxSize * reversalValue)) / boxSize + 0.5);

                    currBoxCount = x;
                    val = high;
                    val2 = high - x * boxSize;
                    barsCount = 1;
                }
            }
        }

        // XCount holds the column open at StartIndex plus each reversal from StartIndex on.
        mChart.XCount = barsCount;
        // With prevRes back at 0, the drawing pass replays the bars from the start, and the
        // opening branch resets val, val2 and currBoxCount.
        prevRes = 0;

        var l = mChart.LeftChartSpace;

        // With no columns, it returns false before the width is divided by zero.
        if (barsCount == 0)
        {
            return false;
        }
        // Each column gets an equal share of the paintable width, and barsCount restarts to count
        // columns as they are drawn.
        var dWidth = w / barsCount;
        barsCount = 0;
        paintObjects.Attach(OwnerSeries.Panel.RootCanvas);
        paintObjects.BeginUpdate();
        // All X marks share one pen in the up colour, with the stroke thickness truncated to an
        // integer.
        var penUp = StyleCache.GetBrushPen(upBrush, (int)OwnerSeries.StrokeThickness, OwnerSeries.StrokePattern);

        var vg = OwnerSeries.Panel.Lines;
        // This pass draws a column only when a reversal closes it inside StartIndex to EndIndex,
        // then moves l one column width to the right.
        for (i = 0; i < mChart.EndIndex; i++)
        {
            if (highs[i].Value != null && lows[i].Value != null)
            {
                var high = (double)highs[i].Value;
                var low = (double)lows[i].Value;
                switch (prevRes)
                {
                    case 1:
                        var res = (int)((high - val) / boxSize);
                        if (res >= 1)
                        {
                            currBoxCount += res;
                            val += boxSize * res;
                        }
                        else
                        {
                            res = (int)((val - low) / boxSize);
                            if (res >= reversalValue)
                            {
                                if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                                {
                                    // Each box from the top downward gets an X: two diagonals
                                    // running from the box's upper edge to its lower edge.
                                    var val1 = val;
                                    if (currBoxCount > 0)
                                    {
                                        for (var j = 0; j < currBoxCount; j++)
                                        {
                                            var y2 = OwnerSeries.Panel.GetY(val1);
                                            val1 -= boxSize;
                                            var y1 = OwnerSeries.Panel.GetY(val1);
                                            var left = l;
                                            var right = l + dWidth;
                                            vg.DrawLine(left, y2, right, y1, penUp);
                                            vg.DrawLine(right, y2, left, y1, penUp);
                                        }
                                    }
                                }
                                prevRes = 2;
                                currBoxCount = res;
                                if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                                {
                                    barsCount++;
                                    l += dWidth;
                                }
                                val2 = val - res * boxSize;
                            }
                        }
                        break;
                    case 2:
                        res = (int)((val2 - low) / boxSize);
                        if (res >= 1)
                        {
                            currBoxCount += res;
                            val2 -= boxSize * res;
                        }
                        else
                        {
                            res = (int)((high - val2) / boxSize);
                            if (res >= reversalValue)
                            {
                                if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                                {
                                    // O boxes start one box below val2 and go upward. Each is an
                                    // ellipse fitted to the box, stroked in the down colour and
                                    // filled with the panel background.
                                    var val1 = val2 - boxSize;
                                    if (currBoxCount > 0)
                                    {
                                        for (var j = 0; j < currBoxCount; j++)
                                        {
                                            var y1 = OwnerSeries.Panel.GetY(val1);
                                            val1 += boxSize;
                                            var y2 = OwnerSeries.Panel.GetY(val1);
                                            //Создаем столбик
                                            var block = new RectEx(l, y2, l + dWidth, y1);
                                            // NextItem hands out the next pooled item, and its
                                            // Ellipse is repositioned and resized here.
                                            Ellipse ellipse = paintObjects.NextItem().Ellipse;
                                            Canvas.SetLeft(ellipse, block.Left);
                                            Canvas.SetTop(ellipse, block.Top);
                                            ellipse.Width = block.Width;
                                            ellipse.Height = block.Height;
                                            ellipse.Stroke = downBrush;
                                            ellipse.StrokeThickness = OwnerSeries.StrokeThickness;
                                            ellipse.Fill = OwnerSeries.Panel.Background;
                                        }
                                    }
                                }

                                prevRes = 1;
                                currBoxCount = res;
                                if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                                {
                                    barsCount++;
                                    l += dWidth;
                                }
                                val = val2 + res * boxSize;
                            }
                        }
                        break;
                }
                // This follows the same opening rule as the first pass, and column drawing
                // restarts at the left edge.
                if (prevRes == 0)
                {
                    prevRes = 1;
                    var x = (int)Math.Floor((high - (low + boxSize * reversalValue)) / boxSize + 0.5);

                    currBoxCount = x;
                    val = high;
                    val2 = high - x * boxSize;
                    if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                    {
                        barsCount = 1;
                    }
                    l = mChart.LeftChartSpace;
                }
                // Each visible index with data maps to the centre of the column it is currently
                // in.
                if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                {
                    mChart.XMap[iChartPoints] = l + dWidth / 2;
                    iChartPoints++;
                }
            }

            // Added for every index, including those without data: 1 for a rising column or -1
            // otherwise, plus the current box count.
            mChart.PriceStyleValues3.Add(new DataPoint(highs[i].TimeStamp, prevRes == 1 ? 1 : -1));

            mChart.PriceStyleValues1.Add(new DataPoint(highs[i].TimeStamp, currBoxCount));

            // The backfill walks back while the stored direction equals prevRes and gives those
            // entries the latest count. Stored values are 1 or -1, so this matches only while
            // prevRes is 1, updating the current rising column's entries.
            if (mChart.PriceStyleValues3.Count > 1)
            {
                for (int ind = mChart.PriceStyleValues3.Count - 1; ind >= 0; ind--)
                {
                    if (mChart.PriceStyleValues3[ind].Value != prevRes)
                        break;
                    mChart.PriceStyleValues1[ind].Value = currBoxCount;
                }
            }
        }

        paintObjects.EndUpdate();

        // After the update closes, every pooled item is placed on the paint layer.
        paintObjects.ForEach(c => c.SetLayer(LayerOrder.PaintLayer.Unknown));
        return true;
    }

    /// <summary>
    /// Clears the pooled ellipses; the X marks were drawn on the panel's Lines drawing and are not
    /// held here.
    /// </summary>
    public override void RemovePaint()
    {
        paintObjects.Clear();
    }
}
