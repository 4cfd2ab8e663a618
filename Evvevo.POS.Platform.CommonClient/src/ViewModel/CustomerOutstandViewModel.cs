/*
 * Backs a dialog showing a customer's outstanding balance, with the customer name copied from the
 * wrapped view model at construction. GetCustomerOutstanding turns a raw outstanding record into a
 * display copy with currency-formatted totals and per-bill amounts. That method returns the copy
 * without storing it, so a caller assigns CustomerOutstanding itself if the view needs it.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.CoreHelper.HelperModels;
using System.Collections.Generic;
using System.Globalization;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class CustomerOutstandViewModel : OkCancelViewModel<CustomerViewViewModel>
    {
        private string name;

        public CustomerOutstanding CustomerOutstanding { get; set; }
        public CustomerOutstandViewModel(CustomerViewViewModel model) : base(model)
        {
            Name = model.Name;
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        public CustomerOutstanding GetCustomerOutstanding(CustomerOutstanding customerOutstanding) 
        {
            // A fresh list is built, so the input record's bill collection is never altered here.
            var outStandingBills = new List<OutstandingBill>();            
            var outStanding = new CustomerOutstanding
            {
                CompanyCode = customerOutstanding.CompanyCode,
                CompanyId = customerOutstanding.CompanyId,
                Id = customerOutstanding.Id,
                SalesmanId = customerOutstanding.SalesmanId,
                SyncTs = customerOutstanding.SyncTs,
                TotalBalance = customerOutstanding.TotalBalance,
                TotalBalanceWithCurrency = DoubleHelper.RoundedStringWithCurrency(customerOutstanding.TotalBalance),
                TotalSalesBills = customerOutstanding.TotalSalesBills
            };
            // Both the record and its OutstandingBills must be non-null, since foreach over a null
            // collection throws NullReferenceException. An empty collection gives an empty bill
            // list.
            foreach (var i in customerOutstanding.OutstandingBills)
            {
                // Each bill keeps its raw numbers and gains display strings. FormattedDate uses
                // only the date part and the invariant culture, so it always reads day, month and
                // four-digit year separated by slashes, with day and month padded to two digits.
                outStandingBills.Add(new OutstandingBill
                {
                    Age = i.Age,
                    Amount = i.Amount,
                    AmountWithCurrency = DoubleHelper.RoundedStringWithCurrency(i.Amount),
                    Balance = i.Balance,
                    BalanceWithCurrency = DoubleHelper.RoundedStringWithCurrency(i.Balance),
                    CompanyCode = i.CompanyCode,
                    CompanyId = i.CompanyId,
                    CustomerId = i.CustomerId,
                    Date = i.Date,
                    FormattedDate = i.Date.DateTime.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    DiscountAmount = i.DiscountAmount,
                    DiscountPercent = i.DiscountPercent,
                    Id = i.Id,
                    InvoiceNumber = i.InvoiceNumber,
                    IsSalesBill = i.IsSalesBill,
                    SyncTs = i.SyncTs
                });
            }
            outStanding.OutstandingBills = outStandingBills;
            return outStanding;
        }
    }
}
