#pragma warning disable 1591

namespace Evvevo.POS.Core.Properties {
    public partial class Resources {
        
        public static string Cash_Denomination {
            get {
                return ResourceManager.GetString("Cash_Denomination", resourceCulture);
            }
        }
        public static string Cash_Denomination_Required {
            get {
                return ResourceManager.GetString("Cash_Denomination_Required", resourceCulture);
            }
        }
        public static string Cash_Discount {
            get {
                return ResourceManager.GetString("Cash_Discount", resourceCulture);
            }
        }
        public static string Cash_Drawer_Driver_Msg {
            get {
                return ResourceManager.GetString("Cash_Drawer_Driver_Msg", resourceCulture);
            }
        }
        public static string Cash_Drawer_Err_msg {
            get {
                return ResourceManager.GetString("Cash_Drawer_Err_msg", resourceCulture);
            }
        }
        public static string Cash_Drawer_Seq_Msg {
            get {
                return ResourceManager.GetString("Cash_Drawer_Seq_Msg", resourceCulture);
            }
        }
        public static string Cash_Drawer_Seq_Send_Msg {
            get {
                return ResourceManager.GetString("Cash_Drawer_Seq_Send_Msg", resourceCulture);
            }
        }
        public static string Cash_Drawer_Sequence {
            get {
                return ResourceManager.GetString("Cash_Drawer_Sequence", resourceCulture);
            }
        }
        public static string Cash_Drawer_Summary {
            get {
                return ResourceManager.GetString("Cash_Drawer_Summary", resourceCulture);
            }
        }
        public static string Cash_In {
            get {
                return ResourceManager.GetString("Cash_In", resourceCulture);
            }
        }
        public static string Cash_In_Out {
            get {
                return ResourceManager.GetString("Cash_In_Out", resourceCulture);
            }
        }
        public static string Cash_Out_Print {
            get {
                return ResourceManager.GetString("Cash_Out_Print", resourceCulture);
            }
        }
        public static string Cash_Refunds {
            get {
                return ResourceManager.GetString("Cash_Refunds", resourceCulture);
            }
        }
        public static string Cash_Sales {
            get {
                return ResourceManager.GetString("Cash_Sales", resourceCulture);
            }
        }
        public static string Cash_Type {
            get {
                return ResourceManager.GetString("Cash_Type", resourceCulture);
            }
        }
        public static string CashActivity {
            get {
                return ResourceManager.GetString("CashActivity", resourceCulture);
            }
        }
        public static string CashActivityEmptyContent {
            get {
                return ResourceManager.GetString("CashActivityEmptyContent", resourceCulture);
            }
        }
        public static string CashActivityEmptyText {
            get {
                return ResourceManager.GetString("CashActivityEmptyText", resourceCulture);
            }
        }
        public static string CashDrawer {
            get {
                return ResourceManager.GetString("CashDrawer", resourceCulture);
            }
        }
        public static string CashDrawer_Msg1 {
            get {
                return ResourceManager.GetString("CashDrawer_Msg1", resourceCulture);
            }
        }
        public static string CashDrawer_RestartMsg {
            get {
                return ResourceManager.GetString("CashDrawer_RestartMsg", resourceCulture);
            }
        }
        public static string CashDrawer_Sequence {
            get {
                return ResourceManager.GetString("CashDrawer_Sequence", resourceCulture);
            }
        }
        public static string CashDrawerConfigurationSuccess {
            get {
                return ResourceManager.GetString("CashDrawerConfigurationSuccess", resourceCulture);
            }
        }
        public static string CashIn_Amount {
            get {
                return ResourceManager.GetString("CashIn_Amount", resourceCulture);
            }
        }
        public static string Cashin_Toast_Msg {
            get {
                return ResourceManager.GetString("Cashin_Toast_Msg", resourceCulture);
            }
        }
        public static string CashManagement {
            get {
                return ResourceManager.GetString("CashManagement", resourceCulture);
            }
        }
        public static string CashOut {
            get {
                return ResourceManager.GetString("CashOut", resourceCulture);
            }
        }
        public static string CashOut_Amount {
            get {
                return ResourceManager.GetString("CashOut_Amount", resourceCulture);
            }
        }
        public static string Cashout_Toast_Msg {
            get {
                return ResourceManager.GetString("Cashout_Toast_Msg", resourceCulture);
            }
        }
        public static string CategoriesEmptyMsg {
            get {
                return ResourceManager.GetString("CategoriesEmptyMsg", resourceCulture);
            }
        }
        public static string Change_Sequence {
            get {
                return ResourceManager.GetString("Change_Sequence", resourceCulture);
            }
        }
        public static string CHANGE_TO_BE_GIVEN {
            get {
                return ResourceManager.GetString("CHANGE_TO_BE_GIVEN", resourceCulture);
            }
        }
        public static string Change_to_Give {
            get {
                return ResourceManager.GetString("Change_to_Give", resourceCulture);
            }
        }
        public static string Check_Integrated_Payment_NetConnection {
            get {
                return ResourceManager.GetString("Check_Integrated_Payment_NetConnection", resourceCulture);
            }
        }
        public static string Check_Internet_Connection {
            get {
                return ResourceManager.GetString("Check_Internet_Connection", resourceCulture);
            }
        }
        public static string Check_Later {
            get {
                return ResourceManager.GetString("Check_Later", resourceCulture);
            }
        }
        public static string Check_Status_Again {
            get {
                return ResourceManager.GetString("Check_Status_Again", resourceCulture);
            }
        }
        public static string Checking_Server_Connection {
            get {
                return ResourceManager.GetString("Checking_Server_Connection", resourceCulture);
            }
        }
        public static string CheckMatrixItem {
            get {
                return ResourceManager.GetString("CheckMatrixItem", resourceCulture);
            }
        }
        public static string CheckSaleReturnProduct {
            get {
                return ResourceManager.GetString("CheckSaleReturnProduct", resourceCulture);
            }
        }
        public static string Choose_Print_Profile {
            get {
                return ResourceManager.GetString("Choose_Print_Profile", resourceCulture);
            }
        }
        public static string ChooseDifferentLens {
            get {
                return ResourceManager.GetString("ChooseDifferentLens", resourceCulture);
            }
        }
        public static string Claim_Approved {
            get {
                return ResourceManager.GetString("Claim_Approved", resourceCulture);
            }
        }
        public static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        public static string Clear_And_Apply {
            get {
                return ResourceManager.GetString("Clear_And_Apply", resourceCulture);
            }
        }
        public static string Clear_Bill_Date {
            get {
                return ResourceManager.GetString("Clear_Bill_Date", resourceCulture);
            }
        }
        public static string Clear_Bills {
            get {
                return ResourceManager.GetString("Clear_Bills", resourceCulture);
            }
        }
        public static string Clear_Cart {
            get {
                return ResourceManager.GetString("Clear_Cart", resourceCulture);
            }
        }
        public static string Clear_Customer {
            get {
                return ResourceManager.GetString("Clear_Customer", resourceCulture);
            }
        }
        public static string Clear_Delivery_Bill {
            get {
                return ResourceManager.GetString("Clear_Delivery_Bill", resourceCulture);
            }
        }
        public static string Clear_Delivery_Options {
            get {
                return ResourceManager.GetString("Clear_Delivery_Options", resourceCulture);
            }
        }
        public static string Clear_DueBills {
            get {
                return ResourceManager.GetString("Clear_DueBills", resourceCulture);
            }
        }
        public static string Clear_Entries {
            get {
                return ResourceManager.GetString("Clear_Entries", resourceCulture);
            }
        }
        public static string Clear_Existing {
            get {
                return ResourceManager.GetString("Clear_Existing", resourceCulture);
            }
        }
        public static string Clear_Invoices {
            get {
                return ResourceManager.GetString("Clear_Invoices", resourceCulture);
            }
        }
        public static string Clear_Price_List {
            get {
                return ResourceManager.GetString("Clear_Price_List", resourceCulture);
            }
        }
        public static string Clear_Proceed {
            get {
                return ResourceManager.GetString("Clear_Proceed", resourceCulture);
            }
        }
        public static string ClearCart_Sales_Header {
            get {
                return ResourceManager.GetString("ClearCart_Sales_Header", resourceCulture);
            }
        }
        public static string ClearCart_Sales_Msg {
            get {
                return ResourceManager.GetString("ClearCart_Sales_Msg", resourceCulture);
            }
        }
        public static string ClearCartHeader {
            get {
                return ResourceManager.GetString("ClearCartHeader", resourceCulture);
            }
        }
        public static string ClearCartWarningMsg {
            get {
                return ResourceManager.GetString("ClearCartWarningMsg", resourceCulture);
            }
        }
        public static string ClearConflict {
            get {
                return ResourceManager.GetString("ClearConflict", resourceCulture);
            }
        }
        public static string ClearConflictMsg {
            get {
                return ResourceManager.GetString("ClearConflictMsg", resourceCulture);
            }
        }
        public static string ClearSync_CTA {
            get {
                return ResourceManager.GetString("ClearSync_CTA", resourceCulture);
            }
        }
        public static string Click_Here {
            get {
                return ResourceManager.GetString("Click_Here", resourceCulture);
            }
        }
        public static string Close_Active_Register_Header {
            get {
                return ResourceManager.GetString("Close_Active_Register_Header", resourceCulture);
            }
        }
        public static string Close_Active_Register_Msg {
            get {
                return ResourceManager.GetString("Close_Active_Register_Msg", resourceCulture);
            }
        }
        public static string Close_Active_Session {
            get {
                return ResourceManager.GetString("Close_Active_Session", resourceCulture);
            }
        }
        public static string Close_Active_Session_Msg {
            get {
                return ResourceManager.GetString("Close_Active_Session_Msg", resourceCulture);
            }
        }
        public static string Close_Session {
            get {
                return ResourceManager.GetString("Close_Session", resourceCulture);
            }
        }
        public static string CloseActive_Session_Header {
            get {
                return ResourceManager.GetString("CloseActive_Session_Header", resourceCulture);
            }
        }
        public static string CloseActive_Session_Msg {
            get {
                return ResourceManager.GetString("CloseActive_Session_Msg", resourceCulture);
            }
        }
        public static string ClosedOn {
            get {
                return ResourceManager.GetString("ClosedOn", resourceCulture);
            }
        }
        public static string ClosedSessionMsg {
            get {
                return ResourceManager.GetString("ClosedSessionMsg", resourceCulture);
            }
        }
        public static string CloseSession {
            get {
                return ResourceManager.GetString("CloseSession", resourceCulture);
            }
        }
        public static string Closing_Cash {
            get {
                return ResourceManager.GetString("Closing_Cash", resourceCulture);
            }
        }
        public static string Closing_Cash_In_Hand {
            get {
                return ResourceManager.GetString("Closing_Cash_In_Hand", resourceCulture);
            }
        }
        public static string Code {
            get {
                return ResourceManager.GetString("Code", resourceCulture);
            }
        }
        public static string COLLECTEDBY {
            get {
                return ResourceManager.GetString("COLLECTEDBY", resourceCulture);
            }
        }
        public static string Collection_Entry_Module_Change {
            get {
                return ResourceManager.GetString("Collection_Entry_Module_Change", resourceCulture);
            }
        }
        public static string Collection_Entry_Preview {
            get {
                return ResourceManager.GetString("Collection_Entry_Preview", resourceCulture);
            }
        }
        public static string Collection_Entry_Summary {
            get {
                return ResourceManager.GetString("Collection_Entry_Summary", resourceCulture);
            }
        }
        public static string Collection_Entry_Sync {
            get {
                return ResourceManager.GetString("Collection_Entry_Sync", resourceCulture);
            }
        }
        public static string Collection_Summary_Grouping_UI {
            get {
                return ResourceManager.GetString("Collection_Summary_Grouping_UI", resourceCulture);
            }
        }
        public static string CollectionEntry_Session_Msg {
            get {
                return ResourceManager.GetString("CollectionEntry_Session_Msg", resourceCulture);
            }
        }
        public static string CollectionentryCustomerDependant {
            get {
                return ResourceManager.GetString("CollectionentryCustomerDependant", resourceCulture);
            }
        }
        public static string CollectionEntryCustomerValidation {
            get {
                return ResourceManager.GetString("CollectionEntryCustomerValidation", resourceCulture);
            }
        }
        public static string CollectionEntryEmpty {
            get {
                return ResourceManager.GetString("CollectionEntryEmpty", resourceCulture);
            }
        }
        public static string CollectionEntryEmptyContent {
            get {
                return ResourceManager.GetString("CollectionEntryEmptyContent", resourceCulture);
            }
        }
        public static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }
        public static string Company_Selection {
            get {
                return ResourceManager.GetString("Company_Selection", resourceCulture);
            }
        }
        public static string Complete_Order_Message {
            get {
                return ResourceManager.GetString("Complete_Order_Message", resourceCulture);
            }
        }
        public static string Complete_Receipt_Header {
            get {
                return ResourceManager.GetString("Complete_Receipt_Header", resourceCulture);
            }
        }
        public static string Complete_Receipt_WithZeroBalance {
            get {
                return ResourceManager.GetString("Complete_Receipt_WithZeroBalance", resourceCulture);
            }
        }
        public static string Complete_Sale_Header {
            get {
                return ResourceManager.GetString("Complete_Sale_Header", resourceCulture);
            }
        }
        public static string Complete_Sales_Order {
            get {
                return ResourceManager.GetString("Complete_Sales_Order", resourceCulture);
            }
        }
        public static string Complete_this_Sale {
            get {
                return ResourceManager.GetString("Complete_this_Sale", resourceCulture);
            }
        }
        public static string Complete_Transaction {
            get {
                return ResourceManager.GetString("Complete_Transaction", resourceCulture);
            }
        }
        public static string Complete_Transaction_Header {
            get {
                return ResourceManager.GetString("Complete_Transaction_Header", resourceCulture);
            }
        }
        public static string Complete_Transaction_Message {
            get {
                return ResourceManager.GetString("Complete_Transaction_Message", resourceCulture);
            }
        }
        public static string Complete_Transaction_Msg {
            get {
                return ResourceManager.GetString("Complete_Transaction_Msg", resourceCulture);
            }
        }
        public static string CompleteOrder_ZeroBilling_Alert {
            get {
                return ResourceManager.GetString("CompleteOrder_ZeroBilling_Alert", resourceCulture);
            }
        }
        public static string CompleteReceipt {
            get {
                return ResourceManager.GetString("CompleteReceipt", resourceCulture);
            }
        }
        public static string CompleteSale {
            get {
                return ResourceManager.GetString("CompleteSale", resourceCulture);
            }
        }
        public static string CompleteSale_ZeroBilling_Alert {
            get {
                return ResourceManager.GetString("CompleteSale_ZeroBilling_Alert", resourceCulture);
            }
        }
        public static string Comprehensive_Solution {
            get {
                return ResourceManager.GetString("Comprehensive_Solution", resourceCulture);
            }
        }
        public static string Config_Post_Error {
            get {
                return ResourceManager.GetString("Config_Post_Error", resourceCulture);
            }
        }
        public static string Config_RestartMsg {
            get {
                return ResourceManager.GetString("Config_RestartMsg", resourceCulture);
            }
        }
        public static string Configuration {
            get {
                return ResourceManager.GetString("Configuration", resourceCulture);
            }
        }
        public static string Configuration_Default_Export {
            get {
                return ResourceManager.GetString("Configuration_Default_Export", resourceCulture);
            }
        }
        public static string Configuration_Invoice {
            get {
                return ResourceManager.GetString("Configuration_Invoice", resourceCulture);
            }
        }
        public static string Configuration_Job_Order {
            get {
                return ResourceManager.GetString("Configuration_Job_Order", resourceCulture);
            }
        }
        public static string Configuration_Print_Pofile {
            get {
                return ResourceManager.GetString("Configuration_Print_Pofile", resourceCulture);
            }
        }
        public static string Configuration_Printer {
            get {
                return ResourceManager.GetString("Configuration_Printer", resourceCulture);
            }
        }
        public static string Configuration_Sales_Order {
            get {
                return ResourceManager.GetString("Configuration_Sales_Order", resourceCulture);
            }
        }
        public static string Configuration_Sales_Return {
            get {
                return ResourceManager.GetString("Configuration_Sales_Return", resourceCulture);
            }
        }
        public static string Configuration_Target_Printer {
            get {
                return ResourceManager.GetString("Configuration_Target_Printer", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Baud {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Baud", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Databits {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Databits", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Decimal_Character {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Decimal_Character", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Decimal_Place {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Decimal_Place", resourceCulture);
            }
        }
        public static string Configuration_Weighing_EnterCount {
            get {
                return ResourceManager.GetString("Configuration_Weighing_EnterCount", resourceCulture);
            }
        }
        public static string Configuration_Weighing_GetNthvalue {
            get {
                return ResourceManager.GetString("Configuration_Weighing_GetNthvalue", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Length {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Length", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Mode {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Mode", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Parity {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Parity", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Port {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Port", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Prefix {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Prefix", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Start {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Start", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Stopbits {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Stopbits", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Suffix {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Suffix", resourceCulture);
            }
        }
        public static string Configuration_Weighing_Tare_Char {
            get {
                return ResourceManager.GetString("Configuration_Weighing_Tare_Char", resourceCulture);
            }
        }
        public static string Configure_Now {
            get {
                return ResourceManager.GetString("Configure_Now", resourceCulture);
            }
        }
        public static string Configure_Printer {
            get {
                return ResourceManager.GetString("Configure_Printer", resourceCulture);
            }
        }
        public static string Configure_Printer_Settings {
            get {
                return ResourceManager.GetString("Configure_Printer_Settings", resourceCulture);
            }
        }
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        public static string Confirm_Invoice {
            get {
                return ResourceManager.GetString("Confirm_Invoice", resourceCulture);
            }
        }
        public static string Confirm_Offers_List {
            get {
                return ResourceManager.GetString("Confirm_Offers_List", resourceCulture);
            }
        }
        public static string ConfirmDO {
            get {
                return ResourceManager.GetString("ConfirmDO", resourceCulture);
            }
        }
        public static string ConfirmInvoice_Msg {
            get {
                return ResourceManager.GetString("ConfirmInvoice_Msg", resourceCulture);
            }
        }
        public static string ConfirmInvoiceSuccessMsg {
            get {
                return ResourceManager.GetString("ConfirmInvoiceSuccessMsg", resourceCulture);
            }
        }
        public static string ConfirmOrder_Msg {
            get {
                return ResourceManager.GetString("ConfirmOrder_Msg", resourceCulture);
            }
        }
        public static string ConfirmOrderSuccessMsg {
            get {
                return ResourceManager.GetString("ConfirmOrderSuccessMsg", resourceCulture);
            }
        }
        public static string Connect_and_Proceed {
            get {
                return ResourceManager.GetString("Connect_and_Proceed", resourceCulture);
            }
        }
        public static string Connect_Register {
            get {
                return ResourceManager.GetString("Connect_Register", resourceCulture);
            }
        }
        public static string Connection_Failure {
            get {
                return ResourceManager.GetString("Connection_Failure", resourceCulture);
            }
        }
        public static string Connection_Failure_RalnedexMsg {
            get {
                return ResourceManager.GetString("Connection_Failure_RalnedexMsg", resourceCulture);
            }
        }
        public static string Content_Msg {
            get {
                return ResourceManager.GetString("Content_Msg", resourceCulture);
            }
        }
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        public static string Continue_Process {
            get {
                return ResourceManager.GetString("Continue_Process", resourceCulture);
            }
        }
        public static string Conversion_Note {
            get {
                return ResourceManager.GetString("Conversion_Note", resourceCulture);
            }
        }
        public static string ConversionRestrictionForIUEnabledItems {
            get {
                return ResourceManager.GetString("ConversionRestrictionForIUEnabledItems", resourceCulture);
            }
        }
        public static string ConversionStatus {
            get {
                return ResourceManager.GetString("ConversionStatus", resourceCulture);
            }
        }
        public static string ConvertingSelectedOrders {
            get {
                return ResourceManager.GetString("ConvertingSelectedOrders", resourceCulture);
            }
        }
        public static string ConvertToInvoices {
            get {
                return ResourceManager.GetString("ConvertToInvoices", resourceCulture);
            }
        }
        public static string Core_Err_ConnectionFailedFormat {
            get {
                return ResourceManager.GetString("Core_Err_ConnectionFailedFormat", resourceCulture);
            }
        }
        public static string Core_Err_ExecutingQueryFormat {
            get {
                return ResourceManager.GetString("Core_Err_ExecutingQueryFormat", resourceCulture);
            }
        }
        public static string Core_Err_MessageWithReasonFormat {
            get {
                return ResourceManager.GetString("Core_Err_MessageWithReasonFormat", resourceCulture);
            }
        }
        public static string Core_Err_ParametersInvalid {
            get {
                return ResourceManager.GetString("Core_Err_ParametersInvalid", resourceCulture);
            }
        }
        public static string Core_Errlog_Date {
            get {
                return ResourceManager.GetString("Core_Errlog_Date", resourceCulture);
            }
        }
        public static string Core_ErrLog_ErrorCode {
            get {
                return ResourceManager.GetString("Core_ErrLog_ErrorCode", resourceCulture);
            }
        }
        public static string Core_ErrLog_Message {
            get {
                return ResourceManager.GetString("Core_ErrLog_Message", resourceCulture);
            }
        }
        public static string Core_ErrLog_StackTrace {
            get {
                return ResourceManager.GetString("Core_ErrLog_StackTrace", resourceCulture);
            }
        }
        public static string Count {
            get {
                return ResourceManager.GetString("Count", resourceCulture);
            }
        }
        public static string Counted_Closing_Cash {
            get {
                return ResourceManager.GetString("Counted_Closing_Cash", resourceCulture);
            }
        }
        public static string Counted_Opening_Cash {
            get {
                return ResourceManager.GetString("Counted_Opening_Cash", resourceCulture);
            }
        }
        public static string CountedAmountInCashDrawer {
            get {
                return ResourceManager.GetString("CountedAmountInCashDrawer", resourceCulture);
            }
        }
        public static string Counter {
            get {
                return ResourceManager.GetString("Counter", resourceCulture);
            }
        }
        public static string Counter_Creation {
            get {
                return ResourceManager.GetString("Counter_Creation", resourceCulture);
            }
        }
        public static string Counter_Name {
            get {
                return ResourceManager.GetString("Counter_Name", resourceCulture);
            }
        }
        public static string Counter_Selection {
            get {
                return ResourceManager.GetString("Counter_Selection", resourceCulture);
            }
        }
        public static string CounterCloseHeader {
            get {
                return ResourceManager.GetString("CounterCloseHeader", resourceCulture);
            }
        }
        public static string CounterCloseMessage {
            get {
                return ResourceManager.GetString("CounterCloseMessage", resourceCulture);
            }
        }
        public static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }
        public static string Country_Message {
            get {
                return ResourceManager.GetString("Country_Message", resourceCulture);
            }
        }
        public static string Country_Selection {
            get {
                return ResourceManager.GetString("Country_Selection", resourceCulture);
            }
        }
        public static string Coversion_Info {
            get {
                return ResourceManager.GetString("Coversion_Info", resourceCulture);
            }
        }
        public static string Create {
            get {
                return ResourceManager.GetString("Create", resourceCulture);
            }
        }
        public static string Create_Invoice {
            get {
                return ResourceManager.GetString("Create_Invoice", resourceCulture);
            }
        }
        public static string Create_New {
            get {
                return ResourceManager.GetString("Create_New", resourceCulture);
            }
        }
        public static string Create_Orders {
            get {
                return ResourceManager.GetString("Create_Orders", resourceCulture);
            }
        }
        public static string Create_Register_Error {
            get {
                return ResourceManager.GetString("Create_Register_Error", resourceCulture);
            }
        }
        public static string Create_Session {
            get {
                return ResourceManager.GetString("Create_Session", resourceCulture);
            }
        }
        public static string Create_Session_Content {
            get {
                return ResourceManager.GetString("Create_Session_Content", resourceCulture);
            }
        }
        public static string Create_Session_Message {
            get {
                return ResourceManager.GetString("Create_Session_Message", resourceCulture);
            }
        }
        public static string Create_Session_Sale_Return {
            get {
                return ResourceManager.GetString("Create_Session_Sale_Return", resourceCulture);
            }
        }
        public static string CreatedBy {
            get {
                return ResourceManager.GetString("CreatedBy", resourceCulture);
            }
        }
        public static string CreatedDate {
            get {
                return ResourceManager.GetString("CreatedDate", resourceCulture);
            }
        }
        public static string CreateOrder {
            get {
                return ResourceManager.GetString("CreateOrder", resourceCulture);
            }
        }
        public static string Credit_Exceed_Error_Msg {
            get {
                return ResourceManager.GetString("Credit_Exceed_Error_Msg", resourceCulture);
            }
        }
        public static string Credit_Exceed_Msg {
            get {
                return ResourceManager.GetString("Credit_Exceed_Msg", resourceCulture);
            }
        }
        public static string Credit_Exceed_Warning {
            get {
                return ResourceManager.GetString("Credit_Exceed_Warning", resourceCulture);
            }
        }
        public static string Credit_Limit_Error_Header {
            get {
                return ResourceManager.GetString("Credit_Limit_Error_Header", resourceCulture);
            }
        }
        public static string Credit_Sale_Amount {
            get {
                return ResourceManager.GetString("Credit_Sale_Amount", resourceCulture);
            }
        }
        public static string Credit_Sale_Outstanding_days_mismatch {
            get {
                return ResourceManager.GetString("Credit_Sale_Outstanding_days_mismatch", resourceCulture);
            }
        }
        public static string Credit_Sale_Outstanding_days_mismatch_blocked {
            get {
                return ResourceManager.GetString("Credit_Sale_Outstanding_days_mismatch_blocked", resourceCulture);
            }
        }
        public static string Credit_Sale_Outstanding_limit_mismatch {
            get {
                return ResourceManager.GetString("Credit_Sale_Outstanding_limit_mismatch", resourceCulture);
            }
        }
        public static string Credit_Sale_Outstanding_limit_mismatch_blocked {
            get {
                return ResourceManager.GetString("Credit_Sale_Outstanding_limit_mismatch_blocked", resourceCulture);
            }
        }
        public static string Credit_Sale_Recorded {
            get {
                return ResourceManager.GetString("Credit_Sale_Recorded", resourceCulture);
            }
        }
        public static string Credit_Sale_Restriction {
            get {
                return ResourceManager.GetString("Credit_Sale_Restriction", resourceCulture);
            }
        }
        public static string Credit_Sales_Message {
            get {
                return ResourceManager.GetString("Credit_Sales_Message", resourceCulture);
            }
        }
        public static string CreditAppliedHeader {
            get {
                return ResourceManager.GetString("CreditAppliedHeader", resourceCulture);
            }
        }
        public static string CreditNoteHeader {
            get {
                return ResourceManager.GetString("CreditNoteHeader", resourceCulture);
            }
        }
        public static string Credits_Applied {
            get {
                return ResourceManager.GetString("Credits_Applied", resourceCulture);
            }
        }
        public static string CreditSale_Confimation_Msg {
            get {
                return ResourceManager.GetString("CreditSale_Confimation_Msg", resourceCulture);
            }
        }
        public static string CreditSale_Restriction_WlkCx {
            get {
                return ResourceManager.GetString("CreditSale_Restriction_WlkCx", resourceCulture);
            }
        }
        public static string CreditSale_Warning_Note {
            get {
                return ResourceManager.GetString("CreditSale_Warning_Note", resourceCulture);
            }
        }
        public static string Current_CreditSale_Amount {
            get {
                return ResourceManager.GetString("Current_CreditSale_Amount", resourceCulture);
            }
        }
        public static string CurrentStatus {
            get {
                return ResourceManager.GetString("CurrentStatus", resourceCulture);
            }
        }
        public static string CurrentStock {
            get {
                return ResourceManager.GetString("CurrentStock", resourceCulture);
            }
        }
        public static string Cust_Add_Warning_Msg {
            get {
                return ResourceManager.GetString("Cust_Add_Warning_Msg", resourceCulture);
            }
        }
        public static string Cust_Mandatory_Invoice {
            get {
                return ResourceManager.GetString("Cust_Mandatory_Invoice", resourceCulture);
            }
        }
        public static string Cust_Mandatory_Order {
            get {
                return ResourceManager.GetString("Cust_Mandatory_Order", resourceCulture);
            }
        }
        public static string Customer {
            get {
                return ResourceManager.GetString("Customer", resourceCulture);
            }
        }
        public static string Customer_Address {
            get {
                return ResourceManager.GetString("Customer_Address", resourceCulture);
            }
        }
        public static string Customer_BillDiscountToastMessage {
            get {
                return ResourceManager.GetString("Customer_BillDiscountToastMessage", resourceCulture);
            }
        }
        public static string Customer_Credit_Limit {
            get {
                return ResourceManager.GetString("Customer_Credit_Limit", resourceCulture);
            }
        }
        public static string Customer_Detail {
            get {
                return ResourceManager.GetString("Customer_Detail", resourceCulture);
            }
        }
        public static string Customer_Facing_Display {
            get {
                return ResourceManager.GetString("Customer_Facing_Display", resourceCulture);
            }
        }
        public static string Customer_fetching_Error {
            get {
                return ResourceManager.GetString("Customer_fetching_Error", resourceCulture);
            }
        }
        public static string Customer_Header {
            get {
                return ResourceManager.GetString("Customer_Header", resourceCulture);
            }
        }
        public static string Customer_Id {
            get {
                return ResourceManager.GetString("Customer_Id", resourceCulture);
            }
        }
        public static string Customer_Invalid_LoyaltyProgram {
            get {
                return ResourceManager.GetString("Customer_Invalid_LoyaltyProgram", resourceCulture);
            }
        }
        public static string Customer_Invalid_LoyaltySlabs {
            get {
                return ResourceManager.GetString("Customer_Invalid_LoyaltySlabs", resourceCulture);
            }
        }
        public static string Customer_Label {
            get {
                return ResourceManager.GetString("Customer_Label", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
