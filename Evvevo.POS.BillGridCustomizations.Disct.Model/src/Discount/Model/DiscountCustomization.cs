/*
 * Copies a product's discount settings onto bill grid items and decides whether the discount
 * editor is shown for a given product. The constructor passes the product to the base class.
 * OnCustomization reads the discount fields back from that product and writes them onto the item
 * being customized. OnShowBasedOnProduct shows the editor only if a user configuration value
 * allows it, the product accepts discounts and the current vertical is not volumetric.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Collections;
using System.Linq;

namespace Evvevo.POS.BillGridCustomizations.Discount.Model
{
    public class DiscountCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// This identifier comes from application settings and is passed to every instance's base
        /// constructor.
        /// </summary>
        public static readonly Guid DiscountCustomizationExtensionUID = Disct.Model.Properties.Settings.Default.ExtensionUID;

        public override bool IsRenderWhileProductLoad { get; set; } = false;

        public override bool IsWorkForSalesReturn { get; set; } = true;

        public override bool IsWorkForSalesOrder { get; set; } = true;

        public override string FocusPropertyName { get; set; } = "BillGridCustomization_DiscountTextBox";

        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public DiscountCustomization(object product, string id, string name) : base(
            product, DiscountCustomizationExtensionUID, id, name)
        {
        }

        public override IEnumerable SaleHistoryList { get; set; }

        public bool IsValidParameters { get; set; } = true;

        /// <summary>
        /// This returns IsValidParameters, which starts as true and changes only if other code sets
        /// it.
        /// </summary>
        public override bool AreParametersOk() => IsValidParameters;

        public override IItem Clone(bool newId = false)
        {
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            Product product = (Product)productItem;
            var operation = new OperationResult<object>();
            // The percentage, amount and mode are copied from the product given at construction
            // onto the incoming item, which becomes the result. Both casts throw if either object
            // is not a Product.
            product.ItemDiscountPercentage = ((Product)Product).ItemDiscountPercentage;
            product.ItemDiscountAmount = ((Product)Product).ItemDiscountAmount;
            product.DiscountMode = ((Product)Product).DiscountMode;

            operation.Result = product;
            return operation;
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>()
            {
                Result = "Successfully add the Discount of the selected product"
            };
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object product)
        {
            OperationResult<bool> result = new OperationResult<bool>
            {
                Result = false
            };
            // Sales-order carts read the ORDER_AIDISC tag; all other cart types read AIDISC.
            string discountConfig = this.CartType == Core.Domain.Models.CartType.SalesOrder ? "ORDER_AIDISC" : "AIDISC";
            int discountEditState = 0;            

            // If the configuration list is null, the tag is missing, or its value is not an
            // integer, discountEditState stays 0 and the editor is hidden. For example, a value of
            // "1" shows the editor for a discount-applicable product outside a volumetric
            // vertical.
            int.TryParse(Core.Settings.AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId == discountConfig)?.ConfigValue, out discountEditState);
            result.Result = discountEditState != 0 && ((Product)product).DiscountApplicable && !Core.Settings.AppSettings.WebReporter.CurrentVertical.IsVolumetric;

            return result;
        }
    }
}
