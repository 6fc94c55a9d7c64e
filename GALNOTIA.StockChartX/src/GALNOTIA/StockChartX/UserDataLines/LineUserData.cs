/*
 * Keeps the state and base behaviour of a user chart line item: a set of CustomLine entries held
 * in record and value terms (three slots by default) that are mapped to pixel positions on a
 * ChartPanel and its owning StockChartX. A panel is attached first, through the constructor or
 * AttachPanel, and later calls read it. ProcessStatus sends a status to PaintByStatus, which
 * recomputes pixels through Update and hands drawing to the empty virtual hooks such as
 * DrawCustomLine, for derived classes to fill. Style setters store the new value and call their
 * hook only while isAttached is set. The properties dialog builds property objects whose change
 * handlers write back through those same setters, and TryUpdateSeriesRect snaps a rectangle to
 * High and Low series values.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using GALNOTIA.StockChartX.Interfaces;
using GALNOTIA.StockChartX.PaintObjects.Types;
using GALNOTIA.StockChartX.ChartElementProperties;

namespace GALNOTIA.StockChartX.UserDataLines
{
    /// <summary>
    /// Represents the user data line item
    /// </summary>
    public class LineUserData : IChartElementPropertyAble, System.ComponentModel.INotifyPropertyChanged
    {
        #region Static Variables
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region Class Variables
        /// <summary>
        /// Set by AttachPanel; GetCanvas, Update, GetSeries and the rectangle snapping all read it,
        /// so most members need it set first.
        /// </summary>
        internal ChartPanel chartPanel;
        /// <summary>
        /// Taken from the panel's ChartX in AttachPanel; it supplies the record-to-pixel mapping
        /// and the first visible record.
        /// </summary>
        internal StockChartX owningChart;
        internal double minBound;
        internal double maxBound;
        internal bool selectable;
        internal bool isAttached;
        /// <summary>
        /// Cleared by InitializeDefaults and set by PaintByStatus, so only the first RePaint
        /// triggers the extra start-paint pass.
        /// </summary>
        internal bool isPainted;
        internal object extraArgData;
        internal string lineKey;
        private double _opacity = 1;
        internal bool selectedFlag;
        internal bool isInitialized;
        internal bool isDirty;
        /// <summary>
        /// Last area passed to SetClippingArea; null means no clip.
        /// </summary>
        private System.Windows.Rect? clipRect = null;
        /// <summary>
        /// Control point type taken from the point where a move began; ProcessStatus passes it on
        /// while the status is Moving.
        /// </summary>
        internal ControlPointType moveTarget;
        #region Events

        /// <summary>
        /// One shared args instance, raised by the Opacity setter for every instance.
        /// </summary>
        public static readonly System.ComponentModel.PropertyChangedEventArgs OpacityChangedEventArgs =
           new System.ComponentModel.PropertyChangedEventArgs("Opacity");
        internal LineSegmentList<ControlPointShapes.ControlPoint> controlPoints = new LineSegmentList<ControlPointShapes.ControlPoint>();
        #endregion

        #region User Line Settings
        private System.Windows.Media.Brush _stroke = System.Windows.Media.Brushes.Red;
        private double _strokeThickness = 1d;
        private LinePattern _strokePattern = LinePattern.Solid;
        internal LineUserData.UserTypeEnum studyKind;
        internal int lineIndex;
        internal CustomLine[] lineSet;
        #endregion

        /// <summary>
        /// Stores Property Changed methods
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        internal ColorChartProperty unusedColorProperty;
        internal OpacityChartProperty opacityProperty;
        internal ColorChartProperty colorProperty;
        internal ThicknessChartProperty thicknessProperty;
        internal StrokeTypeChartProperty strokeTypeProperty;
        private IValueBridge<Line> mainLineValue;
        private IValueBridge<Line> tpLineValue;
        private IValueBridge<Line> slLineValue;
        private MouseButtonEventHandler mouseRightButtonUpHandler;
        private MouseButtonEventHandler mouseLeftButtonUpHandler;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of the <see cref="LineUserData"/> class.
        /// </summary>
        internal LineUserData()
        {
            // Sets the selectable, painted and style defaults and allocates a three-slot lineSet.
            InitializeDefaults();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="LineUserData"/> class.
        /// </summary>
        internal LineUserData(string key, System.Windows.Media.Brush stroke, ChartPanel chartPanel)
        {
            // Key and stroke are set before InitializeDefaults, which leaves both alone, so they
            // survive it; thickness and pattern are reset to 1 and Solid.
            this.lineKey = key;
            _stroke = stroke;

            // AttachPanel reads ChartX from the panel, so a null panel is skipped and the item
            // stays detached.
            if (chartPanel != null)
            {
                AttachPanel(chartPanel);
            }

            InitializeDefaults();
        }
        #endregion
        #region Public Properties

        public LineUserData.ValuePresenterAlignmentType ValuePresenterAlignment { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public bool Selected
        {
            get { return this.selectedFlag; }
            set
            {
                // Sets are ignored on an item that is not selectable, so Selected keeps its
                // current value.
                if (this.selectable == false)
                    return;

                if (this.selectedFlag != value)
                {
                    this.selectedFlag = value;
                    bool uiCreated = this.isAttached;
                }
            }
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key
        {
            get { return this.lineKey; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selectable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is selectable; otherwise, <c>false</c>.
        /// </value>
        public bool Selectable
        {
            get { return this.selectable; }
            set { this.selectable = value; }
        }

        /// <summary>
        /// Gets the study user type.
        /// </summary>
        /// <value>The type of the study.</value>
        public LineUserData.UserTypeEnum StudyType
        {
            get { return this.studyKind; }
        }

        /// <summary>
        /// Gets or sets the stroke.
        /// </summary>
        /// <value>The stroke.</value>
        public System.Windows.Media.Brush Stroke
        {
            get
            {
                return this._stroke;
            }
            set
            {
                // Brushes are compared by reference here, so a new brush object of the same colour
                // still counts as a change.
                if (this._stroke == value)
                    return;

                this._stroke = value;

                // While detached only the field changes; the SetStroke hook runs only for an
                // attached item.
                if (this.isAttached)
                    SetStroke();
            }
        }

        /// <summary>
        /// Gets or sets the width of the stroke.
        /// </summary>
        /// <value>The width of the stroke.</value>
        public double StrokeThickness
        {
            get
            {
                return this._strokeThickness;
            }
            set
            {
                // Exact double comparison; any differing value, however small the difference, is
                // stored and passed on.
                if (value == this._strokeThickness)
                    return;

                this._strokeThickness = value;

                if (this.isAttached)
                    SetStrokeThickness();
            }
        }

        /// <summary>
        /// Gets or sets the type of the stroke.
        /// </summary>
        /// <value>The type of the stroke.</value>
        public LinePattern StrokeType
        {
            get
            {
                return this._strokePattern;
            }
            set
            {
                if (this._strokePattern == value)
                    return;

                this._strokePattern = value;

                if (this.isAttached)
                    SetStrokeType();
            }
        }


        public double Opacity
        {
            get
            {
                return this._opacity;
            }
            set
            {
                // The change is raised to PropertyChanged even when the item is detached; only the
                // SetOpacity hook depends on isAttached.
                if (this._opacity == value) return;
                this._opacity = value;
                if (this.isAttached)
                    SetOpacity();

                InvokePropertyChanged(OpacityChangedEventArgs);
            }
        }

        public ChartPanel Panel
        {
            get { return this.chartPanel; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is context menu disabled.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is context menu disabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsContextMenuDisabled { get; set; }


        /// <summary>
        /// Gets the extra args.
        /// </summary>
        /// <value>The extra args.</value>
        public object ExtraArgs
        {
            get { return this.extraArgData; }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal System.Windows.Controls.Canvas GetCanvas()
        {
            // Needs chartPanel set, because it reads the panel's RootCanvas directly.
            return this.chartPanel.RootCanvas;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Handlers are kept in a private delegate field and fired through
                // InvokePropertyChanged.
                this.propertyChangedHandler = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(this.propertyChangedHandler, value);
            }
            remove
            {
                this.propertyChangedHandler = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(this.propertyChangedHandler, value);
            }
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void AttachPanel(ChartPanel a)
        {
            this.chartPanel = a;
            // Throws if the panel is null, which is why the constructor checks for null before
            // calling this.
            this.owningChart = this.chartPanel.ChartX;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void InitializeDefaults()
        {
            // Allocates three empty slots; SetLines can replace the array with one of any length.
            this.lineSet = new CustomLine[3];
            this._strokeThickness = 1d;
            this._strokePattern = LinePattern.Solid;
            this.selectable = true;
            this.selectedFlag = false;
            this.isPainted = false;
            this.isInitialized = false;
            this.isDirty = false;

            // New items place their value presenter on the right.
            ValuePresenterAlignment = ValuePresenterAlignmentType.Right;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void Update(CustomLine[] lines)
        {
            // A detached item has no mapping to pixels, so the lines keep their current pixel
            // values.
            if (this.chartPanel == null)
                return;

            // Changes each CustomLine in place: records become x pixels relative to the first
            // visible record, and values become y pixels through the panel. For example, with
            // FirstVisibleRecord 100 and StartRecord 105, StartX is GetXPixel(5, true). A null
            // array or a null entry throws.
            for (int i = 0; i < lines.Length; i++)
            {
                CustomLine line = lines[i];
                line.StartX = this.owningChart.GetXPixel(line.StartRecord - this.owningChart.FirstVisibleRecord, true);
                line.EndX = this.owningChart.GetXPixel(line.EndRecord - this.owningChart.FirstVisibleRecord, true);
                line.StartY = this.chartPanel.GetY(line.StartValue);
                line.EndY = this.chartPanel.GetY(line.EndValue);

                // Only negative y values are clamped to 0; a y below the panel's bottom edge is
                // left as it is.
                if (line.StartY < 0)
                    line.StartY = 0;

                if (line.EndY < 0)
                    line.EndY = 0;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ProcessStatus(LineUserData.LineStatus a, int c)
        {
            // Needs chartPanel set, since GetCanvas reads it; a panel without a root canvas makes
            // this a no-op.
            if (GetCanvas() == null)
                return;
            
            // A RePaint recomputes pixels here, and PaintByStatus recomputes them again before
            // drawing.
            if (a == LineUserData.LineStatus.RePaint)
            {
                Update(this.lineSet);
            }

            if (a == LineUserData.LineStatus.Moving)
            {
                // While moving, a moveTarget still at the enum's zero value is passed as Move;
                // otherwise the point grabbed in BeginLineMove is passed.
                PaintByStatus(a, this.moveTarget == 0 ? ControlPointType.Move : this.moveTarget, c);
            }
            else
            {
                PaintByStatus(a, ControlPointType.None, c);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void PaintByStatus(LineUserData.LineStatus a, ControlPointType c, int e)
        {
            // On the first RePaint the lines are first drawn as StartPaint. Control then falls
            // into the switch below, so that first RePaint draws twice: a start paint, then a
            // repaint.
            if (!this.isPainted && a == LineUserData.LineStatus.RePaint)
            {
                this.isPainted = true;
                Update(this.lineSet);
                DrawCustomLine(this.lineSet, LineUserData.LineStatus.StartPaint, e);
            }

            // Moving has no case, so a moving status only marks the item painted and draws nothing
            // through DrawCustomLine.
            switch (a)
            {
                case LineUserData.LineStatus.StartPaint:
                    DrawCustomLine(this.lineSet, a, e);
                    break;
                case LineUserData.LineStatus.RePaint:
                    Update(this.lineSet);
                    DrawCustomLine(this.lineSet, a, e);
                    break;
            }

            this.isPainted = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool TryUpdateRect(ref RectEx a)
        {
            // Uses the High and Low series as the upper and lower bounds.
            return TryUpdateSeriesRect(ref a, SeriesTypeOHLC.High, SeriesTypeOHLC.Low);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool TryUpdateSeriesRect(ref RectEx a, SeriesTypeOHLC c, SeriesTypeOHLC e)
        {
            // Pixel edges are turned back into absolute record indices: the reverse mapping is
            // offset by the first visible record and cut to int, and negatives are clamped to 0.
            int num = (int)(this.owningChart.GetReverseXInternal(a.Left) + this.owningChart.FirstVisibleRecord);
            int num2 = (int)(this.owningChart.GetReverseXInternal(a.Right) + this.owningChart.FirstVisibleRecord);
            if (num < 0)
                num = 0;

            if (num2 < 0)
                num2 = 0;

            // A rectangle inside a single record spans nothing, so it is not snapped.
            if (num == num2)
                return false;

            Series series = GetSeries(c);
            if (series == null)
                return false;

            Series series2 = GetSeries(e);
            if (series2 == null)
                return false;

            double num4, num5, num6, num7;
            bool flag, flag2;
            // The right index must be inside both series and all four end values must exist. The
            // left index is checked only for having a value.
            if (num2 >= series.GetRecordCount() || num2 >= series2.GetRecordCount() || !series[num].Value.HasValue || !series2[num].Value.HasValue || !series[num2].Value.HasValue || !series2[num2].Value.HasValue)
            {
                return false;
            }

            // num4 and num5 hold the High and Low at the left record, and num6 and num7 the High
            // and Low at the right record.
            num4 = series[num].Value.Value;
            num5 = series2[num].Value.Value;

            num6 = series[num2].Value.Value;
            num7 = series2[num2].Value.Value;

            // flag holds when the right High is above the left Low, flag2 when the right Low is
            // below the left High. For example, with left High 10, Low 8 and right High 12, Low
            // 11, flag is true and flag2 is false, so Top maps 8 and Bottom maps 12.
            flag = (num6 > num5);
            flag2 = (num7 < num4);
            // When both hold, the rectangle's own direction decides: a Top pixel greater than the
            // Bottom pixel picks the first branch, otherwise the second.
            if (flag && flag2)
            {
                if (a.Top > a.Bottom)
                {
                    flag = true;
                    flag2 = false;
                }
                else
                {
                    flag = false;
                    flag2 = true;
                }
            }

            // If neither test holds, the else branch is used, spanning from the left High to the
            // right Low.
            if (flag)
            {
                a.Top = this.chartPanel.GetY(num5);
                a.Bottom = this.chartPanel.GetY(num6);
            }
            else
            {
                a.Top = this.chartPanel.GetY(num4);
                a.Bottom = this.chartPanel.GetY(num7);
            }

            // The horizontal edges are snapped to the pixel positions of the two records, so the
            // caller's rectangle, passed by ref, ends up aligned to bars.
            a.Left = this.owningChart.GetXPixel(num - this.owningChart.FirstVisibleRecord, true);
            a.Right = this.owningChart.GetXPixel(num2 - this.owningChart.FirstVisibleRecord, true);
            return true;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void DrawCustomLine(CustomLine[] lines, LineUserData.LineStatus lineStatus, int lineIndex)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void SetCursor()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void SetStrokeThickness()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void SetStroke()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void SetStrokeType()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void RemoveLines()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void SetOpacity()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal Series GetSeries(SeriesTypeOHLC a)
        {
            // A panel with no series yields null, and callers treat that as a failure.
            if (this.chartPanel.GetSeriesCount() == 0)
                return null;

            // Asks the panel for the OHLCV series of the panel's symbol for the requested kind.
            return this.chartPanel.GetSeriesOHLCV(this.chartPanel.GetSymbol(), a);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void BeginLineMove(ControlPointShapes.ControlPoint a, MouseButtonEventArgs c)
        {
            // Kept for ProcessStatus, which passes it on while the status is Moving.
            this.moveTarget = a.MarkerType;

            this.owningChart.SetChartStatus(StockChartX.ChartStatus.LineStudyMoving);

            // Captures the mouse on the root canvas, so that canvas keeps getting mouse events for
            // the drag; chartPanel must be set.
            GetCanvas().CaptureMouse();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetLineIndex(int _lineIndex)
        {
            this.lineIndex = _lineIndex;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void XYValuesChanged()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetLines(CustomLine[] lines)
        {
            // The caller's array is stored as given, so later changes to it through either
            // reference are shared, and its pixels are recomputed at once.
            this.lineSet = lines;
            Update(this.lineSet);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InvokePropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reading the handler into a local makes the null check and the call use the same
            // delegate.
            var temp = this.propertyChangedHandler;
            if (temp != null)
                temp(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void SetClippingArea(System.Windows.Rect? a)
        {
            // Stored and then passed to the hook, which derived classes use to clip what they
            // draw.
            this.clipRect = a;
            SetClipingAreaInternal(this.clipRect);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void SetClipingAreaInternal(System.Windows.Rect? paintableRect)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected System.Windows.Media.Geometry GetClip(double left, double top, System.Windows.Rect? paintableRect)
        {
            // No paintable area means no clip geometry; a null result is returned.
            if (!paintableRect.HasValue) return null;

            // The offsets keep their sign, and width and height are kept at zero or
            // more, so a line placed past the paintable area gets an empty clip rather than a
            // negative size. For example, with a left of 300 and a paintable right edge of 250,
            // the width is 0.
            double width = Math.Max(0, paintableRect.Value.Right - left);
            double height = Math.Max(0, paintableRect.Value.Bottom - top);

            // The rectangle starts at the element's own origin (0,0), so the clip is measured from
            // left and top. For example, left 100 and top 50 with a paintable Right of 400 and
            // Bottom of 300 gives a 300 by 250 clip.
            return new RectangleGeometry()
            {
                Rect = new System.Windows.Rect(0, 0, width, height)
            };
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowPropertiesWindow()
        {
            // Enumerating Properties builds fresh property objects and subscribes their change
            // handlers, so each dialog edits new objects that write back through this item's
            // setters.
            IChartElementPropertyAble chartElement = this;
            List<GALNOTIA.StockChartX.ChartElementProperties.IChartElementProperty> chartElementPropertyCollection =
                new List<GALNOTIA.StockChartX.ChartElementProperties.IChartElementProperty>(chartElement.Properties);

            var propertiesDialog = new GALNOTIA.StockChartX.ChartElementProperties.PropertiesDialog(
                chartElement.Title, chartElementPropertyCollection)
            {
                Owner = this.owningChart.OwnerWindow,
                Background = this.owningChart.LineStudyPropertyDialogBackground,
            };

            // Modal, so this call returns only after the dialog is closed.
            propertiesDialog.ShowDialog();
        }

        #region Properties
        /// <summary>
        /// Gets the title to be displayed on Properties Dialog
        /// </summary>
        public string Title
        {
            get { return "LineUserData"; }
        }

        /// <summary>
        /// Gets an enumerable list of IChartElementProperty
        /// </summary>
        public IEnumerable<GALNOTIA.StockChartX.ChartElementProperties.IChartElementProperty> Properties
        {
            get
            {
                return BaseProperties;
            }
        }

        /// <summary>
        /// Lazy iterator: each property object is built only when enumeration reaches it, and every
        /// enumeration rebuilds them all and overwrites the fields. The order is colour, thickness,
        /// stroke type, opacity; derived classes can override it to add more.
        /// </summary>
        protected virtual IEnumerable<GALNOTIA.StockChartX.ChartElementProperties.IChartElementProperty> BaseProperties
        {
            get
            {
                GetChartElementColorProperty();
                yield return this.colorProperty;

                GetChartElementStrokeThicknessProperty("Stroke Thickness");
                yield return this.thicknessProperty;

                GetChartElementStrokeTypeProperty();
                yield return this.strokeTypeProperty;

                GetChartElementOpacityProperty();
                yield return this.opacityProperty;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void GetChartElementOpacityProperty()
        {
            this.opacityProperty = new OpacityChartProperty("Opacity");
            // The presenter starts from the current opacity, and its change handler feeds back
            // into the Opacity setter.
            this.opacityProperty.ValuePresenter.Value = this._opacity;
            this.opacityProperty.SetChartElementPropertyValue += new SetChartElementPropertyValueHandler(OnOpacityValueChanged);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void GetChartElementStrokeTypeProperty()
        {
            this.strokeTypeProperty = new StrokeTypeChartProperty("Stroke Type");
            // The pattern is shown as its enum name; OnStrokeTypeValueChanged parses that name
            // back.
            this.strokeTypeProperty.ValuePresenter.Value = this.StrokeType.ToString();
            this.strokeTypeProperty.SetChartElementPropertyValue +=
                new SetChartElementPropertyValueHandler(OnStrokeTypeValueChanged);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void GetChartElementStrokeThicknessProperty(string propertyName)
        {
            this.thicknessProperty = new ThicknessChartProperty(propertyName);
            this.thicknessProperty.ValuePresenter.Value = this.StrokeThickness;
            this.thicknessProperty.SetChartElementPropertyValue +=
                new SetChartElementPropertyValueHandler(OnStrokeThicknessValueChanged);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void GetChartElementColorProperty()
        {
            this.colorProperty = new ColorChartProperty("Stroke");
            // The current brush is shown; OnStrokeValueChanged casts any edit back to a
            // SolidColorBrush.
            this.colorProperty.ValuePresenter.Value = this.Stroke;
            this.colorProperty.SetChartElementPropertyValue +=
                new SetChartElementPropertyValueHandler(OnStrokeValueChanged);
        }
        #endregion

        public IValueBridge<Line> MainLineValue
        {
            get { return this.mainLineValue; }
            set
            {
                if (this.mainLineValue == value)
                    return;

                this.mainLineValue = value;
                // Each bridge passes its own index to ReSetLineUserDataValue: 0 for the main line,
                // 1 for TP and 2 for SL. Setting the same bridge again is a no-op.
                ReSetLineUserDataValue(0);
            }
        }

        public IValueBridge<Line> TPLineValue
        {
            get { return this.tpLineValue; }
            set
            {
                if (this.tpLineValue == value)
                    return;

                this.tpLineValue = value;
                ReSetLineUserDataValue(1);
            }
        }

        public IValueBridge<Line> SLLineValue
        {
            get { return this.slLineValue; }
            set
            {
                if (this.slLineValue == value)
                    return;

                this.slLineValue = value;
                ReSetLineUserDataValue(2);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void ReSetLineUserDataValue(int i)
        {
        }

        public event MouseButtonEventHandler MouseRightButtonUp
        {
            add
            {
                // Handlers stored here are called by RaiseMouseRightButtonUp, which derived
                // classes use to forward their shapes' events.
                this.mouseRightButtonUpHandler = (MouseButtonEventHandler)System.Delegate.Combine(this.mouseRightButtonUpHandler, value);
            }
            remove
            {
                this.mouseRightButtonUpHandler = (MouseButtonEventHandler)System.Delegate.Remove(this.mouseRightButtonUpHandler, value);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RaiseMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // With no subscribers, nothing is called.
            if (this.mouseRightButtonUpHandler != null)
                this.mouseRightButtonUpHandler(sender, e);
        }

        public event MouseButtonEventHandler MouseLeftButtonUp
        {
            add
            {
                this.mouseLeftButtonUpHandler = (MouseButtonEventHandler)System.Delegate.Combine(this.mouseLeftButtonUpHandler, value);
            }
            remove
            {
                this.mouseLeftButtonUpHandler = (MouseButtonEventHandler)System.Delegate.Remove(this.mouseLeftButtonUpHandler, value);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RaiseMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // With no subscribers, nothing is called.
            if (this.mouseLeftButtonUpHandler != null)
                this.mouseLeftButtonUpHandler(sender, e);
        }

        public enum ValuePresenterAlignmentType
        {
            Left,
            Right,
        }

        public enum UserTypeEnum
        {
            PositionLine,
            /// <summary>
            /// The explicit value places Unknown apart from the defined kinds.
            /// </summary>
            Unknown = 10000
        }

        public enum LineStatus
        {
            /// <summary>
            /// Used by PaintByStatus: StartPaint draws, RePaint recomputes pixels and draws, and
            /// Moving draws nothing there.
            /// </summary>
            StartPaint,
            Moving,
            RePaint,
        }

        public enum EnsureVisibilityPosition
        {
            Left,
            Middle,
            Right
        }

        public enum LSVisibility
        {
            NotVisible_Above,
            NotVisible_Below,
            Visible,
            Unknown,
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnOpacityValueChanged(IValuePresenter a)
        {
            this.Opacity = (System.Convert.ToDouble(a.Value));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStrokeTypeValueChanged(IValuePresenter a)
        {
            // Parses the enum name shown by the presenter; an unknown name makes Enum.Parse throw.
            // SetStrokeType then runs even if the setter skipped it because the value was
            // unchanged or the item is detached.
            this.StrokeType = (LinePattern)(System.Enum.Parse(typeof(LinePattern), a.Value.ToString()));
            SetStrokeType();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStrokeThicknessValueChanged(IValuePresenter a)
        {
            // The hook runs after the setter whether or not the item is attached, so a detached
            // item still reaches SetStrokeThickness.
            this.StrokeThickness = (System.Convert.ToDouble(a.Value));
            SetStrokeThickness();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStrokeValueChanged(IValuePresenter a)
        {
            // The cast throws InvalidCastException if the presenter holds any brush other than a
            // SolidColorBrush.
            this.Stroke = (System.Windows.Media.SolidColorBrush)a.Value;
            SetStroke();
        }

        /// <summary>
        /// Holds a drag's mode and start point; a new instance starts active.
        /// </summary>
        internal class DragState
        {
            public bool isActive = true;
            public ControlPointType mode;
            public Point startPoint;
        }
    }
}
