/*
 * Code-behind for the trade placing and modifying view. It filters typed characters going into the
 * numeric up-down controls and reports text those controls could not parse in a modal message box.
 * It also tells the view model when the auto-cancel option is toggled. The preview handlers run
 * before text reaches a control, so marking the event handled drops the keystroke. The validation
 * handlers run only after a control has rejected its text.
 */
using Xceed.Wpf.Toolkit;
using GALNOTIA.Interfaces;
using Xceed.Wpf.Toolkit.Core.Input;
using GALNOTIA.Common;
using System.Windows;
using System.Windows.Input;
using zaldeMex.Languages;
using GALNOTIA.Views.Properties;
using GALNOTIA.ViewModelInterfaces.Interfaces.Trading;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for PlaceModifyTradeView.xaml
    /// </summary>
    public partial class PlaceModifyTradeView
    {
        /// <summary>
        /// InitializeComponent builds the control tree that the handlers below are attached to.
        /// </summary>
        public PlaceModifyTradeView()
        {
            InitializeComponent();
        }

        #region Event Handlers

        #region PreviewTextInput Event Handlers
        /// <summary>
        /// Setting Handled to true stops the typed text from reaching the control, so input gets
        /// through only when Util.IsNumbernOrDotChar returns true for it.
        /// </summary>
        private void DoubleUpDown_PreviewTextInputPoint(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = !Util.IsNumbernOrDotChar(e.Text);
        }

        private void DoubleUpDown_PreviewTextInputInteger(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = !Util.IsNumberChar(e.Text);
        }

        /// <summary>
        /// The signed variants differ only in which Util test decides; text that arrives as several
        /// characters at once is passed to the test whole as e.Text.
        /// </summary>
        private void DoubleUpDown_PreviewTextInputSignedPoint(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = !Util.IsSignedNumbernOrDotChar(e.Text);
        }

        private void DoubleUpDown_PreviewTextInputSignedInteger(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = !Util.IsSignedNumberChar(e.Text);
        }
        #endregion

        #region InputValidationError Event Handlers

        /// <summary>
        /// The message is built from the TWV_MSG_InvalidNumber format with the control's Tag as
        /// first argument and its rejected text as second; a null Tag formats as empty text.
        /// </summary>
        private void DoubleUpDown_InputValidationError(object sender, InputValidationErrorEventArgs e)
        {
            // The cast assumes this handler is attached only to DoubleUpDown controls; any other
            // sender throws InvalidCastException.
            DoubleUpDown ctl = (DoubleUpDown)sender;

            MessageBox msgbox = new MessageBox(string.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidNumber, ctl.Tag, ctl.Text),
               ViewNamesTitles.MSGBOX_InputValidationError);
            // ShowDialog blocks until the user closes the box, so further input on this view waits
            // for it.
            msgbox.ShowDialog();
        }
 
        private void DecimalUpDown_InputValidationError(object sender, InputValidationErrorEventArgs e)
        {
            DecimalUpDown ctl = (DecimalUpDown)sender;

            MessageBox msgbox = new MessageBox(string.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidNumber, ctl.Tag, ctl.Text),
               ViewNamesTitles.MSGBOX_InputValidationError);
            msgbox.ShowDialog();
        }

        /// <summary>
        /// The Integer variants use the TWV_MSG_InvalidInteger format but otherwise match the
        /// handlers above, each casting sender to its own control type.
        /// </summary>
        private void DoubleUpDown_InputValidationErrorInteger(object sender, InputValidationErrorEventArgs e)
        {
            DoubleUpDown ctl = (DoubleUpDown)sender;

            MessageBox msgbox = new MessageBox(string.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidInteger, ctl.Tag, ctl.Text),
               ViewNamesTitles.MSGBOX_InputValidationError);
            msgbox.ShowDialog();
        }

        private void DecimalUpDown_InputValidationErrorInteger(object sender, InputValidationErrorEventArgs e)
        {
            DecimalUpDown ctl = (DecimalUpDown)sender;

            MessageBox msgbox = new MessageBox(string.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidInteger, ctl.Tag, ctl.Text),
               ViewNamesTitles.MSGBOX_InputValidationError);
            msgbox.ShowDialog();
        }

        private void IntegerUpDown_InputValidationErrorInteger(object sender, InputValidationErrorEventArgs e)
        {
            IntegerUpDown ctl = (IntegerUpDown)sender;

            MessageBox msgbox = new MessageBox(string.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidInteger, ctl.Tag, ctl.Text),
               ViewNamesTitles.MSGBOX_InputValidationError);
            msgbox.ShowDialog();
        }
        #endregion

        private void OnCancelChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // DataContext must implement IPlaceModifyTradeViewModel; another type throws on the
            // cast and a null context fails on the call.
            IPlaceModifyTradeViewModel dtx = (IPlaceModifyTradeViewModel)this.DataContext;

            // No checked value is passed, so the view model is only told that a toggle happened.
            dtx.OnAutoCancelToggled();
        }

        #endregion
    }
}
