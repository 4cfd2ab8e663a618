/*
 * Provides a bill-grid customization for editing a product's price, usable in sales orders but not
 * in sales returns. OnShowBasedOnProduct decides from user and app configuration whether the
 * editor appears for a product. OnCustomization then copies the edited price and its flags from
 * the product held by this customization onto the product passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvevo.POS.BillGridCustomizations.Price.Model.Properties;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Controls;

namespace Evvevo.POS.BillGridCustomizations.Price.Model
{
    public class PriceCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once when the type is initialised and passed to the base constructor as this
        /// extension's identifier.
        /// </summary>
        public static readonly Guid PriceCustomizationExtensionUID = Properties.Settings.Default.ExtensionUID;

        /// <summary>
        /// Starts true and is what AreParametersOk reports, so setting it false blocks the
        /// customization.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;

        public override bool IsRenderWhileProductLoad { get; set; } = false;
        
        public override bool IsWorkForSalesReturn { get; set; } = false;
        
        public override bool IsWorkForSalesOrder { get; set; } = true;

        public override string FocusPropertyName { get; set; } = "BillGridCustomization_PriceTextBox";

        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public PriceCustomization(object product, string id, string name) : base(product, PriceCustomizationExtensionUID, id, name)
        { }

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            // productItem must be a Product; the values come from the base-held Product, not from
            // productItem.
            Product product = productItem as Product;
            OperationResult<object> result = new OperationResult<object>();


            product.EditedPrice = (Product as Product).EditedPrice;
            product.IsPriceEditApplied = (Product as Product).IsPriceEditApplied;
            product.IsManualPriceEditApplied = (Product as Product).IsPriceEditApplied;

            result.Result = product;
            return result;
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object productItem)
        {
            Product product = productItem as Product;

            // Sales orders read the ORDER_REDTT user setting and other carts read REDTT.
            bool isUserConfigToCheckedPriceChange = CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetUserConfigBoolValues("ORDER_REDTT") : AppSettings.WebReporter.GetUserConfigBoolValues("REDTT");

            // Shown when the user setting is on, rate edit is allowed by REDIT or by AllowRateEdit
            // "Y", and either PriceLevelId is 0 or both edits are allowed. A "Child" item with
            // EditedPrice 0 is shown regardless. For example, PriceLevelId 3 without
            // ToAllowBothPriceEditAndPriceList gives false unless that child case holds.
            return new OperationResult<bool>()
            {
                Result = !(!isUserConfigToCheckedPriceChange || (!AppSettings.WebReporter.GetConfigBoolValues("REDIT") && product.AllowRateEdit != "Y") || (product.PriceLevelId != 0 && !AppSettings.WebReporter.AppType.ToAllowBothPriceEditAndPriceList)) || (product.PreparationStatus == "Child" && product.EditedPrice == 0)
            };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>()
            {
                Result = "Successfully Edit the Price of the selected product"
            };
        }
    }
}
