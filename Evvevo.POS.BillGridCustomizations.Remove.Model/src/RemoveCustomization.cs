using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Evvevo.POS.BillGridCustomizations.Remove.Model
{
    public class RemoveCustomization : Core.Extension.BillGridCustomizationBase
    {
        /// <summary>
        /// The UID is read once from application settings and passed to the base constructor.
        /// </summary>
        public readonly static Guid RemoveCustomizationExtensionUID = Properties.Settings.Default.ExtensionUID;

        /// <summary>
        /// Indicates whether customization is to be work while sales return to work or not.
        /// </summary>
        public override bool IsWorkForSalesReturn { get; set; } = true;

        /// <summary>
        /// Indicates whether customization is to be work while sales order to work or not.
        /// </summary>
        public override bool IsWorkForSalesOrder { get; set; } = true;

        public RemoveCustomization(object product, string id, string name) : base(product, RemoveCustomizationExtensionUID, id, name) { }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            // productItem must be a Product, because the branches below read its Quantity
            // directly.
            var product = productItem as Product;
            OperationResult<object> retResult = new OperationResult<object>();

            // A quantity above 1 drops by one, for example 3 becomes 2. A quantity of exactly 1
            // matches no branch, so this step never takes a sale line to zero.
            if (product.Quantity > 1) 
            {
                product.Quantity = product.Quantity - 1;
                retResult.Result = product;           
            }
            else if (product.IsReturn && product.Quantity < -1)
            {
                // A return line with a negative quantity moves toward zero, for example -3 becomes
                // -2. At -1 it is left alone.
                product.Quantity = product.Quantity + 1;
                retResult.Result = product;
            }
            else if (CartType == CartType.SalesOrder)
           {
                // On a sales order the quantity stays the same, but Result is still set to the
                // product. When no branch matches, Result is never assigned.
                product.Quantity = product.Quantity;
                retResult.Result = product;
            }

            return retResult;

        }

        public override OperationResult<bool> OnShowBasedOnProduct(object product)
        {
            OperationResult<bool> result = new OperationResult<bool>();

            // The button shows for every product.
            result.Result = true;

            return result;
        }

        /// <summary>
        /// Property indicating additional client operations while extension applied successully.
        /// </summary>
        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>
            {
                Result = "Successfully decrease the qty of the seleted product"
            };
        }

        /// <summary>
        /// Indicates whether the customization is to be applied and rendered on customization button click or while product load.
        /// </summary>
        public override bool IsRenderWhileProductLoad { get; set; } = false;

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            return true;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotSupportedException();
        }
    }
}
