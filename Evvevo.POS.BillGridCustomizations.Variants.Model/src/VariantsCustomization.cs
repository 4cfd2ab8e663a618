/*
 * Applies a product's chosen variant and its checked modifiers to a bill-grid product item.
 * OnCustomization copies the selected variant from this customization's own Product onto the
 * incoming item, keeps only checked modifiers, adds one extra row per checked modifier, and prices
 * the item as variant selling price plus modifier prices. The other overrides return fixed values.
 */
using Evvevo.POS.BillGridCustomizations.Variants.Model.Properties;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.BillGridCustomizations.Variants.Model
{
    public class VariantsCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once from the settings default and passed to every instance's base constructor as
        /// its extension id.
        /// </summary>
        public static readonly Guid VariantsCustomizationExtensionUID = Settings.Default.ExtensionUID;
        public VariantsCustomization(object product, string id, string name) : base(product, VariantsCustomizationExtensionUID, id, name)
        {
        }
        public override IEnumerable SaleHistoryList { get; set; }

        public bool IsValidParameters { get; set; } = true;

        public override bool IsRenderWhileProductLoad { get; set; } = false;

        public override bool IsWorkForSalesReturn { get; set; } = false;

        public override bool IsWorkForSalesOrder { get; set; } = false;

        public override bool AreParametersOk()
        {
            // Reports whatever IsValidParameters holds, which starts as true.
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            var customizationResult = new OperationResult<object>();
            var customizedProduct = productItem as Product;
            // The variant comes from the base Product, while productItem is the object that is
            // changed and returned.
            customizedProduct.SelectedVariant = (Product as Product).SelectedVariant;
            // Replaces any earlier rows, so running the customization again does not pile up
            // duplicate modifier rows.
            customizedProduct.AdditionalRowProducts = new List<AdditionalRowProduct>();
            double modifiersTotalPrice = 0;
            List<ModifierOption> selectedModifierOptions = new List<ModifierOption>();
            var sourceProduct = Product as Product;
            foreach (ModifierOption option in sourceProduct.ModifierOptions)
            {
                // Options with no modifiers, or with none checked, are left out of the selection.
                if (!option.Modifiers.IsNullOrEmpty() && option.Modifiers.Any(i => i.CheckStatus))
                {
                    ModifierOption newOption = option.ToModel();
                    newOption.Modifiers = option.Modifiers.Where(i => i.CheckStatus).ToList();
                    selectedModifierOptions.Add(newOption);
                    modifiersTotalPrice += option.Modifiers.Where(i => i.CheckStatus).Sum(i => i.Price);
                }
            }
            customizedProduct.SelectedModifierOptions = selectedModifierOptions;
            foreach (ModifierOption option in customizedProduct.SelectedModifierOptions)
            {
                foreach (Modifier item in option.Modifiers)
                {
                    // Each checked modifier becomes one row showing its name and price.
                    customizedProduct.AdditionalRowProducts.Add(new AdditionalRowProduct { Name = item.Name, Amount = item.Price });
                }
            }
            // For example, a variant selling at 10 with checked modifiers of 1.5 and 2 gives an
            // edited price of 13.5.
            customizedProduct.EditedPrice = customizedProduct.SelectedVariant.Selling + modifiersTotalPrice;
            customizedProduct.ShowcasePrice = customizedProduct.EditedPrice.RoundedStringWithCurrency();
            customizedProduct.IsPriceEditApplied = true;
            customizationResult.Result = customizedProduct;
            return customizationResult;
        }
        public override OperationResult<bool> OnShowBasedOnProduct(object product)
        {
            // The customization is offered for every product.
            return new OperationResult<bool>() { Result = true };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>() { Result = "Successfully variants and modifiers applied for the selected product" };
        }
    }
}
