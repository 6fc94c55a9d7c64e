/*
 * Displays a value as WPF content, returns itself as the presenter object, and shows or hides on
 * request.
 */
using GALNOTIA.StockChartX.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace GALNOTIA.StockChartX.UserDataLines
{
	public class PositionLineValuePresenter : ContentControl, IValuePresenter
	{
		static PositionLineValuePresenter()
		{
  			// Makes WPF use a theme style keyed to this type instead of ContentControl's.
  			DefaultStyleKeyProperty.OverrideMetadata(typeof(PositionLineValuePresenter), new FrameworkPropertyMetadata(typeof(PositionLineValuePresenter)));
		}

		public object ValuePresenter { get { return this; } }

		public object Value { get { return Content; } set { Content = value; } }

		public void Show(bool show)
		{
			// Collapsed, not Hidden, so a hidden presenter takes no layout space.
			this.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
