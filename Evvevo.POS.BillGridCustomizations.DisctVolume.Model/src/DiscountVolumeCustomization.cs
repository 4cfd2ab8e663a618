using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.BillGridCustomizations.DisctVolume.Model
{
    public class DiscountVolumeCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once at type load from application settings; every instance registers under this
        /// same identifier.
        /// </summary>
        public static readonly Guid DiscountVolumeCustomizationExtensionUID = Settings.Default.ExtensionUID;

        /// <summary>
        /// Whether to Invoke Even while particular product is being added into the billing screen.
        /// </summary>
        public override bool IsRenderWhileProductLoad { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether render this customization is valid for Sales Return.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is work for sales return; otherwise, <c>false</c>.
        /// </value>
        public override bool IsWorkForSalesReturn { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is work for sales order cart.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is work for sales order cart; otherwise, <c>false</c>.
        /// </value>
        public override bool IsWorkForSalesOrder { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid parameters.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid parameters; otherwise, <c>false</c>.
        /// </value>
        public bool IsValidParameters { get; set; } = true;

        /// <summary>
        /// Must match the name of the NumericUpDown given by FocusElementType, or focus cannot land
        /// on the discount input.
        /// </summary>
        public override string FocusPropertyName { get; set; } = "BillGridCustomization_DiscountVolumeTextBox";

        /// <summary>
        /// Gets or sets the type of the focus element.
        /// </summary>
        /// <value>
        /// The type of the focus element.
        /// </value>
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public DiscountVolumeCustomization(object product, string id, string name) : base(product, DiscountVolumeCustomizationExtensionUID, id, name)
        {

        }

        /// <summary>
        /// Gets or sets the sale history list.
        ///     Property will be initialized only if IsRenderSalesHistory defined and value need to be loaded into
        ///     memory to use it purposefully.
        /// </summary>
        /// <value>
        /// The sale history list.
        /// </value>
        public override IEnumerable SaleHistoryList { get; set; }

        /// <summary>
        /// Are the customization parameters ok.
        /// </summary>
        /// <returns></returns>
        public override bool AreParametersOk()
        {
            // Always true unless a caller sets IsValidParameters to false, so Ok is never blocked
            // by this customization itself.
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// What to do if click Ok.
        /// </summary>
        /// <param name="productItem"></param>
        /// <returns></returns>
        public override OperationResult<object> OnCustomization(object productItem)
        {
            // The line is assumed to be a Product; any other type makes the cast null and the next
            // assignment throws.
            var productDetail = productItem as Product;
            var customization = new OperationResult<object>();

            // The per-litre amount and discount mode are read from this customization's own
            // Product, not from the incoming line, so whatever the cashier entered on the dummy
            // product is copied onto the real line.
            productDetail.ItemDiscountAmountPerLitre = (this.Product as Product).ItemDiscountAmountPerLitre;
            productDetail.DiscountMode = (this.Product as Product).DiscountMode;
            // because we used Item Dummy Product for Discount per Litre settings, not actual item. So if item tries to enter and add into bill, it will not effect any discount amount value
            productDetail.ItemDiscountAmount = productDetail.ItemDiscountAmountPerLitre == 0.0f ? 0.0f : productDetail.ItemDiscountAmount;
            customization.Result = productDetail;
            return customization;
        }
        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>() { Result = "Successfully add the Volume Discount of the selected product" };
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object product)
        {
            var imageResult = new OperationResult<bool>()
            {
                Result = false
            };

            //Code for Item configration discount allowed or not
            var isDiscountPerLitreAllow = 0;

            // Sales order carts read a separate configuration tag from sales and returns, so the
            // button can be enabled for one without the other.
            var discountConfig = CartType == CartType.SalesOrder ? "ORDER_AIDISC" : "AIDISC";

            // A missing tag, a null configuration list or a non-numeric value all leave the flag
            // at 0, which hides the customization.
            int.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId == discountConfig)?.ConfigValue, out isDiscountPerLitreAllow);

            // Shown only when discounting is enabled by configuration, the product allows
            // discounts, the vertical is volumetric and line-wise discounting is off; any one
            // failing hides it.
            imageResult.Result = (isDiscountPerLitreAllow != 0) && ((product as Product).DiscountApplicable) &&
                                AppSettings.WebReporter.CurrentVertical.IsVolumetric &&
                                (AppSettings.WebReporter.ConfigurationFactory.ItemWiseDiscountAllowed == false);
            return imageResult;
        }
    }
}
