/*
 * Contract for a business vertical on the sale screen. Boolean and string properties switch its
 * features on or off, and hook methods let it shape repositories, smart search, cart segments,
 * holds, barcode search and customer checks. Every hook except SetSalesCartContentView, GetViews,
 * PreCustomerAddValidations and SyncMetaCustomization returns an OperationResult, and all but
 * those four take a CancellationToken. Products, items and the sync engine are passed as object,
 * so an implementation must know their concrete types to use them.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IVerticalSpecfications
    {
        string AddCustomerExtensionName { get; set; }

        bool IsAvailableHoldBill { get; set; }

        bool ShowExpiryInBatchLOV { get; set; }

        bool IsDeliveryChargeOption { get; set; }

        bool IsAdvanceChargeOption { get; set; }

        bool IsVolumetric { get; set; }

        bool ShowAliasInLOV { get; set; }

        bool IsAvailableJobOrderOption { get; set; }

        bool IsCommonSalesOrderProcess { get; set; }

        bool IsItemFavouritesNeeded { get; set; }

        bool IsUniuePieseDiscountAmountOffer { get; set; }

        bool ReverseSchemeAndSpecialDiscountCalculation { get; set; }

        bool IsBulkOrderEnabled { get; set; }

        bool HasSessionRequired { get; set; }

        bool ShowCustomerFacingDisplay { get; set; }

        bool ConsiderBoxAsCarton { get; set; }

        bool DisplayCustomerRepAreaInLov { get; set; }

        string GobillLogoPath { get; set; }

        bool IsReverseManageCartOrder { get; set; }

        bool IsShowUpsale { get; set; }

        bool ShowOrderTypeInReprint { get; set; }

        bool IsCustomerCreditInfosNeeded { get; set; }

        /// <summary>
        /// Set this property from vertical Specification to support home delivery option
        /// </summary>
        bool DeliveryOptionSupport { get; set; }

        bool ShowVariants { get; set; }

        bool IsRestaurantVertical { get; set; }

        bool IsAddSalesOrderOptionRequired { get; set; }

        /// <summary>
        /// Callers that omit isSalesPage pass false. The default is fixed at each call site, so
        /// changing it here does not affect callers that are already compiled.
        /// </summary>
        string SetSalesCartContentView(bool isSalesPage = false);

        /// <summary>
        /// Both repository factories run synchronously and return the created repository as an
        /// untyped object inside the result.
        /// </summary>
        OperationResult<object> CreateVerticalProductRepository(CancellationToken token);

        OperationResult<object> CreateVerticalSaleRepository(CancellationToken token);

        Task<OperationResult<object>> OnPerformSaleBuilderCustomization(CancellationToken token);

        Task<OperationResult<List<SmartSearch>>> OnSearchTagValues(CancellationToken token);

        /// <summary>
        /// Takes the typed text and the smart search tag name, and returns a non-generic
        /// IEnumerable, so callers get each item as object.
        /// </summary>
        Task<OperationResult<IEnumerable>> OnSearchDatabaseCollection(string searchText, string tagName, object syncEngine, CancellationToken token);

        Task<OperationResult<Dictionary<string, string>>> OnSearchValueCollection(SmartSearch currentsmartSearch, object item, object syncEngine, CancellationToken token);

        Task<OperationResult<SmartSearch>> OnDefaultSmartSearch(object products, CartSegment cartSegment, List<SmartSearch> smartSearchs, CancellationToken token);

        /// <summary>
        /// Both validation hooks report pass or fail as a bool result for a cart segment: one
        /// before pushing products, one before binding a single product.
        /// </summary>
        Task<OperationResult<bool>> OnPreSalesPushValidations(object products, CartSegment cartSegment, CancellationToken token);
        Task<OperationResult<bool>> OnProductCartBindValidations(object product, CartSegment cartSegment, CancellationToken token);
        Task<OperationResult<Dictionary<string, object>>> OnCartSegementCollection(Dictionary<string, object> groupItems, object item, CancellationToken token);
        Task<OperationResult<Dictionary<SmartSearch, object>>> OnBindDefaultCartSegement(List<SmartSearch> smartSearches, object item, object syncEngine, CancellationToken token);

        Task<OperationResult<SmartSearch>> OnSubSmartSearch(object item, CancellationToken token);

        Task<OperationResult<string>> GetSaleCartName(CancellationToken token);

        /// <summary>
        /// OnCreateVerticalHold turns a dictionary of vertical items into hold records under
        /// holdId. OnCreateVerticalObjects takes such records and an engine back to a dictionary,
        /// so their types form a round trip.
        /// </summary>
        Task<OperationResult<List<IVerticlHoldObjetcts>>> OnCreateVerticalHold(Dictionary<string, object> verticalItem, string holdId, CancellationToken token);

        Task<OperationResult<Dictionary<string, object>>> OnCreateVerticalObjects(IList<IVerticlHoldObjetcts> verticlHolds, object engine, CancellationToken token);

        Task<OperationResult<bool>> IsCreateVerticalItem(string tagName, CancellationToken token);

        Task<OperationResult<string>> GetVerticalItemName(CancellationToken token);

        Task<OperationResult<string>> GetNoRecordValue(string tagName, CancellationToken token);

        Task<OperationResult<bool>> IsRemoveVerticalItem(CartSegment cartSegment, CancellationToken token);

        /// <summary>
        /// Unlike most hooks, GetCartType is synchronous.
        /// </summary>
        OperationResult<CartType> GetCartType(CancellationToken token);

        Task<OperationResult<bool>> ToOpenPrescriptionMode(object product, CancellationToken token);

        Task<OperationResult<object>> ProductCustomizationBasedOnSubProducts(object product, object syncEngine, CancellationToken token);

        Task<OperationResult<object>> GetSpecificTypeProducts(object syncEngine, CancellationToken token);

        Task<OperationResult<object>> PerformVerticalSpecificBarcodeSearch(string searchKey, string searchTagName, object cartSegment, CancellationToken token);

        Task<OperationResult<SmartSearch>> GetDefalultTagValue(CancellationToken token);
        /// <summary>
        /// Reports the check as a bool and returns its message through an out parameter, which C#
        /// requires each implementation to assign before it returns.
        /// </summary>
        bool PreCustomerAddValidations(ICustomer customer, out string validationMessage);
        IEnumerable<View> GetViews();
        void SyncMetaCustomization(object syncMeta);

    }
}
