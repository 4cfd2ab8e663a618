/*
 * Decodes a scanned weighable barcode using the configured WeighableBarcodeProfile layouts and
 * returns the matching product with the decoded values attached. GetWeighableProduct picks a
 * profile by barcode length, and by the first prefix character when several profiles match.
 * SeparateFields then cuts the sku, prefix, amount and weight out of the barcode by 1-based
 * Start/End positions and looks the product up by sku alias. BuildProducts turns that lookup into
 * a Product carrying the WeighableBarcodeResult. AssignWeighableProduct later checks that
 * product's decoded rate against its SKU details. The lookup is passed from SeparateFields to
 * BuildProducts through the productResult field, so the two must run in that order on the same
 * instance.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using WeighableResult = Evvevo.POS.Core.Domain.Models.WeighableResult;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class WeighableBarcodeSearch
    {
        /// <summary>
        /// Written by SeparateFields and read by BuildProducts. It keeps the last alias lookup
        /// between calls, including a failed one.
        /// </summary>
        OperationResult<Product> productResult;
        /// <summary>
        /// GETTING PRODUCT WHEN WEIGHABLE BARCODE SCAN
        /// LOGIC: SEPARATE EACH FIELD IN WEIGHABLEBARCODEPROFILE FIELDS LIST 
        /// AND STORE IN WEIGHABLEBARCODERESULT
        /// GET PRODUCT BASED ON SKU ALIAS
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetWeighableProduct(SyncEngine syncEngine,
            string filter, CancellationToken token, bool isItemwiseReturn = false)
        {
            var result = new OperationResult<Product>();
            try
            {
                Log.Info("Weighable barcode scan -------- Contract - 1", MethodBase.GetCurrentMethod(), "");

                // With no profiles configured, or a setting that is not a profile sequence, the
                // method returns a result whose Result is null and which has no error.
                if (AppSettings.WebReporter.WeighableBarcodeProfile is System.Collections.Generic.IEnumerable<WeighableBarcodeProfile> weighableBarcodeProfiles && weighableBarcodeProfiles.Any())
                {
                    bool separateFieldsResult = false;
                    var weighableBarcodeResult = new WeighableBarcodeResult();
                    // Only profiles whose Length equals the scanned length are candidates, so a
                    // 13-character scan considers only Length-13 profiles.
                    var weighableBarcodeprofilesList = weighableBarcodeProfiles.Where(i => i.Length == filter.Length).ToList();
                    WeighableBarcodeProfile weighableBarcodeprofile;
                    if (weighableBarcodeprofilesList?.Count > 1)
                    {
                        // When several profiles share the length, only the first character of each
                        // profile's prefix PrefixValue is compared with the first scanned
                        // character. If none matches, the profile is null and the method returns
                        // early.
                        weighableBarcodeprofile = weighableBarcodeprofilesList.FirstOrDefault(i => i.WeighableBarcodeFields.FirstOrDefault(j => j.Name == "prefix" && j.PrefixValue[0].ToString() == filter[0].ToString()) != null);
                    }
                    else
                    {
                        weighableBarcodeprofile = weighableBarcodeprofilesList?.FirstOrDefault();
                    }

                    if (weighableBarcodeprofile == null)
                    {
                        return result;
                    }

                    // Fields whose Start is "0" count as unused, and only fields with Status
                    // "Active" take part in decoding.
                    var weighableBarcodeField = weighableBarcodeprofile.WeighableBarcodeFields.Where(i => !i.Start.Equals("0", StringComparison.OrdinalIgnoreCase) && i.Status.Equals("Active", StringComparison.OrdinalIgnoreCase));

                    int filterLen = filter.Length;
                    if (filterLen == weighableBarcodeprofile.Length)
                    {
                        separateFieldsResult = await SeparateFields(weighableBarcodeResult, weighableBarcodeField, filter, syncEngine);
                    }

                    // SeparateFields returns false when the prefix does not match, there is no sku
                    // field or no product is found by the alias; Result then stays null.
                    if (separateFieldsResult)
                    {
                        // BuildProducts may still return null, in item-wise return mode for a
                        // product that is not refundable.
                        result.Result = await BuildProducts(weighableBarcodeResult, isItemwiseReturn);
                    }

                    Log.Info("Weighable barcode scan -------- Contract - 4", MethodBase.GetCurrentMethod(), "");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are mapped to WeighableBarcodeProductNotFound, for example a
                // Substring call whose configured positions run past the end of the scanned
                // barcode.
                var internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.WeighableBarcodeProductNotFound, Evvevo.POS.Core.Exceptions.ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }

            return result;
        }

        /// <summary>
        /// ASSIGN WEIGHABLE PRODUCT - CHECK ACTUAL PRICE AND QUANTITY AVAILABLE 
        /// AND SELECT THE MATCHING SKU DETAIL
        /// </summary>
        public virtual async Task<WeighableResult> AssignWeighableProduct(Product product, CancellationToken token)
        {
            var weighableBarcodeResult = product.WeighableBarcodeResult;
            // Errors recorded while decoding the amount or weight are returned before any SKU
            // matching happens.
            if (weighableBarcodeResult.WeighableErrorResult == WeighableResult.InvalidQuantity
                || weighableBarcodeResult.WeighableErrorResult == WeighableResult.InvalidRate)
            {
                return weighableBarcodeResult.WeighableErrorResult;
            }

            if (weighableBarcodeResult.Rate == 0 && product?.SkuDetails.Count > 0)
            {
                product.SkuDetail = null;
            }
            else if (weighableBarcodeResult.Rate > 0 && product?.SkuDetails.Count > 0)
            {
                // Open items, products allowing negative stock and products whose preparation
                // status is "ASSEMBLY" (in any case) skip the positive-stock requirement.
                var isStockExist = product.IsOpenItem || product.AllowNegativeStock || (product.PreparationStatus != null && StringHelper.ConvertUpper(product.PreparationStatus) == "ASSEMBLY");

                if ((isStockExist && product.SkuDetails.Any(i => i.Price == weighableBarcodeResult.Rate)) ||
                    (!isStockExist && product.SkuDetails.Any(i => i.Price == weighableBarcodeResult.Rate && i.StockQuantity > 0)))
                {
                    product.SkuDetail = isStockExist
                        ? product.SkuDetails.FirstOrDefault(i => i.Price == weighableBarcodeResult.Rate)
                        : product.SkuDetails.FirstOrDefault(i => i.Price == weighableBarcodeResult.Rate && i.StockQuantity > 0);

                    // The product's Price is replaced with the rate decoded from the barcode.
                    product.Price = weighableBarcodeResult.Rate;
                }
                else if (product.SkuDetails.All(i => !(i.Price == weighableBarcodeResult.Rate)))
                {
                    // Returned only when no SKU at all has a price equal to the barcode rate.
                    return WeighableResult.RateMissMatch;
                }
            }
            else if (weighableBarcodeResult.Amount > 0 && product?.SkuDetails.Count > 0)
            {
                product.SkuDetail = null;
            }

            return WeighableResult.Success;
        }

        /// <summary>
        /// BUILD PRODUCTS - ASSIGNING WEIGHABLEBARCODE RESULT TO PRODUCT
        /// </summary>
        private async Task<Product> BuildProducts(WeighableBarcodeResult weighableBarcodeResult, bool isItemwiseReturn = false)
        {
            // Relies on productResult having been set by the SeparateFields call made just before
            // on this instance.
            if (productResult != null && !productResult.HasError && productResult.Result != null)
            {
                var tempProduct = productResult.Result.ToModel();
                // In item-wise return mode a product is kept only when AllowRefund is exactly "Y";
                // otherwise null is returned.
                tempProduct = isItemwiseReturn ? tempProduct.AllowRefund == "Y" ? tempProduct : null : tempProduct;

                if (tempProduct != null)
                {
                    tempProduct.WeighableBarcodeResult = weighableBarcodeResult;
                    return tempProduct;
                }
            }

            return null;
        }

        /// <summary>
        /// CHECK WHETHER PREFIX, WITHIN INPUT STRING EXIST
        /// </summary>
        private bool IsPrefixValid(System.Collections.Generic.IEnumerable<WeighableBarcodeField> weighableBarcodeField, string filter)
        {
            // The prefix field is matched by its trimmed, upper-cased name, skipping fields whose
            // Start is "0".
            var prefixField = weighableBarcodeField.FirstOrDefault(i => "PREFIX".Equals(i.Name.Trim().ToUpperInvariant(), StringComparison.Ordinal) && !i.Start.Equals("0", StringComparison.OrdinalIgnoreCase));

            if (prefixField != null && !string.IsNullOrEmpty(prefixField.PrefixValue))
            {
                // Start and End are 1-based and inclusive, so Start "1" and End "2" give length 2
                // and Substring(0, 2).
                int length = IntHelper.ConvertInt(prefixField.End) - IntHelper.ConvertInt(prefixField.Start) + 1;
                string prefixResult = filter.Substring(IntHelper.ConvertInt(prefixField.Start) - 1, length);
                // The comparison ignores case. A missing prefix field or an empty PrefixValue lets
                // the barcode pass.
                if (!prefixResult.Equals(prefixField.PrefixValue, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// CHECK WHETHER WEIGHABLE BARCODE COMPONENT FIELDS EXIST AND PREFIX IS VALID
        /// SEPERATE EACH FIELD AND ASSIGN PREFIX, AMOUNT OR WEIGHT, ACCORDINGLY
        /// </summary>
        private async Task<bool> SeparateFields(WeighableBarcodeResult weighableBarcodeResult,
          System.Collections.Generic.IEnumerable<WeighableBarcodeField> weighableBarcodeField, string filter, SyncEngine syncEngine)
        {
            // An empty barcode or an empty field list yields false without any product lookup.
            if (!string.IsNullOrEmpty(filter) && weighableBarcodeField != null && weighableBarcodeField?.Count() > 0)
            {
                if (!IsPrefixValid(weighableBarcodeField, filter))
                {
                    return false;
                }

                // A field named "sku", in any case, is required; without it decoding returns
                // false.
                var weighableItemField = weighableBarcodeField.FirstOrDefault(i => "sku".Equals(i.Name, StringComparison.OrdinalIgnoreCase));
                if (weighableItemField != null)
                {
                    int skulength = IntHelper.ConvertInt(weighableItemField.End) - IntHelper.ConvertInt(weighableItemField.Start) + 1;
                    weighableBarcodeResult.ItemAlias = filter.Substring(IntHelper.ConvertInt(weighableItemField.Start) - 1, skulength);

                    // The alias lookup is given CancellationToken.None, so it is not tied to the
                    // caller's cancellation token.
                    productResult = await new ProductRepositry().GetProuctByAliasNameAsync(weighableBarcodeResult.ItemAlias, syncEngine, CancellationToken.None);

                    // If no product is found, the method returns false while productResult still
                    // holds that empty lookup.
                    if (productResult.Result != null)
                    {
                        foreach (var value in weighableBarcodeField)
                        {
                            string valueName = value.Name.Trim().ToUpperInvariant();
                            int length = IntHelper.ConvertInt(value.End) - IntHelper.ConvertInt(value.Start) + 1;
                            switch (valueName)
                            {
                                case "PREFIX":
                                    weighableBarcodeResult.Prefix = filter.Substring(IntHelper.ConvertInt(value.Start) - 1, length);
                                    break;
                                case "AMOUNT":
                                    // Digits are scaled by 10^PrecisionValue: "01250" with
                                    // precision 2 gives 1250 / 100 = 12.5.
                                    weighableBarcodeResult.Amount = filter.Substring(IntHelper.ConvertInt(value.Start) - 1, length).ConvertDouble() / Math.Pow(10, value.PrecisionValue.ConvertDouble());
                                    // A zero amount becomes InvalidRate only when the status is
                                    // not already Success. If a weight field processed earlier set
                                    // Success, a zero amount keeps Success.
                                    weighableBarcodeResult.WeighableErrorResult = weighableBarcodeResult.Amount == 0 && weighableBarcodeResult.WeighableErrorResult != WeighableResult.Success ? WeighableResult.InvalidRate : WeighableResult.Success;
                                    break;
                                case "WEIGHT":
                                    weighableBarcodeResult.Weight = filter.Substring(IntHelper.ConvertInt(value.Start) - 1, length).ConvertDouble() / Math.Pow(10, value.PrecisionValue.ConvertDouble());
                                    // The weight is rounded to the product's DecimalDigitsValue
                                    // places after scaling.
                                    weighableBarcodeResult.Weight = weighableBarcodeResult.Weight.RoundedDouble(productResult.Result.DecimalDigitsValue);
                                    weighableBarcodeResult.WeighableErrorResult = weighableBarcodeResult.Weight == 0 && weighableBarcodeResult.WeighableErrorResult != WeighableResult.Success ? WeighableResult.InvalidQuantity : WeighableResult.Success;
                                    // For products of type "SERIALIZED", any non-zero weight is
                                    // replaced with a quantity of 1.
                                    if (weighableBarcodeResult.Weight != 0 && productResult.Result.ProductType.Equals("SERIALIZED", StringComparison.OrdinalIgnoreCase))
                                    {
                                        weighableBarcodeResult.Weight = 1;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Returns true once the product is found even if an error status was
                        // recorded; AssignWeighableProduct checks that status later.
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
