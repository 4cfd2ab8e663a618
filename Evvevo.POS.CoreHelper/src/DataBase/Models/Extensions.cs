using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// A static class with no fields, so every method depends only on its arguments. The compiler
    /// picks which ToModel overload runs from the declared type of the argument, not from its
    /// runtime type. Each overload returns a new object, but copy depth varies: value fields and
    /// strings are copied, while reference members that are assigned directly stay shared. Mutating
    /// a nested object reached through a copy can therefore change the source, and a maintainer
    /// adding a field has to choose per member between direct assignment and a nested ToModel call.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Returns a copy of the product so cart edits do not reach the original; null gives null.
        /// Scalar fields are copied. Reference-typed members assigned directly (Variants,
        /// ModifierGroups, AdditionalRowProducts, SelectedVariant, ProductProperty, TaxAliasList
        /// and the like) stay shared with the source. Single nested details get their own ToModel
        /// copy. Lists are rebuilt below.
        /// </summary>
        public static Product ToModel(this Product product)
        {
            // Every collection starts as a new empty instance so AddRange below has a target. The
            // tax, goods and non-zero split-ups are never filled from the source, so a copy always
            // starts with empty split-ups.
            Product newProduct = product == null ? null : new Product
                                                          {
                                                              RowSeQ = product.RowSeQ,
                                                              RowNo = product.RowNo,
                                                              Id = product.Id,
                                                              Name = product.Name,
                                                              BarcodeValue = product.BarcodeValue,
                                                              BarcodeDesc = product.BarcodeDesc,
                                                              Price = product.Price,
                                                              Total = product.Total,
                                                              EditedPrice =  product.EditedPrice,
                                                              AliasName =  product.AliasName,
                                                              EanCode = product.EanCode,
                                                              ProductType = product.ProductType,
                                                              Status = product.Status,
                                                              SyncTS = product.SyncTS,
                                                              CategoryId = product.CategoryId,
                                                              BrandName = product.BrandName,
                                                              BrandId = product.BrandId,
                                                              VerticalType = product.VerticalType,
                                                              ImageUrl = product.ImageUrl,
                                                              ExpiryFormat = product.ExpiryFormat,
                                                              IsInclusiveTax = product.IsInclusiveTax,
                                                              ManufacturerName = product.ManufacturerName,
                                                              TaxId = product.TaxId,
                                                              TaxType = product.TaxType,
                                                              IsGstExempted = product.IsGstExempted,
                                                              SalesAbatementPercentage = product.SalesAbatementPercentage,
                                                              GstCalculationBasedOn = product.GstCalculationBasedOn,
                                                              HsnCode = product.HsnCode,
                                                              Mrp = product.Mrp,
                                                              Cost = product.Cost,
                                                              MinSellingPrice = product.MinSellingPrice,
                                                              SpecialRate = product.SpecialRate,
                                                              AllowRateEdit = product.AllowRateEdit,
                                                              ValidateMinSellingPrice = product.ValidateMinSellingPrice,
                                                              Stock = product.Stock,
                                                              TotalStock = product.TotalStock,
                                                              DecimalDigit = product.DecimalDigit,
                                                              CategoryName = product.CategoryName,
                                                              DiscountApplicable = product.DiscountApplicable,
                                                              ItemDiscountPercentage = product.ItemDiscountPercentage,
                                                              ItemDiscountAmount = product.ItemDiscountAmount,
                                                              MaxItemDiscountPercentage = product.MaxItemDiscountPercentage,
                                                              AllowRefund = product.AllowRefund,
                                                              CostWithoutTax = product.CostWithoutTax,
                                                              PreparationStatus = product.PreparationStatus,
                                                              ConversionApplicable = product.ConversionApplicable,
                                                              AllowNegativeStock = product.AllowNegativeStock,
                                                              DefaultConversionId = product.DefaultConversionId,
                                                              SerialNumberDetailsInternal = new List<SerialNumberDetail>(),
                                                              TaxSplitUp = new Dictionary<ITaxBase, double>(),
                                                              ModifierTaxSplitUp = new List<Dictionary<ITaxBase, double>>(),
                                                              GoodsSplitUp = new Dictionary<ITaxBase, double>(),
                                                              NonZeroTaxSplitUp = new Dictionary<ITaxBase, double>(),
                                                              NonZeroModifierTaxSplitUp = new List<Dictionary<ITaxBase, double>>(),
                                                              ConversionMappings = new List<ConversionMapping>(),

                                                              ProductTypeId = product.ProductTypeId,
                                                              BarCode = product.BarCode,
                                                              IsFromBarCodeScan = product.IsFromBarCodeScan,
                                                              ItemBillDiscountAmount = product.ItemBillDiscountAmount,
                                                              ItemBillDiscountPercentage = product.ItemBillDiscountPercentage,
                                                              Key = product.Key,
                                                              MatrixDetailValue = product.MatrixDetailValue,
                                                              LastSelectMode = product.LastSelectMode,
                                                              LocationId = product.LocationId,
                                                              ModelId = product.ModelId,
                                                              PriceWithoutTax = product.PriceWithoutTax,
                                                              Quantity = product.Quantity,
                                                              FreeQuantity = product.FreeQuantity,
                                                              Meters = product.Meters,
                                                              AllowUnit = product.AllowUnit,
                                                              SerialVersionUID = product.SerialVersionUID,
                                                              SkuNo = product.SkuNo,
                                                              Tax = product.Tax,
                                                              SupplierName = product.SupplierName,
                                                              TaxForSingleQuantity = product.TaxForSingleQuantity,
                                                              SkuDetail = product.SkuDetail is null? null: ToModel(product.SkuDetail),
                                                              MatrixDetail = product.MatrixDetail is null? null : ToModel(product.MatrixDetail),
                                                              TaxName = product.TaxName,
                                                              SerialNumber = product.SerialNumber is null? null : ToModel(product.SerialNumber),
                                                              Box = product.Box,
                                                              CheckExpiry = product.CheckExpiry,
                                                              DrugName = product.DrugName,
                                                              Kom = product.Kom,
                                                              ItemType = product.ItemType,
                                                              Rack = product.Rack,
                                                              Shelf = product.Shelf,
                                                              PriceLevelId = product.PriceLevelId,
                                                              VolumePriceLevelId = product.VolumePriceLevelId,
                                                              PriceLevelName = product.PriceLevelName,
                                                              PricePickedFrom = product.PricePickedFrom,
                                                              IsPriceEditApplied = product.IsPriceEditApplied,
                                                              SaleReturnQty = product.SaleReturnQty,
                                                              SaleReturnFreeQty = product.SaleReturnFreeQty,
                                                              BillNo = product.BillNo,
                                                              MatrixEanCode = product.MatrixEanCode,
                                                              DiscountMode = product.DiscountMode,
                                                              SelectedConversion = product == null ? null : product.SelectedConversion is null? null : ToModel(product.SelectedConversion),
                                                              ConversionFactor = product.ConversionFactor,
                                                              RepCode = product.RepCode,
                                                              DiseaseId = product.DiseaseId,
                                                              RepCommision = product.RepCommision,
                                                              IsUnicodeMapped = product.IsUnicodeMapped,
                                                              IsOfferApplied = product.IsOfferApplied,
                                                              OfferAppliedQty = product.OfferAppliedQty,
                                                              OfferAppliedPrice = product.OfferAppliedPrice,
                                                              OfferAppliedType = product.OfferAppliedType,
                                                              ItemDiscMode = product.ItemDiscMode,
                                                              ItemPLDiscMode = product.ItemPLDiscMode,
                                                              PriceListDiscount = product.PriceListDiscount,
                                                              InvokeSetPriceLevel = product.InvokeSetPriceLevel,
                                                              IsNextAddedItem = product.IsNextAddedItem,
                                                              OfferCode = product.OfferCode,
                                                              SerialNumberDetails = new List<SerialNumberDetail>(),
                                                              UnicodeName = product.UnicodeName,
                                                              EanCodeDetails = new List<EanCodeDetail>(),
                                                              SkuDetails = new List<SkuDetail>(),
                                                              Ingredients = new List<Ingredient>(),
                                                              ItemTaxPreferences = new List<ItemTaxPreference>(),
                                                              TaxSlabId = product.TaxSlabId,

                                                              RowId = product.RowId,
                                                              TotalWithDiscount = product.TotalWithDiscount,
                                                              AllowChangeSelling = product.AllowChangeSelling,
                                                              CompanyCode = product.CompanyCode,
                                                              Description = product.Description,
                                                              DueDays = product.DueDays,
                                                              IsOffer = product.IsOffer,
                                                              MultipleQuantities = product.MultipleQuantities,
                                                              OfferFreeQty = product.OfferFreeQty,
                                                              OfferPerQtyDisc = product.OfferPerQtyDisc,
                                                              OfferProdDisc = product.OfferProdDisc,
                                                              OfferQty = product.OfferQty,
                                                              OfferRate = product.OfferRate,
                                                              Pack = product.Pack,
                                                              ParentItemCode = product.ParentItemCode,
                                                              ParentItemConversion = product.ParentItemConversion,
                                                              ChildItemConversion = product.ChildItemConversion,
                                                              PriceType = product.PriceType,
                                                              PriceTypeDesc = product.PriceTypeDesc,
                                                              SubProducts = new List<Product>(),
                                                              OpticalDetail  = product == null ? null : product.OpticalDetail is null? null : ToModel(product.OpticalDetail),
                                                              IsSubProduct = product.IsSubProduct,
                                                              QuantityInUnit = product.QuantityInUnit,
                                                              NotAppliedConversion = product.NotAppliedConversion,
                                                              ExtraCessPerQty = product.ExtraCessPerQty,
                                                              TaxAliasList = product.TaxAliasList,
                                                              ItemRemarks = product.ItemRemarks,
                                                              WeighableBarcodeResult = product.WeighableBarcodeResult,
                                                              FocusOnField = product.FocusOnField,
                                                              OpenItemRemarks = product.OpenItemRemarks,
                                                              IsWeighable = product.IsWeighable,
                                                              IsWeighableFailure = product.IsWeighableFailure,
                                                              SellBy = product.SellBy,
                                                              IsEanCodeBasedConversion = product.IsEanCodeBasedConversion,
                                                              SelectedEanCodeDetail = product == null ? null : product.SelectedEanCodeDetail is null? null : ToModel(product.SelectedEanCodeDetail),
                                                              AllowFree = product.AllowFree,
                                                              IsFree = product.IsFree,
                                                              MinimumStock = product.MinimumStock,
                                                              ExemptedItemRemark = product.ExemptedItemRemark,
                                                              DefaultMeterQty = product.DefaultMeterQty,
                                                              IsTaxCalculated = product.IsTaxCalculated,
                                                              IsProfitValidated = product.IsProfitValidated,
                                                              SaleCartDetails = product.SaleCartDetails,
                                                              SaleCartDetailsVisiblity = product.SaleCartDetailsVisiblity,
                                                              SaleCartMinimalInformationDetails = product.SaleCartMinimalInformationDetails,
                                                              SaleCartMinimalInformationDetailsVisibility = product.SaleCartMinimalInformationDetailsVisibility,
                                                              ItemRemarksDetails = product.ItemRemarksDetails,
                                                              SaleCartOpenItemRemarksString = product.SaleCartOpenItemRemarksString,
                                                              SaleCartOpenItemVisiblity = product.SaleCartOpenItemVisiblity,
                                                              SaleCartItemRemarksVisiblity = product.SaleCartItemRemarksVisiblity,
                                                              SaleCartProductBarEanCodeVisiblity = product.SaleCartProductBarEanCodeVisiblity,
                                                              SaleCartProductBarCodeVisiblity = product.SaleCartProductBarCodeVisiblity,
                                                              SaleCartProductOfferAppliedVisiblity = product.SaleCartProductOfferAppliedVisiblity,
                                                              SaleCartProductPriceLevelVisiblity = product.SaleCartProductPriceLevelVisiblity,
                                                              SaleCartProductPriceLevelConflictVisiblity = product.SaleCartProductPriceLevelConflictVisiblity,
                                                              SaleCartProductTypeString = product.SaleCartProductTypeString,
                                                              SaleCartProductTypeVisiblity = product.SaleCartProductTypeVisiblity,
                                                              SaleCartTotalWithDiscountDecimalString = product.SaleCartTotalWithDiscountDecimalString,
                                                              SaleCartOfferAppliedType = product.SaleCartOfferAppliedType,
                                                              SaleCartReturnTag = product.SaleCartReturnTag,
                                                              SaleCartConversionContent = product.SaleCartConversionContent,
                                                              SaleCartEditedPriceDecimalString = product.SaleCartEditedPriceDecimalString,
                                                              SaleCartMrpDecimalString = product.SaleCartMrpDecimalString,
                                                              SaleCartItemDiscountDecimalString = product.SaleCartItemDiscountDecimalString,
                                                              SaleCartMeterContent = product.SaleCartMeterContent,
                                                              IsFavAdd = product.IsFavAdd,
                                                              IsAddesAsFav = product.IsAddesAsFav,
                                                              Position = product.Position,
                                                              FavId = product.FavId,
                                                              IsInventoryTracking = product.IsInventoryTracking,
                                                              IsItemWisePriceLevelApplied = product.IsItemWisePriceLevelApplied,
                                                              Volume = product.Volume,
                                                              ItemDiscountAmountPerLitre = product.ItemDiscountAmountPerLitre,
                                                              SpecialOfferItemDiscountAmount = product.SpecialOfferItemDiscountAmount,
                                                              SchemeOfferItemDiscountAmountPerVolume = product.SchemeOfferItemDiscountAmountPerVolume,
                                                              FlatOfferItemDiscountAmount = product.FlatOfferItemDiscountAmount,
                                                              FlatOfferItemDiscountPercentage = product.FlatOfferItemDiscountPercentage,
                                                              SpecialOfferItemDiscountPercentage = product.SpecialOfferItemDiscountPercentage,
                                                              SchemeOfferItemDiscountAmount = product.SchemeOfferItemDiscountAmount,
                                                              SchemeOfferItemDiscountPercentage = product.SchemeOfferItemDiscountPercentage,
                                                              OldItemDiscountAmountPerLitre = product.OldItemDiscountAmountPerLitre,
                                                              SchemeOfferDiscountMode = product.SchemeOfferDiscountMode,
                                                              SpecialOfferDiscountMode = product.SpecialOfferDiscountMode,
                                                              SchemeOfferType = product.SchemeOfferType,
                                                              SpecialOfferType = product.SpecialOfferType,
                                                              ItemSchemeBillDiscountAmount = product.ItemSchemeBillDiscountAmount,
                                                              ItemSchemeBillDiscountPercentage = product.ItemSchemeBillDiscountPercentage,
                                                              ItemSpecialBillDiscountAmount = product.ItemSpecialBillDiscountAmount,
                                                              ItemSpecialBillDiscountPercentage = product.ItemSpecialBillDiscountPercentage,
                                                              SchemeitemOfferCode = product.SchemeitemOfferCode,
                                                              FlatOffers = new List<FlatOffer>(),
                                                              MasterRate = product.MasterRate,
                                                              WarrantyMonth = product.WarrantyMonth,
                                                              ApplyMasterRate = product.ApplyMasterRate,
                                                              PurchasePrice = product.PurchasePrice,
                                                              MinimumSaleQuantity = product.MinimumSaleQuantity,
                                                              PricePolicyType = product.PricePolicyType,
                                                              SaleCartSchemeOfferName = product.SaleCartSchemeOfferName,
                                                              SaleCartSpecialOfferName = product.SaleCartSpecialOfferName,
                                                              SaleCartSpecialOfferNameVisibility = product.SaleCartSpecialOfferNameVisibility,
                                                              SaleCartSchemeOfferNameVisibility = product.SaleCartSchemeOfferNameVisibility,
                                                              SaleCartReturnTagVisibility = product.SaleCartReturnTagVisibility,
                                                              SaleCartDetails2 = product.SaleCartDetails2,
                                                              SaleCartDetails2Visiblity = product.SaleCartDetails2Visiblity,
                                                              OutOfStockVisbility = product.OutOfStockVisbility,
                                                              LimitedStockVisbility = product.LimitedStockVisbility,
                                                              IsReturn = product.IsReturn,
                                                              ImageLocalUrl = product.ImageLocalUrl,
                                                              IsMisMatchSerialFetching = product.IsMisMatchSerialFetching,
                                                              IsUnableToFetch = product.IsUnableToFetch,
                                                              GetOriginalPrice = product.GetOriginalPrice,
                                                              OrderRefRowNo = product.OrderRefRowNo,
                                                              IsAutoLoadItemForEdit = product.IsAutoLoadItemForEdit,
                                                              IsAutoLoadForSo = product.IsAutoLoadForSo,
                                                              IsAutoGeneratedItemFromOffer = product.IsAutoGeneratedItemFromOffer,
                                                              ItemExtraCessAmount = product.ItemExtraCessAmount,
                                                              ValidateStockForAutoLoadItem = product.ValidateStockForAutoLoadItem,
                                                              FlatOfferDiscountAmountPerVolume = product.FlatOfferDiscountAmountPerVolume,
                                                              FlatOfferDiscountMode = product.FlatOfferDiscountMode,
                                                              ParentKey = product.ParentKey,
                                                              IsNonMRP = product.IsNonMRP,
                                                              SaleCartFlatOfferName = product.SaleCartFlatOfferName,
                                                              SaleCartFlatOfferNameVisibility = product.SaleCartFlatOfferNameVisibility,
                                                              Variants = product.Variants,
                                                              ModifierGroups = product.ModifierGroups,
                                                              AdditionalRowProducts = product.AdditionalRowProducts,
                                                              SelectedVariant = product.SelectedVariant,
                                                              ShowcasePrice = product.ShowcasePrice,
                                                              SpecialOfferItemDiscountAmountPerVolume = product.SpecialOfferItemDiscountAmountPerVolume,
                                                              IsManualSpecialOfferApplied = product.IsManualSpecialOfferApplied,
                                                              IsManualPriceEditApplied = product.IsManualPriceEditApplied,
                                                              MinimumMargin = product.MinimumMargin,
                                                              ItemMargin = product.ItemMargin,
                                                              ItemMarginPercentage = product.ItemMarginPercentage,
                                                              ImageSource = product.ImageSource,
                                                              PreviousEditedPrice = product.PreviousEditedPrice,
                                                              ProductProperty = product.ProductProperty,
                                                              IsStockAvailableInLocation = product.IsStockAvailableInLocation,
                                                              EasyBarcode = product.EasyBarcode,
                                                              OrderTypeId = product.OrderTypeId,
                                                              SODiscrepancyDetail = product.SODiscrepancyDetail,
                                                              SODiscrepancy = product.SODiscrepancy,
                                                              IsSODiscrepancy = product.IsSODiscrepancy,
                                                              SODiscrepancyVisibility = product.SODiscrepancyVisibility,
                                                              SelectedModifierOptions = new List<ModifierOption>(),
                                                              ModifierOptions = new List<ModifierOption>(),
                                                              EANAvailability = product.EANAvailability,
                                                              IsUiPropertiesAssigned = product.IsUiPropertiesAssigned,
                                                              DefaultBillingQuantity = product.DefaultBillingQuantity,
                                                              DoNumber = product.DoNumber,
                                                              NetLoanAmount = product.NetLoanAmount,
                                                              DownPayment = product.DownPayment,
                                                              OrderItemId = product.OrderItemId,
                                                              TotalSerialQuantity = product.TotalSerialQuantity,
                                                              BilledQuantity = product.BilledQuantity,
                                                              StatusColumnVisibility = product.StatusColumnVisibility
                                                          };

            // A sub-product's copy keeps SubProducts empty even when the source has some. This
            // stops nesting beyond one level.
            if (product?.SubProducts != null && !product.IsSubProduct)
            {
                // The list is new, but the sub-product objects are the same instances as in the
                // source.
                newProduct?.SubProducts?.AddRange(product?.SubProducts);
            }

            // Each element is copied through its own ToModel, so edits to a copied serial, EAN,
            // SKU, ingredient, offer or modifier option do not reach the original. A null element
            // stays null. A null source list leaves the new list empty, because the
            // null-conditional chain skips AddRange.
            newProduct?.SerialNumberDetails?.AddRange(product?.SerialNumberDetails?.Select(i => ToModel(i)));
            // The internal list is filled from SerialNumberDetails, not from the source's
            // SerialNumberDetailsInternal. Right after copying, both lists hold equal but separate
            // copies.
            newProduct?.SerialNumberDetailsInternal?.AddRange(product?.SerialNumberDetails?.Select(i => ToModel(i)));
            // Each EAN row goes through the EanCodeDetail overload, which copies Id, ItemId,
            // BarCode, Price, SerialVersionUID, ConversionName and ConversionPrice. Any other
            // member of an EAN row is left at its default in the copy. SelectedEanCodeDetail was
            // copied by a separate call in the initializer. So if it pointed at one of these rows
            // in the source, the copy now holds two distinct objects with equal values, and they
            // can only be matched by value, not by reference.
            newProduct?.EanCodeDetails?.AddRange(product?.EanCodeDetails?.Select(i => ToModel(i)));
            // Each tax preference is rebuilt with its Id, Name, Specification, Value, ItemId and
            // AId. Renaming or revaluing a preference on the copied product therefore leaves the
            // source product's preference list untouched, and the copy keeps the same count and
            // order as the source.
            newProduct?.ItemTaxPreferences?.AddRange(product?.ItemTaxPreferences?.Select(i => ToModel(i)));
            // Each batch row gets its own SkuDetail copy. SkuDetail in the initializer was also
            // copied by its own call, so if the source's current SkuDetail was one of these rows,
            // the copy ends up with two separate objects, and a change to one no longer shows in
            // the other. Both copies still carry the source's GroupedSkuList reference.
            newProduct?.SkuDetails?.AddRange(product?.SkuDetails?.Select(i => ToModel(i)));
            // Each ingredient copy carries Quantity, BatchNo, AvailableStock, LocationId and
            // IsChecked. Ticking or unticking an ingredient, or changing its quantity, on the
            // copied product leaves the source product's ingredient state as it was.
            newProduct?.Ingredients?.AddRange(product?.Ingredients?.Select(i => ToModel(i)));
            // Flat offers are rebuilt with their dates, Rate, DiscountPercentage,
            // DiscountPerVolume, Quantity and FreeQuantity. Offer logic run on the copy sees the
            // same terms as on the source without sharing the offer objects, so editing an offer
            // on the copy cannot alter the source's offer.
            newProduct?.FlatOffers?.AddRange(product?.FlatOffers?.Select(i => ToModel(i)));
            // Selected options are copied independently of ModifierOptions on the next line. An
            // option present in both source lists therefore becomes two unrelated copies, and code
            // that looks up the selected option in the full list by reference will not find it on
            // the copy. Matching has to go by Id or other values.
            newProduct?.SelectedModifierOptions?.AddRange(product?.SelectedModifierOptions?.Select(i => ToModel(i)));
            // Each AddRange in this group reads only the source and writes only its own newly
            // created list, so the order of these statements can change without altering the
            // result. Only the SubProducts step above depends on IsSubProduct.
            newProduct?.ModifierOptions?.AddRange(product?.ModifierOptions?.Select(i => ToModel(i)));
            // Null mappings inside the list are kept as null entries, so positions match the
            // source.
            if (product?.ConversionMappings != null)
            {
                // The outer check on the source list does what the null-conditional chains do for
                // the lists above: a null source list leaves the copy's ConversionMappings empty
                // rather than null. SelectedConversion was copied earlier by its own ToModel call.
                // If it pointed at one of these entries in the source, the copy holds a separate
                // object for it, so lookups must compare values such as Id.
                newProduct?.ConversionMappings?.AddRange(product?.ConversionMappings?.Select(i => i != null ? ToModel(i) : null));
            }
            // Null only when the source was null. Otherwise every list created in the initializer
            // is non-null, even where the matching source list was null. Members assigned straight
            // from the source, such as Variants or ModifierGroups, may still be null.
            return newProduct;
        }

        /// <summary>
        /// BlockAll blocks free quantity as well as product discount. Any other OfferControl value
        /// allows free quantity.
        /// </summary>
        public static bool IsFreeQuantityBlocked(this Customer customer)
        {
            // Two of the OfferControl values block free quantity: BlockFree and BlockAll. For
            // example BlockPdisc returns false here but true from IsProductDiscountBlocked, while
            // BlockAll returns true from both. The customer is dereferenced directly, so a null
            // customer throws NullReferenceException rather than returning false.
            if (customer.OfferControl == OfferControl.BlockFree || customer.OfferControl == OfferControl.BlockAll)
                return true;
            else
                return false;
        }

        /// <summary>
        /// BlockAll also counts here, so one BlockAll setting turns off both free quantity and
        /// product discount.
        /// </summary>
        public static bool IsProductDiscountBlocked(this Customer customer)
        {
            // Works like IsFreeQuantityBlocked with BlockPdisc in place of BlockFree. BlockFree
            // alone returns false here, so a customer blocked from free quantity can still receive
            // product discounts, and the reverse also holds for BlockPdisc.
            if (customer.OfferControl == OfferControl.BlockPdisc || customer.OfferControl == OfferControl.BlockAll)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Copy of a flat offer; null gives null.
        /// </summary>
        public static FlatOffer ToModel(this FlatOffer flatOffer)
        {
            // Every member is assigned as it stands, and the copy keeps the same Id, ProductId and
            // BatchId. Code that matches offers to products or batches by those values treats the
            // copy exactly as it treats the source.
            return flatOffer != null ? new FlatOffer
            {
                Id = flatOffer.Id,
                ProductId = flatOffer.ProductId,
                BatchId = flatOffer.BatchId,
                Quantity = flatOffer.Quantity,
                FreeQuantity = flatOffer.FreeQuantity,
                DiscountPercentage = flatOffer.DiscountPercentage,
                Rate = flatOffer.Rate,
                DiscountPerVolume = flatOffer.DiscountPerVolume,
                FromDate = flatOffer.FromDate,
                ToDate = flatOffer.ToDate,
                Name = flatOffer.Name
            } : null;
        }

        /// <summary>
        /// Only the OpticalDetail object is new. Prescription, frame/lens details and product lists
        /// are the same references as in the source.
        /// </summary>
        public static OpticalDetail ToModel(this OpticalDetail opticalDetail)
        {
            // Setting any property on the copy, including replacing Prescription with a different
            // object, leaves the source alone. Only edits made inside the objects referenced by
            // Prescription, FrameAndLensDetails or FrameLensProducts show up on both sides.
            return opticalDetail != null ? new OpticalDetail
            {
                FrameAndLensDetails = opticalDetail.FrameAndLensDetails,
                FrameLensProducts = opticalDetail.FrameLensProducts,
                IsPrescriptionAvilable = opticalDetail.IsPrescriptionAvilable,
                IsRightLensSelect = opticalDetail.IsRightLensSelect,
                LensType = opticalDetail.LensType,
                MergeInOneRow = opticalDetail.MergeInOneRow,
                Prescription = opticalDetail.Prescription,
                PrescriptionNotRequired = opticalDetail.PrescriptionNotRequired,
                ProductCatCombination = opticalDetail.ProductCatCombination
            } : null;
        }

        /// <summary>
        /// Copy of a conversion mapping; null gives null.
        /// </summary>
        public static ConversionMapping ToModel(this ConversionMapping mapping)
        {
            // Dividend, Divisor, ConversionFactor, ConversionVolume and Rate are copied unchanged,
            // so any conversion computed from the copy uses the same inputs as one computed from
            // the source. Id, ConversionId, BaseId and ProductId keep the copy tied to the same
            // records.
            return mapping != null ? new ConversionMapping
            {
                Id = mapping.Id,
                ConversionId = mapping.ConversionId,
                ProductId = mapping.ProductId,
                Name = mapping.Name,
                Dividend = mapping.Dividend,
                Divisor = mapping.Divisor,
                Rate = mapping.Rate,
                BaseId = mapping.BaseId,
                CompanyCode = mapping.CompanyCode,
                ConversionVolume = mapping.ConversionVolume,
                EanCode = mapping.EanCode,
                ConversionFactor = mapping.ConversionFactor,
                Status = mapping.Status,
                SyncTS = mapping.SyncTS
            } : null;
        }

        /// <summary>
        /// Copy of a serial-number row, including its Used and IsAvailable flags; null gives null.
        /// </summary>
        public static SerialNumberDetail ToModel(this SerialNumberDetail serialNumber)
        {
            // All five serial slots are copied, along with AId, ItemId, LocationId, LocationName
            // and Price. Marking a serial row on a copied product leaves the corresponding row in
            // the source product's serial lists as it was.
            return serialNumber != null ? new SerialNumberDetail
            {
                AId = serialNumber.AId,
                SerialNo1 = serialNumber.SerialNo1,
                SerialNo2 = serialNumber.SerialNo2,
                SerialNo3 = serialNumber.SerialNo3,
                SerialNo4 = serialNumber.SerialNo4,
                SerialNo5 = serialNumber.SerialNo5,
                LocationId = serialNumber.LocationId,
                LocationName = serialNumber.LocationName,
                Price = serialNumber.Price,
                Used = serialNumber.Used,
                ItemId = serialNumber.ItemId,
                IsAvailable = serialNumber.IsAvailable
            } : null;
        }

        /// <summary>
        /// Copy of an EAN code row; null gives null.
        /// </summary>
        public static EanCodeDetail ToModel(this EanCodeDetail eanCodeDetail)
        {
            // BarCode travels with its Price and conversion fields. A price chosen through a code
            // on the copied product therefore matches what the source would give for the same
            // code.
            return eanCodeDetail != null ? new EanCodeDetail
            {
                Id = eanCodeDetail.Id,
                ItemId = eanCodeDetail.ItemId,
                BarCode = eanCodeDetail.BarCode,
                Price = eanCodeDetail.Price,
                SerialVersionUID = eanCodeDetail.SerialVersionUID,
                ConversionName = eanCodeDetail.ConversionName,
                ConversionPrice = eanCodeDetail.ConversionPrice,
            } : null;
        }

        /// <summary>
        /// Copy of a tax preference; null gives null.
        /// </summary>
        public static ItemTaxPreference ToModel(this ItemTaxPreference taxPreference)
        {
            // Six members are copied as they stand. Id, AId and ItemId stay equal to the source's,
            // so the copy still refers to the same item and preference record when it is saved or
            // compared.
            return taxPreference != null ? new ItemTaxPreference
            {
                Id = taxPreference.Id,
                Name = taxPreference.Name,
                Specification = taxPreference.Specification,
                Value = taxPreference.Value,
                ItemId = taxPreference.ItemId,
                AId = taxPreference.AId,
            } : null;
        }

        /// <summary>
        /// Copy of an ingredient, including its checked state; null gives null.
        /// </summary>
        public static Ingredient ToModel(this Ingredient ingredient)
        {
            // Both the product code and the ingredient's own product code are copied, together
            // with stock and location. A copy is a complete stand-alone ingredient row that can be
            // edited without touching the source.
            return ingredient != null ? new Ingredient
            {
                Id = ingredient.Id,
                ProductCode = ingredient.ProductCode,
                IngredientProductCode = ingredient.IngredientProductCode,
                Description = ingredient.Description,
                Quantity = ingredient.Quantity,
                BatchNo = ingredient.BatchNo,
                AvailableStock = ingredient.AvailableStock,
                LocationId = ingredient.LocationId,
                IsChecked = ingredient.IsChecked
            } : null;
        }

        /// <summary>
        /// Copy of a SKU row; null gives null. GroupedSkuList is shared with the source, not
        /// copied.
        /// </summary>
        public static SkuDetail ToModel(this SkuDetail skuDetail)
        {
            // Stock, price, cost, supplier, dates, policy, margin and all ten category values are
            // copied field by field. ExpiresAt and PurchaseDate are taken as they are, so expiry
            // or age checks on the copy give the same answers as on the source.
            return skuDetail != null ? new SkuDetail
            {
                Id = skuDetail.Id,
                ItemId = skuDetail.ItemId,
                StockQuantity = skuDetail.StockQuantity,
                StockFreeQuantity = skuDetail.StockFreeQuantity,
                LocationId = skuDetail.LocationId,
                LocationName = skuDetail.LocationName,
                Price = skuDetail.Price,
                Mrp = skuDetail.Mrp,
                Cost = skuDetail.Cost,
                MinSellingPrice = skuDetail.MinSellingPrice,
                SkuNo = skuDetail.SkuNo,
                BarCode = skuDetail.BarCode,
                SupplierName = skuDetail.SupplierName,
                SupplierId = skuDetail.SupplierId,
                ExpiresAt = skuDetail.ExpiresAt,
                CostWithoutTax = skuDetail.CostWithoutTax,
                IU = skuDetail.IU,
                PurchaseDate = skuDetail.PurchaseDate,
                SerialVersionUID = skuDetail.SerialVersionUID,
                Category1 = skuDetail.Category1,
                Category2 = skuDetail.Category2,
                Category3 = skuDetail.Category3,
                Category4 = skuDetail.Category4,
                Category5 = skuDetail.Category5,
                Category6 = skuDetail.Category6,
                Category7 = skuDetail.Category7,
                Category8 = skuDetail.Category8,
                Category9 = skuDetail.Category9,
                Category10 = skuDetail.Category10,
                ManufacturerBatch = skuDetail.ManufacturerBatch,
                PolicyType = skuDetail.PolicyType,
                PolicyRate = skuDetail.PolicyRate,
                GroupedSkuList = skuDetail.GroupedSkuList,
                AllowBatchForBilling = skuDetail.AllowBatchForBilling,
                CostRateWithFree = skuDetail.CostRateWithFree,
                NetRate = skuDetail.NetRate,
                NetRateWithFree = skuDetail.NetRateWithFree,
                TaxAmount = skuDetail.TaxAmount,
                ItemMargin = skuDetail.ItemMargin,
                ItemMarginPercentage = skuDetail.ItemMarginPercentage
            } : null;
        }

        /// <summary>
        /// Copy of a customer; null gives null.
        /// </summary>
        public static Customer ToModel(this Customer customer)
        {
            // CustomerCode is the one member that is normalized: a null code becomes string.Empty
            // in the copy, so string handling on a copied customer's code does not meet null.
            // OfferControl is copied, so IsFreeQuantityBlocked and IsProductDiscountBlocked return
            // the same results for the copy as for the source.
            return customer != null ? new Customer()
            {
                Id = customer.Id,
                FatherHusbandName = customer.FatherHusbandName,
                Name = customer.Name,
                Mobile = customer.Mobile,
                NifNumber = customer.NifNumber,
                NifNumberEdited = customer.NifNumberEdited,
                AadharNumber = customer.AadharNumber,
                Address1 = customer.Address1,
                Address2 = customer.Address2,
                Age = customer.Age,
                AskReminderDays = customer.AskReminderDays,
                CreditDays = customer.CreditDays,
                DefaultDoctor = customer.DefaultDoctor,
                SyncTS = customer.SyncTS,
                CreditLimit = customer.CreditLimit,
                CustomerMasterReferenceId = customer.CustomerMasterReferenceId,
                CustPaymentMode = customer.CustPaymentMode,
                Email = customer.Email,
                Gender = customer.Gender,
                GstNumber = customer.GstNumber,
                VatTin = customer.VatTin,
                IsCreditAllowed = customer.IsCreditAllowed,
                IsDynamicCustomerMaster = customer.IsDynamicCustomerMaster,
                IsGstExempted = customer.IsGstExempted,
                Outstanding = customer.Outstanding,
                PanNumber = customer.PanNumber,
                PriceLevelId = customer.PriceLevelId,
                StateCode = customer.StateCode,
                GstType = customer.GstType,
                IsCustomerEdit = customer.IsCustomerEdit,
                IsSavedInHold = customer.IsSavedInHold,
                InvoiceType = customer.InvoiceType,
                CustomerLocation = customer.CustomerLocation,
                CustomerCode = customer?.CustomerCode ?? string.Empty,
                ExemptedCustomerRemark = customer.ExemptedCustomerRemark,
                Status = customer.Status,
                IsTreatAsConsumer = customer.IsTreatAsConsumer,
                DefaultCustomer = customer.DefaultCustomer,
                LoyaltyPoints = customer.LoyaltyPoints,
                IsLoyaltyApplicable = customer.IsLoyaltyApplicable,
                LoyaltyAmount = customer.LoyaltyAmount,
                LoyaltyPointsValue = customer.LoyaltyPointsValue,
                AllowBilling = customer.AllowBilling,
                CustomerTypeCode = customer.CustomerTypeCode,
                CreditDaysLeft = customer.CreditDaysLeft,
                SalesManCode = customer.SalesManCode,
                AliasName = customer.AliasName,
                AreaCode = customer.AreaCode,
                BeatCode = customer.BeatCode,
                MarketCode = customer.MarketCode,
                CurrentLoyaltyAmount = customer.CurrentLoyaltyAmount,
                CurrentLoyaltyPointsValue = customer.CurrentLoyaltyPointsValue,
                RrnAmount = customer.RrnAmount,
                AnniversaryDate = customer.AnniversaryDate,
                BirthDate = customer.BirthDate,
                Mobile1 = customer.Mobile1,
                Mobile2 = customer.Mobile2,
                Mobile3 = customer.Mobile3,
                Pincode = customer.Pincode,
                Address3 = customer.Address3,
                City = customer.City,
                DistrictName = customer.DistrictName,
                StreetName = customer.StreetName,
                ContactName = customer.ContactName,
                AreaName = customer.AreaName,
                SalesManName = customer.SalesManName,
                CID = customer.CID,
                FullAddress = customer.FullAddress,
                DlExpiryDate = customer.DlExpiryDate,
                DueDays = customer.DueDays,
                DiscountPercentage = customer.DiscountPercentage,
                PrimaryHolder = customer.PrimaryHolder,
                PrimaryHolderId = customer.PrimaryHolderId,
                MediClaimId = customer.MediClaimId,
                DependentSlNo = customer.DependentSlNo,
                MediscorPcnCode = customer.MediscorPcnCode,
                MemberNumber = customer.MemberNumber,
                Origin = customer.Origin,
                PatientRefNumber = customer.PatientRefNumber,
                PatientSurname = customer.PatientSurname,
                ProviderBHFNumber = customer.ProviderBHFNumber,
                Title = customer.Title,
                LastName = customer.LastName,
                OfferControl = customer.OfferControl,
                MinimumMarginControl = customer.MinimumMarginControl,
                BillingId = customer.BillingId
            } : null;
        }

        /// <summary>
        /// Copy of the matrix categories; null gives null.
        /// </summary>
        public static MatrixDetail ToModel(this MatrixDetail matrixDetail)
        {
            // Both the ten category values and their ten names are copied, with Id and ItemId. A
            // copied product shows the same matrix description as its source, and renaming a
            // category on the copy does not rename it on the source.
            return matrixDetail != null ? new MatrixDetail()
            {
                Category1 = matrixDetail.Category1,
                Category2 = matrixDetail.Category2,
                Category3 = matrixDetail.Category3,
                Category4 = matrixDetail.Category4,
                Category5 = matrixDetail.Category5,
                Category6 = matrixDetail.Category6,
                Category7 = matrixDetail.Category7,
                Category8 = matrixDetail.Category8,
                Category9 = matrixDetail.Category9,
                Category10 = matrixDetail.Category10,
                Category1Name = matrixDetail.Category1Name,
                Category2Name = matrixDetail.Category2Name,
                Category3Name = matrixDetail.Category3Name,
                Category4Name = matrixDetail.Category4Name,
                Category5Name = matrixDetail.Category5Name,
                Category6Name = matrixDetail.Category6Name,
                Category7Name = matrixDetail.Category7Name,
                Category8Name = matrixDetail.Category8Name,
                Category9Name = matrixDetail.Category9Name,
                Category10Name = matrixDetail.Category10Name,
                Id = matrixDetail.Id,
                ItemId = matrixDetail.ItemId
            } : null;
        }

        /// <summary>
        /// Copy of an API resource entry; null gives null.
        /// </summary>
        public static ApiResource ToModel(this ApiResource apiResource)
        {
            // Five members are copied as they stand. The result has equal contents but is a
            // different reference, so identity comparisons against the source return false.
            return apiResource != null ? new ApiResource
            {
                Id = apiResource.Id,
                IPadSyncOrder = apiResource.IPadSyncOrder,
                ResourceName = apiResource.ResourceName,
                TableName = apiResource.TableName,
                SyncTS = apiResource.SyncTS
            } : null;
        }
        /// <summary>
        /// Same copy as for ApiResource, for the accounts resource type.
        /// </summary>
        public static AccountsApiResource ToModel(this AccountsApiResource apiResource)
        {
            // This overload runs only when the argument's declared type is AccountsApiResource,
            // and it always returns that type. It copies the same five members as the ApiResource
            // overload, so the two copies of equal data hold equal values.
            return apiResource != null ? new AccountsApiResource
            {
                Id = apiResource.Id,
                IPadSyncOrder = apiResource.IPadSyncOrder,
                ResourceName = apiResource.ResourceName,
                TableName = apiResource.TableName,
                SyncTS = apiResource.SyncTS
            } : null;
        }

        /// <summary>
        /// Copy of a configuration entry; null gives null.
        /// </summary>
        public static Configuration ToModel(this Configuration config)
        {
            // ConfigValue, Lov and Type are copied as stored, with no parsing or checking of the
            // value. A setting copied here reads exactly as the source did until someone edits it.
            return config != null ? new Configuration
            {
                ConfigValue = config.ConfigValue,
                GroupId = config.GroupId,
                GroupName = config.GroupName,
                Id = config.Id,
                Lov = config.Lov,
                Name = config.Name,
                SyncTS = config.SyncTS,
                TagId = config.TagId,
                Type = config.Type
            } : null;
        }

        /// <summary>
        /// Same fields as Configuration, kept as a separate type for register-level settings.
        /// </summary>
        public static RegisterConfiguration ToModel(this RegisterConfiguration config)
        {
            // Nine members are copied, the same as for Configuration. A register setting and a
            // general setting with equal data produce copies with equal values, each of its own
            // type.
            return config != null ? new RegisterConfiguration
            {
                ConfigValue = config.ConfigValue,
                GroupId = config.GroupId,
                GroupName = config.GroupName,
                Id = config.Id,
                Lov = config.Lov,
                Name = config.Name,
                SyncTS = config.SyncTS,
                TagId = config.TagId,
                Type = config.Type
            } : null;
        }

        /// <summary>
        /// Like Configuration, with the owning UserId and PasswordRequired added.
        /// </summary>
        public static UserConfiguration ToModel(this UserConfiguration config)
        {
            // The copy keeps UserId, so it stays attached to the same user, and PasswordRequired
            // travels with the setting value.
            return config != null ? new UserConfiguration
            {
                UserId = config.UserId,
                ConfigValue = config.ConfigValue,
                GroupId = config.GroupId,
                GroupName = config.GroupName,
                Id = config.Id,
                Lov = config.Lov,
                Name = config.Name,
                SyncTS = config.SyncTS,
                TagId = config.TagId,
                Type = config.Type,
                PasswordRequired = config.PasswordRequired
            } : null;
        }

        /// <summary>
        /// Copy of the organization record; null gives null.
        /// </summary>
        public static Organization ToModel(this Organization config)
        {
            // Tax settings (GstNo, TaxId, TaxType, IsUTGST, RegType), financial year bounds, bill
            // print messages and BillPreFix are copied unchanged. Anything that numbers, taxes or
            // prints a bill from the copy sees the same organization settings as from the source.
            return config != null ? new Organization
            {
                AddBillPrintMsg = config.AddBillPrintMsg,
                AddDrugNo = config.AddDrugNo,
                SyncTS = config.SyncTS,
                GstNo = config.GstNo,
                FinancialYearStart = config.FinancialYearStart,
                FinancialYearEnd = config.FinancialYearEnd,
                AddNarration = config.AddNarration,
                Address = config.Address,
                BillPrintMsg = config.BillPrintMsg,
                CinNo = config.CinNo,
                City = config.City,
                CompanyCode = config.CompanyCode,
                CompanyId = config.CompanyId,
                CountryName = config.CountryName,
                CstNo = config.CstNo,
                CurrencySymbol = config.CurrencySymbol,
                DrugNo = config.DrugNo,
                Email = config.Email,
                Fax = config.Fax,
                Id = config.Id,
                Mobile = config.Mobile,
                Name = config.Name,
                Narration = config.Narration,
                Pin = config.Pin,
                State = config.State,
                StateCode = config.StateCode,
                TaxId = config.TaxId,
                TaxType = config.TaxType,
                VerticalId = config.VerticalId,
                VerticalName = config.VerticalName,
                Web = config.Web,
                CalamityCessStartDate = config.CalamityCessStartDate,
                ServiceAuthKey = config.ServiceAuthKey,
                BillPreFix = config.BillPreFix,
                IsUTGST = config.IsUTGST,
                RegType = config.RegType,
                Address2 = config.Address2,
                DateFormat = config.DateFormat,
                PlanName = config.PlanName,
                IsInvoiceRestricted = config.IsInvoiceRestricted
            } : null;
        }

        /// <summary>
        /// Copy of the login details. No null check is made on the source.
        /// </summary>
        public static LoginDetails ToModel(this LoginDetails details)
        {
            // The object is built unconditionally, so details must not be null: the first property
            // read would throw NullReferenceException instead of returning null as the
            // null-checking overloads do. AuthToken and Password are copied into the new object as
            // they stand.
            return new LoginDetails()
            {
                Id = details.Id,
                AuthToken = details.AuthToken,
                UserName = details.UserName,
                Password = details.Password,
                MailId = details.MailId,
                UserImage = details.UserImage,
                ThirdPartyUserId = details.ThirdPartyUserId,
                UserId = details.UserId,
                UserRegistrationNumber = details.UserRegistrationNumber
            };
        }

        /// <summary>
        /// Copy of a payment type; null gives null.
        /// </summary>
        public static Payment ToModel(this Payment payment)
        {
            // Scalar settings are copied directly. MultiCurrencyPayments and SupportedAddons start
            // as new empty lists so the copy never shares the source's list objects, and they are
            // filled after construction.
            var returnValue = payment != null ? new Payment
            {
                Id = payment.Id,
                AllowDenominations = payment.AllowDenominations,
                AllowExcess = payment.AllowExcess,
                ImageUrl = payment.ImageUrl,
                IsFavorite = payment.IsFavorite,
                LedgerCode = payment.LedgerCode,
                Name = payment.Name,
                ProcessingType = payment.ProcessingType,
                PaymentProvider = payment.PaymentProvider,
                OpenCashDrawer = payment.OpenCashDrawer,
                Priority = payment.Priority,
                ShowCouponList = payment.ShowCouponList,
                ShowPosDenominations = payment.ShowPosDenominations,
                IsCustomerMandatory = payment.IsCustomerMandatory,
                Status = payment.Status,
                Type = payment.Type,
                VendorCode = payment.VendorCode,
                VendorName = payment.VendorName,
                MultiCurrencyId = payment.MultiCurrencyId,
                DisplayOrder = payment.DisplayOrder,
                InsurancePk = payment.InsurancePk,
                MultiCurrencyPayments = new List<Payment>(),
                SupportedAddons = new List<SupportedAddons>(),
                AddonPk = payment.AddonPk,
                ServiceCharge = payment.ServiceCharge
            } : null;

            // The two lists are new, but their elements are the same Payment and addon instances
            // as in the source.
            if (returnValue != null)
            {
                // A null source list skips the AddRange, leaving the copy's MultiCurrencyPayments
                // empty rather than null.
                if (payment.MultiCurrencyPayments != null)
                {
                    // AddRange keeps the source order. Index-based lookups into
                    // MultiCurrencyPayments line up between copy and source, and the copy has the
                    // same count.
                    returnValue.MultiCurrencyPayments.AddRange(payment.MultiCurrencyPayments);
                }
                // The addon list is filled in the same order as the source, so its count and
                // sequence match. Adding or removing an addon on the copy does not change the
                // source's list.
                returnValue.SupportedAddons.AddRange(payment.SupportedAddons);
            }

            // Null when the source payment was null. Otherwise a Payment whose two lists are
            // distinct from, but equal in content to, the source's lists.
            return returnValue;
        }

        /// <summary>
        /// Copy of a category. No null check is made on the source.
        /// </summary>
        public static Category ToModel(this Category category)
        {
            // Built unconditionally, so category must be non-null. ItemCount is copied as a stored
            // number; it is not recounted from any items.
            return new Category() {Id = category.Id, DisplayOrder = category.DisplayOrder, ItemCount = category.ItemCount, Name = category.Name, Status = category.Status, SyncTS = category.SyncTS};
        }

        /// <summary>
        /// Copy of a location. No null check is made on the source.
        /// </summary>
        public static Location ToModel(this Location location)
        {
            // Every assignment reads location directly, so a null argument throws
            // NullReferenceException. Tax fields, BillPrefix, RegisterId, OutletId and
            // ParentLocation are all copied as they stand, so the copy carries the same settings
            // the source did.
            return new Location()
            {
                Address = location.Address,
                City = location.City,
                CompanyId = location.CompanyId,
                Email = location.Email,
                CountryName = location.CountryName,
                Id = location.Id,
                CstNo = location.CstNo,
                CurrencySymbol = location.CurrencySymbol,
                ErpCode = location.ErpCode,
                GstNo = location.GstNo,
                GstType = location.GstType,
                LocalLang = location.LocalLang,
                Mobile = location.Mobile,
                Name = location.Name,
                OutletType = location.OutletType,
                Pin = location.Pin,
                State = location.State,
                StateCode = location.StateCode,
                SyncTS = location.SyncTS,
                TaxId = location.TaxId,
                TaxType = location.TaxType,
                GstRegType = location.GstRegType,
                IsUTGST = location.IsUTGST,
                ParentLocation = location.ParentLocation,
                RegisterId = location.RegisterId,
                BillPrefix = location.BillPrefix,
                UnicodeCompanyName = location.UnicodeCompanyName,
                OutletId = location.OutletId,
                DealerCode = location.DealerCode
            };
        }

        /// <summary>
        /// Copy of outlet location details. No null check is made on the source.
        /// </summary>
        public static OutletLocationDetails ToModel(this OutletLocationDetails outletLocationDetails)
        {
            // Fifteen members are copied unconditionally, including LogoUrl, WarehouseId and
            // GstNo. A null argument throws on the first read instead of returning null.
            return new OutletLocationDetails()
            {
                Id = outletLocationDetails.Id,
                Address = outletLocationDetails.Address,
                City = outletLocationDetails.City,
                CompanyId = outletLocationDetails.CompanyId,
                Email = outletLocationDetails.Email,
                CountryName = outletLocationDetails.CountryName,
                Mobile = outletLocationDetails.Mobile,
                Name = outletLocationDetails.Name,
                Pin = outletLocationDetails.Pin,
                State = outletLocationDetails.State,
                StateCode = outletLocationDetails.StateCode,
                SyncTS = outletLocationDetails.SyncTS,
                LogoUrl = outletLocationDetails.LogoUrl,
                WarehouseId = outletLocationDetails.WarehouseId,
                GstNo = outletLocationDetails.GstNo
            };
        }

        /// <summary>
        /// Copy of print data; null gives null. Only PrintPrescription gets a deep copy. Products
        /// and SaleTaxSummary get new lists holding the same item instances.
        /// </summary>
        public static PrintModel ToModel(this PrintModel printModel)
        {
            // The whole copy is built inside this branch. A null printModel falls through to the
            // final return and yields null.
            if (printModel != null)
            {
            // Products and SaleTaxSummary begin as new empty lists, and PrintPrescription is
            // rebuilt through PrescriptionDetails. Every other member is assigned directly:
            // strings and numbers end up with the same values, and reference-typed members stay
            // shared with the source.
            PrintModel printModelNew = new PrintModel()
            {
                AmountInWords = printModel.AmountInWords,
                Balance = printModel.Balance,
                BillDate = printModel.BillDate,
                BillDateTime = printModel.BillDateTime,
                BillType = printModel.BillType,
                BillTypeName = printModel.BillTypeName,
                DeliveryBill = printModel.DeliveryBill,
                CustomerAddress1 = printModel.CustomerAddress1,
                CustomerAddress2 = printModel.CustomerAddress2,
                CustomerGstNumber=  printModel.CustomerGstNumber,
                CustomerPanNumber = printModel.CustomerPanNumber,
                CustomerVatTin = printModel.CustomerVatTin,
                CustomerAadharNumber = printModel.CustomerAadharNumber,
                CustomerMobile = printModel.CustomerMobile,
                CustomerName = printModel.CustomerName,
                CustomerId = printModel.CustomerId,
                CustomerUnicodeArea = printModel.CustomerUnicodeArea,
                CustomerUnicodeDoor = printModel.CustomerUnicodeDoor,
                CustomerUnicodeName = printModel.CustomerUnicodeName,
                CustomerUnicodeStreet = printModel.CustomerUnicodeStreet,
                BillOfferTotalAmount = printModel.BillOfferTotalAmount,
                GrossAmount  = printModel.GrossAmount,
                InvoiceNo = printModel.InvoiceNo,
                SalesActAsOrderNoWithoutPrefix = printModel.SalesActAsOrderNoWithoutPrefix,
                AdjustedBillNo = printModel.AdjustedBillNo,
                SalesOrderNumber = printModel.SalesOrderNumber,
                SalesOrderPk = printModel.SalesOrderPk,
                JobOrderNumber = printModel.JobOrderNumber,
                InvoicePrefix = printModel.InvoicePrefix,
                TransactionPrefix = printModel.TransactionPrefix,
                Products =  new List<PrintProduct>(),
                RegisterName =  printModel.RegisterName,
                RoundOffAmount = printModel.RoundOffAmount,
                RoundOffAmountWithCurrencySymbol  = printModel.RoundOffAmountWithCurrencySymbol,
                SaleTaxSummary = new List<SaleTaxSummary>(),
                ShopAddress =  printModel.ShopAddress,
                ShopBillPrintMsg1 = printModel.ShopBillPrintMsg1,
                ShopBillPrintMsg2 = printModel.ShopBillPrintMsg2,
                ShopCity  = printModel.ShopCity,
                ShopCstNo  = printModel.ShopCstNo,
                ShopFinancialYearEnd  = printModel.ShopFinancialYearEnd,
                ShopFinancialYearStart  = printModel.ShopFinancialYearStart,
                ShopGstNo  = printModel.ShopGstNo,
                ShopLicenseNo1  = printModel.ShopLicenseNo1,
                ShopMobile  = printModel.ShopMobile,
                ShopName  = printModel.ShopName,
                OrgName  = printModel.OrgName,
                BranchName = printModel.BranchName,
                ShopNarration1  = printModel.ShopNarration1,
                ShopNarration2  = printModel.ShopNarration2,
                ShopState  = printModel.ShopState,
                ShopStateCode  = printModel.ShopStateCode,
                TenderedAmount  = printModel.TenderedAmount,
                Time  = printModel.Time,
                TotalAmount  = printModel.TotalAmount,
                TotalBillDiscountAmount  = printModel.TotalBillDiscountAmount,
                TotalBillDiscountPercentage  = printModel.TotalBillDiscountPercentage,
                TotalCashAmount  = printModel.TotalCashAmount,
                TotalCGSTAmount = printModel.TotalCGSTAmount,
                TotalCreditCardAmount  = printModel.TotalCreditCardAmount,
                TotalWalletAmount  = printModel.TotalWalletAmount,
                CardName  = printModel.CardName,
                CardNumber  = printModel.CardNumber,
                ChequeBankName  = printModel.ChequeBankName,
                ChequeNumber  = printModel.ChequeNumber,
                ChequeDate  = printModel.ChequeDate,
                TotalDiscountAmount  = printModel.TotalDiscountAmount,
                BillAmountWithoutDiscount  = printModel.BillAmountWithoutDiscount,
                TotalItemDiscountAmount  = printModel.TotalItemDiscountAmount,
                TotalPriceWithoutTax  = printModel.TotalPriceWithoutTax,
                TotalProducts  = printModel.TotalProducts,
                TotalQuantity  = printModel.TotalQuantity,
                TotalFreeQuantity  = printModel.TotalFreeQuantity,
                TotalSGSTAmount  = printModel.TotalSGSTAmount,
                TotalCalamityCessAmount  = printModel.TotalCalamityCessAmount,
                TotalCessAmount  = printModel.TotalCessAmount,
                TotalTaxAmount  = printModel.TotalTaxAmount,
                TotalIGSTAmount = printModel.TotalIGSTAmount,
                TotalUTGSTAmount  = printModel.TotalUTGSTAmount,
                UserName  = printModel.UserName,
                YouHaveSavedAmount = printModel.YouHaveSavedAmount,
                LeftLens = printModel.LeftLens,
                RightLens  = printModel.RightLens,
                Frame  = printModel.Frame,
                AdvanceAmount  = printModel.AdvanceAmount,
                CompanyName =  printModel.CompanyName,
                DeliveryAmount  = printModel.DeliveryAmount,
                DeliveryDate  = printModel.DeliveryDate,
                SalesMan  = printModel.SalesMan,
                DeliveryMode  = printModel.DeliveryMode,
                DeliveryTime  = printModel.DeliveryTime,
                EmrNumber  = printModel.EmrNumber,
                PrintPrescription  = PrescriptionDetails(printModel.PrintPrescription),
                CustomerEmail  = printModel.CustomerEmail,
                CustomerStateCode  = printModel.CustomerStateCode,
                CustomerShippingName  = printModel.CustomerShippingName,
                CustomerShippingDoorNo  = printModel.CustomerShippingDoorNo,
                CustomerShippingStreet  = printModel.CustomerShippingStreet,
                CustomerShippingLandmark  = printModel.CustomerShippingLandmark,
                CustomerShippingPlace  = printModel.CustomerShippingPlace,
                CustomerShippingPincode  = printModel.CustomerShippingPincode,
                CustomerShippingMobile = printModel.CustomerShippingMobile,
                CustomerStateName  = printModel.CustomerStateName,
                SalesManName  = printModel.SalesManName,
                TotalCreditSaleAmount = printModel.TotalCreditSaleAmount,
                TotalChequeAmount  = printModel.TotalChequeAmount,
                TotalRRNAmount  = printModel.TotalRRNAmount,
                TotalCouponAmount  = printModel.TotalCouponAmount,
                Outstanding  = printModel.Outstanding,
                TenderedCashAmount  = printModel.TenderedCashAmount,
                TotalAmountWithoutTax  = printModel.TotalAmountWithoutTax,
                GrossTotalAmount  = printModel.GrossTotalAmount,
                LoyaltyAmount  = printModel.LoyaltyAmount,
                LoyaltyPoints  = printModel.LoyaltyPoints,
                CurrentLoyaltyAmount  = printModel.CurrentLoyaltyAmount,
                CurrentLoyaltyPoints  = printModel.CurrentLoyaltyPoints,
                BillOfferAmount  = printModel.BillOfferAmount,
                BillOfferName  = printModel.BillOfferName,
                BillOfferPrecentage  = printModel.BillOfferPrecentage,
                ItemOfferTotalAmount  = printModel.ItemOfferTotalAmount,
                TotalBillDiscountAmountWithSign  = printModel.TotalBillDiscountAmountWithSign,
                TotalBillDiscountPercentageWithLabel = printModel.TotalBillDiscountPercentageWithLabel,
                TotalBillDiscountPercentageAboveTaxWithLabel = printModel.TotalBillDiscountPercentageAboveTaxWithLabel,
                TotalItemDiscountAmountWithLabel  = printModel.TotalItemDiscountAmountWithLabel,
                TotalQuantityandProductsWithLabel  = printModel.TotalQuantityandProductsWithLabel,
                CurrencySymbol  = printModel.CurrencySymbol,
                LocationBillPrefix  = printModel.LocationBillPrefix,
                InvoiceNoWithoutPrefix  = printModel.InvoiceNoWithoutPrefix,
                OrderNoWithPrefixAndSeqDigit  = printModel.OrderNoWithPrefixAndSeqDigit,
                InvoiceNoWithPrefixAndSeqDigit  = printModel.InvoiceNoWithPrefixAndSeqDigit,
                LocationAddress  = printModel.LocationAddress,
                LocationCity  = printModel.LocationCity,
                LocationCountryName  = printModel.LocationCountryName,
                LocationCstNo  = printModel.LocationCstNo,
                LocationGstNo  = printModel.LocationGstNo,
                LocationMobile  = printModel.LocationMobile,
                LocationName  = printModel.LocationName,
                LocationPinCode  = printModel.LocationPinCode,
                LocationStateCode  = printModel.LocationStateCode,
                LocationStateName  = printModel.LocationStateName,
                BillSchemeOfferAmount  = printModel.BillSchemeOfferAmount,
                BillSchemeOfferPercentage  = printModel.BillSchemeOfferPercentage,
                CustomerArea  = printModel.CustomerArea,
                SalesActAsOrderNo  = printModel.SalesActAsOrderNo,
                SalesActAsOrderPrefix  = printModel.SalesActAsOrderPrefix,
                SalesManMobile  = printModel.SalesManMobile,
                ShopEmail  = printModel.ShopEmail,
                TotalItemVolume  = printModel.TotalItemVolume,
                ItemSchemeOfferTotalAmount  = printModel.ItemSchemeOfferTotalAmount,
                TotalItemPrice  = printModel.TotalItemPrice,
                TotalFlatOfferDiscountAmount  = printModel.TotalFlatOfferDiscountAmount,
                TotalItemAmount  = printModel.TotalItemAmount,
                BillDiscountTotalAmount  = printModel.BillDiscountTotalAmount,
                ItemDiscountTotalAmount  = printModel.ItemDiscountTotalAmount,
                TotalItemAmountWithoutItemDiscount  = printModel.TotalItemAmountWithoutItemDiscount,
                DirectPrintString  = printModel.DirectPrintString,
                CustomerNifNumber  = printModel.CustomerNifNumber,
                CreditDays  = printModel.CreditDays,
                CreditLimit  = printModel.CreditLimit,
                SaleBillInfo  = printModel.SaleBillInfo,
                BillRemarks  = printModel.BillRemarks,
                UniqueReferenceNo  = printModel.UniqueReferenceNo,
                CustomerPinCode  = printModel.CustomerPinCode,
                ShopAddress2 = printModel.ShopAddress2,
                CustomerAddress3 = printModel.CustomerAddress3,
                CustomerCity  = printModel.CustomerCity,
                CustomerDistrict  = printModel.CustomerDistrict,
                CustomerStreet  = printModel.CustomerStreet,
                CustomerCode  = printModel.CustomerCode,
                CustomerContactPerson  = printModel.CustomerContactPerson,
                CustomerCID  = printModel.CustomerCID,
                EInvoiceStatus = printModel.EInvoiceStatus,
                Irn  = printModel.Irn,
                QrCode= printModel.QrCode,
                RedeemedLoyaltyAmount  = printModel.RedeemedLoyaltyAmount,
                RedeemedLoyaltyPoints  = printModel.RedeemedLoyaltyPoints,
                EwayNumber  = printModel.EwayNumber,
                EwayStatus = printModel.EwayStatus,
                Narration = printModel.Narration,
                ReceiptAfterBalance  = printModel.ReceiptAfterBalance,
                ReceiptBeforeBalance  = printModel.ReceiptBeforeBalance,
                ReceiptVoucherNumber  = printModel.ReceiptVoucherNumber,
                ShopPanNumber  = printModel.ShopPanNumber,
                TenderType  = printModel.TenderType,
                TotalReceipts  = printModel.TotalReceipts,
                CustomerCategoryName =printModel.CustomerCategoryName,
                SumOfZeroTaxItemAmountWithoutItemDiscount = printModel.SumOfZeroTaxItemAmountWithoutItemDiscount,
                MultiCurrencyBillDiscAmount=printModel.MultiCurrencyBillDiscAmount,
                MultiCurrencyNetAmount=printModel.MultiCurrencyNetAmount,
                MultiCurrencySubTotal=printModel.MultiCurrencySubTotal,
                MultiCurrencyRate=printModel.MultiCurrencyRate,
                MultiCurrencySymbol=printModel.MultiCurrencySymbol,
                MultiCurrencyTotTaxAmount=printModel.MultiCurrencyTotTaxAmount,
                MultiCurrencySubTotalWithoutItemDiscount=printModel.MultiCurrencySubTotalWithoutItemDiscount,
                MultiCurrencySubTotalWithoutTotalDiscount=printModel.MultiCurrencySubTotalWithoutTotalDiscount,
                SubTotalWithoutItemDiscount  = printModel.SubTotalWithoutItemDiscount,
                SubTotalWithoutTotalDiscount  = printModel.SubTotalWithoutTotalDiscount,
                CustomerPhone2 = printModel.CustomerPhone2,
                CustomerBirthDate =  printModel.CustomerBirthDate,
                CustomerAnniversityDate = printModel.CustomerAnniversityDate,
                CustomerPhone3 = printModel.CustomerPhone3,
                CustomerPhone1 = printModel.CustomerPhone1,
                DeliveryChargeAmount = printModel.DeliveryChargeAmount,
                ServiceChargeAmount = printModel.ServiceChargeAmount,
                TotalPackingAmount = printModel.TotalPackingAmount,
                OrderType = printModel.OrderType,
                DeliveryAddress  = printModel.DeliveryAddress,
                DeliveryTypeName  = printModel.DeliveryTypeName,
                TableName  = printModel.TableName,
                WaiterName  = printModel.WaiterName,
                TotalGuest  = printModel.TotalGuest,
                StewardName  = printModel.StewardName,
                TenderTaxAmount  = printModel.TenderTaxAmount,
                PaymentType  = printModel.PaymentType,
                UnicodePaymentName  = printModel.UnicodePaymentName,
                ComboItemName  = printModel.ComboItemName,
                ComboItemQuantity  = printModel.ComboItemQuantity,
                ComboItemVariantName  = printModel.ComboItemVariantName,
                UnicodeTableName  = printModel.UnicodeTableName,
                UnicodeOrderTypeName  = printModel.UnicodeOrderTypeName,
                DoNumber = printModel.DoNumber,
                SumOfMrp = printModel.SumOfMrp,
                SumOfMrpMultipliedWithQuantity = printModel.SumOfMrpMultipliedWithQuantity,
                PackingCharges = printModel.PackingCharges,
                DeliveryCharges = printModel.DeliveryCharges,
                FreightCharges = printModel.FreightCharges,
                MiscellaneousCharges = printModel.MiscellaneousCharges,
                TotalProfitAmount = printModel.TotalProfitAmount,
                TotalProfitPerc = printModel.TotalProfitPerc,
                CreditCardServiceChargeAmount  = printModel.CreditCardServiceChargeAmount,
                TotalAmountWithoutServiceCharge  = printModel.TotalAmountWithoutServiceCharge,
                MultiCurrencyTenderedAmount = printModel.MultiCurrencyTenderedAmount,
                PendingAmount  = printModel.PendingAmount
            };

                // An empty or null source list leaves the copy with an empty list, never null.
                if (printModel?.Products != null && printModel?.Products?.Count > 0)
                {
                    // ToList makes a temporary list that AddRange then appends. The copy holds the
                    // source's PrintProduct objects at the same positions: with 3 source products,
                    // the copy's Products has those 3 objects in the same order.
                    printModelNew?.Products?.AddRange(printModel?.Products?.ToList());
                }

                // Applies the same guard used for Products to the tax summary rows. The Count
                // check only decides whether AddRange runs; the empty list created in the
                // initializer stays in place either way.
                if (printModel?.SaleTaxSummary != null && printModel?.SaleTaxSummary?.Count > 0)
                {
                    // The rows are appended in source order. A row edited through the copy is
                    // edited in the source too, while adding or removing rows on the copy's list
                    // does not change the source's list.
                    printModelNew?.SaleTaxSummary?.AddRange(printModel?.SaleTaxSummary?.ToList());
                }
        
              // Returns the filled copy; its Products and SaleTaxSummary lists are never null
              // here.
              return  printModelNew;
            }
            // Reached only when printModel was null.
            return null;
        }

        /// <summary>
        /// Copy of a return or credit-note detail; null gives null.
        /// </summary>
        public static RrnCnDetails ToModel(this RrnCnDetails rrnCnDetails)
        {
            // The ?? 0 applies only to AdjustedAmount. A source AdjustedAmount of 150 gives 150 in
            // the copy, and if the member can hold null, a null becomes 0. Amount, RedeemedAmount,
            // RrnCnNo, RrnCnPk and Type are copied unchanged.
            return rrnCnDetails != null ? new RrnCnDetails()
            {
                AdjustedAmount = rrnCnDetails?.AdjustedAmount ?? 0,
                Amount = rrnCnDetails.Amount,
                CnParentBillNo = rrnCnDetails.CnParentBillNo,
                CustomerCode = rrnCnDetails.CustomerCode,
                RedeemedAmount = rrnCnDetails.RedeemedAmount,
                RrnCnNo = rrnCnDetails.RrnCnNo,
                RrnCnPk = rrnCnDetails.RrnCnPk,
                Type = rrnCnDetails.Type
            } : null;
        }

        /// <summary>
        /// Writes the shipping fields onto the given address and returns that same instance, so
        /// calls can be chained. Id is overwritten with ShippingId. Fields not listed here, such as
        /// Email, State and MailingAddress, keep their previous values.
        /// </summary>
        public static DeliveryAddress LoadFrom(this DeliveryAddress deliveryAddress,
            SaleCustomerShippingAddress saleCustomerShippingAddress)
        {
            // Id is overwritten with ShippingId. An address that was first filled from a customer
            // and then from shipping data therefore takes the shipping entry's Id.
            deliveryAddress.Id = saleCustomerShippingAddress.ShippingId;
            deliveryAddress.ShippingName = saleCustomerShippingAddress.ShippingName;
            // ShippingDoorNo goes into DoorNo, ShippingPlace into Place and ShippingLandmark into
            // LandMark. These are the same fields the Customer overload fills from Address1, City
            // and Address3, so both sources write into one set of fields.
            deliveryAddress.DoorNo = saleCustomerShippingAddress.ShippingDoorNo;
            deliveryAddress.Street = saleCustomerShippingAddress.ShippingStreet;
            deliveryAddress.Place = saleCustomerShippingAddress.ShippingPlace;
            // LandMark, PinCode and Mobile are overwritten even when the shipping values are null
            // or empty, so earlier values in those fields are replaced by whatever the shipping
            // data holds.
            deliveryAddress.LandMark = saleCustomerShippingAddress.ShippingLandmark;
            deliveryAddress.PinCode = saleCustomerShippingAddress.ShippingPincode;
            deliveryAddress.Mobile = saleCustomerShippingAddress.ShippingMobile;
            // Returns the argument itself, not a copy. Any caller holding the original reference
            // sees the new values.
            return deliveryAddress;
        }

        /// <summary>
        /// Fills the address from the customer's own details, mutates the given instance and
        /// returns it. Id and CustomerId are left untouched, so an existing address keeps its
        /// identity.
        /// </summary>
        public static DeliveryAddress LoadFrom(this DeliveryAddress deliveryAddress,
            Customer customer)
        {
            // Writes the same seven shipping fields as the SaleCustomerShippingAddress overload,
            // plus Email. When both overloads are called in turn, the later call's values win in
            // the shared fields.
            deliveryAddress.ShippingName = customer.Name;
            deliveryAddress.DoorNo = customer.Address1;
            deliveryAddress.Street = customer.StreetName;
            deliveryAddress.Place = customer.City;
            // Address3 becomes LandMark. Address2 is not written to the address at all, so a
            // customer's second address line is not carried over.
            deliveryAddress.LandMark = customer.Address3;
            deliveryAddress.PinCode = customer.Pincode;
            deliveryAddress.Mobile = customer.Mobile;
            // Email is written here but not by the shipping overload, so an Email set from a
            // customer survives a later LoadFrom with shipping data.
            deliveryAddress.Email = customer.Email;
            // Marks the address as built from customer details rather than picked from a saved
            // shipping entry.
            deliveryAddress.MailingAddress = "Custom";
            // The same instance that came in, now holding customer data and the MailingAddress
            // tag.
            return deliveryAddress;
        }

        /// <summary>
        /// Deep copy through a Newtonsoft.Json round trip. Only members that serialize and
        /// deserialize survive; ignored or get-only members come back at their defaults. A null
        /// address serializes to "null" and comes back as null.
        /// </summary>
        public static DeliveryAddress ToModel(this DeliveryAddress deliveryAddress)
        {
            // Serializing and then deserializing yields a new object graph that shares no
            // references with the source, unlike most overloads here that share nested members.
            // Each call writes and parses a whole JSON string, which costs more than a
            // field-by-field copy.
            return JsonConvert.DeserializeObject<DeliveryAddress>(JsonConvert.SerializeObject(deliveryAddress));
        }

        /// <summary>
        /// Strict, case-sensitive comparison of every listed field, with null equal to null.
        /// Compare with Equals below, which ignores case, checks fewer fields and needs both sides
        /// non-null.
        /// </summary>
        public static bool ValueEquals(this DeliveryAddress address, DeliveryAddress otherAddress)
        {
            // Compares with ==, which for strings is ordinal and case-sensitive. The first field
            // read dereferences both arguments, so either one being null throws. MailingAddress is
            // compared, so an address filled by LoadFrom(Customer), tagged "Custom", differs from
            // an otherwise identical untagged one. OldShippingDetails is not compared, so a
            // snapshot taken by SaveOldAddress never affects the result.
            return
                address.Address == otherAddress.Address &&
                address.Address1 == otherAddress.Address1 &&
                address.CompanyCode == otherAddress.CompanyCode &&
                address.CustomerId == otherAddress.CustomerId &&
                address.DoorNo == otherAddress.DoorNo &&
                address.Email == otherAddress.Email &&
                address.Id == otherAddress.Id &&
                address.LandMark == otherAddress.LandMark &&
                address.MailingAddress == otherAddress.MailingAddress &&
                address.Mobile == otherAddress.Mobile &&
                address.PinCode == otherAddress.PinCode &&
                address.Place == otherAddress.Place &&
                address.SalesmanId == otherAddress.SalesmanId &&
                address.ShippingName == otherAddress.ShippingName &&
                address.Street == otherAddress.Street &&
                address.State == otherAddress.State &&
                address.Country == otherAddress.Country;
        }

        /// <summary>
        /// True when at least one shipping field has non-whitespace text. A field holding only
        /// spaces counts as empty, so an address of blanks has no shipping info.
        /// </summary>
        public static bool HasShippingInfo(this
            SaleCustomerShippingAddress saleCustomerShippingAddress)
        {
            // The ?. runs Trim only on non-null fields, and IsNullOrEmpty then catches both null
            // and text that trims to nothing. The chain stops at the first field with text. A
            // ShippingName of "A" with every other field null returns true, while all seven fields
            // set to "  " return false.
            if ((!string.IsNullOrEmpty(saleCustomerShippingAddress.ShippingName?.Trim()))
                || (!string.IsNullOrEmpty(saleCustomerShippingAddress.ShippingDoorNo?.Trim()))
                || (!string.IsNullOrEmpty(saleCustomerShippingAddress.ShippingStreet?.Trim()))
                || (!string.IsNullOrEmpty(saleCustomerShippingAddress.ShippingPlace?.Trim()))
                || (!string.IsNullOrEmpty(saleCustomerShippingAddress.ShippingLandmark?.Trim()))
                || (!string.IsNullOrEmpty(saleCustomerShippingAddress.ShippingPincode?.Trim()))
                || (!string.IsNullOrEmpty(saleCustomerShippingAddress.ShippingMobile?.Trim())))
            {
                // At least one of the seven shipping fields has visible text.
                return true;
            }
            // All seven fields are null, empty or whitespace only.
            return false;
        }

        /// <summary>
        /// Captures the shipping text only once. Later calls keep the first snapshot, so it still
        /// reflects the address before any edits.
        /// </summary>
        public static void SaveOldAddress(this DeliveryAddress address)
        {
            // The snapshot is taken only while OldShippingDetails is null or empty, so a new one
            // needs the field cleared first. Even an address with all six fields null produces
            // "-:--:--:--:--:-", which is not empty, so a blank address is captured once and kept.
            // Mobile and Email are not part of the snapshot text.
            if (string.IsNullOrEmpty(address.OldShippingDetails))
            {
                // string.Join turns null fields into empty text, so positions stay fixed. For
                // example, name "A", door "12", street "Main", place "Town", no landmark and pin
                // "600001" give "A-:-12-:-Main-:-Town-:--:-600001".
                address.OldShippingDetails = string.Join("-:-", address.ShippingName, address.DoorNo,
                    address.Street, address.Place, address.LandMark, address.PinCode);
            }
        }

        /// <summary>
        /// An instance method always wins over an extension method of the same name. So
        /// address1.Equals(address2) calls object.Equals, and this rule applies only when called as
        /// Extensions.Equals(a, b).
        /// </summary>
        public static bool Equals(this DeliveryAddress address1, DeliveryAddress address2)
        {
            // Two nulls, or one null, count as not equal.
            if (address1 != null && address2 != null)
            {
                // Case-insensitive match on customer and address text only. Email, State, Country,
                // MailingAddress, CompanyCode and SalesmanId are not compared.
                if (address1.CustomerId == address2.CustomerId
                    && address1.Street.Equals(address2.Street, StringComparison.OrdinalIgnoreCase)
                    && address1.Address.Equals(address2.Address, StringComparison.OrdinalIgnoreCase)
                    && address1.Address1.Equals(address2.Address1, StringComparison.OrdinalIgnoreCase)
                    && address1.ShippingName.Equals(address2.ShippingName, StringComparison.OrdinalIgnoreCase)
                    && address1.DoorNo.Equals(address2.DoorNo, StringComparison.OrdinalIgnoreCase)
                    && address1.LandMark.Equals(address2.LandMark, StringComparison.OrdinalIgnoreCase)
                    && address1.Place.Equals(address2.Place, StringComparison.OrdinalIgnoreCase)
                    && address1.PinCode.Equals(address2.PinCode, StringComparison.OrdinalIgnoreCase)
                    && address1.Mobile.Equals(address2.Mobile, StringComparison.OrdinalIgnoreCase))
                {
                    // Reached only when CustomerId matches with == and all nine string fields
                    // match ignoring case. "Main St" and "MAIN ST" count as equal, but spaces are
                    // not trimmed, so "Main " and "Main" do not.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deep copy of left and right lens prescription values; null gives null.
        /// </summary>
        public static PrintPrescription PrescriptionDetails(PrintPrescription printPrescription)
        {
            // A plain static helper, not an extension. PrintModel.ToModel calls it unqualified,
            // and outside this class it is called as Extensions.PrescriptionDetails(value).
            if (printPrescription == null)
            {
                return null;
            }
            else
            {
                // CustCode plus fifteen L-prefixed and fifteen R-prefixed values are copied, each
                // into the field of the same name. The two sides are never swapped or merged, and
                // every member is a fresh assignment on a new object.
                return new PrintPrescription()
                {
                    CustCode = printPrescription.CustCode,
                    LAddi = printPrescription.LAddi,
                    LAxis = printPrescription.LAxis,
                    LBc = printPrescription.LBc,
                    LCyl = printPrescription.LCyl,
                    LFh = printPrescription.LFh,
                    LLensdia = printPrescription.LLensdia,
                    LLenses = printPrescription.LLenses,
                    LPd = printPrescription.LPd,
                    LPrism = printPrescription.LPrism,
                    LReferenceName = printPrescription.LReferenceName,
                    LReferenceNo = printPrescription.LReferenceNo,
                    LSph = printPrescription.LSph,
                    LSvkry = printPrescription.LSvkry,
                    LUs = printPrescription.LUs,
                    LVa = printPrescription.LVa,
                    RAddi = printPrescription.RAddi,
                    RAxis = printPrescription.RAxis,
                    RBc = printPrescription.RBc,
                    RCyl = printPrescription.RCyl,
                    RFh = printPrescription.RFh,
                    RLensdia = printPrescription.RLensdia,
                    RLenses = printPrescription.RLenses,
                    RPd = printPrescription.RPd,
                    RPrism = printPrescription.RPrism,
                    RReferenceName = printPrescription.RReferenceName,
                    RReferenceNo = printPrescription.RReferenceNo,
                    RSph = printPrescription.RSph,
                    RSvkry = printPrescription.RSvkry,
                    RUs = printPrescription.RUs,
                    RVa = printPrescription.RVa
                };
            }
        }

        /// <summary>
        /// Builds a sale-side customer. The customer Id goes into both Id and CustomerId. No null
        /// check is made on the source.
        /// </summary>
        public static SaleCustomer ToSaleCustomer(this Customer customer)
        {
            // Carries a subset of Customer: identity, address lines, tax and identity numbers,
            // credit terms, outstanding balance and the insurance holder fields. Loyalty, price
            // level, offer control and other customer members are not carried. customer is read
            // directly, so it must not be null.
            return new SaleCustomer
            {
                Id = customer.Id,
                AadharNumber = customer.AadharNumber,
                Address1 = customer.Address1,
                Address2 = customer.Address2,
                CreditDays = customer.CreditDays,
                CreditLimit = customer.CreditLimit,
                Email = customer.Email,
                GstNumber = customer.GstNumber,
                Name = customer.Name,
                Mobile = customer.Mobile,
                NifNumber = customer.NifNumber,
                PanNumber = customer.PanNumber,
                CustomerId = customer.Id,
                StateCode = customer.StateCode,
                Outstanding = customer.Outstanding,
                IsGstExempted = customer.IsGstExempted,
                IsCreditAllowed = customer.IsCreditAllowed,
                PrimaryHolder = customer.PrimaryHolder,
                MediClaimId = customer.MediClaimId,
                DependentSlNo = customer.DependentSlNo,
                PrimaryHolderId = customer.PrimaryHolderId,
                MediscorPcnCode = customer.MediscorPcnCode
            };

        }

        /// <summary>
        /// Builds an order-side customer. The mobile number also serves as TelephoneNumber.
        /// </summary>
        public static SaleOrderCustomer ToSalesOrderCustomer(this Customer customer)
        {
            // Has the same first seventeen members as ToSaleCustomer but none of its five
            // insurance holder fields, and it adds TelephoneNumber from Mobile. For example, a
            // customer with mobile "9000000000" gets that value in both Mobile and
            // TelephoneNumber. customer is read without a null check.
            return new SaleOrderCustomer
            {
                Id = customer.Id,
                AadharNumber = customer.AadharNumber,
                Address1 = customer.Address1,
                Address2 = customer.Address2,
                CreditDays = customer.CreditDays,
                CreditLimit = customer.CreditLimit,
                Email = customer.Email,
                GstNumber = customer.GstNumber,
                Name = customer.Name,
                Mobile = customer.Mobile,
                NifNumber = customer.NifNumber,
                PanNumber = customer.PanNumber,
                CustomerId = customer.Id,
                StateCode = customer.StateCode,
                Outstanding = customer.Outstanding,
                IsGstExempted = customer.IsGstExempted,
                IsCreditAllowed = customer.IsCreditAllowed,
                TelephoneNumber = customer.Mobile
            };
        }
        /// <summary>
        /// Converts an accounts print profile into the local type; null gives null. Page titles are
        /// converted into a new list, which is empty when the source has none.
        /// </summary>
        public static PrintProfileDetail ToPrintProfile(this AccountsPrintProfileDetail profileDetail)
        {
            // Layout numbers such as heights, tops, widths and paper size are copied as they are,
            // with no unit conversion. PrintPageTitle is the one member converted through
            // GetPrintPageTitle, so it is never null on the result. ProfileCodes is assigned
            // directly.
            return profileDetail != null ? new PrintProfileDetail
            {
                DetailHeight = profileDetail.DetailHeight,
                DetailHeightTop = profileDetail.DetailHeightTop,
                EachRowDetailHeight = profileDetail.EachRowDetailHeight,
                FooterHeight = profileDetail.FooterHeight,
                FooterHeightTop = profileDetail.FooterHeightTop,
                FormName = profileDetail.FormName,
                HeaderHeight = profileDetail.HeaderHeight,
                HeaderHeightTop = profileDetail.HeaderHeightTop,
                HeaderWidth = profileDetail.HeaderWidth,
                IsItemGroupingEnabled = profileDetail.IsItemGroupingEnabled,
                IsLocalLanguageEnabled = profileDetail.IsLocalLanguageEnabled,
                IsMultiProfilePrint = profileDetail.IsMultiProfilePrint,
                IsValueBasedPrintEnabled = profileDetail.IsValueBasedPrintEnabled,
                NumberOfCopies = profileDetail.NumberOfCopies,
                PageFooterHeight = profileDetail.PageFooterHeight,
                PageFooterHeightTop = profileDetail.PageFooterHeightTop,
                PageHeaderHeight = profileDetail.PageHeaderHeight,
                PageHeaderHeightTop = profileDetail.PageHeaderHeightTop,
                PaperHeight = profileDetail.PaperHeight,
                PaperWidth = profileDetail.PaperWidth,
                PrintPageHeader = profileDetail.PrintPageHeader,
                PrintPageTitle = GetPrintPageTitle(profileDetail.PrintPageTitle),
                ProfileCode = profileDetail.ProfileCode,
                ProfileName = profileDetail.ProfileName,
                ProfileType = profileDetail.ProfileType,
                ProfileCodes = profileDetail.ProfileCodes,
                ShowDetail = profileDetail.ShowDetail,
                ShowFooter = profileDetail.ShowFooter,
                ShowHeader = profileDetail.ShowHeader,
                ShowPageFooter = profileDetail.ShowPageFooter,
                ShowPageHeader = profileDetail.ShowPageHeader,
                SyncTS = profileDetail.SyncTS,
                TaxSummaryHeight = profileDetail.TaxSummaryHeight,
                TaxSummaryLeft = profileDetail.TaxSummaryLeft,
                TaxSummaryTop = profileDetail.TaxSummaryTop,
                TaxSummaryWidth = profileDetail.TaxSummaryWidth,
                CurrencyName = profileDetail.CurrencyName,
                CurrencyUnitName = profileDetail.CurrencyUnitName,
            } : null;
        }
        /// <summary>
        /// Field-by-field conversion of an accounts print field into the local type; null gives
        /// null.
        /// </summary>
        public static PrintFieldDetail ToPrintDetails(this AccountsPrintFieldDetail profileDetail)
        {
            // Barcode, border, fill, font, text style, position and number-format settings are
            // copied unchanged. XPosition and YPosition keep their values, so a field lands in the
            // same place on the page. The trailing comma after IsPageNo is allowed in an object
            // initializer.
            return profileDetail != null ? new PrintFieldDetail
            {
                BarcodeBackGroundColor = profileDetail.BarcodeBackGroundColor,
                BarcodeBackGroundStyle = profileDetail.BarcodeBackGroundStyle,
                BarcodeBorder = profileDetail.BarcodeBorder,
                BarcodeForeGroundColor = profileDetail.BarcodeForeGroundColor,
                BarcodeHeight = profileDetail.BarcodeHeight,
                BarcodeOrientation = profileDetail.BarcodeOrientation,
                BarcodeQuietZone = profileDetail.BarcodeQuietZone,
                BarcodeStretch = profileDetail.BarcodeStretch,
                BarcodeTextAlignment = profileDetail.BarcodeTextAlignment,
                BarcodeTextFontName = profileDetail.BarcodeTextFontName,
                BarcodeTextFontSize = profileDetail.BarcodeTextFontSize,
                BarcodeType = profileDetail.BarcodeType,
                BarcodeWidth = profileDetail.BarcodeWidth,
                BorderColor = profileDetail.BorderColor,
                BorderStyle = profileDetail.BorderStyle,
                BorderWidth = profileDetail.BorderWidth,
                BoxHeight = profileDetail.BoxHeight,
                BoxWidth = profileDetail.BoxWidth,
                ColName = profileDetail.ColName,
                ColType = profileDetail.ColType,
                CommaFormat = profileDetail.CommaFormat,
                ControlHeight = profileDetail.ControlHeight,
                ControlWidth = profileDetail.ControlWidth,
                FieldPosition = profileDetail.FieldPosition,
                FieldWidth = profileDetail.FieldWidth,
                FillColor = profileDetail.FillColor,
                FillStyle = profileDetail.FillStyle,
                FontColor = profileDetail.FontColor,
                FontName = profileDetail.FontName,
                FontSize = profileDetail.FontSize,
                HidePropertyId = profileDetail.HidePropertyId,
                Id = profileDetail.Id,
                ImageObject = profileDetail.ImageObject,
                IsBarcodePrint = profileDetail.IsBarcodePrint,
                IsBarcodeTextVisible = profileDetail.IsBarcodeTextVisible,
                LineFormat = profileDetail.LineFormat,
                NumberFormat = profileDetail.NumberFormat,
                PageAlignment = profileDetail.PageAlignment,
                PrintWithCurrencySymbol = profileDetail.PrintWithCurrencySymbol,
                ProfileId = profileDetail.ProfileId,
                ShouldPrint = profileDetail.ShouldPrint,
                SyncTS = profileDetail.SyncTS,
                TextAlignment = profileDetail.TextAlignment,
                TextBold = profileDetail.TextBold,
                TextItalic = profileDetail.TextItalic,
                TextUnderLine = profileDetail.TextUnderLine,
                TextWordWrap = profileDetail.TextWordWrap,
                UnicodeColName = profileDetail.UnicodeColName,
                WideNarrowRatio = profileDetail.WideNarrowRatio,
                XPosition = profileDetail.XPosition,
                YPosition = profileDetail.YPosition,
                IsFunctionFieldArithmetic = profileDetail.IsFunctionFieldArithmetic,
                IsFunctionFieldStringMerge = profileDetail.IsFunctionFieldStringMerge,
                IsIntlCurrencyFormat = profileDetail.IsIntlCurrencyFormat,
                IsNumberToWord = profileDetail.IsNumberToWord,
                RupeesWord = profileDetail.RupeesWord,
                PaisaWord = profileDetail.PaisaWord,
                IsPageNo = profileDetail.IsPageNo,
            } : null;
        }
        /// <summary>
        /// Always returns a list. It is empty when the input is null, so callers can enumerate
        /// without a check. The output keeps the input order.
        /// </summary>
        public static List<PrintFunctionField> GetPrintFunctionFields(List<AccountsPrintFunctionField> accountsPrintFunctionFields)
        {
            // Created before the null check, so the method returns an empty list, not null, when
            // there is no input.
            List<PrintFunctionField> printFunctionFields = new List<PrintFunctionField>();

            if (accountsPrintFunctionFields != null)
            {
                // Elements are read directly, so each element of the input list must be non-null.
                foreach (AccountsPrintFunctionField accountsPrintFunctionField in accountsPrintFunctionFields)
                {
                    // Five members are copied, including FunctionFieldId and ArithmeticSymbol. The
                    // symbol is taken as it stands and is not checked here.
                    PrintFunctionField printFunctionField = new PrintFunctionField()
                    {
                        Id = accountsPrintFunctionField.Id,
                        ArithmeticSymbol = accountsPrintFunctionField.ArithmeticSymbol,
                        FieldName = accountsPrintFunctionField.FieldName,
                        FunctionFieldId = accountsPrintFunctionField.FunctionFieldId,
                        ProfileCode = accountsPrintFunctionField.ProfileCode
                    };
                    // Appending in loop order keeps positions aligned: input [a, b] gives [a',
                    // b'], each a new PrintFunctionField.
                    printFunctionFields.Add(printFunctionField);
                }
            }
            // Either the empty list or one converted entry per input element.
            return printFunctionFields;
        }
        /// <summary>
        /// Always returns a list, empty when the input is null. The output keeps the input order.
        /// </summary>
        public static List<PrintPageTitle> GetPrintPageTitle(List<AccountsPrintPageTitle> accountPrintPageTitle)
        {
            // Because this list exists before the null check, ToPrintProfile always assigns a
            // non-null PrintPageTitle, even for a profile without titles.
            List<PrintPageTitle> printPageTitle = new List<PrintPageTitle>();
            if (accountPrintPageTitle != null)
            {
                // Each title element must be non-null, since its members are read directly.
                foreach (AccountsPrintPageTitle accountsPrintPageTitle in accountPrintPageTitle)
                {
                    // PageNo, PageTitle, ProfileCode and the lower-case type member are copied
                    // unchanged, along with Id.
                    PrintPageTitle printPageTitleNew = new PrintPageTitle()
                    {
                        Id = accountsPrintPageTitle.Id,
                        PageNo = accountsPrintPageTitle.PageNo,
                        PageTitle = accountsPrintPageTitle.PageTitle,
                        ProfileCode = accountsPrintPageTitle.ProfileCode,
                        type = accountsPrintPageTitle.type
                    };
                    // Appended in input order, so a title at input index 2 is at output index 2.
                    printPageTitle.Add(printPageTitleNew);
                }
            }
            // Empty or one new title per input element.
            return printPageTitle;
        }

        /// <summary>
        /// Copy of a sold line; null gives null. Product is shared with the source, not copied.
        /// </summary>
        public static SaleProduct ToModel(this SaleProduct product)
        {
            // Quantities, prices, discount, offer and scheme values, conversion data and
            // identifiers are copied one by one. Product is assigned directly, so editing that
            // product through the copy also changes it for the source. The copy's own scalar
            // fields, such as Quantity or Price, can change independently.
            return product != null ? new SaleProduct()
            {
                AllowUnit = product.AllowUnit,
                Amount = product.Amount,
                AutoId = product.AutoId,
                AutoIncId = product.AutoIncId,
                BarcodeValue = product.BarcodeValue,
                BillDiscountAmount = product.BillDiscountAmount,
                BillDiscountPercentage = product.BillDiscountPercentage,
                BillNo = product.BillNo,
                BillRefRowNo = product.BillRefRowNo,
                Box = product.Box,
                CategoryId = product.CategoryId,
                CategoryName = product.CategoryName,
                CheckStatus = product.CheckStatus,
                ChildItemConversion = product.ChildItemConversion,
                ClientUID = product.ClientUID,
                ConversionFactor = product.ConversionFactor,
                ConversionFreeQuantity = product.ConversionFreeQuantity,
                ConversionId = product.ConversionId,
                ConversionName = product.ConversionName,
                ConversionQuantity = product.ConversionQuantity,
                ConversionRate = product.ConversionRate,
                ConversionVolume = product.ConversionVolume,
                Dividend = product.Dividend,
                Divisor = product.Divisor,
                EditedPrice = product.EditedPrice,
                ExemptedItemRemark = product.ExemptedItemRemark,
                ExpiryDate = product.ExpiryDate,
                ExtraCessAmount = product.ExtraCessAmount,
                FlatOfferDiscountAmount = product.FlatOfferDiscountAmount,
                FlatOfferDiscountAmountPerVolume = product.FlatOfferDiscountAmountPerVolume,
                FlatOfferDiscountPercent = product.FlatOfferDiscountPercent,
                FreeQuantity = product.FreeQuantity,
                GstCalculationBasedOn = product.GstCalculationBasedOn,
                HsnCode = product.HsnCode,
                Id = product.Id,
                IsAutoLoadItemForEdit = product.IsAutoLoadItemForEdit,
                IsFree = product.IsFree,
                IsGstExempted = product.IsGstExempted,
                IsInclusiveTax = product.IsInclusiveTax,
                IsUnicodeMapped = product.IsUnicodeMapped,
                ItemDiscountAmount = product.ItemDiscountAmount,
                ItemDiscountMode = product.ItemDiscountMode,
                ItemDiscountPercentage = product.ItemDiscountPercentage,
                IU = product.IU,
                LocationId = product.LocationId,
                MatrixCombination = product.MatrixCombination,
                Meters = product.Meters,
                Mrp = product.Mrp,
                Name = product.Name,
                OfferBillDiscountAmount = product.OfferBillDiscountAmount,
                OfferBillDiscountPercent = product.OfferBillDiscountPercent,
                OfferCode = product.OfferCode,
                OfferItemDiscountAmount = product.OfferItemDiscountAmount,
                OfferItemDiscountPercent = product.OfferItemDiscountPercent,
                OfferItemSlno = product.OfferItemSlno,
                OpenItemRemarks = product.OpenItemRemarks,
                OrdRowRefNo = product.OrdRowRefNo,
                OriginalPrice = product.OriginalPrice,
                ParentItemcode = product.ParentItemcode,
                ParentItemConversion = product.ParentItemConversion,
                PreparationStatus = product.PreparationStatus,
                Price = product.Price,
                PriceLevelId = product.PriceLevelId,
                PriceListItemDiscMode = product.PriceListItemDiscMode,
                PricePickedFrom = product.PricePickedFrom,
                PriceWithoutTax = product.PriceWithoutTax,
                Product = product.Product,
                ProductDiscountAmountPerLitre = product.ProductDiscountAmountPerLitre,
                Quantity = product.Quantity,
                Rack = product.Rack,
                Remark = product.Remark,
                RepCode = product.RepCode,
                RepCommision = product.RepCommision,
                ReturnFreeQuantity = product.ReturnFreeQuantity,
                ReturnQuantity = product.ReturnQuantity,
                RowId = product.RowId,
                RowNo = product.RowNo,
                SaleAbatementPercentage = product.SaleAbatementPercentage,
                SaleReturnStatus = product.SaleReturnStatus,
                SchemeBillDiscountAmount = product.SchemeBillDiscountAmount,
                SchemeBillDiscountPercentage = product.SchemeBillDiscountPercentage,
                SchemeItemDiscountPercent = product.SchemeItemDiscountPercent,
                SchemeitemOfferCode = product.SchemeitemOfferCode,
                SchemeItemOfferType = product.SchemeItemOfferType,
                SchemeOfferItemDiscountAmount = product.SchemeOfferItemDiscountAmount,
                SchemeOfferItemDiscountAmountPerVolume = product.SchemeOfferItemDiscountAmountPerVolume,
                Shelf = product.Shelf,
                SkuId = product.SkuId,
                SkuNo = product.SkuNo,
                SpecialItemOfferType = product.SpecialItemOfferType,
                SpecialOfferItemDiscountAmountPerVolume = product.SpecialOfferItemDiscountAmountPerVolume,
                SupplierId = product.SupplierId,
                TaxAmount = product.TaxAmount,
                TaxId = product.TaxId,
                TotalWithDiscount = product.TotalWithDiscount,
                Type = product.Type,
                UnicodeName = product.UnicodeName,
                VerticalType = product.VerticalType,
                VolumePerUnit = product.VolumePerUnit,
                WarrantyMonth = product.WarrantyMonth,
                Eancode = product.Eancode,
                DoNumber = product.DoNumber
            } : null;
        }

        /// <summary>
        /// The cast to object forces a plain reference null check, bypassing any == the type may
        /// define. Nested members such as Payments, Customer and vouchers are shared with the
        /// source.
        /// </summary>
        public static PaymentWrapper ToModel(this PaymentWrapper paymentWrapper)
        {
            // A plain null check on the argument. Scalars such as Amount, Balance, PaidAmount and
            // ExchangeRate end up with the source's values, and setting Amount on the copy leaves
            // the source's Amount as it was. Members such as Payments, Customer and the voucher,
            // coupon and loyalty members are assigned directly, so changes made inside them show
            // on both sides.
            return paymentWrapper != null ? new PaymentWrapper
            {
                AlreadyPaid = paymentWrapper.AlreadyPaid,
                Amount = paymentWrapper.Amount,
                Balance = paymentWrapper.Balance,
                BankDetails = paymentWrapper.BankDetails,
                Bundle = paymentWrapper.Bundle,
                CardName = paymentWrapper.CardName,
                CardNumber = paymentWrapper.CardNumber,
                ChequeBankName = paymentWrapper.ChequeBankName,
                ChequeBankShortName = paymentWrapper.ChequeBankShortName,
                ChequeBranch = paymentWrapper.ChequeBranch,
                ChequeBsrCode = paymentWrapper.ChequeBsrCode,
                ChequeDate = paymentWrapper.ChequeDate,
                ChequeNumber = paymentWrapper.ChequeNumber,
                CouponMasters = paymentWrapper.CouponMasters,
                CurrencyAmount = paymentWrapper.CurrencyAmount,
                CurrencyMasters = paymentWrapper.CurrencyMasters,
                Customer = paymentWrapper.Customer,
                DenominationHelpers = paymentWrapper.DenominationHelpers,
                Doctor = paymentWrapper.Doctor,
                ExchangeRate = paymentWrapper.ExchangeRate,
                GiftVouchers = paymentWrapper.GiftVouchers,
                GroupId = paymentWrapper.GroupId,
                InsuranceResponse = paymentWrapper.InsuranceResponse,
                IsSuccess = paymentWrapper.IsSuccess,
                LoyaltyPrograms = paymentWrapper.LoyaltyPrograms,
                Note = paymentWrapper.Note,
                PaidAmount = paymentWrapper.PaidAmount,
                Payment = paymentWrapper.Payment,
                PaymentCatagory = paymentWrapper.PaymentCatagory,
                Payments = paymentWrapper.Payments,
                PaymentTypeName = paymentWrapper.PaymentTypeName,
                POSPaymentType = paymentWrapper.POSPaymentType,
                POSPaymentTypeId = paymentWrapper.POSPaymentTypeId,
                POSPaymentTypeName = paymentWrapper.POSPaymentTypeName,
                PrescriptionNumber = paymentWrapper.PrescriptionNumber,
                Product = paymentWrapper.Product,
                RedeemedVoucherList = paymentWrapper.RedeemedVoucherList,
                RedeemPoints = paymentWrapper.RedeemPoints,
                RedeemPointsInAmount = paymentWrapper.RedeemPointsInAmount,
                RrnCnDetails = paymentWrapper.RrnCnDetails,
                SelectedCouponMaster = paymentWrapper.SelectedCouponMaster,
                SelectedCurrencyMaster = paymentWrapper.SelectedCurrencyMaster,
                SelectedLoyaltyProgram = paymentWrapper.SelectedLoyaltyProgram,
                SelectedPayment = paymentWrapper.SelectedPayment,
                TotalRedeemAmount = paymentWrapper.TotalRedeemAmount,
                TotalRedeemPoints = paymentWrapper.TotalRedeemPoints,
                TransactionId = paymentWrapper.TransactionId,
                WalletReferenceNumber = paymentWrapper.WalletReferenceNumber,
                ErrorMessage = paymentWrapper.ErrorMessage,
                ServiceCharge=paymentWrapper.ServiceCharge,
                ServiceChargeAmount=paymentWrapper.ServiceChargeAmount
            } : null;
        }

        /// <summary>
        /// Copy of a payment event; null gives null. The split, denominations and other collections
        /// are shared with the source.
        /// </summary>
        public static PaymentMadeEvent ToModel(this PaymentMadeEvent paymentMadeEvent)
        {
            // TotalAmountPaid, Balance, IsAllPaymentsSuccessful and the prefixes are copied as
            // values. PaymentGroupRepository, PaymentSplit, Denominations and collectionEntries
            // are assigned directly, so both events refer to the same objects.
            return paymentMadeEvent != null ? new PaymentMadeEvent
            {
                PaymentGroupRepository = paymentMadeEvent.PaymentGroupRepository,
                TotalAmountPaid = paymentMadeEvent.TotalAmountPaid,
                Balance = paymentMadeEvent.Balance,
                PaymentSplit = paymentMadeEvent.PaymentSplit,
                IsAllPaymentsSuccessful = paymentMadeEvent.IsAllPaymentsSuccessful,
                PaymentGroupId = paymentMadeEvent.PaymentGroupId,
                BillType = paymentMadeEvent.BillType,
                InvoicePrefix = paymentMadeEvent.InvoicePrefix,
                OrderPrefix = paymentMadeEvent.OrderPrefix,
                Denominations = paymentMadeEvent.Denominations,
                RrnCnDetails = paymentMadeEvent.RrnCnDetails,
                GiftVoucherDetails = paymentMadeEvent.GiftVoucherDetails,
                collectionEntries = paymentMadeEvent.collectionEntries
            } : null;
        }
        /// <summary>
        /// Copy of a modifier option; null gives null. Modifiers gets a new list holding the same
        /// modifier instances.
        /// </summary>
        public static ModifierOption ToModel(this ModifierOption modifierOption)
        {
            // Modifiers.ToList creates a new list, so adding or removing modifiers on the copy
            // does not change how many the source option has. MinValues, MaxValues and ChooseMany
            // are copied, so the selection limits on the copy match the source.
            return modifierOption != null ? new ModifierOption
            {
                ChooseMany = modifierOption.ChooseMany,
                CreatedAt = modifierOption.CreatedAt,
                DisplayOrder = modifierOption.DisplayOrder,
                Id = modifierOption.Id,
                MaxValues = modifierOption.MaxValues,
                MinValues=  modifierOption.MinValues,
                Modifiers = modifierOption.Modifiers.ToList(),
                Name=modifierOption.Name,
                Status= modifierOption.Status,
                SyncTS = modifierOption.SyncTS,
                UpdatedAt = modifierOption.UpdatedAt,
                Description=modifierOption.Description
            } : null;
        }

        /// <summary>
        /// ClientAndServer counts as local too, so both this and IsServerPrint can be true for one
        /// target.
        /// </summary>
        public static bool IsLocalPrint(this TargetPrinter targetPrinter)
        {
            // Convert.ToInt32 reads the enum's underlying value, so this gives the same result as
            // comparing the enum values directly. Local and Both return true; Server and any other
            // value return false.
            return (Convert.ToInt32(targetPrinter) == (Convert.ToInt32(TargetPrinter.Local)))
                || (Convert.ToInt32(targetPrinter) == (Convert.ToInt32(TargetPrinter.Both)));
        }

        /// <summary>
        /// ClientAndServer counts as server too, so a bill can go to both printers.
        /// </summary>
        public static bool IsServerPrint(this TargetPrinter targetPrinter)
        {
            // Server and Both return true. For example Both gives true here and from IsLocalPrint,
            // while Local gives false here.
            return (Convert.ToInt32(targetPrinter) == (Convert.ToInt32(TargetPrinter.Server)))
                || (Convert.ToInt32(targetPrinter) == (Convert.ToInt32(TargetPrinter.Both)));
        }
    }
}
