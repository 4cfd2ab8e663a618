namespace Evvevo.POS.Core.Properties {
    public partial class Resources {
        
        public static string POSAccess_RestrictionMsg {
            get {
                return ResourceManager.GetString("POSAccess_RestrictionMsg", resourceCulture);
            }
        }
        
        public static string Post_SaleReturn {
            get {
                return ResourceManager.GetString("Post_SaleReturn", resourceCulture);
            }
        }
        
        public static string Post_SalesOrder {
            get {
                return ResourceManager.GetString("Post_SalesOrder", resourceCulture);
            }
        }
        
        public static string Practice_No {
            get {
                return ResourceManager.GetString("Practice_No", resourceCulture);
            }
        }
        
        public static string PracticeDataCleanUpMessage {
            get {
                return ResourceManager.GetString("PracticeDataCleanUpMessage", resourceCulture);
            }
        }
        
        public static string PreAppValidation_DB_NotFound {
            get {
                return ResourceManager.GetString("PreAppValidation_DB_NotFound", resourceCulture);
            }
        }
        
        public static string Preferences {
            get {
                return ResourceManager.GetString("Preferences", resourceCulture);
            }
        }
        
        public static string Prescription {
            get {
                return ResourceManager.GetString("Prescription", resourceCulture);
            }
        }
        
        public static string Prescription_Details {
            get {
                return ResourceManager.GetString("Prescription_Details", resourceCulture);
            }
        }
        
        public static string Prescription_Mandatory {
            get {
                return ResourceManager.GetString("Prescription_Mandatory", resourceCulture);
            }
        }
        
        public static string Prescription_No {
            get {
                return ResourceManager.GetString("Prescription_No", resourceCulture);
            }
        }
        
        public static string Prescription_Note {
            get {
                return ResourceManager.GetString("Prescription_Note", resourceCulture);
            }
        }
        
        public static string PrescriptionMandatory {
            get {
                return ResourceManager.GetString("PrescriptionMandatory", resourceCulture);
            }
        }
        
        public static string Prescriptionno {
            get {
                return ResourceManager.GetString("Prescriptionno", resourceCulture);
            }
        }
        
        public static string PrescriptionNotFound {
            get {
                return ResourceManager.GetString("PrescriptionNotFound", resourceCulture);
            }
        }
        
        public static string PrescriptionNotMatchCustomer {
            get {
                return ResourceManager.GetString("PrescriptionNotMatchCustomer", resourceCulture);
            }
        }
        
        public static string PrescriptionNotMatching {
            get {
                return ResourceManager.GetString("PrescriptionNotMatching", resourceCulture);
            }
        }
        
        public static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }
        
        public static string Previous {
            get {
                return ResourceManager.GetString("Previous", resourceCulture);
            }
        }
        
        public static string PreviousSessionClosureAmount {
            get {
                return ResourceManager.GetString("PreviousSessionClosureAmount", resourceCulture);
            }
        }
        
        public static string Price {
            get {
                return ResourceManager.GetString("Price", resourceCulture);
            }
        }
        
        public static string Price_Level {
            get {
                return ResourceManager.GetString("Price_Level", resourceCulture);
            }
        }
        
        public static string Price_Level_Content {
            get {
                return ResourceManager.GetString("Price_Level_Content", resourceCulture);
            }
        }
        
        public static string Price_Level_View {
            get {
                return ResourceManager.GetString("Price_Level_View", resourceCulture);
            }
        }
        
        public static string Price_List {
            get {
                return ResourceManager.GetString("Price_List", resourceCulture);
            }
        }
        
        public static string Price_List_Content {
            get {
                return ResourceManager.GetString("Price_List_Content", resourceCulture);
            }
        }
        
        public static string PriceLevel_Extension_Name {
            get {
                return ResourceManager.GetString("PriceLevel_Extension_Name", resourceCulture);
            }
        }
        
        public static string PriceLevelAlreadyAppliedWarning {
            get {
                return ResourceManager.GetString("PriceLevelAlreadyAppliedWarning", resourceCulture);
            }
        }
        
        public static string PriceLevelRestrictionIfDiscountAppliedMessage {
            get {
                return ResourceManager.GetString("PriceLevelRestrictionIfDiscountAppliedMessage", resourceCulture);
            }
        }
        
        public static string Pricelist_Inactive_Header {
            get {
                return ResourceManager.GetString("Pricelist_Inactive_Header", resourceCulture);
            }
        }
        
        public static string Pricelist_Inactive_Msg {
            get {
                return ResourceManager.GetString("Pricelist_Inactive_Msg", resourceCulture);
            }
        }
        
        public static string PriceList_InActive_Warning {
            get {
                return ResourceManager.GetString("PriceList_InActive_Warning", resourceCulture);
            }
        }
        
        public static string PriceListItem_InActive_Warning {
            get {
                return ResourceManager.GetString("PriceListItem_InActive_Warning", resourceCulture);
            }
        }
        
        public static string PriiceMasterValidation {
            get {
                return ResourceManager.GetString("PriiceMasterValidation", resourceCulture);
            }
        }
        
        public static string Primary_Details {
            get {
                return ResourceManager.GetString("Primary_Details", resourceCulture);
            }
        }
        
        public static string PRIMARYDETAILS {
            get {
                return ResourceManager.GetString("PRIMARYDETAILS", resourceCulture);
            }
        }
        
        public static string Primaryloc_Changed_Header {
            get {
                return ResourceManager.GetString("Primaryloc_Changed_Header", resourceCulture);
            }
        }
        
        public static string Primaryloc_Changed_Msg {
            get {
                return ResourceManager.GetString("Primaryloc_Changed_Msg", resourceCulture);
            }
        }
        
        public static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }
        
        public static string Print_Invoice {
            get {
                return ResourceManager.GetString("Print_Invoice", resourceCulture);
            }
        }
        
        public static string Print_MultipleProfileNotFound {
            get {
                return ResourceManager.GetString("Print_MultipleProfileNotFound", resourceCulture);
            }
        }
        
        public static string Print_Preview {
            get {
                return ResourceManager.GetString("Print_Preview", resourceCulture);
            }
        }
        
        public static string Print_Preview_Transaction {
            get {
                return ResourceManager.GetString("Print_Preview_Transaction", resourceCulture);
            }
        }
        
        public static string Print_Profile {
            get {
                return ResourceManager.GetString("Print_Profile", resourceCulture);
            }
        }
        
        public static string Print_Recipt {
            get {
                return ResourceManager.GetString("Print_Recipt", resourceCulture);
            }
        }
        
        public static string Printer {
            get {
                return ResourceManager.GetString("Printer", resourceCulture);
            }
        }
        
        public static string Printer_Setup {
            get {
                return ResourceManager.GetString("Printer_Setup", resourceCulture);
            }
        }
        
        public static string PrinterConfigEnableWarning {
            get {
                return ResourceManager.GetString("PrinterConfigEnableWarning", resourceCulture);
            }
        }
        
        public static string PrinterNameNoneWarning {
            get {
                return ResourceManager.GetString("PrinterNameNoneWarning", resourceCulture);
            }
        }
        
        public static string PrintPreview {
            get {
                return ResourceManager.GetString("PrintPreview", resourceCulture);
            }
        }
        
        public static string Proceed {
            get {
                return ResourceManager.GetString("Proceed", resourceCulture);
            }
        }
        
        public static string Proceed_To_Claim {
            get {
                return ResourceManager.GetString("Proceed_To_Claim", resourceCulture);
            }
        }
        
        public static string ProceedClearCartMsg {
            get {
                return ResourceManager.GetString("ProceedClearCartMsg", resourceCulture);
            }
        }
        
        public static string Processed_CompleteSaleMsg {
            get {
                return ResourceManager.GetString("Processed_CompleteSaleMsg", resourceCulture);
            }
        }
        
        public static string Processing_Type {
            get {
                return ResourceManager.GetString("Processing_Type", resourceCulture);
            }
        }
        
        public static string ProdDesc {
            get {
                return ResourceManager.GetString("ProdDesc", resourceCulture);
            }
        }
        
        public static string Product {
            get {
                return ResourceManager.GetString("Product", resourceCulture);
            }
        }
        
        public static string Product_Name {
            get {
                return ResourceManager.GetString("Product_Name", resourceCulture);
            }
        }
        
        public static string Product_Search {
            get {
                return ResourceManager.GetString("Product_Search", resourceCulture);
            }
        }
        
        public static string ProductAlreadyHasFree {
            get {
                return ResourceManager.GetString("ProductAlreadyHasFree", resourceCulture);
            }
        }
        
        public static string ProductNotAvailablelnServer {
            get {
                return ResourceManager.GetString("ProductNotAvailablelnServer", resourceCulture);
            }
        }
        
        public static string ProfitCalculationException {
            get {
                return ResourceManager.GetString("ProfitCalculationException", resourceCulture);
            }
        }
        
        public static string PswdAuthHeaderMsg {
            get {
                return ResourceManager.GetString("PswdAuthHeaderMsg", resourceCulture);
            }
        }
        
        public static string Qty_Batch_Info {
            get {
                return ResourceManager.GetString("Qty_Batch_Info", resourceCulture);
            }
        }
        
        public static string Qty_Plus_Free_Rate_History {
            get {
                return ResourceManager.GetString("Qty_Plus_Free_Rate_History", resourceCulture);
            }
        }
        
        public static string Qty_Vaidation {
            get {
                return ResourceManager.GetString("Qty_Vaidation", resourceCulture);
            }
        }
        
        public static string QtyExceedException {
            get {
                return ResourceManager.GetString("QtyExceedException", resourceCulture);
            }
        }
        
        public static string Quantity {
            get {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }
        
        public static string Quantity_Avail_Info {
            get {
                return ResourceManager.GetString("Quantity_Avail_Info", resourceCulture);
            }
        }
        
        public static string QuantityMismatch {
            get {
                return ResourceManager.GetString("QuantityMismatch", resourceCulture);
            }
        }
        
        public static string QuantityMismatchContent {
            get {
                return ResourceManager.GetString("QuantityMismatchContent", resourceCulture);
            }
        }
        
        public static string Rate_History_Invoice_No {
            get {
                return ResourceManager.GetString("Rate_History_Invoice_No", resourceCulture);
            }
        }
        
        public static string Rate_History_MRP {
            get {
                return ResourceManager.GetString("Rate_History_MRP", resourceCulture);
            }
        }
        
        public static string Rate_History_Select_Customer {
            get {
                return ResourceManager.GetString("Rate_History_Select_Customer", resourceCulture);
            }
        }
        
        public static string Rate_History_Selling_Price {
            get {
                return ResourceManager.GetString("Rate_History_Selling_Price", resourceCulture);
            }
        }
        
        public static string RateEditNotSupportForOfferItem {
            get {
                return ResourceManager.GetString("RateEditNotSupportForOfferItem", resourceCulture);
            }
        }
        
        public static string Rating {
            get {
                return ResourceManager.GetString("Rating", resourceCulture);
            }
        }
        
        public static string Reason {
            get {
                return ResourceManager.GetString("Reason", resourceCulture);
            }
        }
        
        public static string Recall_Bill {
            get {
                return ResourceManager.GetString("Recall_Bill", resourceCulture);
            }
        }
        
        public static string Recall_Items_Failed {
            get {
                return ResourceManager.GetString("Recall_Items_Failed", resourceCulture);
            }
        }
        
        public static string RecallBillWarningToClear {
            get {
                return ResourceManager.GetString("RecallBillWarningToClear", resourceCulture);
            }
        }
        
        public static string Receipt_No_Customer {
            get {
                return ResourceManager.GetString("Receipt_No_Customer", resourceCulture);
            }
        }
        
        public static string Receipt_Paid_Successfully {
            get {
                return ResourceManager.GetString("Receipt_Paid_Successfully", resourceCulture);
            }
        }
        
        public static string Receipt_Summary {
            get {
                return ResourceManager.GetString("Receipt_Summary", resourceCulture);
            }
        }
        
        public static string ReceiptClearValidation {
            get {
                return ResourceManager.GetString("ReceiptClearValidation", resourceCulture);
            }
        }
        
        public static string Receivable {
            get {
                return ResourceManager.GetString("Receivable", resourceCulture);
            }
        }
        
        public static string Receive {
            get {
                return ResourceManager.GetString("Receive", resourceCulture);
            }
        }
        
        public static string Recent_Purchase {
            get {
                return ResourceManager.GetString("Recent_Purchase", resourceCulture);
            }
        }
        
        public static string Record_Payment {
            get {
                return ResourceManager.GetString("Record_Payment", resourceCulture);
            }
        }
        
        public static string RecordPaymentSucceded {
            get {
                return ResourceManager.GetString("RecordPaymentSucceded", resourceCulture);
            }
        }
        
        public static string Redeem_Amount {
            get {
                return ResourceManager.GetString("Redeem_Amount", resourceCulture);
            }
        }
        
        public static string Redeem_Point {
            get {
                return ResourceManager.GetString("Redeem_Point", resourceCulture);
            }
        }
        
        public static string Reference {
            get {
                return ResourceManager.GetString("Reference", resourceCulture);
            }
        }
        
        public static string REFERENCE_NO {
            get {
                return ResourceManager.GetString("REFERENCE_NO", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string RefreshAndTryAgain {
            get {
                return ResourceManager.GetString("RefreshAndTryAgain", resourceCulture);
            }
        }
        
        public static string Refreshing_registration_data {
            get {
                return ResourceManager.GetString("Refreshing_registration_data", resourceCulture);
            }
        }
        
        public static string RefreshNow {
            get {
                return ResourceManager.GetString("RefreshNow", resourceCulture);
            }
        }
        
        public static string RefundsZeroBillAmountMessage {
            get {
                return ResourceManager.GetString("RefundsZeroBillAmountMessage", resourceCulture);
            }
        }
        
        public static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
        
        public static string Register_Again {
            get {
                return ResourceManager.GetString("Register_Again", resourceCulture);
            }
        }
        
        public static string Register_Allocated {
            get {
                return ResourceManager.GetString("Register_Allocated", resourceCulture);
            }
        }
        
        public static string Register_Closed {
            get {
                return ResourceManager.GetString("Register_Closed", resourceCulture);
            }
        }
        
        public static string Register_Closed_Msg {
            get {
                return ResourceManager.GetString("Register_Closed_Msg", resourceCulture);
            }
        }
        
        public static string Register_Deleted {
            get {
                return ResourceManager.GetString("Register_Deleted", resourceCulture);
            }
        }
        
        public static string Register_Deleted_Msg {
            get {
                return ResourceManager.GetString("Register_Deleted_Msg", resourceCulture);
            }
        }
        
        public static string Register_Error {
            get {
                return ResourceManager.GetString("Register_Error", resourceCulture);
            }
        }
        
        public static string Register_Inactivated_Header {
            get {
                return ResourceManager.GetString("Register_Inactivated_Header", resourceCulture);
            }
        }
        
        public static string Register_Inactivated_Msg {
            get {
                return ResourceManager.GetString("Register_Inactivated_Msg", resourceCulture);
            }
        }
        
        public static string Register_Inactive_Info {
            get {
                return ResourceManager.GetString("Register_Inactive_Info", resourceCulture);
            }
        }
        
        public static string REGISTER_SESSION {
            get {
                return ResourceManager.GetString("REGISTER_SESSION", resourceCulture);
            }
        }
        
        public static string Register_Try_Again {
            get {
                return ResourceManager.GetString("Register_Try_Again", resourceCulture);
            }
        }
        
        public static string Register_Unavailable {
            get {
                return ResourceManager.GetString("Register_Unavailable", resourceCulture);
            }
        }
        
        public static string Register_Unavailable_Msg {
            get {
                return ResourceManager.GetString("Register_Unavailable_Msg", resourceCulture);
            }
        }
        
        public static string RegisterActiveDescription {
            get {
                return ResourceManager.GetString("RegisterActiveDescription", resourceCulture);
            }
        }
        
        public static string RegisterActiveHeader {
            get {
                return ResourceManager.GetString("RegisterActiveHeader", resourceCulture);
            }
        }
        
        public static string RegisterAlreadyActiveWarningForThirdParty {
            get {
                return ResourceManager.GetString("RegisterAlreadyActiveWarningForThirdParty", resourceCulture);
            }
        }
        
        public static string RegisterMappingRestrictionAlert {
            get {
                return ResourceManager.GetString("RegisterMappingRestrictionAlert", resourceCulture);
            }
        }
        
        public static string RegistrationAutoShutDownMessage {
            get {
                return ResourceManager.GetString("RegistrationAutoShutDownMessage", resourceCulture);
            }
        }
        
        public static string Reject {
            get {
                return ResourceManager.GetString("Reject", resourceCulture);
            }
        }
        
        public static string Remaining_Advance {
            get {
                return ResourceManager.GetString("Remaining_Advance", resourceCulture);
            }
        }
        
        public static string Remaining_Amount {
            get {
                return ResourceManager.GetString("Remaining_Amount", resourceCulture);
            }
        }
        
        public static string Remarks {
            get {
                return ResourceManager.GetString("Remarks", resourceCulture);
            }
        }
        
        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        public static string Remove_Applied_Customization {
            get {
                return ResourceManager.GetString("Remove_Applied_Customization", resourceCulture);
            }
        }
        
        public static string Remove_Bill_Discount_Header {
            get {
                return ResourceManager.GetString("Remove_Bill_Discount_Header", resourceCulture);
            }
        }
        
        public static string Remove_Customer {
            get {
                return ResourceManager.GetString("Remove_Customer", resourceCulture);
            }
        }
        
        public static string Remove_Customer_Content {
            get {
                return ResourceManager.GetString("Remove_Customer_Content", resourceCulture);
            }
        }
        
        public static string Remove_From_Cart {
            get {
                return ResourceManager.GetString("Remove_From_Cart", resourceCulture);
            }
        }
        
        public static string Remove_Items {
            get {
                return ResourceManager.GetString("Remove_Items", resourceCulture);
            }
        }
        
        public static string Remove_Payment_Header {
            get {
                return ResourceManager.GetString("Remove_Payment_Header", resourceCulture);
            }
        }
        
        public static string Remove_Payment_Msg {
            get {
                return ResourceManager.GetString("Remove_Payment_Msg", resourceCulture);
            }
        }
        
        public static string Remove_Payments {
            get {
                return ResourceManager.GetString("Remove_Payments", resourceCulture);
            }
        }
        
        public static string Remove_Payments_Alert_Header {
            get {
                return ResourceManager.GetString("Remove_Payments_Alert_Header", resourceCulture);
            }
        }
        
        public static string Remove_Payments_Alert_Msg {
            get {
                return ResourceManager.GetString("Remove_Payments_Alert_Msg", resourceCulture);
            }
        }
        
        public static string RemoveAllInactivePricelvl {
            get {
                return ResourceManager.GetString("RemoveAllInactivePricelvl", resourceCulture);
            }
        }
        
        public static string RemoveAppliedDiscount {
            get {
                return ResourceManager.GetString("RemoveAppliedDiscount", resourceCulture);
            }
        }
        
        public static string RemoveAppliedPriceLevel {
            get {
                return ResourceManager.GetString("RemoveAppliedPriceLevel", resourceCulture);
            }
        }
        
        public static string RemoveAppliedPriceLevelAndBillDisc {
            get {
                return ResourceManager.GetString("RemoveAppliedPriceLevelAndBillDisc", resourceCulture);
            }
        }
        
        public static string RemoveAppliedPriceLevelForCustomer {
            get {
                return ResourceManager.GetString("RemoveAppliedPriceLevelForCustomer", resourceCulture);
            }
        }
        
        public static string RemoveBillDiscountMessage {
            get {
                return ResourceManager.GetString("RemoveBillDiscountMessage", resourceCulture);
            }
        }
        
        public static string RemoveCash {
            get {
                return ResourceManager.GetString("RemoveCash", resourceCulture);
            }
        }
        
        public static string RemoveCustomer {
            get {
                return ResourceManager.GetString("RemoveCustomer", resourceCulture);
            }
        }
        
        public static string RemoveCustomerMessage {
            get {
                return ResourceManager.GetString("RemoveCustomerMessage", resourceCulture);
            }
        }
        
        public static string RemoveFavItemError {
            get {
                return ResourceManager.GetString("RemoveFavItemError", resourceCulture);
            }
        }
        
        public static string RemoveFavItemMessage {
            get {
                return ResourceManager.GetString("RemoveFavItemMessage", resourceCulture);
            }
        }
        
        public static string RemoveHoldBillWarning {
            get {
                return ResourceManager.GetString("RemoveHoldBillWarning", resourceCulture);
            }
        }
        
        public static string RemoveInactiveItem {
            get {
                return ResourceManager.GetString("RemoveInactiveItem", resourceCulture);
            }
        }
        
        public static string RemoveItem {
            get {
                return ResourceManager.GetString("RemoveItem", resourceCulture);
            }
        }
        
        public static string RemoveItemFromCartWarning {
            get {
                return ResourceManager.GetString("RemoveItemFromCartWarning", resourceCulture);
            }
        }
        
        public static string RemovePriceLevelMessage {
            get {
                return ResourceManager.GetString("RemovePriceLevelMessage", resourceCulture);
            }
        }
        
        public static string RemoveProceed {
            get {
                return ResourceManager.GetString("RemoveProceed", resourceCulture);
            }
        }
        
        public static string RemoveSalesManMessage {
            get {
                return ResourceManager.GetString("RemoveSalesManMessage", resourceCulture);
            }
        }
        
        public static string RepName {
            get {
                return ResourceManager.GetString("RepName", resourceCulture);
            }
        }
        
        public static string Reprint {
            get {
                return ResourceManager.GetString("Reprint", resourceCulture);
            }
        }
        
        public static string Reprint_Dealer_Retailer_App {
            get {
                return ResourceManager.GetString("Reprint_Dealer_Retailer_App", resourceCulture);
            }
        }
        
        public static string Reprint_InvoiceDate {
            get {
                return ResourceManager.GetString("Reprint_InvoiceDate", resourceCulture);
            }
        }
        
        public static string Reprint_NotAllowed {
            get {
                return ResourceManager.GetString("Reprint_NotAllowed", resourceCulture);
            }
        }
        
        public static string Reprint_Note {
            get {
                return ResourceManager.GetString("Reprint_Note", resourceCulture);
            }
        }
        
        public static string Reprint_OrderDate {
            get {
                return ResourceManager.GetString("Reprint_OrderDate", resourceCulture);
            }
        }
        
        public static string Reprint_PrintMapping_Error {
            get {
                return ResourceManager.GetString("Reprint_PrintMapping_Error", resourceCulture);
            }
        }
        
        public static string Reprint_ReturnDate {
            get {
                return ResourceManager.GetString("Reprint_ReturnDate", resourceCulture);
            }
        }
        
        public static string Reprint_SalesMan {
            get {
                return ResourceManager.GetString("Reprint_SalesMan", resourceCulture);
            }
        }
        
        public static string Reprint_SearchBy_InvoiceNo {
            get {
                return ResourceManager.GetString("Reprint_SearchBy_InvoiceNo", resourceCulture);
            }
        }
        
        public static string Reprint_SearchBy_OrderNo {
            get {
                return ResourceManager.GetString("Reprint_SearchBy_OrderNo", resourceCulture);
            }
        }
        
        public static string Reprint_Sold_by {
            get {
                return ResourceManager.GetString("Reprint_Sold_by", resourceCulture);
            }
        }
        
        public static string Reprint_Sold_on {
            get {
                return ResourceManager.GetString("Reprint_Sold_on", resourceCulture);
            }
        }
        
        public static string ReprintThroughServerRestrictions {
            get {
                return ResourceManager.GetString("ReprintThroughServerRestrictions", resourceCulture);
            }
        }
        
        public static string Resend_OTP {
            get {
                return ResourceManager.GetString("Resend_OTP", resourceCulture);
            }
        }
        
        public static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        public static string Restart_Peripherals {
            get {
                return ResourceManager.GetString("Restart_Peripherals", resourceCulture);
            }
        }
        
        public static string Restrict_transaction_successful {
            get {
                return ResourceManager.GetString("Restrict_transaction_successful", resourceCulture);
            }
        }
        
        public static string RestrictCustomerMsgForIntegratedPayment {
            get {
                return ResourceManager.GetString("RestrictCustomerMsgForIntegratedPayment", resourceCulture);
            }
        }
        
        public static string RestrictMoreThanOneSchemeOfferSelection {
            get {
                return ResourceManager.GetString("RestrictMoreThanOneSchemeOfferSelection", resourceCulture);
            }
        }
        
        public static string RestrictMoreThanOneSpecialOfferSelection {
            get {
                return ResourceManager.GetString("RestrictMoreThanOneSpecialOfferSelection", resourceCulture);
            }
        }
        
        public static string RestrictSoToSaleItemAddition {
            get {
                return ResourceManager.GetString("RestrictSoToSaleItemAddition", resourceCulture);
            }
        }
        
        public static string Results_Not_Found {
            get {
                return ResourceManager.GetString("Results_Not_Found", resourceCulture);
            }
        }
        
        public static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        public static string Return_Date {
            get {
                return ResourceManager.GetString("Return_Date", resourceCulture);
            }
        }
        
        public static string Return_Invoice_No {
            get {
                return ResourceManager.GetString("Return_Invoice_No", resourceCulture);
            }
        }
        
        public static string ReturnCustomizationRestrictionMessage {
            get {
                return ResourceManager.GetString("ReturnCustomizationRestrictionMessage", resourceCulture);
            }
        }
        
        public static string Revamped_Ui_Message {
            get {
                return ResourceManager.GetString("Revamped_Ui_Message", resourceCulture);
            }
        }
        
        public static string RiderInfo {
            get {
                return ResourceManager.GetString("RiderInfo", resourceCulture);
            }
        }
        
        public static string RiderNotAssigned {
            get {
                return ResourceManager.GetString("RiderNotAssigned", resourceCulture);
            }
        }
        
        public static string Right_Hand_User_Experience {
            get {
                return ResourceManager.GetString("Right_Hand_User_Experience", resourceCulture);
            }
        }
        
        public static string Right_To_Left_Numpad {
            get {
                return ResourceManager.GetString("Right_To_Left_Numpad", resourceCulture);
            }
        }
        
        public static string Round_Off {
            get {
                return ResourceManager.GetString("Round_Off", resourceCulture);
            }
        }
        
        public static string Row_No {
            get {
                return ResourceManager.GetString("Row_No", resourceCulture);
            }
        }
        
        public static string RRN_Credits_Available {
            get {
                return ResourceManager.GetString("RRN_Credits_Available", resourceCulture);
            }
        }
        
        public static string RrnAmount {
            get {
                return ResourceManager.GetString("RrnAmount", resourceCulture);
            }
        }
        
        public static string Rx_Date {
            get {
                return ResourceManager.GetString("Rx_Date", resourceCulture);
            }
        }
        
        public static string RxName {
            get {
                return ResourceManager.GetString("RxName", resourceCulture);
            }
        }
        
        public static string Sale_Bill_Convert_Name {
            get {
                return ResourceManager.GetString("Sale_Bill_Convert_Name", resourceCulture);
            }
        }
        
        public static string Sale_History {
            get {
                return ResourceManager.GetString("Sale_History", resourceCulture);
            }
        }
        
        public static string Sale_History_Not_Available {
            get {
                return ResourceManager.GetString("Sale_History_Not_Available", resourceCulture);
            }
        }
        
        public static string Sale_History_Not_Available_For_Customer_Message {
            get {
                return ResourceManager.GetString("Sale_History_Not_Available_For_Customer_Message", resourceCulture);
            }
        }
        
        public static string Sale_Return_Customer_Modify {
            get {
                return ResourceManager.GetString("Sale_Return_Customer_Modify", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Amount {
            get {
                return ResourceManager.GetString("SaleCartExtension_Amount", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Amt {
            get {
                return ResourceManager.GetString("SaleCartExtension_Amt", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Batch {
            get {
                return ResourceManager.GetString("SaleCartExtension_Batch", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Brand {
            get {
                return ResourceManager.GetString("SaleCartExtension_Brand", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Code {
            get {
                return ResourceManager.GetString("SaleCartExtension_Code", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Default {
            get {
                return ResourceManager.GetString("SaleCartExtension_Default", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Disc {
            get {
                return ResourceManager.GetString("SaleCartExtension_Disc", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Expiry {
            get {
                return ResourceManager.GetString("SaleCartExtension_Expiry", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_FreeQty {
            get {
                return ResourceManager.GetString("SaleCartExtension_FreeQty", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Id {
            get {
                return ResourceManager.GetString("SaleCartExtension_Id", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_IsInclusive {
            get {
                return ResourceManager.GetString("SaleCartExtension_IsInclusive", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_IU {
            get {
                return ResourceManager.GetString("SaleCartExtension_IU", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_KOM {
            get {
                return ResourceManager.GetString("SaleCartExtension_KOM", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Meters {
            get {
                return ResourceManager.GetString("SaleCartExtension_Meters", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_MFR {
            get {
                return ResourceManager.GetString("SaleCartExtension_MFR", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_MRP {
            get {
                return ResourceManager.GetString("SaleCartExtension_MRP", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Name {
            get {
                return ResourceManager.GetString("SaleCartExtension_Name", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_No {
            get {
                return ResourceManager.GetString("SaleCartExtension_No", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_NoOfFree {
            get {
                return ResourceManager.GetString("SaleCartExtension_NoOfFree", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_NoOfPacks {
            get {
                return ResourceManager.GetString("SaleCartExtension_NoOfPacks", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Packing {
            get {
                return ResourceManager.GetString("SaleCartExtension_Packing", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_PDiscPerLtr {
            get {
                return ResourceManager.GetString("SaleCartExtension_PDiscPerLtr", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Pharmacy {
            get {
                return ResourceManager.GetString("SaleCartExtension_Pharmacy", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Price {
            get {
                return ResourceManager.GetString("SaleCartExtension_Price", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_PriceLevel {
            get {
                return ResourceManager.GetString("SaleCartExtension_PriceLevel", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Qty {
            get {
                return ResourceManager.GetString("SaleCartExtension_Qty", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Quantity {
            get {
                return ResourceManager.GetString("SaleCartExtension_Quantity", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_R_S_B {
            get {
                return ResourceManager.GetString("SaleCartExtension_R_S_B", resourceCulture);
            }
        }
        
        public static string SaleCartExtension_Rate {
            get {
                return ResourceManager.GetString("SaleCartExtension_Rate", resourceCulture);
            }
        }
    }
}
