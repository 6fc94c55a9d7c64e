/*
 * Fills the mapping table inherited from ViewFactoryBase, pairing each view model type with the
 * view type meant to display it. App.OnStartup gives a new instance to the core's ViewFactory
 * before it shows AppInitCheckingViewModel and DisclaimersDialogViewModel through
 * DisplayViewAndWait. Both of those pairs are registered here, so the table is complete once the
 * constructor returns, with no later registration step.
 */
using GALNOTIA.MVVM;
using GALNOTIA.ViewModels;
using GALNOTIA.Views;


namespace ViewFactories
{
  /// <summary>
  /// Internal by default, so only code in this assembly can create it; the whole mapping lives in
  /// the constructor.
  /// </summary>
  class ViewFactory : ViewFactoryBase
  {
    public ViewFactory()
    {
      // Every entry passes null as its second argument and names a concrete view type; a view
      // model type with no entry here has no pairing in this table, so a new dialog needs its own
      // line.
      ViewModelToView.Add(new ResolveItem(typeof(AboutViewModel), null, typeof(AboutView)));
      ViewModelToView.Add(new ResolveItem(typeof(LoginViewModel), null, typeof(LoginView)));
      ViewModelToView.Add(new ResolveItem(typeof(ChangePasswordViewModel), null, typeof(ChangePasswordView)));
      ViewModelToView.Add(new ResolveItem(typeof(ResetPasswordViewModel), null, typeof(ResetPasswordView)));

      ViewModelToView.Add(new ResolveItem(typeof(StatementQueryViewModel), null, typeof(StatementQueryView)));
      ViewModelToView.Add(new ResolveItem(typeof(StatementViewModel), null, typeof(StatementView)));
      ViewModelToView.Add(new ResolveItem(typeof(NewsDetailsViewModel), null, typeof(NewsDetailsView)));
      ViewModelToView.Add(new ResolveItem(typeof(AnnouncementDetailsViewModel), null, typeof(AnnouncementDetailsView)));
      ViewModelToView.Add(new ResolveItem(typeof(ConnectionLostViewModel), null, typeof(ConnectionLostView)));
      ViewModelToView.Add(new ResolveItem(typeof(ConfirmationDialogViewModel), null, typeof(ConfirmationDialogView)));
      // App.OnStartup shows this pair only when the stored disclaimer version differs from the
      // running version and the disclaimer flag is on.
      ViewModelToView.Add(new ResolveItem(typeof(DisclaimersDialogViewModel), null, typeof(DisclaimersDialogView)));
      // App.OnStartup shows this pair before the color theme, disclaimer and main window; a false
      // or null result from it shuts the application down.
      ViewModelToView.Add(new ResolveItem(typeof(AppInitCheckingViewModel), null, typeof(AppInitCheckingView)));
      ViewModelToView.Add(new ResolveItem(typeof(SystemMessageDialogViewModel), null, typeof(SystemMessageDialogView)));
      // App.OnStartup uses MessageDialogViewModel.DisplayMessage to report a failure while
      // building the deposit and withdrawal links.
      ViewModelToView.Add(new ResolveItem(typeof(MessageDialogViewModel), null, typeof(MessageDialogView))); 

      // The chart views come from the GALNOTIA.Views.Chart namespace, unlike the dialogs above.
      ViewModelToView.Add(new ResolveItem(typeof(ChartSelectionViewModel), null, typeof(GALNOTIA.Views.Chart.ChartSelectionView)));
      ViewModelToView.Add(new ResolveItem(typeof(ChartSettingsViewModel), null, typeof(GALNOTIA.Views.Chart.ChartSettingsView)));
      ViewModelToView.Add(new ResolveItem(typeof(PlaceModifyTradeViewModel), null, typeof(PlaceModifyTradeView)));
      ViewModelToView.Add(new ResolveItem(typeof(SingleLiquidationViewModel), null, typeof(SingleLiquidationView)));
      ViewModelToView.Add(new ResolveItem(typeof(MultipleLiquidationViewModel), null, typeof(MultipleLiquidationView)));
      ViewModelToView.Add(new ResolveItem(typeof(PriceStyleViewModel), null, typeof(GALNOTIA.Views.Chart.PriceStyleView)));

      ViewModelToView.Add(new ResolveItem(typeof(CodeEditorWindowViewModel), null, typeof(GALNOTIA.Views.CodeEditor.CodeEditorWindowView)));
      ViewModelToView.Add(new ResolveItem(typeof(SettingsViewModel), null, typeof(SettingsView)));
      ViewModelToView.Add(new ResolveItem(typeof(WaitingViewModel), null, typeof(WaitingView)));
      // Each closed generic form is a distinct Type, so these three ObjectsListViewModel entries
      // keep separate pairings for indicators, expert advisors and chart objects even though they
      // share one view model class.
      ViewModelToView.Add(new ResolveItem(typeof(ObjectsListViewModel<GALNOTIA.Interfaces.UserCode.IIndicator>), null, typeof(IndicatorsListView)));
      ViewModelToView.Add(new ResolveItem(typeof(ObjectsListViewModel<GALNOTIA.Interfaces.UserCode.IExpertAdvisor>), null, typeof(ExpertAdvisorsListView)));
      ViewModelToView.Add(new ResolveItem(typeof(ObjectsListViewModel<GALNOTIA.Chart.ChartDrawings.ChartObject>), null, typeof(ChartObjectsListView)));
      ViewModelToView.Add(new ResolveItem(typeof(GALNOTIA.ViewModels.Wizard.WizardViewModel), null, typeof(GALNOTIA.Views.Wizard.WizardWindowView)));
      ViewModelToView.Add(new ResolveItem(typeof(EditCodeViewModel), null, typeof(EditCodeView))); 
      ViewModelToView.Add(new ResolveItem(typeof(EditGlobalVariablesViewModel), null, typeof(EditGlobalVariablesView))); 
      ViewModelToView.Add(new ResolveItem(typeof(AlertViewModel), null, typeof(AlertView)));
      ViewModelToView.Add(new ResolveItem(typeof(SelectDatafeedViewModel), null, typeof(SelectDatafeedView))); 
      ViewModelToView.Add(new ResolveItem(typeof(AddDropListViewModel), null, typeof(AddDropListView)));
      ViewModelToView.Add(new ResolveItem(typeof(GALNOTIA.ViewModels.UserSettings.ContractDefaultSettingsViewModel), null, typeof(GALNOTIA.Views.UserSettings.ContractDefaultSettingsView)));
      ViewModelToView.Add(new ResolveItem(typeof(GALNOTIA.ViewModels.UserSettings.ChangePriceThemeViewModel), null, typeof(GALNOTIA.Views.UserSettings.ChangePriceThemeView)));

      ViewModelToView.Add(new ResolveItem(typeof(SessionDialogViewModel), null, typeof(SessionDialogView)));
      ViewModelToView.Add(new ResolveItem(typeof(OTPasswordViewModel), null, typeof(OTPasswordView)));
      ViewModelToView.Add(new ResolveItem(typeof(IdentityCheckViewModel), null, typeof(IdentityCheckView)));
      ViewModelToView.Add(new ResolveItem(typeof(DepositViewModel), null, typeof(DepositView)));

      ViewModelToView.Add(new ResolveItem(typeof(CalculatorQueryViewModel), null, typeof(CalculatorQueryView)));
      ViewModelToView.Add(new ResolveItem(typeof(CalculatorViewModel), null, typeof(CalculatorView)));

    }
  }
}
