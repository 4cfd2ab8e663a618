/*
 * Provides a bill-grid customization that applies a per-volume special offer discount to a
 * product. OnShowBasedOnProduct decides whether the customization is offered, and OnCustomization
 * copies the offer values held by the base product onto the incoming product and derives the total
 * discount from them. AreParametersOk reports the settable IsValidParameters flag, and cloning is
 * not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvevo.POS.BillGridCustomizations.MSplOffer.Model.Properties;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.WPF.Shared.Controls;
using System.Windows.Controls;

namespace Evvevo.POS.BillGridCustomizations.MSplOffer.Model {
    /// <summary>
    /// Volume Discount screen
    /// </summary>
    public class MSplOfferCustomization : BillGridCustomizationBase {
        /// <summary>
        /// Read once from application settings and passed to the base constructor as this
        /// customization's extension identifier.
        /// </summary>
        public static readonly Guid MSplOfferCustomizationExtensionUID = Settings.Default.ExtensionUID;
        public override bool IsRenderWhileProductLoad { get; set; } = false;
        public override bool IsWorkForSalesReturn { get; set; } = true;
        public override bool IsWorkForSalesOrder { get; set; } = true;
        public override string FocusPropertyName { get; set; } = "BillGridCustomization_ManualOfferTextBox";
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);
        public bool IsValidParameters { get; set; } = true;
        public override IEnumerable SaleHistoryList { get ; set ; }

        public MSplOfferCustomization(object product,string id,string name):base(product, MSplOfferCustomizationExtensionUID, id, name) {

        }
        public override bool AreParametersOk() {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false) {
            // Callers must not clone this customization.
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem) {
            // The incoming item is expected to be a Product; the per-volume amount and discount
            // mode are taken from the Product held by the base class.
            Product Product = productItem as Product;
            
            var result = new OperationResult<object>();
            Product.SpecialOfferItemDiscountAmountPerVolume =  (base.Product as Product).SpecialOfferItemDiscountAmountPerVolume;
            // The offer counts as manually applied only when the per-volume amount is non-zero.
            Product.IsManualSpecialOfferApplied = (Product.SpecialOfferItemDiscountAmountPerVolume == 0 ? 0 : 1) == 1;
            Product.DiscountMode = (base.Product as Product).DiscountMode;
            Product.OfferAppliedPrice = Product.EditedPrice;
            // Total discount is per-volume amount times TotalVolume, for example 2.5 × 4 = 10; a
            // zero per-volume amount gives 0.
            Product.SpecialOfferItemDiscountAmount = (Product.SpecialOfferItemDiscountAmountPerVolume == 0 ? 0 : Product.SpecialOfferItemDiscountAmountPerVolume * Product.TotalVolume);
            result.Result = Product;
            return result;

        }

        public override OperationResult<string> OnSuccessResultMessage() {
            return new OperationResult<string>() { Result = "Successfully add the Volume Discount of the selected product" };
        }
        public override OperationResult<bool> OnShowBasedOnProduct(object product) {
            var customization = new OperationResult<bool>() { Result = false };
            // The bracketed test reduces to ItemWiseDiscountAllowed, so the customization shows
            // only with item-wise discounts allowed, a volumetric vertical and an invoice cart.
            customization.Result = (AppSettings.WebReporter.ConfigurationFactory.ItemWiseDiscountAllowed ||  (AppSettings.WebReporter.ConfigurationFactory.ItemWiseDiscountAllowed && AppSettings.WebReporter.ConfigurationFactory.ApplyAllOffer))
                                    && AppSettings.WebReporter.CurrentVertical.IsVolumetric && (this.CartType == CartType.Invoice) ;
            return customization;
        }
    }
}
