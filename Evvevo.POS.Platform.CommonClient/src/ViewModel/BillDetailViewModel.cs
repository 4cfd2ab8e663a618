/*
 * Turns one stored Sale into display text for a bill detail view: the product list,
 * currency-formatted subtotal, tax and total, an item and quantity summary, a customer contact
 * line and shipping visibility. The constructor computes everything once, except the salesperson
 * name. A fire-and-forget lookup fills in that name later and then reveals it.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class BillDetailViewModel : ViewModelBase<SalesViewModel>
    {
        private Visibility salesManVisibility;

        private Visibility shippingVisibility;

        private string customerDetail1;

        private List<SaleProduct> products;

        /// <summary>
        /// Expects Products to be non-null and Customers to hold at least one entry, because
        /// First() throws on an empty list.
        /// </summary>
        public BillDetailViewModel(SalesViewModel model, Sale sale) : base(model)
        {
            Products = sale.Products;
            // Subtotal and tax are sums over all products, rounded and formatted with the
            // currency.
            SubTotal = sale.Products.Sum(i => i.SubTotal).RoundedStringWithCurrency();
            Tax = sale.Products.Sum(i => i.TaxAmount).RoundedStringWithCurrency();
            Billno = sale.InvoiceNo.ToString();
            BillDate = sale.BillDateTime;
            // A RepCode of 0 skips the lookup, leaving SalesMan null and its row collapsed.
            if (sale.RepCode != 0)
            {
                GetOperationAsync(sale);
            }
            // Picks contact text from the first customer: email alone gives the email, mobile
            // alone gives the mobile, both give "email | mobile", and neither gives an empty
            // string.
            CustomerDetail1 = string.IsNullOrEmpty(sale.Customers.First().Mobile) && !string.IsNullOrEmpty(sale.Customers.First().Email)
                                ? sale.Customers.First().Email
                                : (!string.IsNullOrEmpty(sale.Customers.First().Mobile) && string.IsNullOrEmpty(sale.Customers.First().Email))
                                    ? sale.Customers.First().Mobile
                                    : (!string.IsNullOrEmpty(sale.Customers.First().Mobile) && !string.IsNullOrEmpty(sale.Customers.First().Email))
                                        ? string.Join(" | ", sale.Customers.First().Email, sale.Customers.First().Mobile)
                                        : string.Empty;
            Total = sale.TotalAmount.RoundedStringWithCurrency();
            // Three products with quantities 1, 2 and 2 give the counts 3 and 5 in this line.
            TotalItem = $"{Resources.Total_Items} : {sale.Products.Count()} | {Resources.Total_Quantity} : {sale?.Products.Sum(i => i.Quantity)}";
            // The lookup has usually not finished at this point; it makes the salesperson visible
            // itself once the name is found.
            SalesManVisibility = SalesMan == null ? Visibility.Collapsed : Visibility.Visible;
            // A ShippingId of 0 means the first customer has no shipping entry, so the shipping
            // section is hidden.
            ShippingVisibility = sale.Customers.First().ShippingId == 0 ? Visibility.Collapsed : Visibility.Visible;
            SelectedCollectionEntryDetail = sale.Customers.First();
        }

        public List<SaleProduct> Products
        {
            get
            {
                return products;
            }
            set
            {
                products = value;

                OnPropertyChanged("Products");
            }
        }

        /// <summary>
        /// These plain properties raise no change notification, so a later assignment would not
        /// refresh a bound view.
        /// </summary>
        public string SubTotal { get; set; }

        public string Tax { get; set; }

        public string BillDate { get; set; }

        public string Billno { get; set; }

        public string SalesMan { get; set; }

        public string ShippingName { get; set; }

        public string ShippingDetail1 { get; set; }

        public string ShippingDetail2 { get; set; }

        public string Total { get; set; }

        public string TotalItem { get; set; }

        public string CustomerDetail1
        {
            get
            {
                return customerDetail1;
            }
            set
            {
                customerDetail1 = value;

                OnPropertyChanged("CustomerDetail1");
            }
        }

        public Visibility SalesManVisibility
        {
            get
            {
                return salesManVisibility;
            }
            set
            {
                salesManVisibility = value;

                OnPropertyChanged("SalesManVisibility");
            }
        }

        public Visibility ShippingVisibility
        {
            get
            {
                return shippingVisibility;
            }
            set
            {
                shippingVisibility = value;

                OnPropertyChanged("ShippingVisibility");
            }
        }

        public SaleCustomer SelectedCollectionEntryDetail { get; set; }

        /// <summary>
        /// Async void so the constructor can start it without waiting; nothing awaits it, and it
        /// reaches the sync engine through two Model levels of the sales view model.
        /// </summary>
        private async void GetOperationAsync(Sale sale)
        {
            var result = await new SalesManRepositryAccess().GetSalesManByIdAsync(sale.RepCode, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
            // Only a non-null result without an error sets the name; otherwise the salesperson
            // stays hidden.
            if (result != null && result.Result != null && result.HasError == false)
            {
                // SalesMan has no change notification of its own, so it is raised here along
                // with the visibility.
                SalesMan = result.Result.Name;
                OnPropertyChanged("SalesMan");
                SalesManVisibility = Visibility.Visible;
            }
        }
    }
}
