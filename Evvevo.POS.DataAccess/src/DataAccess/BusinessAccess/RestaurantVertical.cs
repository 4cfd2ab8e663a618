/*
 * Supplies the restaurant behaviour for the sale screen through the IVerticalSpecfications hooks,
 * mostly by opting out. Many of the async hooks resolve to a null OperationResult, the validation
 * hooks accept everything, removal and prescription checks answer false, and product customization
 * hands the product back untouched. The concrete choices it does make are the cart name, the sales
 * cart view type name, the view list taken from ViewSettings, and fresh sale and product
 * repositories created per call. VerticalCreator returns this class for the Restaurant vertical id
 * only when the current base product has IsRestaurantVerticalAvailable set.
 */
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using Evvevo.POS.Platform.SyncEngine.Client;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Evvevo.POS.Core.Domain.Interfaces;
    using Evvevo.POS.Core.Exceptions;

    /// <summary>
    /// Restaurant vertical specification to customize .
    /// </summary>
    public class RestaurantVertical : IVerticalSpecfications
    {
        /// <inheritdoc/>
        public async Task<OperationResult<object>> OnPerformSaleBuilderCustomization(CancellationToken token)
        {
            // An async method with no await returns an already completed, non-null Task whose
            // result is null, so callers must null-check the OperationResult itself before reading
            // HasError or Result; the same holds for every hook here that returns null.
            return null;
        }

        /// <inheritdoc/>
        public async Task<OperationResult<List<SmartSearch>>> OnSearchTagValues(CancellationToken token)
        {
            // No search tags are supplied; the result is null, not an empty list.
            return null;
        }

        /// <inheritdoc/>
        public async Task<OperationResult<IEnumerable>> OnSearchDatabaseCollection(string searchText, string tagName, object syncEngine, CancellationToken token)
        {
            // The search text, tag and sync engine are ignored; no database collection is
            // searched.
            return null;
        }

        /// <inheritdoc/>
        public async Task<OperationResult<Dictionary<string, string>>> OnSearchValueCollection(SmartSearch currentsmartSearch, object item, object syncEngine, CancellationToken token)
        {
            // No value collection is built for the current smart search or item; the result is
            // null.
            return null;
        }

        /// <inheritdoc/>
        public async Task<OperationResult<SmartSearch>> OnDefaultSmartSearch(object products, CartSegment cartSegment, List<SmartSearch> smartSearchs, CancellationToken token)
        {
            // No default smart search is chosen; the result is null whatever products or cart
            // segment are passed in.
            return null;
        }

        /// <inheritdoc/>
        public async Task<OperationResult<Dictionary<string, object>>> OnCartSegementCollection(Dictionary<string, object> groupItems, object item, CancellationToken token)
        {
            // Group items are not arranged into cart segments; the result is null.
            return null;
        }

        /// <inheritdoc/>
        public async Task<OperationResult<Dictionary<SmartSearch, object>>> OnBindDefaultCartSegement(List<SmartSearch> smartSearches, object item, object syncEngine, CancellationToken token)
        {
            // Cart segments get no default binding; the result is null.
            return null;
        }

        /// <inheritdoc/>
        public async Task<OperationResult<bool>> OnPreSalesPushValidations(object products, CartSegment cartSegment, CancellationToken token)
        {
             // Accepts every push before sales without looking at the products or cart segment, so
             // nothing restaurant-specific blocks posting a sale.
             return new OperationResult<bool> { Result = true };
        }

        /// <inheritdoc/>
        public async Task<OperationResult<SmartSearch>> OnSubSmartSearch(object item, CancellationToken token)
        {
            return null;
        }

        /// <inheritdoc/>
        public async Task<OperationResult<string>> GetSaleCartName(CancellationToken token)
        {
            // The cart name is a fixed string, the same on every call.
            return new OperationResult<string> { Result = "Restaurant" };
        }

        /// <inheritdoc/>
        public async Task<OperationResult<bool>> OnProductCartBindValidations(object product, CartSegment cartSegment, CancellationToken token)
        {
            // Every product binds to the cart, the same unconditional pass as the pre-push
            // validation.
            return new OperationResult<bool> { Result = true };
        }

        /// <inheritdoc/>
        public Task<OperationResult<List<IVerticlHoldObjetcts>>> OnCreateVerticalHold(Dictionary<string, object> verticalItem, string holdId, CancellationToken token)
        {
            // Without async, the null result is wrapped with Task.FromResult so the caller still
            // awaits a non-null Task; the OperationResult inside is null, as with the async hooks.
            return Task.FromResult<OperationResult<List<IVerticlHoldObjetcts>>>(null);
        }

        /// <inheritdoc/>
        public Task<OperationResult<Dictionary<string, object>>> OnCreateVerticalObjects(IList<IVerticlHoldObjetcts> verticlHolds, object engine, CancellationToken token)
        {
            return Task.FromResult<OperationResult<Dictionary<string, object>>>(null);
        }

        /// <inheritdoc/>
        public Task<OperationResult<bool>> IsCreateVerticalItem(string tagName, CancellationToken token)
        {
            // The OperationResult itself is null, not a Result of false, for any tagName.
            return Task.FromResult<OperationResult<bool>>(null);
        }

        /// <inheritdoc/>
        public Task<OperationResult<string>> GetVerticalItemName(CancellationToken token)
        {
            // No vertical item name is supplied.
            return Task.FromResult<OperationResult<string>>(null);
        }

        /// <inheritdoc/>
        public Task<OperationResult<string>> GetNoRecordValue(string tagName, CancellationToken token)
        {
            return Task.FromResult<OperationResult<string>>(null);
        }

        /// <inheritdoc/>
        public async Task<OperationResult<bool>> IsRemoveVerticalItem(CartSegment cartSegment, CancellationToken token)
        {
            // Vertical items are never removed, for any cart segment.
            return new OperationResult<bool> { Result = false };
        }

        /// <inheritdoc/>
        public async Task<OperationResult<bool>> ToOpenPrescriptionMode(object product, CancellationToken token)
        {
            // Prescription mode never opens for a restaurant product.
            return new OperationResult<bool> { Result = false };
        }

        /// <inheritdoc/>
        public async Task<OperationResult<object>> ProductCustomizationBasedOnSubProducts(object product, object syncEngine, CancellationToken token)
        {
            // The same product object comes back as Result; the sync engine is not used.
            return new OperationResult<object> { Result = product };
        }

        ///<inheritdoc/>
        public OperationResult<CartType> GetCartType(CancellationToken token)
        {
            // CartType.Invoice marks that this vertical uses no special cart type.
            return new OperationResult<CartType> { Result = CartType.Invoice };
        }

        ///<inheritdoc/>
        public Task<OperationResult<object>> GetSpecificTypeProducts(object syncEngine, CancellationToken token)
        {
            // No vertical-specific product set is loaded; the sync engine is ignored.
            return Task.FromResult<OperationResult<object>>(null);
        }

        /// <summary>
        /// To perform vertical specific barcode search.
        /// </summary>
        /// <param name="searchKey">Search Key.</param>
        /// <param name="searchTagName">Search of type.</param>
        /// <param name="cartSegment">Cart segment.</param>
        /// <param name="token">To cancel.</param>
        /// <returns> OperationResult.</returns>
        public Task<OperationResult<object>> PerformVerticalSpecificBarcodeSearch(string searchKey, string searchTagName, object cartSegment, CancellationToken token)
        {
            // Barcode lookups get no vertical-specific handling; the OperationResult is null for
            // any key.
            return Task.FromResult<OperationResult<object>>(null);
        }

        /// <inheritdoc/>
        public async Task<OperationResult<SmartSearch>> GetDefalultTagValue(CancellationToken token)
        {
            // No default tag value is set.
            return null;
        }

        /// <inheritdoc/>
        public IEnumerable<View> GetViews()
        {
            // Hands back the values held in ViewSettings without any restaurant filtering.
            return ViewSettings.Values;
        }

        /// <inheritdoc/>
        public dynamic View { get; set; }

        /// <inheritdoc/>
        public void SyncMetaCustomization(object syncMeta)
        {
        }

        /// <inheritdoc/>
        public string AddCustomerExtensionName { get; set; } = "Default";

        /// <inheritdoc/>
        public bool ShowExpiryInBatchLOV { get; set; } = false;

        /// <summary>
        /// Set sale cart content view.
        /// </summary>
        /// <param name="isSalesPage">Is sales page.</param>
        /// <returns>Returns view.</returns>
        public string SetSalesCartContentView(bool isSalesPage = false)
        {
            // The view is named by its full type name as a string, and isSalesPage is ignored, so
            // every caller gets the same restaurant cart view.
            return "Evvevo.POS.Platform.Sales.View.SalesCart.RestaurantStandardView";
        }

        /// <inheritdoc/>
        public bool IsAvailableHoldBill { get; set; } = true;

        /// <inheritdoc/>
        public OperationResult<object> CreateVerticalSaleRepository(CancellationToken token)
        {
            // A new sale repository is created on each call and returned as object, so callers
            // cast it to the type they expect.
            return new OperationResult<object> { Result = new RestaurantSaleRepositry() };
        }

        /// <inheritdoc/>
        public OperationResult<object> CreateVerticalProductRepository(CancellationToken token)
        {
            // Products use the general ProductRepositry rather than a restaurant-specific one,
            // also created fresh per call.
            return new OperationResult<object> { Result = new ProductRepositry() };
        }

        /// <inheritdoc/>
        public bool PreCustomerAddValidations(ICustomer customer, out string validationMessage)
        {
            // The out message must be assigned before returning; an empty message with true lets
            // every customer pass.
            validationMessage = string.Empty;
            return true;
        }

        /// <inheritdoc/>
        public bool IsDeliveryChargeOption { get; set; } = false;

        /// <inheritdoc/>
        public bool IsUniuePieseDiscountAmountOffer { get; set; } = true;

        /// <inheritdoc/>
        public bool IsAdvanceChargeOption { get; set; } = false;

        /// <inheritdoc/>
        public bool IsVolumetric { get; set; } = false;

        /// <inheritdoc/>
        public bool HasSessionRequired { get; set; } = true;

        /// <inheritdoc/>
        public bool IsAvailableJobOrderOption { get; set; } = false;

        /// <inheritdoc/>
        public bool IsCommonSalesOrderProcess { get; set; } = true;

        /// <inheritdoc/>
        public bool ShowAliasInLOV { get; set; } = false;
        
        /// <inheritdoc/>
        public bool SupportOfferOnSaleOrder { get; set; } = false;

        /// <inheritdoc/>
        public bool ReverseSchemeAndSpecialDiscountCalculation { get; set; } = true;

        /// <inheritdoc/>
        public bool IsBulkOrderEnabled { get; set; } = false;

        /// <summary>
        /// Starts as true; like the other flags here it can be overwritten through its public
        /// setter.
        /// </summary>
        public bool ShowCustomerFacingDisplay { get; set; } = true;

        public bool ConsiderBoxAsCarton { get; set; } = false;

        public bool DisplayCustomerRepAreaInLov { get; set; } = false;

        /// <summary>
        /// Relative image path written with forward slashes.
        /// </summary>
        public string GobillLogoPath { get; set; } = "/Images/ServeEasyGobillLogo.png";

        public bool DeliveryOptionSupport { get; set; } = true;

        public bool IsReverseManageCartOrder { get; set; } = true;

        public bool IsShowUpsale { get; set; } = false;

        public bool IsItemFavouritesNeeded { get; set; } = false;

        public bool ShowOrderTypeInReprint { get; set; } = true;

        public bool IsCustomerCreditInfosNeeded { get; set; } = false;

        public bool IsAddSalesOrderOptionRequired { get; set; } = false;

        public bool ShowVariants { get; set; } = true;

        /// <summary>
        /// To set Restaurant vertical property.
        /// </summary>
        public bool IsRestaurantVertical { get; set; } = true;
    }
}
