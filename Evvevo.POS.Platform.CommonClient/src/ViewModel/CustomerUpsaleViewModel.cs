/*
 * Backs a dialog listing products from a customer's previous sale, so the user can tick which ones
 * to add again. SetIngredients loads the full list into UpsaleProduct, while UpsaleProductView
 * holds what the grid shows: either that list or a subset filtered by name. Ticks live on each
 * product's ProductProperty.IsChecked. The list must be loaded before select-all or a search runs,
 * because both read UpsaleProduct.
 */
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class CustomerUpsaleViewModel : OkCancelViewModel<CustomerViewViewModel>
    {
        private ObservableCollection<Product> upsaleProduct;
        /// <summary>
        /// While a search is active this is a lazy LINQ query, re-run on each enumeration against
        /// the current list.
        /// </summary>
        private IEnumerable<Product> upsaleProductView;
        private bool selectAll;
        private ICommand tabCheckCommand;
        private Product selectedUpsaleProduct;
        private string billNo;
        private string amount;
        private string saleDate;
        private string nameSearchText;
        /// <summary>
        /// This starts at default(Visibility), which is Visible, so the search box shows unless
        /// SetIngredients collapses it.
        /// </summary>
        private Visibility showSearchForLastSale;

        public CustomerUpsaleViewModel(CustomerViewViewModel model, string customerInfo)
            : base(model)
        {
            Content = model;
            CustomerInfo = customerInfo;
            BillNo = model.BillNo;
            Amount = model.Amount;
            // Only the first 10 characters are kept. A shorter or null SaleDate throws here.
            SaleDate = model.SaleDate.Substring(0, 10);
        }
        /// <summary>
        /// The command is created on first use and reused afterwards.
        /// </summary>
        public ICommand TabCheckCommand => tabCheckCommand ?? (tabCheckCommand = new RelayCommand(TabContentCheck));

        public string CustomerInfo { get; set; }

        public ObservableCollection<Product> UpsaleProduct
        {
            get
            {
                return upsaleProduct;
            }
            set
            {
                upsaleProduct = value;
                // Assigning a list resets the view to the whole list, so an active name filter
                // stops applying while NameSearchText keeps its text.
                UpsaleProductView = value;
                OnPropertyChanged("UpsaleProduct");
            }
        }
        public IEnumerable<Product> UpsaleProductView
        {
            get
            {
                return upsaleProductView;
            }
            set
            {
                upsaleProductView = value;
                OnPropertyChanged("UpsaleProductView");
            }
        }
        public Product SelectedUpsaleProduct
        {
            get
            {
                return selectedUpsaleProduct;
            }
            set
            {
                selectedUpsaleProduct = value;
                OnPropertyChanged("SelectedUpsaleProduct");
            }
        }
        public string BillNo
        {
            get
            {
                return billNo;
            }
            set
            {
                billNo = value;
                OnPropertyChanged("BillNo");
            }
        }
        public string Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                OnPropertyChanged("Amount");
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
                OnPropertyChanged("SaleDate");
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
                // Ticks or unticks every product in the full list, including any hidden by the
                // current filter.
                SelectAllAction(value);
                OnPropertyChanged("SelectAll");
                OnPropertyChanged("UpsaleProduct");
            }
        }
        public string NameSearchText
        {
            get
            {
                return nameSearchText;
            }
            set
            {
                nameSearchText = value;
                // Matching is a case-insensitive substring test done by upper-casing both sides.
                // An empty string restores the full list.
                UpsaleProductView = !string.IsNullOrEmpty(value) ? UpsaleProduct.Where(i => i.Name.ToUpper().Contains(value.ToUpper())) : UpsaleProduct;
            }
        }
        public Visibility ShowSearchForLastSale 
        {
            get => showSearchForLastSale;
            set
            {
                showSearchForLastSale = value;
                OnPropertyChanged("ShowSearchForLastSale");
            }
        }
        public void SetIngredients(List<Product> upsaleProduct)
        {
            // A null or empty list leaves the previous list and the search visibility as they
            // were.
            if (!ListHelper.IsNullOrEmpty(upsaleProduct))
            {
                if (upsaleProduct.Count > 0)
                {
                    UpsaleProduct = new ObservableCollection<Product>(upsaleProduct.ToList());
                }
                // This only ever collapses the search: 9 products hide it, while 10 or more leave
                // it as it was.
                if(upsaleProduct.Count < 10)
                {
                    ShowSearchForLastSale = Visibility.Collapsed;
                }
            }
        }       
        public void SelectAllAction(bool value)
        {
            foreach (var i in UpsaleProduct)
            {
                i.ProductProperty.IsChecked = value;
            }
            OnPropertyChanged("UpsaleProduct");
        }
        private void TabContentCheck()
        {
            // Toggles the highlighted product's tick. SelectedUpsaleProduct must be set, or this
            // throws.
            if (SelectedUpsaleProduct.ProductProperty.IsChecked)
            {
                SelectedUpsaleProduct.ProductProperty.IsChecked = false;
            }
            else
            {
                SelectedUpsaleProduct.ProductProperty.IsChecked = true;
            }
            OnPropertyChanged("UpsaleProduct");
        }
        protected override bool CanValidate(Window w)
        {
            // With no list loaded only the base check applies. Otherwise at least one product must
            // be ticked, whether visible or filtered out.
            return UpsaleProduct != null ? base.CanValidate(w) && UpsaleProduct.Any(x => x.ProductProperty.IsChecked) : base.CanValidate(w);
        }
    }
}
