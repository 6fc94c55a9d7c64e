/*
 * Code-behind for the deposit window. It filters keystrokes in the amount and numeric fields, and
 * it shows a modal message when an Xceed up-down control rejects its text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALNOTIA.Common;

namespace GALNOTIA.Views
{
    /// <summary>
    /// Interaction logic for DepositView.xaml
    /// </summary>
    public partial class DepositView : Window
    {
        public DepositView()
        {
            // Runs before InitializeComponent so the language it sets is in effect when the XAML
            // content is built.
            Util.ChangeLanguage();
            InitializeComponent();
        }
        void amtBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled in the preview stage stops the typed text from reaching
            // the box; the amount box also accepts a dot, unlike the up-down boxes below.
            e.Handled = !Util.IsNumbernOrDotChar(e.Text);
        }

        private void DoubleUpDown_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !Util.IsNumberChar(e.Text);
        }

        private void DoubleUpDown_InputValidationError(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            // Casting to DoubleUpDown ties this handler to that control type. The message is
            // filled with the control's Tag and its current Text, and ShowDialog blocks until the
            // user closes it; the Decimal and Integer handlers follow the same pattern.
            Xceed.Wpf.Toolkit.DoubleUpDown obj = (Xceed.Wpf.Toolkit.DoubleUpDown)sender;

            GALNOTIA.Views.MessageBox mb = new MessageBox(String.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidNumber, obj.Tag, obj.Text), zaldeMex.Languages.ViewNamesTitles.MSGBOX_InputValidationError);
            mb.ShowDialog();
        }

        private void DecimalUpDown_InputValidationError(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            Xceed.Wpf.Toolkit.DecimalUpDown obj = (Xceed.Wpf.Toolkit.DecimalUpDown)sender;

            GALNOTIA.Views.MessageBox mb = new MessageBox(String.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidNumber, obj.Tag, obj.Text), zaldeMex.Languages.ViewNamesTitles.MSGBOX_InputValidationError);
            mb.ShowDialog();
        }

        private void IntegerUpDown_InputValidationError(object sender, Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs e)
        {
            Xceed.Wpf.Toolkit.IntegerUpDown obj = (Xceed.Wpf.Toolkit.IntegerUpDown)sender;

            GALNOTIA.Views.MessageBox mb = new MessageBox(String.Format(GALNOTIA.Views.Properties.Resources.TWV_MSG_InvalidNumber, obj.Tag, obj.Text), zaldeMex.Languages.ViewNamesTitles.MSGBOX_InputValidationError);
            mb.ShowDialog();
        }
    }
}
