/*
 * Builds the per-instrument default order settings shown in a dialog and saves them back to the
 * user settings. InitializeItems merges the stored settings with every viewable instrument from
 * the data provider, raising stop-loss and take-profit pips to the instrument minimum and filling
 * gaps with the initial lot size and slippage. The result is sorted by display name. On OK the
 * entries are validated for empty lot-size and slippage text; if valid, every item's lot size is
 * normalised to its display format and the whole list is stored as one dictionary keyed by symbol;
 * otherwise a message box is shown and the dialog stays open.
 */
namespace GALNOTIA.ViewModels.UserSettings
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using GALNOTIA.Common;
    using GALNOTIA.Common.Classes;
    using GALNOTIA.Common.Enums;
    using GALNOTIA.Common.Log;
    using GALNOTIA.Interfaces.UserCode;
    using GALNOTIA.ViewModelInterfaces;
    using zaldeMex.Languages;
    using zaldeMex.Settings;
    using ValidationMessages = zaldeMex.Languages.ValidationMessages;

    #endregion

    /// <summary>
    /// The view model for the contract default settings dialog.
    /// </summary>
    public class ContractDefaultSettingsViewModel : mFViewModelBase, IContractDefaultLotSizeViewModel, IDialogDecisionSupport, IDialogSupport
    {
        private ContractSetting selectedItem;

        /// <summary>
        /// Plain setter with no change notification, so code that assigns this property does not
        /// update bound views.
        /// </summary>
        public ContractSetting SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                this.selectedItem = value;
            }
        }

        public ObservableCollection<ContractSetting> Items { get; set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ContractDefaultSettingsViewModel(ICore core) : base(core, int.MaxValue)
        {
            this.InitializeItems();
            this.OkCommand = new RelayCommand(this.OnOk);
            this.CancelCommand = new RelayCommand(this.OnCancel);
            this.StartCountdown();
        }

        /// <summary>
        /// A null or empty message means valid; only then are values saved and the dialog closed
        /// with a positive result.
        /// </summary>
        private void OnOk()
        {
            Logger.Debug(StringHelper.DEBUG_METHOD_CALLED);

            var failMessage = this.GetValidationMessage();
            if (string.IsNullOrEmpty(failMessage))
            {
                this.SaveDefaultValues();
                this.DialogResult = true;
            }
            else
            {
                // The dialog result is left unchanged here, so the dialog stays open for the user
                // to correct the input.
                MessageDialogViewModel.DisplayMessage(
                    this._core,
                    ViewNamesTitles.MSGBOX_InputValidationError,
                    failMessage,
                    MessageBoxButtonEnum.Ok);
            }
        }

        private void OnCancel()
        {
            Logger.Debug(StringHelper.DEBUG_METHOD_CALLED);
            this.DialogResult = false;
        }

        private void InitializeItems()
        {
            var items = new List<ContractSetting>();
            var contractSettings = this._core.UserSettings.GetContractDefaultSettingsDictionary();
            // A missing stored dictionary is treated as empty, so every viewable instrument is
            // then added by the second loop with initial values.
            if (contractSettings == null)
            {
                contractSettings = new Dictionary<string, ContractSetting>();
            }
            foreach (var keyValuePair in contractSettings)
            {
                var inst = this._core.DataProvider.GetInstrumentBySymbol(keyValuePair.Key);
                // Stored entries whose symbol has no instrument or is not viewable are dropped, so
                // they are also missing from the dictionary saved on OK.
                if(inst == null || !inst.AllowView)
                    continue;
                // The larger of the two order-pip values is the floor. With OrderPips 3 and
                // OrderPipsAsk 5, minPips is 5, so a stored SL of 2 becomes 5 while a stored TP of
                // 8 stays 8.
                int minPips = Math.Max(inst.OrderPips, inst.OrderPipsAsk);
                var item = new ContractSetting
                {
                    Symbol = keyValuePair.Key,
                    DisplayName = inst.DisplayName,
                    LotSize = keyValuePair.Value.LotSize,
                    Slippage = keyValuePair.Value.Slippage,
                    SLOrderPips = keyValuePair.Value.SLOrderPips > minPips ? keyValuePair.Value.SLOrderPips : minPips,
                    TPOrderPips =
                        keyValuePair.Value.TPOrderPips > minPips ? keyValuePair.Value.TPOrderPips : minPips,
                    LotStringFormat = Util.GetUpDownStringFormatForValue(inst.IncrementalTradeLot),
                    MinLot = inst.MinTradeLot,
                    StepLot = inst.IncrementalTradeLot,
                    MinOrderPips = minPips
                };
                // Text copies use the current culture's number format and are the fields checked
                // by GetValidationMessage.
                item.LotSizeText = item.LotSize.ToString();
                item.SlippageText = item.Slippage.ToString();
                item.TPOrderPipsText = item.TPOrderPips.ToString();
                item.SLOrderPipsText = item.SLOrderPips.ToString();
                items.Add(item);
            }

            // Add the rest instruments
            foreach (var inst in this._core.DataProvider.Instruments)
            {
                if(!inst.AllowView)
                    continue;
                // Each viewable symbol ends up once in the list: stored keys are already unique,
                // and this check skips symbols added from storage.
                if (!items.Any(item => item.Symbol == inst.Symbol))
                {
                    int minPips = Math.Max(inst.OrderPips, inst.OrderPipsAsk);
                    var item = new ContractSetting
                    {
                        Symbol = inst.Symbol,
                        DisplayName = inst.DisplayName,
                        LotSize = this._core.UserSettings.InitialLotSize,
                        Slippage = this._core.UserSettings.InitialSlippage,
                        SLOrderPips = minPips,
                        TPOrderPips = minPips,
                        LotStringFormat = Util.GetUpDownStringFormatForValue(inst.IncrementalTradeLot),
                        MinLot = inst.MinTradeLot,
                        StepLot = inst.IncrementalTradeLot,
                        MinOrderPips = minPips
                    };
                    item.LotSizeText = item.LotSize.ToString();
                    item.SlippageText = item.Slippage.ToString();
                    item.TPOrderPipsText = item.TPOrderPips.ToString();
                    item.SLOrderPipsText = item.SLOrderPips.ToString();
                    items.Add(item);
                }
            }
            // Sorting by display name sets the order the dialog shows; the saved dictionary is
            // keyed by symbol, so order does not matter there.
            this.Items = new ObservableCollection<ContractSetting>(items.OrderBy(c=>c.DisplayName).ToList());
        }

        private void SaveDefaultValues()
        {
            var contractSettings = new Dictionary<string, ContractSetting>();
            foreach (var item in this.Items)
            {
                // Formatting with the item's lot format and parsing back rounds the lot size to
                // the precision that format displays; both steps use the current culture.
                var lotSize = decimal.Parse(item.LotSize.ToString(item.LotStringFormat));
                item.LotSize = lotSize;
                // Add would throw on a repeated symbol; InitializeItems keeps symbols unique, and
                // the same item objects are stored, not copies.
                contractSettings.Add(item.Symbol, item);
            }
            this._core.UserSettings.SaveContractDefaultSettingsDictionary(contractSettings);
        }

        /// <summary>
        /// Each check adds its message at most once, because the loop stops at the first empty
        /// entry, so the result has zero, one or two lines.
        /// </summary>
        private string GetValidationMessage()
        {
            var sb = new StringBuilder();

            foreach (var item in this.Items)
            {
                if (string.IsNullOrEmpty(item.LotSizeText))
                {
                    sb.AppendLine(ValidationMessages.USDV_LotSizeIsEmpty);
                    break;
                }
            }

            foreach (var item in this.Items)
            {
                if (string.IsNullOrEmpty(item.SlippageText))
                {
                    sb.AppendLine(ValidationMessages.USDV_SlippageIsEmpty);
                    break;
                }
            }
            if (sb.Length > 0)
            {
                return sb.ToString();
            }
            // Returning null rather than an empty string still reads as valid to the IsNullOrEmpty
            // check in OnOk.
            return null;
        }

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
