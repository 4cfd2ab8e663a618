namespace Evvevo.POS.Core.Properties {
    using System;
    
    
    public partial class Resources {
        
        public static string SkuDetail_SearchText {
            get {
                return ResourceManager.GetString("SkuDetail_SearchText", resourceCulture);
            }
        }
        
        public static string SkuViewModifierKeyContent {
            get {
                return ResourceManager.GetString("SkuViewModifierKeyContent", resourceCulture);
            }
        }
        
        public static string SnapView_Font {
            get {
                return ResourceManager.GetString("SnapView_Font", resourceCulture);
            }
        }
        
        public static string SnapViewFontType_Large {
            get {
                return ResourceManager.GetString("SnapViewFontType_Large", resourceCulture);
            }
        }
        
        public static string SnapViewFontType_Medium {
            get {
                return ResourceManager.GetString("SnapViewFontType_Medium", resourceCulture);
            }
        }
        
        public static string SnapViewFontType_Regular {
            get {
                return ResourceManager.GetString("SnapViewFontType_Regular", resourceCulture);
            }
        }
        
        public static string SO_No {
            get {
                return ResourceManager.GetString("SO_No", resourceCulture);
            }
        }
        
        public static string SOAccept {
            get {
                return ResourceManager.GetString("SOAccept", resourceCulture);
            }
        }
        
        public static string SOAlreadyLoaded {
            get {
                return ResourceManager.GetString("SOAlreadyLoaded", resourceCulture);
            }
        }
        
        public static string SOBillCancelledSuccessFully {
            get {
                return ResourceManager.GetString("SOBillCancelledSuccessFully", resourceCulture);
            }
        }
        
        public static string SOChannel {
            get {
                return ResourceManager.GetString("SOChannel", resourceCulture);
            }
        }
        
        public static string SODelivery {
            get {
                return ResourceManager.GetString("SODelivery", resourceCulture);
            }
        }
        
        public static string SODeliveryTime {
            get {
                return ResourceManager.GetString("SODeliveryTime", resourceCulture);
            }
        }
        
        public static string SODiscrepancyMapSerialOrBatch {
            get {
                return ResourceManager.GetString("SODiscrepancyMapSerialOrBatch", resourceCulture);
            }
        }
        
        public static string SODiscrepencyBatchORSerial {
            get {
                return ResourceManager.GetString("SODiscrepencyBatchORSerial", resourceCulture);
            }
        }
        
        public static string SODiscrepencyInsufficientStock {
            get {
                return ResourceManager.GetString("SODiscrepencyInsufficientStock", resourceCulture);
            }
        }
        
        public static string SOFetchingFailed {
            get {
                return ResourceManager.GetString("SOFetchingFailed", resourceCulture);
            }
        }
        
        public static string SONumber {
            get {
                return ResourceManager.GetString("SONumber", resourceCulture);
            }
        }
        
        public static string SOOrder {
            get {
                return ResourceManager.GetString("SOOrder", resourceCulture);
            }
        }
        
        public static string SORECEIVED_ON {
            get {
                return ResourceManager.GetString("SORECEIVED ON", resourceCulture);
            }
        }
        
        public static string SOSI_Amount_Header {
            get {
                return ResourceManager.GetString("SOSI_Amount_Header", resourceCulture);
            }
        }
        
        public static string SOSI_Item_Header {
            get {
                return ResourceManager.GetString("SOSI_Item_Header", resourceCulture);
            }
        }
        
        public static string SOSI_Quantity_Header {
            get {
                return ResourceManager.GetString("SOSI_Quantity_Header", resourceCulture);
            }
        }
        
        public static string SOSI_Rate_Header {
            get {
                return ResourceManager.GetString("SOSI_Rate_Header", resourceCulture);
            }
        }
        
        public static string SOSI_Status_Header {
            get {
                return ResourceManager.GetString("SOSI_Status_Header", resourceCulture);
            }
        }
        
        public static string SOSupplyValidation {
            get {
                return ResourceManager.GetString("SOSupplyValidation", resourceCulture);
            }
        }
        
        public static string SoToSalesConversionFailed {
            get {
                return ResourceManager.GetString("SoToSalesConversionFailed", resourceCulture);
            }
        }
        
        public static string SoToSalesStockMisMatch {
            get {
                return ResourceManager.GetString("SoToSalesStockMisMatch", resourceCulture);
            }
        }
        
        public static string SoToSalesStockMisMatchHeadless {
            get {
                return ResourceManager.GetString("SoToSalesStockMisMatchHeadless", resourceCulture);
            }
        }
        
        public static string SOToSalesStockMismatchInfo {
            get {
                return ResourceManager.GetString("SOToSalesStockMismatchInfo", resourceCulture);
            }
        }
        
        public static string SoToSalesStockValidationFailed {
            get {
                return ResourceManager.GetString("SoToSalesStockValidationFailed", resourceCulture);
            }
        }
        
        public static string SoToSalesVoidProducts {
            get {
                return ResourceManager.GetString("SoToSalesVoidProducts", resourceCulture);
            }
        }
        
        public static string Source {
            get {
                return ResourceManager.GetString("Source", resourceCulture);
            }
        }
        
        public static string SourcingType {
            get {
                return ResourceManager.GetString("SourcingType", resourceCulture);
            }
        }
        
        public static string SOViewMoreInfo {
            get {
                return ResourceManager.GetString("SOViewMoreInfo", resourceCulture);
            }
        }
        
        public static string Special_Discount_Percentage {
            get {
                return ResourceManager.GetString("Special_Discount_Percentage", resourceCulture);
            }
        }
        
        public static string Split_Payments {
            get {
                return ResourceManager.GetString("Split_Payments", resourceCulture);
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string Start_Session {
            get {
                return ResourceManager.GetString("Start_Session", resourceCulture);
            }
        }
        
        public static string StartInvoice {
            get {
                return ResourceManager.GetString("StartInvoice", resourceCulture);
            }
        }
        
        public static string StartOrders {
            get {
                return ResourceManager.GetString("StartOrders", resourceCulture);
            }
        }
        
        public static string StartTime {
            get {
                return ResourceManager.GetString("StartTime", resourceCulture);
            }
        }
        
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        public static string State_Message {
            get {
                return ResourceManager.GetString("State_Message", resourceCulture);
            }
        }
        
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string Stay_Here {
            get {
                return ResourceManager.GetString("Stay_Here", resourceCulture);
            }
        }
        
        public static string Stock {
            get {
                return ResourceManager.GetString("Stock", resourceCulture);
            }
        }
        
        public static string Stock_LocationChanges_Header {
            get {
                return ResourceManager.GetString("Stock_LocationChanges_Header", resourceCulture);
            }
        }
        
        public static string Stock_LocationChanges_Msg {
            get {
                return ResourceManager.GetString("Stock_LocationChanges_Msg", resourceCulture);
            }
        }
        
        public static string Stock_Look_Up {
            get {
                return ResourceManager.GetString("Stock_Look_Up", resourceCulture);
            }
        }
        
        public static string StockClearInternertExceptionInHold {
            get {
                return ResourceManager.GetString("StockClearInternertExceptionInHold", resourceCulture);
            }
        }
        
        public static string StockMismatchInfo {
            get {
                return ResourceManager.GetString("StockMismatchInfo", resourceCulture);
            }
        }
        
        public static string Sub_Total {
            get {
                return ResourceManager.GetString("Sub_Total", resourceCulture);
            }
        }
        
        public static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }
        
        public static string Submit_Bill {
            get {
                return ResourceManager.GetString("Submit_Bill", resourceCulture);
            }
        }
        
        public static string Submit_Direct_Payment {
            get {
                return ResourceManager.GetString("Submit_Direct_Payment", resourceCulture);
            }
        }
        
        public static string SubmitPayment {
            get {
                return ResourceManager.GetString("SubmitPayment", resourceCulture);
            }
        }
        
        public static string SubTotal {
            get {
                return ResourceManager.GetString("SubTotal", resourceCulture);
            }
        }
        
        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }
        
        public static string Sufficient_amount_received {
            get {
                return ResourceManager.GetString("Sufficient_amount_received", resourceCulture);
            }
        }
        
        public static string Sync {
            get {
                return ResourceManager.GetString("Sync", resourceCulture);
            }
        }
        
        public static string Sync_Alert {
            get {
                return ResourceManager.GetString("Sync_Alert", resourceCulture);
            }
        }
        
        public static string Sync_Failed_Content {
            get {
                return ResourceManager.GetString("Sync_Failed_Content", resourceCulture);
            }
        }
        
        public static string Sync_Failed_Header {
            get {
                return ResourceManager.GetString("Sync_Failed_Header", resourceCulture);
            }
        }
        
        public static string SyncInfo {
            get {
                return ResourceManager.GetString("SyncInfo", resourceCulture);
            }
        }
        
        public static string SyncingInvoice {
            get {
                return ResourceManager.GetString("SyncingInvoice", resourceCulture);
            }
        }
        
        public static string SyncInvoice {
            get {
                return ResourceManager.GetString("SyncInvoice", resourceCulture);
            }
        }
        
        public static string Syncnow {
            get {
                return ResourceManager.GetString("Syncnow", resourceCulture);
            }
        }
        
        public static string Tax {
            get {
                return ResourceManager.GetString("Tax", resourceCulture);
            }
        }
        
        public static string TaxCalculatingException {
            get {
                return ResourceManager.GetString("TaxCalculatingException", resourceCulture);
            }
        }
        
        public static string Tender {
            get {
                return ResourceManager.GetString("Tender", resourceCulture);
            }
        }
        
        public static string Tender_Type {
            get {
                return ResourceManager.GetString("Tender_Type", resourceCulture);
            }
        }
        
        public static string Terminal_Cancellation_Offline {
            get {
                return ResourceManager.GetString("Terminal_Cancellation_Offline", resourceCulture);
            }
        }
        
        public static string Terminal_GoBack_Msg {
            get {
                return ResourceManager.GetString("Terminal_GoBack_Msg", resourceCulture);
            }
        }
        
        public static string Terminal_NotConnected {
            get {
                return ResourceManager.GetString("Terminal_NotConnected", resourceCulture);
            }
        }
        
        public static string Terminal_NotConnected_Msg {
            get {
                return ResourceManager.GetString("Terminal_NotConnected_Msg", resourceCulture);
            }
        }
        
        public static string Test {
            get {
                return ResourceManager.GetString("Test", resourceCulture);
            }
        }
        
        public static string Thank_you {
            get {
                return ResourceManager.GetString("Thank_you", resourceCulture);
            }
        }
        
        public static string ThanksForFeedback {
            get {
                return ResourceManager.GetString("ThanksForFeedback", resourceCulture);
            }
        }
        
        public static string The_item_code {
            get {
                return ResourceManager.GetString("The_item_code", resourceCulture);
            }
        }
        
        public static string Theme {
            get {
                return ResourceManager.GetString("Theme", resourceCulture);
            }
        }
        
        public static string Theme_Dark {
            get {
                return ResourceManager.GetString("Theme_Dark", resourceCulture);
            }
        }
        
        public static string Theme_Light {
            get {
                return ResourceManager.GetString("Theme_Light", resourceCulture);
            }
        }
        
        public static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        public static string ToAllowCustomerCredit {
            get {
                return ResourceManager.GetString("ToAllowCustomerCredit", resourceCulture);
            }
        }
        
        public static string ToAllowCustomerLoyalty {
            get {
                return ResourceManager.GetString("ToAllowCustomerLoyalty", resourceCulture);
            }
        }
        
        public static string Tobepaid {
            get {
                return ResourceManager.GetString("Tobepaid", resourceCulture);
            }
        }
        
        public static string TobeProcessed {
            get {
                return ResourceManager.GetString("TobeProcessed", resourceCulture);
            }
        }
        
        public static string ToCheckCashHandZeroValidationClose {
            get {
                return ResourceManager.GetString("ToCheckCashHandZeroValidationClose", resourceCulture);
            }
        }
        
        public static string ToCheckCashHandZeroValidationCreation {
            get {
                return ResourceManager.GetString("ToCheckCashHandZeroValidationCreation", resourceCulture);
            }
        }
        
        public static string ToDate_TitleCase {
            get {
                return ResourceManager.GetString("ToDate_TitleCase", resourceCulture);
            }
        }
        
        public static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        public static string Token_Key_Message {
            get {
                return ResourceManager.GetString("Token_Key_Message", resourceCulture);
            }
        }
        
        public static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }
        
        public static string Total_Advance_Paid {
            get {
                return ResourceManager.GetString("Total_Advance_Paid", resourceCulture);
            }
        }
        
        public static string Total_Amount {
            get {
                return ResourceManager.GetString("Total_Amount", resourceCulture);
            }
        }
        
        public static string Total_Bills {
            get {
                return ResourceManager.GetString("Total_Bills", resourceCulture);
            }
        }
        
        public static string Total_Cash_In_Hand {
            get {
                return ResourceManager.GetString("Total_Cash_In_Hand", resourceCulture);
            }
        }
        
        public static string Total_Claim_Submitted {
            get {
                return ResourceManager.GetString("Total_Claim_Submitted", resourceCulture);
            }
        }
        
        public static string Total_Count {
            get {
                return ResourceManager.GetString("Total_Count", resourceCulture);
            }
        }
        
        public static string Total_Discount {
            get {
                return ResourceManager.GetString("Total_Discount", resourceCulture);
            }
        }
        
        public static string Total_Item_Extra_CESS {
            get {
                return ResourceManager.GetString("Total_Item_Extra_CESS", resourceCulture);
            }
        }
        
        public static string Total_Items {
            get {
                return ResourceManager.GetString("Total_Items", resourceCulture);
            }
        }
        
        public static string Total_Outstanding_Receivables {
            get {
                return ResourceManager.GetString("Total_Outstanding_Receivables", resourceCulture);
            }
        }
        
        public static string Total_paid {
            get {
                return ResourceManager.GetString("Total_paid", resourceCulture);
            }
        }
        
        public static string Total_Products {
            get {
                return ResourceManager.GetString("Total_Products", resourceCulture);
            }
        }
        
        public static string Total_Quantity {
            get {
                return ResourceManager.GetString("Total_Quantity", resourceCulture);
            }
        }
        
        public static string Total_Tax {
            get {
                return ResourceManager.GetString("Total_Tax", resourceCulture);
            }
        }
        
        public static string Total_To_Be_Paid {
            get {
                return ResourceManager.GetString("Total_To_Be_Paid", resourceCulture);
            }
        }
        
        public static string TotalAmountInCashDrawer {
            get {
                return ResourceManager.GetString("TotalAmountInCashDrawer", resourceCulture);
            }
        }
        
        public static string TotalAmountWithColon {
            get {
                return ResourceManager.GetString("TotalAmountWithColon", resourceCulture);
            }
        }
        
        public static string TotalBillDiscount {
            get {
                return ResourceManager.GetString("TotalBillDiscount", resourceCulture);
            }
        }
        
        public static string TotalDiscountOffered {
            get {
                return ResourceManager.GetString("TotalDiscountOffered", resourceCulture);
            }
        }
        
        public static string TotalOfflineBills {
            get {
                return ResourceManager.GetString("TotalOfflineBills", resourceCulture);
            }
        }
        
        public static string TotalOrdersWithColon {
            get {
                return ResourceManager.GetString("TotalOrdersWithColon", resourceCulture);
            }
        }
        
        public static string TotalRefunds {
            get {
                return ResourceManager.GetString("TotalRefunds", resourceCulture);
            }
        }
        
        public static string TotalSales {
            get {
                return ResourceManager.GetString("TotalSales", resourceCulture);
            }
        }
        
        public static string Transaction_Copy {
            get {
                return ResourceManager.GetString("Transaction_Copy", resourceCulture);
            }
        }
        
        public static string Transaction_CustomerDetails {
            get {
                return ResourceManager.GetString("Transaction_CustomerDetails", resourceCulture);
            }
        }
        
        public static string Transaction_Info {
            get {
                return ResourceManager.GetString("Transaction_Info", resourceCulture);
            }
        }
        
        public static string Transaction_Items {
            get {
                return ResourceManager.GetString("Transaction_Items", resourceCulture);
            }
        }
        
        public static string Transaction_PaymentSummary {
            get {
                return ResourceManager.GetString("Transaction_PaymentSummary", resourceCulture);
            }
        }
        
        public static string Transaction_Running_Message {
            get {
                return ResourceManager.GetString("Transaction_Running_Message", resourceCulture);
            }
        }
        
        public static string Transaction_Still_Progress {
            get {
                return ResourceManager.GetString("Transaction_Still_Progress", resourceCulture);
            }
        }
        
        public static string Transaction_Successful {
            get {
                return ResourceManager.GetString("Transaction_Successful", resourceCulture);
            }
        }
        
        public static string Transaction_TotalItem {
            get {
                return ResourceManager.GetString("Transaction_TotalItem", resourceCulture);
            }
        }
        
        public static string Transaction_TotalQuantity {
            get {
                return ResourceManager.GetString("Transaction_TotalQuantity", resourceCulture);
            }
        }
        
        public static string Transactions {
            get {
                return ResourceManager.GetString("Transactions", resourceCulture);
            }
        }
        
        public static string TransactionsNotFoundForReprintSearch {
            get {
                return ResourceManager.GetString("TransactionsNotFoundForReprintSearch", resourceCulture);
            }
        }
        
        public static string TransactionsNotFoundForSearch {
            get {
                return ResourceManager.GetString("TransactionsNotFoundForSearch", resourceCulture);
            }
        }
        
        public static string Trial_Expired {
            get {
                return ResourceManager.GetString("Trial_Expired", resourceCulture);
            }
        }
        
        public static string Trial_Expired_Msg {
            get {
                return ResourceManager.GetString("Trial_Expired_Msg", resourceCulture);
            }
        }
        
        public static string Try_Again {
            get {
                return ResourceManager.GetString("Try_Again", resourceCulture);
            }
        }
        
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        public static string Type_here_to_search {
            get {
                return ResourceManager.GetString("Type_here_to_search", resourceCulture);
            }
        }
        
        public static string Type_Search_LoadSo {
            get {
                return ResourceManager.GetString("Type_Search_LoadSo", resourceCulture);
            }
        }
        
        public static string Type_To_Search {
            get {
                return ResourceManager.GetString("Type_To_Search", resourceCulture);
            }
        }
        
        public static string Unable_Check_Stock_Info {
            get {
                return ResourceManager.GetString("Unable_Check_Stock_Info", resourceCulture);
            }
        }
        
        public static string Unable_Login {
            get {
                return ResourceManager.GetString("Unable_Login", resourceCulture);
            }
        }
        
        public static string Unable_Stock_LAN_Info {
            get {
                return ResourceManager.GetString("Unable_Stock_LAN_Info", resourceCulture);
            }
        }
        
        public static string Unable_To_Login_Message {
            get {
                return ResourceManager.GetString("Unable_To_Login_Message", resourceCulture);
            }
        }
        
        public static string Unable_to_Sync {
            get {
                return ResourceManager.GetString("Unable_to_Sync", resourceCulture);
            }
        }
        
        public static string UnableToConnectSERVERViaLAN {
            get {
                return ResourceManager.GetString("UnableToConnectSERVERViaLAN", resourceCulture);
            }
        }
        
        public static string UnableToConnectServerWarning {
            get {
                return ResourceManager.GetString("UnableToConnectServerWarning", resourceCulture);
            }
        }
        
        public static string UnableToLoad {
            get {
                return ResourceManager.GetString("UnableToLoad", resourceCulture);
            }
        }
        
        public static string UnableToLoadMsg {
            get {
                return ResourceManager.GetString("UnableToLoadMsg", resourceCulture);
            }
        }
        
        public static string UnableToProcess {
            get {
                return ResourceManager.GetString("UnableToProcess", resourceCulture);
            }
        }
        
        public static string UnabletoSave {
            get {
                return ResourceManager.GetString("UnabletoSave", resourceCulture);
            }
        }
        
        public static string UnableToSaveTheInvoiceNow {
            get {
                return ResourceManager.GetString("UnableToSaveTheInvoiceNow", resourceCulture);
            }
        }
        
        public static string UnAssignedBaud {
            get {
                return ResourceManager.GetString("UnAssignedBaud", resourceCulture);
            }
        }
        
        public static string UnAssignedLength {
            get {
                return ResourceManager.GetString("UnAssignedLength", resourceCulture);
            }
        }
        
        public static string UnAssignedPort {
            get {
                return ResourceManager.GetString("UnAssignedPort", resourceCulture);
            }
        }
        
        public static string UnAssignedStart {
            get {
                return ResourceManager.GetString("UnAssignedStart", resourceCulture);
            }
        }
        
        public static string Unauthorised_Access {
            get {
                return ResourceManager.GetString("Unauthorised_Access", resourceCulture);
            }
        }
        
        public static string Unauthorized_Content {
            get {
                return ResourceManager.GetString("Unauthorized_Content", resourceCulture);
            }
        }
        
        public static string Unauthorized_Header {
            get {
                return ResourceManager.GetString("Unauthorized_Header", resourceCulture);
            }
        }
        
        public static string UnauthorizedAccess {
            get {
                return ResourceManager.GetString("UnauthorizedAccess", resourceCulture);
            }
        }
        
        public static string Undo {
            get {
                return ResourceManager.GetString("Undo", resourceCulture);
            }
        }
        
        public static string UndoFulfillment {
            get {
                return ResourceManager.GetString("UndoFulfillment", resourceCulture);
            }
        }
        
        public static string UndoFulfillmentInvoiceConfirmation {
            get {
                return ResourceManager.GetString("UndoFulfillmentInvoiceConfirmation", resourceCulture);
            }
        }
        
        public static string UndoFulfillmentInvoiceToast {
            get {
                return ResourceManager.GetString("UndoFulfillmentInvoiceToast", resourceCulture);
            }
        }
        
        public static string UndoFulfillmentOrderConfirmation {
            get {
                return ResourceManager.GetString("UndoFulfillmentOrderConfirmation", resourceCulture);
            }
        }
        
        public static string UndoFulfillmentOrderToast {
            get {
                return ResourceManager.GetString("UndoFulfillmentOrderToast", resourceCulture);
            }
        }
        
        public static string UnhandledException_Message {
            get {
                return ResourceManager.GetString("UnhandledException_Message", resourceCulture);
            }
        }
        
        public static string UnicodeCustomer {
            get {
                return ResourceManager.GetString("UnicodeCustomer", resourceCulture);
            }
        }
        
        public static string UnPaid {
            get {
                return ResourceManager.GetString("UnPaid", resourceCulture);
            }
        }
        
        public static string UnrecordedPayments_Alert {
            get {
                return ResourceManager.GetString("UnrecordedPayments_Alert", resourceCulture);
            }
        }
        
        public static string UnrecoredPayment_Header {
            get {
                return ResourceManager.GetString("UnrecoredPayment_Header", resourceCulture);
            }
        }
        
        public static string Unsaved_Bill {
            get {
                return ResourceManager.GetString("Unsaved_Bill", resourceCulture);
            }
        }
        
        public static string UnsyncedInvoiceNotAvailable {
            get {
                return ResourceManager.GetString("UnsyncedInvoiceNotAvailable", resourceCulture);
            }
        }
        
        public static string UnsyncedInvoices {
            get {
                return ResourceManager.GetString("UnsyncedInvoices", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string Update_Available {
            get {
                return ResourceManager.GetString("Update_Available", resourceCulture);
            }
        }
        
        public static string Updated_Successfully {
            get {
                return ResourceManager.GetString("Updated_Successfully", resourceCulture);
            }
        }
        
        public static string Updated_Successfully_Msg {
            get {
                return ResourceManager.GetString("Updated_Successfully_Msg", resourceCulture);
            }
        }
        
        public static string UpdateShippingAddress {
            get {
                return ResourceManager.GetString("UpdateShippingAddress", resourceCulture);
            }
        }
        
        public static string UseCustomerAddressAsShippingAddress {
            get {
                return ResourceManager.GetString("UseCustomerAddressAsShippingAddress", resourceCulture);
            }
        }
        
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        public static string User_id {
            get {
                return ResourceManager.GetString("User_id", resourceCulture);
            }
        }
        
        public static string UserActiveInAnotherSession {
            get {
                return ResourceManager.GetString("UserActiveInAnotherSession", resourceCulture);
            }
        }
        
        public static string UserLocationNotMappedWithRegister {
            get {
                return ResourceManager.GetString("UserLocationNotMappedWithRegister", resourceCulture);
            }
        }
        
        public static string UserMenuRestrictionMessage {
            get {
                return ResourceManager.GetString("UserMenuRestrictionMessage", resourceCulture);
            }
        }
        
        public static string UserName {
            get {
                return ResourceManager.GetString("UserName", resourceCulture);
            }
        }
        
        public static string UserName_Password_mismatch {
            get {
                return ResourceManager.GetString("UserName_Password_mismatch", resourceCulture);
            }
        }
        
        public static string UserNameEmptyMessage {
            get {
                return ResourceManager.GetString("UserNameEmptyMessage", resourceCulture);
            }
        }
        
        public static string Valid_Counter_Name {
            get {
                return ResourceManager.GetString("Valid_Counter_Name", resourceCulture);
            }
        }
        
        public static string Validate {
            get {
                return ResourceManager.GetString("Validate", resourceCulture);
            }
        }
        
        public static string ValidateAgain {
            get {
                return ResourceManager.GetString("ValidateAgain", resourceCulture);
            }
        }
        
        public static string ValidEmailWarningMessage {
            get {
                return ResourceManager.GetString("ValidEmailWarningMessage", resourceCulture);
            }
        }
        
        public static string ValidmobileWarningMessage {
            get {
                return ResourceManager.GetString("ValidmobileWarningMessage", resourceCulture);
            }
        }
        
        public static string Verification_Code {
            get {
                return ResourceManager.GetString("Verification_Code", resourceCulture);
            }
        }
        
        public static string Version_Download_Msg {
            get {
                return ResourceManager.GetString("Version_Download_Msg", resourceCulture);
            }
        }
        
        public static string Vesion_Update_Msg {
            get {
                return ResourceManager.GetString("Vesion_Update_Msg", resourceCulture);
            }
        }
        
        public static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }
        
        public static string View_Invoices {
            get {
                return ResourceManager.GetString("View_Invoices", resourceCulture);
            }
        }
        
        public static string View_Offline_Data {
            get {
                return ResourceManager.GetString("View_Offline_Data", resourceCulture);
            }
        }
        
        public static string View_Standard {
            get {
                return ResourceManager.GetString("View_Standard", resourceCulture);
            }
        }
        
        public static string View_Touch {
            get {
                return ResourceManager.GetString("View_Touch", resourceCulture);
            }
        }
        
        public static string ViewDoDetails {
            get {
                return ResourceManager.GetString("ViewDoDetails", resourceCulture);
            }
        }
        
        public static string ViewInvoice {
            get {
                return ResourceManager.GetString("ViewInvoice", resourceCulture);
            }
        }
        
        public static string ViewOfflineBills {
            get {
                return ResourceManager.GetString("ViewOfflineBills", resourceCulture);
            }
        }
        
        public static string ViewOrders {
            get {
                return ResourceManager.GetString("ViewOrders", resourceCulture);
            }
        }
        
        public static string VoidOrderConfirmation {
            get {
                return ResourceManager.GetString("VoidOrderConfirmation", resourceCulture);
            }
        }
        
        public static string VoidOrderConfirmationNote {
            get {
                return ResourceManager.GetString("VoidOrderConfirmationNote", resourceCulture);
            }
        }
        
        public static string VoidOrderToast {
            get {
                return ResourceManager.GetString("VoidOrderToast", resourceCulture);
            }
        }
        
        public static string Volume {
            get {
                return ResourceManager.GetString("Volume", resourceCulture);
            }
        }
        
        public static string Voucher_Amount_Paid {
            get {
                return ResourceManager.GetString("Voucher_Amount_Paid", resourceCulture);
            }
        }
        
        public static string Voucher_Still_Remaining {
            get {
                return ResourceManager.GetString("Voucher_Still_Remaining", resourceCulture);
            }
        }
        
        public static string Voucher_Total {
            get {
                return ResourceManager.GetString("Voucher_Total", resourceCulture);
            }
        }
        
        public static string Warehouse_Inactivated_Header {
            get {
                return ResourceManager.GetString("Warehouse_Inactivated_Header", resourceCulture);
            }
        }
        
        public static string Warehouse_Inactivated_Msg {
            get {
                return ResourceManager.GetString("Warehouse_Inactivated_Msg", resourceCulture);
            }
        }
        
        public static string Warehouse_Restriction {
            get {
                return ResourceManager.GetString("Warehouse_Restriction", resourceCulture);
            }
        }
        
        public static string Warehouse_Restriction_Content {
            get {
                return ResourceManager.GetString("Warehouse_Restriction_Content", resourceCulture);
            }
        }
        
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string Weighable_InvalidBarcode {
            get {
                return ResourceManager.GetString("Weighable_InvalidBarcode", resourceCulture);
            }
        }
        
        public static string Weighable_InvalidRate {
            get {
                return ResourceManager.GetString("Weighable_InvalidRate", resourceCulture);
            }
        }
        
        public static string Weighable_Quantity {
            get {
                return ResourceManager.GetString("Weighable_Quantity", resourceCulture);
            }
        }
        
        public static string Weighable_RateMissMatch {
            get {
                return ResourceManager.GetString("Weighable_RateMissMatch", resourceCulture);
            }
        }
        
        public static string Weighable_Success {
            get {
                return ResourceManager.GetString("Weighable_Success", resourceCulture);
            }
        }
        
        public static string WeighingScale {
            get {
                return ResourceManager.GetString("WeighingScale", resourceCulture);
            }
        }
        
        public static string WeighingScale_Msg1 {
            get {
                return ResourceManager.GetString("WeighingScale_Msg1", resourceCulture);
            }
        }
        
        public static string WeighingScale_RestartMsg {
            get {
                return ResourceManager.GetString("WeighingScale_RestartMsg", resourceCulture);
            }
        }
        
        public static string WeighingScaleMandatoryMessage {
            get {
                return ResourceManager.GetString("WeighingScaleMandatoryMessage", resourceCulture);
            }
        }
        
        public static string WeighingScaleSuccess {
            get {
                return ResourceManager.GetString("WeighingScaleSuccess", resourceCulture);
            }
        }
        
        public static string WeighingScaleSuccessMessage {
            get {
                return ResourceManager.GetString("WeighingScaleSuccessMessage", resourceCulture);
            }
        }
        
        public static string Weight_Smallcase {
            get {
                return ResourceManager.GetString("Weight_Smallcase", resourceCulture);
            }
        }
        
        public static string Welcome {
            get {
                return ResourceManager.GetString("Welcome", resourceCulture);
            }
        }
        
        public static string WPF_Shared_CancellableTaskContainer_CancelOperation {
            get {
                return ResourceManager.GetString("WPF_Shared_CancellableTaskContainer_CancelOperation", resourceCulture);
            }
        }
        
        public static string WPF_Shared_Loading {
            get {
                return ResourceManager.GetString("WPF_Shared_Loading", resourceCulture);
            }
        }
        
        public static string WPF_Shared_MessageBox_Title_Error {
            get {
                return ResourceManager.GetString("WPF_Shared_MessageBox_Title_Error", resourceCulture);
            }
        }
        
        public static string WPF_Shared_OkCancel_CancelCaption {
            get {
                return ResourceManager.GetString("WPF_Shared_OkCancel_CancelCaption", resourceCulture);
            }
        }
        
        public static string WPF_Shared_OkCancel_CancelCaption_No {
            get {
                return ResourceManager.GetString("WPF_Shared_OkCancel_CancelCaption_No", resourceCulture);
            }
        }
        
        public static string WPF_Shared_OkCancel_OkCaption {
            get {
                return ResourceManager.GetString("WPF_Shared_OkCancel_OkCaption", resourceCulture);
            }
        }
    }
}
