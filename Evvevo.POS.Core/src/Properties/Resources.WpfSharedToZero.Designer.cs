namespace Evvevo.POS.Core.Properties {
    public partial class Resources {
        
        public static string WPF_Shared_OkCancel_OkCaption_Yes {
            get {
                return ResourceManager.GetString("WPF_Shared_OkCancel_OkCaption_Yes", resourceCulture);
            }
        }
        
        public static string WPF_Shared_RenameDialog_Title {
            get {
                return ResourceManager.GetString("WPF_Shared_RenameDialog_Title", resourceCulture);
            }
        }
        
        public static string WPF_Shared_Task_Canceled {
            get {
                return ResourceManager.GetString("WPF_Shared_Task_Canceled", resourceCulture);
            }
        }
        
        public static string WPF_Shared_Task_Canceling {
            get {
                return ResourceManager.GetString("WPF_Shared_Task_Canceling", resourceCulture);
            }
        }
        
        public static string WPF_Shared_Task_Error {
            get {
                return ResourceManager.GetString("WPF_Shared_Task_Error", resourceCulture);
            }
        }
        
        public static string WPF_Shared_Task_InProgress {
            get {
                return ResourceManager.GetString("WPF_Shared_Task_InProgress", resourceCulture);
            }
        }
        
        public static string WPF_Shared_Task_Succeeded {
            get {
                return ResourceManager.GetString("WPF_Shared_Task_Succeeded", resourceCulture);
            }
        }
        
        public static string WriteOffAmount {
            get {
                return ResourceManager.GetString("WriteOffAmount", resourceCulture);
            }
        }
        
        public static string YearBeginWarring {
            get {
                return ResourceManager.GetString("YearBeginWarring", resourceCulture);
            }
        }
        
        public static string Yesterday {
            get {
                return ResourceManager.GetString("Yesterday", resourceCulture);
            }
        }
        
        public static string Yet_To_Add_Items {
            get {
                return ResourceManager.GetString("Yet_To_Add_Items", resourceCulture);
            }
        }
        
        public static string Yet_To_Add_Product {
            get {
                return ResourceManager.GetString("Yet_To_Add_Product", resourceCulture);
            }
        }
        
        public static string You_cannot_use {
            get {
                return ResourceManager.GetString("You_cannot_use", resourceCulture);
            }
        }
        
        public static string Your_Plan_Expired {
            get {
                return ResourceManager.GetString("Your_Plan_Expired", resourceCulture);
            }
        }
        
        public static string Zakya_Product_Desc {
            get {
                return ResourceManager.GetString("Zakya_Product_Desc", resourceCulture);
            }
        }
        
        public static string Zero_Amount_Sales_Order {
            get {
                return ResourceManager.GetString("Zero_Amount_Sales_Order", resourceCulture);
            }
        }
        
        public static string NoClosedOrderAvailable {
            get {
                return ResourceManager.GetString("NoClosedOrderAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cart Error.
        /// </summary>
        public static string CART_ERROR_TITLE {
            get {
                return ResourceManager.GetString("CART_ERROR_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to http://localhost/.
        /// </summary>
        public static string SAMBaseUrl {
            get {
                return ResourceManager.GetString("SAMBaseUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to http://localhost/.
        /// </summary>
        public static string CPQaIntegratedPaymentsUrl {
            get {
                return ResourceManager.GetString("CPQaIntegratedPaymentsUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to http://localhost/.
        /// </summary>
        public static string CPLiveIntegratedPaymentsUrl {
            get {
                return ResourceManager.GetString("CPLiveIntegratedPaymentsUrl", resourceCulture);
            }
        }
    }
}
