using System;
using System.Collections;
using System.Collections.ObjectModel;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.SaleCart.Restaurant.Model
{
    /// <summary>
    /// The restaurant sale cart: the bill lines and the selected line, which the Restaurant WPF view models
    /// show and edit. This vertical has no Model part, so the class sits in the extension's own
    /// assembly.
    /// </summary>
    public class RestaurantSaleCart : SaleCartBase
    {
        /// <summary>
        /// Fixed identifier of the restaurant sale cart extension; every cart passes it to the base.
        /// </summary>
        public static readonly Guid RestaurantExtensionUID = new Guid("bd83c3ef-8e37-60e7-7174-dfe35b57ef93");

        public RestaurantSaleCart(string id, string name) : base(RestaurantExtensionUID, id, name)
        {
            // Starts empty so BillItem is non-null before the first add.
            BillItem = new ObservableCollection<Product>();
        }

        public ObservableCollection<Product> BillItem { get; set; }

        public Product SelectedBillItem { get; set; }

        public override bool AreParametersOk()
        {
            return true;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<bool> OnAddProduct(IEnumerable products, object selectedProduct)
        {
            // As in the other carts, the caller's collection replaces the list by reference.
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
            return new OperationResult<object> { Result = SelectedBillItem };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string> { Result = "Your action was completed" };
        }
    }
}
