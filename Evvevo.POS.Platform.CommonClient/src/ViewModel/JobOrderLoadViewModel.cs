/*
 * Holds a list of job orders for an OK/Cancel dialog whose model is a SalesOrderLoadViewModel.
 * Assigning JobOrders raises a "JobOrders" change notification so bound views refresh.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Collections.Generic;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class JobOrderLoadViewModel : OkCancelViewModel<SalesOrderLoadViewModel>
    {
        IEnumerable<JobOrder> jobOrders;
        /// <summary>
        /// Only forwards the model to the OkCancelViewModel base and adds no setup of its own.
        /// </summary>
        public JobOrderLoadViewModel(SalesOrderLoadViewModel model) : base(model, null, null, true, null)
        {
        }
        public IEnumerable<JobOrder> JobOrders
        {
            get
            {
                return jobOrders;
            }
            set
            {
                jobOrders = value;
                OnPropertyChanged("JobOrders");
            }
        }
    }
}
