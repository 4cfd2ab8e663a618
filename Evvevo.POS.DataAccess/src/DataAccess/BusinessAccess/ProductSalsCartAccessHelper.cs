/*
 * Turns one cart Product into display text and WPF Visibility values for the sales cart, and
 * writes every result back onto that same Product. GetProductSalesCartAccessAsync is the only
 * public entry. It runs the private builders in a fixed sequence. Each builder reads the product's
 * prices, discounts, offers, serial, batch and barcode data, along with global settings from
 * AppSettings.WebReporter and ConfigFileResolver.ConfigInfo. Most builders join text fragments
 * with " | " and decide visibility from two things: whether the built text is empty, and which
 * CartDensitySizeType is configured. The helper keeps no fields, so the product passed in is the
 * only state the steps share.
 */
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    using Core.Domain.Models;
    using Core.Exceptions;
    using Core.Helpers;
    using Evvevo.POS.Core.Settings;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using CoreHelper.DataBase.Models;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Holds no state of its own, so one instance can prepare any number of products. Only the
    /// public method is virtual, which means a subclass can replace the whole sequence but not the
    /// individual private steps.
    /// </summary>
    public class ProductSalsCartAccessHelper
    {
        /// <summary>
        /// Gets the product sales cart access.
        /// </summary>
        /// <param name="product">The product.</param>
        public virtual async Task<Product> GetProductSalesCartAccessAsync(Product product, CartSegment cartSegment, CancellationToken token)
        {
            // An exception in any step skips every step after it. The product is still returned
            // with the properties that were already set, and IsUiPropertiesAssigned keeps its
            // earlier value.
            try
            {

                // The steps mostly write separate properties, so their order matters chiefly
                // because a throw stops the rest. Several steps read product, ProductProperty or
                // OpticalDetail directly, so a null in any of them ends the run in the catch
                // below.
                this.AssingProductDesc(product);
                this.AssignBarCodeDesc(product);
                this.AssingProductType(product, cartSegment);
                this.BarcodeVisibility(product);
                this.PricelevelVisbility(product);
                this.OfferVisbileChanges(product);
                this.OfferTagChanges(product);
                DoubleToDecimal(product);
                MeterContent(product);
                ConversionContent(product);
                ConversionInclusiveTax(product);
                PrescriptionNameConversion(product);
                SubProductsCountConversion(product);
                MedicalItemShortNameConversion(product);
                VisibilityMedicalItemConversion(product);
                SalesCartProductDetailsConversion(product);
                BarCodeVisibilityConversion(product);
                SalesCartContentConversion(product);
                MeterVisibility(product);
                MeterContentConversion(product);

                // Reached only when every step above finished without throwing.
                product.IsUiPropertiesAssigned = true;

                return product;
            }
            catch (Exception ex)
            {
                // Wraps the caught exception as a Common internal exception with
                // ErrorCode.ValidateInputFunctionFailed at ERROR level. The empty strings fill the
                // wrapper's remaining text arguments.
                InternalException internalException = ExceptionHandler.Exception(ex,
                string.Empty,
                       "",
                       "",
                       "",
                       InternalExceptionType.Common,
                       ErrorCode.ValidateInputFunctionFailed,
                       ExceptionType.ERROR);


                // The error is logged and not rethrown, so the caller receives the partly prepared
                // product instead of a faulted task.
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());

                return product;
            }

        }

        /// <summary>
        /// Assings the product desc.
        /// </summary>
        /// <param name="product">The product.</param>
        private void AssingProductDesc(Product product)
        {
            // Three outputs are built side by side. builder feeds SaleCartDetails with price,
            // alias, tax, discount, packing, profit and volume. offersBuilder feeds
            // SaleCartDetails2 with the offer discounts. cartsmallContentBuilder feeds the short
            // summary used under Compact density.
            StringBuilder builder = new StringBuilder();
            StringBuilder offersBuilder = new StringBuilder();
            StringBuilder cartsmallContentBuilder = new StringBuilder();
            if (product != null)
            {
                // The price leads the line only in the Touch view. Restaurant verticals show the
                // selected variant's selling price. Other verticals show the edited price,
                // followed by " | MRP : " and the MRP when the GSMRP flag is on.
                if (ConfigFileResolver.ConfigInfo.View == View.Touch)
                {
                    if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
                    {
                        builder.Append(product.SelectedVariant.Selling.RoundedStringWithCurrency());
                    }
                    else
                    {
                        builder.Append(product.EditedPrice.RoundedStringWithCurrency());
                        if (AppSettings.WebReporter.GetConfigBoolValues("GSMRP"))
                        { builder.Append(" | MRP : " + product.Mrp.RoundedStringWithCurrency()); }
                    }
                }

                // The alias checks builder.Length so that a separator appears only when a price
                // precedes it. Outside the Touch view the alias becomes the first fragment.
                if (!string.IsNullOrEmpty(product.AliasName))
                {
                    builder.Append((builder.Length > 0 ? " | " : string.Empty) + AppSettings.WebReporter.AppType.AliasNameContent + ": " + product.AliasName);
                }

                builder.Append((builder.Length > 0 ? " | " : string.Empty) + product.TaxName);

                // ItemDiscountPercentage is rendered as text and parsed back to a double. A failed
                // parse leaves 0, so no discount fragment is added. For example, 5 gives " | Disc.
                // 5%" here and "Disc. 5%" in the compact summary.
                double itemdiscountpercentageoutput = 0;
                double.TryParse(product.ItemDiscountPercentage.ToString(CultureInfo.InvariantCulture), out itemdiscountpercentageoutput);
                if (itemdiscountpercentageoutput > 0)
                {
                    // This part always starts with " | ". It relies on the tax name above having already
                    // put text in the builder.
                    builder.Append(" | Disc. " + product.ItemDiscountPercentage + "%");
                    // The compact summary gets the same discount without a leading separator,
                    // because nothing can come before it there.
                    cartsmallContentBuilder.Append("Disc. " + product.ItemDiscountPercentage + "%");
                }

                // The packing conversion name goes to both the detail line and the compact
                // summary. The compact summary adds " | " only when the discount was written
                // first.
                if (product.SelectedConversion is ConversionMapping conversion)
                {
                    builder.Append(" | " + conversion.Name);
                    cartsmallContentBuilder.Append((cartsmallContentBuilder.Length > 0 ? " | " : string.Empty) + conversion.Name);
                }

                // Profit is added only when ShowProfitInBilling and CalculateProfitMargin are both
                // on. A nonzero margin percentage produces the long form, for example " | Profit:
                // 12.5% - <margin> (Required 10%)". Otherwise a nonzero margin amount alone
                // produces " | Profit : <margin>". When both are zero, nothing is added.
                if (AppSettings.WebReporter.ConfigurationFactory.ShowProfitInBilling && product != null && product.ItemMarginPercentage != 0 && AppSettings.WebReporter.CurrentBaseProduct.CalculateProfitMargin)
                {
                    builder.Append(" | " + "Profit: " + product.ItemMarginPercentage + "% - " + product.ItemMargin.RoundedStringWithCurrency() + " (Required " + product.MinimumMargin + "%)");
                }
                else if (AppSettings.WebReporter.ConfigurationFactory.ShowProfitInBilling && product != null && product.ItemMargin != 0 && AppSettings.WebReporter.CurrentBaseProduct.CalculateProfitMargin)
                {
                    builder.Append(" | " + "Profit : " + product.ItemMargin.RoundedStringWithCurrency());
                }

                // Offer discounts go to the second line in a fixed order: special amount, flat
                // amount, scheme amount, then scheme percentage. Each positive value is preceded
                // by " | " only if an earlier one was written.
                if (product.SpecialOfferItemDiscountAmount > 0)
                {
                    if (offersBuilder.Length > 0)
                    {
                        offersBuilder.Append(" | ");
                    }

                    offersBuilder.Append("Spec Disc: " + product.SpecialOfferItemDiscountAmount.RoundedStringWithCurrency());
                }

                if (product.FlatOfferItemDiscountAmount > 0)
                {
                    if (offersBuilder.Length > 0)
                    {
                        offersBuilder.Append(" | ");
                    }

                    offersBuilder.Append("Flat Disc: " + product.FlatOfferItemDiscountAmount.RoundedStringWithCurrency());
                }

                if (product.SchemeOfferItemDiscountAmount > 0)
                {
                    if (offersBuilder.Length > 0)
                    {
                        offersBuilder.Append(" | ");
                    }

                    offersBuilder.Append("Sch Disc: " + product.SchemeOfferItemDiscountAmount.RoundedStringWithCurrency());
                }

                if (product.SchemeOfferItemDiscountPercentage > 0)
                {
                    if (offersBuilder.Length > 0)
                    {
                        offersBuilder.Append(" | ");
                    }

                    offersBuilder.Append("Sch Disc: " + product.SchemeOfferItemDiscountPercentage + "%");
                }

                // Volumetric verticals add the per-unit volume when it is positive. If a per-litre
                // discount also exists, the total volume discount is TotalVolume times
                // ItemDiscountAmountPerLitre; for example, 20 litres at 1.5 gives "Tot Vol Disc:
                // 30". That number is appended as a plain double, not passed through
                // RoundedStringWithCurrency.
                if (AppSettings.WebReporter.CurrentVertical.IsVolumetric)
                {
                    if (product.Volume > 0)
                    {
                        builder.Append(" | Vol/Unit: " + product.Volume);
                        if (product.ItemDiscountAmountPerLitre > 0)
                        {
                            offersBuilder.Append((offersBuilder.Length > 0 ? " | " : string.Empty) + "Tot Vol Disc: " + (product.TotalVolume * product.ItemDiscountAmountPerLitre));
                        }
                    }
                }

                product.SaleCartDetails = builder.ToString();
                // Each line is visible only when it has text and the density matches. Both detail
                // lines need Default density, while the minimal summary needs Compact, so for any
                // one density setting only one of these groups can show.
                product.SaleCartDetailsVisiblity = !(string.IsNullOrEmpty(builder.ToString()) || ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Default) ? Visibility.Visible : Visibility.Collapsed;
                product.SaleCartDetails2 = offersBuilder.ToString();
                product.SaleCartDetails2Visiblity = !(string.IsNullOrEmpty(offersBuilder.ToString()) || ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Default) ? Visibility.Visible : Visibility.Collapsed;
                product.SaleCartMinimalInformationDetails = cartsmallContentBuilder.ToString();
                product.SaleCartMinimalInformationDetailsVisibility = !(string.IsNullOrEmpty(cartsmallContentBuilder.ToString()) || ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Compact) ? Visibility.Visible : Visibility.Collapsed;

                // ItemRemarksDetails starts with the note and then appends the disease name after
                // " | ". Either part can appear without the other.
                if (!string.IsNullOrEmpty(product.ItemRemarks))
                {
                    product.ItemRemarksDetails = "Note: " + product.ItemRemarks;
                }
                else
                {
                    product.ItemRemarksDetails = string.Empty;
                }

                // ProductProperty is read without a null check. A null here throws and ends the
                // whole run in the public method's catch.
                if (!string.IsNullOrEmpty(product.ProductProperty.DiseaseName))
                {
                    if (product.ItemRemarksDetails.Length > 0)
                    {
                        product.ItemRemarksDetails = product.ItemRemarksDetails + " | ";
                    }

                    product.ItemRemarksDetails = product.ItemRemarksDetails + "Disease: " + product.ProductProperty.DiseaseName;
                }

                // Visibility depends on ItemRemarks alone, not on the combined text. A product
                // with only a disease name therefore gets ItemRemarksDetails filled but collapsed.
                // Visibility also requires Default or Compact density.
                product.SaleCartItemRemarksVisiblity = !(string.IsNullOrEmpty(product.ItemRemarks) || (ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Default && ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Compact)) ? Visibility.Visible : Visibility.Collapsed;

                if (product.IsOpenItem && !string.IsNullOrEmpty(product.OpenItemRemarks))
                {
                    product.SaleCartOpenItemVisiblity = Visibility.Visible;
                }
                else
                {
                    product.SaleCartOpenItemVisiblity = Visibility.Collapsed;
                }

                // The bracketed remarks string is set even when the open-item line is collapsed. A
                // null OpenItemRemarks produces "[]".
                product.SaleCartOpenItemRemarksString = "[" + product.OpenItemRemarks + "]";
            }
        }

        /// <summary>
        /// Assings the type of the product.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="cartSegment">The cart segment.</param>
        private void AssingProductType(Product product, CartSegment cartSegment)
        {
            // Builds the product-type line from these parts in order: Unicode name, serial numbers
            // for serialized items, matrix value, and batch number, each joined by " | ".
            StringBuilder builder = new StringBuilder();
            if (product != null)
            {
                if (product.IsUnicodeMapped)
                {
                    builder.Append(product.UnicodeName);
                }

                // The type is matched after ConvertUpper against "SERIALIZED", so the stored
                // casing does not have to match exactly.
                if (product.ProductType != null && !string.IsNullOrEmpty(product.ProductType.ToString(CultureInfo.InvariantCulture)) && product.ProductType.ToString(CultureInfo.InvariantCulture).ConvertUpper() == "SERIALIZED")
                {
                    if (!string.IsNullOrEmpty(builder.ToString()))
                    {
                        builder.Append(" | ");
                    }

                    if (product.ProductType != null && product.SerialNumber is SerialNumberDetail serialNumberDetail)
                    {
                        // Any non-empty value among SerialNo2 to SerialNo5 counts as multiple
                        // serials, and the first serial is then labelled "SerialNo1:" instead of
                        // "SerialNo:". For example, SerialNo1 "A1" alone gives "SerialNo: A1".
                        // SerialNo1 "A1" with SerialNo3 "C3" gives "SerialNo1: A1,SerialNo3: C3".
                        var isMulpleSerail = !(string.IsNullOrEmpty(serialNumberDetail.SerialNo2) && string.IsNullOrEmpty(serialNumberDetail.SerialNo3) && string.IsNullOrEmpty(serialNumberDetail.SerialNo4)) || !string.IsNullOrEmpty(serialNumberDetail.SerialNo5);
                        StringBuilder serialNumberBuilder = new StringBuilder();
                        serialNumberBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo1) ? string.Empty : (isMulpleSerail ? "SerialNo1: " : "SerialNo: ") + serialNumberDetail.SerialNo1);
                        // Later serials are joined with a comma and no space. The comma is skipped
                        // while the serial text is still empty, so a missing SerialNo1 leaves no
                        // leading comma.
                        serialNumberBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo2) ? string.Empty : (string.IsNullOrEmpty(serialNumberBuilder.ToString()) ? string.Empty : ",") + "SerialNo2: " + serialNumberDetail.SerialNo2);
                        serialNumberBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo3) ? string.Empty : (string.IsNullOrEmpty(serialNumberBuilder.ToString()) ? string.Empty : ",") + "SerialNo3: " + serialNumberDetail.SerialNo3);
                        serialNumberBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo4) ? string.Empty : (string.IsNullOrEmpty(serialNumberBuilder.ToString()) ? string.Empty : ",") + "SerialNo4: " + serialNumberDetail.SerialNo4);
                        serialNumberBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo5) ? string.Empty : (string.IsNullOrEmpty(serialNumberBuilder.ToString()) ? string.Empty : ",") + "SerialNo5: " + serialNumberDetail.SerialNo5);
                        builder.Append(serialNumberBuilder);
                    }
                }

                if (product.MatrixDetailValue != null)
                {
                    if (!string.IsNullOrEmpty(builder.ToString()))
                    {
                        builder.Append(" | ");
                    }

                    builder.Append(product.MatrixDetailValue);
                }

                // The batch is shown when SkuDetail has a non-empty SkuNo and at least one of
                // these holds: expiry checking is on, the vertical is volumetric, or
                // ShowBatchNoInAdditionalInformation is set.
                if ((product.CheckExpiry && product.SkuDetail != null && !string.IsNullOrEmpty(product.SkuDetail.SkuNo)) || (AppSettings.WebReporter.CurrentVertical.IsVolumetric && product.SkuDetail != null && !string.IsNullOrEmpty(product.SkuDetail.SkuNo)) || (AppSettings.WebReporter.ConfigurationFactory.ShowBatchNoInAdditionalInformation && product.SkuDetail != null && !string.IsNullOrEmpty(product.SkuDetail.SkuNo)))
                {
                    if (!string.IsNullOrEmpty(builder.ToString()))
                    {
                        builder.Append(" | ");
                    }

                    builder.Append("Batch: " + product.SkuDetail.SkuNo);
                }

                // The line needs text and Compact or Default density. A SalesOrder cart gets the
                // string set but keeps the line collapsed. In the collapsed branch,
                // SaleCartProductTypeString keeps whatever value it had before.
                if (!string.IsNullOrEmpty(builder.ToString()) && (ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Compact || ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Default))
                {
                    product.SaleCartProductTypeVisiblity = (cartSegment != null && cartSegment.CartType == CartType.SalesOrder) ? Visibility.Collapsed : Visibility.Visible;

                    product.SaleCartProductTypeString = builder.ToString();
                }
                else
                {
                    product.SaleCartProductTypeVisiblity = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Assigns the bar code desc.
        /// </summary>
        /// <param name="product">The product.</param>
        private void AssignBarCodeDesc(Product product)
        {
            // Joins the SKU barcode and the selected EAN code into BarcodeDesc, for example
            // "Barcode: 123 | Eancode: 456". The separator is added only when both exist. A
            // non-null but empty EAN code still adds the "Eancode: " label.
            StringBuilder builder = new StringBuilder();
            if (product != null)
            {
                if (!string.IsNullOrEmpty(product.SkuDetail?.BarCode))
                {
                    builder.Append("Barcode: " + product.SkuDetail.BarCode);
                }

                if (product.SelectedEanCodeDetail?.BarCode != null)
                {
                    if (product.SelectedEanCodeDetail?.BarCode != null && !string.IsNullOrEmpty(product.SkuDetail?.BarCode))
                    {
                        builder.Append(" | ");
                    }

                    builder.Append("Eancode: " + product.SelectedEanCodeDetail.BarCode);
                }

                product.BarcodeDesc = builder.ToString();
            }
        }

        /// <summary>
        /// Sets the barcode visibility.
        /// </summary>
        /// <param name="product">The product.</param>
        private void BarcodeVisibility(Product product)
        {
            // Both barcode visibilities always change together. They are visible only when the
            // BARVIS flag is on, either a SKU barcode or an EAN code exists, and density is
            // Default.
            if (((AppSettings.WebReporter.GetConfigBoolValues("BARVIS") && !string.IsNullOrEmpty(product.SkuDetail?.BarCode)) || (AppSettings.WebReporter.GetConfigBoolValues("BARVIS") && product.SelectedEanCodeDetail?.BarCode != null)) && ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Default)
            {
                product.SaleCartProductBarEanCodeVisiblity = Visibility.Visible;
                product.SaleCartProductBarCodeVisiblity = Visibility.Visible;
            }
            else
            {
                product.SaleCartProductBarEanCodeVisiblity = Visibility.Collapsed;
                product.SaleCartProductBarCodeVisiblity = Visibility.Collapsed;
            }
        }

        private void PricelevelVisbility(Product product)
        {
            // PriceLevelId is turned into text and parsed as a long. A value that does not parse
            // gives 0, and a level of 0 or less hides both markers.
            long.TryParse(product.PriceLevelId.ToString(), out long priceLevelId);
            // When the price list status is "I", a positive level shows the conflict marker
            // whatever the density. Otherwise a positive level shows the normal marker, but only
            // under Compact or Default density.
            if (priceLevelId > 0 && product.ProductProperty.PriceList?.Status == "I")
            {
                product.SaleCartProductPriceLevelConflictVisiblity = Visibility.Visible;
                product.SaleCartProductPriceLevelVisiblity = Visibility.Collapsed;
            }
            else if (priceLevelId > 0 && ((ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Compact) || ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Default))
            {
                product.SaleCartProductPriceLevelVisiblity = Visibility.Visible;
                product.SaleCartProductPriceLevelConflictVisiblity = Visibility.Collapsed;
            }
            else
            {
                product.SaleCartProductPriceLevelVisiblity = Visibility.Collapsed;
                product.SaleCartProductPriceLevelConflictVisiblity = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Doubles to decimal.
        /// </summary>
        /// <param name="product">The product.</param>
        private void DoubleToDecimal(Product product)
        {
            if (product != null)
            {
                // Each amount is rendered and reparsed with the invariant culture before being
                // passed to RoundedStringWithCurrency. A failed parse leaves the value at 0.
                double totalWithDiscountDouble, itemDiscountAmountDouble, editedPriceDouble, mrpDouble;
                double.TryParse(product.TotalWithDiscount.ToString(CultureInfo.InvariantCulture) ?? "0", NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out totalWithDiscountDouble);
                product.SaleCartTotalWithDiscountDecimalString = totalWithDiscountDouble.RoundedStringWithCurrency();

                // Volumetric verticals put the per-litre discount into
                // SaleCartItemDiscountDecimalString in place of the item discount amount.
                if (!AppSettings.WebReporter.CurrentVertical.IsVolumetric) { double.TryParse(product.ItemDiscountAmount.ToString(CultureInfo.InvariantCulture) ?? "0", NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out itemDiscountAmountDouble); }
                else { double.TryParse(product.ItemDiscountAmountPerLitre.ToString(CultureInfo.InvariantCulture) ?? "0", NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out itemDiscountAmountDouble); }

                product.SaleCartItemDiscountDecimalString = itemDiscountAmountDouble.RoundedStringWithCurrency();
                double.TryParse(product.EditedPrice.ToString(CultureInfo.InvariantCulture) ?? "0", NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out editedPriceDouble);
                product.SaleCartEditedPriceDecimalString = editedPriceDouble.RoundedStringWithCurrency();
                double.TryParse(product.Mrp.ToString(CultureInfo.InvariantCulture) ?? "0", NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out mrpDouble);
                product.SaleCartMrpDecimalString = mrpDouble.RoundedStringWithCurrency();
            }
        }

        /// <summary>
        /// Offers the visbile changes.
        /// </summary>
        /// <param name="product">The product.</param>
        private void OfferVisbileChanges(Product product)
        {
            if (product != null)
            {
                // With no offer applied, the special offer name is cleared unless the item is both
                // a return and free. That case, and any free item without an offer, is then set to
                // "Free" by the check below.
                if (!product.IsOfferApplied && (!product.IsReturn || !product.IsFree))
                {
                    product.SaleCartSpecialOfferName = string.Empty;
                }

                // The return tag is cleared or set to "Return" based on IsReturn alone, regardless
                // of the offer flags.
                if (!product.IsReturn)
                {
                    product.SaleCartReturnTag = string.Empty;
                }

                if (product.IsFree && !product.IsOfferApplied)
                {
                    product.SaleCartSpecialOfferName = "Free";
                }

                if (product.IsReturn)
                {
                    product.SaleCartReturnTag = "Return";
                }

                // The offer badge shows for applied offers and for free items alike.
                if (product.IsOfferApplied || product.IsFree)
                {
                    product.SaleCartProductOfferAppliedVisiblity = Visibility.Visible;
                }
                else
                {
                    product.SaleCartProductOfferAppliedVisiblity = Visibility.Collapsed;
                }

                // The scheme offer name needs Default density, while the special, flat and return
                // tags show under Default or Compact. SaleCartSchemeOfferName and
                // SaleCartFlatOfferName are read here but are not set anywhere in this class.
                product.SaleCartSchemeOfferNameVisibility = !(string.IsNullOrEmpty(product.SaleCartSchemeOfferName) || ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Default) ? Visibility.Visible : Visibility.Collapsed;
                product.SaleCartSpecialOfferNameVisibility = !(string.IsNullOrEmpty(product.SaleCartSpecialOfferName) || (ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Default && ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Compact)) ? Visibility.Visible : Visibility.Collapsed;
                product.SaleCartFlatOfferNameVisibility = !(string.IsNullOrEmpty(product.SaleCartFlatOfferName) || (ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Default && ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Compact)) ? Visibility.Visible : Visibility.Collapsed;
                product.SaleCartReturnTagVisibility = !(string.IsNullOrEmpty(product.SaleCartReturnTag) || (ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Default && ConfigFileResolver.ConfigInfo.CartDensitySizeType != AppSettings.CartDensitySizeType.Compact)) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Offers the tag changes.
        /// </summary>
        /// <param name="product">The product.</param>
        private void OfferTagChanges(Product product)
        {
            if (product != null)
            {
                // Free takes precedence over an applied offer: a free item gets the name of
                // OfferType.Free even when IsOfferApplied is also true.
                if (product.IsFree)
                {
                    product.SaleCartOfferAppliedType = OfferType.Free.ToString();
                }
                else if (product.IsOfferApplied)
                {
                    product.SaleCartOfferAppliedType = product.OfferAppliedType.ToString();
                }
                else
                {
                    product.SaleCartOfferAppliedType = string.Empty;
                }
            }
        }

        private void MeterContent(Product product)
        {
            // Meters are shown only when AllowUnit is "Y" and the meter count is nonzero, written
            // as invariant text; for example, 2.5 gives "2.5". Every other non-null product gets
            // empty content.
            if (product != null && product.AllowUnit != null && product.Meters != 0)
            {
                string meterSales = product.AllowUnit == "Y" ? product.Meters.ToString(CultureInfo.InvariantCulture) : string.Empty;
                product.SaleCartMeterContent = meterSales;
            }
            else if (product != null)
            {
                product.SaleCartMeterContent = string.Empty;
            }
        }

        private void ConversionContent(Product product)
        {
            if (product != null && product.SelectedConversion != null)
            {
                product.SaleCartConversionContent = product.SelectedConversion.Name;
            }
            else if (product != null)
            {
                product.SaleCartConversionContent = string.Empty;
            }
        }

        private void ConversionInclusiveTax(Product product)
        {
            // Only text exactly equal to "N" produces "No". "Y" and any other value, including
            // other casings, produce "Yes".
            string isInclTax = product.IsInclusiveTax.ToString();
            if (isInclTax == "Y")
            {
                product.IsInclusiveTaxUI = "Yes";
            }
            else if (isInclTax == "N")
            {
                product.IsInclusiveTaxUI = "No";
            }
            else
            {
                product.IsInclusiveTaxUI = "Yes";
            }
        }
        private void PrescriptionNameConversion(Product product)
        {
            // The prescription label reads "Add" when no prescription is attached and "Rx" once
            // one is. OpticalDetail must not be null.
            if (product.OpticalDetail.Prescription == null)
            {
                product.OpticalDetail.PrescriptionContent = "Add";
            }
            else
            {
                product.OpticalDetail.PrescriptionContent = "Rx";
            }
        }

        private void MedicalItemShortNameConversion(Product product)
        {
            // ItemType is cast to MedicalItemType, and the enum's description, trimmed, becomes
            // the short name.
            MedicalItemType itemType = (MedicalItemType)product.ItemType;
            product.ProductProperty.MedicalItemShortName = EnumHelper.GetDescription<MedicalItemType>(itemType).ToString().Trim();
        }

        private void SalesCartContentConversion(Product product)
        {
            // Builds ProductProperty.SalesCartContent by appending, in order, discount, packing,
            // SKU number and expiry. The discount, packing and expiry fragments each start with "
            // | ".
            StringBuilder builder = new StringBuilder();
            if (product != null)
            {
                double getdiscountpercentageoutput = 0;
                // Formatting and parsing here both use the current culture. A failed parse leaves
                // 0, and no discount fragment is added.
                double.TryParse(product.ItemDiscountPercentage.ToString(), out getdiscountpercentageoutput);
                if (getdiscountpercentageoutput > 0)
                {
                    builder.Append(" | Disc " + product.ItemDiscountPercentage + "%");
                }

                if (product.SelectedConversion != null)
                {
                    if (product.SelectedConversion is ConversionMapping conversion)
                    {
                        builder.Append(" | Packing " + conversion.Name);
                    }
                }

                if (product.SkuNo != null)
                {
                    builder.Append("SkuNo " + product.SkuNo);
                }

                // Expiry needs both a SkuDetail expiry date and an ExpiryFormat. The date is
                // converted to local time before FormatDate is applied.
                if (product.SkuDetail?.ExpiresAt != null && product.ExpiryFormat != null)
                {
                    builder.Append(" | Expiry " + ((DateTimeOffset)product.SkuDetail?.ExpiresAt).ToLocalTime().FormatDate(product.ExpiryFormat));
                }

                product.ProductProperty.SalesCartContent = builder.ToString();
            }
            else
            {
                product.ProductProperty.SalesCartContent = string.Empty;
            }
            // Visibility depends only on whether the content is empty; there is no density check
            // here.
            product.ProductProperty.SalesCartContentVisiblity = !string.IsNullOrEmpty(product.ProductProperty.SalesCartContent) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void MeterContentConversion(Product product)
        {
            if (product != null)
            {
                // Follows the same AllowUnit rule as MeterContent, but without the nonzero check
                // and using current-culture text. AllowUnit "Y" with 0 meters therefore gives "0".
                string meterSales = product.AllowUnit == "Y" ? product.Meters.ToString() : string.Empty;
                product.ProductProperty.MeterContent = meterSales;
            }
            else
            {
                product.ProductProperty.MeterContent = string.Empty;
            }
        }

        private void MeterVisibility(Product product)
        {
            // Meter visibility depends only on the SMETER flag, not on anything in the product.
            if (AppSettings.WebReporter.GetConfigBoolValues("SMETER"))
            {
                product.ProductProperty.MeterVisibility = Visibility.Visible;
            }
            else
            {
                product.ProductProperty.MeterVisibility = Visibility.Collapsed;
            }
        }

        private void BarCodeVisibilityConversion(Product product)
        {
            // Visible only with the BARVIS flag and a non-empty SKU barcode. Unlike
            // BarcodeVisibility, this ignores EAN codes and density.
            if (AppSettings.WebReporter.GetConfigBoolValues("BARVIS") && product != null && product.SkuDetail != null && product.SkuDetail is SkuDetail skuDetail && !string.IsNullOrEmpty(skuDetail.BarCode))
            {
                product.ProductProperty.BarcodeVisiblity = Visibility.Visible;
            }
            else
            {
                product.ProductProperty.BarcodeVisiblity = Visibility.Collapsed;
            }
        }

        private void SalesCartProductDetailsConversion(Product product)
        {
            // Builds the brand, the Unicode name with its IU value, and the matrix value into
            // ProductProperty.SalesCartProductDetailsContent.
            StringBuilder builder = new StringBuilder();
            if (product != null)
            {
                if (!string.IsNullOrEmpty(product.BrandName))
                {
                    builder.Append("Brand: " + product.BrandName);
                }

                if (product.IsUnicodeMapped)
                {
                    // The IU value comes from SkuDetail and renders as empty text when SkuDetail
                    // is null.
                    builder.Append(" | " + product.UnicodeName + $" | {Core.Properties.Resources.SaleCartExtension_IU}:{product.SkuDetail?.IU}");
                }

                // For a serialized type this step adds only a separator, and only when the product
                // is Unicode-mapped. No serial text is appended here.
                if (!string.IsNullOrEmpty(product.ProductType) && product.ProductType.ConvertUpper() == "SERIALIZED")
                {
                    if (product.IsUnicodeMapped)
                    {
                        builder.Append(" | ");
                    }
                }

                if (product.MatrixDetailValue != null)
                {
                    if (product.IsUnicodeMapped)
                    {
                        builder.Append(" | ");
                    }

                    builder.Append(product.MatrixDetailValue);
                }

                // An empty result collapses the section but leaves the old content in place. A
                // non-empty result sets the content but leaves visibility at whatever value it had
                // before.
                if (string.IsNullOrEmpty(builder.ToString()))
                {
                    product.ProductProperty.SalesCartProductDetailsVisibility = Visibility.Collapsed;
                }
                else
                {
                    product.ProductProperty.SalesCartProductDetailsContent = builder.ToString();
                }
            }
        }

        private void VisibilityMedicalItemConversion(Product product)
        {
            // Only Scheduled and ScheduledH1 items show the medical marker; every other item type
            // collapses it.
            if (product.ItemType == (int)MedicalItemType.Scheduled || product.ItemType == (int)MedicalItemType.ScheduledH1)
            {
                product.ProductProperty.MedicalItemVisibility = Visibility.Visible;
            }
            else
            {
                product.ProductProperty.MedicalItemVisibility = Visibility.Collapsed;
            }
        }

        private void SubProductsCountConversion(Product product)
        {
            // These defaults are replaced by the product and its SubProducts list whenever product
            // is non-null.
            List<Product> innerProducts = new List<Product>();

            Product baseProduct = new Product();

            if (product != null)
            {
                baseProduct = product;
                innerProducts = baseProduct.SubProducts;
            }

            double subProductsTotal = 0;
            // The switch keys on the product's own string form. Only the texts "Tax",
            // "ItemDiscountAmount", "TotalWithDiscount" and "EditedPrice" sum the sub-products;
            // any other text leaves the total at 0.
            switch (product.ToString())
            {
                case "Tax":
                    subProductsTotal = innerProducts.Sum(x => x.Tax);
                    break;

                case "ItemDiscountAmount":
                    subProductsTotal = innerProducts.Sum(x => x.ItemDiscountAmount);
                    break;

                case "TotalWithDiscount":

                    // TotalWithDiscount adds the base product's own total to the sub-product sum;
                    // for example, 100 plus sub-totals 20 and 30 gives 150. If SubProducts is
                    // null, the lifted sum becomes null and falls back to 0.
                    double? additionTotalWithDiscount = baseProduct.TotalWithDiscount + innerProducts?.Sum(x => x.TotalWithDiscount);
                    subProductsTotal = additionTotalWithDiscount ?? 0;
                    break;

                case "EditedPrice":
                    subProductsTotal = innerProducts.Sum(x => x.EditedPrice);
                    break;
            }

            // The total is converted to text and parsed back, and the result is then formatted
            // into SubProductsCount with RoundedStringWithCurrency.
            double.TryParse(subProductsTotal.ToString() ?? "0", out double subProductsCount);
            product.ProductProperty.SubProductsCount = subProductsCount.RoundedStringWithCurrency();
        }
    }

}
