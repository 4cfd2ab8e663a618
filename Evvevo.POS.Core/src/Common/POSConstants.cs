/*
 * Holds compile-time constants that the rest of the POS code combines into service requests,
 * header sets, payload keys and display text. Bare resource names such as SalesUrl are meant to
 * follow a versioned base such as ApiUrl, while values beginning with a slash are joined to a
 * host. Several values are composite format strings whose numbered placeholders are filled by
 * string.Format in order, and some query fragments start with an ampersand or comma, so they only
 * make sense after another fragment. Because every member is const, its value is copied into each
 * calling assembly at build time, so changing a value means rebuilding those callers.
 */
using System;

namespace Evvevo.POS.Core.Common
{
    public static class POSConstants
    {
        public const int MaximumConversionDecimalFraction = 8;
        public const int ProductCode = 539;
        public const int EFTAddOnCode = 933;
        /// <summary>
        /// BFLAddonCode is typed long while the two codes above it are int, so comparing it with an
        /// int value still compiles through implicit widening.
        /// </summary>
        public const long BFLAddonCode = 757;


        //Request Url Mappings:
        public const string MAuthLoginURL = "/mauth/login";
        /// <summary>
        /// These paths begin with a slash, so they are joined to a host or base that has no
        /// trailing slash, unlike the bare resource names further down.
        /// </summary>
        public const string LoginInfoURL = "/loginInfo";
        public const string ProductVersionURL = "/webreporter/ProductVersionList";

        public const string NewAppRegisterUrl = "/new_app_register.php";
        /// <summary>
        /// Ends with the productCode key and an equals sign, so the code is concatenated directly;
        /// appending ProductCode gives "/orgList?productCode=539".
        /// </summary>
        public const string ThirdPartyNewAppRegisterUrl = "/orgList?productCode=";
        public const string VerifyOtpUrl = "/verify_otp.php";
        public const string Registers = "registers";
        public const string ThirdPartyRegister = "register";
        /// <summary>
        /// Placeholders take company id, location id and status in that order, with addonType
        /// fixed, e.g. string.Format(RegistersApiConstant, 5, 12, "X") gives
        /// "registers?q=companyId==5,locationId==12,status==X,addonType==4".
        /// </summary>
        public const string RegistersApiConstant = "registers?q=companyId=={0},locationId=={1},status=={2},addonType==4";
        /// <summary>
        /// Ends with userId= and carries no placeholder, so the user id is concatenated rather than
        /// formatted in.
        /// </summary>
        public const string RegistersApiUserConstant = "registers?userId=";
        public const string CreditInfos = "creditInfos";
        public const string LoyaltyPoints = "loyaltyPoints";
        /// <summary>
        /// The demo and live register URLs differ only in the product query value.
        /// </summary>
        public const string DemoRegisterUrl = "registers?product=SQ";
        public const string LiveRegisterUrl = "registers?product=GB";
        /// <summary>
        /// Ends in the == of the q filter, so the register key is appended straight after it.
        /// </summary>
        public const string DemoRegisterGetOperationUrl = "registers?q=registerKey==";
        public const string LiveRegisterGetOperationUrl = "registers/";//Live regsiter will not provide the register key parameter.So it is handled as exceptional case
        public const string ReserveStocksUrl = "reserveStocks";
        public const string ContentTypeJson = "application/json";
        public const string SalesUrl = "sales";
        public const string AddonLicenseDetails = "addonLicenseDetails";
        public const string DealerCode = "dealerCode=";
        public const string AuditUrl = "clientAudits";
        public const string SalesreturnUrl = "refunds";
        /// <summary>
        /// Both session URLs already contain a query string, so any extra parameter has to begin
        /// with an ampersand, as Settlement does.
        /// </summary>
        public const string SessionLiveUrl = "sessions?isDemo=false&Product=SQ";
        /// <summary>
        /// GetDoDetailsValidationUrl starts with an ampersand and must follow the doNumbers value,
        /// e.g. with "D1" the result is "getDoDetails?doNumbers=D1&amp;validateTransaction=true".
        /// </summary>
        public const string GetDoDetailsUrl = "getDoDetails?doNumbers=";
        public const string GetDoDetailsValidationUrl = "&validateTransaction=true";
        public const string SessionDemoUrl = "sessions?isDemo=true&Product=SQ";
        public const string Settlement = "&isSettlementRequired=";
        public const string ApiResources = "apiResources";
        public const string AccountApiResouces = "accountsApiResources";
        /// <summary>
        /// These bases begin and end with a slash, so a bare resource name is appended as is:
        /// ApiUrl + SalesUrl gives "/api/retail/v1/sales", with the host placed in front.
        /// </summary>
        public const string ApiUrl = "/api/retail/v1/";
        public const string RestaurantApiUrl = "/api/restaurant/v1/";

        /// <summary>
        /// Join two or three parts with no separator, so any slash must already be in the parts;
        /// string.Format(UrlParameters, ApiUrl, AuditUrl) gives "/api/retail/v1/clientAudits".
        /// </summary>
        public const string UrlParameters = "{0}{1}";
        public const string ThreeUrlParameters = "{0}{1}{2}";

        public const string PostFeedbackUrl = "/ismile/whatsnow_service.php";
        public const string PostAnalyticsUrl = "/service/handle_json_request.php";
        /// <summary>
        /// Unlike the relative paths around it, this value is a complete address and needs no host
        /// prefix.
        /// </summary>
        public const string IpLocatorUrl = "https://iplocator.example/iplocator.php";
        public const string Reprint = "reprint";
        /// <summary>
        /// The scheme prefixes already include both slashes, so a bare host name follows directly,
        /// and a path such as WebReporterExtension can follow that.
        /// </summary>
        public const string Http = "http://";
        public const string Https = "https://";
        public const string WebReporterExtension = "/WebReporter";
        public const string BajajDOInWebPageUrl = "/bajaj_do_client/index.html#/doDetails?DoNumber=";
        public const string TrueposExtension = "/TruePOS";
        public const string PeripheralsConfigurationUrl = "/api/configurations";
        public const string PeripheralsListPortsUrl = "/api/configurations?action=listports";
        /// <summary>
        /// Four placeholders in order: customer id, product code, base product code, base version;
        /// the next constant takes only the first two and has no base parameters.
        /// </summary>
        public const string ProductLatestVersionUrl = "/license_module/get_latest_version_url.php?customer_id={0}&product_code={1}&type=compatible&base_product_code={2}&base_version={3}";
        public const string ZakyaLatestVersionUrl = "/license_module/get_latest_version_url.php?customer_id={0}&product_code={1}&type=compatible";
        public const string WebreporterVersion = "";
        /// <summary>
        /// Ends with cust_id=, so the customer id is concatenated directly.
        /// </summary>
        public const string CustomerDetailsUrl = "/license_module/license_automation.php?purpose=cust_info&cust_id=";
        /// <summary>
        /// The limit of 1000 matches FullSyncLimit and OutletLocationDetailsUrl, so these requests
        /// ask for the same page size.
        /// </summary>
        public const string LocationUrl = "locations?limit=1000";
        public const string ServiceSalesDomain = "/tax-filing-service/api/v1/sync-bill";
        public const string ServiceSalesDomainUrl = "/tfa/fiji/e-invoice/sync-bill";
        public const string PrescriptionUrl = "optPrescription";
        public const string SalesOrderUrl = "optSalesOrder";
        public const string SalesOrderCommonUrl = "orders";
        /// <summary>
        /// The sales order list query is built by concatenation: this prefix ends with userId= for
        /// the id, SalesOrderStatusFilterEndPointUrl then opens the q expression, and the status
        /// and orderDate fragments below start with a comma so they can only follow it.
        /// </summary>
        public const string SalesOrderStatusFilterUrl = "page=1&limit=50&order=id desc&userId=";
        public const string SalesOrderStatusFilterEndPointUrl = "&q=channel<>ServQuick";
        /// <summary>
        /// The status filters embed the same literals held by SOCompleted, SOCancelled,
        /// SOOutForDelivery, SODeliveryScheduled, SOFullSales, SOOrdered and SOAccepted, so
        /// changing one of those constants does not change these filters.
        /// </summary>
        public const string SalesOrderAllOrdresStatusFilterEndPointUrl = ",status<>Completed,status<>Cancelled,status<>Out for Delivery,status<>Delivery scheduled";
        public const string SalesOrderCompletedStatusFilterEndPointUrl = ",status<>Cancelled,status<>FullSales,status<>Ordered,status<>Accepted";
        public const string SalesOrderCancelledStatusFilterEndPointUrl = ",status==Cancelled";
        /// <summary>
        /// Ends in &gt;&gt; with no value, so the date text is appended right after it.
        /// </summary>
        public const string SalesOrderOrderDateEndPointUrl = ",orderDate>>";
        public const string OrderBillSaveUrl = "orderToBills";
        public const string SalesOrderItemsUrl = "salesOrderItems";
        public const string ProductCatCombinationUrl = "productCatCombination";
        public const string JobOrderUrl = "jobOrders";
        public const string JobOrderReceiptUrl = "jobOrderReceipts";
        public const string OptSalesOrder = "optSalesOrder";
        public const string SoCustomization = "soCustomization";
        /// <summary>
        /// Unlike WebReporterExtension, the path has no leading slash, so {0} must end with one:
        /// base "B/" and tag "milk" give "B/WebReporter/ecom/stockLookUp/getItems?searchTag=milk".
        /// </summary>
        public const string StockLookupUrl = "{0}WebReporter/ecom/stockLookUp/getItems?searchTag={1}";
        // Smart report URL's
        public const string SmartReportsGenAuthToken = "{0}/webreporter/authToken/genAuthToken";
        /// <summary>
        /// The literal word token stands before {1}, so a value "abc" yields token=tokenabc, and
        /// {2} fills the user parameter.
        /// </summary>
        public const string SmartReportsOpen = "{0}/openSmartReport.html?token=token{1}&user={2}";
        public const string DOSmartReportsOpen = "{0}/openSmartReport.html?user=x-auth-token&pass={1}&DoNumber={2}";
        /// <summary>
        /// Path only, with user and pass placeholders and no host placeholder, so the host has to
        /// be prepended separately.
        /// </summary>
        public const string DashboardUrl = "/openSmartReport.html?user={0}&pass={1}";
        public const string CompanyId = "companyId";
        public const string IsGoBillSupported = "isGoBillSupported";
        /// <summary>
        /// The port is held as a string, so it joins into text directly but must be parsed wherever
        /// a numeric port is needed.
        /// </summary>
        public const string WeighingScalePort = "54749";
        //Request URl Mappings end
        public const string RrnCnDetails = "rrnCnDetails";

        public const string ExportType = "Export";

        #region Single Sign On
        public const string ServiceSalesAuthTokenName = "authToken";
        public const string ServiceSalesAuthKey = "YOUR_SERVICE_SALES_AUTH_KEY";
        #endregion
        /// <summary>
        /// IndentURL carries its own /api/v1/ prefix, so it is joined to a host directly; appending
        /// it to ApiUrl would put two version paths in the URL.
        /// </summary>
        public const string IndentURL = "/api/v1/indentRequests";
        public const string OutletLocationDetailsUrl = "locationDetails?limit=1000";        
        #region FAVOURITE'S
        public const string CounterWise = "counterWise";
        /// <summary>
        /// Placeholders take the register id (the user id in FavUserWise) and then the location id,
        /// e.g. string.Format(FavRegisterWise, 3, 7) gives
        /// "itemFavorites?q=registerId==3,locationId==7".
        /// </summary>
        public const string FavRegisterWise = "itemFavorites?q=registerId=={0},locationId=={1}";
        public const string FavUserWise = "itemFavorites?q=userId=={0},locationId=={1}";
        #endregion
        public const string GiftVoucher = "giftVouchers";
        /// <summary>
        /// Same slash form as ApiUrl, so bare resource names append to it directly.
        /// </summary>
        public const string AccountsApiExtension = "/api/accounts/v1/";
        public const string MenuAuditUrl = "menuAudits";
        public const string PharmaIntegrationURL = "payment/mediscor/claim-request";
        public const string AuthHeaderInsurance = "YOUR_INSURANCE_AUTH_HEADER";
        public const string SalesDetailsUrl = "salesDetails";
        public const string GenerateInvoice = "Generate Invoice";
        public const string Invoice = "Invoice";
        public const string Order = "Order";
        //Image URL Params
        public const string PreviewImageUrl = "&image_size=large";
        public const string CollectionEntry = "Collection Entry";

        public const string DueInvoice = "Due Invoice";
        public const string MobileStore = "Mobile Store";
        public const string NotShipped = "Not Shipped";
        public const string Shipped = "Shipped";
        public const string Pending = "Pending";
        public const string Fulfilled = "Fulfilled";
        public const string Unfulfilled = "Unfulfilled";
        public const string Confirmed = "Confirmed";
        public const string Sent = "sent";
        public const string MarkAsUnship = "unship";
        public const string MarkAsShipped = "markasshipped";
        public const string Void = "Void";
        public const string Draft = "Draft";
        public const string Xps = "Xps";
        public const string FetchStoreListUrl = "/SMS_Gateway/get_store_list.php";
        public const string Mail = "Mail";
        public const string PosOnlineStore = "pos_online_store";
        public const string DueToday = "Due Today";


        // Common Constants
        public const int MinimumWebReporterVersion = 5309;
        #region HEADERS
        /// <summary>
        /// Hyphenated header names; UserAgent and Authorization are the standard HTTP headers of
        /// those names.
        /// </summary>
        public const string RequestType = "Request-Type";
        public const string Encryptedbody = "Encrypted-body";
        public const string ReferenceKey = "Reference-Key";
        public const string RequestedWith = "Requested-With";
        public const string XAuthToken = "X-Auth-Token";
        public const string XVerifyToken = "X-Verify-Token";
        public const string UserAgent = "User-Agent";
        public const string Authorization = "Authorization";
        /// <summary>
        /// Holds no leading ? or &amp;, so whoever appends it supplies the separator.
        /// </summary>
        public const string FullSyncLimit = "limit=1000";
        public const string DeviceUUID = "Device-UUID";
        public const string DeviceModel = "Device-Model";
        public const string DeviceAuthAllowed = "Device-Auth-Allowed";
        /// <summary>
        /// MauthRegisterId and RegisterIdHeader differ only in case; HTTP treats header names
        /// case-insensitively, but an ordinal-keyed dictionary would store them as two keys.
        /// </summary>
        public const string MauthRegisterId = "Register-ID";
        public const string CompanyIdHeader = "Company-Id";
        public const string InvoiceTypeHeader = "Invoice-Type";
        public const string DivisionIdHeader = "Division-Id";
        public const string RegisterIdHeader = "Register-Id";
        public const string CustomerId = "customerId";
        public const string ContinuousSequenceHeader = "Continuous-Sequence";
        public const string VoucherNo = "Voucher-No";

        /// <summary>
        /// From here to the end of the HEADERS region the values are camel-case keys and plain
        /// words, not hyphenated header names.
        /// </summary>
        public const string Billing = "billing";
        public const string Success = "success";
        public const string Status = "status";
        public const string Result = "result";
        public const string Error = "error";
        public const string Message = "message";
        public const string Code = "code";
        public const string Id = "id";
        public const string Ids = "ids";
        public const string SessionId = "sessionId";
        public const string Name = "name";
        public const string RegisterKey = "registerKey";
        public const string RegisterId = "registerId";
        public const string RegisterName = "registerName";
        public const string UserId = "userId";
        public const string LocationId = "locationId";
        public const string Matrix = "matrix";
        public const string Service = "service";
        public const string Parent = "Parent";
        public const string Child = "Child";
        public const string Assembly = "assembly";
        public const string Combo = "Combo";
        public const string CreditSale = "creditSale";
        public const string InvoiceSequence = "invoiceSequence";
        public const string Properties = "Properties";
        public const string RoundOff = "roundOff";
        public const string RoundOffValue = "roundOffValue";
        public const string RoundOffType = "roundOffType";
        public const string Amount = "amount";
        public const string RegisterDeviceUUID = "deviceUUID";

        public const string CalculateCalamityCess = "calculateCalamityCess";
        public const string CustomerGSTType = "customerGSTType";
        public const string Tax = "tax";
        /// <summary>
        /// Application level Item Discount constants
        /// </summary>
        public const string ItemDiscountPercentage = "itemDiscountPercentage";
        public const string ItemDiscountAmount = "itemDiscountAmount";

        public const string SpecialOfferItemDiscountPercentage = "offerSpecialDiscountPercentage";
        public const string SpecialOfferItemDiscountAmount = "offerSpecialDiscountAmount";

        public const string FlatOfferItemDiscountPercentage = "flatOfferPercentage";
        public const string FlatOfferItemDiscountAmount = "flatOfferAmount";

        public const string SchemeOfferItemDiscountPercentage = "offerSchemeDiscountPercentage";
        public const string SchemeOfferItemDiscountAmount = "offerSchemeDiscountAmount";
        public const string SellingPrice = "sellingPrice";
        public const string Mrp = "mrp";
        /// <summary>
        /// Filled with a tax name to form its alias key, e.g. string.Format(TaxAlias, "cgst") gives
        /// "cgst_alias".
        /// </summary>
        public const string TaxAlias = "{0}_alias";
        public const string ItemCess = "item_extra_cess";
        /// <summary>
        /// Equals what string.Format(TaxAlias, ItemCess) produces, kept as a literal.
        /// </summary>
        public const string ItemCessAlias = "item_extra_cess_alias";
        public const string LicenseCountExceedMessage = "Purchased License count exceeded";
        public const string InclusiveTax = "inclusiveTax";
        public const string TaxType = "taxType";
        public const string InterState = "interState";
        public const string IsGstExempted = "isGstExempted";
        public const string GstCalculationBasedOn = "gstCalculationBasedOn";
        public const string SalesAbatementPercentage = "salesAbatementPercentage";
        public const string LocationStateCode = "locationStateCode";
        public const string CustomerStateCode = "customerStateCode";
        public const string BillDiscountPercentage = "billDiscountPercentage";
        public const string BillDiscountAmount = "billDiscountAmount";
        public const string SessionClosedError = "The session is already closed";

        /// <summary>
        /// The bill-level special and scheme keys spell bill in lower case inside the word, so key
        /// matching must use these exact values.
        /// </summary>
        public const string SpecialBillDiscountPercentage = "specialbillDiscountPercentage";
        public const string SpecialBillDiscountAmount = "specialbillDiscountAmount";

        public const string SchemeBillDiscountPercentage = "schemebillDiscountPercentage";
        public const string SchemeBillDiscountAmount = "schemebillDiscountAmount";

        public const string Session = "session";
        public const string SessionCashTransactions = "sessionCashTransactions";
        public const string LocalHost = "localhost";

        public const string InstallationType_QA = "cp_qa";
        public const string InstallationType_Live = "cp_live";

        public const string IsSlabApplicable = "isSlabApplicable";
        public const string SlabConfigurations = "slabConfigurations";
        public const string MrpForSingleQty = "mrpForSingleQty";
        public const string SlabDetails = "slabDetails";
        public const string Rate = "rate";
        public const string TaxesForSlab = "taxesForSlab";
        /// <summary>
        /// ActiveStatus, Active, WeighableActive and the Inactive/InActive pair differ in case, and
        /// ordinal comparison is case-sensitive, so the constant matching the stored text must be
        /// used.
        /// </summary>
        public const string ActiveStatus = "ACTIVE";
        public const string None = "None";

        public const string Print = "Print";
        public const string Area = "AREA";
        public const string Beat = "BEAT";
        public const string Market = "MARKET";
        public const string AssemblyPrepationStatus = "ASSEMBLY";
        // AuthTypes
        public const string CheckUserPermission = "checkUserPermissions";
        public const string DeletedExpired = "Deleted/Expired";

        public const string Customers = "customers";
        public const string Trial = "trial";
        public const string Demo = "demo";
        public const string SERVICE = "SERVICE";
        public const string STANDARD = "STANDARD";
        public const string Live = "live";
        /// <summary>
        /// Lower-case text, whereas bool.ToString() returns "True" and "False", so matching these
        /// needs lower-casing or a case-insensitive comparison.
        /// </summary>
        public const string True = "true";
        public const string False = "false";
        public const string BillAmount = "billAmount";
        public const string RoundOffDigit = "roundOffDigit";
        public const string TaxRoundOffDigits = "taxRoundOffDigits";
        public const string MaxDiscountPercentage = "maxDiscountPercentage";
        public const string MaxDiscountAmount = "maxDiscountAmount";

        #endregion

        public const string Items = "items";
        public const string ConfigDetails = "configDetails";
        public const string Active = "active";
        public const string CashOut = "CashOut";
        public const string StartTime = "startTime";
        public const string Exclude = "exclude";
        public const string SyncTS = "syncTS";
        public const string Open = "Open";
        public const string Closed = "Closed";
        public const string PageTitleType_Cloud = "Cloud";
        public const string Inactive = "Inactive";
        public const string SwitchIntranetTagId = "SELL_AND_PICK";
        public const string SERIALIZED = "SERIALIZED";

        public const string DescriptionCode = "desc";
        /// <summary>
        /// Reprint captions are a document name followed by " - Copy".
        /// </summary>
        public const string REPRINTINVOICETYPENAME = "Invoice - Copy";
        public const string SRREPRINTINVOICETYPENAME = "Sales Return - Copy";
        public const string RECEIPTINVOICETYPENAME = "Receipts - Copy";
        public const string SOREPRINTINVOICETYPENAME = "Sales Order - Copy";
        public const string SOPRINTINVOICETYPENAME = "Sales Order";
        public const string RETAILINVOICETYPENAME = "Retail Invoice";
        public const string FIRSTSALESINVOICETYPE = "First Sales";
        /// <summary>
        /// Differs from BILLOFSUPPLYTYPENAME, which carries the GST exempted wording, so the two do
        /// not compare equal.
        /// </summary>
        public const string BILLOFSUPPLYNVOICETYPENAME = "Bill of supply";

        public const string TAXINVOICETYPENAME = "Tax Invoice";
        public const string BILLOFSUPPLYTYPENAME = "GST Exempted(Bill of supply)";
        /// <summary>
        /// A .NET custom numeric format: at least one integer digit and up to 16 decimals with
        /// trailing zeros dropped, so 2.50 becomes "2.5" and 3.0 becomes "3".
        /// </summary>
        public const string DoubleToString = "0.################";

        public const string SplitBillType = "SPLIT";
        public const string SplitBillPrefix = "SP";
        public const string CreditNoteType = "CN";
        public const string ReturnRedeemptionNoteType = "RRN";

        /// <summary>
        /// Follows the WPF PART_ naming convention for named elements inside a control template.
        /// </summary>
        public const string PARTListBox = "PART_ListBox";
        public const string InActive = "InActive";
        /// <summary>
        /// Canceled holds the double-l "Cancelled", the same value as SOCancelled, while SOCanceled
        /// holds the single-l spelling.
        /// </summary>
        public const string Canceled = "Cancelled";

        //Retail Invoice TypeCode
        public const string RETAILINVOICETYPECODE = "R";
        /// <summary>
        /// Retail and tax invoices each have a one-letter type code and a two-letter short name;
        /// the bill of supply has only its code here.
        /// </summary>
        public const string RETAILINVOICESHORTNAME = "RI";

        //Tax Invoice TypeCode
        public const string TAXINVOICESHORTNAME = "TI";
        public const string TAXINVOICETYPECODE = "T";

        //Bill of Supply TypeCode
        public const string BILLOFSUPPLYTYPECODE = "E";
        public const string RegisterUnavailable = "RegisterUnavailable";
        public const string RegisterDeleted = "RegisterDeleted";
        /// <summary>
        /// The separator is five characters, so splitting needs the string overload of Split rather
        /// than a single char.
        /// </summary>
        public const string ColumnSeparator = "!@#$%"; //used when passing invoice number to PosBill

        // Start GoBill 
        public const string ApplicationStartSequence = "gobill-launch:";
        public const string Manual_Entry = "manual_entry";
        public const string Integrated_Payment_Terminal = "integrated_payment_terminal";
        public const string Dynamic_Upi_QRcode = "dynamic_upi_qrcode";
        public const string Credit_Sale = "credit_sale";
        public const string Custom_Tender = "CUSTOM TENDER";
        public const string ShippingAddress = "Shipping Address";
        public const string EwayGenerated = "Eway generated";
        public const string TaxesForSlabObject = "taxesForSlabObject";
        public const string Modifiers = "modifiers";
        public const string SlabDetailsObject = "slabDetailsObject";
        /// <summary>
        /// Two placeholders: brand reference first, version second.
        /// </summary>
        public const string ReleaseNotesUrl = "https://releasenotes.example/?preview=1&brand_ref={0}&version={1}";
        public const string IsDeviceMapped = "isDeviceMapped";
        public const string WarehouseId = "warehouseId";
        public const string DeviceMappingRemoved = "DeviceMappingRemoved";        

        public const string FeedbackPurpose = "report_issue";
        public const string FeedbackComplainStatus = "T2";
        public const string FeedbackComplainType = "97";

        public const string AnalyticsPurpose = "product_analytics";
        public const string ProductGroup = "01.0";
        public const string AnalyticsCategory = "14";

        public const string CustomerColumn = "MCM_CUST_NAME";
        public const string PhoneColumn = "mcm_phone2";
        public const string StockErrorCode = "4501";

        public const string Doctor = "Doctor";
        public const string Prescription = "Prescription";

        /// <summary>
        /// The leading space in these watermarks is part of each value, so trimmed text will not
        /// compare equal to them.
        /// </summary>
        public const string AadharNumberWatermark = " Aadhar Number";
        public const string MobileNumberWatermark = " Mobile Number";
        public const string NifNumberWatermark = " NIF Number";

        public const string AgeWaterMark = " Age";

        public const string EmrNumber = "EMR";

        public const string ChooseSource = "Choose from source";

        /// <summary>
        /// The weighable tokens are upper case except WeighableSku and WeighableActive, so
        /// case-sensitive matching has to use these exact values.
        /// </summary>
        public const string WeighablePrefix = "PREFIX";
        public const string WeighableItemCode = "ITEMCODE";
        public const string WeighableAmount = "AMOUNT";
        public const string WeighableWeight = "WEIGHT";
        public const string WeighableRate = "RATE";
        public const string WeighableItemAlias = "ITEMALIAS";
        public const string WeighableSku = "sku";
        public const string WeighableActive = "Active";
        /// <summary>
        /// IotComplaintType is an int while the feedback type and status values are strings, so
        /// only it needs converting to enter text.
        /// </summary>
        public const string IotComplaintStatus = "T71";
        public const int IotComplaintType = 166;

        // SO Page
        public const string SOFullSales = "FullSales";
        public const string SOOutForDelivery = "Out for Delivery";
        public const string SODeliveryScheduled = "Delivery scheduled";
        public const string SOAccepted = "Accepted";
        /// <summary>
        /// SOCanceled and SOCancelled differ by one letter, so a status check must use the spelling
        /// the data carries.
        /// </summary>
        public const string SOCanceled = "Canceled";
        public const string SOCancelled = "Cancelled";
        public const string SOOrderCancelledPOS = "Order cancelled at POS";
        public const string SOCompleted = "Completed";
        public const string SOOrder = "Order";
        public const string SOFrom = "from";
        public const string SOAcceptedOrder = "Accepted Order";
        public const string SOOverview = "Overview";
        public const string SOInvoices = "Invoices";
        public const string SOOrderCancelled = "Cancelled Order";
        public const string SOOrdered = "Ordered";
        public const string SOSaleCompleted = "Has been Completed";
        public const string SOUnpaid = "Unpaid";
        public const string SOFullSupply = "Full supply";
        public const string SOForegroundBrush = "ForegroundBrush";
        public const string SOForeground = "Foreground";
        public const string SOStatusColorBrush = "StatusColorBrush";

        // Resources
        public const string SessionFooterEndButtonSTyle = "SessionFooterEndSessionButtonStyle";
        /// <summary>
        /// SessionFooterEndButtonSTyle and SessionFooterCashoutButtonSTyle are named differently
        /// from the keys they hold, so a resource lookup depends on the value, such as
        /// SessionFooterEndSessionButtonStyle.
        /// </summary>
        public const string SOSIFooterEndSessionButtonStyle = "SOSIFooterEndSessionButtonStyle";
        public const string SessionFooterCashoutButtonSTyle = "SessionFooterCashOutButtonStyle";
        public const string SessionFooterCashoutBlueButtonSTyle = "SessionFooterCashOutBlueButtonStyle";
        public const string SessionClosedForegroundBrush = "CloseSessionForegroundBrush";
        public const string SessionMenuForegroundBrush = "SessionMenuForegroundBrush";
        /// <summary>
        /// Fills the order number, e.g. string.Format(SOQuery, "SO12") gives
        /// "q=salesOrderNo==SO12".
        /// </summary>
        public const string SOQuery = "q=salesOrderNo=={0}";
        /// <summary>
        /// Both paths begin with a backslash, so they append to a folder path without a trailing
        /// separator; Path.Combine would treat them as rooted and drop the folder.
        /// </summary>
        public const string SOSoundPath = @"\Sound\OnlineOrdersSound.wav";
        public const string SOVoicePath = @"\Sound\NotificationVoice.wav";

        public const string ServiceProductType = "Service";
        
        // plans
        public const string FreePlanName = "Free";

    }
}
