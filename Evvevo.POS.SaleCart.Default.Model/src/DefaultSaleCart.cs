/*
 * Keeps a sale cart's bill items and its selected item, updating them as the base cart's callbacks
 * arrive. Adding a product replaces both the item collection and the selection, selecting replaces
 * only the selection, and GetSelectedProduct reads back whichever selection was set last. The add
 * and select callbacks always report a true result.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections;
using System.Collections.ObjectModel;

namespace Evvevo.POS.SaleCart.Default.Model
{
    public class DefaultSaleCart : SaleCartBase
    {
        /// <summary>
        /// Read once from application settings when the type initializes, and passed to the base
        /// constructor as this cart's extension identifier.
        /// </summary>
        public static readonly Guid DefaultExtensionUID = Properties.Settings.Default.ExtensionUID;

        private ObservableCollection<Product> billItem;
        public ObservableCollection<Product> BillItem
        {
            get { return billItem; }
            set { billItem = value; }
        }

        private Product selectedBillItem;

        public Product SelectedBillItem
        {
            get { return selectedBillItem; }
            set { selectedBillItem = value; }
        }

        public DefaultSaleCart(string id, string name) : base(DefaultExtensionUID, id, name)
        {
            // Starts empty so BillItem is non-null before any product is added.
            BillItem = new ObservableCollection<Product>();
        }

        public override OperationResult<bool> OnAddProduct(IEnumerable products, object selectedProduct)
        {
            // Stores the caller's collection by reference rather than copying it; any other
            // collection type makes the `as` cast yield null.
            BillItem = products as ObservableCollection<Product>;
            SelectedBillItem = selectedProduct as Product;
            return new OperationResult<bool> { Result = true };
        }

        public override OperationResult<bool> OnSelectProduct(object selectedProduct)
        {
            SelectedBillItem = selectedProduct as Product;
            return new OperationResult<bool> { Result = true };
        }

        public override OperationResult<object> GetSelectedProduct()
        {
            return new OperationResult<object>() { Result = SelectedBillItem};
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>() { Result = "Your action was completed" };
        }

        public override bool AreParametersOk()
        {
            return true;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

    }
}
