/*
 * Marks a bill-grid product line as free: OnCustomization zeroes its price, discounts and price
 * level and sets it as free with no offer, unless it already has a free quantity.
 * OnShowBasedOnProduct shows the option according to a per-user boolean setting, chosen by cart
 * type. The extension id given to the base class is read from the assembly's application settings.
 */
using System;
using System.Collections;
using System.Windows.Controls;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.BillGridCustomizations.Free.Model
{
    public class FreeCustomization : BillGridCustomizationBase
    {
        public bool IsValidParameters { get; set; } = true;

        /// <summary>
        /// Read once when the type is initialized, then passed by every instance to the base
        /// constructor.
        /// </summary>
        public static readonly Guid FreeCustomizationExtensionUID = Properties.Settings.Default.ExtensionUID;

        public override bool IsRenderWhileProductLoad { get; set; } = false;

        public override bool IsWorkForSalesReturn { get; set; } = false;

        public override bool IsWorkForSalesOrder { get; set; } = true;

        public override Type FocusElementType { get; set; } = typeof(RadioButton);

        public override string FocusPropertyName { get; set; } = "BillGridCustomization_FreeItem";

        public FreeCustomization(object product, string id, string name) : base(product, FreeCustomizationExtensionUID, id, name)
        {
        }

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            // Any caller that clones this item gets NotSupportedException.
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            // A non-Product argument becomes null here, so reading FreeQuantity then throws
            // NullReferenceException.
            Product item = productItem as Product;
            OperationResult<object> oR = new OperationResult<object>();
            // Only an item with FreeQuantity zero is changed; any other item is returned unchanged
            // in the result.
            if (item.FreeQuantity == 0)
            {
                item.EditedPrice = 0;
                item.ItemDiscountAmount = 0;
                item.ItemDiscountPercentage = 0;
                item.IsPriceEditApplied = true;
                item.IsFree = true;
                item.IsOfferApplied = false;
                item.PriceLevelId = 0;
            }
            oR.Result = item;
            return oR;
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object productItem)
        {
            Product item = productItem as Product;
            // A SalesOrder cart reads ORDER_FREEQTY; every other cart type reads FREEQTY.
            string configKey = CartType == CartType.SalesOrder ? "ORDER_FREEQTY" : "FREEQTY";
            var isOn = AppSettings.WebReporter.GetUserConfigBoolValues(configKey);
            return new OperationResult<bool>() { Result = isOn };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>() { Result = "Successfully Marked the item as free." };
        }
    }
}
