namespace Evvevo.POS.Core.Properties {
    using System;
    
    
    public partial class Resources {
        
        public static string No_Item_Cart_Message_Web {
            get {
                return ResourceManager.GetString("No_Item_Cart_Message_Web", resourceCulture);
            }
        }
        
        public static string No_Item_Found {
            get {
                return ResourceManager.GetString("No_Item_Found", resourceCulture);
            }
        }
        
        public static string No_Item_Found_Desc_Create_Item_In_Server {
            get {
                return ResourceManager.GetString("No_Item_Found_Desc_Create_Item_In_Server", resourceCulture);
            }
        }
        
        public static string No_Item_Found_Description {
            get {
                return ResourceManager.GetString("No_Item_Found_Description", resourceCulture);
            }
        }
        
        public static string No_Item_Retrieved {
            get {
                return ResourceManager.GetString("No_Item_Retrieved", resourceCulture);
            }
        }
        
        public static string No_Items_Found {
            get {
                return ResourceManager.GetString("No_Items_Found", resourceCulture);
            }
        }
        
        public static string No_JobOrder {
            get {
                return ResourceManager.GetString("No_JobOrder", resourceCulture);
            }
        }
        
        public static string No_Network_Available {
            get {
                return ResourceManager.GetString("No_Network_Available", resourceCulture);
            }
        }
        
        public static string No_Of_Items {
            get {
                return ResourceManager.GetString("No_Of_Items", resourceCulture);
            }
        }
        
        public static string No_Product {
            get {
                return ResourceManager.GetString("No_Product", resourceCulture);
            }
        }
        
        public static string No_Receipt_Found {
            get {
                return ResourceManager.GetString("No_Receipt_Found", resourceCulture);
            }
        }
        
        public static string No_Results_Found {
            get {
                return ResourceManager.GetString("No_Results_Found", resourceCulture);
            }
        }
        
        public static string No_Results_Found_Msg_For_Empty_Rate_History {
            get {
                return ResourceManager.GetString("No_Results_Found_Msg_For_Empty_Rate_History", resourceCulture);
            }
        }
        
        public static string No_Sale_History_Available {
            get {
                return ResourceManager.GetString("No_Sale_History_Available", resourceCulture);
            }
        }
        
        public static string No_SalesOrder {
            get {
                return ResourceManager.GetString("No_SalesOrder", resourceCulture);
            }
        }
        
        public static string No_SalesOrder_Customer {
            get {
                return ResourceManager.GetString("No_SalesOrder_Customer", resourceCulture);
            }
        }
        
        public static string No_Search_Result_Msg1 {
            get {
                return ResourceManager.GetString("No_Search_Result_Msg1", resourceCulture);
            }
        }
        
        public static string No_Search_Result_Msg2 {
            get {
                return ResourceManager.GetString("No_Search_Result_Msg2", resourceCulture);
            }
        }
        
        public static string No_Session {
            get {
                return ResourceManager.GetString("No_Session", resourceCulture);
            }
        }
        
        public static string No_Tax_Mapped_Warning {
            get {
                return ResourceManager.GetString("No_Tax_Mapped_Warning", resourceCulture);
            }
        }
        
        public static string No_Thanks_Button {
            get {
                return ResourceManager.GetString("No_Thanks_Button", resourceCulture);
            }
        }
        
        public static string No_Transaction_Msg1 {
            get {
                return ResourceManager.GetString("No_Transaction_Msg1", resourceCulture);
            }
        }
        
        public static string No_Transaction_Msg2 {
            get {
                return ResourceManager.GetString("No_Transaction_Msg2", resourceCulture);
            }
        }
        
        public static string No_Valid_Prescription {
            get {
                return ResourceManager.GetString("No_Valid_Prescription", resourceCulture);
            }
        }
        
        public static string NoActiveCurrencyMastersAvailable {
            get {
                return ResourceManager.GetString("NoActiveCurrencyMastersAvailable", resourceCulture);
            }
        }
        
        public static string NoCashOutHistory {
            get {
                return ResourceManager.GetString("NoCashOutHistory", resourceCulture);
            }
        }
        
        public static string NoCurrencyOrExchangeRateIsValid {
            get {
                return ResourceManager.GetString("NoCurrencyOrExchangeRateIsValid", resourceCulture);
            }
        }
        
        public static string NoInternet {
            get {
                return ResourceManager.GetString("NoInternet", resourceCulture);
            }
        }
        
        public static string NoInternetSO {
            get {
                return ResourceManager.GetString("NoInternetSO", resourceCulture);
            }
        }
        
        public static string NoInvoices {
            get {
                return ResourceManager.GetString("NoInvoices", resourceCulture);
            }
        }
        
        public static string NoMobileStoreAvailable {
            get {
                return ResourceManager.GetString("NoMobileStoreAvailable", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string NoNetworkMessage {
            get {
                return ResourceManager.GetString("NoNetworkMessage", resourceCulture);
            }
        }
        
        public static string NonMRP_Product_Validation {
            get {
                return ResourceManager.GetString("NonMRP_Product_Validation", resourceCulture);
            }
        }
        
        public static string NonMRPCartValidation {
            get {
                return ResourceManager.GetString("NonMRPCartValidation", resourceCulture);
            }
        }
        
        public static string NoOfRefunds {
            get {
                return ResourceManager.GetString("NoOfRefunds", resourceCulture);
            }
        }
        
        public static string NoOfTransactions {
            get {
                return ResourceManager.GetString("NoOfTransactions", resourceCulture);
            }
        }
        
        public static string NoOrdersMatchingTheCurrentFilter {
            get {
                return ResourceManager.GetString("NoOrdersMatchingTheCurrentFilter", resourceCulture);
            }
        }
        
        public static string NoPaidInvoiceAvailable {
            get {
                return ResourceManager.GetString("NoPaidInvoiceAvailable", resourceCulture);
            }
        }
        
        public static string NoPartiallypaidInvoiceAvailable {
            get {
                return ResourceManager.GetString("NoPartiallypaidInvoiceAvailable", resourceCulture);
            }
        }
        
        public static string NoPendingOrderAvailable {
            get {
                return ResourceManager.GetString("NoPendingOrderAvailable", resourceCulture);
            }
        }
        
        public static string NoReasonMasterForBillCancel {
            get {
                return ResourceManager.GetString("NoReasonMasterForBillCancel", resourceCulture);
            }
        }
        
        public static string NoReceiptFound {
            get {
                return ResourceManager.GetString("NoReceiptFound", resourceCulture);
            }
        }
        
        public static string NoReceiptItem {
            get {
                return ResourceManager.GetString("NoReceiptItem", resourceCulture);
            }
        }
        
        public static string NoRecords {
            get {
                return ResourceManager.GetString("NoRecords", resourceCulture);
            }
        }
        
        public static string NoReprintItem {
            get {
                return ResourceManager.GetString("NoReprintItem", resourceCulture);
            }
        }
        
        public static string NoSaleRetunItem {
            get {
                return ResourceManager.GetString("NoSaleRetunItem", resourceCulture);
            }
        }
        
        public static string NoSalesOrderFound {
            get {
                return ResourceManager.GetString("NoSalesOrderFound", resourceCulture);
            }
        }
        
        public static string NoSessionMsg {
            get {
                return ResourceManager.GetString("NoSessionMsg", resourceCulture);
            }
        }
        
        public static string NoSessionRefundSummary {
            get {
                return ResourceManager.GetString("NoSessionRefundSummary", resourceCulture);
            }
        }
        
        public static string NoSessionSalesSummary {
            get {
                return ResourceManager.GetString("NoSessionSalesSummary", resourceCulture);
            }
        }
        
        public static string NoStockMismatchValues {
            get {
                return ResourceManager.GetString("NoStockMismatchValues", resourceCulture);
            }
        }
        
        public static string Not_Live_Product {
            get {
                return ResourceManager.GetString("Not_Live_Product", resourceCulture);
            }
        }
        
        public static string NotAlllowBillEditDuetoEwayGenerated {
            get {
                return ResourceManager.GetString("NotAlllowBillEditDuetoEwayGenerated", resourceCulture);
            }
        }
        
        public static string NotAllowed {
            get {
                return ResourceManager.GetString("NotAllowed", resourceCulture);
            }
        }
        
        public static string NotAValidPrintProfile {
            get {
                return ResourceManager.GetString("NotAValidPrintProfile", resourceCulture);
            }
        }
        
        public static string Note {
            get {
                return ResourceManager.GetString("Note", resourceCulture);
            }
        }
        
        public static string NoteWaterMark {
            get {
                return ResourceManager.GetString("NoteWaterMark", resourceCulture);
            }
        }
        
        public static string NoToInvoiceOrderAvailable {
            get {
                return ResourceManager.GetString("NoToInvoiceOrderAvailable", resourceCulture);
            }
        }
        
        public static string NoTransactionFound {
            get {
                return ResourceManager.GetString("NoTransactionFound", resourceCulture);
            }
        }
        
        public static string NoUnpaidInvoiceAvailable {
            get {
                return ResourceManager.GetString("NoUnpaidInvoiceAvailable", resourceCulture);
            }
        }
        
        public static string NoVoidInvoiceAvailable {
            get {
                return ResourceManager.GetString("NoVoidInvoiceAvailable", resourceCulture);
            }
        }
        
        public static string NoVoidOrderAvailable {
            get {
                return ResourceManager.GetString("NoVoidOrderAvailable", resourceCulture);
            }
        }
        
        public static string NullStatusdBillTransactionMessage {
            get {
                return ResourceManager.GetString("NullStatusdBillTransactionMessage", resourceCulture);
            }
        }
        
        public static string Offer_Not_Allowed_For_This_Customer {
            get {
                return ResourceManager.GetString("Offer_Not_Allowed_For_This_Customer", resourceCulture);
            }
        }
        
        public static string Offer_notifications {
            get {
                return ResourceManager.GetString("Offer_notifications", resourceCulture);
            }
        }
        
        public static string Offer_Notify_Message {
            get {
                return ResourceManager.GetString("Offer_Notify_Message", resourceCulture);
            }
        }
        
        public static string OfferDiscount {
            get {
                return ResourceManager.GetString("OfferDiscount", resourceCulture);
            }
        }
        
        public static string Offers {
            get {
                return ResourceManager.GetString("Offers", resourceCulture);
            }
        }
        
        public static string Offers_For_Order_No {
            get {
                return ResourceManager.GetString("Offers_For_Order_No", resourceCulture);
            }
        }
        
        public static string Offline {
            get {
                return ResourceManager.GetString("Offline", resourceCulture);
            }
        }
        
        public static string Offline_Billing_Restricted {
            get {
                return ResourceManager.GetString("Offline_Billing_Restricted", resourceCulture);
            }
        }
        
        public static string Offline_Terminal_Toast_Message {
            get {
                return ResourceManager.GetString("Offline_Terminal_Toast_Message", resourceCulture);
            }
        }
        
        public static string OfflineBills {
            get {
                return ResourceManager.GetString("OfflineBills", resourceCulture);
            }
        }
        
        public static string OfflineFullSyncRestrictMessage {
            get {
                return ResourceManager.GetString("OfflineFullSyncRestrictMessage", resourceCulture);
            }
        }
        
        public static string One_Time_Password {
            get {
                return ResourceManager.GetString("One_Time_Password", resourceCulture);
            }
        }
        
        public static string OnlyFreeItemsCannotBeSold {
            get {
                return ResourceManager.GetString("OnlyFreeItemsCannotBeSold", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string Open_Register_CTA {
            get {
                return ResourceManager.GetString("Open_Register_CTA", resourceCulture);
            }
        }
        
        public static string Open_Session {
            get {
                return ResourceManager.GetString("Open_Session", resourceCulture);
            }
        }
        
        public static string Open_Session_Warning_Content {
            get {
                return ResourceManager.GetString("Open_Session_Warning_Content", resourceCulture);
            }
        }
        
        public static string OpenContent {
            get {
                return ResourceManager.GetString("OpenContent", resourceCulture);
            }
        }
        
        public static string OPENED_BY {
            get {
                return ResourceManager.GetString("OPENED_BY", resourceCulture);
            }
        }
        
        public static string OPENED_ON {
            get {
                return ResourceManager.GetString("OPENED_ON", resourceCulture);
            }
        }
        
        public static string OpenedOn {
            get {
                return ResourceManager.GetString("OpenedOn", resourceCulture);
            }
        }
        
        public static string OpeningCash {
            get {
                return ResourceManager.GetString("OpeningCash", resourceCulture);
            }
        }
        
        public static string OpenSessionAddItemContent {
            get {
                return ResourceManager.GetString("OpenSessionAddItemContent", resourceCulture);
            }
        }
        
        public static string OpenSessionContent {
            get {
                return ResourceManager.GetString("OpenSessionContent", resourceCulture);
            }
        }
        
        public static string OpenSessionContentNew {
            get {
                return ResourceManager.GetString("OpenSessionContentNew", resourceCulture);
            }
        }
        
        public static string Operation_In_Progress {
            get {
                return ResourceManager.GetString("Operation In Progress", resourceCulture);
            }
        }
        
        public static string Order {
            get {
                return ResourceManager.GetString("Order", resourceCulture);
            }
        }
        
        public static string Order_Amount {
            get {
                return ResourceManager.GetString("Order_Amount", resourceCulture);
            }
        }
        
        public static string Order_Hashtag {
            get {
                return ResourceManager.GetString("Order_Hashtag", resourceCulture);
            }
        }
        
        public static string Order_Number {
            get {
                return ResourceManager.GetString("Order_Number", resourceCulture);
            }
        }
        
        public static string Order_Preview {
            get {
                return ResourceManager.GetString("Order_Preview", resourceCulture);
            }
        }
        
        public static string Order_Succ_Msg {
            get {
                return ResourceManager.GetString("Order_Succ_Msg", resourceCulture);
            }
        }
        
        public static string OrderAccepted {
            get {
                return ResourceManager.GetString("OrderAccepted", resourceCulture);
            }
        }
        
        public static string Ordercancelfaileddueto {
            get {
                return ResourceManager.GetString("Ordercancelfaileddueto", resourceCulture);
            }
        }
        
        public static string OrderCancelled {
            get {
                return ResourceManager.GetString("OrderCancelled", resourceCulture);
            }
        }
        
        public static string OrderCancelReason {
            get {
                return ResourceManager.GetString("OrderCancelReason", resourceCulture);
            }
        }
        
        public static string OrderConfirmationMessage {
            get {
                return ResourceManager.GetString("OrderConfirmationMessage", resourceCulture);
            }
        }
        
        public static string OrderDate {
            get {
                return ResourceManager.GetString("OrderDate", resourceCulture);
            }
        }
        
        public static string OrderFullSales {
            get {
                return ResourceManager.GetString("OrderFullSales", resourceCulture);
            }
        }
        
        public static string OrderInfo {
            get {
                return ResourceManager.GetString("OrderInfo", resourceCulture);
            }
        }
        
        public static string OrderNo {
            get {
                return ResourceManager.GetString("OrderNo", resourceCulture);
            }
        }
        
        public static string OrderNotFound {
            get {
                return ResourceManager.GetString("OrderNotFound", resourceCulture);
            }
        }
        
        public static string OrderNotFoundContent {
            get {
                return ResourceManager.GetString("OrderNotFoundContent", resourceCulture);
            }
        }
        
        public static string Orders {
            get {
                return ResourceManager.GetString("Orders", resourceCulture);
            }
        }
        
        public static string Orders_Value {
            get {
                return ResourceManager.GetString("Orders_Value", resourceCulture);
            }
        }
        
        public static string OrderSavedSuccessfully {
            get {
                return ResourceManager.GetString("OrderSavedSuccessfully", resourceCulture);
            }
        }
        
        public static string OrderStatus {
            get {
                return ResourceManager.GetString("OrderStatus", resourceCulture);
            }
        }
        
        public static string OrderSummary_Header {
            get {
                return ResourceManager.GetString("OrderSummary_Header", resourceCulture);
            }
        }
        
        public static string Other_Charges {
            get {
                return ResourceManager.GetString("Other_Charges", resourceCulture);
            }
        }
        
        public static string Other_Info {
            get {
                return ResourceManager.GetString("Other_Info", resourceCulture);
            }
        }
        
        public static string Other_Options {
            get {
                return ResourceManager.GetString("Other_Options", resourceCulture);
            }
        }
        
        public static string Other_Payments {
            get {
                return ResourceManager.GetString("Other_Payments", resourceCulture);
            }
        }
        
        public static string OtherInfo {
            get {
                return ResourceManager.GetString("OtherInfo", resourceCulture);
            }
        }
        
        public static string Others {
            get {
                return ResourceManager.GetString("Others", resourceCulture);
            }
        }
        
        public static string OTP_not_received {
            get {
                return ResourceManager.GetString("OTP_not_received", resourceCulture);
            }
        }
        
        public static string OTPVerifitionError {
            get {
                return ResourceManager.GetString("OTPVerifitionError", resourceCulture);
            }
        }
        
        public static string OutletName {
            get {
                return ResourceManager.GetString("OutletName", resourceCulture);
            }
        }
        
        public static string Outstanding {
            get {
                return ResourceManager.GetString("Outstanding", resourceCulture);
            }
        }
        
        public static string Outstanding_Details {
            get {
                return ResourceManager.GetString("Outstanding_Details", resourceCulture);
            }
        }
        
        public static string Outstanding_details_not_available {
            get {
                return ResourceManager.GetString("Outstanding_details_not_available", resourceCulture);
            }
        }
        
        public static string Outstanding_Receivables {
            get {
                return ResourceManager.GetString("Outstanding_Receivables", resourceCulture);
            }
        }
        
        public static string Override_GST_Treatment {
            get {
                return ResourceManager.GetString("Override_GST_Treatment", resourceCulture);
            }
        }
        
        public static string OverView {
            get {
                return ResourceManager.GetString("OverView", resourceCulture);
            }
        }
        
        public static string Packing_Charges {
            get {
                return ResourceManager.GetString("Packing_Charges", resourceCulture);
            }
        }
        
        public static string PackingCharges {
            get {
                return ResourceManager.GetString("PackingCharges", resourceCulture);
            }
        }
        
        public static string Paid_Status {
            get {
                return ResourceManager.GetString("Paid Status", resourceCulture);
            }
        }
        
        public static string Paid_Successfully {
            get {
                return ResourceManager.GetString("Paid_Successfully", resourceCulture);
            }
        }
        
        public static string ParameterValidation {
            get {
                return ResourceManager.GetString("ParameterValidation", resourceCulture);
            }
        }
        
        public static string PartialDueNotSupportHeader {
            get {
                return ResourceManager.GetString("PartialDueNotSupportHeader", resourceCulture);
            }
        }
        
        public static string Partially_Paid_Status {
            get {
                return ResourceManager.GetString("Partially Paid Status", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string Password_MisMatch {
            get {
                return ResourceManager.GetString("Password_MisMatch", resourceCulture);
            }
        }
        
        public static string PasswordAuthentication_Authenticate {
            get {
                return ResourceManager.GetString("PasswordAuthentication_Authenticate", resourceCulture);
            }
        }
        
        public static string PasswordEmptyMessage {
            get {
                return ResourceManager.GetString("PasswordEmptyMessage", resourceCulture);
            }
        }
        
        public static string Payment {
            get {
                return ResourceManager.GetString("Payment", resourceCulture);
            }
        }
        
        public static string Payment_CustomerAddressMandatory {
            get {
                return ResourceManager.GetString("Payment_CustomerAddressMandatory", resourceCulture);
            }
        }
        
        public static string Payment_CustomerAddressMandatoryForThirdParty {
            get {
                return ResourceManager.GetString("Payment_CustomerAddressMandatoryForThirdParty", resourceCulture);
            }
        }
        
        public static string Payment_EmptyScreen_Content {
            get {
                return ResourceManager.GetString("Payment_EmptyScreen_Content", resourceCulture);
            }
        }
        
        public static string Payment_Made {
            get {
                return ResourceManager.GetString("Payment_Made", resourceCulture);
            }
        }
        
        public static string PAYMENT_MODE {
            get {
                return ResourceManager.GetString("PAYMENT_MODE", resourceCulture);
            }
        }
        
        public static string Payment_Options_Grouping_UI {
            get {
                return ResourceManager.GetString("Payment_Options_Grouping_UI", resourceCulture);
            }
        }
        
        public static string Payment_Processed_Header {
            get {
                return ResourceManager.GetString("Payment_Processed_Header", resourceCulture);
            }
        }
        
        public static string Payment_Processed_Msg {
            get {
                return ResourceManager.GetString("Payment_Processed_Msg", resourceCulture);
            }
        }
        
        public static string Payment_Processed_ToastMsg {
            get {
                return ResourceManager.GetString("Payment_Processed_ToastMsg", resourceCulture);
            }
        }
        
        public static string Payment_Received {
            get {
                return ResourceManager.GetString("Payment_Received", resourceCulture);
            }
        }
        
        public static string Payment_Removed_Msg {
            get {
                return ResourceManager.GetString("Payment_Removed_Msg", resourceCulture);
            }
        }
        
        public static string payment_status {
            get {
                return ResourceManager.GetString("payment status", resourceCulture);
            }
        }
        
        public static string Payment_Summary_Grouping_UI {
            get {
                return ResourceManager.GetString("Payment_Summary_Grouping_UI", resourceCulture);
            }
        }
        
        public static string Payment_Terminal {
            get {
                return ResourceManager.GetString("Payment_Terminal", resourceCulture);
            }
        }
        
        public static string Payment_Terminal_Msg1 {
            get {
                return ResourceManager.GetString("Payment_Terminal_Msg1", resourceCulture);
            }
        }
        
        public static string Payment_Terminal_Msg1_Gobill {
            get {
                return ResourceManager.GetString("Payment_Terminal_Msg1_Gobill", resourceCulture);
            }
        }
        
        public static string Payment_Terminal_Msg2 {
            get {
                return ResourceManager.GetString("Payment_Terminal_Msg2", resourceCulture);
            }
        }
        
        public static string Payment_Type {
            get {
                return ResourceManager.GetString("Payment_Type", resourceCulture);
            }
        }
        
        public static string PaymentExtension_Card {
            get {
                return ResourceManager.GetString("PaymentExtension_Card", resourceCulture);
            }
        }
        
        public static string PaymentExtension_Cheque_Date {
            get {
                return ResourceManager.GetString("PaymentExtension_Cheque_Date", resourceCulture);
            }
        }
        
        public static string PaymentExtension_Cheque_Number {
            get {
                return ResourceManager.GetString("PaymentExtension_Cheque_Number", resourceCulture);
            }
        }
        
        public static string PaymentExtension_CustomTender {
            get {
                return ResourceManager.GetString("PaymentExtension_CustomTender", resourceCulture);
            }
        }
        
        public static string PaymentExtension_ExcessAmount_Cash {
            get {
                return ResourceManager.GetString("PaymentExtension_ExcessAmount_Cash", resourceCulture);
            }
        }
        
        public static string PaymentExtension_Loyalty {
            get {
                return ResourceManager.GetString("PaymentExtension_Loyalty", resourceCulture);
            }
        }
        
        public static string PaymentExtension_Voucher {
            get {
                return ResourceManager.GetString("PaymentExtension_Voucher", resourceCulture);
            }
        }
        
        public static string PaymentExtension_Wallet {
            get {
                return ResourceManager.GetString("PaymentExtension_Wallet", resourceCulture);
            }
        }
        
        public static string PaymentNotEnableInServer {
            get {
                return ResourceManager.GetString("PaymentNotEnableInServer", resourceCulture);
            }
        }
        
        public static string PaymentNotSupportForThisAction {
            get {
                return ResourceManager.GetString("PaymentNotSupportForThisAction", resourceCulture);
            }
        }
        
        public static string Payments_Restrict_Split_Mode {
            get {
                return ResourceManager.GetString("Payments_Restrict_Split_Mode", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Add {
            get {
                return ResourceManager.GetString("PaymentsExtension_Add", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Already_Paid {
            get {
                return ResourceManager.GetString("PaymentsExtension_Already_Paid", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Amount {
            get {
                return ResourceManager.GetString("PaymentsExtension_Amount", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Bank_Name {
            get {
                return ResourceManager.GetString("PaymentsExtension_Bank_Name", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Card_Number {
            get {
                return ResourceManager.GetString("PaymentsExtension_Card_Number", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Cash {
            get {
                return ResourceManager.GetString("PaymentsExtension_Cash", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Cash_Extension {
            get {
                return ResourceManager.GetString("PaymentsExtension_Cash_Extension", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Change_To_Give {
            get {
                return ResourceManager.GetString("PaymentsExtension_Change_To_Give", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Comments {
            get {
                return ResourceManager.GetString("PaymentsExtension_Comments", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Coupon {
            get {
                return ResourceManager.GetString("PaymentsExtension_Coupon", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Credit_Sale {
            get {
                return ResourceManager.GetString("PaymentsExtension_Credit_Sale", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Denomination {
            get {
                return ResourceManager.GetString("PaymentsExtension_Denomination", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Due_Bill {
            get {
                return ResourceManager.GetString("PaymentsExtension_Due_Bill", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_DueBill_Amount {
            get {
                return ResourceManager.GetString("PaymentsExtension_DueBill_Amount", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_InsuranceClaim {
            get {
                return ResourceManager.GetString("PaymentsExtension_InsuranceClaim", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_MultiCurrency {
            get {
                return ResourceManager.GetString("PaymentsExtension_MultiCurrency", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_MultiCurrency_Currency {
            get {
                return ResourceManager.GetString("PaymentsExtension_MultiCurrency_Currency", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_MultiCurrency_ExchangeRate {
            get {
                return ResourceManager.GetString("PaymentsExtension_MultiCurrency_ExchangeRate", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Qty {
            get {
                return ResourceManager.GetString("PaymentsExtension_Qty", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Reference_Number {
            get {
                return ResourceManager.GetString("PaymentsExtension_Reference_Number", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Still_Remaining {
            get {
                return ResourceManager.GetString("PaymentsExtension_Still_Remaining", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_ToBePaidIn {
            get {
                return ResourceManager.GetString("PaymentsExtension_ToBePaidIn", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Total {
            get {
                return ResourceManager.GetString("PaymentsExtension_Total", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_TotalInBaseCurrency {
            get {
                return ResourceManager.GetString("PaymentsExtension_TotalInBaseCurrency", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Type {
            get {
                return ResourceManager.GetString("PaymentsExtension_Type", resourceCulture);
            }
        }
        
        public static string PaymentsExtension_Value {
            get {
                return ResourceManager.GetString("PaymentsExtension_Value", resourceCulture);
            }
        }
        
        public static string Paytm {
            get {
                return ResourceManager.GetString("Paytm", resourceCulture);
            }
        }
        
        public static string PayuPopupMsg {
            get {
                return ResourceManager.GetString("PayuPopupMsg", resourceCulture);
            }
        }
        
        public static string Pending_Collection {
            get {
                return ResourceManager.GetString("Pending_Collection", resourceCulture);
            }
        }
        
        public static string Pending_Invoice {
            get {
                return ResourceManager.GetString("Pending_Invoice", resourceCulture);
            }
        }
        
        public static string Pending_Invoices {
            get {
                return ResourceManager.GetString("Pending_Invoices", resourceCulture);
            }
        }
        
        public static string Pending_Invoices_Message {
            get {
                return ResourceManager.GetString("Pending_Invoices_Message", resourceCulture);
            }
        }
        
        public static string Pending_offline_transactions {
            get {
                return ResourceManager.GetString("Pending_offline_transactions", resourceCulture);
            }
        }
        
        public static string Pending_offline_transactions_message {
            get {
                return ResourceManager.GetString("Pending_offline_transactions_message", resourceCulture);
            }
        }
        
        public static string Pending_Sale {
            get {
                return ResourceManager.GetString("Pending_Sale", resourceCulture);
            }
        }
        
        public static string Pending_Stock {
            get {
                return ResourceManager.GetString("Pending_Stock", resourceCulture);
            }
        }
        
        public static string Percentage {
            get {
                return ResourceManager.GetString("Percentage", resourceCulture);
            }
        }
        
        public static string Peripherals_Restart {
            get {
                return ResourceManager.GetString("Peripherals_Restart", resourceCulture);
            }
        }
        
        public static string PeripheralsErrorMessage {
            get {
                return ResourceManager.GetString("PeripheralsErrorMessage", resourceCulture);
            }
        }
        
        public static string PeripheralsRestartFailureMessage {
            get {
                return ResourceManager.GetString("PeripheralsRestartFailureMessage", resourceCulture);
            }
        }
        
        public static string PeripheralsRestartSuccessMessage {
            get {
                return ResourceManager.GetString("PeripheralsRestartSuccessMessage", resourceCulture);
            }
        }
        
        public static string PermissionDenied_Msg {
            get {
                return ResourceManager.GetString("PermissionDenied_Msg", resourceCulture);
            }
        }
        
        public static string Phone_Number {
            get {
                return ResourceManager.GetString("Phone_Number", resourceCulture);
            }
        }
        
        public static string Pinelabs {
            get {
                return ResourceManager.GetString("Pinelabs", resourceCulture);
            }
        }
        
        public static string PlaceOrderContent {
            get {
                return ResourceManager.GetString("PlaceOrderContent", resourceCulture);
            }
        }
        
        public static string Plan_Downgraded_Message {
            get {
                return ResourceManager.GetString("Plan_Downgraded_Message", resourceCulture);
            }
        }
        
        public static string Please_Check_TryAgain {
            get {
                return ResourceManager.GetString("Please_Check_TryAgain", resourceCulture);
            }
        }
        
        public static string Please_fill_vaid_items {
            get {
                return ResourceManager.GetString("Please_fill_vaid_items", resourceCulture);
            }
        }
        
        public static string Please_select_the_transaction_from_the_left_pane {
            get {
                return ResourceManager.GetString("Please_select_the_transaction_from_the_left_pane", resourceCulture);
            }
        }
        
        public static string Please_wait {
            get {
                return ResourceManager.GetString("Please_wait", resourceCulture);
            }
        }
        
        public static string PleasetryLoginLater {
            get {
                return ResourceManager.GetString("PleasetryLoginLater", resourceCulture);
            }
        }
        
        public static string PoleDisplay {
            get {
                return ResourceManager.GetString("PoleDisplay", resourceCulture);
            }
        }
        
        public static string PoleDisplay_DisplayCurrency {
            get {
                return ResourceManager.GetString("PoleDisplay_DisplayCurrency", resourceCulture);
            }
        }
        
        public static string PoleDisplay_Msg1 {
            get {
                return ResourceManager.GetString("PoleDisplay_Msg1", resourceCulture);
            }
        }
        
        public static string PoleDisplay_RestartMsg {
            get {
                return ResourceManager.GetString("PoleDisplay_RestartMsg", resourceCulture);
            }
        }
        
        public static string PoleDisplaySuccessMessage {
            get {
                return ResourceManager.GetString("PoleDisplaySuccessMessage", resourceCulture);
            }
        }
    }
}
