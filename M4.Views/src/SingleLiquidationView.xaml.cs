/*
 * Code-behind for two windows, SingleLiquidationView and MultipleLiquidationView, each of which
 * loads its markup in the constructor. Their handlers filter typed text before it reaches an input
 * box and report values that the Xceed up-down controls reject. The filters run in WPF's tunneling
 * preview phase, so setting Handled stops the text before the target control receives it. The
 * validation handlers cast the sender back to a concrete control type, so the markup must attach
 * each handler only to that control type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALNOTIA.Common;
using GALNOTIA.ViewModelInterfaces;
using Xceed.Wpf.Toolkit;
using System.Diagnostics.CodeAnalysis;
using GALNOTIA.Interfaces;
using zaldeMex.Languages;

namespace GALNOTIA.Views
{
    public partial class SingleLiquidationView : Window
    {
        public SingleLiquidationView()
        {
            this.InitializeComponent();
        }

        #region Restrict Numeric Input
        /// <summary>
        /// The Util predicate receives the whole composed text of the event. When it returns false,
        /// Handled becomes true and the text is not inserted into the box.
        /// </summary>
        private void NumberOrDotInput_PreviewTextInput(object sender, TextCompositionEventArgs e) { e.Handled = !GALNOTIA.Common.Util.IsNumbernOrDotChar(e.Text); }
        private void NumberInput_PreviewTextInput(object sender, TextCompositionEventArgs e) { e.Handled = !GALNOTIA.Common.Util.IsNumberChar(e.Text); }
        /// <summary>
        /// The signed variants call different Util predicates. Which filter the markup attaches to
        /// a field decides which characters that field accepts.
        /// </summary>
        private void SignedNumberOrDotInput_PreviewTextInput(object sender, TextCompositionEventArgs e) { e.Handled = !GALNOTIA.Common.Util.IsSignedNumbernOrDotChar(e.Text); }
        private void SignedNumberInput_PreviewTextInput(object sender, TextCompositionEventArgs e) { e.Handled = !GALNOTIA.Common.Util.IsSignedNumberChar(e.Text); }
        #endregion Restrict Numeric Input

        #region Input Validation Error
        /// <summary>
        /// Casting the sender to DoubleUpDown throws InvalidCastException if this handler is
        /// attached to any other control type.
        /// </summary>
        private void DoubleUpDown_InvalidNumber(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            var upDown = (DoubleUpDown)sender;
            // The control's Tag and its rejected Text are passed as format arguments 0 and 1 of
            // the resource message. ShowDialog blocks until the user closes the box.
            var m = new MessageBox(string.Format(Views.Properties.Resources.TWV_MSG_InvalidNumber, upDown.Tag, upDown.Text), ViewNamesTitles.MSGBOX_InputValidationError);
            m.ShowDialog();
        }

        private void DecimalUpDown_InvalidNumber(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            var upDown = (DecimalUpDown)sender;
            var m = new MessageBox(string.Format(Views.Properties.Resources.TWV_MSG_InvalidNumber, upDown.Tag, upDown.Text), ViewNamesTitles.MSGBOX_InputValidationError);
            m.ShowDialog();
        }

        /// <summary>
        /// Same flow as the number handlers, but it shows the integer message resource instead of
        /// the number one.
        /// </summary>
        private void DoubleUpDown_InvalidInteger(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            var upDown = (DoubleUpDown)sender;
            var m = new MessageBox(string.Format(Views.Properties.Resources.TWV_MSG_InvalidInteger, upDown.Tag, upDown.Text), ViewNamesTitles.MSGBOX_InputValidationError);
            m.ShowDialog();
        }

        private void DecimalUpDown_InvalidInteger(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            var upDown = (DecimalUpDown)sender;
            var m = new MessageBox(string.Format(Views.Properties.Resources.TWV_MSG_InvalidInteger, upDown.Tag, upDown.Text), ViewNamesTitles.MSGBOX_InputValidationError);
            m.ShowDialog();
        }

        /// <summary>
        /// Same integer-message flow, with an IntegerUpDown as the only cast target that works.
        /// </summary>
        private void IntegerUpDown_InvalidInteger(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            var upDown = (IntegerUpDown)sender;
            var m = new MessageBox(string.Format(Views.Properties.Resources.TWV_MSG_InvalidInteger, upDown.Tag, upDown.Text), ViewNamesTitles.MSGBOX_InputValidationError);
            m.ShowDialog();
        }
        #endregion Input Validation Error
    }

    public partial class MultipleLiquidationView : Window
    {
        /// <summary>
        /// This second window repeats the unsigned filters and the number-message handlers but has
        /// no signed filters and no integer-message handlers.
        /// </summary>
        public MultipleLiquidationView()
        {
            this.InitializeComponent();
        }

        #region Restrict Numeric Input
        /// <summary>
        /// This filter works the same as the one in SingleLiquidationView; the two copies must be
        /// changed together to keep the windows consistent.
        /// </summary>
        private void NumberOrDotInput_PreviewTextInput(object sender, TextCompositionEventArgs e) { e.Handled = !GALNOTIA.Common.Util.IsNumbernOrDotChar(e.Text); }
        private void NumberInput_PreviewTextInput(object sender, TextCompositionEventArgs e) { e.Handled = !GALNOTIA.Common.Util.IsNumberChar(e.Text); }
        #endregion
        #region Input Validation Error
        private void DoubleUpDown_InvalidNumber(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            var upDown = (DoubleUpDown)sender;
            var m = new MessageBox(string.Format(Views.Properties.Resources.TWV_MSG_InvalidNumber, upDown.Tag, upDown.Text), ViewNamesTitles.MSGBOX_InputValidationError);
            m.ShowDialog();
        }

        private void DecimalUpDown_InvalidNumber(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            var upDown = (DecimalUpDown)sender;
            var m = new MessageBox(string.Format(Views.Properties.Resources.TWV_MSG_InvalidNumber, upDown.Tag, upDown.Text), ViewNamesTitles.MSGBOX_InputValidationError);
            m.ShowDialog();
        }

        /// <summary>
        /// In this window an IntegerUpDown failure shows the number message, while
        /// SingleLiquidationView shows the integer message for the same control type.
        /// </summary>
        private void IntegerUpDown_InvalidNumber(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            var upDown = (IntegerUpDown)sender;
            var m = new MessageBox(string.Format(Views.Properties.Resources.TWV_MSG_InvalidNumber, upDown.Tag, upDown.Text), ViewNamesTitles.MSGBOX_InputValidationError);
            m.ShowDialog();
        }
        #endregion
    }
}
