/*
 * Backs a dialog where the user ticks which products to confirm, shown with details taken from a
 * chosen customer record. SetProducts loads the list. SelectAll and TabCheckCommand flip each
 * product's ProductProperty.IsChecked flag. CanValidate lets the inherited OK step pass only while
 * at least one product is checked. DOProducts and DOProductsView hold the same products until
 * select-all gives the view a fresh collection, and select-all copies DOProducts, so SetProducts
 * must run before it.
 */
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class ConfirmDOViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        private ObservableCollection<Product> dOProducts;

        private IEnumerable<Product> dOProductsView;

        private bool selectAll;

        private ICommand tabCheckCommand;

        private Product selectedDoProduct;

        private string billNo;

        private string amount;

        private string saleDate;
        
        private string customerName;

        private string address;

        private Customer customer;

        private string customerMobileNumber;

        /// <summary>
        /// The sales customization view model goes both to the base OK/Cancel model and to Content.
        /// </summary>
        public ConfirmDOViewModel(SalesCustomizationViewModel model) :base(model, null)
        {
            Content = model;
        }
        public string CustomerMobileNumber
        {
            get
            {
                return customerMobileNumber;
            }
            set
            {
                customerMobileNumber = value;
                OnPropertyChanged(nameof(CustomerMobileNumber));
            }
        }
        public Customer SelectedCustomer
        {
            get
            {
                return customer;
            }
            set
            {
                // The setter reads the customer's fields before storing it, so the value must not
                // be null. Address joins the three address lines with single spaces: lines "A",
                // "B" and an empty third give "A B " with a trailing space.
                CustomerName = value.Name;
                Address = $"{value.Address1} {value.Address2} {value.Address3}";
                customer = value;
                CustomerMobileNumber = value.Mobile;
                OnPropertyChanged(nameof(SelectedCustomer));
            }
        }
        public string CustomerName
        {
            get
            {
                return customerName;
            }
            set
            {
                customerName = value;
                OnPropertyChanged(nameof(CustomerName));
            }
        }
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
                OnPropertyChanged(nameof(Address));
            }
        }

        public ICommand TabCheckCommand
        {
            get
            {
                return tabCheckCommand ?? (tabCheckCommand = new RelayCommand(TabContentCheck));
            }
        }

        public string CustomerInfo { get; set; }

        public ObservableCollection<Product> DOProducts
        {
            get
            {
                return dOProducts;
            }
            set
            {
                dOProducts = value;
                // The view field points at the same collection object, and no change notice is
                // raised for DOProductsView here.
                dOProductsView = value;
                OnPropertyChanged(nameof(DOProducts));
            }
        }

        public IEnumerable<Product> DOProductsView
        {
            get
            {
                return dOProductsView;
            }
            set
            {
                dOProductsView = value;
                OnPropertyChanged(nameof(DOProductsView));
            }
        }

        public Product SelectedDoProduct
        {
            get
            {
                return selectedDoProduct;
            }
            set
            {
                selectedDoProduct = value;
                OnPropertyChanged(nameof(SelectedDoProduct));
            }
        }

        public string SaleDate
        {
            get
            {
                return saleDate;
            }
            set
            {
                saleDate = value;
                OnPropertyChanged(nameof(SaleDate));
            }
        }
        
        public bool SelectAll
        {
            get
            {
                return selectAll;
            }
            set
            {
                selectAll = value;
                // The flag is stored first, then pushed to every product.
                SelectAllAction(value);
                OnPropertyChanged(nameof(SelectAll));
                OnPropertyChanged(nameof(DOProducts));
            }
        }

        public void SetProducts(List<Product> productLists)
        {
            // A null or empty list is ignored, so the products loaded earlier stay. A non-empty
            // list is copied, but the Product objects are shared with the caller.
            if (productLists != null && productLists.Count > 0)
            {
                DOProducts = new ObservableCollection<Product>(productLists.ToList());
            }
        }
        
        public void SelectAllAction(bool value)
        {
            // The copy gets the same Product objects, so the flags set below show in both
            // collections. Assigning it to DOProductsView gives bindings a new reference to
            // re-read. DOProducts must be set, or the copy constructor throws.
            ObservableCollection<Product> products = new ObservableCollection<Product>(DOProducts);
            foreach (var product in DOProducts)
            {
                product.ProductProperty.IsChecked = value;
            }
            DOProductsView = products;
            OnPropertyChanged(nameof(DOProducts));
        }

        private void TabContentCheck()
        {
            // SelectedDoProduct must be set when the command runs.
            if (SelectedDoProduct.ProductProperty.IsChecked)
            {
                SelectedDoProduct.ProductProperty.IsChecked = false;
            }
            else
            {
                SelectedDoProduct.ProductProperty.IsChecked = true;
            }
            OnPropertyChanged("UpsaleProduct");
        }

        protected override bool CanValidate(System.Windows.Window w)
        {
            // With products loaded, validation needs the base check and at least one checked
            // product. Three products with none checked give false; one checked gives the base
            // result. With no list, only the base check applies.
            return DOProducts != null ? base.CanValidate(w) && DOProducts.Any(x => x.ProductProperty.IsChecked) : base.CanValidate(w);

        }
    }
}
