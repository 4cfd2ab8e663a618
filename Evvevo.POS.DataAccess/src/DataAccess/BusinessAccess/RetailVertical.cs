namespace Evvevo.POS.DataAccess.BusinessAccess
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Interfaces;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;

    /// <summary>
    /// Defines the RetailVertical type.
    /// </summary>
    public class RetailVertical : IVerticalSpecfications
    {
        /// <summary>
        /// Gets or sets AddCustomerExtensionName.
        /// </summary>
        public string AddCustomerExtensionName { get; set; } = "Default";

        /// <summary>
        /// Gets or sets ShowExpiryInBatchLOV.
        /// </summary>
        public bool ShowExpiryInBatchLOV { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsAvailableHoldBill.
        /// </summary>
        public bool IsAvailableHoldBill { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether IsDeliveryChargeOption.
        /// </summary>
        public bool IsDeliveryChargeOption { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsUniuePieseDiscountAmountOffer.
        /// True - DiscountAmount Applied on PieseCount
        /// False -  DiscountAmount Applied on Lineitems
        /// </summary>
        public bool IsUniuePieseDiscountAmountOffer { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether IsAdvanceChargeOption.
        /// </summary>
        public bool IsAdvanceChargeOption { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsVolumetric.
        /// </summary>
        public bool IsVolumetric { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether HasSessionRequired.
        /// </summary>
        public bool HasSessionRequired { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether IsAvailableJobOrderOption.
        /// </summary>
        public bool IsAvailableJobOrderOption { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsCommonSalesOrderProcess.
        /// </summary>
        public bool IsCommonSalesOrderProcess { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether ShowAliasInLOV.
        /// </summary>
        public bool ShowAliasInLOV { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether ReverseSchemeAndSpecialDiscountCalculation.
        /// If this flag is set to false, the discounts will be applied parallely.
        /// </summary>
        public bool ReverseSchemeAndSpecialDiscountCalculation { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether IsBulkOrderEnabled.
        /// </summary>
        public bool IsBulkOrderEnabled { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether ShowCustomerFacingDisplay.
        /// </summary>
        public bool ShowCustomerFacingDisplay { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether ConsiderBoxAsCarton.
        /// </summary>
        public bool ConsiderBoxAsCarton { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether DisplayCustomerRepAreaInLov.
        /// </summary>
        public bool DisplayCustomerRepAreaInLov { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether DeliveryOptionSupport.
        /// </summary>
        public bool DeliveryOptionSupport { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether GobillLogo.
        /// </summary>
        public string GobillLogoPath { get; set; } = "/Images/RetailEasyGobillLogo.png";

        /// <summary>
        /// Gets or sets a value indicating whether IsShowUpsale.
        /// </summary>
        public bool IsShowUpsale { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether IsReverseManageCartOrder.
        /// </summary>
        public bool IsReverseManageCartOrder { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsItemFavouritesNeeded.
        /// </summary>
        public bool IsItemFavouritesNeeded { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether ShowOrderTypeInReprint.
        /// </summary>
        public bool ShowOrderTypeInReprint { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsCustomerCreditInfosNeeded.
        /// </summary>
        public bool IsCustomerCreditInfosNeeded { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether IsAddSalesOrderOptionRequired.
        /// </summary>
        public bool IsAddSalesOrderOptionRequired { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether ShowVariants.
        /// </summary>
        public bool ShowVariants { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsRestaurantVertical.
        /// </summary>
        public bool IsRestaurantVertical { get; set; } = false;

        /// <summary>
        /// Task for perform the Sale Cart  Content View Name.
        /// </summary>
        /// <param name="isSalesPage">called from salespage.</param>
        /// <returns>returns sales cart content view name.</returns>
        public string SetSalesCartContentView(bool isSalesPage = false)
        {
            // The touch layouts apply only when the caller marks this as the sales page. Touch
            // mode on any other page falls through to the standard layouts. In both cases Compact
            // density picks the Compact variant of the chosen layout.
            if (ConfigFileResolver.ConfigInfo.View == View.Touch && isSalesPage)
            {
                if (ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Compact)
                {
                    return "Evvevo.POS.Platform.Sales.View.RetailTouchViewCompact";
                }

                return "Evvevo.POS.Platform.Sales.View.RetailTouchView";
            }

            if (ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Compact)
            {
                return "Evvevo.POS.Platform.Sales.View.RetailStandardViewCompact";
            }

            return "Evvevo.POS.Platform.Sales.View.RetailStandardView";
        }

        /// <summary>
        /// Performs vertical specific sale processes.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Operation result.</returns>
        public async Task<OperationResult<object>> OnPerformSaleBuilderCustomization(CancellationToken token)
        {
            // Retail adds no sale builder step. The task completes with a null OperationResult
            // rather than an empty one, so callers must null-check the result object itself.
            return null;
        }

        /// <summary>
        /// Task for Get Smart Search Tag Values .
        /// </summary>
        /// <param name="token">token.</param>
        /// <returns>Returns List SmartSearch.</returns>
        public async Task<OperationResult<List<SmartSearch>>> OnSearchTagValues(CancellationToken token)
        {
            // Same null convention: retail supplies no smart search tag values.
            return null;
        }

        /// <summary>
        /// Task for Get Database Collection values.
        /// </summary>
        /// <param name="searchText">Need to pass searchText.</param>
        /// <param name="tagName">Need to pass tagName.</param>
        /// <param name="syncEngine">Need to pass syncEngine.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns IEnumerable Values.</returns>
        public async Task<OperationResult<IEnumerable>> OnSearchDatabaseCollection(string searchText, string tagName, object syncEngine, CancellationToken token)
        {
            // Retail has no database collection search, so the result is null.
            return null;
        }

        /// <summary>
        /// Task for Get Database Dictionary Values.
        /// </summary>
        /// <param name="currentsmartSearch">Need to Pass currentsmartSearch.</param>
        /// <param name="item">Need to Pass item.</param>
        /// <param name="syncEngine">Need to Pass syncEngine.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns Dictionary List.</returns>
        public async Task<OperationResult<Dictionary<string, string>>> OnSearchValueCollection(SmartSearch currentsmartSearch, object item, object syncEngine, CancellationToken token)
        {
            // Retail has no value collection lookup, so the result is null.
            return null;
        }

        /// <summary>
        /// Task for checking SmartSearch is empty or not.
        /// </summary>
        /// <param name="products">Need to pass products.</param>
        /// <param name="cartSegment">Need to pass cartSegment.</param>
        /// <param name="smartSearchs">Need to pass smartSearchs.</param>
        /// <param name="token">.</param>
        /// <returns>Returns Flag for Smart Search.</returns>
        public async Task<OperationResult<SmartSearch>> OnDefaultSmartSearch(object products, CartSegment cartSegment, List<SmartSearch> smartSearchs, CancellationToken token)
        {
            // Retail picks no default smart search, so the result is null.
            return null;
        }

        /// <summary>
        /// Task for clearing CartSegement Collection.
        /// </summary>
        /// <param name="groupItems">Need to pass the groupItems.</param>
        /// <param name="item">Need to pass the item.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns CartSegement Collection.</returns>
        public async Task<OperationResult<Dictionary<string, object>>> OnCartSegementCollection(Dictionary<string, object> groupItems, object item, CancellationToken token)
        {
            // Retail leaves cart segment collections alone, so the result is null.
            return null;
        }

        /// <summary>
        /// Task for binding default cartSegment.
        /// </summary>
        /// <param name="smartSearches">Need to pass the smartSearches.</param>
        /// <param name="item">Need to pass the item.</param>
        /// <param name="syncEngine">Need to pass the syncEngine.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns Dictionary Values.</returns>
        public async Task<OperationResult<Dictionary<SmartSearch, object>>> OnBindDefaultCartSegement(List<SmartSearch> smartSearches, object item, object syncEngine, CancellationToken token)
        {
            // Retail binds no default cart segment, so the result is null.
            return null;
        }

        /// <summary>
        /// Task for BackOrder Stock Check.
        /// </summary>
        /// <param name="products">Need to pass products.</param>
        /// <param name="cartSegment">Need to pass cartSegment.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns True or False.</returns>
        public async Task<OperationResult<bool>> OnPreSalesPushValidations(object products, CartSegment cartSegment, CancellationToken token)
        {
            // Retail never blocks a sale push, so validation always passes.
            return new OperationResult<bool> { Result = true };
        }

        /// <summary>
        /// Task for checking Id set for SubSmart Search.
        /// </summary>
        /// <param name="item">Need to Pass Item.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns Sub SmartSearch.</returns>
        public async Task<OperationResult<SmartSearch>> OnSubSmartSearch(object item, CancellationToken token)
        {
            // Retail has no sub smart search, so the result is null.
            return null;
        }

        /// <summary>
        /// Task for Get Currnt Cart name.
        /// </summary>
        /// <param name="token">token.</param>
        /// <returns>Returns String - cart name.</returns>
        public async Task<OperationResult<string>> GetSaleCartName(CancellationToken token)
        {
            // For retail the cart name is always "Default".
            return new OperationResult<string> { Result = "Default" };
        }

        /// <summary>
        /// Task for Check Product Cart bind Validations.
        /// </summary>
        /// <param name="product">Need to Pass product.</param>
        /// <param name="cartSegment">Need to Pass cartSegment.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns True or False.</returns>
        public async Task<OperationResult<bool>> OnProductCartBindValidations(object product, CartSegment cartSegment, CancellationToken token)
        {
            // Every product may be bound to the cart, and there is no retail-specific check.
            return new OperationResult<bool> { Result = true };
        }

        /// <summary>
        /// Task for clearing Vertical Hold.
        /// </summary>
        /// <param name="verticalItem">Need to Pass verticalItem.</param>
        /// <param name="holdId">Need to Pass holdId.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns VerticlHoldObjetcts.</returns>
        public Task<OperationResult<List<IVerticlHoldObjetcts>>> OnCreateVerticalHold(Dictionary<string, object> verticalItem, string holdId, CancellationToken token)
        {
            // This method is not async and returns an already completed task whose result is null.
            // Retail creates no vertical hold objects.
            return Task.FromResult<OperationResult<List<IVerticlHoldObjetcts>>>(null);
        }

        /// <summary>
        /// Task for write data to vertical Custom object.
        /// </summary>
        /// <param name="verticlHolds">Need to Pass verticlHolds.</param>
        /// <param name="engine">Need to pass engine.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns Dictionary Values.</returns>
        public Task<OperationResult<Dictionary<string, object>>> OnCreateVerticalObjects(IList<IVerticlHoldObjetcts> verticlHolds, object engine, CancellationToken token)
        {
            // Same completed-null pattern, so no vertical objects are written.
            return Task.FromResult<OperationResult<Dictionary<string, object>>>(null);
        }

        /// <summary>
        /// Task for checking whether create vertical Item.
        /// </summary>
        /// <param name="tagName">Need to Pass tagName.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns True or False.</returns>
        public Task<OperationResult<bool>> IsCreateVerticalItem(string tagName, CancellationToken token)
        {
            // The result is null, not false. A caller must null-check before reading Result.
            return Task.FromResult<OperationResult<bool>>(null);
        }

        /// <summary>
        /// Task for Get vertical item Name.
        /// </summary>
        /// <param name="token">token.</param>
        /// <returns>Return String Name.</returns>
        public Task<OperationResult<string>> GetVerticalItemName(CancellationToken token)
        {
            // Completed task with a null result, because retail has no vertical item name.
            return Task.FromResult<OperationResult<string>>(null);
        }

        /// <summary>
        /// Task for Get No Records.
        /// </summary>
        /// <param name="tagName">Need to Pass tagName.</param>
        /// <param name="token">token.</param>
        /// <returns>Return String Names.</returns>
        public Task<OperationResult<string>> GetNoRecordValue(string tagName, CancellationToken token)
        {
            // Completed task with a null result, so there is no retail-specific no-records text.
            return Task.FromResult<OperationResult<string>>(null);
        }

        /// <summary>
        /// Task for Remove vertical Item.
        /// </summary>
        /// <param name="cartSegment">Need to Pass cartSegment.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns True or False.</returns>
        public async Task<OperationResult<bool>> IsRemoveVerticalItem(CartSegment cartSegment, CancellationToken token)
        {
            // Retail items are never flagged for vertical removal.
            return new OperationResult<bool> { Result = false };
        }

        /// <summary>
        /// Task to open OpenPrescription Mode.
        /// </summary>
        /// <param name="product">Need to Pass the Product.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns True or False.</returns>
        public async Task<OperationResult<bool>> ToOpenPrescriptionMode(object product, CancellationToken token)
        {
            // Retail never opens prescription mode.
            return new OperationResult<bool> { Result = false };
        }

        /// <summary>
        /// Task for checking  Customization BasedOn SubProducts.
        /// </summary>
        /// <param name="product">Need to Pass Product.</param>
        /// <param name="syncEngine">Need to Pass syncEngine.</param>
        /// <param name="token">token.</param>
        /// <returns> Returns Products1.</returns>
        public async Task<OperationResult<object>> ProductCustomizationBasedOnSubProducts(object product, object syncEngine, CancellationToken token)
        {
            // The same product instance is handed back unchanged, with no sub-product
            // customization.
            return new OperationResult<object> { Result = product };
        }

        /// <summary>
        /// Get Cart Type whethe it is restaurant vertical or else retail.
        /// </summary>
        /// <param name="token">token.</param>
        /// <returns>Returns PosSettings.</returns>
        public OperationResult<CartType> GetCartType(CancellationToken token)
        {
            // Retail always uses the Invoice cart type.
            return new OperationResult<CartType> { Result = CartType.Invoice };
        }

        /// <summary>
        /// Create vertical Product Repository.
        /// </summary>
        /// <param name="token">token.</param>
        /// <returns>Returns ProductRepositry.</returns>
        public OperationResult<object> CreateVerticalProductRepository(CancellationToken token)
        {
            // Each call creates a new repository, so instances are not shared between callers.
            return new OperationResult<object> { Result = new ProductRepositry() };
        }

        /// <summary>
        /// Task perform specific Types Products.
        /// </summary>
        /// <param name="syncEngine">syncEngine.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns Types Products.</returns>
        public Task<OperationResult<object>> GetSpecificTypeProducts(object syncEngine, CancellationToken token)
        {
            // Completed task with a null result, because retail has no specific-type product list.
            return Task.FromResult<OperationResult<object>>(null);
        }

        /// <summary>
        /// Task perform specificBarcodeSearch.
        /// </summary>
        /// <param name="searchKey">Need to Pass searchKey.</param>
        /// <param name="searchTagName">Need to Pass searchTagName.</param>
        /// <param name="cartSegment">Need to Pass cartSegment.</param>
        /// <param name="token">token.</param>
        /// <returns>Returns specificBarcodeSearch.</returns>
        public Task<OperationResult<object>> PerformVerticalSpecificBarcodeSearch(string searchKey, string searchTagName, object cartSegment, CancellationToken token)
        {
            // Completed task with a null result, so retail adds no barcode search of its own.
            return Task.FromResult<OperationResult<object>>(null);
        }

        /// <summary>
        /// Task for setting default tag value.
        /// </summary>
        /// <param name="token">token.</param>
        /// <returns>Returns Default Tag Value.</returns>
        public async Task<OperationResult<SmartSearch>> GetDefalultTagValue(CancellationToken token)
        {
            // Retail sets no default tag, so the result is null.
            return null;
        }

        /// <summary>
        /// Task  Perform Pre Customer Add Validations.
        /// </summary>
        /// <param name="customer">Need to Pass customer.</param>
        /// <param name="validationMessage">Need to pass validationMessage.</param>
        /// <returns>Returns True or False.</returns>
        public bool PreCustomerAddValidations(ICustomer customer, out string validationMessage)
        {
            // Every customer passes, and the message is always empty.
            validationMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Task for Get the view settings of specific vertical.
        /// </summary>
        /// <returns>Returns IEnumerable view.</returns>
        public IEnumerable<View> GetViews()
        {
            // Retail exposes every view in ViewSettings with no filtering.
            return ViewSettings.Values;
        }

        /// <summary>
        /// Task for sync MetaCustomization.
        /// </summary>
        /// <param name="syncMeta">syncMeta.</param>
        public void SyncMetaCustomization(object syncMeta)
        {
        }

        /// <summary>
        /// Task for create vertical sales repostry.
        /// </summary>
        /// <param name="token">token.</param>
        /// <returns>Returns sales operations result.</returns>
        public OperationResult<object> CreateVerticalSaleRepository(CancellationToken token)
        {
            // Like the product repository, this creates a new sale repository on every call.
            return new OperationResult<object> { Result = new SaleRepositry() };
        }
    }
}
