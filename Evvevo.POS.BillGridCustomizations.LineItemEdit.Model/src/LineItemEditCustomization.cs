/*
 * Applies an edited line item back onto a bill product. The base class is built with the product
 * being edited and with the extension id read from settings. OnCustomization treats that stored
 * Product as the source of the edited values. It copies those values onto the product item passed
 * in, derives a few fields from them, and returns the same item. AreParametersOk reports the
 * settable IsValidParameters flag. OnShowBasedOnProduct returns true for any product.
 */
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model.Properties;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.Model
{
    public class LineItemEditCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once when the type initializes and passed to the base constructor, so every
        /// instance carries the same extension id.
        /// </summary>
        public static readonly Guid LineItemEditCustomizationExtensionUID = Settings.Default.ExtensionUID;

        /// <summary>
        /// Starts as true, so AreParametersOk passes unless a caller sets this to false.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;

        public override bool IsWorkForSalesReturn { get; set; } = true;
        public override bool IsWorkForSalesOrder { get; set; } = true;
        public override bool IsRenderWhileProductLoad { get; set; } = false;
        public override double Height { get; set; } = 480;
        public override double TouchViewHeight { get; set; } = 480;
        public override double Width { get; set; } = 490;
        public override double TouchViewWidth { get; set; } = 490;
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public LineItemEditCustomization(object product, string id, string name)
           : base(product, LineItemEditCustomizationExtensionUID, id, name)
        {
        }

        public override IEnumerable SaleHistoryList { get; set; } = null;
        public override bool AreParametersOk()
        {
            return IsValidParameters;

        }

        public override IItem Clone(bool newId = false)
        {
            // Throws for both values of newId, so this customization cannot be copied through the
            // IItem interface.
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            // productItem and the base Product must both be Product instances; otherwise the 'as'
            // casts yield null and the first member access throws NullReferenceException.
            Product currentProductItem = productItem as Product;
            var result = new OperationResult<object>();
            // A return line with a positive quantity is stored negated, e.g. 3 becomes -3; zero or
            // an already negative quantity is copied unchanged.
            currentProductItem.Quantity = (Product as Product).IsReturn && (Product as Product).Quantity > 0 ? (Product as Product).Quantity * -1 : (Product as Product).Quantity;
            currentProductItem.FreeQuantity = (Product as Product).FreeQuantity;
            currentProductItem.EditedPrice = (Product as Product).EditedPrice;
            currentProductItem.IsPriceEditApplied = (Product as Product).IsPriceEditApplied;
            currentProductItem.IsManualPriceEditApplied = (Product as Product).IsManualPriceEditApplied;
            currentProductItem.ItemDiscountPercentage = (Product as Product).ItemDiscountPercentage;
            currentProductItem.ItemDiscountAmount = AppSettings.WebReporter.CurrentVertical != null && AppSettings.WebReporter.CurrentVertical.IsVolumetric && (currentProductItem.ItemDiscountAmountPerLitre == 0) ? 0 : (Product as Product).ItemDiscountAmount;
            currentProductItem.DiscountMode = (Product as Product).DiscountMode;
            currentProductItem.ItemDiscMode = (Product as Product).ItemDiscMode;
            currentProductItem.IsItemWisePriceLevelApplied = (Product as Product).IsItemWisePriceLevelApplied;
            currentProductItem.PriceLevelId = (Product as Product).PriceLevelId;
            currentProductItem.IsTaxCalculated = false;
            currentProductItem.Meters = (Product as Product).Meters;
            // For open items, Mrp, Cost and Price all take the source's EditedPrice; other items
            // keep their own values.
            currentProductItem.Mrp = (currentProductItem).IsOpenItem ? (Product as Product).EditedPrice : (currentProductItem).Mrp;
            currentProductItem.Cost = (currentProductItem).IsOpenItem ? (Product as Product).EditedPrice : (currentProductItem).Cost;
            currentProductItem.Price = (currentProductItem).IsOpenItem ? (Product as Product).EditedPrice : (currentProductItem).Price;
            // A null remark is stored as an empty string so the target never holds null here.
            currentProductItem.OpenItemRemarks = !string.IsNullOrEmpty((Product as Product).OpenItemRemarks) ? (Product as Product).OpenItemRemarks : string.Empty;
            if (!string.IsNullOrEmpty((Product as Product).ItemRemarks))
            {
                currentProductItem.ItemRemarks = (Product as Product).ItemRemarks;
            }
            else
            {
                currentProductItem.ItemRemarks = string.Empty;
            }
            currentProductItem.RepCode = (Product as Product).RepCode;
            currentProductItem.ProductProperty.DiseaseName = (Product as Product).ProductProperty.DiseaseName;
            currentProductItem.DiseaseId = (Product as Product).DiseaseId;
            currentProductItem.ProductProperty.DiseasePk = (Product as Product).ProductProperty.DiseasePk;
            currentProductItem.RepCommision = (Product as Product).RepCommision;
            // Gives null when the source has no selected conversion, when its Id is 0, when
            // ConversionMappings is null, or when no mapping has that Id. Otherwise it picks the
            // matching entry from the source's ConversionMappings list rather than the
            // SelectedConversion object itself.
            var selectedConverstion = (Product as Product).SelectedConversion != null ? (Product as Product).SelectedConversion != null && (Product as Product).SelectedConversion.Id != 0 ? (Product as Product).ConversionMappings?.FirstOrDefault(i => i.Id == (Product as Product).SelectedConversion.Id) : null : null;
            currentProductItem.SelectedConversion = selectedConverstion;
            currentProductItem.ItemDiscountAmountPerLitre = (Product as Product).ItemDiscountAmountPerLitre;
            currentProductItem.SpecialOfferItemDiscountAmountPerVolume = (Product as Product).SpecialOfferItemDiscountAmountPerVolume;
            // True exactly when the per-volume special offer discount copied on the line above is
            // non-zero.
            currentProductItem.IsManualSpecialOfferApplied = (currentProductItem.SpecialOfferItemDiscountAmountPerVolume == 0 ? 0 : 1) != 0;
            currentProductItem.OfferAppliedPrice = currentProductItem.EditedPrice;
            // Per-volume value times the target's TotalVolume, e.g. 2 × 10 = 20; a zero per-volume
            // value gives 0.
            currentProductItem.SpecialOfferItemDiscountAmount = currentProductItem.SpecialOfferItemDiscountAmountPerVolume == 0 ? 0 : currentProductItem.SpecialOfferItemDiscountAmountPerVolume * currentProductItem.TotalVolume;
            currentProductItem.IsFree = (Product as Product).IsFree;
            currentProductItem.IsReturn = (Product as Product).IsReturn;
            currentProductItem.PreviousEditedPrice = (Product as Product).PreviousEditedPrice;
            currentProductItem.ProductProperty.DiscountRestrictionIfPriceLevelApplied = false;
            currentProductItem.InvokeSetPriceLevel = (Product as Product).InvokeSetPriceLevel;
            currentProductItem.ItemPLDiscMode = (Product as Product).ItemPLDiscMode;

            // The result wraps the same object that was passed in, now modified in place.
            result.Result = currentProductItem;
            return result;
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            // The same fixed text is returned whatever was edited.
            return new OperationResult<string>
            {
                Result = "Successfully add the qty of the seleted product"
            };
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object productItem)
        {
            return new OperationResult<bool>
            {
                Result = true,
            };
        }

    }
}
