/*
 * Draws a point-and-figure style chart from one close series as filled rectangles. Paint makes two
 * passes over the same indices with the same band-stepping rules. The first pass counts columns so
 * the paintable width can be split evenly. The second pass draws the current band through
 * DrawColumn each time the band moves, and once more at the end. It also rebuilds the chart's XMap
 * and the three PriceStyleValues lists, which hold each index's band top, band bottom and
 * direction.
 */
using System.Windows.Media;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.PaintObjects.Types;

internal class PointAndFigureClosePainter : ChartPaintBase
{
    public PointAndFigureClosePainter(ChartPaintContext mChart)
            : base(mChart)
    {
    }

    // Paint
    public override bool Paint()
    {
        // Only a series of close values is painted here; any other OHLC type returns false and
        // draws nothing.
        if (OwnerSeries.OHLCType != SeriesTypeOHLC.Close)
        {
            return false;
        }

        var series = OwnerSeries;

        var mChart = OwnerSeries.Panel.Chart;

        var pw = mChart.PaintableWidth;
        var box = mChart.PriceStyleParams[0];

        // A box size outside 0.0001 to 50 falls back to 1, and the value used is stored back so
        // later reads of PriceStyleParams[0] see it.
        if (box > 50.0 || box < 0.0001)
        {
            box = 1;
        }
        mChart.PriceStyleParams[0] = box;
        // box2 and val2 are the top and bottom of the current band; direction is 0 before the
        // first column, 1 for rising and 2 for falling.
        double val;
        double box2 = 0;
        double val2 = 0;
        var direction = 0;
        var columns = 0;
        // XMap gets one slot for each index from StartIndex to EndIndex.
        mChart.XMap = new double[mChart.EndIndex - mChart.StartIndex + 1];

        var iChartPoints = 0;
        mChart.PriceStyleValues1.Clear();
        mChart.PriceStyleValues2.Clear();
        mChart.PriceStyleValues3.Clear();
        var i = 0;
        double next;
        // This pass only counts columns; it must step exactly as the drawing pass does, or the
        // column width w will not match the columns drawn.
        for (; i < mChart.EndIndex; i++)
        {
            // A null value is skipped, the first column also needs a non-null next value to choose
            // its direction, and nothing happens at all when EndIndex is 1.
            if (series[i].Value != null && mChart.EndIndex != 1 &&
                (direction != 0 || series[i + 1].Value != null))
            {
                val = (double)series[i].Value;
                // Example with box 1: values 10 then 12 open a rising band with top 11 and bottom
                // 10, while 10 then 8 open a falling band with top 8 and bottom 7.
                if (direction == 0)
                {
                    next = (double)series[i + 1].Value;
                    if (next > val)
                    {
                        direction = 1;
                        box2 = val + box;
                        val2 = val;
                    }
                    else
                    {
                        direction = 2;
                        box2 = next;
                        val2 = next - box;
                    }
                    columns = 1;
                }
                // A value more than one box below the bottom moves the band down exactly one box,
                // however far it fell. For example, bottom 10, box 1 and value 8.5 give top 10 and
                // bottom 9.
                if (val < val2 - box)
                {
                    direction = 2;
                    box2 = val2;
                    val2 = box2 - box;
                    // Only indices inside the visible range add to the column count.
                    if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                    {
                        columns++;
                    }
                }
                else if (val > box2 + box)
                {
                    // This is the mirror case: a value more than one box above the top moves the
                    // band up one box.
                    direction = 1;
                    val2 = box2;
                    box2 = val2 + box;
                    if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                    {
                        columns++;
                    }
                }
            }
        }
        mChart.XCount = columns;
        direction = 0;

        var x = mChart.LeftChartSpace;
        // With no columns there is nothing to size, so it returns false before pw is divided by
        // zero.
        if (columns == 0)
        {
            return false;
        }
        var w = pw / columns;

        // A series colour override takes precedence over the chart's up and down colours.
        var upc = OwnerSeries.UpColorOverride != null ?
            OwnerSeries.UpColorOverride.Value : mChart.UpColor;
        var dnc = OwnerSeries.DownColorOverride != null ?
            OwnerSeries.DownColorOverride.Value : mChart.DownColor;

        var upBrush = new SolidColorBrush(upc);
        var dnBrush = new SolidColorBrush(dnc);
        // These darker blends with black replace the plain brushes when the chart is in 3D style.
        var upsBrush = ColorBlender.Blend(upc, Colors.Black);
        var dnsBrush = ColorBlender.Blend(dnc, Colors.Black);

        columns = 0;
        // This pass repeats the band rules from direction 0. It draws the current band before
        // moving it and advances x by one column width each time.
        for (i = 0; i < mChart.EndIndex; i++)
        {
            if (mChart.EndIndex != 1)
            {
                if (series[i].Value != null && (direction != 0 || series[i + 1].Value != null))
                {
                    val = (double)series[i].Value;
                    if (direction == 0)
                    {
                        next = (double)series[i + 1].Value;
                        if (next > val)
                        {
                            direction = 1;
                            box2 = val + box;
                            val2 = val;
                        }
                        else
                        {
                            direction = 2;
                            box2 = next;
                            val2 = next - box;
                        }
                        if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                        {
                            columns = 1;
                        }
                        x = mChart.LeftChartSpace;
                    }

                    if (val < val2 - box)
                    {
                        if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                        {
                            // The band is drawn with its values from before the step, so the
                            // rectangle shows the column that this move ends.
                            DrawColumn(upBrush, dnBrush, upsBrush, dnsBrush, x, w, box2, val2, direction);
                            columns++;
                            x = x + w;
                        }
                        direction = 2;
                        box2 = val2;
                        val2 = box2 - box;
                    }
                    else if (val > box2 + box)
                    {
                        if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                        {
                            DrawColumn(upBrush, dnBrush, upsBrush, dnsBrush, x, w, box2, val2, direction);
                            columns++;
                            x = x + w;
                        }
                        direction = 1;
                        val2 = box2;
                        box2 = val2 + box;
                    }
                    // Each visible index with a value maps to the centre of the column it
                    // currently falls in.
                    if (i >= mChart.StartIndex && i <= mChart.EndIndex)
                    {
                        mChart.XMap[iChartPoints] = x + w / 2;
                        iChartPoints++;
                    }
                }
                // These entries are added for every index, null ones included, as long as EndIndex
                // is not 1. They hold the band top, the band bottom and 1 for rising or -1
                // otherwise.
                mChart.PriceStyleValues1.Add(new DataPoint(series[i].TimeStamp, box2));
                mChart.PriceStyleValues2.Add(new DataPoint(series[i].TimeStamp, val2));
                mChart.PriceStyleValues3.Add(new DataPoint(series[i].TimeStamp, direction == 1 ? 1 : -1));
            }
        }
        // The band still open after the loop is drawn last, at the current x.
        if (direction != 0)
        {
            DrawColumn(upBrush, dnBrush, upsBrush, dnsBrush, x, w, box2, val2, direction);
        }

        return true;
    }

    /// <summary>
    /// Fills the area between the panel y positions of top and bottom, one column wide. A res of 1
    /// uses the up brush and 2 the down brush; any other value draws nothing.
    /// </summary>
    private void DrawColumn(
        Brush upBrush, Brush dnBrush, Brush upsBrush, Brush dnsBrush,
        double x, double width, double top, double bottom, int res)
    {
        var rect = new RectEx
        {
            Top = OwnerSeries.Panel.GetY(top),
            Bottom = OwnerSeries.Panel.GetY(bottom),
            Left = x,
            Right = x + width
        };

        var mChart = OwnerSeries.Panel.Chart;
        if (mChart.ThreeDStyle)
        {
            switch (res)
            {
                case 1:
                    using (var brush = BrushConverter.Create(upsBrush))
                        OwnerSeries.Panel.Lines.FillRectangle(rect.ToRect(), brush);
                    break;
                case 2:
                    using (var brush = BrushConverter.Create(dnsBrush))
                        OwnerSeries.Panel.Lines.FillRectangle(rect.ToRect(), brush);
                    break;
            }
        }
        else
        {
            switch (res)
            {
                case 1:
                    using (var brush = BrushConverter.Create(upBrush))
                        OwnerSeries.Panel.Lines.FillRectangle(rect.ToRect(), brush);
                    break;
                case 2:
                    using (var brush = BrushConverter.Create(dnBrush))
                        OwnerSeries.Panel.Lines.FillRectangle(rect.ToRect(), brush);
                    break;
            }
        }
    }

    public override void RemovePaint()
    {
    }
}
