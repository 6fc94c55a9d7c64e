/*
 * Code-behind for a WPF view that filters typed characters in text inputs and shows a modal
 * message box when an Xceed up-down control rejects what was typed; each handler works only on its
 * own event's sender and arguments.
 */
using System.Windows.Input;
using System.Windows.Threading;
using GALNOTIA.Common;
using zaldeMex.Languages;
using NLog;

namespace GALNOTIA.Views
{
	/// <summary>
	/// Interaction logic for ContractLiquidationView.xaml
	/// </summary>
	public partial class ContractLiquidationView
	{
		
		public ContractLiquidationView()
		{
			this.InitializeComponent();
		}

		private void Numeric_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
		{
			// Setting Handled to true cancels the keystroke, so only text the helper accepts
			// reaches the input.
			e.Handled = !Util.IsNumbernOrDotChar(e.Text);
		}

		private void PositiveInteger_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
		{
			e.Handled = !Util.IsNumberChar(e.Text);
		}

		private void DoubleUpDown_InputValidationError(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
		{
			// The cast requires this handler to be attached only to DoubleUpDown controls, or it
			// throws; Tag supplies the field label for the message and Text the rejected input.
			var dud = (Xceed.Wpf.Toolkit.DoubleUpDown)sender;
			var msg = new MessageBox(string.Format(Properties.Resources.TWV_MSG_InvalidNumber, dud.Tag, dud.Text), ViewNamesTitles.MSGBOX_InputValidationError);
			msg.ShowDialog();
		}

		private void DecimalUpDown_InputValidationError(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
		{
			var dud = (Xceed.Wpf.Toolkit.DecimalUpDown)sender;
			var msg = new MessageBox(string.Format(Properties.Resources.TWV_MSG_InvalidNumber, dud.Tag, dud.Text), ViewNamesTitles.MSGBOX_InputValidationError);
			msg.ShowDialog();
		}

		private void IntegerUpDown_InputValidationError(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
		{
			var iud = (Xceed.Wpf.Toolkit.IntegerUpDown)sender;
			var msg = new MessageBox(string.Format(Properties.Resources.TWV_MSG_InvalidNumber, iud.Tag, iud.Text), ViewNamesTitles.MSGBOX_InputValidationError);
			msg.ShowDialog();
		}
	}
}
