/*
 * Marks a product line in the bill grid as a return by toggling its return state. The flags for
 * sales return, sales order, rendering on product load and the numeric keyboard all default to
 * off, and focus goes to a radio button property. OnShowBasedOnProduct decides from a setting and
 * the cart type whether the option appears. OnCustomization then flips the product's return flag
 * and quantity sign, and OnSuccessResultMessage supplies the confirmation text.
 */
using Evvevo.POS.BillGridCustomizations.Return.Model.Properties;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections;
using System.Windows.Controls;

namespace Evvevo.POS.BillGridCustomizations.Return.Model
{
    public class ReturnCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read from application settings once, when the type is first used, and passed to the base
        /// constructor for every instance.
        /// </summary>
        public static readonly Guid ReturnCustomizationExtensionUID = Settings.Default.ExtensionUid;

        public override bool IsRenderWhileProductLoad { get; set; } = false;

        public override bool IsWorkForSalesReturn { get; set; } = false;

        public override bool IsWorkForSalesOrder { get; set; } = false;

        public override bool ShowNumericKeyBoard { get; set; } = false;

        /// <summary>
        /// AreParametersOk returns this value, so parameters count as valid unless a caller sets it
        /// to false.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;

        public override Type FocusElementType { get; set; } = typeof(RadioButton);

        public override string FocusPropertyName { get; set; } = "BillGridCustomization_ReturnItem";

        public ReturnCustomization(object pos, string id, string name) : base(pos, ReturnCustomizationExtensionUID, id, name)
        {

        }

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {   
            Product currentProduct = productItem as Product;
            OperationResult<object> result = new OperationResult<object>();            
            
            // Both steps toggle, so applying the customization twice restores the line: a quantity
            // of 2 becomes -2, then 2 again.
            currentProduct.IsReturn = !currentProduct.IsReturn;  
            currentProduct.Quantity = currentProduct.Quantity * (-1);

            result.Result = currentProduct;
            return result;
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object product)
        {
            // Returns are offered only when the setting allows them and the cart is not an
            // estimate, sales order or invoice. For example, an Invoice cart hides the option even
            // when returns are allowed.
            return new OperationResult<bool>()
            {
                Result = AppSettings.WebReporter.ConfigurationFactory.AllowReturnInSales && CartType != Core.Domain.Models.CartType.EstimateSale && CartType != Core.Domain.Models.CartType.SalesOrder && CartType != Core.Domain.Models.CartType.Invoice
            };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>
            {
                Result = "Successfully marked the selected product for return."
            };
        }
    }
}
