using System;
using System.Collections.Generic;
using System.Text;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Helpers;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Converter = Evvevo.POS.Core.Helpers;
using System.Threading;
using System.Net;
using Evvevo.POS.Platform.SyncEngine.Client;
using System.IO;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using static Evvevo.POS.Core.Settings.AppSettings;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class EVVEVOApp :IAppType
    {
        public const string HelpLinkURL = "https://www.vendor-support.example/helpdesk/?code=";
        /// <summary>
        /// Gets customer id UI
        /// </summary>
        public string CustomerIdUi => Resources.Customer_Id + ": " + AppSettings.WebReporter.CustomerId;

        public IEnumerable<MenuList> GetMenuValues()
        {
            // Hides these menus for this app type. ToList takes a snapshot, so later changes to
            // MenuSettings.Values do not reach the returned list.
            return MenuSettings.Values.Where(i =>
                i != MenuList.Terminal &&
                i != MenuList.Alerts &&
                i != MenuList.Summary &&
                i != MenuList.RetailSummary &&
                i != MenuList.Actions &&
                i != MenuList.Utilities &&
                i != MenuList.DashBoard)
                .ToList();
        }

        public IEnumerable<HelpMenuList> HelpMenuValues()
        {
            return MenuSettings.HelpMenuValues.Where(i => i != HelpMenuList.ActivePOS && i != HelpMenuList.ShowID).ToList();
        }
        public IEnumerable<AboutMenu> GetAboutMenuValues()
        {
            return AboutMenuSettings.Values.Where(i => i != AboutMenu.RegisterErrorDetails && i != AboutMenu.UnderMaintenance).ToList();
        }

        /// <summary>
        /// Filters Sync Meta
        /// </summary>
        /// <param name="syncMeta">Sync meta for checking AppType</param>
        /// <returns> Updated SyncMeta </returns>
        public object FilterSyncMeta(object syncMeta)
        {
            // Objects that are not SyncMeta, and null, pass through unchanged.
            if (syncMeta != null && syncMeta is SyncMeta meta)
            {
                //To stop shortcuts sync
                meta.TablesSync = meta.TablesSync.Where(i => (i.ClassName != "Shortcut"))?.ToList();
                return meta;
            }
            return syncMeta;

        }

        /// <summary>
        /// Filters ShortCutsEntry
        /// </summary>
        /// <param name="entries">shortcutentries to filter</param>
        /// <returns> Updated Result</returns>
        public object FilterShortCuts(object entries)
        {
            OperationResult<List<Evvevo.POS.CoreHelper.DataBase.Models.ShortcutEntry>> result = new OperationResult<List<Evvevo.POS.CoreHelper.DataBase.Models.ShortcutEntry>>();
            // Wraps the entries unfiltered. Input that is not a List<ShortcutEntry> gives a null
            // Result with no error set.
            result.Result = entries as List<Evvevo.POS.CoreHelper.DataBase.Models.ShortcutEntry>;
            return result;
        }

        /// <summary>
        /// Filters ShortCutsEntry for ShortCutHelp
        /// </summary>
        /// <param name="shortcut">shortcutentries to filter</param>
        /// <returns> Updated Result</returns>
        public object FilterShortCutsInShortcutHelp(object shortcut)
        {
            return shortcut;
        }


        /// <summary>
        /// For obtaining Auth Headers
        /// </summary>
        /// <param name="authKey">Auth Key for obtaining Authentication header</param>
        /// <param name="customerId">Customer Id for Obtaining Customer id header</param>
        /// <param name="isIntegratedPayments">Whether integrated payment or not</param>
        /// <param name="addonServiceUserId">Addon login userid</param>
        /// <param name="requestJson">Request Json</param>
        /// <returns> Updated Result</returns>
        public Dictionary<string, string> GetAuthHeaders(string authKey, string customerId, bool isIntegratedPayments = false, string addonServiceUserId = "", string requestJson = "")
        {
            // Plain requests carry the raw auth key as X-Auth-Token. Integrated payments send an
            // HMAC-derived X-Verify-Token instead and never put the key itself in a header.
            if ((isIntegratedPayments != true))
            {
                return new Dictionary<string, string> { { "X-Auth-Token", authKey }, { "customerId", customerId } };
            }
            else
            {
                // The HMAC covers the exact request body, so the caller must pass the same JSON
                // string that is sent; any re-serialization that changes whitespace or key order
                // yields a different code and a different token.
                string jsonHMACCode = EncryptionHelper.EncodeToHMACSHA256(requestJson, authKey);
                // Token layout is userId:locationId:customerId:hmac joined by colons. An empty
                // addonServiceUserId still leaves the leading colon, so the token then starts with
                // ":".
                string xverifyToken = addonServiceUserId + ":" + AppSettings.WebReporter.LocationId + ":" + AppSettings.WebReporter.CustomerId + ":" + jsonHMACCode;
                string encodedAuthKey = EncryptionHelper.EncodeToBase64(xverifyToken);
                // The customerId header here comes from the settings, not from the customerId
                // argument, so the argument is ignored on the integrated payments path.
                return new Dictionary<string, string> { { "X-Verify-Token", encodedAuthKey }, { "customerId", AppSettings.WebReporter.CustomerId } };
            }
        }

        public string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// For obtaining Agent Auth Header
        /// </summary>
        /// <returns> Updated Result</returns>
        public Dictionary<string, string> GetAgentAuthHeaders()
        {
            // Falls back to "GOBILL" as the User-Agent when config or AppName is missing.
            return new Dictionary<string, string> { { "User-Agent", ConfigFileResolver.ConfigInfo?.AppName ?? "GOBILL" } };
        }

        /// <summary>
        /// For Getting DownLoad Link
        /// </summary>
        /// <param name="imageLink">Object Image Link</param>
        /// <returns> Updated Result</returns>
        public WebRequest GetImageDownloadLink(string imageLink)
        {
            string _imageLink = imageLink;
            if(!_imageLink.StartsWith("https:", StringComparison.OrdinalIgnoreCase) && !_imageLink.StartsWith("http:",StringComparison.OrdinalIgnoreCase))
            {
                // The original imageLink is used here, not _imageLink; both hold the same value at
                // this point.
                _imageLink = "https:" + imageLink?.ToString();
            }
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // .Result blocks the calling thread until the header task finishes. Calling this from
            // a thread with a single-threaded synchronization context can deadlock if the awaited
            // work resumes on that context.
            OperationResult<Dictionary<string, string>> result = Evvevo.POS.Platform.SyncEngine.Client.AuthHeaders.GetAuthHeaders(false, "", "", "").Result;
            // If fetching headers fails or returns null, the request is still built and sent
            // without auth headers instead of failing.
            if (!result.HasError && result.Result != null)
            {
                headers = result.Result;
            }
            // UriKind.Absolute throws UriFormatException for a link that cannot be parsed as an
            // absolute URI.
            var webRequest = WebRequest.Create(new Uri(_imageLink, UriKind.Absolute));

            foreach (var header in headers)
            {
                // Headers.Add throws for restricted header names and for duplicates, so header
                // sources must not supply these.
                webRequest.Headers.Add(header.Key, header.Value);
            }

            return webRequest;
        }
        /// <summary>
        /// To post the exception Analytics as a IOT Request
        /// </summary>
        /// <returns> Returns a boolean representing whether the issue is posted or not</returns>
        public async Task<OperationResult<bool>> PostIssuesToOrgServer(IExceptionAnalytics exceptionAnalytics, object syncEngine, CancellationToken token)
        {
            OperationResult < bool > operationResult = new OperationResult<bool>();
            try
            {
                // Throws NullReferenceException when ConfigInfo is null; the catch below turns
                // that into an error result.
                string host = ConfigFileResolver.ConfigInfo.SamUrl + "/ismile/whatsnow_service.php";
                string description = $@"Description: {exceptionAnalytics.Description}{Environment.NewLine}ErrorCode: {exceptionAnalytics.ExceptionErrorCode}{Environment.NewLine}ExceptionType: {exceptionAnalytics.ExceptionType}{Environment.NewLine}StackTrace: {exceptionAnalytics.StackTrace}";

                // Message is preferred for the summary, with Description as fallback when Message
                // is null or empty. Description is always included in full in the description
                // field above.
                string exceptionMessage = string.IsNullOrEmpty(exceptionAnalytics.Message) ? exceptionAnalytics.Description : exceptionAnalytics.Message;
                string appVersion = AppSettings.WebReporter.AppVersion;
                // BaseProductCode defaults to empty, so the summary shows an empty product code
                // unless the property was set.
                string summary = "Cust-Id: " + AppSettings.WebReporter.CustomerId + " Ctr : " + AppSettings.WebReporter.RegisterName + " Desc: " + exceptionMessage + " BaseProductCode: " + BaseProductCode + "  appVersion : "+ appVersion;

                // ProductCode, ComplaintStatus and ComplaintType are fixed values expected by the
                // issue service for this product.
                IotModel iotModel = new IotModel
                {
                    CustomerId = AppSettings.WebReporter.CustomerId,
                    ProductCode = POSConstants.ProductCode,
                    Purpose = "report_issue",
                    ComplaintStatus = POSConstants.IotComplaintStatus,
                    ComplaintType = POSConstants.IotComplaintType,
                    Summary = summary,
                    Description = description,
                    BaseProductId = BaseProductCode
                };
                // The agent header is read through AppSettings.WebReporter.AppType, which can be a
                // different app type from this instance.
                Dictionary<string, string> headers = AppSettings.WebReporter.AppType.GetAgentAuthHeaders();

                string jsonRequest = Newtonsoft.Json.JsonConvert.SerializeObject(iotModel);

                APIClient client = new APIClient(host, AuthenticationType.None, System.Net.Http.HttpMethod.Post, headers, jsonRequest);
                APIResult result = await client.GetAPIResultAsync(token);

                // A failed post marks the record as synced and saves it, so it is not queued to be
                // posted again. The save is not awaited, so its errors do not reach this method.
                if (result.HasError || !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;

                    exceptionAnalytics.IsSyncComplted = true;
                    // The "as" casts give null when the arguments are other implementations; the
                    // repository then receives null for them.
                    new ExceptionRepositry().SaveExceptionAsync(exceptionAnalytics as ExceptionAnalytics, syncEngine as Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine, token);
                }
                else if (result.IsSuccess)
                {
                    // Result stays false on failure and on the error path; callers read Result,
                    // plus InternalException for the cause.
                    operationResult.Result = true;
                }
            }
            catch(Exception ex)
            {
                // Any exception, including cancellation through the token, is logged and returned
                // in the result, never rethrown.
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, Evvevo.POS.Core.Exceptions.ErrorCode.RegistryError, Evvevo.POS.Core.Exceptions.ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());

                operationResult.InternalException = internalException;
            }

            return operationResult;
        }
        /// <summary>
        /// Gets the third party service link
        /// </summary>
        /// <returns> The third party service link unchanged</returns>
        public async Task<string> GetThirdPartyTransformLink(string thirdPartyServiceLink)
        {
            return thirdPartyServiceLink;
        }
        /// <summary>
        /// Gets the HelpInfo list
        /// </summary>
        public List<HelpInfo> HelpInfos()
        {
            List<HelpInfo> helpList = new List<HelpInfo>(){
                    new HelpInfo{ Key = "UnableToConnectServerWarning", HelpLinkCaption = "To troubleshoot yourself", HyperLink = string.Format("{0}{1}", HelpLinkURL, "H00233")},
                    new HelpInfo{ Key = "UnableToConnectServerViaLAN", HelpLinkCaption = "For more info", HyperLink = string.Format("{0}{1}", HelpLinkURL, "H00232")},
                    new HelpInfo{ Key = "ActiveReigsterNotAvailWarning", HelpLinkCaption = "How to do that?", HyperLink = string.Format("{0}{1}", HelpLinkURL, "H00231")},
                    new HelpInfo{ Key = "LicenseCountExceeded", HelpLinkCaption = "How to do that?", HyperLink = string.Format("{0}{1}", HelpLinkURL, "H00236")},
                    new HelpInfo{ Key = "UserHasActiveSession", HelpLinkCaption = "To proceed further", HyperLink = string.Format("{0}{1}", HelpLinkURL, "H00243")},
                    new HelpInfo{ Key = "LicenceExpireHelp", HelpLinkCaption = "How to do that?", HyperLink = string.Format("{0}{1}", HelpLinkURL, "H00245")},
                    new HelpInfo{ Key = "EnableMenuHelp", HelpLinkCaption = "How to do that?", HyperLink = string.Format("{0}{1}", HelpLinkURL, AppSettings.WebReporter.CurrentBaseProduct.UserMenuHelp)},
                };

            return helpList;
        }

        /// <summary>
        /// Register Type Configurations
        /// </summary>
        public bool RegTypeConfigurations(CustomerRegType regType)
        {
            // Only Register, Address and Charges are accepted; every other registration type
            // returns false.
            return regType == CustomerRegType.Register || regType == CustomerRegType.Address || regType == CustomerRegType.Charges;
        }

        /// <summary>
        /// Deletes the Old Cache Folder
        /// </summary>
        public void DeleteCacheFolder()
        {

        }

        /// <summary>
        /// Defaults below are the settings for this app type; the other app types behind IAppType
        /// hold their own values.
        /// </summary>
        public bool IsAddonLicenseApplicable { get; set; } = true;

        /// <summary>
        /// Shows deliver address
        /// </summary>
        public bool ShowDeliveryAddress { get; set; } = true;

        /// <summary>
        /// Whether receipts are applicable
        /// </summary>
        public bool IsReceiptsApplicable { get; set; } = true;


        /// <summary>
        /// Get or set the bill remark option 
        /// </summary>
        public bool HasBillRemarkOption { get; set; } = true;

        /// <summary>
        /// Show Other Charges
        /// </summary>
        public bool ShowOtherCharges { get; set; } = true;

        /// <summary>
        /// Show Current Plan
        /// </summary>
        public bool ShowCurrentPlan { get; set; } = false;

        /// <summary>
        /// Live Customer Fetching
        /// </summary>
        public bool LiveCustomerFetching { get; set; } = true;

        /// <summary>
        /// Live Product Fetching
        /// </summary>
        public bool LiveProductFetching { get; set; } = true;


        /// <summary>
        /// Has session option
        /// </summary>
        public bool HasSessionOption { get; set; } = true;

        /// <summary>
        /// Has sales return option 
        /// </summary>
        public bool HasSalesReturnOption { get; set; } = true;

        /// <summary>
        /// ThirdPartyLogin Access
        /// </summary>
        public bool ThirdPartyLoginAccess { get; set; } = false;

        /// <summary>
        /// Version Checking
        /// </summary>
        public bool VersionChecking { get; set; } = true;

        /// <summary>
        /// Custom Register Validation
        /// </summary>
        public bool CustomRegisterValidation { get; set; } = false;

        /// <summary>
        /// Audit Avilability
        /// </summary>
        public bool AuditAvilability { get; set; } = true;

        /// <summary>
        /// Product Code Validation
        /// </summary>
        public bool ProductCodeValidation { get; set; } = true;

        /// <summary>
        /// Reserver Stock
        /// </summary>
        public bool IsReserverStock { get; set; } = true;

        /// <summary>
        /// Has multiple page property 
        /// </summary>
        public bool HasMorePageProperty { get; set; } = false; //Shows the additional page button 

        /// <summary>
        /// Get or set the property to enable base product details for check for updates
        /// </summary>
        public bool ShowBaseProductDetails { get; set; } = true;

        /// <summary>
        /// Get or set the Base Product
        /// </summary>
        public string BaseProductCode { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the invoice date with space
        /// </summary>
        public string InvoiceDate { get; set; } = Resources.Reprint_InvoiceDate;

        /// <summary>
        /// Shows the delivery date field; defaults to true.
        /// </summary>
        public bool ShowDeliveryDate { get; set; } = true;

        /// <summary>
        /// Gets or sets the delivery time option 
        /// </summary>
        public bool ShowDeliveryTime { get; set; } = true;

        /// <summary>
        /// Used in Country setting page to show or hide Enable Lan option
        /// </summary>
        public bool ShowEnableLANOption { get; set; } = true;

        /// <summary>
        /// Gets or sets the target printing option
        /// </summary>
        public bool ShowTargetPrinting { get; set; } = true;

        /// <summary>
        /// Whether the split payment prefix is taken from the group
        /// </summary>
        public bool IsSplitPaymentPrefixFromGroup { get; set; } = false;

        /// <summary>
        /// Whether reprint is based on the transaction
        /// </summary>
        public bool IsReprintBasedOnTransaction { get; set; } = true;
        /// <summary>
        /// To Show Remark in Cashin
        /// </summary>
        public bool ShowRemarkInCashIn { get; set; } = false;
        /// <summary>
        /// To Show RemarkOption
        /// </summary>
        public bool ShowProductRemarkOption { get; set; } = true;
        /// <summary>
        /// To Show RemarkOption in BillTemplate
        /// </summary>
        public bool ShowBillRemarkOption { get; set; } = true;
        /// <summary>
        /// To Group Sku By SkuNo
        /// </summary>
        public bool IsGroupSkuBySkuNo { get; set; } = false;

        /// <summary>
        /// Use in Search
        /// </summary>
        public string ProductSerachTemplateName { get; set; } = "ProductTemplate";
        /// <summary>
        /// NoItemsFoundMessage
        /// </summary>
        public string NoItemsFoundMessage { get; set; } = Resources.No_Item_Cart_Message_Server;
        /// <summary>
        /// Template name to display
        /// </summary>
        public string CustomerSerachTemplateName { get; set; } = "CustomerTemplate";

        /// <summary>
        /// The valid mobile number length
        /// </summary>
        public int ValidMobileNumberLength { get; set; } = 8;

        /// <summary>
        /// regular expression for the mobile number validation
        /// </summary>
        public string MobileNumberRegex { get; set; } = @"^\d+$";

        /// <summary>
        /// regular expression for the customer name validation
        /// </summary>
        public string CustomerNameRegex { get; set; } = @"^[a-zA-Z0-9.#!\@%&\*_\+\-\{\}\[\], ]*$";

        /// <summary>
        /// Gets or sets the card number text with space is used for payments.
        /// </summary>
        public string CardNumberText { get; set; } = Resources.PaymentsExtension_Card_Number;

        /// <summary>
        /// Gets or sets the price level
        /// </summary>
        public string PriceLevelText { get; set; } = Resources.Price_Level_Content;

        /// <summary>
        /// Gets or sets the price level header
        /// </summary>
        public string PriceLevelHeaderText { get; set; } = Resources.Price_Level;
        /// <summary>
        /// Get or set to ToShowCustomerIdRepresentation
        /// </summary>
        public bool ToShowCustomerIdRepresentation { get; set; } = true;
        /// <summary>
        /// AssignStateBasedOnOrgStateCode
        /// </summary>
        public bool AssignStateBasedOnOrgStateCode { get; set; } = false;

        /// <summary>
        /// Get or set IsStateCodeValidationNotBasedOnGSTN
        /// </summary>
        public bool IsStateCodeValidationNotBasedOnGSTN { get; set; } = false;

        /// <summary>
        /// Get or set to Exempted Item remark
        /// </summary>
        public bool IsExemptedItemRemarkInSalesPOST { get; set; } = false;

        /// <summary>
        /// Show Favorite Option
        /// </summary>
        public bool ShowFavoriteOption { get; set; } = true;
        /// <summary>
        /// Right To Left Numpad Option
        /// </summary>
        public bool RightToLeftNumpadOption { get; set; } = true;
        /// <summary>
        /// GST Validations
        /// </summary>
        public bool GSTValidations { get; set; } = false;
        /// <summary>
        /// Default Customer Reg Type
        /// </summary>
        public CustomerRegType DefaultCustomerRegType { get; set; } = CustomerRegType.Charges;
        /// <summary>
        /// Serial No Post Required
        /// </summary>
        public bool SerialNoPostRequired { get; set; } = false;
        /// <summary>
        /// Get or Set for SubTotalFromFormula
        /// </summary>
        public bool SubTotalFromFormula { get; set; } = false;
        /// <summary>
        /// Get or Set for ConsiderBillDiscountMode 
        /// </summary>
        public bool ConsiderBillDiscountMode { get; set; } = false;
        /// <summary>
        /// Get or Set for IsAdjustPrintProfileHeight 
        /// </summary>
        public bool IsAdjustPrintProfileHeight { get; set; } = false;
        /// <summary>
        /// Get or Set for IsAvailableDefaultProfile 
        /// </summary>
        public bool IsAvailableDefaultProfile { get; set; } = false;
        /// <summary>
        /// Get or Set for ShowManufacterBatchInSku 
        /// </summary>
        public bool ShowManufacterBatchInSku { get; set; } = false;
        /// <summary>
        /// Get or Set for ShowPriceListDetails 
        /// </summary>
        public bool ShowPriceListDetails { get; set; } = false;
        /// <summary>
        /// Get or Set for ConsiderPriceSlabsForPriceLevels 
        /// </summary>
        public bool ConsiderPriceSlabsForPriceLevels { get; set; } = false;
        /// <summary>
        /// CustomerBasedAllowBilling
        /// </summary>
        public bool CustomerBasedAllowBilling { get; set; } = true;
        /// <summary>
        /// PerformLocalReserveStock
        /// </summary>
        public bool PerformLocalReserveStock { get; set; } = false;
        /// <summary>
        /// HeaderContentType
        /// </summary>
        public bool HeaderContentType { get; set; } = true;
        /// <summary>
        /// BalanceQty
        /// </summary>
        public bool BalanceQty { get; set; } = false;
        /// <summary>
        /// ShowSalesMan
        /// </summary>
        public bool ShowSalesMan { get; set; } = true;
        /// <summary>
        /// AvailableStock
        /// </summary>
        public string AvailableStock { get; set; } = Resources.Available_Stock;
        /// <summary>
        /// AliasNameContent
        /// </summary>
        public string AliasNameContent { get; set; } = Resources.Alias;
        /// <summary>
        /// SaleForProcessingType
        /// </summary>
        public string SaleForProcessingType { get; set; } = Resources.None;

        /// <summary>
        /// Get or Set for Show Alert in PriceLevel 
        /// </summary>
        public bool ShowAlertForLineItemPriceLevel { get; set; } = true;
        /// <summary>
        /// HasSalesOrderOption
        /// </summary>
        public bool HasSalesOrderOption { get; set; } = true;

        /// <summary>
        /// ShowSalesManTab
        /// </summary>
        public bool ShowSalesManTab { get; set; } = true;

        /// <summary>
        /// Get or Set for Restrict Area Invoices 
        /// </summary>
        public bool IsValidateAreaCodeForDeliveryBill { get; set; } = true;

        /// <summary>
        /// Get or Set flag for Sales to act as order
        /// </summary>
        public bool SalesActAsOrder { get; set; } = false;

        /// <summary>
        /// Show Invoice No With Prefix
        /// </summary>
        public bool ShowInvoiceNoWithPrefix { get; set; } = false;

        /// <summary>
        /// Show Item Wise PriceLevel
        /// </summary>
        public bool ShowItemWisePriceLevel { get; set; } = false;

        /// <summary>
        /// Show  Keep Existing for Price Level
        /// </summary>
        public bool ShowKeepExistingForPriceLevel { get; set; } = false;

        /// <summary>
        /// No Of Days For Purge Old Sales
        /// </summary>
        public int NoOfDaysForPurgeOldSales { get; set; } = 20;

        /// <summary>
        /// IsServerDateApplicable
        /// </summary>
        public bool IsServerDateApplicable { get; set; } = true;

        /// <summary>
        /// IsPrintInvoiceWithPrefix
        /// </summary>
        public bool IsPrintInvoiceWithPrefix { get; set; } = false;

        /// <summary>
        /// IsPriceListItemWiseDiscApplicable
        /// </summary>
        public bool IsPriceListItemWiseDiscApplicable { get; set; } = false;

        /// <summary>
        /// Get or set the ToAllowBothPriceEditAndPriceList
        /// </summary>
        public bool ToAllowBothPriceEditAndPriceList { get; set; } = false;
        /// <summary>
        /// Get or set the HasLogoutButtonOption
        /// </summary>
        public bool HasLogoutButtonOption { get; set; } = false;
        /// <summary>
        /// Get or set to show ShowExportOptions
        /// </summary>
        public bool ShowExportOptions { get; set; } = true;
        /// <summary>
        /// Gets or Sets flag for IsCustomPaymentGroup
        /// </summary>
        public bool IsCustomPaymentGroup { get; set; } = false;

        /// <summary>
        /// Get or set allow zero  dollar billing with all tenders
        /// </summary>
        public bool AllowZeroBillingWithAllTenders { get; set; } = false;
        /// <summary>
        /// Gets or sets the back button
        /// </summary>
        public bool ShowBackButton { get; set; } = true;
        /// <summary>
        /// Get or set to allow multiple same tenders in bill
        /// </summary>
        public bool AllowMultipleSameTenders { get; set; } = false;
        /// <summary>
        /// Gets or Sets flag for Payment Summary
        /// </summary>
        public bool PaymentSummaryExcludingOutstanding { get; set; } = false;
        /// <summary>
        /// Show Export to XPS in Print, Export and Email Dialog
        /// </summary>
        public bool ShowXPSInPrintExport { get; set; } = false;
        /// <summary>
        /// Show Mail in Print, Export and Email Dialog
        /// </summary>
        public bool ShowMailInPrintExport { get; set; } = true;
        /// <summary>
        /// Show / Hide the Numeric key pad in customer
        /// </summary>
        public bool ShowNumericKeypad { get; set; } = true;
        /// <summary>
        /// Show Item Name Alone in Salescart
        /// </summary>
        public bool ShowItemNameAloneInSalescart { get; set; } = true;

        /// <summary>
        /// Get or set the property to show cashin cashout in session
        /// </summary>
        public bool ShowCashInSession { get; set; } = false;

        /// <summary>
        /// Get or set the property to show Refunds in session
        /// </summary>
        public bool ShowRefundsInSession { get; set; } = true;

        /// <summary>
        /// Whether to make it anIntegrated Payment 
        /// </summary>
        public bool IntegrationPayment { get; set; } = false;

        /// <summary>
        /// Whether to load EFT on Page Load 
        /// </summary>
        public bool AutoLoadEFT { get; set; } = true;

        /// <summary>
        /// Whether to load Integrated Payments on Page Load 
        /// </summary>
        public bool AutoLoadIntegratedPayment { get; set; } = true;

        /// <summary>
        /// Calculate Margin With Cost Price
        /// </summary>
        public bool CalculateProfitWithCostPrice { get; set; } = false;

        /// <summary>
        /// Show ShowRateHistoryShortcut
        /// </summary>
        public bool ShowRateHistoryShortcut { get; set; } = true;

        /// <summary>
        /// Whether to load Fetch Sync Addon Licence Details on Page Load 
        /// </summary>
        public bool GetAddonLicenceDetails { get; set; } = true;

        /// <summary>
        /// Filter Transaction BasedOn UserName
        /// </summary>
        public bool FilterTransactionBasedonUserName { get; set; } = false;

        /// <summary>
        /// ConsiderPriceLevelRoundOffType
        /// </summary>
        public bool ConsiderPriceLevelRoundOffType { get; set; } = false;
        /// <summary>
        /// ConsiderDefaultBilType
        /// </summary>
        public bool ConsiderDefaultBilType { get; set; } = false;

        /// <summary>
        /// Show / Hide the Session Closure
        /// </summary>
        public bool ShowSessionClosure { get; set; } = true;

        /// <summary>
        /// Restricts Delivery Type in Load SO
        /// </summary>
        public bool RestrictDeliveryTypeInLoadSo { get; set; } = false;
        /// <summary>
        /// allow direct sales order
        /// </summary>
        public bool AllowDirectOrder { get; set; } = true;

        /// <summary>
        /// serial item search enable / disable
        /// </summary>
        public bool IsSerialItemSearchAvailable { get; set; } = true;
    }
}
