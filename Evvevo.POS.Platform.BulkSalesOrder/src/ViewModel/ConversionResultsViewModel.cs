/*
 * Reports how many of a given set of sales orders converted, with "OK" as the success status,
 * alongside the total order count. Both counts are recomputed from Orders on every read.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.BulkSalesOrder.ViewModel
{
    public class ConversionResultsViewModel : ViewModelBase<BulkOrderViewModel>
    {
        public ConversionResultsViewModel(BulkOrderViewModel model, ObservableCollection<SalesOrderCommon> orders) : base(model)
        {
            Orders = orders;
        }

        public ObservableCollection<SalesOrderCommon> Orders { get; set; }

        public long ConvertedOrders
        {
            // Only the exact, case-sensitive string "OK" counts as converted, so any other status
            // or a null status is excluded from this count.
            get { return Orders.Count(order => order.ConversionStatus == "OK"); }

        }

        public long TotalOrders
        {
            get { return Orders.Count(); }

        }

    }
}
