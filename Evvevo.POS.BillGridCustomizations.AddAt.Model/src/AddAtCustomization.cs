/*
 * Bill-grid customization that copies meters, rep code and rep commission from its own base
 * Product onto a product passed in. It is shown for products whose AllowUnit is "Y", or for every
 * product when the ITEMSM setting is on. Its extension id is read from application settings.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Controls;

using System;
using System.Collections;
using System.Collections.Generic;

using Evvevo.POS.Core.Common;
using Evvevo.POS.Core;

namespace Evvevo.POS.BillGridCustomizations.AddAt.Model
{
    public class AddAtCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once from application settings when the class is first used, then passed to the
        /// base constructor as this customization's extension id.
        /// </summary>
        public static readonly Guid AddAtCustomizationExtensionUID = Properties.Settings.Default.ExtensionUID;
        public override bool IsWorkForSalesReturn { get; set; } = true;
        public override bool IsWorkForSalesOrder { get; set; } = true;
        public override bool IsRenderWhileProductLoad { get; set; } = true;
        public bool IsMeterValidParameters { get; set; } = true;
        public bool IsSalesManValidParameters { get; set; } = false;

        public override string FocusPropertyName { get; set; } = "BillGridCustomization_SalesManLiveSearchBox";
        public override Type FocusElementType { get; set; } = typeof(LiveSearchTextBox);

        public AddAtCustomization(object pos, string id, string name) : base(pos, AddAtCustomizationExtensionUID, id, name) { }

        public override IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            // Both flags must be true. With the defaults (meter true, sales man false), this
            // returns false until IsSalesManValidParameters is set to true.
            return IsMeterValidParameters && IsSalesManValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            Product item = productItem as Product;

            OperationResult<object> result = new OperationResult<object>();
            // Overwrites these three values on the passed product with those of base.Product. The
            // same object is returned in Result, not a copy.
            item.Meters = (base.Product as Product).Meters;
            item.RepCode = (base.Product as Product).RepCode;
            item.RepCommision = (base.Product as Product).RepCommision;

            result.Result = item;

            return result;
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object productItem)
        {
            Product item = productItem as Product;

            // AllowUnit must equal "Y" exactly, case-sensitive. A true ITEMSM setting shows the
            // customization whatever the product.
            return new OperationResult<bool>()
            {
                Result = item.AllowUnit == "Y" || AppSettings.WebReporter.GetConfigBoolValues("ITEMSM")
            };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>()
            {
                Result = "Successfully add the qty of the seleted product"
            };
        }


    }
}
