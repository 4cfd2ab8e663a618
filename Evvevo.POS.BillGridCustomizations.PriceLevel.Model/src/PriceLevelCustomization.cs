using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.BillGridCustomizations.PriceLevel.Model
{
        /// <summary>
        /// Applies the price level chosen for a single bill item to that product, and decides
        /// whether the option is offered for sales or order bills.
        /// </summary>
        public class PriceLevelCustomization : BillGridCustomizationBase
        {
            //Customization UID
            public readonly static Guid PriceLevelCustomizationExtensionUID = Properties.Settings.Default.ExtensionUID;

    
            #region override Properties from CustomizationModelBase

            /// <summary>
            /// Gets or sets sale history list when cart is empty, displays in datagrid below ProductListBox
            /// </summary>
            public override IEnumerable SaleHistoryList { get; set; }
    
            /// <summary>
            /// Gets or sets valid status of customization parameters from resx files for ex valid quantity
            /// </summary>
            public bool IsValidParameters { get; set; } = true;

            /// <summary>
            /// Gets or sets valid status that whether you need to render customization UI while product Selection/ before saving the BillItem
            /// </summary>
            public override bool IsRenderWhileProductLoad { get; set; } = false;
            
            /// <summary>
            /// Gets or sets valid status that whether this customization works for sales return bill
            /// </summary>
            public override bool IsWorkForSalesReturn { get; set; } = false;
        
            /// <summary>
            /// Gets or sets valid status that whether this customization works for sales Order bill
            /// </summary>
            public override bool IsWorkForSalesOrder { get; set; } = false;

            /// <summary>
            /// Gets or sets the name of UI daynamic property to focus for example TxtBrand, TxtCategory
            /// </summary>
            public override string FocusPropertyName { get; set; } = "BillGridCustomization_PriceListTextBox";

        /// <summary>
        /// Gets or sets the ui element to focus type for example TextBox, Combobox etc.
        /// </summary>
        public override Type FocusElementType { get; set; } = typeof(ComboBox);

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="PriceLevelCustomization"/> enable level customization
        /// </summary>
        /// <param name="product">Product Object</param>
        /// <param name="id">Extension id</param>
        /// <param name="name">Extension name</param>
        public PriceLevelCustomization(object product, string id, string name) : base(product, PriceLevelCustomizationExtensionUID, id, name)
        { }


        /// <summary>
        /// determine the customization parameters validity for example quantity validity
        /// </summary>
        /// <returns>Returns true if valid, else false</returns>
        public override bool AreParametersOk()
        {
            // Always true unless something else sets IsValidParameters, because nothing in this
            // class clears it.
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotSupportedException();
        }
        
       /// <summary>
        /// // do customization for PriceLevel
        /// </summary>
        /// <param name="productItem">ProudctItem</param>
        /// <returns>operation Result object</returns>
        public override OperationResult<object> OnCustomization(object productItem)
        {

            // The level id is read from the product this customization was built with, not from
            // productItem, so the chosen level carries over onto the bill item.
            Product item = productItem as Product;
            OperationResult<object> billitem = new OperationResult<object>();
            // tempProduct refers to the same object as item, so the assignments below change the
            // product passed in, and that same object is returned as the result.
            Product tempProduct = item;
            // Item-wise pricing counts as applied for any positive level id and also for -1, so -1
            // is a valid selection here. Zero or any other negative id leaves the flag false.
            tempProduct.IsItemWisePriceLevelApplied = (base.Product as Product).PriceLevelId > 0 || (base.Product as Product).PriceLevelId == -1;
            tempProduct.PriceLevelId = (base.Product as Product).PriceLevelId;
            // The tax is marked as not calculated so that it is worked out again against the price
            // of the newly chosen level.
            tempProduct.IsTaxCalculated = false;
            billitem.Result = tempProduct;

            return billitem;
        }

        /// <summary>
        /// checking how to show based on product property
        /// </summary>
        /// <param name="product">Product Object</param>
        /// <returns>Returns OperationResult object of bool to enable or disable the customization button</returns>
        public override OperationResult<bool> OnShowBasedOnProduct(object product)
        {
            OperationResult<bool> result = new OperationResult<bool>() { Result = true };
            // Without a configuration factory the option is hidden straight away, before its
            // properties are read below.
            if (AppSettings.WebReporter.ConfigurationFactory == null)
            {
                result.Result = false;
                return result;
            }

            // Each check below can only clear the result, never set it again, so the option shows
            // only when every condition passes.
            if (!AppSettings.WebReporter.ConfigurationFactory.AllowItemWisePriceLevel)
            {
                result.Result = false;
            }
            if (!AppSettings.WebReporter.AppType.ShowItemWisePriceLevel)
            {
                result.Result = false;
            }
            // Order bills are checked against the "ORDER_ALPL" user setting and every other cart
            // type against "ALPL".
            bool showPrice = base.CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetUserConfigBoolValues("ORDER_ALPL") : AppSettings.WebReporter.GetUserConfigBoolValues("ALPL");
            if (!showPrice)
            {
                result.Result = false;
            }
            else if (AppSettings.WebReporter.ConfigurationFactory != null && !AppSettings.WebReporter.ConfigurationFactory.EnablePriceLevels)
            {
                result.Result = false;
            }


            return result;
        }

        /// <summary>
        /// custome success messaged to display to icon message control after customization
        /// </summary>
        /// <returns>returns string status message to display as success message</returns>
        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string> { Result = "Successfully price levels applied for the selected product" };
        }
    }
}
