/*
 * Holds fixed disclaimer texts in three script variants, plus content loaded from a language
 * resource. It offers OK and Cancel commands that set the inherited DialogResult to true or false,
 * so the caller learns whether the disclaimer was accepted. IsViewMode records whether the dialog
 * was opened only for viewing.
 */
namespace GALNOTIA.ViewModels
{
    using GALNOTIA.MVVM;

    /// <summary>
    /// This viewmodel displays the disclaimer, user needs to accept or decline.
    /// </summary>
    public class DisclaimersDialogViewModel : ViewModelBase
    {
        public DisclaimersDialogViewModel(GALNOTIA.Interfaces.UserCode.ICore core,bool IsViewOnly)
        {
            // The three message strings are literals assigned once here. Their private setters and
            // the absence of change notifications mean they stay as set for the life of the
            // instance.
            DisclaimerMessageEn = "示例公司, 請注意交易各類產品可能帶有不同程度的風險。價格波動大時,客戶可能錄得超出預期的虧損及承受相應的財政風險。客戶應仔細考慮其投資經驗,投資目標及財務狀況,決定進行交易與否。高負債比率的貨幣市場產品均帶有高風險。客戶進行交易前,亦應仔細考慮能否承受這種投資風險。客戶開立賬户前，須仔細閲讀“產品風險披露聲明”。";
            DisclaimerMessageHant = "示例公司, 請注意交易各類產品可能帶有不同程度的風險。價格波動大時,客戶可能錄得超出預期的虧損及承受相應的財政風險。客戶應仔細考慮其投資經驗,投資目標及財務狀況,決定進行交易與否。高負債比率的貨幣市場產品均帶有高風險。客戶進行交易前,亦應仔細考慮能否承受這種投資風險。客戶開立賬户前，須仔細閲讀“產品風險披露聲明”。";
            DisclaimerMessageHans = "示例公司, 请注意交易各类产品可能带有不同程度的风险。价格波动大时,客户可能录得超出预期的亏损及承受相应的财政风险。客户应仔细考虑其投资经验,投资目标及财务状况,决定进行交易与否。高负债比率的外汇市场产品均带有高风险。客户进行交易前,亦应仔细考虑能否承受这种投资风险。客户开立账户前，须仔细阅读“产品风险披露声明”。";
            // DisclaimerContent is the only text with a public setter, so it alone can be replaced
            // later, though no notification is raised when it is.
            DisclaimerContent = zaldeMex.Languages.Properties.Resources.disclaimer;
            // IsViewOnly is copied as is; the view model itself does not change either command's
            // behaviour based on it.
            IsViewMode = IsViewOnly;
            OkCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                DialogResult = true;   
            });

            // Declining yields false, which the caller can tell apart from the true set by
            // OkCommand.
            CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                DialogResult = false;
            });
        }
        private string _disclaimerMessageEn;
        public string DisclaimerMessageEn
        {
            get { return _disclaimerMessageEn; }
            private set { _disclaimerMessageEn = value; }
        }

        private string _disclaimerMessageHant;
        public string DisclaimerMessageHant
        {
            get { return _disclaimerMessageHant; }
            private set { _disclaimerMessageHant = value; }
        }

        private string _disclaimerMessageHans;
        public string DisclaimerMessageHans
        {
            get { return _disclaimerMessageHans; }
            private set { _disclaimerMessageHans = value; }
        }

        private string _disclaimerContent;
        public string DisclaimerContent
        {
            get { return _disclaimerContent; }
            set { _disclaimerContent = value; }
        }

        private bool _isViewMode;
        public bool IsViewMode
        {
            get { return _isViewMode; }
            private set { _isViewMode = value; }
        }


        private System.Windows.Input.ICommand _okCommand;
        public System.Windows.Input.ICommand OkCommand
        {
            get { return _okCommand; }
            private set { _okCommand = value; }
        }


        private System.Windows.Input.ICommand _cancelCommand;
        public System.Windows.Input.ICommand CancelCommand
        {
            get { return _cancelCommand; }
            private set { _cancelCommand = value; }
        }
    }
}
