/*
 * Adds a unit-conversion customization to the bill grid, registered under an extension ID read
 * from application settings. OnShowBasedOnProduct offers it only when the product allows
 * conversion and the configuration switch for the current cart type is on. OnCustomization then
 * copies the chosen conversion and the price-edit flag from the customization's own product onto
 * the product passed in. It is enabled for sales orders but not for sales returns.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.BillGridCustomizations.Conversion.Model
{
    public class ConversionCustomization : BillGridCustomizationBase
    {
        /// <summary>
        /// Read once when the type initializes, from the ExtensionUID application setting, and
        /// passed to the base constructor as the extension identity.
        /// </summary>
        public static readonly Guid ConversionCustomizationExtensionUID = Conv.Model.Properties.Settings.Default.ExtensionUID;

        /// <summary>
        /// AreParametersOk returns this flag unchanged, so parameters count as valid until a caller
        /// sets it false.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;
        public override bool IsRenderWhileProductLoad { get; set; } = false;
        public override bool IsWorkForSalesReturn { get; set; } = false;

        public override bool IsWorkForSalesOrder { get; set; } = true;
        public override bool HasKeyBoard { get; set; } = false;
        public override Type FocusElementType { get; set; } = typeof(ComboBox);
        
        public override string FocusPropertyName { get; set; } = "BillGridCustomization_ConversionComboBox";

        public ConversionCustomization(object product, string id, string name) : base(product, ConversionCustomizationExtensionUID, id, name) { }

        public override System.Collections.IEnumerable SaleHistoryList { get; set; }

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            // Cloning always throws, so callers must not clone this customization.
            throw new NotSupportedException();
        }

        public override OperationResult<object> OnCustomization(object productItem)
        {
            var product = productItem as Product;
            var result = new OperationResult<object>();
                    
            // A SelectedConversion Id of 0 means none is chosen, so the result is null. Otherwise
            // it is the mapping whose Id matches, or null if no mapping matches.
            ConversionMapping conversion = (base.Product as Product)?.SelectedConversion != null && (base.Product as Product).SelectedConversion.Id != 0 ? (base.Product as Product)?.ConversionMappings?.FirstOrDefault(i => i.Id == (base.Product as Product).SelectedConversion.Id) : null;
            product.IsPriceEditApplied = (base.Product as Product).IsPriceEditApplied;
            product.SelectedConversion = conversion;
            result.Result = product;
            
            return result;
        }

            public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string> { Result = "Successfully applied the conversion of the seleted product" };
        }

        public override OperationResult<bool> OnShowBasedOnProduct(object productItem)
        {
            var product = productItem as Product;
            // Sales-order carts check the ORDERCONV switch and every other cart type checks
            // ITMCONV.
            bool checkConfig = CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetConfigBoolValues("ORDERCONV") : AppSettings.WebReporter.GetConfigBoolValues("ITMCONV");
            return new OperationResult<bool> { Result = product.ConversionApplicable && checkConfig };
        }

    }
}
