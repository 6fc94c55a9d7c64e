using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Serialization;
using GALNOTIA.Common.Attributes;
using zaldeMex.Languages;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace GALNOTIA.Interfaces.UserCode
{
	/// <summary>
	/// Represents the indicator level
	/// </summary>
	[Serializable]
	[ExpandableObject]
	[LocalizableDescription("IndicatorLevelsDesc", typeof (UserCodeResources))]
	public class IndicatorLevels : ICloneable
	{
		#region  Constructors

		public IndicatorLevels()
		{
			this.Color = Colors.LimeGreen;
			this.Width = 1;
			this.Style = MqlDashStyle.Solid;
			this.Values = new List<double>();
			// Reset after the setters run, because each setter above sets the flag when its value
			// changes.
			this.IsUpdateRequired = false;
		}

		#endregion

		#region properties

		#region Color

		private color _color;

		/// <summary>
		/// Gets or sets the color.
		/// </summary>
		/// <value>The color.</value>
		[LocalizableDisplayName("INDLevel_Color", typeof(UserCodeResources))]
		[Browsable(true)]
		[XmlElement]
		public color Color
		{
			get { return _color; }
			set
			{
				// Null is rejected here, which keeps the null check in the condition below
				// relevant only before the first assignment.
				if (value == null)
					throw new ArgumentNullException("color");

				// Assigns only when the color differs, so setting the same color again does not
				// raise IsUpdateRequired. A null backing field always counts as different.
				if (_color == null || _color.Equals(value) == false)
				{
					_color = value;
					this.IsUpdateRequired = true;
				}
			}
		}

		#endregion

		#region Width

		private int _width;

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		[Browsable(true)]
		[LocalizableDisplayName("INDLevel_Width", typeof(UserCodeResources))]
		[XmlElement]
		public int Width
		{
			get { return _width; }
			set
			{
				if (_width != value)
				{
					_width = value;
					this.IsUpdateRequired = true;
				}
			}
		}

		#endregion

		#region Style

		private MqlDashStyle _style;

		/// <summary>
		/// Gets or sets the style.
		/// </summary>
		/// <value>The style.</value>
		[LocalizableDisplayName("INDLevel_Style", typeof(UserCodeResources))]
		[XmlElement]
		[Browsable(true)]
		public MqlDashStyle Style
		{
			get { return _style; }
			set
			{
				if (_style != value)
				{
					_style = value;
					this.IsUpdateRequired = true;
				}
			}
		}

		#endregion

		#region Values

		private List<double> _values;

		/// <summary>
		/// Gets or sets the values.
		/// </summary>
		/// <value>The values.</value>
		[Browsable(false)]
		[LocalizableDisplayName("INDLevel_Values", typeof(UserCodeResources))]
		[XmlElement]
		public List<double> Values
		{
			get { return _values; }
			set { _values = value; }
		}

		#endregion

		#region IsUpdateRequired

		private bool _isUpdateRequired;

		/// <summary>
		/// Gets or sets a value indicating whether this instance is update required.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is update required; otherwise, <c>false</c>.
		/// </value>
		[XmlIgnore]
		[Browsable(false)]
		public bool IsUpdateRequired
		{
			get { return _isUpdateRequired; }
			set { _isUpdateRequired = value; }
		}

		#endregion

		#endregion

		public object Clone()
		{
			var result = new IndicatorLevels();

			result.Width = this.Width;
			// The color is cloned so that editing the copy leaves the original unchanged. The
			// setter calls leave IsUpdateRequired true on the result.
			result.Color = (color)this.Color.Clone();
			result.Style = this.Style;
			// The values list is copied, not shared. This throws if Values is null.
			result.Values = new List<double>(this.Values);
			return result;
		}

		public override string ToString()
		{
			// Returns empty text so the expandable property grid row shows no summary string.
			return String.Empty;
		}
	}
}
