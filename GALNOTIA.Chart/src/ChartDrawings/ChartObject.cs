/*
 * Abstract base for chart drawings. It holds each drawing's style settings and its time and price
 * points, and maps every drawing class to the chart study kind used to render it. Public methods
 * first switch to the chart's dispatcher thread. They then create an object on the chart under the
 * drawing's Name, and later find it again by that Name. Pushing to the chart turns each point's
 * time into a fractional bar index; reading back turns indexes into times, interpolating between
 * bars. If a time cannot be placed, the object is hidden. Drawings are stored as XML bytes that a
 * single shared deserializer can read back as any subclass in this assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;
using GALNOTIA.Chart.Properties;
using GALNOTIA.Common.Attributes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.Event;
using GALNOTIA.StockChartX.LineStudies;
using GALNOTIA.StockChartX.UserDataLines;
using GALNOTIA.UserCode;
using DrawStyle = GALNOTIA.Interfaces.UserCode.MqlDashStyle;
using zaldeMex.Languages;

namespace GALNOTIA.Chart.ChartDrawings
{
	[Serializable]
	public abstract class ChartObject : ICloneable, IManageableObject
	{
		protected const double EPSILON = 5E-324;

		/// <summary>
		/// Shared zero-length argument array that Draw and UserDraw pass when a subclass needs no
		/// extra creation arguments.
		/// </summary>
		protected static readonly object[] EmptyArgs;

		/// <summary>
		/// Each entry ties a chart study kind, an ObjType and a drawing class. Study kinds repeat
		/// (TrendLine twice, Text twice), so a lookup by study kind returns the first entry listed.
		/// </summary>
		private static readonly List<Tuple<LineStudy.StudyTypeEnum, ObjType, Type>> ObjectTypeMap;

		/// <summary>
		/// Every ChartObject subclass in this assembly, filled by reflection in the static
		/// constructor. The deserializer receives them as known types so it can read back any
		/// stored drawing.
		/// </summary>
		private static readonly List<Type> PossibleSerializableTypes;

		/// <summary>
		/// One serializer per concrete drawing class. The XmlSerializer(Type, Type[]) constructor
		/// generates a new serialization assembly on each call, so each serializer is built once
		/// and reused.
		/// </summary>
		private static readonly Dictionary<Type, XmlSerializer> SerializersByType = new Dictionary<Type, XmlSerializer>();

		/// <summary>
		/// Built on the first FromBinary call, after the static constructor has filled
		/// PossibleSerializableTypes; Lazy's default mode lets only one thread run the factory.
		/// </summary>
		private static readonly Lazy<XmlSerializer> Deserializer =
			new Lazy<XmlSerializer>(() => new XmlSerializer(typeof(ChartObject), PossibleSerializableTypes.ToArray()));

		/// <summary>
		/// The root type is always ChartObject, with the concrete class as its only extra type. The
		/// XML therefore has a ChartObject root with an xsi:type naming the subclass, which the
		/// Deserializer, knowing all subclasses, can read.
		/// </summary>
		private static XmlSerializer GetSerializer(Type type)
		{
			// Dictionary is not safe for concurrent writes, so lookup and insert share one lock.
			lock (SerializersByType)
			{
				XmlSerializer serializer;
				if (!SerializersByType.TryGetValue(type, out serializer))
				{
					serializer = new XmlSerializer(typeof(ChartObject), new[] { type });
					SerializersByType[type] = serializer;
				}
				return serializer;
			}
		}

		/// <summary>
		/// Red brush handed to the chart when an object is created; the real colour is applied
		/// afterwards by UpdateSettingsToChart.
		/// </summary>
		protected readonly SolidColorBrush DefaultStroke;

		private bool drawOnBack;

		private color backColor = new color();

		private color color = new color();

		private string description = string.Empty;

		private bool fillBackground;

		private int height;

		private decimal lotSize;

		private string name;

		private ObjectVisibility timeFrameVisibility;

		private DrawStyle style;

		private int width;

		private double scale;

		private string key;

		/// <summary>
		/// Set by property setters, mostly only when the value actually changes; read and cleared
		/// through Modified.
		/// </summary>
		private bool modified;

		/// <summary>
		/// Marks the drawing modified after a subclass property changed.
		/// </summary>
		protected void NotifyDrawingPropertiesChanged(bool isModified)
		{
			// Passing false clears the flag as well.
			modified = isModified;
		}

		private bool isSelectable;

		private int chartPanelNumber;

		/// <summary>
		/// Points[0] is the anchor point every coordinate method reads first; how many points exist
		/// depends on which constructor or initializer ran.
		/// </summary>
		private List<ChartObjectPoint> points;

		private bool isUserDrawn;

		/// <summary>
		/// Its ToString() text is the resource key that TypeName looks up.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public abstract ObjType Type { get; }

		/// <summary>
		/// Number of empty points that the named constructor and InitializeForDrawing append.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		protected abstract byte PointsCount { get; }

		[Browsable(false)]
		[XmlElement]
		public abstract string DisplayName { get; }

		[LocalizableDisplayName("ChartObject_Description", typeof(UserCodeResources))]
		[XmlElement]
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		public virtual string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				// Equals is called on the stored value, which starts as an empty string. Assigning
				// the same text leaves the modified flag untouched.
				if (!this.description.Equals(value))
				{
					this.description = value;
					this.modified = true;
				}
			}
		}

		/// <summary>
		/// Has no XmlIgnore, so it is serialized. It never sets the modified flag, and it is passed
		/// into every CustomLine built for user data lines.
		/// </summary>
		public decimal LotSize
		{
			get
			{
				return this.lotSize;
			}
			set
			{
				this.lotSize = value;
			}
		}

		[XmlElement]
		[Browsable(false)]
		public ObjectVisibility TimeFrameVisibility
		{
			get
			{
				return this.timeFrameVisibility;
			}
			set
			{
				if (timeFrameVisibility != value)
				{
					timeFrameVisibility = value;
					modified = true;
				}
			}
		}

		[XmlElement]
		[LocalizableDisplayName("ChartObject_Color", typeof(UserCodeResources))]
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		public color Color
		{
			get
			{
				return color;
			}
			set
			{
				// Null is ignored, so Color is never null; Clone relies on this when it calls
				// Color.Clone().
				if (value == null)
				{
					return;
				}
				if (!color.Equals(value))
				{
					color = value;
					modified = true;
				}
			}
		}

		[XmlElement]
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[LocalizableDisplayName("ChartObject_Style", typeof(UserCodeResources))]
		public virtual DrawStyle Style
		{
			get
			{
				return style;
			}
			set
			{
				if (style != value)
				{
					style = value;
					modified = true;
				}
			}
		}

		[XmlElement]
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[LocalizableDisplayName("ChartObject_Width", typeof(UserCodeResources))]
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				if (width != value)
				{
					width = value;
					modified = true;
				}
			}
		}

		[Browsable(false)]
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[LocalizableDisplayName("ChartObject_Scale", typeof(UserCodeResources))]
		public double Scale
		{
			get
			{
				return scale;
			}
			set
			{
				// Changes of 0.0001 or less are ignored. For example, setting 1.00005 while the
				// scale is 1 keeps 1 and does not mark the drawing modified.
				if (Math.Abs(scale - value) > 0.0001)
				{
					scale = value;
					modified = true;
				}
			}
		}

		/// <summary>
		/// A fresh GUID string per constructed instance. MemberwiseClone copies it, so a clone
		/// shares its key. Chart lookups use Name, not Key.
		/// </summary>
		internal string Key
		{
			get { return key; }
			set { key = value; }
		}

		[Browsable(false)]
		[XmlElement]
		public bool FillBackground
		{
			get
			{
				return fillBackground;
			}
			set
			{
				if (fillBackground != value)
				{
					fillBackground = value;
					modified = true;
				}
			}
		}

		[Browsable(false)]
		[XmlElement]
		public color BackColor
		{
			get
			{
				return backColor;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				if (!backColor.Equals(value))
				{
					backColor = value;
					modified = true;
				}
			}
		}

		[Browsable(false)]
		[XmlElement]
		public bool Back
		{
			get
			{
				return drawOnBack;
			}
			set
			{
				// Unlike the other setters, this marks the drawing modified even when the value is
				// unchanged.
				drawOnBack = value;
				modified = true;
			}
		}

		/// <summary>
		/// IsSelectable and ChartPanelNumber change without marking the drawing modified.
		/// </summary>
		[Browsable(false)]
		[XmlElement]
		public bool IsSelectable
		{
			get
			{
				return isSelectable;
			}
			set
			{
				isSelectable = value;
			}
		}

		[Browsable(false)]
		[XmlElement]
		public int ChartPanelNumber
		{
			get
			{
				return chartPanelNumber;
			}
			set
			{
				chartPanelNumber = value;
			}
		}

		[Browsable(false)]
		[XmlElement]
		public List<ChartObjectPoint> Points
		{
			get { return points; }
			set { points = value; }
		}

		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[LocalizableDisplayName("ChartObject_Type", typeof(UserCodeResources))]
		[XmlElement]
		[ReadOnly(true)]
		public string TypeName
		{
			get
			{
				// ResourceManager.GetString returns null when no resource exists for the enum
				// name.
				return UserCodeResources.ResourceManager.GetString(Type.ToString());
			}
		}

		[Browsable(false)]
		[XmlElement]
		public bool IsUserDrawn
		{
			get { return isUserDrawn; }
			set { isUserDrawn = value; }
		}

		/// <summary>
		/// When a subclass returns true, its first point has no usable time. The x coordinate
		/// becomes double.MinValue, and reading back from the chart leaves Points[0].Time as it
		/// was.
		/// </summary>
		protected virtual bool IgnoreDate1
		{
			get
			{
				return false;
			}
		}

		internal bool Modified
		{
			get { return modified; }
			set { modified = value; }
		}

		[LocalizableDisplayName("ChartObject_Name", typeof(UserCodeResources))]
		[XmlElement]
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[ReadOnly(true)]
		[Browsable(false)]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// Drawings are never built from the user's code.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public bool IsCustomCode
		{
			get { return false; }
		}

		/// <summary>
		/// Runs before any static member is used, so ObjectTypeMap and PossibleSerializableTypes
		/// are ready before the Deserializer factory reads them.
		/// </summary>
		static ChartObject()
		{
			EmptyArgs = new object[0];
			ObjectTypeMap = new List<Tuple<LineStudy.StudyTypeEnum, ObjType, Type>>
			{
				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.VLine,
					ObjType.VLine, typeof (ChartVLine)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.HLine,
					ObjType.HLine, typeof (ChartHLine)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.TrendLine,
					ObjType.TrendLine, typeof (ChartTrendLine)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.TrendLine,
					ObjType.TrendLineByAngle, typeof (ChartTrendLineByAngle)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.InsideFanLine,
					ObjType.SpeedLine, typeof (ChartSpeedLine)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.Channel,
					ObjType.Channel, typeof (ChartChannel)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.Regression,
					ObjType.Regression, typeof (ChartRegression)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.FiboArc,
					ObjType.FiboArc, typeof (ChartFiboArc)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.FiboFan,
					ObjType.FiboFan, typeof (ChartFiboFan)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.FiboRetracement,
					ObjType.FiboRetracement, typeof (ChartFiboRetracement)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.FiboTimeZone,
					ObjType.FiboTime, typeof (ChartFiboTime)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.Ellipse,
					ObjType.Ellipse, typeof (ChartEllipse)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.Rectangle,
					ObjType.Rectangle, typeof (ChartRectangle)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.SpeedResistFan,
					ObjType.GannFan, typeof (ChartGannFan)),
					
				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.QuadrantLines,
					ObjType.QuadrantLines, typeof (ChartQuadrantLines)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.TironeLevels,
					ObjType.TironeLevels, typeof (ChartTironeLevels)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.Text,
					ObjType.Text, typeof (ChartText)),

				new Tuple<LineStudy.StudyTypeEnum, ObjType, Type>(LineStudy.StudyTypeEnum.Text,
					ObjType.Arrow, typeof (ChartArrow)),

			};

			// Only the executing assembly is scanned; ChartObject subclasses defined elsewhere are
			// not known types for FromBinary.
			Type[] types = Assembly.GetExecutingAssembly().GetTypes();

			PossibleSerializableTypes = new List<Type>(from type in types where type.IsSubclassOf(typeof(ChartObject)) select type);
		}

		/// <summary>
		/// Points starts empty here; only the named constructor and InitializeForDrawing add
		/// placeholder points.
		/// </summary>
		protected ChartObject()
		{
			DefaultStroke = Brushes.Red;
			Points = new List<ChartObjectPoint>();
			key = Guid.NewGuid().ToString();
			Name = string.Empty;
			description = string.Empty;
			timeFrameVisibility = ObjectVisibility.All;
			// These assignments store WPF Colors values into the color type through a conversion.
			color = Colors.Red;
			style = DrawStyle.Solid;
			width = 1;
			scale = 1;
			fillBackground = false;
			backColor = Colors.Black;
			chartPanelNumber = 0;
			isSelectable = true;
		}

		protected ChartObject(string name, int panel) : this()
		{
			// PointsCount is virtual and is read here, before the subclass constructor body has
			// run, so its value must not depend on subclass fields set in that body.
			for (var i = 0; i < PointsCount; i++)
			{
				Points.Add(new ChartObjectPoint());
			}

			Name = name;
			chartPanelNumber = panel;
		}

		/// <summary>
		/// First returns the first match, so TrendLine gives ChartTrendLine and Text gives
		/// ChartText; an unmapped kind throws InvalidOperationException.
		/// </summary>
		public static Type GetObjectTypeByStudyType(LineStudy.StudyTypeEnum type)
		{
			return ObjectTypeMap.First(tuple => tuple.Item1 == type).Item3;
		}

		public static LineStudy.StudyTypeEnum GetStudyTypeByObjectType(Type type)
		{
			// Single needs exactly one entry for the class; each class is listed once, and an
			// unlisted class throws InvalidOperationException.
			return ObjectTypeMap.Single(tuple => tuple.Item3 == type).Item1;
		}

		/// <summary>
		/// Creation must come before the update, because UpdateDrawingToChart finds the chart
		/// object by Name.
		/// </summary>
		public void Draw(ChartX chart)
		{
			if (!chart.CheckAccess())
			{
				// Invoke is synchronous, so the caller returns only after the drawing has been
				// made on the chart's thread.
				chart.Dispatcher.Invoke(new Action(delegate { Draw(chart); }));
				return;
			}

			DrawInternal(chart, EmptyArgs);
			UpdateDrawingToChart(chart);
		}

		/// <summary>
		/// Throws instead of switching threads, and applies only style settings; the points are not
		/// pushed to the returned study.
		/// </summary>
		public LineStudy UserDraw(ChartX chart)
		{
			if (!chart.Dispatcher.CheckAccess())
			{
				throw new InvalidOperationException("This method cannot be invoked on non-GUI thread");
			}

			var newObject = UserDrawInternal(chart, EmptyArgs);
			UpdateSettingsToChart(chart, newObject);
			return newObject;
		}

		protected virtual void DrawInternal(ChartX chart, object[] args)
		{
			// The created study is not kept; later updates find it again by Name. Subclasses
			// override this to pass their own args.
			var l = chart.CreateLineStudy(GetStudyTypeByObjectType(GetType()), Name, DefaultStroke, ChartPanelNumber, args);
			if (l == null)
			{
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Uses AddLineStudy, which takes no panel number, and returns the study so UserDraw can
		/// style it.
		/// </summary>
		protected virtual LineStudy UserDrawInternal(ChartX chart, object[] args)
		{
			var l = chart.AddLineStudy(GetStudyTypeByObjectType(GetType()), Name, DefaultStroke, args);
			if (l == null)
			{
				throw new InvalidOperationException();
			}
			return l;
		}

		/// <summary>
		/// Does the reverse of UpdateDrawingFromChart: the point times and style settings go from
		/// this object to the chart.
		/// </summary>
		public void UpdateDrawingToChart(ChartX chart)
		{
			if (!chart.CheckAccess())
			{
				chart.Dispatcher.Invoke(new Action(delegate { UpdateDrawingToChart(chart); }));
				return;
			}

			var l = GetLineStudy(chart);
			// A false result means a point time could not be turned into a bar index. The object
			// is then hidden with zero width and a transparent colour rather than removed, and its
			// style is not applied.
			var isFitToLimit = TryUpdateCoordinatesToChart(chart, l);
			if (!isFitToLimit)
			{
				HideLineStudy(chart);
				return;
			}
			UpdateSettingsToChart(chart, l);
		}

		//user draw data
		public void DrawUserData(ChartX chart, int lineIndex)
		{
			// Same pattern as Draw: switch thread, create the PositionLine user data under Name,
			// then position and style it.
			if (!chart.CheckAccess())
			{
				chart.Dispatcher.Invoke(new Action(delegate { DrawUserData(chart, lineIndex); }));
				return;
			}
			DrawUserDataInternal(chart, lineIndex);
			UpdateUserDataDrawingToChart(chart);
		}

		protected virtual LineUserData DrawUserDataInternal(ChartX chart, int lineIndex)
		{
			var lineUserData = chart.CreateLineUserData(LineUserData.UserTypeEnum.PositionLine, Name, DefaultStroke, ChartPanelNumber, lineIndex);
			if (lineUserData == null)
			{
				throw new InvalidOperationException();
			}

			return lineUserData;
		}

		public void UpdateUserDataDrawingToChart(ChartX chart)
		{
			if (!chart.CheckAccess())
			{
				chart.Dispatcher.Invoke(new Action(delegate { UpdateUserDataDrawingToChart(chart); }));
				return;
			}

			// Found by Name, so DrawUserDataInternal must already have created it.
			var lineUserData = GetLineUserData(chart);
			var isFitToLimit = TryUpdateCoordinatesToChart(chart, lineUserData);
			if (!isFitToLimit)
			{
				HideLineStudy(chart);
				return;
			}
			lineUserData.Stroke = new SolidColorBrush(Color);
			lineUserData.StrokeType = DrawStyleToLinePattern(Style);
			lineUserData.StrokeThickness = Width;
		}

		/// <summary>
		/// Reads Points[0] through Points[2], so the drawing needs at least three points. Each
		/// point whose price is not NaN becomes a zero-length line at x1 and its price; a NaN price
		/// leaves an empty CustomLine in that slot.
		/// </summary>
		protected bool TryUpdateCoordinatesToChart(ChartX chart, [NotNull] LineUserData lineUserData)
		{
			if (lineUserData == null)
			{
				throw new ArgumentNullException("lineUserData");
			}

			double? x1Value;
			if (IgnoreDate1)
			{
				x1Value = Double.MinValue;
			}
			else
			{
				x1Value = DateTimeToIndex(chart, Points[0].Time);
				if (!x1Value.HasValue)
				{
					return false;
				}
			}

			// The array always has three slots, one per point, including empty ones.
			CustomLine[] customLines = new CustomLine[3];
			for (int i = 0; i < 3; i++)
			{
				if (!Double.IsNaN(Points[i].Price))
				{
					Brush lineColor = new SolidColorBrush(Colors.White);
					LinePattern linePattern = LinePattern.Solid;
					// Side picks the base colour: 0 is cyan, 1 is orange, anything else stays
					// white.
					if (Points[i].Side == 0)
					{
						lineColor = new SolidColorBrush(Colors.Cyan);
					}
					else if (Points[i].Side == 1)
					{
						lineColor = new SolidColorBrush(Colors.Orange);
					}

					// Type 1 keeps the side colour but draws dotted, while Types 2 and 3 replace
					// the colour with green or red. For example, Side 1 with Type 3 draws a solid
					// red line.
					if (Points[i].Type == 1)
					{
						linePattern = LinePattern.Dotted;
					}
					else if (Points[i].Type == 2)
					{
						lineColor = new SolidColorBrush(Colors.Green);
					}
					else if (Points[i].Type == 3)
					{
						lineColor = new SolidColorBrush(Colors.Red);
					}

					customLines[i] = new CustomLine(x1Value.Value, Points[i].Price, x1Value.Value, Points[i].Price, lineColor, linePattern, LotSize);
				}
				else
				{
					customLines[i] = new CustomLine();
				}
			}
			lineUserData.SetLines(customLines);

			return true;
		}

		/// <summary>
		/// The Description text becomes the event's displayed content.
		/// </summary>
		public void DrawMarketEventData(ChartX chart)
		{
			if (!chart.CheckAccess())
			{
				chart.Dispatcher.Invoke(new Action(delegate { DrawMarketEventData(chart); }));
				return;
			}
			// Created first and found by Name in the update that follows.
			DrawMarketEventDataInternal(chart, Description);
			UpdateMarketEventDataDrawingToChart(chart);
		}

		protected virtual EventData DrawMarketEventDataInternal(ChartX chart, string content)
		{
			var eventData = chart.CreateMarketEventObject(Name, ChartPanelNumber, content);
			if (eventData == null)
			{
				throw new InvalidOperationException();
			}

			return eventData;
		}

		/// <summary>
		/// Replaces the displayed text of the market event registered under Name.
		/// </summary>
		public void UpdateContent(ChartX chart, string content)
		{
			chart.UpdateMarketEventContent(Name, content);
		}

		public void UpdateMarketEventDataDrawingToChart(ChartX chart)
		{

			if (!chart.CheckAccess())
			{
				chart.Dispatcher.Invoke(new Action(delegate { UpdateMarketEventDataDrawingToChart(chart); }));
				return;
			}

			var eventData = GetMarketEventData(chart);
			var isFitToLimit = TryUpdateCoordinatesToChart(chart, eventData);
			if (!isFitToLimit)
			{
				HideLineStudy(chart);
			}
		}

		protected bool TryUpdateCoordinatesToChart(ChartX chart, [NotNull] EventData eventData)
		{
			if (eventData == null)
			{
				throw new ArgumentNullException("eventData");
			}

			double? x1Value;
			if (IgnoreDate1)
			{
				x1Value = Double.MinValue;
			}
			else
			{
				// With roundup false, the index is the whole bar index returned by
				// GetTimeStampIndex, with no fraction.
				x1Value = DateTimeToIndex(chart, Points[0].Time, false);
				if (!x1Value.HasValue)
				{
					return false;
				}
			}

			// Only single-point drawings are positioned; with any other count nothing is set but
			// true is still returned.
			if (Points.Count == 1)
			{
				eventData.SetXYValues(x1Value.Value, Points[0].Price, x1Value.Value, Points[0].Price);
			}

			return true;
		}

		/// <summary>
		/// Pulls the study's current coordinates into Points and its style into the properties.
		/// Changed style values mark the drawing modified through the setters.
		/// </summary>
		public void UpdateDrawingFromChart(ChartX chart)
		{
			if (!chart.CheckAccess())
			{
				chart.Dispatcher.Invoke(new Action(delegate { UpdateDrawingFromChart(chart); }));
				return;
			}

			var l = GetLineStudy(chart);

			// Coordinates are read first, so a coordinate exception stops the style from being
			// read.
			UpdateCoordinatesFromChart(chart, l);
			UpdateSettingsFromChart(chart, l);
		}

		/// <summary>
		/// A new brush is built on each call from the current Color.
		/// </summary>
		public virtual void UpdateSettingsToChart(ChartX chart, LineStudy lineStudy)
		{
			lineStudy.Stroke = new SolidColorBrush(Color);
			lineStudy.StrokeType = DrawStyleToLinePattern(Style);
			lineStudy.StrokeThickness = Width;
		}

		/// <summary>
		/// The stroke must be a SolidColorBrush, or the cast throws InvalidCastException; a stroke
		/// pattern that LinePatternToDrawStyle does not handle throws NotSupportedException.
		/// </summary>
		public virtual void UpdateSettingsFromChart(ChartX chart, LineStudy lineStudy)
		{
			Color = ((SolidColorBrush)lineStudy.Stroke).Color;
			Style = LinePatternToDrawStyle(lineStudy.StrokeType);
			// The thickness is truncated, so 2.7 becomes a width of 2.
			Width = (int)lineStudy.StrokeThickness;
		}

		/// <summary>
		/// Copies through the setters, so the modified flag is set only where a value differs.
		/// Name, Key, Points, panel, Back and LotSize are not copied.
		/// </summary>
		public virtual void UpdatePropertiesFrom(ChartObject o)
		{
			Description = o.Description;
			TimeFrameVisibility = o.TimeFrameVisibility;
			Color = o.Color;
			Style = o.Style;
			Width = o.Width;
			Scale = o.Scale;
			BackColor = o.BackColor;
			FillBackground = o.FillBackground;
		}

		/// <summary>
		/// Shared by the line study, user data and market event paths; the chart object is
		/// addressed by Name in each case.
		/// </summary>
		private void HideLineStudy(ChartX chart)
		{
			chart.ObjectWeight(Name, 0);
			chart.ObjectColor(Name, Colors.Transparent);
		}

		/// <summary>
		/// Turns a fractional bar index into a time by interpolating between the timestamps of the
		/// two nearest bars. Index 10.25 between bars at 10:00 and 10:04 gives 10:01.
		/// </summary>
		protected static DateTime? IndexToDateTime(ChartX chart, double index)
		{
			int v0;
			int v1;
			// Outside the record range, the first two bars (or the last two) are used and the
			// ratio falls outside 0..1, so the result is extrapolated. Index -0.5 gives half a
			// bar's span before the first bar.
			if (index < 0 || index >= chart.RecordCount)
			{
				v0 = 0;
				if (index >= chart.RecordCount)
				{
					v0 = chart.RecordCount - 2;
				}
				v1 = v0 + 1;
			}
			else
			{
				v0 = (int)Math.Floor(index);
				v1 = (int)Math.Ceiling(index);
			}

			// A whole index in range gives v0 equal to v1, so that bar's exact timestamp is
			// returned.
			if (v0 == v1)
			{
				return chart.GetTimestampByIndex(v0);
			}

			var timestamp0 = chart.GetTimestampByIndex(v0);
			var timestamp1 = chart.GetTimestampByIndex(v1);
			if (timestamp0 == null)
			{
				if (timestamp1 == null)
				{
					return null;
				}
				return chart.GetTimestampByIndex(v1);
			}

			if (timestamp1 == null)
			{
				return chart.GetTimestampByIndex(v0);
			}

			if (timestamp1 == timestamp0)
			{
				return timestamp0;
			}

			if (timestamp1 < timestamp0)
			{
				throw new InvalidOperationException();
			}

			// The ratio scales the tick span between the two bars and is added to the earlier
			// timestamp.
			var ratio = index - v0;
			var shift = timestamp1.Value - timestamp0.Value;
			var shiftNorm = (long)(shift.Ticks * ratio);
			return timestamp0 + new TimeSpan(shiftNorm);
		}

		/// <summary>
		/// Inverse of IndexToDateTime. Both the bar returned by GetTimeStampIndex and the bar
		/// before it need timestamps, or null is returned, which callers treat as "cannot place".
		/// </summary>
		protected static double? DateTimeToIndex(ChartX chart, DateTime dateTime, bool roundup = true)
		{
			var v1 = chart.GetTimeStampIndex(dateTime, roundup);
			var v0 = v1 - 1;

			var timestamp1 = chart.GetTimestampByIndex(v1);
			var timestamp0 = chart.GetTimestampByIndex(v0);

			if (!timestamp1.HasValue || !timestamp0.HasValue)
			{
				return null;
			}

			// With bars 10 and 11 at 10:00 and 10:04, the time 10:01 gives 10 + 1/4 = 10.25.
			if (roundup)
			{
				return v0 + (double)((dateTime - timestamp0) ?? TimeSpan.Zero).Ticks / ((timestamp1 - timestamp0) ?? TimeSpan.Zero).Ticks;
			}
			// Without rounding up, the whole index of the matched bar is returned.
			return v1;
		}

		/// <summary>
		/// Dash maps to Dotted and Dot to Dashed1, and the reverse method undoes both.
		/// </summary>
		protected static LinePattern DrawStyleToLinePattern(DrawStyle style)
		{
			switch (style)
			{
				case DrawStyle.Solid:
					return LinePattern.Solid;

				case DrawStyle.Dash:
					return LinePattern.Dotted;

				case DrawStyle.Dot:
					return LinePattern.Dashed1;

				case DrawStyle.DashDot:
					return LinePattern.Dashed2;

				// DashDot and DashDotDot share Dashed2, so reading the style back from the chart
				// turns DashDotDot into DashDot.
				case DrawStyle.DashDotDot:
					return LinePattern.Dashed2;

				default:
					throw new NotSupportedException("Unsupported line style");
			}
		}

		/// <summary>
		/// Patterns other than these four throw, which makes UpdateSettingsFromChart throw too.
		/// </summary>
		protected static DrawStyle LinePatternToDrawStyle(LinePattern style)
		{
			switch (style)
			{
				case LinePattern.Solid:
					return DrawStyle.Solid;

				case LinePattern.Dotted:
					return DrawStyle.Dash;

				case LinePattern.Dashed2:
					return DrawStyle.DashDot;

				case LinePattern.Dashed1:
					return DrawStyle.Dot;

				default:
					throw new NotSupportedException("Unsupported type");
			}
		}

		/// <summary>
		/// Lets subclasses create a study kind of their choice on their panel, without extra
		/// creation arguments.
		/// </summary>
		protected LineStudy CreateLineStudyOnChart(ChartX chart, LineStudy.StudyTypeEnum line)
		{
			return chart.CreateLineStudy(line, Name, DefaultStroke, ChartPanelNumber);
		}

		/// <summary>
		/// Pushes Points to the study as fractional bar indexes. A time that cannot be placed
		/// returns false, and the caller then hides the object.
		/// </summary>
		protected bool TryUpdateCoordinatesToChart(ChartX chart, [NotNull] LineStudy lineStudy)
		{
			if (lineStudy == null)
			{
				throw new ArgumentNullException("lineStudy");
			}

			double? x1Value;
			if (IgnoreDate1)
			{
				x1Value = Double.MinValue;
			}
			else
			{
				x1Value = DateTimeToIndex(chart, Points[0].Time);
				if (!x1Value.HasValue)
				{
					return false;
				}
			}

			// One point gives a degenerate line from the point to itself. Two points give a line
			// between them. Other counts set nothing, but the method still returns true.
			if (Points.Count == 1)
			{
				lineStudy.SetXYValues(x1Value.Value, Points[0].Price, x1Value.Value, Points[0].Price);
			}
			else if (Points.Count == 2)
			{
				var x2Value = DateTimeToIndex(chart, Points[1].Time);
				if (!x2Value.HasValue)
				{
					return false;
				}

				lineStudy.SetXYValues(x1Value.Value, Points[0].Price, x2Value.Value, Points[1].Price);
			}

			return true;
		}

		/// <summary>
		/// Reverse of TryUpdateCoordinatesToChart. Indexes become times through IndexToDateTime,
		/// and prices are copied straight across.
		/// </summary>
		protected void UpdateCoordinatesFromChart(ChartX chart, [NotNull] LineStudy lineStudy)
		{
			if (lineStudy == null)
			{
				throw new ArgumentNullException("lineStudy");
			}
			DateTime? p1T = null, p2T = null;
			// Both times are computed before any point is written. A null first time makes .Value
			// throw before anything changes, while a null second time throws after Points[0] has
			// been updated.
			if (!IgnoreDate1)
			{
				p1T = IndexToDateTime(chart, lineStudy.X1Value);
			}
			if (Points.Count == 2)
			{
				p2T = IndexToDateTime(chart, lineStudy.X2Value);
			}

			if (!IgnoreDate1)
			{
				Points[0].Time = p1T.Value;
			}
			Points[0].Price = lineStudy.Y1Value;

			if (Points.Count == 2)
			{
				Points[1].Time = p2T.Value;
				Points[1].Price = lineStudy.Y2Value;
			}
		}


		/// <summary>
		/// Name must not be blank. Single throws if no study, or more than one study, has that Name
		/// as its key.
		/// </summary>
		protected LineStudy GetLineStudy(ChartX chart)
		{
			if (string.IsNullOrWhiteSpace(Name))
			{
				throw new InvalidOperationException();
			}

			return chart.LineStudiesCollection.Single(e => ObjectKeyEquality(e.Key, Name));
		}

		protected LineUserData GetLineUserData(ChartX chart)
		{
			if (string.IsNullOrWhiteSpace(Name))
			{
				throw new InvalidOperationException();
			}
			return chart.LineUserDataCollection.Single(e => ObjectKeyEquality(e.Key, Name));
		}

		protected EventData GetMarketEventData(ChartX chart)
		{
			if (string.IsNullOrWhiteSpace(Name))
			{
				throw new InvalidOperationException();
			}
			return chart.MarketEventDataCollection.Single(e => ObjectKeyEquality(e.Key, Name));
		}

		/// <summary>
		/// Both arguments are required; the comparison is ordinal and case-sensitive.
		/// </summary>
		public static bool ObjectKeyEquality(string s1, string s2)
		{
			if (s1 == null)
			{
				throw new ArgumentNullException("s1");
			}

			if (s2 == null)
			{
				throw new ArgumentNullException("s2");
			}
			return s1.Equals(s2);
		}

		public byte[] ToBinary()
		{
			using (var stream = new MemoryStream())
			{
				// Serializer cached for this object's concrete class, giving XML that FromBinary's
				// shared deserializer can read.
				XmlSerializer serializer = GetSerializer(GetType());
				serializer.Serialize(stream, this);

				// ToArray returns only the bytes written, without unused buffer capacity.
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Reads bytes written by ToBinary. The xsi:type attribute chooses the concrete subclass.
		/// </summary>
		public static ChartObject FromBinary([NotNull] byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			using (var stream = new MemoryStream(data))
			{
				XmlSerializer serializer = Deserializer.Value;

				// DTDs are rejected and no resolver is set, so no external entity or document is
				// loaded while parsing.
				var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
				using (var reader = XmlReader.Create(stream, settings))
				{
					return (ChartObject)serializer.Deserialize(reader);
				}
			}
		}

		/// <summary>
		/// Appends to the existing list without clearing it. With PointsCount 2 and two points
		/// already present, the list ends up with four.
		/// </summary>
		public void InitializeForDrawing()
		{
			for (var i = 0; i < PointsCount; i++)
			{
				Points.Add(new ChartObjectPoint());
			}
		}

		/// <summary>
		/// MemberwiseClone is shallow. Both colours and every point are then cloned so that edits
		/// to the copy do not reach this drawing; strings and Key are shared.
		/// </summary>
		public virtual object Clone()
		{
			var clone = MemberwiseClone() as ChartObject;
			if (clone != null)
			{
				clone.color = (color)Color.Clone();
				clone.backColor = (color)BackColor.Clone();
				// A new list is needed; otherwise the clone and the original would share one
				// Points list.
				clone.Points = new List<ChartObjectPoint>();
				foreach (var point in Points)
				{
					clone.Points.Add((ChartObjectPoint)point.Clone());
				}
			}
			return clone;
		}
	}
}
