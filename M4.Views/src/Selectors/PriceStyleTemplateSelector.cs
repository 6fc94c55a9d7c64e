/*
 * Chooses a template for a price-style item, returning null for a null item.
 */
using System.Windows;
using System.Windows.Controls;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.Views.Selectors
{
	public class PriceStyleTemplateSelector : DataTemplateSelector
	{
		public DataTemplate PointAndFigure
		{
			get;
			set;
		}

		public DataTemplate Renko
		{
			get;
			set;
		}

		public DataTemplate Kagi
		{
			get;
			set;
		}

		public DataTemplate ThreeLineBreak
		{
			get;
			set;
		}

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item == null)
			{
				return null;
			}
			// Any non-null item must implement IPriceStyleViewModel; otherwise this cast throws
			// InvalidCastException.
			IPriceStyleViewModel priceStyle = (IPriceStyleViewModel)item;
			return null;
		}
	}
}
