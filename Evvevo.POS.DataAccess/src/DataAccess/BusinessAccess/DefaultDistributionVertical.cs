/*
 * Answers every IVerticalSpecfications question with a fixed value. Each method ignores its
 * cancellation token and its other arguments, and returns a constant, a new repository, or null.
 * The methods share no state; the only state is the flag and string properties, which start at the
 * initializers shown and can be changed through their public setters. Members can be called in any
 * order, but a caller must allow for a null OperationResult from the many hooks that supply
 * nothing.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// Differs from DistributionVertical in the cart name, the empty tag search, ShowAliasInLOV and
    /// DeliveryOptionSupport. It also has no IsAvailableDashboardOption property.
    /// </summary>
    public class DefaultDistributionVertical : IVerticalSpecfications
    {
        /// <summary>
        /// isSalesPage is not read, so every caller gets the same fully qualified view name as
        /// plain text.
        /// </summary>
        public string SetSalesCartContentView(bool isSalesPage = false)
        {
            return "Evvevo.POS.Platform.Sales.View.DmsStandardView";
        }

        /// <summary>
        /// This hook and the others below that return null complete with a null OperationResult,
        /// not with one whose Result is null, so awaiting code must null-check before reading
        /// Result.
        /// </summary>
        public async Task<OperationResult<object>> OnPerformSaleBuilderCustomization(CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<List<SmartSearch>>> OnSearchTagValues(CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<IEnumerable>> OnSearchDatabaseCollection(string searchText, string tagName, dynamic syncEngine, CancellationToken token)
        {
            return null;

        }

        public async Task<OperationResult<Dictionary<string, string>>> OnSearchValueCollection(SmartSearch currentsmartSearch, dynamic item, dynamic syncEngine, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<SmartSearch>> OnDefaultSmartSearch(dynamic products, CartSegment cartSegment, List<SmartSearch> smartSearchs, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<Dictionary<string, Object>>> OnCartSegementCollection(Dictionary<string, Object> groupItems, dynamic item, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<Dictionary<SmartSearch, object>>> OnBindDefaultCartSegement(List<SmartSearch> smartSearches, dynamic item, dynamic syncEngine, CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// Passes every pre-push check: products and cartSegment are not inspected.
        /// </summary>
        public async Task<OperationResult<bool>> OnPreSalesPushValidations(dynamic products, CartSegment cartSegment, CancellationToken token)
        {
            return new OperationResult<bool> { Result = true };
        }

        public async Task<OperationResult<SmartSearch>> OnSubSmartSearch(dynamic item, CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// "DMSDefault" is not the "Default" that DistributionVertical returns, so code keyed on
        /// the cart name tells the two classes apart.
        /// </summary>
        public async Task<OperationResult<string>> GetSaleCartName(CancellationToken token)
        {
            return new OperationResult<string>() { Result = "DMSDefault" };
        }

        public async Task<OperationResult<bool>> OnProductCartBindValidations(dynamic product, CartSegment cartSegment, CancellationToken token)
        {
            return new OperationResult<bool>() { Result = true };
        }

        /// <summary>
        /// Task.FromResult gives callers the same null result as the async null-returning hooks,
        /// without an async state machine.
        /// </summary>
        public Task<OperationResult<List<IVerticlHoldObjetcts>>> OnCreateVerticalHold(Dictionary<string, Object> verticalItem, string holdId, CancellationToken token)
        {
            return Task.FromResult((OperationResult<List<IVerticlHoldObjetcts>>)null);
        }

        public Task<OperationResult<Dictionary<string, Object>>> OnCreateVerticalObjects(IList<IVerticlHoldObjetcts> verticlHolds, dynamic engine, CancellationToken token)
        {
            return Task.FromResult((OperationResult<Dictionary<string, Object>>)null);
        }

        public Task<OperationResult<bool>> IsCreateVerticalItem(string tagName, CancellationToken token)
        {
            return Task.FromResult((OperationResult<bool>)null);
        }

        public Task<OperationResult<string>> GetVerticalItemName(CancellationToken token)
        {
            return Task.FromResult((OperationResult<string>)null);
        }

        public Task<OperationResult<string>> GetNoRecordValue(string tagName, CancellationToken token)
        {
            return Task.FromResult((OperationResult<string>)null);
        }

        /// <summary>
        /// false: nothing is removed from the segment, whatever it holds.
        /// </summary>
        public async Task<OperationResult<bool>> IsRemoveVerticalItem(CartSegment cartSegment, CancellationToken token)
        {
            return new OperationResult<bool>() { Result = false };
        }

        public async Task<OperationResult<bool>> ToOpenPrescriptionMode(dynamic product, CancellationToken token)
        {
            return new OperationResult<bool>() { Result = false };
        }

        /// <summary>
        /// Returns the incoming product object itself as Result, so no sub-product change is made;
        /// syncEngine is unused.
        /// </summary>
        public async Task<OperationResult<dynamic>> ProductCustomizationBasedOnSubProducts(dynamic product, dynamic syncEngine, CancellationToken token)
        {
            return new OperationResult<dynamic>() { Result = product };
        }

        /// <summary>
        /// Synchronous: every sale built against this vertical is typed as an invoice.
        /// </summary>
        public OperationResult<CartType> GetCartType(CancellationToken token)
        {
            return new OperationResult<CartType>() { Result = CartType.Invoice };
        }

        /// <summary>
        /// Reached only through a DefaultDistributionVertical-typed reference; calls through
        /// IVerticalSpecfications bind to the explicit synchronous implementation below. Both build
        /// a fresh ProductRepositry per call.
        /// </summary>
        public async Task<OperationResult<object>> CreateVerticalProductRepository(CancellationToken token)
        {
            return new OperationResult<object>() { Result = new ProductRepositry() };
        }

        /// <summary>
        /// An explicit implementation is needed because the public method of the same name returns
        /// a Task, so it cannot match the interface's synchronous signature.
        /// </summary>
        OperationResult<object> IVerticalSpecfications.CreateVerticalProductRepository(CancellationToken token)
        {
            return new OperationResult<object>() { Result = new ProductRepositry() };
        }

        public Task<OperationResult<dynamic>> GetSpecificTypeProducts(dynamic syncEngine, CancellationToken token)
        {
            return Task.FromResult((OperationResult<dynamic>)null);
        }

        public Task<OperationResult<dynamic>> PerformVerticalSpecificBarcodeSearch(string searchKey, string searchTagName, dynamic cartSegment, CancellationToken token)
        {
            return Task.FromResult((OperationResult<dynamic>)null);
        }

        public async Task<OperationResult<SmartSearch>> GetDefalultTagValue(CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// Per-instance flags. Initializers set the starting values, and a change through a setter
        /// is seen by every caller holding this instance.
        /// </summary>
        public string AddCustomerExtensionName { get; set; } = "Default";
        public bool ShowExpiryInBatchLOV { get; set; } = false;
        public bool IsUniuePieseDiscountAmountOffer { get; set; } = false;
        public bool IsAvailableHoldBill { get; set; } = true;

        /// <summary>
        /// true here, while DistributionVertical starts it false.
        /// </summary>
        public bool ShowAliasInLOV { get; set; } = true;

        public bool IsDeliveryChargeOption { get; set; } = false;

        public bool IsAdvanceChargeOption { get; set; } = false;

        public bool IsBulkOrderEnabled { get; set; } = true;

        public bool IsVolumetric { get; set; } = false;
        public bool HasSessionRequired { get; set; } = false;
        public bool IsAvailableJobOrderOption { get; set; } = false;

        public bool IsCommonSalesOrderProcess { get; set; } = true;

        public bool ReverseSchemeAndSpecialDiscountCalculation { get; set; } = false;

        /// <summary>
        /// Accepts every customer. The out message must be assigned on every path, so it is set to
        /// empty. Unlike DistributionVertical's version, this method is not virtual, so a subclass
        /// cannot replace it the way PharmaDistributionVertical does there.
        /// </summary>
        public bool PreCustomerAddValidations(ICustomer customer, out string validationMessage)
        {
            validationMessage = string.Empty;

            return true;
        }

        public bool ShowCustomerFacingDisplay { get; set; } = false;

        /// <summary>
        /// Exposes the values of the static ViewSettings collection, the same expression
        /// DistributionVertical uses, so both list the same views.
        /// </summary>
        public IEnumerable<Evvevo.POS.Core.Settings.View> GetViews()
        {
            return ViewSettings.Values;
        }

        /// <summary>
        /// Empty body: syncMeta is left as it came in.
        /// </summary>
        public void SyncMetaCustomization(dynamic syncMeta)
        {
        }

        /// <summary>
        /// A new SaleRepositry per call, so each caller owns its instance.
        /// </summary>
        public OperationResult<object> CreateVerticalSaleRepository(CancellationToken token)
        {
            return new OperationResult<object>() { Result = new SaleRepositry() };
        }

        public bool ConsiderBoxAsCarton { get; set; } = true;

        public bool DisplayCustomerRepAreaInLov { get; set; } = true;
        /// <summary>
        /// false here, while DistributionVertical starts it true.
        /// </summary>
        public bool DeliveryOptionSupport { get; set; } = false;
        public string GobillLogoPath { get; set; } = "/Images/ManageEasyGobillLogo.png";
        public bool IsReverseManageCartOrder { get; set; } = false;
        public bool IsShowUpsale { get; set; } = true;
        public bool IsItemFavouritesNeeded { get; set; } = true;

        public bool ShowOrderTypeInReprint { get; set; } = false;

        public bool IsCustomerCreditInfosNeeded { get; set; } = true;

        public bool IsAddSalesOrderOptionRequired { get; set; } = true;
        public bool ShowVariants { get; set; } = false;
        public bool IsRestaurantVertical { get; set; } = false;
    }
}
