/*
 * Draws a position marker on a chart panel canvas: three horizontal lines for the position,
 * take-profit and stop-loss levels, a dot on each line, a vertical connector, and a price/lot box
 * beside each line. DrawCustomLine does two jobs. A StartPaint pass creates and wires the WPF
 * shapes, the boxes and the three value objects, and later passes lay them out from the CustomLine
 * data. Each layout of a horizontal line calls SetPositionLot, which hands the update and
 * placement of that line's box to the current dispatcher. Clicks on the lines, dots and boxes are
 * reported with the matching chart constant, and RemoveLines takes every created element off the
 * canvas.
 */
namespace GALNOTIA.StockChartX.UserDataLines
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;

    /// <summary>
    /// Index i of lines, els and ValueBoxs always refers to the same level: 0 is the position, 1
    /// take-profit and 2 stop-loss. This matches the click constants and value objects wired in
    /// DrawCustomLine. The lines array has one extra slot, index 3, for the vertical connector.
    /// </summary>
    public class PositionLine : LineUserData
    {
        #region Private members
        /// <summary>
        /// 画线对象
        /// </summary>
        private Line[] lines;

        /// <summary>
        /// 圆点
        /// </summary>
        private Ellipse[] els;

        /// <summary>
        /// 标志位，第一次绘制
        /// </summary>
        private bool FirstTime;

        /// <summary>
        /// 显示值的控件
        /// </summary>
        private PositionLineValuePresenter[] ValueBoxs;
        #endregion
        /// <summary>
        /// 类的构造函数
        /// </summary>
        /// <param name="key">Unique value for this object</param>
        /// <param name="stroke">Oringinal color of the object</param>
        /// <param name="chartPanel"></param>
        public PositionLine(string key, Brush stroke, ChartPanel chartPanel)
            : base(key, stroke, chartPanel)
        {
            // Slot 3 is the vertical line joining the horizontal ones. It gets hover and
            // right-click handlers but no left-click handler.
            lines = new Line[4];
            els = new Ellipse[3];
            this.ValueBoxs = new PositionLineValuePresenter[3];
            this.studyKind = UserTypeEnum.PositionLine;
            FirstTime = true;
        }

        /// <summary>
        /// 鼠标进入
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        public void MouseEnter(object sender, MouseEventArgs e)
        {
            // Thickens all four shapes, including the connector, and also stores 3 in
            // StrokeThickness. The next DrawCustomLine pass passes that width to DrawLine, so
            // lines stay thick until MouseLeave resets the value.
            foreach (Line line in lines)
            {
                this.StrokeThickness = 3;
                line.StrokeThickness = this.StrokeThickness;
            }
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        public void MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores width 1 on all four shapes and in StrokeThickness, which later DrawLine
            // calls use.
            foreach (Line line in lines)
            {
                this.StrokeThickness = 1;
                line.StrokeThickness = this.StrokeThickness;
            }
        }

        /// <summary>
        /// 画线
        /// </summary>
        /// <param name="lines">线数据</param>
        /// <param name="lineStatus">线的状态</param>
        /// <param name="lineIndex">线的标识</param>
        internal override void DrawCustomLine(CustomLine[] lines, LineStatus lineStatus, int lineIndex)
        {
            // A layout call that arrives before the boxes exist is turned into a StartPaint call.
            // The method then returns, so that call creates the elements but positions nothing
            // until the next call.
            if (this.ValueBoxs[0] == null && lineStatus != LineStatus.StartPaint)
            {
                this.DrawCustomLine(lines, LineStatus.StartPaint, lineIndex);
                return;
            }
            if (lineStatus == LineStatus.StartPaint)
            {
                // Each shape carries this object in Tag, so handlers and hit tests can map it back
                // to the marker, and it sits on the user-data-line layer.
                for (int i = 0; i < this.lines.Length; i++)
                {
                    this.lines[i] = new Line
                    {
                        Stroke = this.Stroke,
                        StrokeThickness = 1,
                        Tag = this
                    };
                    PaintObjects.Types.SetStrokeType(this.lines[i], this.StrokeType);
                    this.GetCanvas().Children.Add(this.lines[i]);
                    System.Windows.Controls.Panel.SetZIndex(this.lines[i], LayerOrder.PaintLayer.UserDataLine);

                    this.lines[i].MouseEnter += new MouseEventHandler(MouseEnter);
                    this.lines[i].MouseLeave += new MouseEventHandler(MouseLeave);
                    this.lines[i].MouseRightButtonUp += this.RaiseMouseRightButtonUp;
                    // Left clicks report which level was hit. i == 3 has no case, so the connector
                    // raises no left-click event.
                    switch (i)
                    {
                        case 0:
                            this.lines[i].MouseLeftButtonUp += (a, c) => this.RaiseMouseLeftButtonUp(StockChartX_WPF.Position, null);
                            break;
                        case 1:
                            this.lines[i].MouseLeftButtonUp += (a, c) => this.RaiseMouseLeftButtonUp(StockChartX_WPF.TakeProfit, null);
                            break;
                        case 2:
                            this.lines[i].MouseLeftButtonUp += (a, c) => this.RaiseMouseLeftButtonUp(StockChartX_WPF.StopLoss, null);
                            break;
                    }
                }
                // The dots are filled with the stroke brush. Their size and position are set only
                // during layout, so they stay unsized until then.
                for (int i = 0; i < 3; i++)
                {
                    this.els[i] = new Ellipse
                    {
                        Stroke = this.Stroke,
                        StrokeThickness = 1,
                        Tag = this,
                        Fill = this.Stroke
                    };
                    this.els[i].MouseRightButtonUp += this.RaiseMouseRightButtonUp;
                    switch (i)
                    {
                        case 0:
                            this.els[i].MouseLeftButtonUp += (a, c) => this.RaiseMouseLeftButtonUp(StockChartX_WPF.Position, null);
                            break;
                        case 1:
                            this.els[i].MouseLeftButtonUp += (a, c) => this.RaiseMouseLeftButtonUp(StockChartX_WPF.TakeProfit, null);
                            break;
                        case 2:
                            this.els[i].MouseLeftButtonUp += (a, c) => this.RaiseMouseLeftButtonUp(StockChartX_WPF.StopLoss, null);
                            break;
                    }
                    this.GetCanvas().Children.Add(this.els[i]);
                    System.Windows.Controls.Panel.SetZIndex(this.els[i], LayerOrder.PaintLayer.UserDataLine);
                }

                // A single right-click command is shared by all three value objects. It raises the
                // right-click with this object as sender.
                WPFCommand RightClickCommand = new WPFCommand(() => this.RaiseMouseRightButtonUp(this, null));
                for (int i = 0; i < ValueBoxs.Length; i++)
                {
                    // CreateValueBox returns early when a box already exists, so a repeated
                    // StartPaint keeps the existing boxes.
                    CreateValueBox(i);
                    if (i == 0)
                    {
                        // Value objects are created only when missing, so earlier instances and
                        // the data they hold survive another StartPaint.
                        if (this.MainLineValue == null)
                        {
                            // Here lines is the CustomLine parameter, not the field. The position
                            // value takes its background from the first CustomLine's colour, while
                            // take-profit and stop-loss use fixed green and red.
                            this.MainLineValue = new PositionLineDefValue
                            {
                                FontFamily = new FontFamily(this.owningChart.FontFace),
                                FontSize = this.owningChart.FontSize,
                                Foreground = this.owningChart.Foreground,
                                BackgroundEx = lines[i].LineColor,
                                OnRightClick = RightClickCommand,
                                OnLeftClick = new WPFCommand(() => this.RaiseMouseLeftButtonUp(StockChartX_WPF.Position, null)),
                                ScalePrecision = this.owningChart.ScalePrecision,
                                
                            };
                        }
                    }
                    else if (i == 1)
                    {
                        if (this.TPLineValue == null)
                        {
                            this.TPLineValue = new PositionLineDefValue
                            {
                                FontFamily = new FontFamily(this.owningChart.FontFace),
                                FontSize = this.owningChart.FontSize,
                                Foreground = this.owningChart.Foreground,
                                BackgroundEx = new SolidColorBrush(System.Windows.Media.Colors.Green),
                                OnRightClick = RightClickCommand,
                                OnLeftClick = new WPFCommand(() => this.RaiseMouseLeftButtonUp(StockChartX_WPF.TakeProfit, null)),
                                ScalePrecision = this.owningChart.ScalePrecision,
                                
                            };
                        }
                    }
                    else if (i == 2)
                    {
                        if (this.SLLineValue == null)
                        {
                            this.SLLineValue = new PositionLineDefValue
                            {
                                FontFamily = new FontFamily(this.owningChart.FontFace),
                                FontSize = this.owningChart.FontSize,
                                Foreground = this.owningChart.Foreground,
                                BackgroundEx = new SolidColorBrush(System.Windows.Media.Colors.Red),
                                OnRightClick = RightClickCommand,
                                OnLeftClick = new WPFCommand(() => this.RaiseMouseLeftButtonUp(StockChartX_WPF.StopLoss, null)),
                                ScalePrecision = this.owningChart.ScalePrecision                                
                            };
                        }
                    }
                }
                this.isAttached = true;
            }
            else
            {
                // The connector and dots sit at x = canvas width − 50 − 10 × lineIndex, which
                // shifts markers with different indexes apart. For example, width 800 and
                // lineIndex 2 give x = 730.
                double left = this.GetCanvas().ActualWidth - 50 - lineIndex * 10;
                // The minimum and maximum start from the first CustomLine and widen over the
                // visible ones, giving the connector's vertical extent.
                double maxtop = lines[0].Top;
                double mintop = lines[0].Top;
                for (int i = 0; i < 3; i++)
                {
                    if (lines[i].IsVisible)
                    {
                        // A visible line with Top at or below 0 is treated like a hidden one: its
                        // shape, box and dot are collapsed. Its Top still feeds the connector
                        // extent below.
                        if (lines[i].Top > 0)
                        {
                            ColorBlender.DrawLine(0, lines[i].Top, this.GetCanvas().ActualWidth, lines[i].Top, lines[i].LineColor, lines[i].StrokeType, this.StrokeThickness, this.Opacity, this.lines[i]);
                            this.lines[i].Visibility = Visibility.Visible;
                            // The count runs over the whole CustomLine array, so dots appear only
                            // when at least two entries are visible. A lone position line has no
                            // dot.
                            if (lines.Count(d => d.IsVisible) > 1)
                            {
                                // Offsetting by 3 centres the 6×6 dot on the point (left, Top).
                                Canvas.SetLeft(this.els[i], left - 3);
                                Canvas.SetTop(this.els[i], lines[i].Top - 3);
                                this.els[i].Width = 6;
                                this.els[i].Height = 6;
                                this.els[i].Visibility = Visibility.Visible;
                            }
                            else
                            {
                                this.els[i].Visibility = Visibility.Collapsed;
                            }
                            // Passes this level's lot so its box can show the line's value
                            // together with the lot.
                            SetPositionLot(i, lines[i].lot);
                        }
                        else
                        {
                            this.lines[i].Visibility = Visibility.Collapsed;
                            this.ValueBoxs[i].Visibility = Visibility.Collapsed;
                            this.els[i].Visibility = Visibility.Collapsed;
                            
                        }
                        if (maxtop < lines[i].Top)
                        {
                            maxtop = lines[i].Top;
                        }

                        if (mintop > lines[i].Top)
                        {
                            mintop = lines[i].Top;
                        }
                    }
                    else
                    {
                        this.lines[i].Visibility = Visibility.Collapsed;
                        this.ValueBoxs[i].Visibility = Visibility.Collapsed;
                        this.els[i].Visibility = Visibility.Collapsed;
                    }
                }
                // The connector runs at x = left from the largest to the smallest Top. With a
                // single visible line, both ends coincide.
                ColorBlender.DrawLine(left, maxtop, left, mintop, this.Stroke, this.StrokeType, this.StrokeThickness, this.Opacity, this.lines[3]);
            }
        }

        /// <summary>
        /// 处理开平损手数显示
        /// </summary>
        /// <param name="index">行号</param>
        /// <param name="lot">手数</param>
        private void SetPositionLot(int index, decimal lot)
        {
            // Skips the update if StartPaint has not yet created this level's shape or box.
            if (this.lines[index] == null || this.ValueBoxs[index] == null)
            {
                return;
            }
            // The box is only updated and shown while the shape's Y2 is positive.
            if (this.lines[index].Y2 > 0)
            {
                // The action captures index and lot but reads Y2 only when it runs, so it uses the
                // shape's position at that moment.
                Action action = () =>
                {
                    this.ValueBoxs[index].Visibility = Visibility.Visible;
                    if (index == 0)
                    {
                        // Each level pushes a two-element array to its own value object: the value
                        // GetReverseY returns for Y2, then the lot.
                        this.MainLineValue.NotifyDataChanged(new object[] { this.chartPanel.GetReverseY(this.lines[index].Y2), lot });
                    }
                    else if (index == 1)
                    {
                        this.TPLineValue.NotifyDataChanged(new object[] { this.chartPanel.GetReverseY(this.lines[index].Y2), lot });
                    }
                    else if (index == 2)
                    {
                        this.SLLineValue.NotifyDataChanged(new object[] { this.chartPanel.GetReverseY(this.lines[index].Y2), lot });
                    }
                    // A box that is not yet loaded is laid out now, so ActualHeight is usable for
                    // centring below.
                    if (!this.ValueBoxs[index].IsLoaded)
                    {
                        this.ValueBoxs[index].UpdateLayout();
                    }
                    // Both alignments place the box 20 pixels from the canvas's left edge. Any
                    // other value leaves Left unchanged.
                    switch (this.ValuePresenterAlignment)
                    {
                        case ValuePresenterAlignmentType.Right:
                            Canvas.SetLeft(this.ValueBoxs[index], 20);
                            break;
                        case ValuePresenterAlignmentType.Left:
                            Canvas.SetLeft(this.ValueBoxs[index], 20);
                            break;
                    }
                    // Centres the box vertically on the line. With Y2 = 200 and a 20-pixel-high
                    // box, Top is 190.
                    Canvas.SetTop(this.ValueBoxs[index], this.lines[index].Y2 - this.ValueBoxs[index].ActualHeight / 2);
                };

                // Queued at Normal priority on the current thread's dispatcher, so it runs after
                // the current drawing work rather than inside it.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, action);
            }
        }


        #region Methods
        /// <summary>
        /// 创建价格显示块
        /// </summary>
        /// <param name="index">索引</param>
        private void CreateValueBox(int index)
        {
            // An existing box at this index is kept, so repeated calls are harmless.
            if (this.ValueBoxs[index] != null)
            {
                return;
            }
            // The text uses the chart's background colour as its foreground. The box starts
            // collapsed and becomes visible only in SetPositionLot.
            this.ValueBoxs[index] = new PositionLineValuePresenter
            {
                FontFamily = new FontFamily(this.owningChart.FontFace),
                FontSize = this.owningChart.FontSize,
                Foreground = this.owningChart.Background,
                Tag = this,
                Visibility = Visibility.Collapsed
            };
            this.GetCanvas().Children.Add(this.ValueBoxs[index]);
            // The popup layer keeps the box above the lines and dots, which sit on the
            // user-data-line layer.
            System.Windows.Controls.Panel.SetZIndex(this.ValueBoxs[index], LayerOrder.PaintLayer.Class2DPopup);
        }

        /// <summary>
        /// 重设每条线的数据上下文
        /// </summary>
        /// <param name="i">索引</param>
        protected override void ReSetLineUserDataValue(int i)
        {
            // Binds level i's value object to that level's field shape as a double source and,
            // when the box exists, makes the value object its DataContext. The value objects must
            // already exist, which StartPaint ensures, and any i outside 0 to 2 does nothing.
            if (i == 0)
            {
                this.MainLineValue.AttachDataSupplier(this.lines[i], typeof(double));
                if (this.ValueBoxs[i] != null)
                {
                    this.ValueBoxs[i].DataContext = this.MainLineValue;
                }
            }
            else if (i == 1)
            {
                this.TPLineValue.AttachDataSupplier(this.lines[i], typeof(double));
                if (this.ValueBoxs[i] != null)
                {
                    this.ValueBoxs[i].DataContext = this.TPLineValue;
                }
            }
            else if (i == 2)
            {
                this.SLLineValue.AttachDataSupplier(this.lines[i], typeof(double));
                if (this.ValueBoxs[i] != null)
                {
                    this.ValueBoxs[i].DataContext = this.SLLineValue;
                }
            }
        }

        /// <summary>
        /// Sets the cursor for each line
        /// </summary>
        internal override void SetCursor()
        {
        }

        /// <summary>
        /// Sets the line stroke thickness
        /// </summary>
        internal override void SetStrokeThickness()
        {
        }

        /// <summary>
        /// Sets the line stroke observable
        /// </summary>
        internal override void SetStroke()
        {
        }

        /// <summary>
        /// Sets the line striok type
        /// </summary>
        internal override void SetStrokeType()
        {
        }

        /// <summary>
        /// Removes the lines
        /// </summary>
        internal override void RemoveLines()
        {
            // Takes the four lines, three dots and three boxes off the canvas, while the arrays
            // keep their references.
            for (int i = 0; i < this.lines.Length; i++)
            {
                this.GetCanvas().Children.Remove(this.lines[i]);
            }
            for (int i = 0; i < this.els.Length; i++)
            {
                this.GetCanvas().Children.Remove(this.els[i]);
            }
            for (int i = 0; i < this.ValueBoxs.Length; i++)
            {
                this.GetCanvas().Children.Remove(this.ValueBoxs[i]);
            }
        }

        /// <summary>
        /// Sets the line opacity
        /// </summary>
        internal override void SetOpacity()
        {
            
        }
        #endregion


        /// <summary>
        /// Provides a string representation of the object.
        /// </summary>
        /// <returns>A <see cref="System.String"/> instance describing this class.</returns>
        public override string ToString()
        {
            // Returns an empty string until StartPaint has created the shapes.
            if (this.lines[0] == null)
            {
                return string.Empty;
            }
            StockChartX obj = this.owningChart;
            string format = "0";
            if (obj.ScalePrecision > 0)
            {
                // Builds a fixed-decimal pattern. Precision 2 pads "0." to 4 characters, giving
                // "0.00", while precision 0 or less keeps "0".
                format = "0.".PadRight(obj.ScalePrecision + 2, '0');
            }
            // The text is the value GetReverseY gives for the position line's Y2, formatted with
            // the chart's precision.
            return this.chartPanel.GetReverseY(this.lines[0].Y2).ToString(format);
        }
    }
}
