/*
 * Holds a sale's bill as an observable collection of products plus one selected product, under an
 * extension id read from application settings. The cart host pushes state in through OnAddProduct
 * and OnSelectProduct, and GetSelectedProduct hands the current selection back wrapped in an
 * OperationResult. The parameter check passes in every case, and the success message is a fixed
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Extension;
using System.Collections.ObjectModel;
using Evvevo.POS.Core.Common;
using Evvevo.POS.SaleCart.DMSDefault.Model.Properties;
using System.Collections;

namespace Evvevo.POS.SaleCart.DMSDefault.Model
{
    public class DMSDefaultSaleCart:SaleCartBase
    {
        /// <summary>
        /// Unique ID of this SaleCart extension, read from the application settings.
        /// </summary>
        public static readonly Guid DMSDefaultExtensionUID = Settings.Default.ExtensionUID;
        private ObservableCollection<Product> billItem;
        private Product selectedBillItem;

        /// <summary>
        /// Starts with an empty bill list so BillItem is not null before OnAddProduct first runs.
        /// </summary>
        public DMSDefaultSaleCart(string id, string name)
            : base(DMSDefaultExtensionUID, id, name)
        {
            //Billitem List Always Instance in SaleCart
            BillItem = new ObservableCollection<Product>();

        }
        public ObservableCollection<Product> BillItem
        {
            get { return billItem; }
            set { billItem = value; }
        }

        public Product SelectedBillItem
        {
            get { return selectedBillItem; }
            set { selectedBillItem = value; }
        }

        public override bool AreParametersOk()
        {
            return true;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<object> GetSelectedProduct()
        {
            return new OperationResult<object>()
            {
                Result = this.SelectedBillItem
            };
        }

        public override OperationResult<bool> OnAddProduct(IEnumerable products, object selectedProduct)
        {
            // Keeps the caller's collection by reference, so later changes to it show up in
            // BillItem; a list of any other type, or null, leaves BillItem null.
            this.BillItem = products as ObservableCollection<Product>;
            this.SelectedBillItem = selectedProduct as Product;
            return new OperationResult<bool>()
            {
                Result = true
            };
        }

        public override OperationResult<bool> OnSelectProduct(object selectedProduct)
        {
            // A selection that is not a Product, or is null, clears the selection.
            this.SelectedBillItem = selectedProduct as Product;
            return new OperationResult<bool>()
            {
                Result = true
            };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>()
            {
                Result = "Your action was completed"
            };
        }
    }

}
