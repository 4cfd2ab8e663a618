/*
 * Adds meter and quantity entry to bill grid rows, enabled for sales returns and sales orders too.
 * The extension ID is read from application settings and handed to the base constructor.
 * OnShowBasedOnProduct decides per product whether the entry applies. OnCustomization copies
 * Meters and Quantity from the inherited Product onto the incoming item and returns it.
 * AreParametersOk reports readiness from two validity flags.
 */
using Evvevo.POS.BillGridCustomizations.Meter.Model.Properties;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Collections;

namespace Evvevo.POS.BillGridCustomizations.Meter.Model
{
    public class MeterCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once, when the type is initialized, so a settings change takes effect only after a
        /// restart.
        /// </summary>
        public static readonly Guid MeterCustomizationExtensionUID = Settings.Default.ExtensionUID;

        public override bool IsWorkForSalesReturn { get; set; } = true;

        public override bool IsWorkForSalesOrder { get; set; } = true;

        public bool IsQuantityValidParameters { get; set; } = true;

        public bool IsMeterValidParameters { get; set; } = true;

        public override bool IsRenderWhileProductLoad { get; set; } = false;

        public override string FocusPropertyName { get; set; } = "BillGridCustomization_MeterTextBox";

        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public MeterCustomization(object pos, string id, string name) : base(pos, MeterCustomizationExtensionUID, id, name)
        {
        }

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            // Both flags start true; setting either one to false makes the parameters fail.
            return (IsQuantityValidParameters && IsMeterValidParameters);
        }

        public override IItem Clone(bool newId = false)
        {
            // Always throws, whatever newId is.
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            Product product = productItem as Product;
            OperationResult<object> InboundItemResult = new OperationResult<object>();

            // The entered values live on the inherited Product, so they are copied onto the item
            // passed in.
            product.Meters = (Product as Product).Meters;
            product.Quantity = (Product as Product).Quantity;
            InboundItemResult.Result = product;
            return InboundItemResult;
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>() { Result = "Successfully add the meter of the selected product" };
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object productItem)
        {
            Product product = productItem as Product;
            // Case-sensitive: only the exact value "Y" shows the entry; "y" or null gives false.
            return new OperationResult<bool>() { Result = product.AllowUnit == "Y" };
        }
    }
}
