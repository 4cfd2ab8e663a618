/*
 * Backs a product-selection dialog built on the OK/Cancel view model base. It holds the product
 * list and the currently selected product. The constructor passes the bill grid customization
 * model to the base, stores it as Content, and preselects the first product.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.BillGridCustomization.View;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.BillGridCustomization.ViewModel
{
    public class ProductLibViewModel : OkCancelViewModel<BillGridCustomizationViewModel>
    {
        #region feilds
        IEnumerable<Product> productDetails;
        Product selectedProductItem;
        #endregion
        #region constructor
        public ProductLibViewModel(BillGridCustomizationViewModel model, IEnumerable<Product> products) : base(model)
        {
            Content = model;
            ProductDetails = products;
            // The null-conditional stops a null list from throwing. A null or empty list leaves
            // the selection null.
            SelectedProductItem = ProductDetails?.FirstOrDefault();
        }
        #endregion
        #region command
        ICommand productClickCommand;
        public ICommand ProductClickCommand
        {
            // The command is created on first access and then cached, so every binding gets the
            // same instance. Its parameter is typed as Window.
            get { return productClickCommand ?? (productClickCommand = new RelayCommand<Window>(Validate, CanValidate)); }
        }
        #endregion
        #region getter setter
        public IEnumerable<Product> ProductDetails
        {
            get { return productDetails; }
            set { productDetails = value; }
        }
        public Product SelectedProductItem
        {
            get
            {
                return selectedProductItem;
            }

            set
            {
                selectedProductItem = value;
            }
        }
        #endregion
    }
}
