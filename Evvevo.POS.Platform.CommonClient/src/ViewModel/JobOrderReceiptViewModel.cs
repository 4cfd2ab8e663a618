/*
 * Holds the state of the job order receipt screen under a SalesViewModel. It fetches job orders
 * through JobOrderProcessorAccess by passing ExecuteAsync a fetch delegate and a success callback.
 * The full result is kept in JobOrderList, and JobOrders shows a filtered copy that holds only
 * rows with ItemSlno 1, optionally narrowed to Ready status or to one counter code. Every
 * assignment to JobOrders recomputes Counters. JobOrderInitialSync loads the list and then shows
 * JobOrderReceiptView. PostJobOrderReceipt posts the rows marked ReceiveStatus and reloads the
 * list. The filter setters read JobOrderList, so a load must finish before they are set to true or
 * to a counter.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class JobOrderReceiptViewModel : ViewModelBase<SalesViewModel>
    {
        #region Variables

        private ICommand cancelCommand;
        private ICommand fullCloseCommand;
        private ICommand assignFocusCommand;
        private JobOrderReceiptSearchViewModel jobOrderSearchViewModel;
        private ObservableCollection<JobOrder> jobOrders;
        private ICommand checkCommand;
        private ICommand loadReceiptCommand;
        private bool isOnlyReadyJobOrder;
        private bool isAllJobOrders;
        private ICommand refreshCommand;
        private List<JobOrder> jobOrderList;
        #endregion

        #region Constructor
        public JobOrderReceiptViewModel(SalesViewModel model) : base(model)
        {
            // The search child receives this instance as its model, and JobOrderIdFocus later
            // calls back into it.
            JobOrderReceiptSearchViewModel = new JobOrderReceiptSearchViewModel(this);
            JobOrderProcessorAccess = new JobOrderProcessorAccess();
            // Going through the property setter leaves Counters as an empty list rather than null.
            JobOrders = new ObservableCollection<JobOrder>();
        }
        #endregion

        #region Commands

        public ICommand AssignFocusCommand
        {
            get
            {
                if (assignFocusCommand == null)
                {
                    assignFocusCommand = new RelayCommand(Focus);
                }
                return assignFocusCommand;
            }
        }
        public ICommand PageCancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(Cancel);
                }
                return cancelCommand;
            }
        }
        public ICommand FullCloseCommand
        {
            get
            {
                if (fullCloseCommand == null)
                {
                    fullCloseCommand = new RelayCommand(RedirectMainPage);
                }
                return fullCloseCommand;
            }
        }

        public ICommand CheckCommand
        {
            get
            {
                if (checkCommand == null)
                {
                    checkCommand = new RelayCommand<SalesOrderDetail>(CheckValidation);
                }
                return checkCommand;
            }
        }


        public ICommand LoadReceiptCommand
        {
            get
            {
                if (loadReceiptCommand == null)
                {
                    loadReceiptCommand = new RelayCommand(PostJobOrderReceipt);
                }
                return loadReceiptCommand;
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                if (refreshCommand == null)
                {
                    refreshCommand = new RelayCommand(RefreshPage);
                }
                return refreshCommand;
            }
        }

        #endregion

        /// <summary>
        /// Every fetch and post in this class goes through this object, which the constructor
        /// creates.
        /// </summary>
        public JobOrderProcessorAccess JobOrderProcessorAccess { get; set; }

        public JobOrderReceiptSearchViewModel JobOrderReceiptSearchViewModel
        {
            get
            {
                return jobOrderSearchViewModel;
            }
            set
            {
                jobOrderSearchViewModel = value;
                OnPropertyChanged("JobOrderReceiptSearchViewModel");
            }
        }

        public ObservableCollection<JobOrder> JobOrders
        {
            get
            {
                return jobOrders;
            }
            set
            {
                jobOrders = value;
                // Keeps the first order seen for each counter code. For example, orders at
                // counters A, B and A give Counters = [first A, first B]. The grouping reads the
                // new collection, so JobOrders must never be set to null.
                Counters = JobOrders.GroupBy(i => i.CounterCode).Select(g => g.First()).ToList();
                OnPropertyChanged("JobOrders");
            }
        }

        private JobOrder selectedCounter;
        public JobOrder SelectedCounter
        {
            get
            {
                return selectedCounter;
            }
            set
            {
                // A null selection is ignored and the previous counter stays selected.
                if (value != null)
                {
                    this.selectedCounter = value;
                    // Filters the full JobOrderList, not the current view, so switching counters
                    // never narrows an already narrowed set.
                    JobOrders = new ObservableCollection<JobOrder>(JobOrderList.Where(j => j.ItemSlno == 1 && j.CounterCode == value.CounterCode));
                }
            }
        }

        public List<JobOrder> JobOrderList
        {
            get
            {
                return jobOrderList;
            }
            set
            {
                this.jobOrderList = value;
            }
        }

        private List<JobOrder> counters;
        public List<JobOrder> Counters
        {
            get
            {
                return counters;
            }
            set
            {
                counters = value;
            }
        }

        public bool IsOnlyReadyJobOrder
        {
            get
            {
                return isOnlyReadyJobOrder;
            }
            set
            {
                isOnlyReadyJobOrder = value;
          
                // Only true refilters to Ready first-item rows, and false leaves JobOrders
                // unchanged. The notification raised is for JobOrders, not for this property.
                if (value)
                {
                    JobOrders = new ObservableCollection<JobOrder>(JobOrderList.Where(j => j.ItemSlno == 1 && j.JobOrderStatus == JobOrderStaus.Ready));
                }
                OnPropertyChanged("JobOrders");
            }
        }

        public bool IsAllJobOrders
        {
            get
            {
                return isAllJobOrders;
            }
            set
            {
                isAllJobOrders = value;
             
                // True shows every first-item row regardless of status, and false leaves JobOrders
                // unchanged.
                if (value)
                {
                    JobOrders = new ObservableCollection<JobOrder>(JobOrderList.Where(j => j.ItemSlno == 1));
                }
                OnPropertyChanged("JobOrders");
            }
        }
        public async void RefreshPage()
        {
            try
            {
                IsBusy = false;
                // Uses the same query as JobOrderInitialSync, with results ordered by jobOrderPk
                // descending. The call runs through Task.Run inside the token-taking delegate that
                // ExecuteAsync receives.
                Func<CancellationToken, Task<OperationResult<IEnumerable<JobOrder>>>> jobOrderRefresh =
                    async token => await Task.Run(() => JobOrderProcessorAccess.GetJobOrderAsync("q=jobOrderStatus<<50&order=jobOrderPk%20desc",  token));
                Action<Exception> exceptionPosting = ShowWindowHelper.ShowError;
                // JobOrderRefreshSuccess handles the result and ShowWindowHelper.ShowError is
                // passed as the exception handler. The catch below only covers failures while
                // setting up the call.
                ExecuteAsync(jobOrderRefresh, JobOrderRefreshSuccess, exceptionPosting, null, null, true, true, "Refresh in progress..",false,null,false);
            }
            catch (Exception exception)
            {
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(exception);
            }
        }

        public async void JobOrder(string jobOrder)
        {
            IsBusy = false;
            try
            {
                // Looks up one job order by the given text through the top model's sync engine.
                Func<CancellationToken, Task<OperationResult<IEnumerable<JobOrder>>>> PostJobOrderDetail =
                     async token => await Task.Run(() => JobOrderProcessorAccess.GetJobOrderFromId(jobOrder, Model.Model.SyncHelper.SyncEngine, token));
                Action<Exception> exceptionPosting = ShowWindowHelper.ShowError;
                // JobOrderIdFocus is passed in an extra callback slot so the search box gets
                // refocused. JobOrderIdSuccess shows the rows found.
                ExecuteAsync(PostJobOrderDetail, JobOrderIdSuccess, exceptionPosting, null, JobOrderIdFocus, true, true, "Fetching job order..",false);
            }
            catch (Exception exception)
            {
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(exception);
            }
        }

        public async void JobOrderInitialSync()
        {
            IsBusy = false;
            // Clears the busy flag on the top-level model as well. That model is also handed to
            // ExecuteAsync, unlike in RefreshPage.
            Model.Model.IsBusy = false;
            try
            {
                Func<CancellationToken, Task<OperationResult<IEnumerable<JobOrder>>>> PostJobOrderDetail =
                     async token => await Task.Run(() => JobOrderProcessorAccess.GetJobOrderAsync("q=jobOrderStatus<<50&order=jobOrderPk%20desc",  token));
                Action<Exception> exceptionPosting = ShowWindowHelper.ShowError;
                ExecuteAsync(PostJobOrderDetail, JobOrderSyncSuccess, exceptionPosting, null, null, true, true, "Job order sync in progress..",false,Model.Model,false);
            }
            catch (Exception exception)
            {
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(exception);
            }
        }

        private void JobOrderRefreshSuccess(OperationResult<IEnumerable<JobOrder>> operationResult)
        {
            // An error is shown. A null result changes nothing here, unlike the sync callback,
            // which alerts.
            if (operationResult?.HasError == true)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else if (operationResult?.Result != null)
            {
                JobOrderList = operationResult.Result.ToList();
                // Reapplies whichever filter IsOnlyReadyJobOrder currently selects to the new
                // list.
                SetJobOrders();
            }
        }

        private void JobOrderSyncSuccess(OperationResult<IEnumerable<JobOrder>> operationResult)
        {
            if (operationResult?.HasError == true)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else if (operationResult?.Result == null)
            {
                AlertHelper.ItemEmpty();
            }
            else
            {
                JobOrderList = operationResult.Result.ToList();
                // The next line sets IsAllJobOrders to true, which replaces this Ready-only set.
                // The view therefore opens showing every first-item row.
                JobOrders = new ObservableCollection<JobOrder>(JobOrderList.Where(j => j.ItemSlno == 1 && j.JobOrderStatus == JobOrderStaus.Ready));
                IsAllJobOrders = true;
                // The view is built over this same instance, so it sees the lists just loaded.
                Model.Model.AssignNewContent(new JobOrderReceiptView(this));
            }
        }

        private void JobOrderIdSuccess(OperationResult<IEnumerable<JobOrder>> operationResult)
        {
            if (operationResult?.HasError == true)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else if (operationResult?.Result == null)
            {
                AlertHelper.ItemEmpty();
            }
            else if (operationResult?.Result != null)
            {
                // Shows every row returned, with no ItemSlno filter. JobOrderList is left as it
                // was, so a later filter change brings back the full list.
                JobOrders = new ObservableCollection<JobOrder>(operationResult.Result);
            }
        }

        private void JobOrderIdFocus(OperationResult<IEnumerable<JobOrder>> operationResult)
        {
            // Runs as ExecuteAsync's extra callback and refocuses the search box by flipping its
            // edit flag.
            JobOrderReceiptSearchViewModel.Focus();
        }

        private void Focus()
        {

        }

        private void Cancel()
        {
            // Rebuilds the receipt view over this same instance, so loaded lists and filter
            // choices are kept.
            Model.Model.AssignNewContent(new JobOrderReceiptView(this));
        }

        private void RedirectMainPage()
        {
            // The current cart type is read before Model is replaced on the next line.
            Model.Model.CreateNewSalesModel(false, Model.CartSegment.CartType);
            // Model is pointed at the newly created sales model before its view is requested.
            Model = Model.Model.SalesViewModel;
            Model.Model.AssignNewContent(Model.Model.GetView(null));
        }

        private void CheckValidation(SalesOrderDetail obj)
        {
        }

        private async void PostJobOrderReceipt()
        {
            try
            {
                // Only rows currently displayed in JobOrders are checked, so receipt-marked rows
                // hidden by a filter are not posted.
                var selectedJobOrders = JobOrders.Where(i => i.ReceiveStatus)?.ToList();
                // An empty selection posts nothing and shows an information message instead.
                if (selectedJobOrders?.Count() != 0)
                {
                    IsBusy = false;

                    Func<CancellationToken, Task<OperationResult<bool>>> PostJobOrderDetail = async
                        token => await Task.Run(() => PostJobOrder(selectedJobOrders, token));
                    Action<Exception> exceptionPosting = ShowWindowHelper.ShowError;
                    ExecuteAsync(PostJobOrderDetail, PostJobOrderSuccess, exceptionPosting, null, null, true, true, "Posting job order..",false);
                }
                else
                {
                    ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, "Please select a job order and proceed.",
                        MessageBoxImage.Information, MessageBoxButton.OK);
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(exception);
            }
        }

        private void PostJobOrderSuccess(OperationResult<bool> operationResult)
        {
            // Three outcomes: an error is shown as an exception, true shows a success message, and
            // false shows an error message.
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else if (operationResult.Result)
            {
                ShowWindowHelper.ShowMessage(Core.Properties.Resources.Success, "Job order received successfully",
                    MessageBoxImage.Information, MessageBoxButton.OK);
            }
            else
            {
                ShowWindowHelper.ShowMessage(Core.Properties.Resources.Error, "Error occured while receiving data",
                    MessageBoxImage.Error, MessageBoxButton.OK);
            }
        }
        private async Task<OperationResult<bool>> PostJobOrder(List<JobOrder> selectedJobOrders, CancellationToken token)
        {

            // Posts the selected rows through the top model's sync engine.
            OperationResult<bool> postResult = await JobOrderProcessorAccess.PostJobOrderReceive(selectedJobOrders, Model.Model.SyncHelper.SyncEngine, token);
            if (!postResult.HasError && postResult.Result)
            {
                // After a successful post the list is reloaded, this time ordered by jobOrderDate
                // descending. The view is then refiltered with SetJobOrders.
                OperationResult<IEnumerable<JobOrder>> jobOrderRefreshResult = await JobOrderProcessorAccess.GetJobOrderAsync("q=jobOrderStatus<<50&order=jobOrderDate%20desc", token);
                // A failed or empty reload leaves the lists untouched and is not reported. Only
                // the post result is returned.
                if (!jobOrderRefreshResult.HasError && jobOrderRefreshResult.Result != null)
                {
                    JobOrderList = jobOrderRefreshResult.Result.ToList();
                    SetJobOrders();
                }
            }
            return postResult;
        }

        /// <summary>
        /// Only IsOnlyReadyJobOrder is checked. For example, with rows (order 1 item 1 Ready),
        /// (order 1 item 2 Ready) and (order 2 item 1 not Ready), ready-only gives one row and
        /// otherwise two.
        /// </summary>
        private void SetJobOrders()
        {
            if (IsOnlyReadyJobOrder)
            {
                JobOrders = new ObservableCollection<JobOrder>(JobOrderList.Where(i => i.ItemSlno == 1 && i.JobOrderStatus == JobOrderStaus.Ready));
            }
            else
            {
                JobOrders = new ObservableCollection<JobOrder>(JobOrderList.Where(i => i.ItemSlno == 1));
            }
        }




    }
}
