namespace zaldeMex.Languages {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ValidationMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ValidationMessages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("zaldeMex.Languages.ValidationMessages", typeof(ValidationMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string CHGLSTV_ListEmpty {
            get {
                return ResourceManager.GetString("CHGLSTV_ListEmpty", resourceCulture);
            }
        }
        
        public static string CHGPWDV_ConfirmPasswordInvalid {
            get {
                return ResourceManager.GetString("CHGPWDV_ConfirmPasswordInvalid", resourceCulture);
            }
        }
        
        public static string CHGPWDV_NewPasswordInvalid {
            get {
                return ResourceManager.GetString("CHGPWDV_NewPasswordInvalid", resourceCulture);
            }
        }
        
        public static string CHGPWDV_OldPasswordInvalid {
            get {
                return ResourceManager.GetString("CHGPWDV_OldPasswordInvalid", resourceCulture);
            }
        }
        
        public static string InvalidPasswordLength {
            get {
                return ResourceManager.GetString("InvalidPasswordLength", resourceCulture);
            }
        }
        
        public static string LOGINV_HostEmpty {
            get {
                return ResourceManager.GetString("LOGINV_HostEmpty", resourceCulture);
            }
        }
        
        public static string LOGINV_PasswordEmpty {
            get {
                return ResourceManager.GetString("LOGINV_PasswordEmpty", resourceCulture);
            }
        }
        
        public static string LOGINV_UserNameEmpty {
            get {
                return ResourceManager.GetString("LOGINV_UserNameEmpty", resourceCulture);
            }
        }
        
        public static string LWV_ContractEmpty {
            get {
                return ResourceManager.GetString("LWV_ContractEmpty", resourceCulture);
            }
        }
        
        public static string LWV_InvalidLimitOrderPips {
            get {
                return ResourceManager.GetString("LWV_InvalidLimitOrderPips", resourceCulture);
            }
        }
        
        public static string LWV_InvalidLimitOrderPrice {
            get {
                return ResourceManager.GetString("LWV_InvalidLimitOrderPrice", resourceCulture);
            }
        }
        
        public static string LWV_InvalidLimitOrderProfit {
            get {
                return ResourceManager.GetString("LWV_InvalidLimitOrderProfit", resourceCulture);
            }
        }
        
        public static string LWV_InvalidStopOrderPips {
            get {
                return ResourceManager.GetString("LWV_InvalidStopOrderPips", resourceCulture);
            }
        }
        
        public static string LWV_InvalidStopOrderPrice {
            get {
                return ResourceManager.GetString("LWV_InvalidStopOrderPrice", resourceCulture);
            }
        }
        
        public static string LWV_InvalidStopOrderProfit {
            get {
                return ResourceManager.GetString("LWV_InvalidStopOrderProfit", resourceCulture);
            }
        }
        
        public static string LWV_PositionEmpty {
            get {
                return ResourceManager.GetString("LWV_PositionEmpty", resourceCulture);
            }
        }
        
        public static string OTPV_OTPEmpty {
            get {
                return ResourceManager.GetString("OTPV_OTPEmpty", resourceCulture);
            }
        }
        
        public static string RESPWDV_IDEMailEmpty {
            get {
                return ResourceManager.GetString("RESPWDV_IDEMailEmpty", resourceCulture);
            }
        }
        
        public static string RESPWDV_IDPasportEmpty {
            get {
                return ResourceManager.GetString("RESPWDV_IDPasportEmpty", resourceCulture);
            }
        }
        
        public static string RESPWDV_UserNameEmpty {
            get {
                return ResourceManager.GetString("RESPWDV_UserNameEmpty", resourceCulture);
            }
        }
        
        public static string STV_InvalidDateRange {
            get {
                return ResourceManager.GetString("STV_InvalidDateRange", resourceCulture);
            }
        }
        
        public static string TWV_ContractEmpty {
            get {
                return ResourceManager.GetString("TWV_ContractEmpty", resourceCulture);
            }
        }
        
        public static string TWV_InvalidEntryPrice {
            get {
                return ResourceManager.GetString("TWV_InvalidEntryPrice", resourceCulture);
            }
        }
        
        public static string TWV_InvalidLimitOrderPips {
            get {
                return ResourceManager.GetString("TWV_InvalidLimitOrderPips", resourceCulture);
            }
        }
        
        public static string TWV_InvalidLimitOrderPrice {
            get {
                return ResourceManager.GetString("TWV_InvalidLimitOrderPrice", resourceCulture);
            }
        }
        
        public static string TWV_InvalidLimitOrderProfit {
            get {
                return ResourceManager.GetString("TWV_InvalidLimitOrderProfit", resourceCulture);
            }
        }
        
        public static string TWV_InvalidLotSize {
            get {
                return ResourceManager.GetString("TWV_InvalidLotSize", resourceCulture);
            }
        }
        
        public static string TWV_InvalidSlippage {
            get {
                return ResourceManager.GetString("TWV_InvalidSlippage", resourceCulture);
            }
        }
        
        public static string TWV_InvalidStopOrderPips {
            get {
                return ResourceManager.GetString("TWV_InvalidStopOrderPips", resourceCulture);
            }
        }
        
        public static string TWV_InvalidStopOrderPrice {
            get {
                return ResourceManager.GetString("TWV_InvalidStopOrderPrice", resourceCulture);
            }
        }
        
        public static string TWV_InvalidStopOrderProfit {
            get {
                return ResourceManager.GetString("TWV_InvalidStopOrderProfit", resourceCulture);
            }
        }
        
        public static string TWV_InvalidTrailingStopPips {
            get {
                return ResourceManager.GetString("TWV_InvalidTrailingStopPips", resourceCulture);
            }
        }
        
        public static string USDV_LotSizeIsEmpty {
            get {
                return ResourceManager.GetString("USDV_LotSizeIsEmpty", resourceCulture);
            }
        }
        
        public static string USDV_SlippageIsEmpty {
            get {
                return ResourceManager.GetString("USDV_SlippageIsEmpty", resourceCulture);
            }
        }
        
        public static string WVM_DUPLICATE_SYMBOL {
            get {
                return ResourceManager.GetString("WVM_DUPLICATE_SYMBOL", resourceCulture);
            }
        }
    }
}
