/*
 * Sets out what an app type implementation must supply: many read-write switches, texts and rules
 * that screens read to show or hide options and to validate input, plus methods that build menus,
 * help entries, request headers and links, and hooks into syncing and error reporting. The
 * interface holds no values or logic itself; every answer comes from the one implementation stored
 * in the settings. The sales return view, for example, reads ShowRateHistoryShortcut while it
 * builds its key bindings. CustomerIdUi is the only get-only member.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using static Evvevo.POS.Core.Settings.AppSettings;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// The switches and hooks of one app type (EVVEVO, EVDEZA); the client picks the implementation
    /// from the configured AppType and keeps it in AppSettings.WebReporter.AppType.
    /// </summary>
    public interface IAppType
    {
        string AliasNameContent { get; set; }
        bool AllowDirectOrder { get; set; }
        bool AllowMultipleSameTenders { get; set; }
        bool AllowZeroBillingWithAllTenders { get; set; }
        bool AssignStateBasedOnOrgStateCode { get; set; }
        bool AuditAvilability { get; set; }
        bool AutoLoadEFT { get; set; }
        string AvailableStock { get; set; }
        bool BalanceQty { get; set; }
        string BaseProductCode { get; set; }
        bool CalculateProfitWithCostPrice { get; set; }
        string CardNumberText { get; set; }
        bool ConsiderBillDiscountMode { get; set; }
        bool ConsiderPriceSlabsForPriceLevels { get; set; }
        bool CustomRegisterValidation { get; set; }
        bool CustomerBasedAllowBilling { get; set; }
        string CustomerNameRegex { get; set; }
        string CustomerSerachTemplateName { get; set; }
        CustomerRegType DefaultCustomerRegType { get; set; }
        /// <summary>
        /// Takes no arguments and returns nothing, so any cache folder it clears must be located by
        /// the implementation itself.
        /// </summary>
        void DeleteCacheFolder();
        /// <summary>
        /// The sync meta goes in and comes out as object, so the caller casts the result back to
        /// its own meta type.
        /// </summary>
        object FilterSyncMeta(object syncMeta);
        bool FilterTransactionBasedonUserName { get; set; }
        bool GSTValidations { get; set; }
        IEnumerable<AboutMenu> GetAboutMenuValues();
        Dictionary<string, string> GetAgentAuthHeaders();
        /// <summary>
        /// The last three parameters are optional: a call that gives only authKey and customerId
        /// gets false and two empty strings.
        /// </summary>
        Dictionary<string, string> GetAuthHeaders(string authKey, string customerId, bool isIntegratedPayments = false, string addonServiceUserId = "", string requestJson = "");
        /// <summary>
        /// Returns a System.Net WebRequest built for the link, not the image; the caller still has
        /// to get the response to read the bytes.
        /// </summary>
        WebRequest GetImageDownloadLink(string imageLink);
        IEnumerable<MenuList> GetMenuValues();
        /// <summary>
        /// Asynchronous: the caller awaits a string made from the given third-party link.
        /// </summary>
        Task<string> GetThirdPartyTransformLink(string thirdPartyServiceLink);
        bool HasBillRemarkOption { get; set; }
        bool HasLogoutButtonOption { get; set; }
        bool HasMorePageProperty { get; set; }
        bool HasSalesOrderOption { get; set; }
        bool HasSalesReturnOption { get; set; }
        bool HeaderContentType { get; set; }
        List<HelpInfo> HelpInfos();
        IEnumerable<HelpMenuList> HelpMenuValues();
        bool IntegrationPayment { get; set; }
        string InvoiceDate { get; set; }
        bool IsAddonLicenseApplicable { get; set; }
        bool IsAdjustPrintProfileHeight { get; set; }
        bool IsAvailableDefaultProfile { get; set; }
        bool IsCustomPaymentGroup { get; set; }
        bool IsExemptedItemRemarkInSalesPOST { get; set; }
        bool IsGroupSkuBySkuNo { get; set; }
        bool IsPriceListItemWiseDiscApplicable { get; set; }
        bool IsPrintInvoiceWithPrefix { get; set; }
        bool IsReceiptsApplicable { get; set; }
        bool IsReprintBasedOnTransaction { get; set; }
        bool IsReserverStock { get; set; }
        bool IsSerialItemSearchAvailable { get; set; }
        bool IsServerDateApplicable { get; set; }
        bool IsSplitPaymentPrefixFromGroup { get; set; }
        bool IsStateCodeValidationNotBasedOnGSTN { get; set; }
        bool IsValidateAreaCodeForDeliveryBill { get; set; }
        bool LiveCustomerFetching { get; set; }
        bool LiveProductFetching { get; set; }
        string MobileNumberRegex { get; set; }
        string NoItemsFoundMessage { get; set; }
        bool PaymentSummaryExcludingOutstanding { get; set; }
        bool PerformLocalReserveStock { get; set; }
        /// <summary>
        /// Takes one IExceptionAnalytics record and the sync engine as a plain object; the token
        /// lets the caller cancel the post, and the outcome comes back wrapped in
        /// OperationResult&lt;bool&gt;.
        /// </summary>
        Task<OperationResult<bool>> PostIssuesToOrgServer(IExceptionAnalytics exceptionAnalytics, object syncEngine, CancellationToken token);
        string PriceLevelHeaderText { get; set; }
        string PriceLevelText { get; set; }
        bool ProductCodeValidation { get; set; }
        string ProductSerachTemplateName { get; set; }
        /// <summary>
        /// Answers true or false for one CustomerRegType, the same enum that DefaultCustomerRegType
        /// holds.
        /// </summary>
        bool RegTypeConfigurations(CustomerRegType regType);
        bool RestrictDeliveryTypeInLoadSo { get; set; }
        bool RightToLeftNumpadOption { get; set; }
        bool SalesActAsOrder { get; set; }
        bool SerialNoPostRequired { get; set; }
        bool ShowAlertForLineItemPriceLevel { get; set; }
        bool ShowBackButton { get; set; }
        bool ShowBaseProductDetails { get; set; }
        bool ShowBillRemarkOption { get; set; }
        bool ShowCashInSession { get; set; }
        bool ShowCurrentPlan { get; set; }
        bool ShowDeliveryAddress { get; set; }
        bool ShowDeliveryDate { get; set; }
        bool ShowDeliveryTime { get; set; }
        bool ShowEnableLANOption { get; set; }
        bool ShowExportOptions { get; set; }
        bool ShowFavoriteOption { get; set; }
        bool ShowInvoiceNoWithPrefix { get; set; }
        bool ShowItemWisePriceLevel { get; set; }
        bool ShowKeepExistingForPriceLevel { get; set; }
        bool ShowManufacterBatchInSku { get; set; }
        bool ShowOtherCharges { get; set; }
        bool ShowProductRemarkOption { get; set; }
        /// <summary>
        /// SalesCartReturnView checks this when built; when true it adds the rateHistory and
        /// allCustomerRateHistory shortcut words to its list before the bindings are made.
        /// </summary>
        bool ShowRateHistoryShortcut { get; set; }
        bool ShowRefundsInSession { get; set; }
        bool ShowRemarkInCashIn { get; set; }
        bool ShowSalesMan { get; set; }
        bool ShowSalesManTab { get; set; }
        bool ShowSessionClosure { get; set; }
        bool ShowTargetPrinting { get; set; }
        bool SubTotalFromFormula { get; set; }
        bool ThirdPartyLoginAccess { get; set; }
        bool ToAllowBothPriceEditAndPriceList { get; set; }
        bool ToShowCustomerIdRepresentation { get; set; }
        /// <summary>
        /// Paired with MobileNumberRegex: one gives a length as an int, the other a pattern as
        /// text, so a check can use either one or both.
        /// </summary>
        int ValidMobileNumberLength { get; set; }
        /// <summary>
        /// The only member with no setter; callers can read this text but cannot assign it through
        /// the interface.
        /// </summary>
        string CustomerIdUi { get; }
    }
}
