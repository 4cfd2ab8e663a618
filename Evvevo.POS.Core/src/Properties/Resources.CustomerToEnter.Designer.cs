namespace Evvevo.POS.Core.Properties {
    public partial class Resources {
        
        public static string Customer_Mandatory {
            get {
                return ResourceManager.GetString("Customer_Mandatory", resourceCulture);
            }
        }
        
        public static string Customer_Mandatory_Message {
            get {
                return ResourceManager.GetString("Customer_Mandatory_Message", resourceCulture);
            }
        }
        
        public static string Customer_Name {
            get {
                return ResourceManager.GetString("Customer_Name", resourceCulture);
            }
        }
        
        public static string Customer_No_LoyaltyPoints_Validaton {
            get {
                return ResourceManager.GetString("Customer_No_LoyaltyPoints_Validaton", resourceCulture);
            }
        }
        
        public static string Customer_Not_Allowed_For_Billing {
            get {
                return ResourceManager.GetString("Customer_Not_Allowed_For_Billing", resourceCulture);
            }
        }
        
        public static string Customer_Not_Found {
            get {
                return ResourceManager.GetString("Customer_Not_Found", resourceCulture);
            }
        }
        
        public static string Customer_Not_Found_Header {
            get {
                return ResourceManager.GetString("Customer_Not_Found_Header", resourceCulture);
            }
        }
        
        public static string Customer_Not_Found_Message {
            get {
                return ResourceManager.GetString("Customer_Not_Found_Message", resourceCulture);
            }
        }
        
        public static string Customer_Outstanding {
            get {
                return ResourceManager.GetString("Customer_Outstanding", resourceCulture);
            }
        }
        
        public static string Customer_Post_Check_Connection {
            get {
                return ResourceManager.GetString("Customer_Post_Check_Connection", resourceCulture);
            }
        }
        
        public static string Customer_Post_Error_Message {
            get {
                return ResourceManager.GetString("Customer_Post_Error_Message", resourceCulture);
            }
        }
        
        public static string Customer_Price_List_Header {
            get {
                return ResourceManager.GetString("Customer_Price_List_Header", resourceCulture);
            }
        }
        
        public static string Customer_Salesman_Inactive {
            get {
                return ResourceManager.GetString("Customer_Salesman_Inactive", resourceCulture);
            }
        }
        
        public static string Customer_Saved_Successfully {
            get {
                return ResourceManager.GetString("Customer_Saved_Successfully", resourceCulture);
            }
        }
        
        public static string Customer_Selection {
            get {
                return ResourceManager.GetString("Customer_Selection", resourceCulture);
            }
        }
        
        public static string Customer_State_Selection {
            get {
                return ResourceManager.GetString("Customer_State_Selection", resourceCulture);
            }
        }
        
        public static string Customer_TitleCase {
            get {
                return ResourceManager.GetString("Customer_TitleCase", resourceCulture);
            }
        }
        
        public static string CUSTOMER_TOUCH_UI {
            get {
                return ResourceManager.GetString("CUSTOMER_TOUCH_UI", resourceCulture);
            }
        }
        
        public static string CUSTOMER_UI {
            get {
                return ResourceManager.GetString("CUSTOMER_UI", resourceCulture);
            }
        }
        
        public static string Customer_WarnAutoDiscountPercentage {
            get {
                return ResourceManager.GetString("Customer_WarnAutoDiscountPercentage", resourceCulture);
            }
        }
        
        public static string Customer_WarnOnAlreadyAppliedDiscount {
            get {
                return ResourceManager.GetString("Customer_WarnOnAlreadyAppliedDiscount", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Aadhar_Number1 {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Aadhar_Number1", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Address_Line_1 {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Address_Line_1", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Address_Line_2 {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Address_Line_2", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Age {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Age", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Ask_Reminder_Days {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Ask_Reminder_Days", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Customer_Code {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Customer_Code", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Customer_Contact_Person {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Customer_Contact_Person", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Customer_LastName {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Customer_LastName", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Customer_name_is_mandatory {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Customer_name_is_mandatory", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Customer_Name1 {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Customer_Name1", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Customer_UniCodeAddress1_Hint {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Customer_UniCodeAddress1_Hint", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Customer_UniCodeAddress2_Hint {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Customer_UniCodeAddress2_Hint", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Customer_UniCodeName_Hint {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Customer_UniCodeName_Hint", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Default {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Default", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Dependant_Sl_No {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Dependant_Sl_No", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Doctor {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Doctor", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Doctor_Name {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Doctor_Name", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Doctor_name_is_mandatory {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Doctor_name_is_mandatory", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_E_mail {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_E_mail", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Enter_a_valid_mobile_number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Enter_a_valid_mobile_number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Enter_valid_Aadhar_Number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Enter_valid_Aadhar_Number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Enter_valid_Email_Id {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Enter_valid_Email_Id", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Enter_valid_GST_number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Enter_valid_GST_number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Enter_valid_pan_number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Enter_valid_pan_number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_GST_Number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_GST_Number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_GST_Number_differs_from_selected_state {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_GST_Number_differs_from_selected_state", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Is_Primary_Holder {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Is_Primary_Holder", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Mediclaim_Id {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Mediclaim_Id", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Mediscor_PCN_Code {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Mediscor_PCN_Code", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Mobile_Number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Mobile_Number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Mobile_number_is_mandatory {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Mobile_number_is_mandatory", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_MobileNumber_AlreadyExist {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_MobileNumber_AlreadyExist", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Nif_Number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Nif_Number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_PAN_Number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_PAN_Number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Pharmacy {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Pharmacy", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Pincode {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Pincode", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Practice_Number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Practice_Number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Prescriber_Bhf_Number {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Prescriber_Bhf_Number", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Primary_Holder_Id {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Primary_Holder_Id", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Primary_Holder_Name {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Primary_Holder_Name", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Relationship_With_Customer {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Relationship_With_Customer", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Select_Doctor {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Select_Doctor", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Select_Gender {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Select_Gender", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtension_Select_State {
            get {
                return ResourceManager.GetString("CustomerAddOnExtension_Select_State", resourceCulture);
            }
        }
        
        public static string CustomerAddOnExtensionFather_Husband_Name {
            get {
                return ResourceManager.GetString("CustomerAddOnExtensionFather_Husband_Name", resourceCulture);
            }
        }
        
        public static string CustomerAnniversaryDate {
            get {
                return ResourceManager.GetString("CustomerAnniversaryDate", resourceCulture);
            }
        }
        
        public static string CustomerArea {
            get {
                return ResourceManager.GetString("CustomerArea", resourceCulture);
            }
        }
        
        public static string CustomerAt {
            get {
                return ResourceManager.GetString("CustomerAt", resourceCulture);
            }
        }
        
        public static string CustomerBasedPriceLevelApplied {
            get {
                return ResourceManager.GetString("CustomerBasedPriceLevelApplied", resourceCulture);
            }
        }
        
        public static string CustomerBeat {
            get {
                return ResourceManager.GetString("CustomerBeat", resourceCulture);
            }
        }
        
        public static string CustomerBirthDate {
            get {
                return ResourceManager.GetString("CustomerBirthDate", resourceCulture);
            }
        }
        
        public static string customerCategory {
            get {
                return ResourceManager.GetString("customerCategory", resourceCulture);
            }
        }
        
        public static string CustomerCreditLimitCheck {
            get {
                return ResourceManager.GetString("CustomerCreditLimitCheck", resourceCulture);
            }
        }
        
        public static string CUSTOMERDETAILS {
            get {
                return ResourceManager.GetString("CUSTOMERDETAILS", resourceCulture);
            }
        }
        
        public static string CustomerDlDateExpired {
            get {
                return ResourceManager.GetString("CustomerDlDateExpired", resourceCulture);
            }
        }
        
        public static string CustomerExcessCheck {
            get {
                return ResourceManager.GetString("CustomerExcessCheck", resourceCulture);
            }
        }
        
        public static string CustomerFeildMantoryForInsurance {
            get {
                return ResourceManager.GetString("CustomerFeildMantoryForInsurance", resourceCulture);
            }
        }
        
        public static string CustomerFetchingException {
            get {
                return ResourceManager.GetString("CustomerFetchingException", resourceCulture);
            }
        }
        
        public static string CustomerFillingMandateBasedOnAmount {
            get {
                return ResourceManager.GetString("CustomerFillingMandateBasedOnAmount", resourceCulture);
            }
        }
        
        public static string CustomerLoyaltyCheck {
            get {
                return ResourceManager.GetString("CustomerLoyaltyCheck", resourceCulture);
            }
        }
        
        public static string CustomerMandatoryWarning {
            get {
                return ResourceManager.GetString("CustomerMandatoryWarning", resourceCulture);
            }
        }
        
        public static string CustomerMarket {
            get {
                return ResourceManager.GetString("CustomerMarket", resourceCulture);
            }
        }
        
        public static string CustomerNotFound {
            get {
                return ResourceManager.GetString("CustomerNotFound", resourceCulture);
            }
        }
        
        public static string CustomerNumber {
            get {
                return ResourceManager.GetString("CustomerNumber", resourceCulture);
            }
        }
        
        public static string CustomerRemoveRestrictMsg {
            get {
                return ResourceManager.GetString("CustomerRemoveRestrictMsg", resourceCulture);
            }
        }
        
        public static string CustomerSelectionMandate {
            get {
                return ResourceManager.GetString("CustomerSelectionMandate", resourceCulture);
            }
        }
        
        public static string CustomerSelectionMandate_MarkasUnpaid {
            get {
                return ResourceManager.GetString("CustomerSelectionMandate_MarkasUnpaid", resourceCulture);
            }
        }
        
        public static string CustomerSelectionMandateBasedOnAmount {
            get {
                return ResourceManager.GetString("CustomerSelectionMandateBasedOnAmount", resourceCulture);
            }
        }
        
        public static string CustomerSelectionMandatoryforNifNumber {
            get {
                return ResourceManager.GetString("CustomerSelectionMandatoryforNifNumber", resourceCulture);
            }
        }
        
        public static string CustomerType {
            get {
                return ResourceManager.GetString("CustomerType", resourceCulture);
            }
        }
        
        public static string CustomerWisePriceLevelPopup {
            get {
                return ResourceManager.GetString("CustomerWisePriceLevelPopup", resourceCulture);
            }
        }
        
        public static string Data_Access_Customer_Mandatory_Message {
            get {
                return ResourceManager.GetString("Data_Access_Customer_Mandatory_Message", resourceCulture);
            }
        }
        
        public static string Data_Access_Doctor {
            get {
                return ResourceManager.GetString("Data_Access_Doctor", resourceCulture);
            }
        }
        
        public static string Data_Access_Doctor_Mandatory_Message {
            get {
                return ResourceManager.GetString("Data_Access_Doctor_Mandatory_Message", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string Date_Time {
            get {
                return ResourceManager.GetString("Date_Time", resourceCulture);
            }
        }
        
        public static string DateRange {
            get {
                return ResourceManager.GetString("DateRange", resourceCulture);
            }
        }
        
        public static string Dealer_Retailer_App_Acknowledged {
            get {
                return ResourceManager.GetString("Dealer_Retailer_App_Acknowledged", resourceCulture);
            }
        }
        
        public static string Dealer_Retailer_App_Not_Acknowledged {
            get {
                return ResourceManager.GetString("Dealer_Retailer_App_Not_Acknowledged", resourceCulture);
            }
        }
        
        public static string Decline {
            get {
                return ResourceManager.GetString("Decline", resourceCulture);
            }
        }
        
        public static string DeclineOrder {
            get {
                return ResourceManager.GetString("DeclineOrder", resourceCulture);
            }
        }
        
        public static string DeclineOrderConfirmation {
            get {
                return ResourceManager.GetString("DeclineOrderConfirmation", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string Delete_Held_Bill {
            get {
                return ResourceManager.GetString("Delete_Held_Bill", resourceCulture);
            }
        }
        
        public static string Deliver_To {
            get {
                return ResourceManager.GetString("Deliver_To", resourceCulture);
            }
        }
        
        public static string Delivery_Bill {
            get {
                return ResourceManager.GetString("Delivery_Bill", resourceCulture);
            }
        }
        
        public static string Delivery_Bill_Convert_Name {
            get {
                return ResourceManager.GetString("Delivery_Bill_Convert_Name", resourceCulture);
            }
        }
        
        public static string Delivery_Charges {
            get {
                return ResourceManager.GetString("Delivery_Charges", resourceCulture);
            }
        }
        
        public static string Delivery_Date {
            get {
                return ResourceManager.GetString("Delivery_Date", resourceCulture);
            }
        }
        
        public static string Delivery_Method {
            get {
                return ResourceManager.GetString("Delivery_Method", resourceCulture);
            }
        }
        
        public static string Delivery_Mode {
            get {
                return ResourceManager.GetString("Delivery_Mode", resourceCulture);
            }
        }
        
        public static string Delivery_Options {
            get {
                return ResourceManager.GetString("Delivery_Options", resourceCulture);
            }
        }
        
        public static string DELIVERY_STATUS {
            get {
                return ResourceManager.GetString("DELIVERY STATUS", resourceCulture);
            }
        }
        
        public static string Delivery_Time {
            get {
                return ResourceManager.GetString("Delivery_Time", resourceCulture);
            }
        }
        
        public static string Delivery_Type {
            get {
                return ResourceManager.GetString("Delivery_Type", resourceCulture);
            }
        }
        
        public static string DELIVERY_UI {
            get {
                return ResourceManager.GetString("DELIVERY_UI", resourceCulture);
            }
        }
        
        public static string DeliveryCharges {
            get {
                return ResourceManager.GetString("DeliveryCharges", resourceCulture);
            }
        }
        
        public static string DeliveryCustomerMandatoryWarning {
            get {
                return ResourceManager.GetString("DeliveryCustomerMandatoryWarning", resourceCulture);
            }
        }
        
        public static string DeliveryCustomerMandatoryWarningForOrder {
            get {
                return ResourceManager.GetString("DeliveryCustomerMandatoryWarningForOrder", resourceCulture);
            }
        }
        
        public static string DeliveryMode {
            get {
                return ResourceManager.GetString("DeliveryMode", resourceCulture);
            }
        }
        
        public static string DeliveyBill_Confirmation {
            get {
                return ResourceManager.GetString("DeliveyBill_Confirmation", resourceCulture);
            }
        }
        
        public static string DemoModeRedirectError {
            get {
                return ResourceManager.GetString("DemoModeRedirectError", resourceCulture);
            }
        }
        
        public static string DenominationIsNotEmpty {
            get {
                return ResourceManager.GetString("DenominationIsNotEmpty", resourceCulture);
            }
        }
        
        public static string Denominations {
            get {
                return ResourceManager.GetString("Denominations", resourceCulture);
            }
        }
        
        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        public static string DisabledAutoItemConfigWarning {
            get {
                return ResourceManager.GetString("DisabledAutoItemConfigWarning", resourceCulture);
            }
        }
        
        public static string DisabledItemConfigWarning {
            get {
                return ResourceManager.GetString("DisabledItemConfigWarning", resourceCulture);
            }
        }
        
        public static string Discard {
            get {
                return ResourceManager.GetString("Discard", resourceCulture);
            }
        }
        
        public static string Discount {
            get {
                return ResourceManager.GetString("Discount", resourceCulture);
            }
        }
        
        public static string Discount_Validation_Msg {
            get {
                return ResourceManager.GetString("Discount_Validation_Msg", resourceCulture);
            }
        }
        
        public static string DiscountAmt_ValidationMsg {
            get {
                return ResourceManager.GetString("DiscountAmt_ValidationMsg", resourceCulture);
            }
        }
        
        public static string DiscountRestrictionIfPriceLevelAppliedMessage {
            get {
                return ResourceManager.GetString("DiscountRestrictionIfPriceLevelAppliedMessage", resourceCulture);
            }
        }
        
        public static string Discrepancy {
            get {
                return ResourceManager.GetString("Discrepancy", resourceCulture);
            }
        }
        
        public static string Discrepancy_ExcessAmount {
            get {
                return ResourceManager.GetString("Discrepancy_ExcessAmount", resourceCulture);
            }
        }
        
        public static string Discrepancy_ExcessAmountUI {
            get {
                return ResourceManager.GetString("Discrepancy_ExcessAmountUI", resourceCulture);
            }
        }
        
        public static string Discrepancy_ShortageAmount {
            get {
                return ResourceManager.GetString("Discrepancy_ShortageAmount", resourceCulture);
            }
        }
        
        public static string Discrepancy_ShortageAmountUI {
            get {
                return ResourceManager.GetString("Discrepancy_ShortageAmountUI", resourceCulture);
            }
        }
        
        public static string DiscrepancyToastWarning {
            get {
                return ResourceManager.GetString("DiscrepancyToastWarning", resourceCulture);
            }
        }
        
        public static string DiseaseIdMandatory {
            get {
                return ResourceManager.GetString("DiseaseIdMandatory", resourceCulture);
            }
        }
        
        public static string Display_Minimal_Information {
            get {
                return ResourceManager.GetString("Display_Minimal_Information", resourceCulture);
            }
        }
        
        public static string DO_Edit_Quantity_Message {
            get {
                return ResourceManager.GetString("DO_Edit_Quantity_Message", resourceCulture);
            }
        }
        
        public static string Do_Failure_Message {
            get {
                return ResourceManager.GetString("Do_Failure_Message", resourceCulture);
            }
        }
        
        public static string DO_Item_Not_Found {
            get {
                return ResourceManager.GetString("DO_Item_Not_Found", resourceCulture);
            }
        }
        
        public static string DO_Item_Not_Found_Contd {
            get {
                return ResourceManager.GetString("DO_Item_Not_Found_Contd", resourceCulture);
            }
        }
        
        public static string Doctor_Mandatory {
            get {
                return ResourceManager.GetString("Doctor_Mandatory", resourceCulture);
            }
        }
        
        public static string Doctor_Name {
            get {
                return ResourceManager.GetString("Doctor_Name", resourceCulture);
            }
        }
        
        public static string Doctor_Not_Found {
            get {
                return ResourceManager.GetString("Doctor_Not_Found", resourceCulture);
            }
        }
        
        public static string DOCTOR_TOUCH_UI {
            get {
                return ResourceManager.GetString("DOCTOR_TOUCH_UI", resourceCulture);
            }
        }
        
        public static string DOCTOR_UI {
            get {
                return ResourceManager.GetString("DOCTOR_UI", resourceCulture);
            }
        }
        
        public static string DoctorMandatoryForInsurance {
            get {
                return ResourceManager.GetString("DoctorMandatoryForInsurance", resourceCulture);
            }
        }
        
        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        public static string DontClearSearchItem {
            get {
                return ResourceManager.GetString("DontClearSearchItem", resourceCulture);
            }
        }
        
        public static string DontShowSessionSummary {
            get {
                return ResourceManager.GetString("DontShowSessionSummary", resourceCulture);
            }
        }
        
        public static string DONumber {
            get {
                return ResourceManager.GetString("DONumber", resourceCulture);
            }
        }
        
        public static string DONumberNotFound {
            get {
                return ResourceManager.GetString("DONumberNotFound", resourceCulture);
            }
        }
        
        public static string DoRemoveCustomerMsg {
            get {
                return ResourceManager.GetString("DoRemoveCustomerMsg", resourceCulture);
            }
        }
        
        public static string DoValidation {
            get {
                return ResourceManager.GetString("DoValidation", resourceCulture);
            }
        }
        
        public static string DOValidationMsg {
            get {
                return ResourceManager.GetString("DOValidationMsg", resourceCulture);
            }
        }
        
        public static string DOValidationSuccessMsg {
            get {
                return ResourceManager.GetString("DOValidationSuccessMsg", resourceCulture);
            }
        }
        
        public static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        public static string DownloadLatestVersionInOfflineMode {
            get {
                return ResourceManager.GetString("DownloadLatestVersionInOfflineMode", resourceCulture);
            }
        }
        
        public static string DrugLicenseForThisCustomerExpiredDaysAgo {
            get {
                return ResourceManager.GetString("DrugLicenseForThisCustomerExpiredDaysAgo", resourceCulture);
            }
        }
        
        public static string DrugLicenseForThisCustomerExpiresInDays {
            get {
                return ResourceManager.GetString("DrugLicenseForThisCustomerExpiresInDays", resourceCulture);
            }
        }
        
        public static string DrugLicenseForThisCustomerExpiresToday {
            get {
                return ResourceManager.GetString("DrugLicenseForThisCustomerExpiresToday", resourceCulture);
            }
        }
        
        public static string Due_Amount {
            get {
                return ResourceManager.GetString("Due_Amount", resourceCulture);
            }
        }
        
        public static string Due_Bill_Message {
            get {
                return ResourceManager.GetString("Due_Bill_Message", resourceCulture);
            }
        }
        
        public static string Due_Date {
            get {
                return ResourceManager.GetString("Due_Date", resourceCulture);
            }
        }
        
        public static string Due_Invoice_Preview {
            get {
                return ResourceManager.GetString("Due_Invoice_Preview", resourceCulture);
            }
        }
        
        public static string DueBill_Collection_Number {
            get {
                return ResourceManager.GetString("DueBill_Collection_Number", resourceCulture);
            }
        }
        
        public static string DueBill_Offline_Message {
            get {
                return ResourceManager.GetString("DueBill_Offline_Message", resourceCulture);
            }
        }
        
        public static string Duebill_Paid_Successfully {
            get {
                return ResourceManager.GetString("Duebill_Paid_Successfully", resourceCulture);
            }
        }
        
        public static string DurgLicenseExpiry {
            get {
                return ResourceManager.GetString("DurgLicenseExpiry", resourceCulture);
            }
        }
        
        public static string Dynamic_upi_qrcode {
            get {
                return ResourceManager.GetString("Dynamic_upi_qrcode", resourceCulture);
            }
        }
        
        public static string E_Mail {
            get {
                return ResourceManager.GetString("E_Mail", resourceCulture);
            }
        }
        
        public static string Eancode {
            get {
                return ResourceManager.GetString("Eancode", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string Edit_Bill {
            get {
                return ResourceManager.GetString("Edit_Bill", resourceCulture);
            }
        }
        
        public static string Edit_Customer {
            get {
                return ResourceManager.GetString("Edit_Customer", resourceCulture);
            }
        }
        
        public static string Edit_Delivery_Address {
            get {
                return ResourceManager.GetString("Edit_Delivery_Address", resourceCulture);
            }
        }
        
        public static string Edit_Qty_Restriction {
            get {
                return ResourceManager.GetString("Edit_Qty_Restriction", resourceCulture);
            }
        }
        
        public static string Edit_Quantity {
            get {
                return ResourceManager.GetString("Edit_Quantity", resourceCulture);
            }
        }
        
        public static string EditedAddressExists {
            get {
                return ResourceManager.GetString("EditedAddressExists", resourceCulture);
            }
        }
        
        public static string EditOrder {
            get {
                return ResourceManager.GetString("EditOrder", resourceCulture);
            }
        }
        
        public static string EditSO {
            get {
                return ResourceManager.GetString("EditSO", resourceCulture);
            }
        }
        
        public static string Eligible_Amount_Loyalty {
            get {
                return ResourceManager.GetString("Eligible_Amount_Loyalty", resourceCulture);
            }
        }
        
        public static string Eligible_Point_Loyalty {
            get {
                return ResourceManager.GetString("Eligible_Point_Loyalty", resourceCulture);
            }
        }
        
        public static string Email_Address_Mandatory {
            get {
                return ResourceManager.GetString("Email_Address_Mandatory", resourceCulture);
            }
        }
        
        public static string Empty_Cart_Content {
            get {
                return ResourceManager.GetString("Empty_Cart_Content", resourceCulture);
            }
        }
        
        public static string EmptyInvoiceCounter {
            get {
                return ResourceManager.GetString("EmptyInvoiceCounter", resourceCulture);
            }
        }
        
        public static string EmptyInvoiceCounterContent {
            get {
                return ResourceManager.GetString("EmptyInvoiceCounterContent", resourceCulture);
            }
        }
        
        public static string EmptyLocationError {
            get {
                return ResourceManager.GetString("EmptyLocationError", resourceCulture);
            }
        }
        
        public static string EmptySalesInvoice {
            get {
                return ResourceManager.GetString("EmptySalesInvoice", resourceCulture);
            }
        }
        
        public static string EmptySalesOrders {
            get {
                return ResourceManager.GetString("EmptySalesOrders", resourceCulture);
            }
        }
        
        public static string EmptySalesOrderSearch {
            get {
                return ResourceManager.GetString("EmptySalesOrderSearch", resourceCulture);
            }
        }
        
        public static string EmptySession {
            get {
                return ResourceManager.GetString("EmptySession", resourceCulture);
            }
        }
        
        public static string EmptySOSICustomerSerach {
            get {
                return ResourceManager.GetString("EmptySOSICustomerSerach", resourceCulture);
            }
        }
        
        public static string Enable_Now {
            get {
                return ResourceManager.GetString("Enable_Now", resourceCulture);
            }
        }
        
        public static string End_Of_Sale {
            get {
                return ResourceManager.GetString("End_Of_Sale", resourceCulture);
            }
        }
        
        public static string EndTime {
            get {
                return ResourceManager.GetString("EndTime", resourceCulture);
            }
        }
        
        public static string Enter_bill_remark {
            get {
                return ResourceManager.GetString("Enter_bill_remark", resourceCulture);
            }
        }
        
        public static string Enter_CashDrawer_Sequence {
            get {
                return ResourceManager.GetString("Enter_CashDrawer_Sequence", resourceCulture);
            }
        }
        
        public static string Enter_Manual_Bill_Amount {
            get {
                return ResourceManager.GetString("Enter_Manual_Bill_Amount", resourceCulture);
            }
        }
        
        public static string Enter_Manual_Bill_Number {
            get {
                return ResourceManager.GetString("Enter_Manual_Bill_Number", resourceCulture);
            }
        }
        
        public static string Enter_Quanity {
            get {
                return ResourceManager.GetString("Enter_Quanity", resourceCulture);
            }
        }
    }
}
