namespace GALNOTIA.Views.Properties {
    public partial class Resources {
        
        public static string DWV_Amount {
            get {
                return ResourceManager.GetString("DWV_Amount", resourceCulture);
            }
        }
        
        public static string DWV_BankAccount {
            get {
                return ResourceManager.GetString("DWV_BankAccount", resourceCulture);
            }
        }
        
        public static string DWV_Deposit {
            get {
                return ResourceManager.GetString("DWV_Deposit", resourceCulture);
            }
        }
        
        public static string DWV_Type {
            get {
                return ResourceManager.GetString("DWV_Type", resourceCulture);
            }
        }
        
        public static string DWV_Withdrawal {
            get {
                return ResourceManager.GetString("DWV_Withdrawal", resourceCulture);
            }
        }
        
        public static string TWV_dealRange_tilde {
            get {
                return ResourceManager.GetString("TWV_dealRange_tilde", resourceCulture);
            }
        }
        
        public static string TWV_LBL_Down {
            get {
                return ResourceManager.GetString("TWV_LBL_Down", resourceCulture);
            }
        }
        
        public static string TWV_LBL_Up {
            get {
                return ResourceManager.GetString("TWV_LBL_Up", resourceCulture);
            }
        }
    }
}
