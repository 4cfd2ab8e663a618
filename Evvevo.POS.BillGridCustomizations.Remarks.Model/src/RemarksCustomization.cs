/*
 * Defines a bill-grid customization that copies the remarks typed on the customization's own
 * product onto the product item it is given, or clears them when none were typed. Its extension id
 * is read from application settings, and whether it is shown depends on the cart type and
 * web-reporter configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.Core.Common;

namespace Evvevo.POS.BillGridCustomizations.Remarks.Model
{
    public class  RemarksCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once, when the type is first used, from the settings default and passed to the base
        /// constructor for every instance.
        /// </summary>
        public static readonly Guid AddCustomizationExtensionUID = Properties.Settings.Default.ExtensionUID;

        #region Properties

        public override bool IsRenderWhileProductLoad { get; set; } = false;

        public override bool IsWorkForSalesReturn { get; set; } = false;

        public override bool IsWorkForSalesOrder { get; set; } = true;

        public override bool ShowNumericKeyBoard { get; set; } = false;

        public bool IsValidParameters { get; set; } = true;

        #endregion

        #region Properties For WatermarkTextBox Focus

        /// <summary>
        /// Together with FocusElementType, this names the remarks text box that receives focus.
        /// </summary>
        public override string FocusPropertyName { get; set; } = "BillGridCustomization_NoteTextBox";

        public override Type FocusElementType { get; set; } = typeof(WatermarkTextBox);

        #endregion


        public RemarksCustomization(object pos, string id, string name) : base(pos, AddCustomizationExtensionUID, id, name)
        {

        }

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            // Validation only reports this flag, which starts as true.
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            var updatedProduct = productItem as Product;
            var result = new OperationResult<object>();
            // Null and empty remarks are treated alike: both leave the target with an empty string
            // instead of whatever remarks it already had.
            if (!String.IsNullOrEmpty((this.Product as Product).ItemRemarks))
            {
                updatedProduct.ItemRemarks = (this.Product as Product).ItemRemarks;
            }
            else
            {
                updatedProduct.ItemRemarks = string.Empty;
            }

            result.Result = updatedProduct;
            return result;
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object product)
        {
            // For sales-order carts the ORDER_ITRMK setting must be true; any other cart type
            // passes this check, and in every case ShowProductRemarkOption must also be true.
            var condition = ((CartType == CartType.SalesOrder) ? AppSettings.WebReporter.GetConfigBoolValues("ORDER_ITRMK") : true);

            return new OperationResult<bool> { Result = condition && AppSettings.WebReporter.AppType.ShowProductRemarkOption };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>
            {
                Result = "Successfully updated the item remarks for selected product"
            };
        }
    }
}
