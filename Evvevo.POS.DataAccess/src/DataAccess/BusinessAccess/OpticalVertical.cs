/*
 * Supplies the optical-shop settings and hooks that the sales page reads through
 * IVerticalSpecfications: fixed flag defaults, the cart view and cart name, and async callbacks
 * that either return null (no customization for this vertical) or a filled OperationResult.
 * Searching revolves around an "EMR" tag: OnSearchTagValues and GetDefalultTagValue offer it, and
 * PerformVerticalSpecificBarcodeSearch turns an EMR id into a customer and writes prescriptions
 * into the passed cart segment. OnPreSalesPushValidations and IsRemoveVerticalItem both read a
 * "Doctor" entry from the cart segment's VerticalObjects. ToOpenPrescriptionMode and
 * ProductCustomizationBasedOnSubProducts classify products by PreparationStatus, and the latter
 * uses CreateVerticalProductRepository to swap a product for a "Kit" parent. SyncMetaCustomization
 * redirects product sync to an optical endpoint, and the class keeps no state between calls beyond
 * its property values.
 */
#region Using NameSpaces

using System;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Threading.Tasks;
using System.Threading;
using SQLiteNetExtensions.Extensions;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

#endregion

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// Implements Optical Vertical Customization
    /// </summary>
    public class OpticalVertical : IVerticalSpecfications
    {
        #region Sales Page Customization

        /// <summary>
        /// The settable defaults below are read by callers through the interface; each keeps its
        /// initializer value unless a caller assigns it.
        /// </summary>
        public string AddCustomerExtensionName { get; set; } = "Pharmacy";

        /// <summary>
        /// SHows Expiry In Batch LOV
        /// </summary>
        public bool ShowExpiryInBatchLOV { get; set; } = true;

        /// <summary>
        /// Avaialble Hold Option
        /// </summary>
        public bool IsAvailableHoldBill { get; set; } = false;

        /// <summary>
        /// Get Or Set Delivery Charge Option
        /// </summary>
        public bool IsDeliveryChargeOption { get; set; } = true;

        /// <summary>
        /// Get Or Set Advance Charge Option
        /// </summary>
        public bool IsAdvanceChargeOption { get; set; } = true;

        /// <summary>
        /// Need Sales Page Session
        /// </summary>
        public bool HasSessionRequired { get; set; } = true;

        /// <summary>
        /// Enable With Classic View
        /// </summary>
        public bool IsEnableWithClassicView { get; set; } = true;

        /// <summary>
        /// Need company data context
        /// </summary>
        public bool IsCompanyDataContextRequired { get; set; } = false;

        /// <summary>
        /// Is Volumetric vertical Enabled
        /// </summary>
        public bool IsVolumetric { get; set; } = false;

        /// <summary>
        /// Is Show Alias In Product List
        /// </summary>
        public bool ShowAliasInLOV { get; set; } = false;

        /// <summary>
        /// Set sales delivery option
        /// </summary>
        public bool IsAvailableJobOrderOption { get; set; } = true;

        /// <summary>
        /// Check whether this vertical uses common settings related to sales order processing
        /// </summary>
        public bool IsCommonSalesOrderProcess { get; set; } = false;

        /// <summary>
        /// Checks whether the calculation is same as in restaurant or different.
        /// </summary>
        public bool ReverseSchemeAndSpecialDiscountCalculation { get; set; } = true;

        /// <summary>
        /// Checks whether bulk order enabled or not  - GoBill
        /// </summary>
        public bool IsBulkOrderEnabled { get; set; } = false;

        /// <summary>
        /// to show the unique discount amount offer  - Pharma
        /// </summary>
        public bool IsUniuePieseDiscountAmountOffer { get; set; } = true;

        /// <summary>
        /// Weather to show the customer facing dispaly or not - Restaurant
        /// </summary>
        public bool ShowCustomerFacingDisplay { get; set; } = true;

        /// <summary>
        /// conversion for box is actually carton if set to true - Retail-w
        /// </summary>
        public bool ConsiderBoxAsCarton { get; set; } = false;

        /// <summary>
        /// Show customer rep area column in lov - MM
        /// </summary>
        public bool DisplayCustomerRepAreaInLov { get; set; } = false;

        /// <summary>
        /// Defines whether to enable line-level deliverable flag and support mixed cart - MM
        /// </summary>
        public bool DeliveryOptionSupport { get; set; } = true;

        /// <summary>
        /// Logo to available in the GoBill section
        /// </summary>
        public string GobillLogoPath { get; set; } = "/Images/RetailEasyGobillLogo.png";

        /// <summary>
        /// Do Not Merge Item To Cart, if item added from manage order action
        /// </summary>
        public bool IsReverseManageCartOrder { get; set; } = false;

        /// <summary>
        /// Is Needed Show Up Sale
        /// </summary>
        public bool IsShowUpsale { get; set; } = true;

        /// <summary>
        /// Defines, the id favourites needed
        /// </summary>
        public bool IsItemFavouritesNeeded { get; set; } = true;

        /// <summary>
        /// Show order Type In Reprint
        /// </summary>
        public bool ShowOrderTypeInReprint { get; set; } = false;

        /// <summary>
        /// Defines, if we need credit information of a Customer.
        /// </summary>
        public bool IsCustomerCreditInfosNeeded { get; set; } = true;

        /// <summary>
        /// Defines the support of custom order order/custom order return process for sale cart.
        /// </summary>
        public bool IsAddSalesOrderOptionRequired { get; set; } = true;

        /// <summary>
        /// To Show Variants
        /// </summary>
        public bool ShowVariants { get; set; } = false;

        /// <summary>
        /// To Be Restaurant Vertical
        /// </summary>
        public bool IsRestaurantVertical { get; set; } = false;

        /// <summary>
        /// isSalesPage is ignored, so every call returns the same fully qualified type name; this
        /// string has to stay in step with that view's namespace and class name.
        /// </summary>
        public string SetSalesCartContentView(bool isSalesPage = false)
        {
            return "Evvevo.POS.Platform.Sales.View.OpticalStandardView";
        }

        //To Retrive Smart Search Collection
        public async Task<OperationResult<List<SmartSearch>>> OnSearchTagValues(CancellationToken token)
        {
            // Declared async but awaits nothing, so the task completes at once with a one-item
            // list: the EMR tag shown as a tab and marked vertical-based, built the same way as in
            // GetDefalultTagValue.
            var operationResult = new OperationResult<List<SmartSearch>>();
            var smartSearches = new List<SmartSearch>
                        { new SmartSearch{Name="EMR", BindView=BindView.Tab,IsVerticalBase=true} };
            operationResult.Result = smartSearches;
            return operationResult;
        }

        /// <summary>
        /// These hooks return a task whose result is null rather than an OperationResult, so
        /// callers must null-check before reading Result or InternalException.
        /// </summary>
        public async Task<OperationResult<IEnumerable>> OnSearchDatabaseCollection(string searchText, string tagName, object syncEngine, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<Dictionary<string, string>>> OnSearchValueCollection(SmartSearch currentsmartSearch, object item, object syncEngine, CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// To Bind Default Smart Search
        /// </summary>
        public async Task<OperationResult<SmartSearch>> OnDefaultSmartSearch(object products, CartSegment cartSegment, List<SmartSearch> smartSearches, CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// To Set Main Validation Before Pushing Item Onto Cart
        /// </summary>
        public async Task<OperationResult<bool>> OnPreSalesPushValidations(object products, CartSegment cartSegment, CancellationToken token)
        {
            // Result stays false, the default for bool, unless a passing branch sets it; a refused
            // push is reported through InternalException rather than by throwing.
            var result = new OperationResult<bool>();
            try
            {
                // The cast uses as, so a non-list argument gives null and the Any call throws; the
                // catch below then fills InternalException and Result stays false.
                var checkProduct = products as List<Product>;
                // Validating Whether Any Prescription Item Selected
                if (checkProduct.Any(i => i.ItemType == (int)MedicalItemType.Scheduled || i.ItemType == (int)MedicalItemType.ScheduledH1))
                {
                    // Validating Whether Any Customer Selected
                    if (cartSegment.Customer == null)
                    {
                        // Scheduled or ScheduledH1 items need a customer; without one the push is
                        // refused with the customer-mandatory message and error code
                        // POSERE001_0000121.
                        var exception = ExceptionHelper.CustomException(Resources.Data_Access_Customer_Mandatory_Message);
                        result.InternalException = ExceptionHandler.Exception(
                           exception,
                           exception.Message,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           InternalExceptionType.DataAccessProcess,
                           ErrorCode.POSERE001_0000121,
                           Core.Exceptions.ExceptionType.ERROR,
                           false,
                           //IsHideDialog:
                           false,
                           //IsProcessTermination:
                           false,
                           //IsWriteEvent:
                           false,
                           //IsQueuePublish:
                           false);
                    }
                    else
                    {
                        // Validating Whether Any Doctor datas Selected
                        if (cartSegment.VerticalObjects != null && cartSegment.VerticalObjects.ContainsKey("Doctor")
                &&  cartSegment.VerticalObjects["Doctor"] != null)
                        {
                            // With a customer present, the push also needs a non-null "Doctor"
                            // entry in VerticalObjects; this key matches the one read by
                            // IsRemoveVerticalItem and the "Doctor" case in GetNoRecordValue.
                            result.Result = true;
                        }
                        else
                        {
                            // A customer without a doctor is refused with the doctor-mandatory
                            // message but the same error code as the missing-customer case, so
                            // callers can only tell them apart by message.
                            var exception = ExceptionHelper.CustomException(Resources.Data_Access_Doctor_Mandatory_Message);
                            result.InternalException = ExceptionHandler.Exception(
                                exception,
                                exception.Message,
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                InternalExceptionType.DataAccessProcess,
                                ErrorCode.POSERE001_0000121,
                                Core.Exceptions.ExceptionType.ERROR,
                                false,
                                //IsHideDialog:
                                false,
                                //IsProcessTermination:
                                false,
                                //IsWriteEvent:
                                false,
                                //IsQueuePublish:
                                false);
                        }
                    }
                }
                else
                {
                    // With no Scheduled or ScheduledH1 item in the list, the push passes without
                    // customer or doctor; for example a list of frames only gives true.
                    result.Result = true;
                }
                return result;
            }
            catch (Exception exception)
            {
                // The catch passes an empty message and true as the first boolean, where the
                // validation branches pass false; the other flags match.
                var internalException = ExceptionHandler.Exception(
                       exception,
                       string.Empty,
                       string.Empty,
                       string.Empty,
                       string.Empty,
                       InternalExceptionType.DataAccessProcess,
                       ErrorCode.POSERE001_0000121,
                       Core.Exceptions.ExceptionType.ERROR,
                       true,
                       //IsHideDialog:
                       false,
                       //IsProcessTermination:
                       false,
                       //IsWriteEvent:
                       false,
                       //IsQueuePublish:
                       false);
                // The failure is logged before being returned, so callers receive Result false
                // with the exception attached.
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// No cart-segment grouping, hold, vertical-object rebuild or default-binding customization
        /// for this vertical; each of these hooks returns null.
        /// </summary>
        public async Task<OperationResult<Dictionary<string, object>>> OnCartSegementCollection(Dictionary<string, object> groupItems, object item, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<List<IVerticlHoldObjetcts>>> OnCreateVerticalHold(Dictionary<string, object> verticalItem, string holdId, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<Dictionary<string, object>>> OnCreateVerticalObjects(IList<IVerticlHoldObjetcts> verticlHolds, object engine, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<Dictionary<SmartSearch, object>>> OnBindDefaultCartSegement(List<SmartSearch> smartSearches, object item, object syncEngine, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<SmartSearch>> OnSubSmartSearch(object item, CancellationToken token)
        {
            return null;
        }

        /// <summary>
        /// Get Sale Cart Name
        /// </summary>
        /// <param name="token">token</param>
        /// <returns></returns>
        public async Task<OperationResult<string>> GetSaleCartName(CancellationToken token)
        {
            // The cart is named "Optical" regardless of the token.
            return new OperationResult<string> { Result = "Optical" };
        }

        public async Task<OperationResult<bool>> OnProductCartBindValidations(object product, CartSegment cartSegment, CancellationToken token)
        {
            // Every product passes cart-bind validation; the prescription checks for restricted
            // items happen in OnPreSalesPushValidations.
            return new OperationResult<bool> { Result = true };
        }
        /// <summary>
        /// Returning null here and in GetVerticalItemName means no vertical item creation or name
        /// is offered.
        /// </summary>
        public async Task<OperationResult<bool>> IsCreateVerticalItem(string tagName, CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<string>> GetVerticalItemName(CancellationToken token)
        {
            return null;
        }

        public async Task<OperationResult<string>> GetNoRecordValue(string tagName, CancellationToken token)
        {
            var result = new OperationResult<string>();
            // The comparison is case-sensitive: "Doctor" gives "No Doctor found. Add new Doctor!",
            // while "doctor" or "EMR" gives the short form, e.g. "No EMR found!".
            if (tagName == "Doctor")
            {
                result.Result = "No " + tagName + " found. Add new " + tagName + "!";
            }
            else
            {
                // A null tagName concatenates as empty text, giving "No  found!".
                result.Result = "No " + tagName + " found!";
            }
            return result;
        }

        public async Task<OperationResult<bool>> IsRemoveVerticalItem(CartSegment cartSegment, CancellationToken token)
        {
            // Result starts false and becomes true only when every condition below holds.
            var result = new OperationResult<bool>() { Result = false };
            if (cartSegment.Customer != null && cartSegment.VerticalObjects != null && cartSegment.VerticalObjects.ContainsKey("Doctor")
                && cartSegment.VerticalObjects["Doctor"] != null)
            {
                // A customer that is not a Customer instance leaves the result false; otherwise it
                // is true only when DefaultDoctor equals the selected doctor's Id, e.g. 7 and 7
                // gives true, 7 and 8 gives false.
                if (cartSegment.Customer is Customer && (cartSegment.Customer as Customer).DefaultDoctor == (cartSegment.VerticalObjects["Doctor"] as Doctor).Id)
                {
                    result.Result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Get Cart Type
        /// </summary>
        /// <param name="token">token</param>
        /// <returns></returns>
        public OperationResult<CartType> GetCartType(CancellationToken token)
        {
            // The optical cart always uses CartType.Invoice.
            return new OperationResult<CartType>() { Result = CartType.Invoice };
        }

        public OperationResult<object> CreateVerticalProductRepository(CancellationToken token)
        {
            // A new repository instance is made on every call;
            // ProductCustomizationBasedOnSubProducts casts this result to IProductRepostory, so
            // the type must keep implementing that interface.
            return new OperationResult<object>() { Result = new OpticalProductRepositry() };
        }
        public OperationResult<object> CreateVerticalSaleRepository(CancellationToken token)
        {
            // Sales use the general SaleRepositry rather than an optical-specific one.
            return new OperationResult<object>() { Result = new SaleRepositry() };
        }
        /// <summary>
        /// No sale-builder customization; the hook returns null.
        /// </summary>
        public async Task<OperationResult<object>> OnPerformSaleBuilderCustomization(CancellationToken token)
        {
            return null;
        }
        public async Task<OperationResult<bool>> ToOpenPrescriptionMode(object product, CancellationToken token)
        {
            Product productValue = null;
            bool value = false;
            // Non-Product input or a null PreparationStatus leaves value false, so no prescription
            // mode opens.
            if (product != null && product is Product productData && productData != null && productData.PreparationStatus != null)
            {
                productValue = product as Product;
                // Statuses match case-insensitively, e.g. "frames" or "CONTACT LENS" opens
                // prescription mode; a product whose Name is "Own Frame" also qualifies whatever
                // its status, as long as the status is non-null.
                if (productValue.PreparationStatus.Equals("Sunglass RX", StringComparison.OrdinalIgnoreCase) ||
                    productValue.PreparationStatus.Equals("Kit", StringComparison.OrdinalIgnoreCase) ||
                    productValue.PreparationStatus.Equals("Frames", StringComparison.OrdinalIgnoreCase) ||
                    productValue.PreparationStatus.Equals("Contact Lens", StringComparison.OrdinalIgnoreCase)
                    || productValue.Name.Equals("OWN FRAME", StringComparison.OrdinalIgnoreCase))
                {
                    value = true;
                }
            }
            return new OperationResult<bool>() { Result = value };

        }

        public async Task<OperationResult<object>> ProductCustomizationBasedOnSubProducts(object product, object syncEngine, CancellationToken token)
        {
            // productValue stays null unless the guard below passes; it is only used inside that
            // guard.
            Product productValue = null;
            // As in ToOpenPrescriptionMode, a product whose status is null is returned unchanged.
            if (product != null && product is Product productData && productData != null && productData.PreparationStatus != null)
            {
                productValue = product as Product;
                // Only Sunglass RX and Frames products are candidates for replacement by a Kit
                // parent; all other statuses go to the else branch.
                if (productValue.PreparationStatus.Equals("Sunglass RX", StringComparison.OrdinalIgnoreCase) ||
                    productValue.PreparationStatus.Equals("Frames", StringComparison.OrdinalIgnoreCase))
                {
                    // The swap needs more than one prescription detail row; if OpticalDetail,
                    // Prescription or PrescriptionDtls is null, the lifted comparison is false, so
                    // 2 rows swap while 0, 1 or null do not.
                    if (productValue.OpticalDetail?.Prescription?.PrescriptionDtls?.Count > 1)
                    {
                        // The engine is expected to be a SyncEngine; its SQLite connection is used
                        // below to load the Kit product.
                        var engine = syncEngine as SyncEngine;
                        // CreateVerticalProductRepository is synchronous, so .Result here reads
                        // the OperationResult payload, not a task result.
                        var productRepostory = CreateVerticalProductRepository(token).Result as IProductRepostory;
                        // The lookup passes the product's own status with "Kit", so the parent
                        // found depends on whether it is Sunglass RX or Frames.
                        var result = await productRepostory.GetProuctByPrepartionStatusAsync(productValue.PreparationStatus, "Kit", engine, token);
                        if (result != null && result.Result != null)
                        {
                            // GetWithChildren from SQLiteNetExtensions reloads the Kit row with
                            // its relationships, non-recursively because of the false argument.
                            var parentProduct = engine.SQLiteConnection.GetWithChildren<Product>(result.Result.Id, false);
                            // The parent takes over the original's sub-products, and each is then
                            // given the parent's TaxId so all lines share one tax.
                            parentProduct.SubProducts = productValue.SubProducts;
                            parentProduct?.SubProducts?.ForEach(i => i.TaxId = parentProduct.TaxId);
                            parentProduct.OpticalDetail = productValue.OpticalDetail;
                            // The original OpticalDetail object moves to the parent, and
                            // MergeInOneRow is set on it.
                            parentProduct.OpticalDetail.MergeInOneRow = true;
                            // Copying RowId, RowNo, RowSeQ and Key lets the Kit parent take the
                            // cart position of the product it replaces.
                            parentProduct.RowId = productValue.RowId;
                            parentProduct.RowNo = productValue.RowNo;
                            parentProduct.RowSeQ = productValue.RowSeQ;
                            parentProduct.Key = productValue.Key;
                            return new OperationResult<object>() { Result = parentProduct };
                        }
                    }
                }
                else
                {
                    // For statuses other than Sunglass RX and Frames, sub-products take the
                    // product's own TaxId; an empty or null list is left unchanged.
                    if (productValue.SubProducts != null && productValue.SubProducts.Count > 0)
                    {
                        productValue?.SubProducts?.ForEach(i => i.TaxId = productValue.TaxId);
                    }
                }
            }
            // When no swap happens, including a failed Kit lookup, the same object passed in is
            // returned, with any TaxId changes applied in place.
            return new OperationResult<object>() { Result = product };
        }

        public async Task<OperationResult<object>> GetSpecificTypeProducts(object syncEngine, CancellationToken token)
        {
            // syncEngine is cast with as, so it must be a SyncEngine.
            var engine = syncEngine as SyncEngine;
            // Both sides are upper-cased for a case-insensitive "Own Lens" match; the first match
            // or null is returned as an object.
            var productFrame = engine.SQLiteConnection.Table<Product>()?.Where(p => p.PreparationStatus.ToUpper() == "Own Lens".ToUpper())?.FirstOrDefault();
            return new OperationResult<object>() { Result = productFrame };
        }

        #endregion Sales Page Customization

        /// <summary>
        /// Search Based On Vertical Tag value
        /// </summary>
        /// <param name="searchKey">Search Key</param>
        /// <param name="searchTagName">Search Tag</param>
        /// <param name="cartSegment">Cart Segment</param>
        /// <returns>Result</returns>
        public async Task<OperationResult<object>> PerformVerticalSpecificBarcodeSearch(string searchKey, string searchTagName, object cartSegment, CancellationToken token)
        {
            // Any tag other than EMR skips all work and returns a result with null Result and no
            // exception.
            var result = new OperationResult<object>();
            try
            {
                if ("EMR".Equals(searchTagName, StringComparison.OrdinalIgnoreCase))
                {
                    // The EMR lookup counts as a hit only without error, with a customer and at
                    // least one prescription detail; anything less gives the not-found error
                    // below.
                    var customerResult = await new OptPrescriptionProcessor().GetCustomerDetailsByEmrSearchAsync(searchKey, token);
                    if (customerResult != null && !customerResult.HasError && customerResult.Result != null && customerResult.Result?.Customer != null && customerResult.Result?.PrescriptionDtls?.Count() > 0)
                    {
                        Customer customer = null;
                        // searchKey is then used as a customer reference number; a local customer
                        // found this way takes priority over the EMR customer.
                        var customerByRef = await new CustomerBuildHelper().GetCustomerByRefNoAsync(searchKey, token);
                        if (customerByRef != null && !customerByRef.HasError && customerByRef.Result != null)
                        {
                            customer = customerByRef.Result.ToModel();
                            // A non-empty stored prescription list for that customer's Id replaces
                            // the EMR prescriptions on the cart segment; an empty or failed list
                            // falls back to the EMR ones.
                            var prescriptionListRes = await new OptPrescriptionProcessor().GetPrescriptionListAsync(customer.Id.ToString(), token);
                            if (prescriptionListRes != null && !prescriptionListRes.HasError && prescriptionListRes.Result.Count > 0)
                            {
                                (cartSegment as CartSegment).PrescriptionDetails = prescriptionListRes.Result;
                            }
                            else
                            {
                                (cartSegment as CartSegment).PrescriptionDetails = customerResult.Result.PrescriptionDtls;
                            }
                        }
                        else
                        {
                            // Without a local match, the EMR customer and its prescriptions are
                            // used.
                            customer = customerResult.Result.Customer.ToModel();
                            (cartSegment as CartSegment).PrescriptionDetails = customerResult.Result.PrescriptionDtls;
                        }
                        // On both paths the returned customer's CustomerCode is overwritten with
                        // the EMR id that was searched.
                        customer.CustomerCode = searchKey;
                        result.Result = customer;
                    }
                    else
                    {
                        // Every EMR miss, including a lookup error, reports the same message and
                        // code POSERE001_0000121.
                        var exception = ExceptionHelper.CustomException("No customer found for the given id!");
                        result.InternalException = ExceptionHandler.Exception(
                               exception,
                               exception.Message,
                               string.Empty,
                               string.Empty,
                               string.Empty,
                               InternalExceptionType.DataAccessProcess,
                               ErrorCode.POSERE001_0000121,
                               Core.Exceptions.ExceptionType.ERROR,
                               false,
                               //IsHideDialog:
                               false,
                               //IsProcessTermination:
                               false,
                               //IsWriteEvent:
                               false,
                               //IsQueuePublish:
                               false);
                    }
                }
            }
            catch (Exception exception)
            {
                // Thrown failures use code POSERE001_0000120, unlike the validation errors, so the
                // two can be told apart by code.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess, ErrorCode.POSERE001_0000120, Core.Exceptions.ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        public async Task<OperationResult<SmartSearch>> GetDefalultTagValue(CancellationToken token)
        {
            // A new SmartSearch is built on each call, with the same values as the tag in
            // OnSearchTagValues.
            var result = new OperationResult<SmartSearch>();
            var smartSearch = new SmartSearch { Name = "EMR", BindView = BindView.Tab, IsVerticalBase = true };
            result.Result = smartSearch;
            return result;
        }

        #region Customer Popup Validation

        /// <summary>
        /// Perfomance PreCustomer Add Valdation
        /// </summary>
        /// <param name="customer">Customer</param>
        /// <param name="validationMessage">ValidationMessage</param>
        /// <returns>Status</returns>
        public bool PreCustomerAddValidations(ICustomer customer, out string validationMessage)
        {
            // No customer-add checks for this vertical: validationMessage is empty and the result
            // is true.
            validationMessage = string.Empty;
            return true;
        }

        public IEnumerable<Core.Settings.View> GetViews()
        {
            // Views come from ViewSettings.Values as they are, with no optical-specific filtering.
            return ViewSettings.Values;
        }

        public void SyncMetaCustomization(object syncMeta)
        {
            // Input that is null or not a SyncMeta leaves everything unchanged.
            if (syncMeta != null && (syncMeta as SyncMeta) is SyncMeta syncMetaObj)
            {
                // Only the table entry whose ClassName is "Product" is changed; if none exists,
                // nothing happens.
                var productsDetails = syncMetaObj.TablesSync?.FirstOrDefault(i => i.ClassName == nameof(Product));
                if (productsDetails != null)
                {
                    // Product sync is redirected to the optical endpoint; the full query has three
                    // %@ placeholders and the incremental query adds a fourth for the syncTS lower
                    // bound (>=).
                    productsDetails.ApiEndpoint = "optProducts";
                    productsDetails.FullSyncQuery = "&registerId=%@&assembly=%@&matrix=%@";
                    productsDetails.IncrementalSyncQuery = "&registerId=%@&assembly=%@&matrix=%@&q=syncTS>=%@";
                }
            }
        }
        #endregion
    }
}
