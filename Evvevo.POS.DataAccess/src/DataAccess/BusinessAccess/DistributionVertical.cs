/*
 * Implements IVerticalSpecfications with fixed answers: tokens and inputs are ignored, validations
 * pass, the cart type is invoice, and repositories are created fresh on each call. Most
 * customization hooks resolve to a null OperationResult; the populated one is OnSearchTagValues,
 * which returns a single Customer search entry. The settable properties hold per-instance flags
 * with the defaults shown. PreCustomerAddValidations is virtual, so PharmaDistributionVertical can
 * add its own checks before deferring here.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using System.Threading;
using System.Collections;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core;
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// There is no constructor and no field beyond the auto-properties, so a new instance is ready
    /// to use at once and shares nothing with other instances.
    /// </summary>
    public class DistributionVertical : IVerticalSpecfications
    {
        /// <summary>
        /// Only a synchronous form of this member exists here, so an interface call and a direct
        /// call reach the same code, and each gets a new ProductRepositry.
        /// </summary>
        public OperationResult<object> CreateVerticalProductRepository(CancellationToken token)
        {
            return new OperationResult<object>() { Result = new ProductRepositry() };
        }

        /// <summary>
        /// Same view name as DefaultDistributionVertical; isSalesPage is ignored.
        /// </summary>
        public string SetSalesCartContentView(bool isSalesPage = false)
        {
            return "Evvevo.POS.Platform.Sales.View.DmsStandardView";
        }

        public OperationResult<CartType> GetCartType(CancellationToken token)
        {
            return new OperationResult<CartType>() { Result = CartType.Invoice };
        }

        public async Task<OperationResult<SmartSearch>> GetDefalultTagValue(CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// Virtual, so a subclass can run extra checks and then call base. Here the message is set
        /// to empty and true is returned, which an override can pass through as its success
        /// outcome.
        /// </summary>
        public virtual bool PreCustomerAddValidations(ICustomer customer, out string validationMessage)
        {
            validationMessage = string.Empty;

            return true;
        }

        public Task<OperationResult<string>> GetNoRecordValue(string tagName, CancellationToken token)
        {
            return Task.FromResult((OperationResult<string>)null);
        }

        /// <summary>
        /// "Default" here against "DMSDefault" in DefaultDistributionVertical, so anything
        /// comparing cart names can tell the two classes apart.
        /// </summary>
        public async Task<OperationResult<string>> GetSaleCartName(CancellationToken token)
        {
            return new OperationResult<string>() { Result = "Default" };
        }

        /// <summary>
        /// An async method returning null yields a completed task whose result is null, the same
        /// outcome the Task.FromResult(null) members give. Awaiting code must check for null before
        /// reading Result.
        /// </summary>
        public async Task<OperationResult<dynamic>> GetSpecificTypeProducts(dynamic syncEngine, CancellationToken token)
        {
            return null;
        }

        public Task<OperationResult<string>> GetVerticalItemName(CancellationToken token)
        {
            return Task.FromResult((OperationResult<string>)null);
        }

        /// <summary>
        /// Same static ViewSettings.Values as DefaultDistributionVertical, so both classes expose
        /// identical views.
        /// </summary>
        public IEnumerable<Evvevo.POS.Core.Settings.View> GetViews()
        {
            return ViewSettings.Values;
        }

        public Task<OperationResult<bool>> IsCreateVerticalItem(string tagName, CancellationToken token)
        {
            return Task.FromResult((OperationResult<bool>)null);
        }

        /// <summary>
        /// false: vertical items stay in the cart segment.
        /// </summary>
        public async Task<OperationResult<bool>> IsRemoveVerticalItem(CartSegment cartSegment, CancellationToken token)
        {
            return new OperationResult<bool>() { Result = false };
        }

        public async Task<OperationResult<Dictionary<SmartSearch, object>>> OnBindDefaultCartSegement(List<SmartSearch> smartSearches, dynamic item, dynamic syncEngine, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<Dictionary<string, object>>> OnCartSegementCollection(Dictionary<string, object> groupItems, dynamic item, CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// Creates no hold objects for holdId and reads nothing from verticalItem.
        /// </summary>
        public async Task<OperationResult<List<IVerticlHoldObjetcts>>> OnCreateVerticalHold(Dictionary<string, object> verticalItem, string holdId, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<Dictionary<string, object>>> OnCreateVerticalObjects(IList<IVerticlHoldObjetcts> verticlHolds, dynamic engine, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<SmartSearch>> OnDefaultSmartSearch(dynamic products, CartSegment cartSegment, List<SmartSearch> smartSearchs, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<object>> OnPerformSaleBuilderCustomization(CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// Passes every pre-push check without reading products or cartSegment; the cart-bind check
        /// below does the same.
        /// </summary>
        public async Task<OperationResult<bool>> OnPreSalesPushValidations(dynamic products, CartSegment cartSegment, CancellationToken token)
        {
            return new OperationResult<bool> { Result = true };
        }

        public async Task<OperationResult<bool>> OnProductCartBindValidations(dynamic product, CartSegment cartSegment, CancellationToken token)
        {
            return new OperationResult<bool>() { Result = true };
        }

        public async Task<OperationResult<IEnumerable>> OnSearchDatabaseCollection(string searchText, string tagName, dynamic syncEngine, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<List<SmartSearch>>> OnSearchTagValues(CancellationToken token)
        {
            OperationResult<List<SmartSearch>> operationResult = new OperationResult<List<SmartSearch>>();
            // A fresh list on each call holds one SmartSearch named "Customer", marked
            // IsVerticalBase and bound with BindView.Both. Callers can change the list without
            // affecting later calls.
            List<SmartSearch> smartSearches = new List<SmartSearch>() { new SmartSearch() { Name = "Customer", BindView = BindView.Both, IsVerticalBase = true } };

            operationResult.Result = smartSearches;

            return operationResult;
        }

        public async Task<OperationResult<Dictionary<string, string>>> OnSearchValueCollection(SmartSearch currentsmartSearch, dynamic item, dynamic syncEngine, CancellationToken token)
        {
            return null; 
        }

        public async Task<OperationResult<SmartSearch>> OnSubSmartSearch(dynamic item, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<dynamic>> PerformVerticalSpecificBarcodeSearch(string searchKey, string searchTagName, dynamic cartSegment, CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// Hands back the same product object as Result, unchanged, so the caller's reference and
        /// the returned one are identical.
        /// </summary>
        public async Task<OperationResult<dynamic>> ProductCustomizationBasedOnSubProducts(dynamic product, dynamic syncEngine, CancellationToken token)
        {
            return new OperationResult<dynamic>() { Result = product };
        }

        /// <summary>
        /// Leaves syncMeta as received.
        /// </summary>
        public void SyncMetaCustomization(dynamic syncMeta)
        {
        }

        /// <summary>
        /// Not virtual, and PharmaDistributionVertical keeps this false answer.
        /// </summary>
        public async Task<OperationResult<bool>> ToOpenPrescriptionMode(dynamic product, CancellationToken token)
        {
            return new OperationResult<bool>() { Result = false };
        }

        /// <summary>
        /// A new SaleRepositry on each call, built synchronously and owned by the caller.
        /// </summary>
        public OperationResult<object> CreateVerticalSaleRepository(CancellationToken token)
        {
            return new OperationResult<object>() { Result = new SaleRepositry() };
        }

        /// <summary>
        /// Instance auto-properties: a change made through one object stays with that object and
        /// does not reach other DistributionVertical or subclass instances.
        /// </summary>
        public string AddCustomerExtensionName { get; set; } = "Default";
        public bool ShowExpiryInBatchLOV { get; set; } = false;
        public bool IsUniuePieseDiscountAmountOffer { get; set; } = false;
        public bool IsAvailableHoldBill { get; set; } = true;
        public bool HasSessionRequired { get; set; } = false;
        /// <summary>
        /// Declared here but not in DefaultDistributionVertical.
        /// </summary>
        public bool IsAvailableDashboardOption { get; set; } = false;
        public bool IsDeliveryChargeOption { get; set; } = false;
        public bool IsAdvanceChargeOption { get; set; } = false;
        public bool IsVolumetric { get; set; } = false;
        /// <summary>
        /// false here, true in DefaultDistributionVertical.
        /// </summary>
        public bool ShowAliasInLOV { get; set; } = false;
        public bool IsAvailableJobOrderOption { get; set; } = false;

        public bool IsCommonSalesOrderProcess { get; set; } = true;

        public bool ReverseSchemeAndSpecialDiscountCalculation { get; set; } = false;

        public bool IsBulkOrderEnabled { get; set; } = true;

        public bool ShowCustomerFacingDisplay { get; set; } = false;

        public bool ConsiderBoxAsCarton { get; set; } = true;

        public bool DisplayCustomerRepAreaInLov { get; set; } = true;
        /// <summary>
        /// true here, false in DefaultDistributionVertical.
        /// </summary>
        public bool DeliveryOptionSupport { get; set; } = true;
        public string GobillLogoPath { get; set; } = "/Images/ManageEasyGobillLogo.png";
        public bool IsShowUpsale { get; set; } = true;
        public bool IsReverseManageCartOrder { get; set; } = false;
        public bool IsItemFavouritesNeeded { get; set; } = true;
        public bool ShowOrderTypeInReprint { get; set; } = false;
        public bool IsCustomerCreditInfosNeeded { get; set; } = true;
        public bool IsAddSalesOrderOptionRequired { get; set; } = true;
        public bool ShowVariants { get; set; } = false;
        public bool IsRestaurantVertical { get; set; } = false;
    }
}
