/*
 * Code-behind that screens typing into the view's DoubleUpDown controls: characters that fail the
 * number-or-dot check are dropped, and text the control still cannot parse is reported in a modal
 * dialog.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using GALNOTIA.Common;
using GALNOTIA.Views.Properties;
using zaldeMex.Languages;
using Xceed.Wpf.Toolkit.Core.Input;

namespace GALNOTIA.Views
{
    /// <summary>
    /// EditPriceAlertView.
    /// </summary>
    public partial class EditPriceAlertView
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="EditPriceAlertView" /> class.
        /// </summary>
        public EditPriceAlertView()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Methods (2)

        // Private Methods (2) 

        private void DoubleUpDown_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled stops the rejected text from reaching the control.
            e.Handled = !Util.IsNumbernOrDotChar(e.Text);
        }

        private void DoubleUpDown_InputValidationError(object sender, InputValidationErrorEventArgs e)
        {
            // The control's Tag fills the first format slot and its rejected Text the second; the
            // cast throws if the handler is attached to any other kind of sender.
            var duo = (Xceed.Wpf.Toolkit.DoubleUpDown)sender;
            new MessageBox(string.Format(Properties.Resources.TWV_MSG_InvalidNumber, duo.Tag, duo.Text),
                ViewNamesTitles.MSGBOX_InputValidationError).ShowDialog();
        }
        #endregion Methods
    }
}
