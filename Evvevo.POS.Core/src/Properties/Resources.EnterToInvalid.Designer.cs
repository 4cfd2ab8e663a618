namespace Evvevo.POS.Core.Properties {
    public partial class Resources {

        public static string Enter_Quantity_Free {
            get {
                return ResourceManager.GetString("Enter_Quantity_Free", resourceCulture);
            }
        }

        public static string Enter_Remarks {
            get {
                return ResourceManager.GetString("Enter_Remarks", resourceCulture);
            }
        }

        public static string Enter_Selling_Price {
            get {
                return ResourceManager.GetString("Enter_Selling_Price", resourceCulture);
            }
        }

        public static string Enter_the_Cash_in_Hand {
            get {
                return ResourceManager.GetString("Enter_the_Cash_in_Hand", resourceCulture);
            }
        }

        public static string Enter_Username {
            get {
                return ResourceManager.GetString("Enter_Username", resourceCulture);
            }
        }

        public static string Enter_Voucher_Number {
            get {
                return ResourceManager.GetString("Enter_Voucher_Number", resourceCulture);
            }
        }

        public static string Enter_your_credentials {
            get {
                return ResourceManager.GetString("Enter_your_credentials", resourceCulture);
            }
        }

        public static string EnterAmount {
            get {
                return ResourceManager.GetString("EnterAmount", resourceCulture);
            }
        }

        public static string EnterDONum {
            get {
                return ResourceManager.GetString("EnterDONum", resourceCulture);
            }
        }

        public static string EnterDONumber {
            get {
                return ResourceManager.GetString("EnterDONumber", resourceCulture);
            }
        }

        public static string Entered_Mobile_Number {
            get {
                return ResourceManager.GetString("Entered_Mobile_Number", resourceCulture);
            }
        }

        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        public static string Error_SO {
            get {
                return ResourceManager.GetString("Error_SO", resourceCulture);
            }
        }

        public static string ErrorInGettingDeviceId {
            get {
                return ResourceManager.GetString("ErrorInGettingDeviceId", resourceCulture);
            }
        }

        public static string Exceeded_By {
            get {
                return ResourceManager.GetString("Exceeded_By", resourceCulture);
            }
        }

        public static string Excepted_Cash {
            get {
                return ResourceManager.GetString("Excepted_Cash", resourceCulture);
            }
        }

        public static string ExceptionHandler_Contact_ADMIN {
            get {
                return ResourceManager.GetString("ExceptionHandler_Contact_ADMIN", resourceCulture);
            }
        }

        public static string ExceptionHandler_Support_Chat {
            get {
                return ResourceManager.GetString("ExceptionHandler_Support_Chat", resourceCulture);
            }
        }

        public static string ExceptionHandler_Try__again {
            get {
                return ResourceManager.GetString("ExceptionHandler_Try _again", resourceCulture);
            }
        }

        public static string ExceptionOccuredWhilePerformingPayment {
            get {
                return ResourceManager.GetString("ExceptionOccuredWhilePerformingPayment", resourceCulture);
            }
        }

        public static string Excess {
            get {
                return ResourceManager.GetString("Excess", resourceCulture);
            }
        }

        public static string Excess_Payment {
            get {
                return ResourceManager.GetString("Excess_Payment", resourceCulture);
            }
        }

        public static string Excess_Shortage {
            get {
                return ResourceManager.GetString("Excess_Shortage", resourceCulture);
            }
        }

        public static string Excess_Voucher_Amount {
            get {
                return ResourceManager.GetString("Excess_Voucher_Amount", resourceCulture);
            }
        }

        public static string ExcessAmountWarning {
            get {
                return ResourceManager.GetString("ExcessAmountWarning", resourceCulture);
            }
        }

        public static string ExcessReceiptAmount {
            get {
                return ResourceManager.GetString("ExcessReceiptAmount", resourceCulture);
            }
        }

        public static string ExcesstenderNotAllowed {
            get {
                return ResourceManager.GetString("ExcesstenderNotAllowed", resourceCulture);
            }
        }

        public static string Exciting_Offer {
            get {
                return ResourceManager.GetString("Exciting_Offer", resourceCulture);
            }
        }

        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }

        public static string Exit_App {
            get {
                return ResourceManager.GetString("Exit_App", resourceCulture);
            }
        }

        public static string Exit_App_Confirmation {
            get {
                return ResourceManager.GetString("Exit_App_Confirmation", resourceCulture);
            }
        }

        public static string Exit_BackupInProgress {
            get {
                return ResourceManager.GetString("Exit_BackupInProgress", resourceCulture);
            }
        }

        public static string ExitApp_SessionCloseMandate {
            get {
                return ResourceManager.GetString("ExitApp_SessionCloseMandate", resourceCulture);
            }
        }

        public static string ExitApp_SessionCloseMessage {
            get {
                return ResourceManager.GetString("ExitApp_SessionCloseMessage", resourceCulture);
            }
        }

        public static string ExitMessage {
            get {
                return ResourceManager.GetString("ExitMessage", resourceCulture);
            }
        }

        public static string Expected_Amount {
            get {
                return ResourceManager.GetString("Expected_Amount", resourceCulture);
            }
        }

        public static string Expected_Delivery_Date {
            get {
                return ResourceManager.GetString("Expected_Delivery_Date", resourceCulture);
            }
        }

        public static string ExpectedAmountInCashDrawer {
            get {
                return ResourceManager.GetString("ExpectedAmountInCashDrawer", resourceCulture);
            }
        }

        public static string ExperienceSimplicity {
            get {
                return ResourceManager.GetString("ExperienceSimplicity", resourceCulture);
            }
        }

        public static string Expiry_Date {
            get {
                return ResourceManager.GetString("Expiry_Date", resourceCulture);
            }
        }

        public static string Explore_Now {
            get {
                return ResourceManager.GetString("Explore_Now", resourceCulture);
            }
        }

        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }

        public static string Export_Configure_Msg {
            get {
                return ResourceManager.GetString("Export_Configure_Msg", resourceCulture);
            }
        }

        public static string Export_options_disabled {
            get {
                return ResourceManager.GetString("Export_options_disabled", resourceCulture);
            }
        }

        public static string Export_PrintConfirmationMessage {
            get {
                return ResourceManager.GetString("Export_PrintConfirmationMessage", resourceCulture);
            }
        }

        public static string ExportConfigEnableWarning {
            get {
                return ResourceManager.GetString("ExportConfigEnableWarning", resourceCulture);
            }
        }

        public static string ExportExtension_DoNotPrint {
            get {
                return ResourceManager.GetString("ExportExtension_DoNotPrint", resourceCulture);
            }
        }

        public static string ExportExtension_Mail {
            get {
                return ResourceManager.GetString("ExportExtension_Mail", resourceCulture);
            }
        }

        public static string ExportExtension_Mail_Desc {
            get {
                return ResourceManager.GetString("ExportExtension_Mail_Desc", resourceCulture);
            }
        }

        public static string ExportExtension_Pdf {
            get {
                return ResourceManager.GetString("ExportExtension_Pdf", resourceCulture);
            }
        }

        public static string ExportExtension_PDF_Desc {
            get {
                return ResourceManager.GetString("ExportExtension_PDF_Desc", resourceCulture);
            }
        }

        public static string ExportExtension_Print {
            get {
                return ResourceManager.GetString("ExportExtension_Print", resourceCulture);
            }
        }

        public static string ExportExtension_Print_Desc {
            get {
                return ResourceManager.GetString("ExportExtension_Print_Desc", resourceCulture);
            }
        }

        public static string ExportExtension_Xps {
            get {
                return ResourceManager.GetString("ExportExtension_Xps", resourceCulture);
            }
        }

        public static string ExportExtension_XPS_Desc {
            get {
                return ResourceManager.GetString("ExportExtension_XPS_Desc", resourceCulture);
            }
        }

        public static string ExportOrder_PrintConfirmationMessage {
            get {
                return ResourceManager.GetString("ExportOrder_PrintConfirmationMessage", resourceCulture);
            }
        }

        public static string ExportReceiptConfigEnableWarning {
            get {
                return ResourceManager.GetString("ExportReceiptConfigEnableWarning", resourceCulture);
            }
        }

        public static string Extension_AddRRN {
            get {
                return ResourceManager.GetString("Extension_AddRRN", resourceCulture);
            }
        }

        public static string Extension_AddVoucher {
            get {
                return ResourceManager.GetString("Extension_AddVoucher", resourceCulture);
            }
        }

        public static string Extension_BalanceToBePaid {
            get {
                return ResourceManager.GetString("Extension_BalanceToBePaid", resourceCulture);
            }
        }

        public static string Extension_BillGrid_WeighScaleFailure {
            get {
                return ResourceManager.GetString("Extension_BillGrid_WeighScaleFailure", resourceCulture);
            }
        }

        public static string Extension_BillGrid_WeighScaleNotConfigured {
            get {
                return ResourceManager.GetString("Extension_BillGrid_WeighScaleNotConfigured", resourceCulture);
            }
        }

        public static string Extension_Change_to_Give {
            get {
                return ResourceManager.GetString("Extension_Change_to_Give", resourceCulture);
            }
        }

        public static string Extension_Discount {
            get {
                return ResourceManager.GetString("Extension_Discount", resourceCulture);
            }
        }

        public static string Extension_Discount_Amount {
            get {
                return ResourceManager.GetString("Extension_Discount_Amount", resourceCulture);
            }
        }

        public static string Extension_discount_Percentage {
            get {
                return ResourceManager.GetString("Extension_discount_Percentage", resourceCulture);
            }
        }

        public static string Extension_ExcessAmount_Warning {
            get {
                return ResourceManager.GetString("Extension_ExcessAmount_Warning", resourceCulture);
            }
        }

        public static string Extension_Insufficient_Redemption {
            get {
                return ResourceManager.GetString("Extension_Insufficient_Redemption", resourceCulture);
            }
        }

        public static string Extension_Landing_Cost {
            get {
                return ResourceManager.GetString("Extension_Landing_Cost", resourceCulture);
            }
        }

        public static string Extension_LessAmount_Warning {
            get {
                return ResourceManager.GetString("Extension_LessAmount_Warning", resourceCulture);
            }
        }

        public static string Extension_Loylaty_CurrentPoints {
            get {
                return ResourceManager.GetString("Extension_Loylaty_CurrentPoints", resourceCulture);
            }
        }

        public static string Extension_Loylaty_ElgibleAmount {
            get {
                return ResourceManager.GetString("Extension_Loylaty_ElgibleAmount", resourceCulture);
            }
        }

        public static string Extension_Loylaty_End_Value {
            get {
                return ResourceManager.GetString("Extension_Loylaty_End_Value", resourceCulture);
            }
        }

        public static string Extension_Loylaty_Equal_Value {
            get {
                return ResourceManager.GetString("Extension_Loylaty_Equal_Value", resourceCulture);
            }
        }

        public static string Extension_Loylaty_EqualPoints {
            get {
                return ResourceManager.GetString("Extension_Loylaty_EqualPoints", resourceCulture);
            }
        }

        public static string Extension_Loylaty_Id {
            get {
                return ResourceManager.GetString("Extension_Loylaty_Id", resourceCulture);
            }
        }

        public static string Extension_Loylaty_LoyaltyDetails {
            get {
                return ResourceManager.GetString("Extension_Loylaty_LoyaltyDetails", resourceCulture);
            }
        }

        public static string Extension_Loylaty_Points {
            get {
                return ResourceManager.GetString("Extension_Loylaty_Points", resourceCulture);
            }
        }

        public static string Extension_Loylaty_SlabDetals {
            get {
                return ResourceManager.GetString("Extension_Loylaty_SlabDetals", resourceCulture);
            }
        }

        public static string Extension_Loylaty_St_Value {
            get {
                return ResourceManager.GetString("Extension_Loylaty_St_Value", resourceCulture);
            }
        }

        public static string Extension_Minimum_Redeemption_Point {
            get {
                return ResourceManager.GetString("Extension_Minimum_Redeemption_Point", resourceCulture);
            }
        }

        public static string Extension_Minimum_Redemption_Point {
            get {
                return ResourceManager.GetString("Extension_Minimum_Redemption_Point", resourceCulture);
            }
        }

        public static string Extension_Offer_Disc_Amount {
            get {
                return ResourceManager.GetString("Extension_Offer_Disc_Amount", resourceCulture);
            }
        }

        public static string Extension_OpenItem_Remark_Mandatory {
            get {
                return ResourceManager.GetString("Extension_OpenItem_Remark_Mandatory", resourceCulture);
            }
        }

        public static string Extension_Price_EmptyValue {
            get {
                return ResourceManager.GetString("Extension_Price_EmptyValue", resourceCulture);
            }
        }

        public static string Extension_Price_MRP {
            get {
                return ResourceManager.GetString("Extension_Price_MRP", resourceCulture);
            }
        }

        public static string Extension_Price_ZeroValue {
            get {
                return ResourceManager.GetString("Extension_Price_ZeroValue", resourceCulture);
            }
        }

        public static string Extension_Purchase {
            get {
                return ResourceManager.GetString("Extension_Purchase", resourceCulture);
            }
        }

        public static string Extension_RRN_NO {
            get {
                return ResourceManager.GetString("Extension_RRN_NO", resourceCulture);
            }
        }

        public static string Extension_Selling_Price {
            get {
                return ResourceManager.GetString("Extension_Selling_Price", resourceCulture);
            }
        }

        public static string Extension_SellingPrice_Child_nonZero {
            get {
                return ResourceManager.GetString("Extension_SellingPrice_Child_nonZero", resourceCulture);
            }
        }

        public static string Extension_StillRemaining {
            get {
                return ResourceManager.GetString("Extension_StillRemaining", resourceCulture);
            }
        }

        public static string Extension_VoucherNumber {
            get {
                return ResourceManager.GetString("Extension_VoucherNumber", resourceCulture);
            }
        }

        public static string Extension_VoucherType {
            get {
                return ResourceManager.GetString("Extension_VoucherType", resourceCulture);
            }
        }

        public static string Extesion_Loyalty_Excess_Amount {
            get {
                return ResourceManager.GetString("Extesion_Loyalty_Excess_Amount", resourceCulture);
            }
        }

        public static string FailureFeedbackPosting {
            get {
                return ResourceManager.GetString("FailureFeedbackPosting", resourceCulture);
            }
        }

        public static string Feed {
            get {
                return ResourceManager.GetString("Feed", resourceCulture);
            }
        }

        public static string Feedback {
            get {
                return ResourceManager.GetString("Feedback", resourceCulture);
            }
        }

        public static string Feedback_Remark {
            get {
                return ResourceManager.GetString("Feedback_Remark", resourceCulture);
            }
        }

        public static string Feedback_Type {
            get {
                return ResourceManager.GetString("Feedback_Type", resourceCulture);
            }
        }

        public static string FeedBackValidation {
            get {
                return ResourceManager.GetString("FeedBackValidation", resourceCulture);
            }
        }

        public static string FetchDO {
            get {
                return ResourceManager.GetString("FetchDO", resourceCulture);
            }
        }

        public static string Fetch_Customer_Details {
            get {
                return ResourceManager.GetString("Fetch_Customer_Details", resourceCulture);
            }
        }

        public static string Fetching_Item_Qty {
            get {
                return ResourceManager.GetString("Fetching_Item_Qty", resourceCulture);
            }
        }

        public static string Fetching_Peripherals {
            get {
                return ResourceManager.GetString("Fetching_Peripherals", resourceCulture);
            }
        }

        public static string Fetching_Sales_Return {
            get {
                return ResourceManager.GetString("Fetching_Sales_Return", resourceCulture);
            }
        }

        public static string Fetching_Transaction_Status {
            get {
                return ResourceManager.GetString("Fetching_Transaction_Status", resourceCulture);
            }
        }

        public static string FetchingSalesOrders {
            get {
                return ResourceManager.GetString("FetchingSalesOrders", resourceCulture);
            }
        }

        public static string FetchSalesOrder {
            get {
                return ResourceManager.GetString("FetchSalesOrder", resourceCulture);
            }
        }

        public static string Filter_by_status {
            get {
                return ResourceManager.GetString("Filter by status", resourceCulture);
            }
        }

        public static string Financial_Year_End {
            get {
                return ResourceManager.GetString("Financial_Year_End", resourceCulture);
            }
        }

        public static string First_login_before_server {
            get {
                return ResourceManager.GetString("First_login_before_server", resourceCulture);
            }
        }

        public static string Follow_The_Instruction_OnTerminal {
            get {
                return ResourceManager.GetString("Follow_The_Instruction_OnTerminal", resourceCulture);
            }
        }

        public static string Food_ready {
            get {
                return ResourceManager.GetString("Food ready", resourceCulture);
            }
        }

        public static string Force_Full_Sync {
            get {
                return ResourceManager.GetString("Force_Full_Sync", resourceCulture);
            }
        }

        public static string FqtyValidationIsFree {
            get {
                return ResourceManager.GetString("FqtyValidationIsFree", resourceCulture);
            }
        }

        public static string Free_Exceeds_Offer_Message {
            get {
                return ResourceManager.GetString("Free_Exceeds_Offer_Message", resourceCulture);
            }
        }

        public static string Free_Plan_Restriction_Message {
            get {
                return ResourceManager.GetString("Free_Plan_Restriction_Message", resourceCulture);
            }
        }

        public static string Free_Quantity_Exceeds {
            get {
                return ResourceManager.GetString("Free_Quantity_Exceeds", resourceCulture);
            }
        }

        public static string Free_Quantity_Exceeds_No_Offer {
            get {
                return ResourceManager.GetString("Free_Quantity_Exceeds_No_Offer", resourceCulture);
            }
        }

        public static string FreeContentErrorMessage {
            get {
                return ResourceManager.GetString("FreeContentErrorMessage", resourceCulture);
            }
        }

        public static string FreeQuantity {
            get {
                return ResourceManager.GetString("FreeQuantity", resourceCulture);
            }
        }

        public static string FreeQuantityErrorMessage {
            get {
                return ResourceManager.GetString("FreeQuantityErrorMessage", resourceCulture);
            }
        }

        public static string FreeQuantityShouldNotBeGreaterThan {
            get {
                return ResourceManager.GetString("FreeQuantityShouldNotBeGreaterThan", resourceCulture);
            }
        }

        public static string Freight_Charges {
            get {
                return ResourceManager.GetString("Freight_Charges", resourceCulture);
            }
        }

        public static string FreightCharges {
            get {
                return ResourceManager.GetString("FreightCharges", resourceCulture);
            }
        }

        public static string FromDate_TitleCase {
            get {
                return ResourceManager.GetString("FromDate_TitleCase", resourceCulture);
            }
        }

        public static string FromDateShouldBeBeforeToDate {
            get {
                return ResourceManager.GetString("FromDateShouldBeBeforeToDate", resourceCulture);
            }
        }

        public static string FulfilledAtCheckout {
            get {
                return ResourceManager.GetString("FulfilledAtCheckout", resourceCulture);
            }
        }

        public static string Fulfillment_Type_Restriction {
            get {
                return ResourceManager.GetString("Fulfillment_Type_Restriction", resourceCulture);
            }
        }

        public static string FulfillmentRestriction {
            get {
                return ResourceManager.GetString("FulfillmentRestriction", resourceCulture);
            }
        }

        public static string Full_Sync {
            get {
                return ResourceManager.GetString("Full_Sync", resourceCulture);
            }
        }

        public static string Full_Sync_Confirmation {
            get {
                return ResourceManager.GetString("Full_Sync_Confirmation", resourceCulture);
            }
        }

        public static string Full_Sync_Toggle {
            get {
                return ResourceManager.GetString("Full_Sync_Toggle", resourceCulture);
            }
        }

        public static string FullBillReturnValidation {
            get {
                return ResourceManager.GetString("FullBillReturnValidation", resourceCulture);
            }
        }

        public static string FullfillmentMsg {
            get {
                return ResourceManager.GetString("FullfillmentMsg", resourceCulture);
            }
        }

        public static string FullSyncException {
            get {
                return ResourceManager.GetString("FullSyncException", resourceCulture);
            }
        }

        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }

        public static string Generate_Invoice {
            get {
                return ResourceManager.GetString("Generate_Invoice", resourceCulture);
            }
        }

        public static string Generate_Invoice_As {
            get {
                return ResourceManager.GetString("Generate_Invoice_As", resourceCulture);
            }
        }

        public static string GeneratedBy {
            get {
                return ResourceManager.GetString("GeneratedBy", resourceCulture);
            }
        }

        public static string GiftVoucher_Fail_Message {
            get {
                return ResourceManager.GetString("GiftVoucher_Fail_Message", resourceCulture);
            }
        }

        public static string GiftVoucher_No_Voucher_Available {
            get {
                return ResourceManager.GetString("GiftVoucher_No_Voucher_Available", resourceCulture);
            }
        }

        public static string GiftVoucher_No_Voucher_Sold {
            get {
                return ResourceManager.GetString("GiftVoucher_No_Voucher_Sold", resourceCulture);
            }
        }

        public static string Global_ItemSearch_WatermarkText {
            get {
                return ResourceManager.GetString("Global_ItemSearch_WatermarkText", resourceCulture);
            }
        }

        public static string GO {
            get {
                return ResourceManager.GetString("GO", resourceCulture);
            }
        }

        public static string Go_Back {
            get {
                return ResourceManager.GetString("Go_Back", resourceCulture);
            }
        }

        public static string GoBill_Min_Version {
            get {
                return ResourceManager.GetString("GoBill_Min_Version", resourceCulture);
            }
        }

        public static string GoBill_Product_Desc {
            get {
                return ResourceManager.GetString("GoBill_Product_Desc", resourceCulture);
            }
        }

        public static string Good_Afternoon {
            get {
                return ResourceManager.GetString("Good_Afternoon", resourceCulture);
            }
        }

        public static string Good_Evening {
            get {
                return ResourceManager.GetString("Good_Evening", resourceCulture);
            }
        }

        public static string Good_Morning {
            get {
                return ResourceManager.GetString("Good_Morning", resourceCulture);
            }
        }

        public static string GSTRegularCartValidation {
            get {
                return ResourceManager.GetString("GSTRegularCartValidation", resourceCulture);
            }
        }

        public static string GSTRegularCartValidationForConsumer {
            get {
                return ResourceManager.GetString("GSTRegularCartValidationForConsumer", resourceCulture);
            }
        }

        public static string GSTRegularCustomerValidation {
            get {
                return ResourceManager.GetString("GSTRegularCustomerValidation", resourceCulture);
            }
        }

        public static string Held_Carts {
            get {
                return ResourceManager.GetString("Held_Carts", resourceCulture);
            }
        }

        public static string Held_Date {
            get {
                return ResourceManager.GetString("Held_Date", resourceCulture);
            }
        }

        public static string Held_Invoices {
            get {
                return ResourceManager.GetString("Held_Invoices", resourceCulture);
            }
        }

        public static string HeldCart_SearchText {
            get {
                return ResourceManager.GetString("HeldCart_SearchText", resourceCulture);
            }
        }

        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }

        public static string Help_Support {
            get {
                return ResourceManager.GetString("Help_Support", resourceCulture);
            }
        }

        public static string Hide_Additional_Configuration {
            get {
                return ResourceManager.GetString("Hide_Additional_Configuration", resourceCulture);
            }
        }

        public static string Hide_Sales_History {
            get {
                return ResourceManager.GetString("Hide_Sales_History", resourceCulture);
            }
        }

        public static string Hide_Slab_Details {
            get {
                return ResourceManager.GetString("Hide_Slab_Details", resourceCulture);
            }
        }

        public static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }

        public static string Hold_Bill {
            get {
                return ResourceManager.GetString("Hold_Bill", resourceCulture);
            }
        }

        public static string How_to_Enable_it {
            get {
                return ResourceManager.GetString("How_to_Enable_it", resourceCulture);
            }
        }

        public static string ICD_10_Code {
            get {
                return ResourceManager.GetString("ICD_10_Code", resourceCulture);
            }
        }

        public static string Id {
            get {
                return ResourceManager.GetString("Id", resourceCulture);
            }
        }

        public static string Inactive_item {
            get {
                return ResourceManager.GetString("Inactive_item", resourceCulture);
            }
        }

        public static string InactiveItemInCart {
            get {
                return ResourceManager.GetString("InactiveItemInCart", resourceCulture);
            }
        }

        public static string InactiveItemWarning {
            get {
                return ResourceManager.GetString("InactiveItemWarning", resourceCulture);
            }
        }

        public static string InactivePricelist {
            get {
                return ResourceManager.GetString("InactivePricelist", resourceCulture);
            }
        }

        public static string Incremental_Sync {
            get {
                return ResourceManager.GetString("Incremental_Sync", resourceCulture);
            }
        }

        public static string IncrementalSyncFailure {
            get {
                return ResourceManager.GetString("IncrementalSyncFailure", resourceCulture);
            }
        }

        public static string IncrementalSyncSuccess {
            get {
                return ResourceManager.GetString("IncrementalSyncSuccess", resourceCulture);
            }
        }

        public static string Indent_Saved {
            get {
                return ResourceManager.GetString("Indent_Saved", resourceCulture);
            }
        }

        public static string Individual_Pricelist_Inactive_Header {
            get {
                return ResourceManager.GetString("Individual_Pricelist_Inactive_Header", resourceCulture);
            }
        }

        public static string InfoMessageForSOEditScreen {
            get {
                return ResourceManager.GetString("InfoMessageForSOEditScreen", resourceCulture);
            }
        }

        public static string InfoMessageToClearCartAndProceed {
            get {
                return ResourceManager.GetString("InfoMessageToClearCartAndProceed", resourceCulture);
            }
        }

        public static string InfoMessageToClearHeldProceed {
            get {
                return ResourceManager.GetString("InfoMessageToClearHeldProceed", resourceCulture);
            }
        }

        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }

        public static string IngredientsNotMapped {
            get {
                return ResourceManager.GetString("IngredientsNotMapped", resourceCulture);
            }
        }

        public static string Initialization {
            get {
                return ResourceManager.GetString("Initialization", resourceCulture);
            }
        }

        public static string InitialSODiscrepencyBatchORSerial {
            get {
                return ResourceManager.GetString("InitialSODiscrepencyBatchORSerial", resourceCulture);
            }
        }

        public static string Initiate_Payment {
            get {
                return ResourceManager.GetString("Initiate_Payment", resourceCulture);
            }
        }

        public static string Initiate_Sync {
            get {
                return ResourceManager.GetString("Initiate_Sync", resourceCulture);
            }
        }

        public static string Input_Error {
            get {
                return ResourceManager.GetString("Input_Error", resourceCulture);
            }
        }

        public static string Input_Qty_Allowed {
            get {
                return ResourceManager.GetString("Input_Qty_Allowed", resourceCulture);
            }
        }

        public static string Insufficient_Stock {
            get {
                return ResourceManager.GetString("Insufficient_Stock", resourceCulture);
            }
        }

        public static string InsufficientStockMsg {
            get {
                return ResourceManager.GetString("InsufficientStockMsg", resourceCulture);
            }
        }

        public static string Insurance_Claim {
            get {
                return ResourceManager.GetString("Insurance_Claim", resourceCulture);
            }
        }

        public static string InsuranceClaim_Popup {
            get {
                return ResourceManager.GetString("InsuranceClaim_Popup", resourceCulture);
            }
        }

        public static string InsuranceClaimFailed {
            get {
                return ResourceManager.GetString("InsuranceClaimFailed", resourceCulture);
            }
        }

        public static string InsuranceClaimRejected {
            get {
                return ResourceManager.GetString("InsuranceClaimRejected", resourceCulture);
            }
        }

        public static string Integrated_Payment_ErrorMessage {
            get {
                return ResourceManager.GetString("Integrated_Payment_ErrorMessage", resourceCulture);
            }
        }

        public static string Integrated_Payment_Message {
            get {
                return ResourceManager.GetString("Integrated_Payment_Message", resourceCulture);
            }
        }

        public static string IntegratedPayment_NetworkError {
            get {
                return ResourceManager.GetString("IntegratedPayment_NetworkError", resourceCulture);
            }
        }

        public static string IntegratedPayment_Try_Again {
            get {
                return ResourceManager.GetString("IntegratedPayment_Try_Again", resourceCulture);
            }
        }

        public static string IntegratedPaymentNotReachServer {
            get {
                return ResourceManager.GetString("IntegratedPaymentNotReachServer", resourceCulture);
            }
        }

        public static string InternalExceptionType_Application {
            get {
                return ResourceManager.GetString("InternalExceptionType_Application", resourceCulture);
            }
        }

        public static string InternalExceptionType_BusinessClassBuilder {
            get {
                return ResourceManager.GetString("InternalExceptionType_BusinessClassBuilder", resourceCulture);
            }
        }

        public static string InternalExceptionType_BusinessLogic {
            get {
                return ResourceManager.GetString("InternalExceptionType_BusinessLogic", resourceCulture);
            }
        }

        public static string InternalExceptionType_Client_Error_Header {
            get {
                return ResourceManager.GetString("InternalExceptionType_Client_Error_Header", resourceCulture);
            }
        }

        public static string InternalExceptionType_ClientLogic {
            get {
                return ResourceManager.GetString("InternalExceptionType_ClientLogic", resourceCulture);
            }
        }

        public static string InternalExceptionType_Common {
            get {
                return ResourceManager.GetString("InternalExceptionType_Common", resourceCulture);
            }
        }

        public static string InternalExceptionType_Data {
            get {
                return ResourceManager.GetString("InternalExceptionType_Data", resourceCulture);
            }
        }

        public static string InternalExceptionType_DataAccessProcess {
            get {
                return ResourceManager.GetString("InternalExceptionType_DataAccessProcess", resourceCulture);
            }
        }

        public static string InternalExceptionType_Server {
            get {
                return ResourceManager.GetString("InternalExceptionType_Server", resourceCulture);
            }
        }

        public static string InternalExceptionType_ServerAccessProcess {
            get {
                return ResourceManager.GetString("InternalExceptionType_ServerAccessProcess", resourceCulture);
            }
        }

        public static string InternalExceptionType_UIException {
            get {
                return ResourceManager.GetString("InternalExceptionType_UIException", resourceCulture);
            }
        }

        public static string Internet_Connection_Error_Message {
            get {
                return ResourceManager.GetString("Internet_Connection_Error_Message", resourceCulture);
            }
        }

        public static string InternetRestored {
            get {
                return ResourceManager.GetString("InternetRestored", resourceCulture);
            }
        }

        public static string InternetSwitchErrorMessageInvalidURL {
            get {
                return ResourceManager.GetString("InternetSwitchErrorMessageInvalidURL", resourceCulture);
            }
        }

        public static string Inv_No {
            get {
                return ResourceManager.GetString("Inv_No", resourceCulture);
            }
        }

        public static string Invalid_Conversion_Mapping {
            get {
                return ResourceManager.GetString("Invalid_Conversion_Mapping", resourceCulture);
            }
        }

        public static string Invalid_Input_Qty_Allow {
            get {
                return ResourceManager.GetString("Invalid_Input_Qty_Allow", resourceCulture);
            }
        }

        public static string Invalid_Item_Selection {
            get {
                return ResourceManager.GetString("Invalid_Item_Selection", resourceCulture);
            }
        }

        public static string Invalid_Operations {
            get {
                return ResourceManager.GetString("Invalid_Operations", resourceCulture);
            }
        }

        public static string Invalid_Prescription_Name {
            get {
                return ResourceManager.GetString("Invalid_Prescription_Name", resourceCulture);
            }
        }
    }
}
