using System;
using System.ComponentModel;
using System.Xml.Serialization;
using GALNOTIA.CollectionEditor;
using GALNOTIA.Common.Attributes;
using zaldeMex.Languages;
using System.Windows.Media;

namespace GALNOTIA.Interfaces.UserCode
{
	#region series class

	/// <summary>
	/// Represents indicator series
	/// </summary>
	[LocalizableDescription("INDSERIES_ClassName", typeof(UserCodeResources))]
	[LocalizableDisplayName("INDSERIES_ClassName", typeof(UserCodeResources))]
	[CollectionItemDisplayName("DisplayName")]
	public class IndicatorSeries : ICloneable
	{
		#region  Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="IndicatorSeries"/> class.
		/// </summary>
		public IndicatorSeries()
		{
			// Values start as a new, empty series-ordered array. Clone does not copy the data,
			// only the settings.
			Values = new Array<double> { IsSeries = true };
			Color = Colors.Red;
			Width = 1;
			Style = 0;

			// Every instance, including clones, gets a new 32-hex-digit id with no dashes. ID is
			// not copied by Clone, UpdateProperties or XML.
			ID = System.Guid.NewGuid().ToString("N");

			Name = String.Empty;
			DisplayName = String.Empty;

			StartIndexDraw = 0;
			// EmptyValue defaults to int.MaxValue widened to double, which is 2147483647.0.
			EmptyValue = (double)int.MaxValue;
			ArrowType = 81;
			Shift = 0;
			Type = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IndicatorSeries"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		public IndicatorSeries(string name) : this()
		{
			Name = name;
		}

		#endregion

		#region Values

		/// <summary>
		/// Gets or sets the values.
		/// </summary>
		/// <value>The values.</value>
		[XmlIgnore]
		[Browsable(false)]
		public Array<double> Values { get; set; }

		#endregion

		#region Id

		private string _id;

		[XmlIgnore]
		[Browsable(false)]
		public string ID
		{
			get { return _id; }
			private set { _id = value; }
		}

		#endregion

		#region Name

		private string _name;

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[Browsable(false)]
		[LocalizableDisplayName("INDSERIES_Name", typeof(UserCodeResources))]
		[ReadOnly(true)]
		[XmlElement]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		#endregion

		#region DisplayName
		private string _displayName;
		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[ReadOnly(true)]
		[XmlElement]
		[LocalizableDisplayName("INDSERIES_Name", typeof(UserCodeResources))]
		public virtual string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}
		#endregion

		#region Color

		private color _color;

		/// <summary>
		/// Gets or sets the color.
		/// </summary>
		/// <value>The color.</value>
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[XmlElement]
		[LocalizableDisplayName("INDSERIES_Color", typeof(UserCodeResources))]
		[Browsable(true)]
		public color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		#endregion

		#region Width

		private int _width;

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[Browsable(true)]
		[XmlElement]
		[LocalizableDisplayName("INDSERIES_Width", typeof(UserCodeResources))]
		public int Width
		{
			get { return _width; }
			set { _width = value; }
		}

		#endregion

		#region Type

		private int _type;

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		[ReadOnly(true)]
		[LocalizableDisplayName("INDSERIES_Type", typeof(UserCodeResources))]
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[XmlElement]
		public int Type
		{
			get { return _type; }
			set { _type = value; }
		}

		#endregion

		#region Style

		private int _style;

		/// <summary>
		/// Gets or sets the style.
		/// </summary>
		/// <value>The style.</value>
		[XmlElement]
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[LocalizableDisplayName("INDSERIES_Style", typeof(UserCodeResources))]
		[Browsable(true)]
		public int Style
		{
			get { return _style; }
			set { _style = value; }
		}

		#endregion

		#region StartIndexDraw

		private int _startIndexDraw;

		/// <summary>
		/// Gets or sets the start index draw.
		/// </summary>
		/// <value>The start index draw.</value>
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[Browsable(true)]
		[XmlElement]
		[LocalizableDisplayName("INDSERIES_StartIndexDraw", typeof(UserCodeResources))]
		public int StartIndexDraw
		{
			get { return _startIndexDraw; }
			set { _startIndexDraw = value; }
		}

		#endregion

		#region ArrowType

		private int _arrowType;

		/// <summary>
		/// Gets or sets the type of the arrow.
		/// </summary>
		/// <value>The type of the arrow.</value>
		[Browsable(false)]
		[XmlElement]
		public int ArrowType
		{
			get { return _arrowType; }
			set { _arrowType = value; }
		}

		#endregion

		#region EmptyValue

		private double _emptyValue;

		/// <summary>
		/// Gets or sets the empty value.
		/// </summary>
		/// <value>The empty value.</value>
		[Browsable(false)]
		[XmlElement]
		public double EmptyValue
		{
			get { return _emptyValue; }
			set { _emptyValue = value; }
		}

		#endregion

		#region Shift

		private int _shift;

		/// <summary>
		/// Gets or sets the shift.
		/// </summary>
		/// <value>The shift.</value>
		[Browsable(true)]
		[XmlElement]
		[LocalizableCategory("INDCAT_Misc", typeof(UserCodeResources))]
		[LocalizableDisplayName("INDSERIES_Shift", typeof(UserCodeResources))]
		public int Shift
		{
			get { return _shift; }
			set { _shift = value; }
		}

		#endregion


		#region ICloneable Members

		public object Clone()
		{
			// Settings are copied and the color is cloned, but Values starts empty. The copy then
			// gets its own ID from the constructor.
			var result = new IndicatorSeries()
				{
					Type = Type,
					Width = Width,
					ArrowType = ArrowType,
					Color = (color)Color.Clone(),
					EmptyValue = EmptyValue,
					Shift = Shift,
					StartIndexDraw = StartIndexDraw,
					Style = Style,
					Name = Name,
					DisplayName = DisplayName,
					Values = new Array<double> { IsSeries = true }
				};

			// Lets subclasses recompute their display label after copying. The base implementation
			// does nothing.
			result.RefreshIndexLabelDisplay();

			return result;
		}

		#endregion

		public static string GetSeriesFullName(string indicatorName, int number, string seriesName)
		{
			// Builds e.g. "RSI-2-Main" from "RSI", 2 and "Main". The number uses the invariant
			// culture so that the name does not vary by locale.
			return string.Format("{0}-{1}-{2}", indicatorName, number.ToString(System.Globalization.CultureInfo.InvariantCulture), seriesName);
		}

		public virtual void RefreshIndexLabelDisplay()
		{
		}

		/// <summary>
		/// Copies only the drawing settings that the user can edit. Name, DisplayName, Type,
		/// ArrowType, EmptyValue, ID and Values keep their own values. This throws if series or its
		/// Color is null.
		/// </summary>
		public void UpdateProperties(IndicatorSeries series)
		{
			Width = series.Width;
			Style = series.Style;
			Color = (color)series.Color.Clone();
			StartIndexDraw = series.StartIndexDraw;
			Shift = series.Shift;
		}
	}

	#endregion
}
