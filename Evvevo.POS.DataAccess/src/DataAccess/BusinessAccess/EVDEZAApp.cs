using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings;
using Evvevo.POS.Core.Properties;
using System.IO;
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class EVDEZAApp : IAppType
    {/// <summary>
       /// Gets the customer identifier UI.
       /// </summary>
       /// <value>
       /// The customer identifier UI.
       /// </value>
        public string CustomerIdUi
        {
            get
            {
                // The label text comes from resources and the id from settings. A missing id
                // leaves only the label and the colon.
                return Resources.User_id + ": " + AppSettings.WebReporter.ThidPartyRegisterUserId;
            }
        }
        /// <summary>
        /// Gets the menu values.
        /// </summary>
        /// <returns>IEnumerable of menu list</returns>
        public IEnumerable<MenuList> GetMenuValues()
        {
            List<MenuList> menus = new List<MenuList>() { MenuList.UpdateEntries, MenuList.CustomerCare };
            menus.Add(MenuList.ExportOrShareData);
            // Session tracking appears only when a configuration factory exists and has it
            // enabled. The menu order is fixed by the order of the Add calls.
            if (null != AppSettings.WebReporter.ConfigurationFactory && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled)
            {
                menus.Add(MenuList.Session);
            }
            menus.Add(MenuList.Configuration);
            return menus;
        }
        /// <summary>
        /// Help Menu Values
        /// </summary>
        /// <returns>IEnumerable of HelpMenu list</returns>
        public IEnumerable<HelpMenuList> HelpMenuValues()
        {
            // Marketplace and the About window are hidden from the help menu, while every other
            // configured entry is kept in its original order.
            return MenuSettings.HelpMenuValues.Where(i => (i != HelpMenuList.Marketplace && i != HelpMenuList.About)).ToList();
        }
        public IEnumerable<AboutMenu> GetAboutMenuValues()
        {
            return AboutMenuSettings.Values.ToList();
        }
        /// <summary>
        /// Filters the syncMeta.
        /// </summary>
        /// <param name="syncMeta">The synchronize meta.</param>
        /// <returns>sync Meta</returns>
        public object FilterSyncMeta(object syncMeta)
        {
            // Anything that is not a SyncMeta, including null, is handed back unchanged. A
            // SyncMeta has its TablesSync list replaced, and the same instance is returned.
            if (syncMeta != null && syncMeta is SyncMeta)
            {
                SyncMeta result = syncMeta as SyncMeta;
                // Tables whose ClassName is in this list are dropped from sync entirely. ClassName
                // matching is exact and case-sensitive, so a table with the same name in different
                // casing still syncs.
                List<TablesSync> tablesSync = result.TablesSync.Where(i => i.ClassName != "Outlet"
              && i.ClassName != "Channel"
              && i.ClassName != "EyePower"
              && i.ClassName != "DeliveryMode"
              && i.ClassName != "LoyaltyProgram"
              && i.ClassName != "ReasonMaster"
              && i.ClassName != "FlatOffer"
              && i.ClassName != "CustomerCategories"
              && i.ClassName != "CustomerRoute"
              && i.ClassName != "CurrencyMaster"
              && i.ClassName != "PriceMaster"
              && i.ClassName != "CustomerAttributes"
              && i.ClassName != "AccountPayments"
              && i.ClassName != "AccountPaymentGroup"
              && i.ClassName != "Receipts"
              && i.ClassName != "Banks"
              && i.ClassName != "AccountsPrintProfileDetail"
              && i.ClassName != "AccountsPrintFieldDetail"
              && i.ClassName != "AccountsUserMenu"
              && i.ClassName != "AccountConfigurations"
              && i.ClassName != "EasyBarcodes"
              && i.ClassName != "AddonSaasConfigs"
              && i.ClassName != "Insurance"
              && i.ClassName != "InsuranceClaimDisease"
              ).ToList();

                // Each block below overwrites the server query for one table. In the query text,
                // every "%@" is a slot that is filled from the comma-separated replacement
                // variable names. For this table the names are listed in the same order as the
                // slots, so full sync fills one slot from registerId, and incremental sync fills
                // syncTSAttribute and then registerId.
                TablesSync customerSync = tablesSync.FirstOrDefault(i => i.ClassName == "Customer");
                customerSync.FullSyncQuery = "?registerId=%@";
                customerSync.FullSyncReplacementVariables = "registerId";
                customerSync.IncrementalSyncQuery = "?q=syncTS>=%@&registerId=%@";
                customerSync.IncrementalSyncReplacementVariables = "syncTSAttribute,registerId";

                TablesSync priceLevelSync = tablesSync.FirstOrDefault(i => i.ClassName == "PriceLevel");
                // %7C is the percent-encoded '|', so the filter "locationId==0|locationId==%@" is
                // sent already escaped. It pulls both the rows with location 0 and the rows for
                // the register's own location.
                priceLevelSync.FullSyncQuery = "?q=locationId==0%7ClocationId==%@&registerId=%@";
                priceLevelSync.FullSyncReplacementVariables = "locationId,registerId";
                priceLevelSync.IncrementalSyncQuery = "?q=locationId==0%7ClocationId==%@,syncTS>=%@&registerId=%@";
                priceLevelSync.IncrementalSyncReplacementVariables = "locationId,syncTSAttribute,registerId";

                TablesSync productSync = tablesSync.FirstOrDefault(i => i.ClassName == "Product");
                // Unlike the other tables, these product queries start with '&' rather than '?'.
                // They are appended to a URL that already carries a query string, so switching to
                // '?' would produce a second query separator.
                productSync.FullSyncQuery = "&registerId=%@&exclude=%@&assembly=%@&matrix=%@&counterWise=%@&dynamicAssembly=%@&dynamicKit=%@&warehouseId=%@";
                productSync.FullSyncReplacementVariables = "registerId,exclude,assembly,matrix,counterWise,dynamicAssembly,dynamicKit,warehouseId";
                productSync.IncrementalSyncQuery = "&registerId=%@&exclude=%@&assembly=%@&matrix=%@&counterWise=%@&dynamicAssembly=%@&dynamicKit=%@&warehouseId=%@&q=syncTS>=%@&";
                productSync.IncrementalSyncReplacementVariables = "registerId,exclude,assembly,matrix,counterWise,syncTSAttribute,dynamicAssembly,dynamicKit,warehouseId";

                TablesSync serialNoSync = tablesSync.FirstOrDefault(i => i.ClassName == "SerialNumberDetail");
                serialNoSync.FullSyncQuery = "?registerId=%@&counterWise=%@&warehouseId=%@";
                serialNoSync.FullSyncReplacementVariables = "registerId,counterWise,warehouseId";
                serialNoSync.IncrementalSyncQuery = "?registerId=%@&counterWise=%@&warehouseId=%@&q=syncTS>=%@";
                serialNoSync.IncrementalSyncReplacementVariables = "registerId,counterWise,syncTSAttribute,warehouseId";

                TablesSync sessionSync = tablesSync.FirstOrDefault(i => i.ClassName == "Session");
                // Full sync limits sessions to those starting at or after startTime that are
                // Closed. Incremental sync uses syncTS instead of startTime. The status==Closed
                // condition is sent as a literal, not through a slot.
                sessionSync.FullSyncQuery = "?q=startTime>=%@,registerId==%@,status==Closed";
                sessionSync.FullSyncReplacementVariables = "startTime,registerId";
                sessionSync.IncrementalSyncQuery = "?q=syncTS>=%@,registerId==%@,status==Closed";
                sessionSync.IncrementalSyncReplacementVariables = "registerId,syncTsAttribute";

                TablesSync skuSync = tablesSync.FirstOrDefault(i => i.ClassName == "SkuDetail");
                skuSync.FullSyncQuery = "?registerId=%@&assembly=%@&matrix=%@&counterWise=%@&dynamicAssembly=%@&dynamicKit=%@&warehouseId=%@";
                skuSync.FullSyncReplacementVariables = "registerId,assembly,matrix,counterWise,dynamicAssembly,dynamicKit,warehouseId";
                skuSync.IncrementalSyncQuery = "?registerId=%@&assembly=%@&matrix=%@&counterWise=%@&dynamicAssembly=%@&dynamicKit=%@&warehouseId=%@&q=syncTS>=%@";
                skuSync.IncrementalSyncReplacementVariables = "registerId,assembly,matrix,counterWise,syncTSAttribute,dynamicAssembly,dynamicKit,warehouseId";

                TablesSync paymentSync = tablesSync.FirstOrDefault(i => i.ClassName == "Payment");
                // The flags written as literal "=true" are fixed for this profile and have no
                // replacement variable. Only the four "%@" slots are filled.
                paymentSync.FullSyncQuery = "?userId=%@&creditSale=%@&demo=%@&isRrn=true&isnewtender=true&isDueBill=true&isonline=true&q=registerId==%@,isTrac==false";
                paymentSync.FullSyncReplacementVariables = "userId,creditSale,demo,registerId";
                paymentSync.IncrementalSyncQuery = "?userId=%@&creditSale=%@&demo=%@&isRrn=true&isnewtender=true&isDueBill=true&isonline=true&q=registerId==%@,syncTS>=%@,isTrac==false";
                paymentSync.IncrementalSyncReplacementVariables = "userId,creditSale,demo,registerId,syncTsAttribute";

                TablesSync paymentGroupSync = tablesSync.FirstOrDefault(i => i.ClassName == "PaymentGroup");
                paymentGroupSync.FullSyncQuery = "?isRrn=true&isnewtender=true&isonline=true&isDueBill=true&voucher=true&multiCurrency=true&q=registerId==%@";
                paymentGroupSync.FullSyncReplacementVariables = "registerId";
                paymentGroupSync.IncrementalSyncQuery = "?isRrn=true&isnewtender=true&isonline=true&isDueBill=true&voucher=true&multiCurrency=true&q=registerId==%@,syncTS>=%@";
                paymentGroupSync.IncrementalSyncReplacementVariables = "registerId,syncTsAttribute";

                TablesSync terminalLocationSync = tablesSync.FirstOrDefault(i => i.ClassName == "Location");
                // The full query is replaced outright, but the incremental query is appended to
                // with +=. The incremental sync therefore keeps its existing filter and gains the
                // tax return type. If the existing value is null, the result is just the appended
                // text, because string concatenation treats null as empty.
                terminalLocationSync.FullSyncQuery = "?tax_return_type=in_gst_return";
                terminalLocationSync.IncrementalSyncQuery += "&tax_return_type=in_gst_return";

                // The filtered list is written back only after every lookup and edit above has
                // run, so the caller sees both the removals and the rewritten queries together.
                result.TablesSync = tablesSync;
                return result;
            }
            return syncMeta;
        }

        /// <summary>
        /// Filters the ShortCuts.
        /// </summary>
        /// <param name="entries">The entries.</param>
        /// <returns>shortCuts</returns>
        public object FilterShortCuts(object entries)
        {
            OperationResult<List<ShortcutEntry>> shortcuts = new OperationResult<List<ShortcutEntry>>();
            // The result is always wrapped in an OperationResult. Input that is not a
            // List<ShortcutEntry>, including null, yields a wrapper whose Result is null, because
            // the "as" cast returns null.
            if (entries != null && entries is List<ShortcutEntry>)
            {
                // Sales return is matched by Name, and the other shortcuts are matched by
                // ExtensionModuleName. Both comparisons are exact strings.
                List<ShortcutEntry> shortCuts = (entries as List<ShortcutEntry>).Where(i =>
                    i.Name != "salesReturn" &&
                    i.ExtensionModuleName != "Conversion" &&
                    i.ExtensionModuleName != "Credit Sale" && i.ExtensionModuleName != "Loyalty" &&
                    i.ExtensionModuleName != "RRN").ToList();
                shortcuts.Result = shortCuts;
            }
            else
            {
                shortcuts.Result = (entries as List<ShortcutEntry>);
            }
            return shortcuts;
        }

        /// <summary>
        /// Filters the ShortCuts In ShortcutHelp.
        /// </summary>
        /// <param name="shortcut">The shortcut object.</param>
        /// <returns>ShortCutDisplayHelp list</returns>
        public object FilterShortCutsInShortcutHelp(object shortcut)
        {
            // This filters by display Name, which is a separate set of strings from the Name and
            // ExtensionModuleName keys used in FilterShortCuts, so the two lists must be kept in
            // step by hand. Input that is not a List<ShortcutDisplayHelp> is returned as is.
            if (shortcut != null && shortcut is List<ShortcutDisplayHelp>)
            {
                List<ShortcutDisplayHelp> result = (shortcut as List<ShortcutDisplayHelp>).Where(i =>
                    i.Name != "Sales Return" &&
                    i.Name != "Credit Sales" &&
                    i.Name != "Loyalty" &&
                    i.Name != "RRN" &&
                    i.Name != "Item Conversion" && i.Name != "SalesReturn Proceed" && i.Name != "Express Card Checkout"
                    && i.Name != "Due Bill" && i.Name != "Express Wallet Checkout"
                    ).ToList();
                return result;
            }
            return shortcut;
        }

        /// <summary>
        /// Gets the authentication headers.
        /// </summary>
        /// <param name="authKey">The authentication key.</param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="isIntegratedPayments">if set to <c>true</c> [is integrated payments].</param>
        /// <param name="addonServiceUserId">The addon service userid.</param>
        /// <param name="requestJson">The request json.</param>
        /// <returns>auth headers</returns>
        public Dictionary<string, string> GetAuthHeaders(string authKey, string customerId, bool isIntegratedPayments = false, string addonServiceUserId = "", string requestJson = "")
        {
            // Only the token and customerId are sent. The payments flag, the addon user id and the
            // request body are accepted for the interface but do not change the headers. The token
            // is prefixed with the fixed scheme text followed by a single space.
            Dictionary<string, string> headers = new Dictionary<string, string>
            {
                    { "Authorization", "Evdeza-oauthtoken " + authKey },
                    { "customerId", customerId },
            };
            return headers;
        }
        /// <summary>
        /// Gets the agent authentication headers.
        /// </summary>
        /// <returns>dictionary</returns>
        public Dictionary<string, string> GetAgentAuthHeaders()
        {
            // This profile sends no extra headers for agent calls, so callers receive an empty
            // dictionary rather than null.
            return new Dictionary<string, string>();
        }
        /// <summary>
        /// Gets the image download link.
        /// </summary>
        /// <param name="imageLink">The image link.</param>
        /// <returns>web request</returns>
        public WebRequest GetImageDownloadLink(string imageLink)
        {
            Uri uriResult;
            bool result = Uri.TryCreate(imageLink, UriKind.Absolute, out uriResult)
                           && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
            if (!result)
            {
                imageLink = "https:" + imageLink;
            }
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // This blocks synchronously on the async header call. If it fails or returns no
            // headers, the request is still built, just without authorization headers.
            OperationResult<Dictionary<string, string>> authHeaders = AuthHeaders.GetAuthHeaders().Result;
            if (!authHeaders.HasError && authHeaders.Result != null)
            {
                headers = authHeaders.Result;
            }
            // If the link is still not absolute after the prefix, the Uri constructor throws
            // UriFormatException to the caller.
            WebRequest imgDownload = WebRequest.Create(new Uri(imageLink, UriKind.Absolute));
            foreach (KeyValuePair<string, string> header in headers)
            {
                imgDownload.Headers.Add(header.Key, header.Value);
            }
            return imgDownload;
        }

        /// <summary>
        /// Posts the issues to org server.
        /// </summary>
        /// <param name="exceptionAnalytics">The exception analytics.</param>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <param name="token">The token.</param>
        /// <returns>data issues</returns>
        public async Task<OperationResult<bool>> PostIssuesToOrgServer(IExceptionAnalytics exceptionAnalytics, object syncEngine, CancellationToken token)
        {
            // Always reports Result false without posting anything. The method is async only to
            // satisfy the interface, so it completes synchronously.
            return new OperationResult<bool> { Result = false };
        }

        /// <summary>
        /// Gets the third party transform link.
        /// </summary>
        /// <param name="thirdPartyServiceLink">The third party service link.</param>
        /// <returns>string</returns>
        public async Task<string> GetThirdPartyTransformLink(string thirdPartyServiceLink)
        {
            // The incoming link is returned unchanged when no integration is set, when the
            // transform reports an error, or when the transform returns an empty string.
            if (AppSettings.WebReporter.CurrentIntegrationBase != null)
            {
                OperationResult<string> url = await AppSettings.WebReporter.CurrentIntegrationBase.GetTranformLink(thirdPartyServiceLink);
                if (!url.HasError && !string.IsNullOrEmpty(url.Result))
                {
                    return url.Result;
                }
            }
            return thirdPartyServiceLink;
        }

        /// <summary>
        /// Helps the infos.
        /// </summary>
        /// <returns>help info's</returns>
        public List<HelpInfo> HelpInfos()
        {
            // This profile supplies no help infos, so callers get null rather than an empty list.
            return null;
        }

        /// <summary>
        /// Regs the type configurations.
        /// </summary>
        /// <param name="regType">Type of the reg.</param>
        /// <returns>registration Type</returns>
        public bool RegTypeConfigurations(CustomerRegType regType)
        {
            // Only these four registration types are enabled. PAN is also the
            // DefaultCustomerRegType, so the default always passes this check.
            return
              regType == CustomerRegType.GSTIN ||
              regType == CustomerRegType.NONE ||
              regType == CustomerRegType.ATTRIBUTE ||
              regType == CustomerRegType.PAN;
        }

        /// <summary>
        /// Delete cache folder
        /// </summary>
        public void DeleteCacheFolder()
        {
            try
            {
                // Only *.log files inside these two folders are removed. The folders themselves
                // and all other files are left in place.
                List<string> directoryToDelete = new List<string>()
                                                {
                                                Path.Combine(ConfigCreater.AppDataPath, "logs"),
                                                Path.Combine(ConfigCreater.AppDataPath, "zouthLib")
                                                };

                foreach (string directoryPath in directoryToDelete)
                {
                    if (!string.IsNullOrEmpty(directoryPath) && Directory.Exists(directoryPath))
                    {
                        DirectoryInfo dir = new DirectoryInfo(directoryPath);
                        // On Windows, a "*.log" pattern also matches longer extensions that begin
                        // with ".log". The exact Extension check below narrows the result to files
                        // ending in ".log" only.
                        FileInfo[] cacheFiles = dir.GetFiles("*.log");
                        FileInfo[] filesToDelete = cacheFiles?.Where(p => p.Extension == ".log")?.ToArray();
                        if (filesToDelete != null)
                        {
                            foreach (FileInfo file in filesToDelete)
                            {
                                // A file that cannot be deleted, for example because it is locked
                                // by a running logger, is skipped, and the rest of the files are
                                // still attempted.
                                try
                                {
                                    // Resetting attributes to Normal clears read-only, so that
                                    // File.Delete does not throw on files marked read-only.
                                    file.Attributes = FileAttributes.Normal;
                                    File.Delete(file.FullName);
                                }
                                catch (Exception)
                                {
                                    // Move to next file
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// IsAddon License Applicable
        /// </summary>
        public bool IsAddonLicenseApplicable { get; set; } = false;

        /// <summary>
        /// ShowDeliveryAddress
        /// </summary>
        public bool ShowDeliveryAddress { get; set; } = true;

        /// <summary>
        /// IsReceiptsApplicable
        /// </summary>
        public bool IsReceiptsApplicable { get; set; } = false;

        /// <summary>
        /// HasBillRemarkOption
        /// </summary>
        public bool HasBillRemarkOption { get; set; } = false;

        /// <summary>
        /// ShowOtherCharges
        /// </summary>
        public bool ShowOtherCharges { get; set; } = false;

        /// <summary>
        /// ShowCurrentPlan
        /// </summary>
        public bool ShowCurrentPlan { get; set; } = true;

        /// <summary>
        /// LiveCustomerFetching
        /// </summary>
        public bool LiveCustomerFetching { get; set; } = false;

        /// <summary>
        /// LiveProductFetching
        /// </summary>
        public bool LiveProductFetching { get; set; } = false;

        /// <summary>
        /// HasSessionOption
        /// </summary>
        public bool HasSessionOption { get; set; } = true;

        /// <summary>
        /// HasSalesReturnOption
        /// </summary>
        public bool HasSalesReturnOption { get; set; } = false;

        /// <summary>
        /// ThirdPartyLoginAccess
        /// </summary>
        public bool ThirdPartyLoginAccess { get; set; } = true;

        /// <summary>
        /// VersionChecking
        /// </summary>
        public bool VersionChecking { get; set; } = false;

        /// <summary>
        /// CustomRegisterValidation
        /// </summary>
        public bool CustomRegisterValidation { get; set; } = true;

        /// <summary>
        /// AuditAvilability
        /// </summary>
        public bool AuditAvilability { get; set; } = false;

        /// <summary>
        /// ProductCodeValidation
        /// </summary>
        public bool ProductCodeValidation { get; set; } = false;

        /// <summary>
        /// IsReserverStock
        /// </summary>
        public bool IsReserverStock { get; set; } = false;

        /// <summary>
        /// HasMorePageProperty
        /// </summary>
        public bool HasMorePageProperty { get; set; } = true;

        /// <summary>
        /// Show Base Product Details
        /// </summary>
        public bool ShowBaseProductDetails { get; set; } = false;

        /// <summary>
        /// Base Product Code
        /// </summary>
        public string BaseProductCode { get; set; } = string.Empty;

        /// <summary>
        /// ShowDeliveryDate
        /// </summary>
        public bool ShowDeliveryDate { get; set; } = true;

        /// <summary>
        /// Gets or sets the invoice date.
        /// </summary>
        /// <value>
        /// The invoice date.
        /// </value>
        public string InvoiceDate { get; set; } = Resources.Reprint_Sold_on;

        /// <summary>
        /// ShowDeliveryTime
        /// </summary>
        public bool ShowDeliveryTime { get; set; } = false;

        /// <summary>
        /// ShowEnableLANOption
        /// </summary>
        public bool ShowEnableLANOption { get; set; } = false;

        /// <summary>
        /// Show Target Printing
        /// </summary>
        public bool ShowTargetPrinting { get; set; } = false;

        /// <summary>
        /// Is Split Payment  PrefixF romGroup
        /// </summary>
        public bool IsSplitPaymentPrefixFromGroup { get; set; } = true;

        /// <summary>
        /// IsReprintBasedOnTransaction
        /// </summary>
        public bool IsReprintBasedOnTransaction { get; set; } = false;

        /// <summary>
        /// Is Group SKU By SKUNo
        /// </summary>
        public bool IsGroupSkuBySkuNo { get; set; } = true;

        /// <summary>
        /// Show Remarks in Cashin Transaction
        /// </summary>
        public bool ShowRemarkInCashIn { get; set; } = true;

        /// <summary>
        /// Show Product Remark options
        /// </summary>
        public bool ShowProductRemarkOption { get; set; } = true;

        /// <summary>
        /// Show Bill Remark options
        /// </summary>
        public bool ShowBillRemarkOption { get; set; } = false;

        /// <summary>
        /// Gets or sets the name of the product serach template.
        /// </summary>
        /// <value>
        /// The name of the product serach template.
        /// </value>
        public string ProductSerachTemplateName { get; set; } = "ProductTemplateCustom";

        /// <summary>
        /// Gets or sets the name of the customer serach template.
        /// </summary>
        /// <value>
        /// The name of the customer serach template.
        /// </value>
        public string CustomerSerachTemplateName { get; set; } = "CustomerTemplateCustom";

        /// <summary>
        /// Mobile No length to be validated
        /// </summary>
        public int ValidMobileNumberLength { get; set; } = 10;

        /// <summary>
        /// Set Mobile Number Regex
        /// </summary>
        public string MobileNumberRegex { get; set; } = "^[\\d\\+\\- ]+$";

        /// <summary>
        /// Gets or sets the customer name regex.
        /// </summary>
        /// <value>
        /// The customer name regex.
        /// </value>
        public string CustomerNameRegex { get; set; } = "^[0-9a-zA-Z_%\\~\\\\\\{\\}\\|\\&quot;\\*\\^\\#\\-\\=\\;\\.\\$@\\?\\,\\&amp;\\+\\(\\)\\[\\]\\:\\'\\`\\/\\!\\s]+$";

        /// <summary>
        /// Card Number Text
        /// </summary>
        public string CardNumberText { get; set; } = Resources.PaymentsExtension_Reference_Number;

        /// <summary>
        /// Price Level Text.
        /// </summary>
        public string PriceLevelText { get; set; } = Resources.Price_List_Content;

        /// <summary>
        /// Price Level Text.
        /// </summary>
        public string PriceLevelHeaderText { get; set; } = Resources.Price_List;

        /// <summary>
        /// Allow to show Customer Id Representation in customer search screen.
        /// </summary>
        public bool ToShowCustomerIdRepresentation { get; set; } = false;

        /// <summary>
        /// allow to assign state based on Org state code
        /// </summary>
        public bool AssignStateBasedOnOrgStateCode { get; set; } = true;
        /// <summary>
        /// Gets or sets the name of the no items found message.
        /// </summary>
        /// <value>
        /// The name of the no items found message.
        /// </value>
        public string NoItemsFoundMessage { get; set; } = Resources.No_Item_Cart_Message_Web;
        /// <summary>
        /// add the flag to NOT validate the state code with entered GSTN no if it true. If this flag is false, Validates the state code is equal to entered GSTN no
        /// </summary>
        public bool IsStateCodeValidationNotBasedOnGSTN { get; set; } = true;
        /// <summary>
        /// This is to pass the item remarks in json in sales POST only if this flag is false.
        /// </summary>
        public bool IsExemptedItemRemarkInSalesPOST { get; set; } = true;

        /// <summary>
        /// Default customer registration type
        /// </summary>
        public CustomerRegType DefaultCustomerRegType { get; set; } = CustomerRegType.PAN;

        /// <summary>
        /// To enable/disable GST validation
        /// </summary>
        public bool GSTValidations { get; set; } = true;

        /// <summary>
        /// Is Validate Customer Area based on Store location?
        /// </summary>
        public bool IsValidateAreaCodeForDeliveryBill { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether [serial no post required].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [serial no post required]; otherwise, <c>false</c>.
        /// </value>
        public bool SerialNoPostRequired { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [subtotal from formula].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [subtotal from formula]; otherwise, <c>false</c>.
        /// </value>
        public bool SubTotalFromFormula { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [consider bill discount mode].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [consider bill discount mode]; otherwise, <c>false</c>.
        /// </value>
        public bool ConsiderBillDiscountMode { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [show favorite option].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show favorite option]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowFavoriteOption { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether [right to left numpad option].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [right to left numpad option]; otherwise, <c>false</c>.
        /// </value>
        public bool RightToLeftNumpadOption { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether [adjust print profile height] adjusted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [adjust print profile height]; otherwise, <c>false</c>.
        /// </value>
        public bool IsAdjustPrintProfileHeight { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [available DefaultProfile] is available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [available DefaultProfile]; otherwise, <c>false</c>.
        /// </value>
        public bool IsAvailableDefaultProfile { get; set; } = true;

        /// <summary>
        /// Is Show Batch No enabled?
        /// </summary>
        public bool ShowManufacterBatchInSku { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [show price list details].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show price list details]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPriceListDetails { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [consider price slabs for price levels].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [consider price slabs for price levels]; otherwise, <c>false</c>.
        /// </value>
        public bool ConsiderPriceSlabsForPriceLevels { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [show customer based allow billing option].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [customer based allow billing]; otherwise, <c>false</c>.
        /// </value>
        public bool CustomerBasedAllowBilling { get; set; } = false;

        /// <summary>
        /// Perform Reserve Stock Locally.
        /// </summary>
        public bool PerformLocalReserveStock { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [header content type].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [header content type] contains in bill_settings; otherwise, <c>false</c>.
        /// </value>
        public bool HeaderContentType { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance has stock visiblity.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has stock visiblity; otherwise, <c>false</c>.
        /// </value>
        public bool BalanceQty { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [show sales man].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show sales man]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowSalesMan { get; set; } = false;

        /// <summary>
        /// Available in Stock Related
        /// </summary>
        public string AvailableStock { get; set; } = Resources.Balance_Quantity;

        /// <summary>
        /// AliasName content api based
        /// </summary>
        public string AliasNameContent { get; set; } = Resources.SKU;

        /// <summary>
        /// Sale - For Processing Type
        /// </summary>
        public string SaleForProcessingType { get; set; } = Resources.BillGridCustomizationsExtension_Sale;

        /// <summary>
        /// Gets or sets a value indicating whether [show alert for line item price level].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show alert for line item price level]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowAlertForLineItemPriceLevel { get; set; } = false;
        /// <summary>
        /// Has to enable sales order in settings?
        /// </summary>
        public bool HasSalesOrderOption { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [show sales man tab].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show sales man tab]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowSalesManTab { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [sales act as order].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [sales act as order]; otherwise, <c>false</c>.
        /// </value>
        public bool SalesActAsOrder { get; set; } = true;

        /// <summary>
        /// Handle InvoiceNo And InvoicePrefix
        /// </summary>
        public bool ShowInvoiceNoWithPrefix { get; set; } = true;

        /// <summary>
        /// Show Item Wise Price Level
        /// </summary>
        public bool ShowItemWisePriceLevel { get; set; } = true;

        /// <summary>
        /// Show Keep Existing For PriceLevel Setting
        /// </summary>
        public bool ShowKeepExistingForPriceLevel { get; set; } = true;

        /// <summary>
        /// Days to restrict in Purge Old sales
        /// </summary>
        public int NoOfDaysForPurgeOldSales { get; set; } = 60;

        /// <summary>
        /// Is server date applicatble?
        /// </summary>
        public bool IsServerDateApplicable { get; set; } = false;

        /// <summary>
        /// Is Print Invoice With Prefix
        /// </summary>
        public bool IsPrintInvoiceWithPrefix { get; set; } = true;

        /// <summary>
        /// Is Price List Item Wise Disc Applicable
        /// </summary>
        public bool IsPriceListItemWiseDiscApplicable { get; set; } = true;

        /// <summary>
        /// To Allow both Price Edit And Price List Functionality
        /// </summary>
        public bool ToAllowBothPriceEditAndPriceList { get; set; } = true;

        /// <summary>
        /// Has Logout Button Option
        /// </summary>
        public bool HasLogoutButtonOption { get; set; } = true;

        /// <summary>
        /// Show Export Options
        /// </summary>
        public bool ShowExportOptions { get; set; } = false;

        /// <summary>
        /// Is Custom Payment Group
        /// </summary>
        public bool IsCustomPaymentGroup { get; set; } = true;

        /// <summary>
        /// Allow Zero Billing With AllTenders
        /// </summary>
        public bool AllowZeroBillingWithAllTenders { get; set; } = true;

        /// <summary>
        /// Show Back Button
        /// </summary>
        public bool ShowBackButton { get; set; } = false;

        /// <summary>
        /// Allow Multiple Same Tenders
        /// </summary>
        public bool AllowMultipleSameTenders { get; set; } = true;

        /// <summary>
        /// Payment Summary Excluding Outstanding
        /// </summary>
        public bool PaymentSummaryExcludingOutstanding { get; set; } = true;

        /// <summary>
        /// Show XPS in Print Export
        /// </summary>
        public bool ShowXPSInPrintExport { get; set; } = true;

        /// <summary>
        /// Show Mail in Print Export
        /// </summary>
        public bool ShowMailInPrintExport { get; set; } = false;

        /// <summary>
        /// Show Numeric Key
        /// </summary>
        public bool ShowNumericKeypad { get; set; } = false;

        /// <summary>
        /// Show Item Name in Sales Cart
        /// </summary>
        public bool ShowItemNameAloneInSalescart { get; set; } = false;

        /// <summary>
        /// Show Cashin Session Option
        /// </summary>
        public bool ShowCashInSession { get; set; } = true;

        /// <summary>
        /// Show Refunds In Session
        /// </summary>
        public bool ShowRefundsInSession { get; set; } = false;

        /// <summary>
        /// Integration Payment
        /// </summary>
        public bool IntegrationPayment { get; set; } = true;

        /// <summary>
        /// AutoLoad EFT
        /// </summary>
        public bool AutoLoadEFT { get; set; } = false;

        /// <summary>
        /// AutoLoad Integrated Payment
        /// </summary>
        public bool AutoLoadIntegratedPayment { get; set; } = false;

        /// <summary>
        /// Calculate Profit With Cost Price
        /// </summary>
        public bool CalculateProfitWithCostPrice { get; set; } = true;

        /// <summary>
        /// Show Rate History Shortcut option
        /// </summary>
        public bool ShowRateHistoryShortcut { get; set; } = false;

        /// <summary>
        /// To get the Addon License Details
        /// </summary>
        public bool GetAddonLicenceDetails { get; set; } = false;

        /// <summary>
        /// To Filter Transactions based on User Name
        /// </summary>
        public bool FilterTransactionBasedonUserName { get; set; } = true;

        /// <summary>
        /// To consider price level roundoff type in bill.
        /// </summary>
        public bool ConsiderPriceLevelRoundOffType { get; set; } = true;

        /// <summary>
        /// To consider default bill type in bill.
        /// </summary>
        public bool ConsiderDefaultBilType { get; set; } = true;

        /// <summary>
        /// whether to consider item level default billing quantity.
        /// </summary>
        public bool ConsiderItemLevelDefaultBillingQuantity { get; set; } = true;

        /// <summary>
        /// To Enable Session Closure in Power Register
        /// </summary>
        public bool ShowSessionClosure { get; set; } = false;

        /// <summary>
        /// To Restrict Delivery Type In LoadSO
        /// </summary>
        public bool RestrictDeliveryTypeInLoadSo { get; set; } = true;

        /// <summary>
        /// To Allow Direct Order
        /// </summary>
        public bool AllowDirectOrder { get; set; } = false;

        /// <summary>
        /// To IsSerialItemSearchAvailable
        /// </summary>
        public bool IsSerialItemSearchAvailable { get; set; } = false;
    }
}
