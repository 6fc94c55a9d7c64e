/*
 * Lets the user pick one of two price themes in a dialog and write the choice into the core
 * settings. The constructor builds the two theme options and preselects the one matching the
 * stored setting. OK stores the selected key and sets a positive dialog result, while Cancel only
 * sets a negative one. Changing the selection also raises change notifications for the OK-button
 * state and both counters, so views bound to those names refresh together.
 */
namespace GALNOTIA.ViewModels.UserSettings
{
    #region Using

    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using GALNOTIA.Common;
    using GALNOTIA.Common.Log;
    using GALNOTIA.Interfaces.UserCode;
    using GALNOTIA.UserSettings;
    using GALNOTIA.ViewModelInterfaces;
    using zaldeMex.Languages;

    #endregion

    /// <summary>
    /// The view model for the price theme dialog.
    /// </summary>
    public class ChangePriceThemeViewModel : mFViewModelBase, IChangePriceThemeViewModel, IDialogDecisionSupport, IDialogSupport
    {
        /// <summary>
        /// Backing field for SelectedTheme; holds one of the two pairs built in
        /// InitializePriceThemes.
        /// </summary>
        private KeyValuePair<PriceThemeEnum, string> selectedTheme;

        public ObservableCollection<KeyValuePair<PriceThemeEnum, string>> PriceThemes { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public KeyValuePair<PriceThemeEnum, string> SelectedTheme
        {
            get
            {
                return this.selectedTheme;
            }
            set
            {
                // Only the key is compared, so assigning a pair with the same theme but a
                // different label is ignored and raises no notification.
                if (value.Key == this.selectedTheme.Key)
                {
                    return;
                }
                this.selectedTheme = value;
                this.OnPropertyChanged(StringHelper.PROP_NAME_SELECTED_THEME);
            }
        }

        public PriceThemeEnum CurrentPriceTheme
        {
            get
            {
                return this.SelectedTheme.Key;
            }
        }

        /// <summary>
        /// Themes are built first so SelectedTheme already holds the stored theme before the
        /// commands exist and the countdown starts.
        /// </summary>
        public ChangePriceThemeViewModel(ICore core) : base(core, int.MaxValue)
        {
            this.InitializePriceThemes();
            this.OkCommand = new RelayCommand(this.OnOk);
            this.CancelCommand = new RelayCommand(this.CloseView);
            this.StartCountdown();
        }

        /// <summary>
        /// Writes the selected key to the core settings, then marks the dialog as accepted; nothing
        /// here can fail or keep the dialog open.
        /// </summary>
        private void OnOk()
        {
            Logger.Debug(StringHelper.DEBUG_METHOD_CALLED);
            this._core.Settings.PriceTheme = this.SelectedTheme.Key;
            this.SaveTheme();
            this.DialogResult = true;
        }

        /// <summary>
        /// Cancel is bound to this override, so cancelling only sets a negative result and leaves
        /// the settings untouched.
        /// </summary>
        protected override void CloseView()
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Every selection change also raises notifications for the dependent names, so bindings on
        /// the OK-button state and counters are re-read without their own setters.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == StringHelper.PROP_NAME_SELECTED_THEME)
            {
                this.OnPropertyChanged(StringHelper.PROP_NAME_IS_OK_BUTTON_ENABLED);
                this.OnPropertyChanged(StringHelper.PROP_NAME_POSITIVE_COUNTER);
                this.OnPropertyChanged(StringHelper.PROP_NAME_NEGATIVE_COUNTER);
            }
        }

        /// <summary>
        /// Fixed value; it is never changed by the selection, only re-announced when the selection
        /// changes.
        /// </summary>
        public int PositiveCounter
        {
            get
            {
                return 1;
            }
        }

        public int NegativeCounter
        {
            get
            {
                return -1;
            }
        }

        private void InitializePriceThemes()
        {
            var themeOne = new KeyValuePair<PriceThemeEnum, string>(PriceThemeEnum.Theme1, EnumTypeNames.PRICE_THEME_1);
            var themeTwo = new KeyValuePair<PriceThemeEnum, string>(PriceThemeEnum.Theme2, EnumTypeNames.PRICE_THEME_2);

            this.PriceThemes = new ObservableCollection<KeyValuePair<PriceThemeEnum, string>>()
                                   {
                                       themeOne,
                                       themeTwo
                                   };
            // Any stored value other than Theme1 falls through to the second option, so exactly
            // one of the two options is always preselected.
            if (this._core.Settings.PriceTheme == PriceThemeEnum.Theme1)
            {
                this.SelectedTheme = themeOne;
            }
            else
            {
                this.SelectedTheme = themeTwo;
            }
        }

        private void SaveTheme()
        {
            this._core.Settings.PriceTheme = this.SelectedTheme.Key;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base result, so dialog hosts
        /// using the interface see the same value that OnOk and CloseView set.
        /// </summary>
        bool? IDialogSupport.DialogResult
        {
            get
            {
                return base.DialogResult;
            }
            set
            {
                base.DialogResult = value;
            }
        }
    }
}
