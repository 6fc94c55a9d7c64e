/*
 * Maps each docked pane's view model to the DataTemplate that renders it by testing the object
 * against a fixed sequence of view-model interfaces. The templates are plain settable properties,
 * and each is returned exactly as stored, so a template left unset yields null for its pane type.
 * The order of the tests matters whenever a view model implements more than one interface, because
 * the first match wins.
 */
using System.Windows;
using System.Windows.Controls;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.Views.Selectors
{
	internal class MainViewAvalonTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// Reached only for ILayoutElementViewModel objects that matched none of the more specific
		/// pane checks.
		/// </summary>
		public DataTemplate LayoutElementTemplate
		{
			get;
			set;
		}

		public DataTemplate NewsViewTemplate
		{
			get;
			set;
		}

		public DataTemplate AnnouncementViewTemplate
		{
			get;
			set;
		}

		public DataTemplate MarketWatchViewTemplate
		{
			get;
			set;
		}

		public DataTemplate ChartViewTemplate
		{
			get;
			set;
		}

		public DataTemplate JournalViewTemplate
		{
			get;
			set;
		}

		public DataTemplate OrdersTemplate
		{
			get;
			set;
		}

		public DataTemplate ExecutedOrdersTemplate
		{
			get;
			set;
		}

		public DataTemplate CancelledOrdersTemplate
		{
			get;
			set;
		}

		public DataTemplate OpenPositionsTemplate
		{
			get;
			set;
		}

		public DataTemplate OpenPositionsSummaryTemplate
		{
			get;
			set;
		}

		public DataTemplate LiquidationsTemplate
		{
			get;
			set;
		}

		public DataTemplate OutputTemplate
		{
			get;
			set;
		}

		public DataTemplate WithdrawHistoryTemplate
		{
			get;
			set;
		}

		public DataTemplate PriceAlertHistoryTemplate
		{
			get;
			set;
		}

		public DataTemplate OrdersHistoryTemplate
		{
			get;
			set;
		}

		/// <summary>
		/// Checks run top to bottom. For example, an object implementing both IJournalViewModel and
		/// ILayoutElementViewModel gets JournalViewTemplate.
		/// </summary>
		public override DataTemplate SelectTemplate(object d, DependencyObject e)
		{
			if (d is IJournalViewModel)
			{
				return JournalViewTemplate;
			}
			if (d is IMarketWatchViewModel)
			{
				return MarketWatchViewTemplate;
			}
			if (d is INewsViewModel)
			{
				return NewsViewTemplate;
			}
			if (d is IAnnouncementViewModel)
			{
				return AnnouncementViewTemplate;
			}
			if (d is IChartViewModel)
			{
				return ChartViewTemplate;
			}
			if (d is IOrdersViewModel)
			{
				return OrdersTemplate;
			}
			if (d is IExecutedOrdersViewModel)
			{
				return ExecutedOrdersTemplate;
			}
			if (d is ICancelledOrdersViewModel)
			{
				return CancelledOrdersTemplate;
			}
			if (d is IOpenPositionsViewModel)
			{
				return OpenPositionsTemplate;
			}
			if (d is IOpenPositionsSummaryViewModel)
			{
				return OpenPositionsSummaryTemplate;
			}
			if (d is ILiquidationsViewModel)
			{
				return LiquidationsTemplate;
			}
			if (d is IOutputViewModel)
			{
				return OutputTemplate;
			}
			if (d is IWithdrawHistoryViewModel)
			{
				return WithdrawHistoryTemplate;
			}
			if (d is IPriceAlertHistoryViewModel)
			{
				return PriceAlertHistoryTemplate;
			}
			if (d is IOrdersHistoryViewModel)
			{
				return OrdersHistoryTemplate;
			}
			// Tested last, after every specific pane interface, so it serves as the catch-all for
			// layout elements not matched above.
			if (d is ILayoutElementViewModel)
			{
				return LayoutElementTemplate;
			}
			// Objects matching none of the interfaces, null included, fall through to the base
			// DataTemplateSelector, which returns null.
			return base.SelectTemplate(d, e);
		}
	}
}
