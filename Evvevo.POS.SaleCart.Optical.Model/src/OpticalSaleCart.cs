/*
 * A sale cart that holds a product list and a current selection, both set from whatever the caller
 * passes in. OnAddProduct replaces the list and the selection together, and OnSelectProduct
 * changes only the selection. GetSelectedProduct returns the current selection wrapped in an
 * OperationResult.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections;
using System.Collections.ObjectModel;

namespace Evvevo.POS.SaleCart.Optical.Model
{
    public class OpticalSaleCart : SaleCartBase
    {
        /// <summary>
        /// Read from application settings when the type initializes, so every cart passes the same
        /// extension identifier to the base constructor.
        /// </summary>
        public static readonly Guid DefaultExtensionUID = Properties.Settings.Default.ExtensionUID;
        private ObservableCollection<Product> billItem;
        private Product selectedBillItem;

        public OpticalSaleCart(string id, string name) : base(DefaultExtensionUID, id, name)
        {
            // Starts with an empty list, so BillItem is not null before OnAddProduct runs.
            this.BillItem = new ObservableCollection<Product>();
        }

        public ObservableCollection<Product> BillItem { get => billItem; set => billItem = value; }
        public Product SelectedBillItem { get => selectedBillItem; set => selectedBillItem = value; }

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
            // The selection may be null, and it is not checked against BillItem.
            return new OperationResult<object> { Result = SelectedBillItem };
        }

        public override OperationResult<bool> OnAddProduct(IEnumerable products, object selectedProduct)
        {
            // The caller's collection is kept by reference, not copied. If products is not an
            // ObservableCollection<Product>, the as cast gives null and BillItem becomes null.
            this.BillItem = products as ObservableCollection<Product>;
            this.SelectedBillItem = selectedProduct as Product;
            return new OperationResult<bool> { Result = true };
        }

        public override OperationResult<bool> OnSelectProduct(object selectedProduct)
        {
            // An argument that is not a Product leaves the selection null, yet the result still
            // reports true.
            this.SelectedBillItem = selectedProduct as Product;
            return new OperationResult<bool> { Result = true };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string> { Result = "Your action was completed" };
        }
    }
}
