/*
 * Adds a price and remarks editing step to the bill grid for open-item products. It is offered
 * only for products whose IsOpenItem flag is set, and it applies in sales orders but not in sales
 * returns. When applied, it copies the edited price, the price-edit flag and the remarks from the
 * product it was constructed with onto the product item passed in. Its identity comes from
 * application settings.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Collections;

namespace Evvevo.POS.BillGridCustomizations.OpenItem.Model
{
    public class OpenItemCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once from Settings.Default and handed to the base constructor as this
        /// customization's identifier.
        /// </summary>
        public static readonly Guid OpenItemCustomizationExtensionUID =
            Properties.Settings.Default.ExtensionUID;

        public bool IsValidParameters { get; set; } = false;

        public override bool IsRenderWhileProductLoad { get; set; } = true;

        public override bool IsWorkForSalesReturn { get; set; } = false;

        public override bool IsWorkForSalesOrder { get; set; } = true;

        public override string FocusPropertyName { get; set; } = "BillGridCustomization_ScanCodeTextBox";

        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public override bool ShowNumericKeyBoard { get; set; } = false;

        public override bool HasKeyBoard { get; set; } = true;

        public OpenItemCustomization(object product, string id, string name) : base(product, OpenItemCustomizationExtensionUID,
            id, name)
        {
        }

        public override IEnumerable SaleHistoryList { get; set; }

        /// <summary>
        /// Default is false, so the parameters count as not OK until a caller sets
        /// IsValidParameters to true.
        /// </summary>
        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        /// <summary>
        /// Cloning is unsupported, and every call throws.
        /// </summary>
        public override IItem Clone(bool newId = false)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Source values come from base.Product and the target is productItem, which is changed in
        /// place and returned as the result.
        /// </summary>
        public override OperationResult<object> OnCustomization(object productItem)
        {
            Product openItemProduct = productItem as Product;
            var result = new OperationResult<object>();

            // The edited price feeds EditedPrice, Mrp, Cost and Price, so an edited price of 120
            // sets all four to 120.
            openItemProduct.EditedPrice = (base.Product as Product).EditedPrice;
            openItemProduct.Mrp = (base.Product as Product).EditedPrice;
            openItemProduct.Cost = (base.Product as Product).EditedPrice;
            openItemProduct.Price = (base.Product as Product).EditedPrice;
            openItemProduct.IsPriceEditApplied = (base.Product as Product).IsPriceEditApplied;
            // Null remarks become string.Empty, so the target never holds null here.
            openItemProduct.OpenItemRemarks = string.IsNullOrEmpty((base.Product as Product).OpenItemRemarks) ? string.Empty : (base.Product as Product).OpenItemRemarks;
            result.Result = openItemProduct;
            return result;
        }

        /// <summary>
        /// The customization is shown exactly when the product's IsOpenItem is true.
        /// </summary>
        public override OperationResult<bool> OnShowBasedOnProduct(object productItem)
        {
            var product = productItem as Product;
            return new OperationResult<bool> { Result = product.IsOpenItem };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>
            {
                Result = "Successfully updated the price and remarks of the selected product"
            };
        }
    }
}
