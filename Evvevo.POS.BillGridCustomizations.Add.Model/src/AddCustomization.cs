using System;
using System.Collections;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.BillGridCustomizations.Add.Model
{
    /// <summary>
    /// Represents a customization that handles the functionality of AddCustomization.
    /// </summary>
    public class AddCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// The value is read from application settings, so every instance shares one extension UID.
        /// </summary>
        public static readonly Guid AddCustomizationExtensionUID = Properties.Settings.Default.ExtensionUID;

        /// <summary>
        /// Get or set the true and false in the sales return
        /// </summary>
        public override bool IsWorkForSalesReturn { get; set; } = true;

        /// <summary>
        /// Get or set the true and false in the sales order
        /// </summary>
        public override bool IsWorkForSalesOrder { get; set; } = true;

        /// <summary>
        ///Get or set the true and false in the product load
        /// </summary>
        public override bool IsRenderWhileProductLoad { get; set; } = false;

        /// <summary>
        /// Represents a customization that handles the functionality of AddCustomization.
        /// </summary>
        /// <param name="pos">The POS instance.</param>
        /// <param name="id">The ID of the customization.</param>
        /// <param name="name">The name of the customization.</param>
        public AddCustomization(object pos, string id, string name) : base(pos, AddCustomizationExtensionUID, id, name)
        {
        }

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            return true;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Performs the customization operation.
        /// </summary>
        /// <param name="productItem">The current product.</param>
        public override OperationResult<object> OnCustomization(object productItem)
        {
            var product = productItem as Product;
            var result = new OperationResult<object>();
            // The quantity is capped only for ScanPay carts, sales-order-to-sale conversions or
            // auto-loaded order lines; every other cart takes the plain step below.
            if (!(this.CartType != CartType.ScanPay && !this.IsSOToSalesConversionProcess)
                || product.IsAutoLoadForSo)
            {
                // Worked number: with Quantity 2 and SaleReturnQty 3, the new quantity 3 is
                // allowed; a further tap would make 4, so the quantity stays at 3.
                double addingQuantity = product.Quantity + 1;

                // When the cap is reached, the quantity is left unchanged and the result is still
                // returned as a success.
                if (addingQuantity <= product.SaleReturnQty)
                {
                    product.Quantity = product.Quantity + 1;
                }
            }

            else
            {
                // Return lines hold the quantity going back, so adding steps it down by one; for
                // example, 2 becomes 1.
                product.Quantity = product.IsReturn ? product.Quantity - 1 : product.Quantity + 1;
            }

            result.Result = product;

            return result;
        }

        /// <summary>
        /// The action is shown for every product, whatever its state.
        /// </summary>
        public override OperationResult<bool> OnShowBasedOnProduct(object product)
        {
            return new OperationResult<bool> { Result = true };
        }

        /// <summary>
        /// Provides a success result message based on POS operation.
        /// </summary>
        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string> { Result = "Successfully add the qty of the seleted product" };
        }
    }
}
