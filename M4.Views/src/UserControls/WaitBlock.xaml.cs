using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace GALNOTIA.Views.UserControls
{
	public class WaitBlock : UserControl, System.Windows.Markup.IComponentConnector
	{
		internal Grid gridLayoutRoot;

		private bool _contentLoaded;

		public WaitBlock()
		{
			InitializeComponent();
		}

		[System.Diagnostics.DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				gridLayoutRoot = (Grid)target;
				break;
			default:
				_contentLoaded = true;
				break;
			}
		}

		[System.Diagnostics.DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				System.Uri resourceLocator = new System.Uri("/M4.Views;component/usercontrols/waitblock.xaml", System.UriKind.Relative);
				System.Windows.Application.LoadComponent(this, resourceLocator);
			}
		}
	}
}
