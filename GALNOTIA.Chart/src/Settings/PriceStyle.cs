using System;

namespace GALNOTIA.Chart.Settings
{
	/// <summary>
	/// The price style of a chart with the two parameters a style may take
	/// </summary>
	public class PriceStyle
	{
		public PriceStyle()
		{
		}

		public PriceStyle(ChartPriceStyle style, double? parameter1 = null, double? parameter2 = null)
		{
			Style = style;
			Parameter1 = parameter1;
			Parameter2 = parameter2;
		}

		public ChartPriceStyle Style { get; set; }

		public double? Parameter1 { get; set; }

		public double? Parameter2 { get; set; }

		/// <summary>
		/// None of the chart's price styles takes parameters.
		/// </summary>
		public static bool HasExtraProperties(ChartPriceStyle style)
		{
			return false;
		}

		public override bool Equals(object obj)
		{
			var other = obj as PriceStyle;
			return other != null && Style == other.Style && Parameter1 == other.Parameter1 && Parameter2 == other.Parameter2;
		}

		public override int GetHashCode()
		{
			return Style.GetHashCode() ^ Parameter1.GetHashCode() ^ Parameter2.GetHashCode();
		}
	}
}
