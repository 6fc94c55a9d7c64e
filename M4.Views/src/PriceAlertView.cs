/*
 * Code-behind that filters keyboard input for the view's DoubleUpDown controls: typed text is
 * blocked unless the number-or-dot check accepts it, and a parse failure the control raises is
 * shown in a modal message.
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
    /// PriceAlertView.
    /// </summary>
    public partial class PriceAlertView
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceAlertView" /> class.
        /// </summary>
        public PriceAlertView()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Methods (2)

        // Private Methods (2) 

        private void DoubleUpDown_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // A handled preview event never reaches the control, so text the check rejects is
            // discarded.
            e.Handled = !Util.IsNumbernOrDotChar(e.Text);
        }
        private void DoubleUpDown_InputValidationError(object sender, InputValidationErrorEventArgs e)
        {
            // The sender must be a DoubleUpDown or the cast throws; its Tag and current Text fill
            // the two format slots of the message.
            var duo = (Xceed.Wpf.Toolkit.DoubleUpDown)sender;
            new MessageBox(string.Format(Properties.Resources.TWV_MSG_InvalidNumber, duo.Tag, duo.Text),
                ViewNamesTitles.MSGBOX_InputValidationError).ShowDialog();
        }

        #endregion Methods
    }
}
