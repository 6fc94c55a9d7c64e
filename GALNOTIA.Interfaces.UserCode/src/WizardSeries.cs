/*
 * Bindable description of one output series in the wizard: name, line width, color, series type,
 * dash style and arrow character. Each setter stores the value and raises PropertyChanged only
 * when it differs from the current one, and OnPropertyChanged is virtual so a subclass can react
 * to changes.
 */
using System;
using System.Windows.Media;
using System.ComponentModel;
using GALNOTIA.MVVM.Properties;

namespace GALNOTIA.Interfaces.UserCode
{
	/// <summary>
	/// Represents the custom series on mql tab
	/// </summary>
	public class WizardSeries : INotifyPropertyChanged
	{
		private char arrowStyle;
		private Color colorValue;
		private string name;
		private SeriesType seriesTypeType;
		private MqlDashStyle dashStyle;
		private int intValue;

		/// <summary>
		/// A new series starts as a solid red line of width 1 with '!' as its arrow; no handler can
		/// be attached yet, so these assignments notify nobody.
		/// </summary>
		public WizardSeries()
		{
			Width = 1;
			Color = Colors.Red;
			SeriesType = GALNOTIA.Interfaces.UserCode.SeriesType.Line;
			Style = MqlDashStyle.Solid;
			Arrow = '!';
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				if (value == name)
					return;
 
				name = value;
				OnPropertyChanged(nameof(Name));
			}
		}
 
		public int Width
		{
			get
			{
				return intValue;
			}
			set
			{
				if (value == intValue)
					return;
 
				intValue = value;
				OnPropertyChanged(nameof(Width));
			}
		}
 
		public Color Color
		{
			get
			{
				return colorValue;
			}
			set
			{
				// Color is a struct, so Equals compares by value rather than by reference.
				if (value.Equals(colorValue))
					return;
 
				colorValue = value;
				OnPropertyChanged(nameof(Color));
			}
		}
 
		public SeriesType SeriesType
		{
			get
			{
				return seriesTypeType;
			}
			set
			{
				if (value == seriesTypeType)
					return;
 
				seriesTypeType = value;
				OnPropertyChanged(nameof(SeriesType));
			}
		}
 
		public MqlDashStyle Style
		{
			get
			{
				return dashStyle;
			}
			set
			{
				if (value == dashStyle)
					return;
 
				dashStyle = value;
				OnPropertyChanged(nameof(Style));
			}
		}
 
		public char Arrow
		{
			get
			{
				return arrowStyle;
			}
			set
			{
				if (value == arrowStyle)
					return;
 
				arrowStyle = value;
				OnPropertyChanged(nameof(Arrow));
			}
		}
 
		public event PropertyChangedEventHandler PropertyChanged;
 
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
