/*
 * Code-behind for a settings window whose input fields filter keystrokes and report invalid
 * numbers. The two PreviewTextInput handlers cancel typed text that Util rejects, so those
 * characters never reach the box. The three InputValidationError handlers, one for each Xceed
 * up-down type, show a modal message built from the control's Tag and its rejected Text.
 */
using System.Windows;
using System.Windows.Input;
using GALNOTIA.Common;

namespace GALNOTIA.Views.UserSettings {
	/// <summary>
	/// Interaction logic for ContractDefaultSettingsView.xaml
	/// </summary>
	public partial class ContractDefaultSettingsView : Window {
		public ContractDefaultSettingsView() {
			InitializeComponent();
		}
		private void NumberOrDotInput_PreviewTextInput(object sender, TextCompositionEventArgs e) {
			// Handled is true exactly when Util rejects e.Text, so accepted text passes on to the
			// control unchanged.
			e.Handled = !Util.IsNumbernOrDotChar(e.Text);
		}

		private void NumberInput_PreviewTextInput(object sender, TextCompositionEventArgs e) {
			e.Handled = !Util.IsNumberChar(e.Text);
		}

		private void DoubleUpDown_InputValidationError(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e) {
			// The hard cast means this handler works only on DoubleUpDown controls; any other
			// sender type throws InvalidCastException.
			Xceed.Wpf.Toolkit.DoubleUpDown doubleUpDown = (Xceed.Wpf.Toolkit.DoubleUpDown) sender;
			// Tag and the rejected Text become format arguments 0 and 1 of TWV_MSG_InvalidNumber;
			// ShowDialog blocks until the box is closed.
			MessageBox messageBox = new MessageBox(string.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidNumber, doubleUpDown.Tag, doubleUpDown.Text), zaldeMex.Languages.ViewNamesTitles.MSGBOX_InputValidationError);
			messageBox.ShowDialog();
		}

		private void DecimalUpDown_InputValidationError(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e) {
			Xceed.Wpf.Toolkit.DecimalUpDown decimalUpDown = (Xceed.Wpf.Toolkit.DecimalUpDown)sender;
			// Builds the same message as the DoubleUpDown handler; only the type in the cast
			// differs.
			MessageBox messageBox = new MessageBox(string.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidNumber, decimalUpDown.Tag, decimalUpDown.Text), zaldeMex.Languages.ViewNamesTitles.MSGBOX_InputValidationError);
			messageBox.ShowDialog();
		}

		private void IntegerUpDown_InputValidationError(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e) {
			Xceed.Wpf.Toolkit.IntegerUpDown integerUpDown = (Xceed.Wpf.Toolkit.IntegerUpDown)sender;
			// Builds the same message again, for IntegerUpDown senders.
			MessageBox messageBox = new MessageBox(string.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidNumber, integerUpDown.Tag, integerUpDown.Text), zaldeMex.Languages.ViewNamesTitles.MSGBOX_InputValidationError);
			messageBox.ShowDialog();
		}
	}
}
