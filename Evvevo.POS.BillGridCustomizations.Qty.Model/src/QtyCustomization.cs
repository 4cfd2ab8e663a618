/*
 * Copies quantity and free quantity from the product this customization was built with onto a
 * product item passed to it. The extension id passed to the base constructor is read from
 * application settings. Parameters count as valid until IsValidParameters is set false. The
 * customization is offered for every product, including sales returns and sales orders, but is not
 * rendered while a product loads.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections;

namespace Evvevo.POS.BillGridCustomizations.Qty.Model
{
    public class QtyCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once when the type initializes, so every instance shares the same configured id.
        /// </summary>
        public static readonly Guid QtyCustomizationExtensionUID = Properties.Settings.Default.ExtensionUID;
        public bool IsValidParameters { get; set; } = true;
        public override bool IsWorkForSalesReturn { get; set; } = true;
        public override bool IsWorkForSalesOrder { get; set; } = true;
        public override bool IsRenderWhileProductLoad { get; set; } = false;
        public override string FocusPropertyName { get; set; } = "BillGridCustomization_QuantityTextBox";
        public override Type FocusElementType { get; set; } = typeof(Evvevo.POS.WPF.Shared.Controls.NumericUpDown);

        public QtyCustomization(object product, string id , string name) : base(product, QtyCustomizationExtensionUID, id, name)
        {
        }

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            // Any call throws, so callers must not clone this customization.
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            // Both productItem and this.Product must be Product instances; otherwise the as cast
            // yields null and the property access below throws.
            Product customizationProduct = productItem as Product;
            OperationResult<object> result = new OperationResult<object>();
            // The incoming item is changed in place and returned as the result; only its two
            // quantity fields change.
            customizationProduct.Quantity = (this.Product as Product).Quantity;
            customizationProduct.FreeQuantity = (this.Product as Product).FreeQuantity;
            result.Result = customizationProduct;

            return result;
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>() { Result = "Successfully add the qty of the seleted product" };
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object productItem)
        {
            // Always true, whatever item is given.
            return new OperationResult<bool>() { Result = true };
        }
    }
}
