/*
 * Chooses the template for each wizard page by its view-model interface: start, convert, property
 * or series page, tested in that order. Anything else, null included, goes to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using GALNOTIA.ViewModelInterfaces.WizardPages;

namespace GALNOTIA.Views.Selectors
{
	public class WizardTemaplateSelector : DataTemplateSelector
	{
		public DataTemplate StarTemplate
		{
			get;
			set;
		}

		public DataTemplate ConverTemplate
		{
			get;
			set;
		}

		public DataTemplate PropertyTemplate
		{
			get;
			set;
		}

		public DataTemplate SeriesTemplate
		{
			get;
			set;
		}

		/// <summary>
		/// The earliest matching check decides. For example, a page implementing both
		/// IStartPageViewModel and ISeriesPageViewModel gets StarTemplate.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item is IStartPageViewModel)
			{
				return StarTemplate;
			}
			if (item is IConvertPageViewModel)
			{
				return ConverTemplate;
			}
			if (item is IPropertyPageViewModel)
			{
				return PropertyTemplate;
			}
			if (item is ISeriesPageViewModel)
			{
				return SeriesTemplate;
			}
			return base.SelectTemplate(item, container);
		}
	}
}
