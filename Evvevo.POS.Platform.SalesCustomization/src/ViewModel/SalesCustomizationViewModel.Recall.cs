/*
 * ReCallAsync reloads a held bill into the current sale and reports the outcome through an
 * OperationResult<bool> instead of throwing. It first starts a new sale model and creates a cart
 * segment keyed by the hold's Id. It converts the held lines into products, then copies customer,
 * salesman, discounts, charges, sales-order, prescription, vertical, delivery, remark and DO data
 * onto the cart segment, the client bridge and the view's bound properties. After that it adjusts
 * reserved stock, renumbers each product and adds it to the bill grid, and only then deletes the
 * hold. Any exception leaves Result false, attaches an InternalException and logs it.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Application = System.Windows.Application;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Threading;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        #region Re-Call

        /// <summary>
        /// The caller must supply model with a non-null SelectedHoldItem, because this is
        /// dereferenced before the try block does any real work. A null value throws inside the try
        /// and ends in the catch with Result false.
        /// </summary>
        public async Task<OperationResult<bool>> ReCallAsync(HoldViewModel model, CancellationToken token = default)
        {
            OperationResult<bool> reCallResult;

            Log.Info("ReCallAsync Recall operation starts ---", MethodBase.GetCurrentMethod());
            // The result defaults to a new object, and Result is set to true only after the hold
            // has been removed.
            reCallResult = new OperationResult<bool>();

            try
            {
                HoldOrderTypeId = model.SelectedHoldItem.HoldOrderTypeId;
                // A fresh sale model is started before the cart segment is assigned. The hold's Id
                // is parsed as a Guid, so the recalled cart keeps the hold's identity.
                SalesCustomizationLibraryInstance.CommonClientBridge.NewSalesModelCreation();
                SalesCustomizationToClientBridge.CartSegment = new CartSegment(new Guid(model?.SelectedHoldItem?.Id));
                // The bill grid list is emptied here and refilled only by the product loop at the
                // end, so the grid stays empty while the cart segment is being restored.
                this.BillGridModelItems.BillItem = new List<Product>();
                // Products are converted up front but added to the grid only after all cart-level
                // state is set. The loop below also reads their keys and SKU details.
                List<Product> products = await this.ConvertHoldToSaleCart(model.SelectedHoldItem, token);

                // The header shows a sales order when the number is non-zero, or when prefixed
                // text exists and third-party login is on. For example, number 0 with prefixed
                // text and third-party access off skips this block.
                if ((model.SelectedHoldItem.SalesOrderNumber != 0 || (!string.IsNullOrEmpty(model.SelectedHoldItem.SalesOrderNumberWithPrefix) && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)))
                {
                    #region SO Details
                    Log.Info("ReCallAsync assigning Sales order ---", MethodBase.GetCurrentMethod());
                    this.BillGridModelItems.SONoVisiblity = Visibility.Visible;
                    // Third-party mode shows the prefixed text as stored. Otherwise the number is
                    // formatted into the SO_No resource using the invariant culture.
                    this.BillGridModelItems.SONoContent = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? model.SelectedHoldItem.SalesOrderNumberWithPrefix : string.Format(CultureInfo.InvariantCulture, Resources.SO_No, model.SelectedHoldItem.SalesOrderNumber);
                    this.SONoContent = this.BillGridModelItems.SONoContent;        
                    #endregion
                }


                // A CustomerId of 0 means the hold has no customer, so no lookup is made.
                if (model.SelectedHoldItem.CustomerId != 0)
                {
                    Log.Info("ReCallAsync assigning customer starts ---", MethodBase.GetCurrentMethod());
                    OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Customer> customer = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(model.SelectedHoldItem.CustomerId, string.Empty, this.SyncEngine, token, false);
                    // The hold's treat-as-consumer flag replaces the stored value before binding,
                    // so the bound customer reflects how the bill was held.
                    customer.Result.IsTreatAsConsumer = model.SelectedHoldItem.IsTreatAsConsumer;
                    await this.SalesCustomizationToClientBridge.CustomerBindViewCart(customer?.Result);
                    // The Unicode customer record comes from a separate lookup and is stored only
                    // on the cart segment.
                    OperationResult<UnicodeCustomer> unicodeCustomer = await new CustomerRepositryAccess().GetUnicodeCustomerIdORMobileBySearchAsync(model.SelectedHoldItem.CustomerId, this.SyncEngine, token);
                    this.CartSegment.UnicodeCustomer = unicodeCustomer.Result;
                    Log.Info("ReCallAsync assigning customer ends ---", MethodBase.GetCurrentMethod());
                }

                // A SalesManId of 0 means no salesman was held.
                if (model.SelectedHoldItem.SalesManId != 0)
                {
                    Log.Info("ReCallAsync assigning salesman starts ---", MethodBase.GetCurrentMethod());
                    OperationResult<SalesMan> salesMan = await new SalesManRepositryAccess().GetSalesManByIdAsync(model.SelectedHoldItem.SalesManId, this.SyncEngine, token);
                    await this.SalesCustomizationToClientBridge.SalesManBindViewCart(salesMan?.Result);
                    Log.Info("ReCallAsync assigning salesman ends ---", MethodBase.GetCurrentMethod());
                }

                // All cart-level restoration depends on the new cart segment having a CartId.
                // Without one, only customer, salesman, stock and grid data are restored.
                if (this.CartSegment?.CartId != null)
                {
                    Log.Info("ReCallAsync assigning cartsegment starts ---", MethodBase.GetCurrentMethod());
                    // SaleCartType is matched to CartType by name, ignoring case. An unknown name
                    // throws, which ends in the catch before the hold is removed.
                    this.CartSegment.CartType = (CartType)Enum.Parse(typeof(CartType), model.SelectedHoldItem.SaleCartType, true);
                    this.CartSegment.OfferCode = model.SelectedHoldItem.OfferCode;
                    if (AppSettings.WebReporter.ConfigurationFactory.AllowBackDatedEntries)
                    {
                        // Only the date part of the held bill date is applied, and only when
                        // back-dated entries are allowed. Otherwise the current bill date stays.
                        this.SetBillDate(model.SelectedHoldItem.BillDate.Date);
                    }

                    await this.SalesCustomizationToClientBridge.SaveCartId(token);

                    #region Discount Mode Based
                    Log.Info("ReCallAsync assigning Bill discount ---", MethodBase.GetCurrentMethod());
                    // BillDiscount is zeroed first so a hold without a discount does not inherit
                    // one. A percentage wins over an amount: 10% and 50 gives Percentage mode with
                    // BillDiscount 10, and the amount is ignored.
                    this.SalesCustomizationToClientBridge.BillDiscount = 0;
                    if (model.SelectedHoldItem.TotalBillDiscountPercentage > 0)
                    {
                        this.CartSegment.BillDiscountPercentage = model.SelectedHoldItem.TotalBillDiscountPercentage;
                        this.CartSegment.BillDiscountMode = DiscountMode.Percentage;
                        this.SalesCustomizationToClientBridge.BillDiscount = this.CartSegment.BillDiscountPercentage;
                        this.SalesCustomizationToClientBridge.TotalModelBillDiscountPercentage = model.SelectedHoldItem.TotalBillDiscountPercentage;
                    }
                    else if (model.SelectedHoldItem.TotalBillDiscountAmount > 0)
                    {
                        this.CartSegment.BillDiscountAmount = model.SelectedHoldItem.TotalBillDiscountAmount;
                        this.CartSegment.BillDiscountMode = DiscountMode.Amount;
                        this.SalesCustomizationToClientBridge.BillDiscount = this.CartSegment.BillDiscountAmount;
                        this.SalesCustomizationToClientBridge.TotalModelBillDiscountAmount = model.SelectedHoldItem.TotalBillDiscountAmount;
                    }
                    Log.Info("ReCallAsync assigning Bill discount ends ---", MethodBase.GetCurrentMethod());

                    // Offer and scheme totals are summed from the per-line amounts, and a null
                    // product list gives 0. For example, lines with offer amounts 5 and 2.5 give
                    // 7.5.
                    this.SalesCustomizationToClientBridge.TotalModelSpecialOfferResult = model.SelectedHoldItem.Products?.Sum(i => i.OfferBillDiscountAmount) ?? 0;
                    this.SalesCustomizationToClientBridge.TotalModelSpecialBillDiscountPercent = model.SelectedHoldItem.BillOfferPercentage;
                    this.SalesCustomizationToClientBridge.TotalModelSchemeOfferResult = model.SelectedHoldItem.Products?.Sum(i => i.SchemeBillDiscountAmount) ?? 0;
                    // Scheme and special bill discounts are always restored as amounts, because
                    // the totals above are amounts.
                    this.CartSegment.SchemeBillDiscountMode = DiscountMode.Amount;
                    this.CartSegment.SpecialBillDiscountMode = DiscountMode.Amount;
                    this.SalesCustomizationToClientBridge.TotalModelSchemeBillDiscountPercent = model.SelectedHoldItem.SchemeBillDiscountAmount;
                    // This copy runs after the if/else, so when neither discount is positive the
                    // bridge takes whatever mode the new cart segment already has.
                    this.SalesCustomizationToClientBridge.BillDiscountMode = this.CartSegment.BillDiscountMode;

                    Log.Info("ReCallAsync assigning Bill discount mode ---", MethodBase.GetCurrentMethod());
                    this.CartSegment.PriceLevelId = model.SelectedHoldItem.PriceLevelId;
                    this.CartSegment.PriceLevelName = model.SelectedHoldItem.PriceLevelName;
                    this.SalesCustomizationToClientBridge.PriceLevelName = model.SelectedHoldItem.PriceLevelName;
                    this.CartSegment.PriceLevelType = model.SelectedHoldItem.PriceLevelType;
                    this.CartSegment.SalesOrderNumber = model.SelectedHoldItem.SalesOrderNumber;
                    this.CartSegment.SONOContent = model.SelectedHoldItem.SalesOrderNumberWithPrefix;
                    this.CartSegment.MiscCharges = model.SelectedHoldItem.MiscCharges;
                    this.CartSegment.DeliveryCharge = model.SelectedHoldItem.DeliveryCharges;
                    this.CartSegment.PackingCharge = model.SelectedHoldItem.PackingCharges;
                    this.CartSegment.FreightCharges = model.SelectedHoldItem.FreightCharges;
                    this.CartSegment.DONumber = model.SelectedHoldItem.DoNumber;
                    // Each charge panel is visible only for a value above zero, so zero or
                    // negative charges collapse it. The labels below are formatted whether or not
                    // the panel is visible.
                    this.DeliveryChargeVisibility = this.CartSegment?.DeliveryCharge > 0 ? Visibility.Visible : Visibility.Collapsed;
                    this.PackingChargeVisibility = this.CartSegment?.PackingCharge > 0 ? Visibility.Visible : Visibility.Collapsed;
                    this.MiscChargeVisibility = this.CartSegment?.MiscCharges > 0 ? Visibility.Visible : Visibility.Collapsed;
                    this.FreightChargeVisibility = this.CartSegment?.FreightCharges > 0 ? Visibility.Visible : Visibility.Collapsed;
                    this.UIDeliveryCharge = model.SelectedHoldItem.DeliveryCharges.RoundedStringWithCurrency();
                    this.UIPackingCharges = this.CartSegment.PackingCharge.RoundedStringWithCurrency();
                    this.UIMiscCharges = this.CartSegment.MiscCharges.RoundedStringWithCurrency();
                    this.UIFreightCharges = this.CartSegment.FreightCharges.RoundedStringWithCurrency();
                    this.SalesCustomizationToClientBridge.SONoContent = model.SelectedHoldItem.SalesOrderNumberWithPrefix;
                    // When RestrictDeliveryTypeInLoadSo is on and the cart has prefixed SO text,
                    // the delivery type selector is hidden and RemoveShipTo receives true. In
                    // every other case the selector is visible and RemoveShipTo receives false.
                    this.DeliveryTypeViewModel.ShowDeliveryTypeVisibility = (AppSettings.WebReporter.AppType.RestrictDeliveryTypeInLoadSo && !string.IsNullOrEmpty(this.CartSegment.SONOContent)) ? Visibility.Collapsed : Visibility.Visible;
                    this.SalesCustomizationLibraryInstance.CommonClientBridge.RemoveShipTo(AppSettings.WebReporter.AppType.RestrictDeliveryTypeInLoadSo && !string.IsNullOrEmpty(this.CartSegment.SONOContent));

                    #endregion

                    #region SO Details
                    if (model.SelectedHoldItem.SalesOrderNumber != 0)
                    {
                        Log.Info("ReCallAsync assigning Sales order ---", MethodBase.GetCurrentMethod());
                        this.BillGridModelItems.SONoContent = string.Format(CultureInfo.InvariantCulture, Resources.SO_No, this.CartSegment.SalesOrderNumber);
                        this.CartSegment.AdvanceAmount = model.SelectedHoldItem.AdvanceAmount;
                    }
                    #endregion

                    #region Prescription
                    if (!string.IsNullOrEmpty(model.SelectedHoldItem.UserPrescriptionid))
                    {
                        // A new PrescriptionViewModel is built around this view model and given
                        // the held prescription number.
                        this.PrescriptionViewModel = new Evvevo.POS.Platform.SalesCustomization.ViewModel.PrescriptionViewModel(this);
                        this.PrescriptionViewModel.PrescriptionNo = model.SelectedHoldItem.UserPrescriptionid;
                        Prescription prescription = new Prescription { UserPrescriptionid = model.SelectedHoldItem.UserPrescriptionid };
                        if (this.CartSegment.VerticalObjects == null)
                        {
                            this.CartSegment.VerticalObjects = new Dictionary<string, object>();
                        }

                        // Add is used rather than the indexer, so a "Prescription" key already in
                        // the dictionary throws and the recall ends in the catch.
                        this.CartSegment.VerticalObjects.Add("Prescription", prescription);
                        this.SalesCustomizationToClientBridge.Prescription = model.SelectedHoldItem.UserPrescriptionid;
                        this.ShowPrescription = Visibility.Visible;
                    }
                    #endregion

                    #region WorkOrder

                    if (model.SelectedHoldItem.VerticalHoldObjects != null)
                    {
                        Log.Info("ReCallAsync assigning VerticalHoldObjects ---", MethodBase.GetCurrentMethod());
                        List<IVerticlHoldObjetcts> verticlHoldSource = new List<IVerticlHoldObjetcts>();
                        // Each held vertical object is copied into a list typed by the interface
                        // that OnCreateVerticalObjects takes.
                        foreach (VerticlHoldObjetcts verticlHoldObject in model.SelectedHoldItem.VerticalHoldObjects)
                        {
                            verticlHoldSource.Add(verticlHoldObject);
                        }

                        // A null at either Result level passes null to AssignVerticalObjects.
                        Dictionary<string, object> verticalObjects = AppSettings.WebReporter.CurrentVertical.OnCreateVerticalObjects(verticlHoldSource, this.SyncEngine, token)?.Result?.Result;
                        this.SalesCustomizationToClientBridge.AssignVerticalObjects(verticalObjects);
                    }

                    #endregion

                    #region Home Delivery

                    // Delivery details are restored only for delivery bills and Cash carts; other
                    // cart types drop them.
                    if (model.SelectedHoldItem.HomeDeliveryAttributes != null && (this.CartSegment.CartType == CartType.DeliveryBill || this.CartSegment.CartType == CartType.Cash))
                    {
                        Log.Info("ReCallAsync assigning HomeDeliveryAttributes ---", MethodBase.GetCurrentMethod());
                        this.CartSegment.HomeDeliveryAttribute = model.SelectedHoldItem.HomeDeliveryAttributes;

                        // The delivery type, name and flags are restored only when the delivery
                        // type list is loaded. Date, time and address are handled below either
                        // way.
                        if (this.DeliveryTypeViewModel.DeliveryTypes != null)
                        {
                            this.DeliveryTypeViewModel.SelectedDeliveryAddress = model.SelectedHoldItem.DeliveryAddress;
                            this.DeliveryTypeViewModel.SelectedDeliveryType = this.DeliveryTypeViewModel.DeliveryTypes.FirstOrDefault(type => type.Id == model.SelectedHoldItem.HomeDeliveryAttributes.DeliveryId);

                            this.DeliveryTypeViewModel.SelectedDeliveryAttribute = this.DeliveryTypeViewModel.SelectedDeliveryType;
                            this.SalesCustomizationToClientBridge.DeliveryTypeName = this.DeliveryTypeViewModel.SelectedDeliveryType.DeliveryType;
                            this.DeliveryTypeName = this.SalesCustomizationToClientBridge.DeliveryTypeName;
                            this.IsDeliveryBill = !(AppSettings.WebReporter.AppType.RestrictDeliveryTypeInLoadSo && !string.IsNullOrEmpty(this.CartSegment.SONOContent));
                            // The delivery type tag shows only when the type name is non-empty and
                            // the selected type's Id is not 2.
                            this.ShowDeliveryType = !(string.IsNullOrEmpty(this.DeliveryTypeName) || this.DeliveryTypeViewModel.SelectedDeliveryType.Id == 2) ? Visibility.Visible : Visibility.Collapsed;
                        }

                        // All whitespace is stripped before parsing, so "10 : 30" becomes "10:30"
                        // and parses as 10 hours 30 minutes. Text that still fails to parse throws
                        // into the catch.
                        string deliveryTime = Regex.Replace(model.SelectedHoldItem.HomeDeliveryAttributes.DeliveryTime, @"\s", string.Empty);
                        this.DeliveryTypeViewModel.SelectedTime = TimeSpan.Parse(deliveryTime, CultureInfo.InvariantCulture);
                        this.DeliveryTypeViewModel.SelectedDate = Convert.ToDateTime(model.SelectedHoldItem.HomeDeliveryAttributes.DeliveryDate, CultureInfo.InvariantCulture);

                        // Third-party mode skips the address display, date-time label and action
                        // buttons. It keeps the date and time restored above.
                        if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                        {
                            if (model.SelectedHoldItem.DeliveryAddress != null)
                            {
                                // The address is formatted only when present, and
                                // ShowDeliveryAddress additionally needs the ShowDeliveryAddress
                                // setting and non-blank text.
                                this.DeliveryAddressDetails = FormatDeliveryAddress(model.SelectedHoldItem.DeliveryAddress);
                                this.ShowDeliveryAddress = (AppSettings.WebReporter.AppType.ShowDeliveryAddress && !string.IsNullOrEmpty(this.DeliveryAddressDetails) && !string.IsNullOrWhiteSpace(this.DeliveryAddressDetails)) ? Visibility.Visible : Visibility.Collapsed;
                            }

                            this.SelectedDateTime = this.DeliveryTypeViewModel.SelectedDate.ToString("MM/dd/yyyy") + ", " + this.DeliveryTypeViewModel.SelectedTime.Hours + ":" + this.DeliveryTypeViewModel.SelectedTime.Minutes;
                            this.SelectedDateTimeVisibility = !string.IsNullOrEmpty(this.SelectedDateTime) ? Visibility.Visible : Visibility.Collapsed;

                            // The edit button needs both the base-product permission to create
                            // delivery addresses and a visible address.
                            this.ShowDeliveryAddressEditButtonVisibility = AppSettings.WebReporter.CurrentBaseProduct.AllowToCreateDeliveryAddress && this.ShowDeliveryAddress == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;

                            // The button collapses only when type, address and date-time are all
                            // empty. Because SelectedDateTime is non-empty here, this yields
                            // Visible.
                            this.ShowDeliveryRemoveButton = !((this.ShowDeliveryType != Visibility.Visible || string.IsNullOrEmpty(this.DeliveryTypeName))
                                                               && (string.IsNullOrEmpty(this.DeliveryAddressDetails) || string.IsNullOrWhiteSpace(this.DeliveryAddressDetails))
                                                               && string.IsNullOrEmpty(this.SelectedDateTime)) ? Visibility.Visible : Visibility.Collapsed;
                        }
                    }

                    #endregion

                    #region Bill Remarks
                    if (!string.IsNullOrEmpty(model.SelectedHoldItem.BillRemarks))
                    {
                        Log.Info("ReCallAsync assigning bill remarks ---", MethodBase.GetCurrentMethod());
                        // Remarks are applied only when non-empty, so ShowRemarks stays unchanged
                        // for holds without remarks.
                        this.CartSegment.BillRemarks = model.SelectedHoldItem.BillRemarks;
                        this.SalesCustomizationToClientBridge.BillRemarks = this.CartSegment.BillRemarks;
                        this.ShowRemarks = Visibility.Visible;
                    }
                    #endregion

                    #region DO

                    if (!string.IsNullOrEmpty(model.SelectedHoldItem.DoNumber))
                    {
                        this.CartSegment.DONumber = model.SelectedHoldItem.DoNumber.Trim();
                        this.CartSegment.TotalNetLoanAmount = model.SelectedHoldItem.TotalNetLoanAmount;
                        this.SalesCustomizationToClientBridge.DONumber = this.CartSegment.DONumber.Trim();
                        this.ShowDoNoTag = Visibility.Visible;
                        this.IsDOValidated = true;
                    }

                    #endregion

                    #region Send to OMS

                    // The delivery address is passed on whatever the cart type, and even when it
                    // is null.
                    this.SalesCustomizationToClientBridge.SetDeliveryAddress(model.SelectedHoldItem.DeliveryAddress);

                    #endregion

                    Log.Info("ReCallAsync assigning cartsegment ends ---", MethodBase.GetCurrentMethod());
                }

                // The initial value of 1 is never used inside the loop, because products is
                // non-empty there and the key is recomputed from the maximum.
                int productKey = 1;
                foreach (Product product in products)
                {
                    #region Serialised Stock
                    // SKU details are kept only for lines with a Higher or None discrepancy. Other
                    // lines lose them, which also skips their stock adjustment below.
                    if (!(product.SODiscrepancyDetail == SODiscrepancyDetails.Higher || product.SODiscrepancyDetail == SODiscrepancyDetails.None))
                    {
                        product.SkuDetail = null;
                    }

                    // With local stock reservation, the held quantity is added back to the SKU's
                    // stock figure.
                    if (AppSettings.WebReporter.AppType.PerformLocalReserveStock)
                    {
                        // Lines are not grouped when grouping is disabled or the product is
                        // weighable or serialized. In that case every held line with the same
                        // SkuId is summed, so quantities 2 and 3 add 5. Otherwise only the first
                        // matching line's quantity is added.
                        if (products.Count > 0 && (AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping || product.IsWeighableValue || product.ProductType.Equals("SERIALIZED", StringComparison.OrdinalIgnoreCase)) && product.SkuDetail != null &&
                            model.SelectedHoldItem.Products.Any(i => i.SkuId == product.SkuDetail?.Id))
                        {
                            double totalQuantity = 0;
                            foreach (var skuPro in model.SelectedHoldItem.Products.Where(i => i.SkuId == product.SkuDetail?.Id))
                                totalQuantity += skuPro.Quantity;

                            product.SkuDetail.StockQuantity = (product.SkuDetail.StockQuantity) + totalQuantity;
                        }
                        else
                        {
                            if (product.SkuDetail != null) product.SkuDetail.StockQuantity = (product.SkuDetail.StockQuantity) + (model.SelectedHoldItem?.Products?.FirstOrDefault(i => i.SkuId == product.SkuDetail?.Id)?.Quantity ?? 0);
                        }

                        // Matrix products also raise TotalStock by the first matching held line's
                        // quantity, or by 0 when nothing matches.
                        if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase)) product.TotalStock = (product.TotalStock) + (model.SelectedHoldItem?.Products.FirstOrDefault(i => i.SkuId == product.SkuDetail?.Id)?.Quantity ?? 0);
                    }
                    #endregion

                    #region Product Key
                    if (products.Count > 0)
                    {
                        // The maximum is taken over all products on every pass, including keys
                        // from the conversion. For keys 1, 2, 3 the loop assigns 4, 5 and 6, so
                        // keys stay unique and rise in list order.
                        int maxProductKey = products.Select(i => i.Key).Max();
                        productKey = (maxProductKey + 1);
                    }
                    product.Key = productKey;
                    #endregion

                    #region Grid Assignment

                    // The grid receives the ToModel result rather than the loop's product, and the
                    // grid's local list is refreshed after each add.
                    Product billGridItemModel = product.ToModel();
                    this.BillGridModelItems.BillItem?.Add(billGridItemModel);
                    this.BillGridModelItems.SetLocalListAfterRecall();
                    #endregion

                }

                // The hold is removed only after the grid is filled, so a failed step keeps it.
                await this.HoldRepositryAccess.RemoveHoldAsync(model.SelectedHoldItem, this.SyncEngine, token);

                // Setting model to null affects only this method's local parameter, not the
                // caller's reference.
                products?.Clear();
                model = null;
                reCallResult.Result = true;
            }
            catch (Exception exception)
            {
                reCallResult.Result = false;
                // Failures are wrapped as a business-logic warning with the RecallInvoice code and
                // returned to the caller rather than rethrown. A failure before the removal step
                // leaves the hold in place.
                InternalException internalHandlingException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.RecallInvoice, ExceptionType.WARNING, true);
                reCallResult.InternalException = internalHandlingException;
                Log.Error(internalHandlingException, MethodBase.GetCurrentMethod());
            }

            return reCallResult;
        }

        #endregion
    }
}
