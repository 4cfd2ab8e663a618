/*
 * Defines a delete action for the bill grid, identified by a GUID read from application settings.
 * It is enabled for sales orders but not for sales returns or while products load. It accepts any
 * parameters and is shown for every product. Applying it returns an empty result, and reporting
 * success returns a fixed message.
 */
#region DLL Imports
using Evvevo.POS.BillGridCustomizations.Delete.Model.Properties;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections;
using System.Collections.Generic;
#endregion DLL Imports

namespace Evvevo.POS.BillGridCustomizations.Delete.Model
{
    public class DeleteCustomization : BillGridCustomizationBase
    {
        #region Public Properties
        /// <summary>
        /// Read once from Settings.Default when the class is first used and passed to the base
        /// constructor, so every instance shares this ID.
        /// </summary>
        public static readonly Guid DeleteCustomizationExtensionUID = Settings.Default.ExtensionUID;
        public override bool IsRenderWhileProductLoad { get; set; } = false;
        public override bool IsWorkForSalesReturn { get; set; } = false;
        public override bool IsWorkForSalesOrder { get; set; } = true;
        #endregion

        #region Public Methods
        public DeleteCustomization(object product, string id, string name) :
            base(product, DeleteCustomizationExtensionUID,id,name)
        {
        }

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            return true;
        }

        public override IItem Clone(bool newId = false)
        {
            // Callers that try to copy this item get NotSupportedException.
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            var product = productItem as Product;

            OperationResult<object> result = new OperationResult<object>();
            // Result stays null whatever productItem is, including null or a non-Product value.
            result.Result = null;
            return result;
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object product)
        {
            return new OperationResult<bool>(){Result = true};
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>(){Result = "Successfully deleted the seleted product"};
        }

        #endregion
    }
}
