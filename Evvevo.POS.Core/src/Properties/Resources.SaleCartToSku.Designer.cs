namespace Evvevo.POS.Core.Properties {
    public partial class Resources {

        public static string SaleCartExtension_SNo {
            get {
                return ResourceManager.GetString("SaleCartExtension_SNo", resourceCulture);
            }
        }

        public static string SaleCartExtension_Volume {
            get {
                return ResourceManager.GetString("SaleCartExtension_Volume", resourceCulture);
            }
        }

        public static string SaleHistoryException {
            get {
                return ResourceManager.GetString("SaleHistoryException", resourceCulture);
            }
        }

        public static string SaleOrderEnableError {
            get {
                return ResourceManager.GetString("SaleOrderEnableError", resourceCulture);
            }
        }

        public static string SaleReturn_Not_Supported_Item {
            get {
                return ResourceManager.GetString("SaleReturn_Not_Supported_Item", resourceCulture);
            }
        }

        public static string SaleReturnEnableError {
            get {
                return ResourceManager.GetString("SaleReturnEnableError", resourceCulture);
            }
        }

        public static string SaleReturnError {
            get {
                return ResourceManager.GetString("SaleReturnError", resourceCulture);
            }
        }

        public static string Sales_Amount {
            get {
                return ResourceManager.GetString("Sales_Amount", resourceCulture);
            }
        }

        public static string Sales_Bill_Amount {
            get {
                return ResourceManager.GetString("Sales_Bill_Amount", resourceCulture);
            }
        }

        public static string Sales_Bill_Date {
            get {
                return ResourceManager.GetString("Sales_Bill_Date", resourceCulture);
            }
        }

        public static string Sales_Bill_Number {
            get {
                return ResourceManager.GetString("Sales_Bill_Number", resourceCulture);
            }
        }

        public static string Sales_Bill_Reference {
            get {
                return ResourceManager.GetString("Sales_Bill_Reference", resourceCulture);
            }
        }

        public static string Sales_Cannot_Return {
            get {
                return ResourceManager.GetString("Sales_Cannot_Return", resourceCulture);
            }
        }

        public static string Sales_History {
            get {
                return ResourceManager.GetString("Sales_History", resourceCulture);
            }
        }

        public static string Sales_History_Empty {
            get {
                return ResourceManager.GetString("Sales_History_Empty", resourceCulture);
            }
        }

        public static string Sales_Man_Password {
            get {
                return ResourceManager.GetString("Sales_Man_Password", resourceCulture);
            }
        }

        public static string Sales_Order {
            get {
                return ResourceManager.GetString("Sales_Order", resourceCulture);
            }
        }

        public static string Sales_Order_Mob {
            get {
                return ResourceManager.GetString("Sales_Order_Mob", resourceCulture);
            }
        }

        public static string Sales_Order_Search_Water_Mark {
            get {
                return ResourceManager.GetString("Sales_Order_Search_Water_Mark", resourceCulture);
            }
        }

        public static string Sales_Order_Uninvoiced_Amt {
            get {
                return ResourceManager.GetString("Sales_Order_Uninvoiced_Amt", resourceCulture);
            }
        }

        public static string Sales_Return {
            get {
                return ResourceManager.GetString("Sales_Return", resourceCulture);
            }
        }

        public static string Sales_return_Refund_Toast {
            get {
                return ResourceManager.GetString("Sales_return_Refund_Toast", resourceCulture);
            }
        }

        public static string Sales_Summary_Grouping_UI {
            get {
                return ResourceManager.GetString("Sales_Summary_Grouping_UI", resourceCulture);
            }
        }

        public static string SalesBill_cancel_DoNumber_restriction {
            get {
                return ResourceManager.GetString("SalesBill_cancel_DoNumber_restriction", resourceCulture);
            }
        }

        public static string SalesBill_edit_DoNumber_restriction {
            get {
                return ResourceManager.GetString("SalesBill_edit_DoNumber_restriction", resourceCulture);
            }
        }

        public static string SalesChannel {
            get {
                return ResourceManager.GetString("SalesChannel", resourceCulture);
            }
        }

        public static string SalesInvoiceFetching {
            get {
                return ResourceManager.GetString("SalesInvoiceFetching", resourceCulture);
            }
        }

        public static string Salesman {
            get {
                return ResourceManager.GetString("Salesman", resourceCulture);
            }
        }

        public static string Salesman_Change_Blocked {
            get {
                return ResourceManager.GetString("Salesman_Change_Blocked", resourceCulture);
            }
        }

        public static string Salesman_TitleCase {
            get {
                return ResourceManager.GetString("Salesman_TitleCase", resourceCulture);
            }
        }

        public static string SALESMAN_UI {
            get {
                return ResourceManager.GetString("SALESMAN_UI", resourceCulture);
            }
        }

        public static string SalesManMadatory {
            get {
                return ResourceManager.GetString("SalesManMadatory", resourceCulture);
            }
        }

        public static string SalesManNotFound {
            get {
                return ResourceManager.GetString("SalesManNotFound", resourceCulture);
            }
        }

        public static string SalesmanSearchWatermark {
            get {
                return ResourceManager.GetString("SalesmanSearchWatermark", resourceCulture);
            }
        }

        public static string SalesManSelectionMandate {
            get {
                return ResourceManager.GetString("SalesManSelectionMandate", resourceCulture);
            }
        }

        public static string SalesManSelectionMandateForOrder {
            get {
                return ResourceManager.GetString("SalesManSelectionMandateForOrder", resourceCulture);
            }
        }

        public static string Salesorder_AdvanceAmount_reset_message {
            get {
                return ResourceManager.GetString("Salesorder_AdvanceAmount_reset_message", resourceCulture);
            }
        }

        public static string SalesOrder_cancel_DoNumber_restriction {
            get {
                return ResourceManager.GetString("SalesOrder_cancel_DoNumber_restriction", resourceCulture);
            }
        }

        public static string SalesOrder_edit_advance_restriction {
            get {
                return ResourceManager.GetString("SalesOrder_edit_advance_restriction", resourceCulture);
            }
        }

        public static string SalesOrder_edit_DoNumber_restriction {
            get {
                return ResourceManager.GetString("SalesOrder_edit_DoNumber_restriction", resourceCulture);
            }
        }

        public static string SalesOrder_edit_partial_restriction {
            get {
                return ResourceManager.GetString("SalesOrder_edit_partial_restriction", resourceCulture);
            }
        }

        public static string SalesOrderAlreadyLoadedInHold {
            get {
                return ResourceManager.GetString("SalesOrderAlreadyLoadedInHold", resourceCulture);
            }
        }

        public static string SalesOrderAmount {
            get {
                return ResourceManager.GetString("SalesOrderAmount", resourceCulture);
            }
        }

        public static string SalesOrderBalanceDue {
            get {
                return ResourceManager.GetString("SalesOrderBalanceDue", resourceCulture);
            }
        }

        public static string Salesordercancelled {
            get {
                return ResourceManager.GetString("Salesordercancelled", resourceCulture);
            }
        }

        public static string SalesOrderChannel {
            get {
                return ResourceManager.GetString("SalesOrderChannel", resourceCulture);
            }
        }

        public static string SalesOrderConfirm {
            get {
                return ResourceManager.GetString("SalesOrderConfirm", resourceCulture);
            }
        }

        public static string SalesOrderCustomerSearch {
            get {
                return ResourceManager.GetString("SalesOrderCustomerSearch", resourceCulture);
            }
        }

        public static string SalesOrderDate {
            get {
                return ResourceManager.GetString("SalesOrderDate", resourceCulture);
            }
        }

        public static string SalesOrderEmptyStatus {
            get {
                return ResourceManager.GetString("SalesOrderEmptyStatus", resourceCulture);
            }
        }

        public static string SalesOrderError {
            get {
                return ResourceManager.GetString("SalesOrderError", resourceCulture);
            }
        }

        public static string SalesOrderInActiveCustomer {
            get {
                return ResourceManager.GetString("SalesOrderInActiveCustomer", resourceCulture);
            }
        }

        public static string SalesOrderRefresh {
            get {
                return ResourceManager.GetString("SalesOrderRefresh", resourceCulture);
            }
        }

        public static string SalesOrderRegister {
            get {
                return ResourceManager.GetString("SalesOrderRegister", resourceCulture);
            }
        }

        public static string SalesOrdersFetching {
            get {
                return ResourceManager.GetString("SalesOrdersFetching", resourceCulture);
            }
        }

        public static string SalesOrderStatusSearch {
            get {
                return ResourceManager.GetString("SalesOrderStatusSearch", resourceCulture);
            }
        }

        public static string SalesOrderUpdating {
            get {
                return ResourceManager.GetString("SalesOrderUpdating", resourceCulture);
            }
        }

        public static string SalesPerson {
            get {
                return ResourceManager.GetString("SalesPerson", resourceCulture);
            }
        }

        public static string Salesperson_Not_Found_Content {
            get {
                return ResourceManager.GetString("Salesperson_Not_Found_Content", resourceCulture);
            }
        }

        public static string SALESPERSON_TOUCH_UI {
            get {
                return ResourceManager.GetString("SALESPERSON_TOUCH_UI", resourceCulture);
            }
        }

        public static string Salesperson_Watermarkcontent {
            get {
                return ResourceManager.GetString("Salesperson_Watermarkcontent", resourceCulture);
            }
        }

        public static string SalesPersonContent {
            get {
                return ResourceManager.GetString("SalesPersonContent", resourceCulture);
            }
        }

        public static string SalesSummaryFlatDiscount {
            get {
                return ResourceManager.GetString("SalesSummaryFlatDiscount", resourceCulture);
            }
        }

        public static string SalesSummaryItemDiscount {
            get {
                return ResourceManager.GetString("SalesSummaryItemDiscount", resourceCulture);
            }
        }

        public static string SalesSummarySchemeBillDiscount {
            get {
                return ResourceManager.GetString("SalesSummarySchemeBillDiscount", resourceCulture);
            }
        }

        public static string SalesSummarySchemeItemDiscount {
            get {
                return ResourceManager.GetString("SalesSummarySchemeItemDiscount", resourceCulture);
            }
        }

        public static string SalesSummarySpecialBillDiscount {
            get {
                return ResourceManager.GetString("SalesSummarySpecialBillDiscount", resourceCulture);
            }
        }

        public static string SalesSummarySpecialItemDiscount {
            get {
                return ResourceManager.GetString("SalesSummarySpecialItemDiscount", resourceCulture);
            }
        }

        public static string SalesSummaryTotalDiscount {
            get {
                return ResourceManager.GetString("SalesSummaryTotalDiscount", resourceCulture);
            }
        }

        public static string SalesToSalesReturnValidation_Alert {
            get {
                return ResourceManager.GetString("SalesToSalesReturnValidation_Alert", resourceCulture);
            }
        }

        public static string SalesToSalesReturnValidation_Header {
            get {
                return ResourceManager.GetString("SalesToSalesReturnValidation_Header", resourceCulture);
            }
        }

        public static string Same_Day_Settlement_Message1 {
            get {
                return ResourceManager.GetString("Same_Day_Settlement_Message1", resourceCulture);
            }
        }

        public static string Same_Day_Settlement_Message2 {
            get {
                return ResourceManager.GetString("Same_Day_Settlement_Message2", resourceCulture);
            }
        }

        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }

        public static string Save_Changes {
            get {
                return ResourceManager.GetString("Save_Changes", resourceCulture);
            }
        }

        public static string Save_offline_transactions_Header {
            get {
                return ResourceManager.GetString("Save_offline_transactions_Header", resourceCulture);
            }
        }

        public static string Save_Order {
            get {
                return ResourceManager.GetString("Save_Order", resourceCulture);
            }
        }

        public static string Save_Order_Message {
            get {
                return ResourceManager.GetString("Save_Order_Message", resourceCulture);
            }
        }

        public static string Save_Order_Message_Continued {
            get {
                return ResourceManager.GetString("Save_Order_Message_Continued", resourceCulture);
            }
        }

        public static string Save_PDF {
            get {
                return ResourceManager.GetString("Save_PDF", resourceCulture);
            }
        }

        public static string Save_prescription {
            get {
                return ResourceManager.GetString("Save_prescription", resourceCulture);
            }
        }

        public static string Save_Sale {
            get {
                return ResourceManager.GetString("Save_Sale", resourceCulture);
            }
        }

        public static string Save_Sale_Message {
            get {
                return ResourceManager.GetString("Save_Sale_Message", resourceCulture);
            }
        }

        public static string SavedSuccessfully {
            get {
                return ResourceManager.GetString("SavedSuccessfully", resourceCulture);
            }
        }

        public static string SaveOrderContent {
            get {
                return ResourceManager.GetString("SaveOrderContent", resourceCulture);
            }
        }

        public static string SaveTransactions {
            get {
                return ResourceManager.GetString("SaveTransactions", resourceCulture);
            }
        }

        public static string Scanned_Customer_Not_Found {
            get {
                return ResourceManager.GetString("Scanned_Customer_Not_Found", resourceCulture);
            }
        }

        public static string ScannedItemNotFound {
            get {
                return ResourceManager.GetString("ScannedItemNotFound", resourceCulture);
            }
        }

        public static string ScannedItemNotFoundPopupHideUsingCtrlEnter {
            get {
                return ResourceManager.GetString("ScannedItemNotFoundPopupHideUsingCtrlEnter", resourceCulture);
            }
        }

        public static string SchemeOfferDiscount {
            get {
                return ResourceManager.GetString("SchemeOfferDiscount", resourceCulture);
            }
        }

        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }

        public static string Search_Addresses {
            get {
                return ResourceManager.GetString("Search_Addresses", resourceCulture);
            }
        }

        public static string Search_by_ordernumber {
            get {
                return ResourceManager.GetString("Search_by_ordernumber", resourceCulture);
            }
        }

        public static string Search_By_Scan {
            get {
                return ResourceManager.GetString("Search_By_Scan", resourceCulture);
            }
        }

        public static string Search_Collectionentry {
            get {
                return ResourceManager.GetString("Search_Collectionentry", resourceCulture);
            }
        }

        public static string Search_Customer {
            get {
                return ResourceManager.GetString("Search_Customer", resourceCulture);
            }
        }

        public static string Search_Customer_WaterMark {
            get {
                return ResourceManager.GetString("Search_Customer_WaterMark", resourceCulture);
            }
        }

        public static string Search_For_A_Specific_Customer {
            get {
                return ResourceManager.GetString("Search_For_A_Specific_Customer", resourceCulture);
            }
        }

        public static string Search_Not_Found {
            get {
                return ResourceManager.GetString("Search_Not_Found", resourceCulture);
            }
        }

        public static string Search_or_Scan_Items {
            get {
                return ResourceManager.GetString("Search_or_Scan_Items", resourceCulture);
            }
        }

        public static string Search_Watermark {
            get {
                return ResourceManager.GetString("Search_Watermark", resourceCulture);
            }
        }

        public static string SearchCategories {
            get {
                return ResourceManager.GetString("SearchCategories", resourceCulture);
            }
        }

        public static string SearchCustomerOrMobile {
            get {
                return ResourceManager.GetString("SearchCustomerOrMobile", resourceCulture);
            }
        }

        public static string SearchOption_Customer_WaterMark {
            get {
                return ResourceManager.GetString("SearchOption_Customer_WaterMark", resourceCulture);
            }
        }

        public static string SearchOption_ItemCode_WaterMark {
            get {
                return ResourceManager.GetString("SearchOption_ItemCode_WaterMark", resourceCulture);
            }
        }

        public static string SearchOption_ItemName_WaterMark {
            get {
                return ResourceManager.GetString("SearchOption_ItemName_WaterMark", resourceCulture);
            }
        }

        public static string SearchOption_SalesMan_WaterMark {
            get {
                return ResourceManager.GetString("SearchOption_SalesMan_WaterMark", resourceCulture);
            }
        }

        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }

        public static string Select_Any_Item {
            get {
                return ResourceManager.GetString("Select_Any_Item", resourceCulture);
            }
        }

        public static string Select_Bill {
            get {
                return ResourceManager.GetString("Select_Bill", resourceCulture);
            }
        }

        public static string Select_Branch {
            get {
                return ResourceManager.GetString("Select_Branch", resourceCulture);
            }
        }

        public static string Select_Country {
            get {
                return ResourceManager.GetString("Select_Country", resourceCulture);
            }
        }

        public static string Select_Customer {
            get {
                return ResourceManager.GetString("Select Customer", resourceCulture);
            }
        }

        public static string Select_Customer_Message {
            get {
                return ResourceManager.GetString("Select_Customer_Message", resourceCulture);
            }
        }

        public static string Select_Customer_Receipts {
            get {
                return ResourceManager.GetString("Select_Customer_Receipts", resourceCulture);
            }
        }

        public static string Select_CustomertoProceed {
            get {
                return ResourceManager.GetString("Select_CustomertoProceed", resourceCulture);
            }
        }

        public static string Select_Doctor {
            get {
                return ResourceManager.GetString("Select_Doctor", resourceCulture);
            }
        }

        public static string Select_Export_Profile {
            get {
                return ResourceManager.GetString("Select_Export_Profile", resourceCulture);
            }
        }

        public static string Select_Invoice {
            get {
                return ResourceManager.GetString("Select_Invoice", resourceCulture);
            }
        }

        public static string Select_Item {
            get {
                return ResourceManager.GetString("Select_Item", resourceCulture);
            }
        }

        public static string Select_Item_Message {
            get {
                return ResourceManager.GetString("Select_Item_Message", resourceCulture);
            }
        }

        public static string Select_Job_order {
            get {
                return ResourceManager.GetString("Select_Job_order", resourceCulture);
            }
        }

        public static string Select_New {
            get {
                return ResourceManager.GetString("Select_New", resourceCulture);
            }
        }

        public static string Select_PaymentTerminal {
            get {
                return ResourceManager.GetString("Select_PaymentTerminal", resourceCulture);
            }
        }

        public static string Select_Price_List {
            get {
                return ResourceManager.GetString("Select_Price_List", resourceCulture);
            }
        }

        public static string Select_Print_Profile_Header {
            get {
                return ResourceManager.GetString("Select_Print_Profile_Header", resourceCulture);
            }
        }

        public static string Select_Product {
            get {
                return ResourceManager.GetString("Select_Product", resourceCulture);
            }
        }

        public static string Select_Profile {
            get {
                return ResourceManager.GetString("Select_Profile", resourceCulture);
            }
        }

        public static string Select_Register {
            get {
                return ResourceManager.GetString("Select_Register", resourceCulture);
            }
        }

        public static string Select_Register_CTA {
            get {
                return ResourceManager.GetString("Select_Register_CTA", resourceCulture);
            }
        }

        public static string Select_Sales_order {
            get {
                return ResourceManager.GetString("Select_Sales_order", resourceCulture);
            }
        }

        public static string Select_Sequence {
            get {
                return ResourceManager.GetString("Select_Sequence", resourceCulture);
            }
        }

        public static string Select_State {
            get {
                return ResourceManager.GetString("Select_State", resourceCulture);
            }
        }

        public static string Select_the_Delivery_Type {
            get {
                return ResourceManager.GetString("Select_the_Delivery_Type", resourceCulture);
            }
        }

        public static string Select_Your_Language {
            get {
                return ResourceManager.GetString("Select_Your_Language", resourceCulture);
            }
        }

        public static string Select_Your_Theme {
            get {
                return ResourceManager.GetString("Select_Your_Theme", resourceCulture);
            }
        }

        public static string Select_Your_View {
            get {
                return ResourceManager.GetString("Select_Your_View", resourceCulture);
            }
        }

        public static string SelectDeliveryAddressToContinue {
            get {
                return ResourceManager.GetString("SelectDeliveryAddressToContinue", resourceCulture);
            }
        }

        public static string Selected_Salesman_Inactive {
            get {
                return ResourceManager.GetString("Selected_Salesman_Inactive", resourceCulture);
            }
        }

        public static string SelectedQty {
            get {
                return ResourceManager.GetString("SelectedQty", resourceCulture);
            }
        }

        public static string SelectNow {
            get {
                return ResourceManager.GetString("SelectNow", resourceCulture);
            }
        }

        public static string SelectOrder {
            get {
                return ResourceManager.GetString("SelectOrder", resourceCulture);
            }
        }

        public static string SelectOrderToProceed {
            get {
                return ResourceManager.GetString("SelectOrderToProceed", resourceCulture);
            }
        }

        public static string SelectSource {
            get {
                return ResourceManager.GetString("SelectSource", resourceCulture);
            }
        }

        public static string Selling_Price {
            get {
                return ResourceManager.GetString("Selling_Price", resourceCulture);
            }
        }

        public static string Send_Mail {
            get {
                return ResourceManager.GetString("Send_Mail", resourceCulture);
            }
        }

        public static string Send_OTP {
            get {
                return ResourceManager.GetString("Send_OTP", resourceCulture);
            }
        }

        public static string Sequence_Number {
            get {
                return ResourceManager.GetString("Sequence_Number", resourceCulture);
            }
        }

        public static string Serial_No_Search_Not_Found {
            get {
                return ResourceManager.GetString("Serial_No_Search_Not_Found", resourceCulture);
            }
        }

        public static string Serial_No_Search_Result_Msg1 {
            get {
                return ResourceManager.GetString("Serial_No_Search_Result_Msg1", resourceCulture);
            }
        }

        public static string Serial_No_Search_Result_Msg2 {
            get {
                return ResourceManager.GetString("Serial_No_Search_Result_Msg2", resourceCulture);
            }
        }

        public static string Serial_No_Search_Text {
            get {
                return ResourceManager.GetString("Serial_No_Search_Text", resourceCulture);
            }
        }

        public static string Serial_Number_Header {
            get {
                return ResourceManager.GetString("Serial_Number_Header", resourceCulture);
            }
        }

        public static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }

        public static string SerilizedItemQuantityAddWarning {
            get {
                return ResourceManager.GetString("SerilizedItemQuantityAddWarning", resourceCulture);
            }
        }

        public static string Server_Connection_Info {
            get {
                return ResourceManager.GetString("Server_Connection_Info", resourceCulture);
            }
        }

        public static string Server_Date_Validation_title {
            get {
                return ResourceManager.GetString("Server_Date_Validation_title", resourceCulture);
            }
        }

        public static string Server_Product_Selection {
            get {
                return ResourceManager.GetString("Server_Product_Selection", resourceCulture);
            }
        }

        public static string ServerDate_Validation {
            get {
                return ResourceManager.GetString("ServerDate_Validation", resourceCulture);
            }
        }

        public static string Service_Charge {
            get {
                return ResourceManager.GetString("Service_Charge", resourceCulture);
            }
        }

        public static string Service_Charge_Included {
            get {
                return ResourceManager.GetString("Service_Charge_Included", resourceCulture);
            }
        }

        public static string Service_NA {
            get {
                return ResourceManager.GetString("Service_NA", resourceCulture);
            }
        }

        public static string ServiceItem_Return_Toast {
            get {
                return ResourceManager.GetString("ServiceItem_Return_Toast", resourceCulture);
            }
        }

        public static string Session {
            get {
                return ResourceManager.GetString("Session", resourceCulture);
            }
        }

        public static string Session_Closed_Header {
            get {
                return ResourceManager.GetString("Session_Closed_Header", resourceCulture);
            }
        }

        public static string Session_Closed_Msg {
            get {
                return ResourceManager.GetString("Session_Closed_Msg", resourceCulture);
            }
        }

        public static string Session_Closed_Successfully {
            get {
                return ResourceManager.GetString("Session_Closed_Successfully", resourceCulture);
            }
        }

        public static string Session_Closing_Summary {
            get {
                return ResourceManager.GetString("Session_Closing_Summary", resourceCulture);
            }
        }

        public static string Session_Closure {
            get {
                return ResourceManager.GetString("Session_Closure", resourceCulture);
            }
        }

        public static string Session_Creation_Message_Settlement {
            get {
                return ResourceManager.GetString("Session_Creation_Message_Settlement", resourceCulture);
            }
        }

        public static string Session_Denomination_Summary {
            get {
                return ResourceManager.GetString("Session_Denomination_Summary", resourceCulture);
            }
        }

        public static string Session_Exists {
            get {
                return ResourceManager.GetString("Session_Exists", resourceCulture);
            }
        }

        public static string Session_Exists_Msg {
            get {
                return ResourceManager.GetString("Session_Exists_Msg", resourceCulture);
            }
        }

        public static string Session_InProgress {
            get {
                return ResourceManager.GetString("Session_InProgress", resourceCulture);
            }
        }

        public static string Session_mandate_common {
            get {
                return ResourceManager.GetString("Session_mandate_common", resourceCulture);
            }
        }

        public static string Session_NoDenominations {
            get {
                return ResourceManager.GetString("Session_NoDenominations", resourceCulture);
            }
        }

        public static string Session_Opened_Successfully {
            get {
                return ResourceManager.GetString("Session_Opened_Successfully", resourceCulture);
            }
        }

        public static string Session_Start_Desc {
            get {
                return ResourceManager.GetString("Session_Start_Desc", resourceCulture);
            }
        }

        public static string Session_Start_Header {
            get {
                return ResourceManager.GetString("Session_Start_Header", resourceCulture);
            }
        }

        public static string Session_Tracking_Disabled {
            get {
                return ResourceManager.GetString("Session_Tracking_Disabled", resourceCulture);
            }
        }

        public static string Session_Tracking_Disabled_Msg {
            get {
                return ResourceManager.GetString("Session_Tracking_Disabled_Msg", resourceCulture);
            }
        }

        public static string Session_Tracking_Enabled {
            get {
                return ResourceManager.GetString("Session_Tracking_Enabled", resourceCulture);
            }
        }

        public static string Session_Tracking_Enabled_Msg {
            get {
                return ResourceManager.GetString("Session_Tracking_Enabled_Msg", resourceCulture);
            }
        }

        public static string Session_User_Restricted_Message {
            get {
                return ResourceManager.GetString("Session_User_Restricted_Message", resourceCulture);
            }
        }

        public static string SessionAmount {
            get {
                return ResourceManager.GetString("SessionAmount", resourceCulture);
            }
        }

        public static string SessionCloseErrorMessage {
            get {
                return ResourceManager.GetString("SessionCloseErrorMessage", resourceCulture);
            }
        }

        public static string SessionCloseSuccessMessage {
            get {
                return ResourceManager.GetString("SessionCloseSuccessMessage", resourceCulture);
            }
        }

        public static string SessionCreateErrorMessage {
            get {
                return ResourceManager.GetString("SessionCreateErrorMessage", resourceCulture);
            }
        }

        public static string SessionCreateSuccessMessage {
            get {
                return ResourceManager.GetString("SessionCreateSuccessMessage", resourceCulture);
            }
        }

        public static string SessionDetailsNotAvailable {
            get {
                return ResourceManager.GetString("SessionDetailsNotAvailable", resourceCulture);
            }
        }

        public static string SessionDiscrepancy {
            get {
                return ResourceManager.GetString("SessionDiscrepancy", resourceCulture);
            }
        }

        public static string SessionNote {
            get {
                return ResourceManager.GetString("SessionNote", resourceCulture);
            }
        }

        public static string SessionRegister {
            get {
                return ResourceManager.GetString("SessionRegister", resourceCulture);
            }
        }

        public static string SessionSearchMsg {
            get {
                return ResourceManager.GetString("SessionSearchMsg", resourceCulture);
            }
        }

        public static string SessionType {
            get {
                return ResourceManager.GetString("SessionType", resourceCulture);
            }
        }

        public static string SessionWarningPendingOfflineBills {
            get {
                return ResourceManager.GetString("SessionWarningPendingOfflineBills", resourceCulture);
            }
        }

        public static string Set_as_Consumer {
            get {
                return ResourceManager.GetString("Set_as_Consumer", resourceCulture);
            }
        }

        public static string Set_Profile {
            get {
                return ResourceManager.GetString("Set_Profile", resourceCulture);
            }
        }

        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }

        public static string Setup_Initializing {
            get {
                return ResourceManager.GetString("Setup_Initializing", resourceCulture);
            }
        }

        public static string Share_your_Suggestions {
            get {
                return ResourceManager.GetString("Share_your_Suggestions", resourceCulture);
            }
        }

        public static string Ship_To {
            get {
                return ResourceManager.GetString("Ship_To", resourceCulture);
            }
        }

        public static string Shipping_Address {
            get {
                return ResourceManager.GetString("Shipping_Address", resourceCulture);
            }
        }

        public static string Shipping_Address_Alert_Message {
            get {
                return ResourceManager.GetString("Shipping_Address_Alert_Message", resourceCulture);
            }
        }

        public static string Shipping_Info {
            get {
                return ResourceManager.GetString("Shipping_Info", resourceCulture);
            }
        }

        public static string SHIPPINGADDRESS {
            get {
                return ResourceManager.GetString("SHIPPINGADDRESS", resourceCulture);
            }
        }

        public static string Shippping_Detail {
            get {
                return ResourceManager.GetString("Shippping_Detail", resourceCulture);
            }
        }

        public static string Shortage {
            get {
                return ResourceManager.GetString("Shortage", resourceCulture);
            }
        }

        public static string ShortCut_Help {
            get {
                return ResourceManager.GetString("ShortCut_Help", resourceCulture);
            }
        }

        public static string ShortcutSearchEmptyContent {
            get {
                return ResourceManager.GetString("ShortcutSearchEmptyContent", resourceCulture);
            }
        }

        public static string Show_Additional_Configuration {
            get {
                return ResourceManager.GetString("Show_Additional_Configuration", resourceCulture);
            }
        }

        public static string Show_Favorite_Option {
            get {
                return ResourceManager.GetString("Show_Favorite_Option", resourceCulture);
            }
        }

        public static string Show_Inbuild_Keypad {
            get {
                return ResourceManager.GetString("Show_Inbuild_Keypad", resourceCulture);
            }
        }

        public static string Show_More_Info {
            get {
                return ResourceManager.GetString("Show_More_Info", resourceCulture);
            }
        }

        public static string Show_Sales_History {
            get {
                return ResourceManager.GetString("Show_Sales_History", resourceCulture);
            }
        }

        public static string Show_Scroll_Bars {
            get {
                return ResourceManager.GetString("Show_Scroll_Bars", resourceCulture);
            }
        }

        public static string Show_Slab_Details {
            get {
                return ResourceManager.GetString("Show_Slab_Details", resourceCulture);
            }
        }

        public static string SI_AMOUNT {
            get {
                return ResourceManager.GetString("SI_AMOUNT", resourceCulture);
            }
        }

        public static string SI_DATE {
            get {
                return ResourceManager.GetString("SI_DATE", resourceCulture);
            }
        }

        public static string SignOut {
            get {
                return ResourceManager.GetString("SignOut", resourceCulture);
            }
        }

        public static string SingleCustomerCollectionentryWarning {
            get {
                return ResourceManager.GetString("SingleCustomerCollectionentryWarning", resourceCulture);
            }
        }

        public static string SINointernet {
            get {
                return ResourceManager.GetString("SINointernet", resourceCulture);
            }
        }

        public static string SISyncSuccess {
            get {
                return ResourceManager.GetString("SISyncSuccess", resourceCulture);
            }
        }

        public static string Skip {
            get {
                return ResourceManager.GetString("Skip", resourceCulture);
            }
        }

        public static string Skip_All {
            get {
                return ResourceManager.GetString("Skip_All", resourceCulture);
            }
        }

        public static string SKU {
            get {
                return ResourceManager.GetString("SKU", resourceCulture);
            }
        }

        public static string SkuDeleteFail {
            get {
                return ResourceManager.GetString("SkuDeleteFail", resourceCulture);
            }
        }
    }
}
