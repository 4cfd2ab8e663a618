/*
 * Builds a Hold record from a sale cart, its products and its offer results. GetHoldBuilderAsync
 * turns each product into a HoldProduct row and each offer result into a HoldOffers row, all keyed
 * by the cart id as text. It then fills the hold's totals, discount modes and percentages from the
 * cart, with private helpers supplying the modifiers, discount mode, derived percentages and offer
 * amount. Vertical-specific objects are built asynchronously by the current vertical, and an error
 * there ends the build early. Any exception is logged and returned inside the OperationResult
 * rather than thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.SalesCustomization.BusinessAccess
{
    /// <summary>
    /// Has no fields, so each call works only from its arguments and calls do not share state.
    /// </summary>
    public class HoldBuilder
    {
        /// <summary>
        /// On success Result holds the hold; on any failure only InternalException is set and
        /// Result is left unassigned. The products sequence is enumerated here, in GetHoldModifiers
        /// and in CalculateOfferAmount, so a lazily built sequence is evaluated once per pass.
        /// </summary>
        public async virtual Task<OperationResult<Hold>> GetHoldBuilderAsync(CartSegment cart, IVerticalSpecfications currentVertical, System.Collections.Generic.IEnumerable<Product> products, System.Collections.Generic.List<MultipleOffersResult> multipleOffersResults,
                                                                              bool isCrashHold, CancellationToken token)
        {
            OperationResult<Hold> operationResult = new OperationResult<Hold>();

            try
            {
                // Counts products from 1 in enumeration order, separately from product.RowSeQ. It
                // feeds only OfferItemSlno.
                Int32 rowNum = 1;

                ObservableCollection<HoldProduct> holdProducts = new ObservableCollection<HoldProduct>();

                foreach (Product product in products)
                {
                    #region HoldProduct
                    // Several fields depend on the offer state. OfferItemDiscountPercent becomes
                    // 100 for a Free offer. OfferCode and OfferItemSlno stay 0 unless
                    // IsOfferApplied is true, so the third product with an offer gets slot 3 and
                    // one without gets 0. PriceLevelId is kept only for item-wise price levels.
                    // IsFree is also true for applied Free offers. RowNo copies RowSeQ, which
                    // GetHoldModifiers later uses to find the source product.
                    HoldProduct holdProduct = new HoldProduct
                    {
                        HoldId = cart.CartId.ToString(),
                        ProductId = product.Id,
                        SkuNo = product?.SkuNo ?? string.Empty,
                        SkuId = product?.SkuDetail?.Id ?? 0,
                        RowNo = product.RowSeQ,
                        ItemDiscountPercentage = product.ItemDiscountPercentage,
                        ItemDiscountAmount = product.ItemDiscountAmount,
                        EditedPrice = product.EditedPrice,
                        DiscountMode = product.DiscountMode,
                        Quantity = product.Quantity,
                        FreeQuantity = product.FreeQuantity,
                        Meters = product.Meters,
                        MatrixDetailValue = product.MatrixDetailValue,
                        RepCode = product.RepCode,
                        RepCommision = product.RepCommision,
                        MatrixDetailId = product?.MatrixDetail?.Id,
                        ConversionMappingId = product?.SelectedConversion?.Id ?? 0,
                        IsPriceEditApplied = product.IsPriceEditApplied,
                        ItemRemarks = product.ItemRemarks ?? string.Empty,
                        OpenItemRemarks = product.OpenItemRemarks,
                        IsOfferApplied = product.IsOfferApplied,
                        IsItemWisePriceLevelApplied = product.IsItemWisePriceLevelApplied,
                        PriceLevelId = product.IsItemWisePriceLevelApplied ? product.PriceLevelId : 0,
                        OfferBillDiscountAmount = product.ItemSpecialBillDiscountAmount,
                        OfferBillDiscountPercent = product.ItemSpecialBillDiscountPercentage,
                        BillDiscountPercentage = product.ItemBillDiscountPercentage,
                        BillDiscountAmount = product.ItemBillDiscountAmount,
                        OfferItemDiscountAmount = product.SpecialOfferItemDiscountAmount,
                        OfferItemDiscountPercent = product.IsOfferApplied && product.OfferAppliedType == OfferType.Free ? 100 : product.SpecialOfferItemDiscountPercentage,
                        FlatOfferDiscAmount = product.FlatOfferItemDiscountAmount,
                        FlatOfferDiscPerc = product.FlatOfferItemDiscountPercentage,
                        SpecialItemOfferType = product.SpecialOfferType.ToString(),
                        SchemeOfferItemDiscountAmount = product.SchemeOfferItemDiscountAmount,
                        SchemeOfferItemDiscountAmountPerVolume = product.SchemeOfferItemDiscountAmountPerVolume,
                        SchemeItemDiscountPercent = product.SchemeOfferItemDiscountPercentage,
                        SchemeItemOfferType = product.SchemeOfferType.ToString(),
                        SchemeitemOfferCode = product.SchemeitemOfferCode,
                        SchemeBillDiscountAmount = product.ItemSchemeBillDiscountAmount,
                        SchemeBillDiscountPercentage = product.ItemSchemeBillDiscountPercentage,
                        OfferCode = product.IsOfferApplied ? product.OfferCode : 0,
                        OfferItemSlno = product.IsOfferApplied ? rowNum : 0,
                        ProductDiscountAmountPerLitre = product.ItemDiscountAmountPerLitre,
                        IsFree = product.IsFree || (product.IsOfferApplied && product.OfferAppliedType == OfferType.Free),
                        VolumePerUnit = product.Volume,
                        ValidateStockForAutoLoadItem = product.ValidateStockForAutoLoadItem,
                        IsAutoGeneratedItemFromOffer = product.IsAutoGeneratedItemFromOffer,
                        PriceListItemDiscMode = product.ItemPLDiscMode,
                        PriceListDiscount = product.PriceListDiscount,
                        IsManualSpecialOfferApplied = product.IsManualSpecialOfferApplied,
                        SpecialOfferItemDiscountAmountPerVolume = product.SpecialOfferItemDiscountAmountPerVolume,
                        IsManualRateEditOfferApplied = product.IsManualPriceEditApplied,
                        OfferAppliedPrice = product.OfferAppliedPrice,
                        IsAutoLoadForSo = product.IsAutoLoadForSo,
                        IsEancodeBasedConversion = product.IsEanCodeBasedConversion,
                        SelectedEancode = product.SelectedEanCodeDetail?.BarCode ?? string.Empty,
                        VariantId = product.SelectedVariant?.Id ?? 0,
                        DoNumber = product.DoNumber,
                        SODiscrepancyDetail = product.SODiscrepancyDetail,
                        SODiscrepancy = product.SODiscrepancy,
                        OrderItemId = product.OrderItemId
                    };

                    // The product type is compared after StringHelper.ConvertUpper, so only a type
                    // that converts to "SERIALIZED" takes this branch.
                    if (StringHelper.ConvertUpper(product.ProductType) == "SERIALIZED")
                    {
                        // A serialized product without a SerialNumber leaves SerialAId at its
                        // default.
                        if (product.SerialNumber != null)
                        {
                            holdProduct.SerialAId = product.SerialNumber.AId;
                        }
                    }

                    holdProducts.Add(holdProduct);
                    // Increments for every product, including those without an offer, so
                    // OfferItemSlno reflects the product's position in the list.
                    rowNum++;
                    #endregion
                }

                #region HoldOffers
                // Creates one row per offer result. ProductId falls back to 0 when the result has
                // no Product, but a null Offer would throw and be caught below.
                ObservableCollection<HoldOffers> holdOffers = new ObservableCollection<HoldOffers>();

                foreach (MultipleOffersResult offersResult in multipleOffersResults)
                {
                    HoldOffers holdOfferView = new HoldOffers
                    {
                        HoldId = cart.CartId.ToString(),
                        OfferId = offersResult.Offer.OfferId,
                        ProductId = offersResult?.Product?.Id ?? 0
                    };

                    holdOffers.Add(holdOfferView);
                }
                #endregion

                #region Hold
                // Wherever the mode is Amount and the amount is positive, a percentage is
                // recomputed against the pre-discount total: cart.TotalAmount plus the regular,
                // special and scheme bill discounts. For example, TotalAmount 900 with a bill
                // discount of 100 and no others gives 100 / 1000 × 100 = 10. Otherwise the cart's
                // stored percentage is used. HoldDate is local time in invariant culture. DoNumber
                // calls Trim, so a null DONumber throws and the build ends in the catch below.
                Hold hold = new Hold()
                {
                    Id = cart.CartId.ToString(),
                    Products = holdProducts?.ToList(),
                    OfferList = holdOffers?.ToList(),
                    HoldDate = System.DateTime.Now.ToString(!string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat) ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    TotalAmount = cart.UITotalAmount,
                    TotalQuantity = cart.TotalQuantity,
                    TotalProducts = cart.TotalProduct,
                    PriceLevelId = cart.PriceLevelId,
                    PriceLevelName = cart.PriceLevelName,
                    PriceLevelType = cart.PriceLevelType,
                    SaleCartType = cart.CartType.ToString(),
                    IsCrashedHold = isCrashHold,
                    BillDate = cart.BillDate,
                    TotalBillDiscountAmount = cart.TotalBillDiscountAmount,
                    TotalBillDiscountPercentage = cart.BillDiscountMode == DiscountMode.Amount && cart.TotalBillDiscountAmount > 0 ? GetDiscountPercentageFromAmount(cart.TotalBillDiscountAmount, cart.TotalAmount + cart.TotalBillDiscountAmount + cart.TotalSpecialBillDiscountAmount + cart.TotalSchemeBillDiscountAmount) : cart.BillDiscountPercentage,
                    TotalItemDiscountAmount = cart.TotalItemDiscountAmount,
                    SchemeBillDiscountOfferCode = cart.SchemeOfferCode,
                    SchemeBillDiscountAmount = cart.TotalSchemeBillDiscountAmount,
                    SchemeBillDiscountPercentage = (cart.SchemeBillDiscountMode == DiscountMode.Amount) && (cart.TotalSchemeBillDiscountAmount > 0) ? GetDiscountPercentageFromAmount(cart.TotalSchemeBillDiscountAmount, (cart.TotalAmount + cart.TotalBillDiscountAmount + cart.TotalSpecialBillDiscountAmount + cart.TotalSchemeBillDiscountAmount)) : cart.SchemeBillDiscountPercent,
                    BillDiscountMode = GetDiscountMode(cart.TotalBillDiscountAmount, cart.BillDiscountPercentage, cart.BillDiscountMode.ToString()),
                    BillOfferTotalAmount = cart.TotalSpecialBillDiscountAmount + cart.TotalSpecialItemDiscountAmount,
                    OfferAmount = CalculateOfferAmount(products, cart.TotalSpecialItemDiscountAmount),
                    BillOfferAmount = cart.TotalSpecialBillDiscountAmount,
                    BillOfferPercentage = (cart.SpecialBillDiscountMode == DiscountMode.Amount) && (cart.TotalSpecialBillDiscountAmount > 0) ? GetDiscountPercentageFromAmount(cart.TotalSpecialBillDiscountAmount, (cart.TotalAmount + cart.TotalBillDiscountAmount + cart.TotalSpecialBillDiscountAmount + cart.TotalSchemeBillDiscountAmount)) : cart.SpecialBillDiscountPercent,
                    OfferCode = cart.OfferCode,
                    SalesOrderNumber = cart.SalesOrderNumber,
                    SalesOrderNumberWithPrefix = cart.SONOContent,
                    BillRemarks = cart.BillRemarks,
                    DeliveryAddress = cart.DeliveryAddress as DeliveryAddress,
                    HoldModifiers = GetHoldModifiers(products, holdProducts?.ToList()),
                    HoldOrderTypeId = (cart.OrderType as OrderType)?.Id ?? 0,
                    DoNumber = cart.DONumber.Trim(),
                    DeliveryCharges = cart.DeliveryCharge,
                    PackingCharges = cart.PackingCharge,
                    MiscCharges = cart.MiscCharges,
                    FreightCharges = cart.FreightCharges,
                    TotalNetLoanAmount=cart.TotalNetLoanAmount,
                    AdvanceAmount=cart.AdvanceAmount
                    
            
                };

                // Delivery details are copied only for delivery-bill and order carts. HoldId is
                // set to the hold's Id so the attributes link back to it.
                if ((cart.CartType == CartType.DeliveryBill || cart.CartType == CartType.SalesOrder) && cart.HomeDeliveryAttribute is HomeDeliveryAttribute homeDeliveryAttribute)
                {
                    // Builds a new instance rather than reusing the cart's, so setting HoldId here
                    // leaves the cart's attribute unchanged.
                    hold.HomeDeliveryAttributes = new HomeDeliveryAttribute()
                    {
                        Id = homeDeliveryAttribute.Id,
                        DeliveryDate = homeDeliveryAttribute.DeliveryDate,
                        DeliveryId = homeDeliveryAttribute.DeliveryId,
                        DeliveryTime = homeDeliveryAttribute.DeliveryTime,
                        DeliveryType = homeDeliveryAttribute.DeliveryType,
                        HoldId = hold.Id
                    };
                }

                // currentVertical is used only in this branch, so it must be non-null whenever the
                // cart carries vertical objects.
                if (cart.VerticalObjects != null)
                {
                    // Passes hold.Id so the vertical can tie its rows to this hold.
                    OperationResult<System.Collections.Generic.List<IVerticlHoldObjetcts>> verticalHoldObjects = await currentVertical.OnCreateVerticalHold(cart.VerticalObjects, hold.Id, token);
                    if (!verticalHoldObjects.HasError)
                    {
                        if (verticalHoldObjects.Result != null)
                        {
                            System.Collections.Generic.List<VerticlHoldObjetcts> verticlHoldObjetctsList = new System.Collections.Generic.List<VerticlHoldObjetcts>();
                            // The foreach casts each element to the concrete VerticlHoldObjetcts.
                            // Any other IVerticlHoldObjetcts implementation throws
                            // InvalidCastException, which is handled by the catch below.
                            foreach (VerticlHoldObjetcts verticlHoldObjetcts in verticalHoldObjects?.Result)
                            {
                                verticlHoldObjetctsList.Add(verticlHoldObjetcts);

                            }
                            hold.VerticalHoldObjects = verticlHoldObjetctsList;

                        }
                    }
                    else if (verticalHoldObjects.HasError)
                    {
                        // Returns with only the vertical's exception set. Customer, prescription
                        // and salesman fields are never filled and no hold is returned.
                        operationResult.InternalException = verticalHoldObjects.InternalException;
                        return operationResult;
                    }
                }
                // Customer fields are copied only when the cart's Customer is a Customer.
                // Otherwise only the fixed walk-in name is set and CustomerId keeps its default.
                if (cart.Customer is Customer customer)
                {
                    hold.CustomerId = customer.Id;
                    hold.CustomerMobile = customer.Mobile;
                    hold.CustomerName = customer.Name;
                    hold.IsTreatAsConsumer = customer.IsTreatAsConsumer;
                }
                else
                {
                    hold.CustomerName = "Walk-in Customer";
                }
                // A prescription is linked only when the "Prescription" entry exists and holds a
                // Prescription instance.
                if (cart.VerticalObjects != null && cart.VerticalObjects.ContainsKey("Prescription") && cart.VerticalObjects["Prescription"] is Prescription prescription)
                {
                    hold.UserPrescriptionid = prescription.UserPrescriptionid;
                }
                if (cart.SalesMan is SalesMan salesMan)
                {
                    // The hold stores the salesman's UserId as its SalesManId.
                    hold.SalesManId = salesMan.UserId;
                }

                operationResult.Result = hold;
                #endregion


                return operationResult;
            }
            catch (Exception ex)
            {
                // Every failure in the build, including those rethrown from the helpers, is logged
                // and returned under the same error code instead of propagating.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.EngineProductSearchError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Matches each hold row to its source product by RowSeQ == RowNo and flattens that
        /// product's modifier options into one list. If several products share a RowSeQ, every
        /// matching row takes the first product's modifiers. A missing match or null
        /// SelectedModifierOptions throws NullReferenceException, which ends up in
        /// GetHoldBuilderAsync's catch.
        /// </summary>
        private System.Collections.Generic.List<HoldModifier> GetHoldModifiers(System.Collections.Generic.IEnumerable<Product> products,
                                                                  System.Collections.Generic.List<HoldProduct> holdProducts)
        {
            System.Collections.Generic.List<HoldModifier> holdModifiers = new System.Collections.Generic.List<HoldModifier>();

            foreach (HoldProduct item in holdProducts)
            {
                Product product = products.FirstOrDefault(i => i.RowSeQ == item.RowNo);
                // Each option can hold several modifiers, and every modifier becomes its own
                // HoldModifier row.
                foreach (ModifierOption modifierOption in product.SelectedModifierOptions)
                {
                    foreach (Modifier modifier in modifierOption.Modifiers)
                    {
                        // ItemRowNo and HoldId tie the modifier to its hold row. ItemRefId takes
                        // whatever Id the HoldProduct has at this point, since the builder does
                        // not assign one. ModifierOptionId comes from modifier.ModifierId.
                        HoldModifier holdModifier = new HoldModifier()
                        {
                            Id = modifier.Id,
                            VariantId = modifier.VariantId,
                            Name = modifier.Name,
                            Price = modifier.Price,
                            OriginalPrice = modifier.OriginalPrice,
                            Cost = modifier.Cost,
                            ConfigQuantity = modifier.ConfigQuantity,
                            PreparationStatus = modifier.PreparationStatus,
                            ItemRowNo = item.RowNo,
                            HoldId = item.HoldId,
                            ModifierOptionId = modifier.ModifierId,
                            ItemRefId = item.Id
                        };

                        holdModifiers.Add(holdModifier);
                    }
                }
            }

            return holdModifiers;
        }

        /// <summary>
        /// Returns "Nil" when both the amount and the percentage are zero. Otherwise it matches
        /// mode case-insensitively against Percentage or Amount and falls back to "Nil" for any
        /// other text. For example, amount 50, percentage 0 and mode "amount" give "Amount", while
        /// amount 0 and percentage 0 give "Nil" whatever the mode.
        /// </summary>
        private string GetDiscountMode(double discountAmount, double discountPercentage, string mode)
        {
            if (discountAmount == 0 && discountPercentage == 0)
            {
                return DiscountMode.Nil.ToString();
            }
            else if (string.Equals(mode, DiscountMode.Percentage.ToString(), System.StringComparison.OrdinalIgnoreCase))
            {
                return DiscountMode.Percentage.ToString();
            }
            else if (string.Equals(mode, DiscountMode.Amount.ToString(), System.StringComparison.OrdinalIgnoreCase))
            {
                return DiscountMode.Amount.ToString();
            }

            return DiscountMode.Nil.ToString();

        }

        /// <summary>
        /// Returns amount / total × 100, rounded by DoubleHelper.RoundedDouble. It returns 0 when
        /// either input is zero or negative, which also avoids dividing by zero.
        /// </summary>
        private double GetDiscountPercentageFromAmount(double billDiscountAmount, double totalAmount)
        {
            try
            {
                double percent = 0;
                if ((billDiscountAmount > 0) && (totalAmount > 0))
                {
                    percent = billDiscountAmount / totalAmount * 100;
                    percent = DoubleHelper.RoundedDouble(percent);
                    return percent;
                }
            }
            catch (Exception ex)
            {
                // Logs the failure and then throws, so it surfaces in GetHoldBuilderAsync's catch
                // rather than returning 0.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.EngineSQLSelectError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                throw internalException.InnerException;
            }


            return 0;
        }

        /// <summary>
        /// Starts from the cart's total item offer amount and adds OfferAppliedPrice for each
        /// product whose OfferAppliedType is Free, whether or not IsOfferApplied is set. For
        /// example, 20 plus free items priced 15 and 5 gives 40.
        /// </summary>
        private double CalculateOfferAmount(System.Collections.Generic.IEnumerable<Product> products, double totalItemOfferAmount)
        {
            double offerAmount = totalItemOfferAmount;
            try
            {
                // With no Free products, the input amount is returned unchanged.
                if (products.Any(i => i.OfferAppliedType == OfferType.Free))
                {

                    foreach (Product product in products.Where(i => i.OfferAppliedType == OfferType.Free))
                    {
                        offerAmount += product.OfferAppliedPrice;
                    }
                }
            }
            catch (Exception exception)
            {
                // Unlike the percentage helper, this catch only logs, so the sum gathered so far
                // is still returned.
                InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.EngineSQLSelectError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
            }
            return offerAmount;
        }
    }
}
