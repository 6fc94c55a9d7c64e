using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using AvalonWizard.Mvvm;

namespace GALNOTIA.Views.Wizard
{
    /// <summary>
    /// Hosts the code wizard: shows one page at a time and moves through them with Back, Next and
    /// Finish. Next commits the page and goes to its NextPage, or else to the page after it;
    /// Finish commits the page, closes the dialog with true and runs the bound FinishedCommand.
    /// </summary>
    public partial class WizardWindowView : Window
    {
        private readonly Stack<int> _history = new Stack<int>();

        public WizardWindowView()
        {
            InitializeComponent();
        }

        private IWizardPageViewModel CurrentPage
        {
            get { return PagesControl.SelectedItem as IWizardPageViewModel; }
        }

        private static void Execute(ICommand command)
        {
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            if (_history.Count == 0)
                return;
            Execute(CurrentPage?.RollbackCommand);
            PagesControl.SelectedIndex = _history.Pop();
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            IWizardPageViewModel page = CurrentPage;
            if (page == null || !page.AllowNext)
                return;
            Execute(page.CommitCommand);
            int next = page.NextPage != null ? PagesControl.Items.IndexOf(page.NextPage) : PagesControl.SelectedIndex + 1;
            if (next < 0 || next >= PagesControl.Items.Count)
                return;
            _history.Push(PagesControl.SelectedIndex);
            PagesControl.SelectedIndex = next;
            Execute((PagesControl.SelectedItem as IWizardPageViewModel)?.InitializeCommand);
        }

        private void Finish_Click(object sender, RoutedEventArgs e)
        {
            IWizardPageViewModel page = CurrentPage;
            if (page != null)
                Execute(page.CommitCommand);
            DialogResult = true;
        }
    }
}
