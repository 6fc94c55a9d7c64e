/*
 * Builds the table that links each view model type to the window or view type shown for it.
 * App.OnStartup installs one instance as core.ViewFactory before the first dialog is displayed.
 * The constructor makes one Register call per pair, and each call appends a ResolveItem to the
 * ViewModelToView collection inherited from ViewFactoryBase. A view model with no entry here has
 * no view in this table, so a new dialog needs its own Register line.
 */
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModels;
using GALNOTIA.ViewModels.UserSettings;
using GALNOTIA.ViewModels.Wizard;
using GALNOTIA.Views;
using GALNOTIA.Views.Chart;
using GALNOTIA.Views.CodeEditor;
using GALNOTIA.Views.UserSettings;
using GALNOTIA.Views.Wizard;

namespace ViewFactories
{
    /// <summary>
    /// Registers the view that belongs to each view model of the application.
    /// </summary>
    internal class DefaultViewFactory : ViewFactoryBase
    {
        /// <summary>
        /// Registration happens only in the constructor, in a fixed order. This constructor does no
        /// check for a view model type that is already registered, so each Register call simply
        /// adds one more entry.
        /// </summary>
        public DefaultViewFactory()
        {
            Register(typeof(AboutViewModel), typeof(AboutView));
            Register(typeof(LoginViewModel), typeof(LoginView));
            Register(typeof(ChangePasswordViewModel), typeof(ChangePasswordView));
            Register(typeof(ResetPasswordViewModel), typeof(ResetPasswordView));
            Register(typeof(StatementQueryViewModel), typeof(StatementQueryView));
            Register(typeof(StatementViewModel), typeof(StatementView));
            Register(typeof(NewsDetailsViewModel), typeof(NewsDetailsView));
            Register(typeof(AnnouncementDetailsViewModel), typeof(AnnouncementDetailsView));
            Register(typeof(ConnectionLostViewModel), typeof(ConnectionLostView));
            Register(typeof(ConfirmationDialogViewModel), typeof(ConfirmationDialogView));
            Register(typeof(DisclaimersDialogViewModel), typeof(DisclaimersDialogView));
            Register(typeof(AppInitCheckingViewModel), typeof(AppInitCheckingView));
            Register(typeof(SystemMessageDialogViewModel), typeof(SystemMessageDialogView));
            Register(typeof(SystemMessagesDialogViewModel), typeof(SystemMessagesDialogView));
            Register(typeof(MessageDialogViewModel), typeof(MessageDialogView));
            Register(typeof(ChartSelectionViewModel), typeof(ChartSelectionView));
            Register(typeof(ChartSettingsViewModel), typeof(ChartSettingsView));
            Register(typeof(PlaceModifyTradeViewModel), typeof(PlaceModifyTradeView));
            Register(typeof(SingleLiquidationViewModel), typeof(SingleLiquidationView));
            Register(typeof(MultipleLiquidationViewModel), typeof(MultipleLiquidationView));
            Register(typeof(ContractLiquidationViewModel), typeof(ContractLiquidationView));
            Register(typeof(PriceStyleViewModel), typeof(PriceStyleView));
            Register(typeof(CodeEditorWindowViewModel), typeof(CodeEditorWindowView));
            Register(typeof(SettingsViewModel), typeof(SettingsView));
            Register(typeof(WaitingViewModel), typeof(WaitingView));
            // Closed generic types such as ObjectsListViewModel<IIndicator> and
            // ObjectsListViewModel<IExpertAdvisor> are distinct Type objects. That lets the one
            // generic view model map to three different list views according to its type argument.
            Register(typeof(ObjectsListViewModel<IIndicator>), typeof(IndicatorsListView));
            Register(typeof(ObjectsListViewModel<IExpertAdvisor>), typeof(ExpertAdvisorsListView));
            Register(typeof(ObjectsListViewModel<GALNOTIA.Chart.ChartDrawings.ChartObject>), typeof(ChartObjectsListView));
            Register(typeof(WizardViewModel), typeof(WizardWindowView));
            Register(typeof(EditCodeViewModel), typeof(EditCodeView));
            Register(typeof(EditGlobalVariablesViewModel), typeof(EditGlobalVariablesView));
            Register(typeof(AlertViewModel), typeof(AlertView));
            Register(typeof(SelectDatafeedViewModel), typeof(SelectDatafeedView));
            Register(typeof(AddDropListViewModel), typeof(AddDropListView));
            Register(typeof(ContractDefaultSettingsViewModel), typeof(ContractDefaultSettingsView));
            Register(typeof(ChangePriceThemeViewModel), typeof(ChangePriceThemeView));
            Register(typeof(SessionDialogViewModel), typeof(SessionDialogView));
            Register(typeof(OTPasswordViewModel), typeof(OTPasswordView));
            Register(typeof(IdentityCheckViewModel), typeof(IdentityCheckView));
            Register(typeof(DepositViewModel), typeof(DepositView));
            Register(typeof(CalculatorQueryViewModel), typeof(CalculatorQueryView));
            Register(typeof(CalculatorViewModel), typeof(CalculatorView));
            Register(typeof(EventSoundSettingsViewModel), typeof(EventSoundSettingsView));
            Register(typeof(PriceAlertViewModel), typeof(PriceAlertView));
            Register(typeof(EditPriceAlertViewModel), typeof(EditPriceAlertView));
            Register(typeof(SystemWebViewModel), typeof(SystemWebView));
            Register(typeof(ChartCompareSelectionViewModel), typeof(ChartCompareSelectionView));
            Register(typeof(FastTradingDialogViewModel), typeof(FastTradingDialogView));
            Register(typeof(FastTradingCancelDialogViewModel), typeof(FastTradingCancelDialogView));
        }

        /// <summary>
        /// A static method can only reach static members, so ViewModelToView is a static member of
        /// the base class. Its entries are therefore shared by every factory instance, and
        /// constructing a second DefaultViewFactory appends the whole list again.
        /// </summary>
        private static void Register(System.Type viewModelType, System.Type viewType)
        {
            // The middle ResolveItem argument is always null for these registrations. Only the
            // view model type and the view type are supplied.
            ViewModelToView.Add(new ResolveItem(viewModelType, null, viewType));
        }
    }
}
