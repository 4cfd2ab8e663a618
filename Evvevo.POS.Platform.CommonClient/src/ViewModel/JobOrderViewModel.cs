#region References

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Log = Evvevo.POS.Core.Exceptions.Log;


#endregion

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <seealso cref="Evvevo.POS.WPF.Shared.ViewModel.ViewModelBase{Evvevo.POS.Platform.CommonClient.ViewModel.SalesViewModel}" />
    public class JobOrderViewModel : ViewModelBase<SalesViewModel>
    {
        #region Fields

        /// <summary>
        /// The cancel command
        /// </summary>
        private ICommand cancelCommand;

        /// <summary>
        /// The full close command
        /// </summary>
        private ICommand fullCloseCommand;

        /// <summary>
        /// The content
        /// </summary>
        private object content;

        /// <summary>
        /// The sales order click command
        /// </summary>
        private ICommand salesOrderClickCommand;


        /// <summary>
        /// The sales order items
        /// </summary>
        private IEnumerable<SalesOrder> salesOrderItems;

        /// <summary>
        /// The sales order items list
        /// </summary>
        private IEnumerable<SalesOrder> salesOrderItemsList;

        /// <summary>
        /// The job order search view model
        /// </summary>
        private JobOrderSearchViewModel jobOrderSearchViewModel;

        /// <summary>
        /// The assign focus command
        /// </summary>
        private ICommand assignFocusCommand;

        /// <summary>
        /// The tab check command
        /// </summary>
        private ICommand tabCheckCommand;

        /// <summary>
        /// The sales order submit command
        /// </summary>
        private ICommand salesOrderSubmitCommand;

        /// <summary>
        /// The is only pending sales order
        /// </summary>
        private bool isOnlyPendingSo;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="JobOrderViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public JobOrderViewModel(SalesViewModel model) : base(model)
        {
            // The search view model is created first, before anything else can raise focus or
            // filter callbacks that reach it.
            JobOrderSearchViewModel = new JobOrderSearchViewModel(this);

            SalesOrderRepoAccess = new SalesOrderRepoAccess();

            // Every optical source value is wrapped with its enum description so the view can show
            // readable text while binding to the enum value.
            IEnumerable<OpticalSource> opticalSources = OpticalSourceSettings.Values;
            List<OpticalSourceSettingsDetail> opticalSourceSettingsDetail = new List<OpticalSourceSettingsDetail>();
            foreach (var item in opticalSources)
            {

                opticalSourceSettingsDetail.Add(new OpticalSourceSettingsDetail { Description = EnumHelper.GetDescription(item), OpticalSource = item, });
            }
            // Lens sources are wrapped the same way, one detail per lens source value, in the
            // order the values are returned.
            IEnumerable<LensSource> lensSources = LensSourceSettings.Values;
            List<LensSourceSettingsDetail> lensSourceSettingsDetail = new List<LensSourceSettingsDetail>();
            foreach (var item in lensSources)
            {
                lensSourceSettingsDetail.Add(new LensSourceSettingsDetail { Description = EnumHelper.GetDescription(item), LensSource = item });
            }
            // Starts with the empty selection placeholder so no sales order is shown until one is
            // picked and loaded.
            Content = new JobOrderSelectionEmpty();
            OpticalSources = opticalSourceSettingsDetail;
            LensSources = lensSourceSettingsDetail;
            // Set last because the setter runs ApplyFilter; with no synced list yet, the filter
            // yields a null SalesOrderItems rather than failing.
            IsOnlyPendingSo = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// get the optical source is stockable equal to true
        /// </summary>
        /// <value>
        /// The optical sources.
        /// </value>
        public IEnumerable<OpticalSourceSettingsDetail> OpticalSources { get; set; }

        /// <summary>
        /// get the lens source is stockable equal to true
        /// </summary>
        /// <value>
        /// The lens sources.
        /// </value>
        public IEnumerable<LensSourceSettingsDetail> LensSources { get; set; }

        /// <summary>
        /// Gets or sets the job order search view model.
        /// </summary>
        /// <value>
        /// The job order search view model.
        /// </value>
        public JobOrderSearchViewModel JobOrderSearchViewModel
        {
            get => jobOrderSearchViewModel;
            set
            {
                jobOrderSearchViewModel = value;
                OnPropertyChanged("JobOrderSearchViewModel");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether only pending sales orders are shown.
        /// </summary>
        /// <value>
        ///   <c>true</c> if only pending sales orders are shown; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnlyPendingSo
        {
            get => isOnlyPendingSo;
            set
            {
                // The flag is stored before filtering, because ApplyFilter reads IsOnlyPendingSo
                // and must see the new value.
                isOnlyPendingSo = value;
                // Kept outside the try so the catch can close the loading window if filtering
                // throws after it was opened.
                System.Windows.Window loadingWindow = null;
                try
                {
                    loadingWindow = ShowWindowHelper.ShowLoadingWindow(Core.Properties.Resources.Please_wait);
                    ApplyFilter();
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                }
                catch (Exception)
                {
                    // The loading window may never have opened if ShowLoadingWindow itself threw,
                    // hence the null check before closing.
                    if (loadingWindow != null)
                    {
                        ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the assign focus command.
        /// </summary>
        /// <value>
        /// The assign focus command.
        /// </value>
        public ICommand AssignFocusCommand => assignFocusCommand ?? (assignFocusCommand = new RelayCommand(Focus));

        #endregion

        /// <summary>
        /// Gets or sets the sales order repo access.
        /// </summary>
        /// <value>
        /// The sales order repo access.
        /// </value>
        public SalesOrderRepoAccess SalesOrderRepoAccess { get; set; }

        /// <summary>
        /// Gets the sales order click command.
        /// </summary>
        /// <value>
        /// The sales order click command.
        /// </value>
        public ICommand SalesOrderClickCommand => salesOrderClickCommand ?? (salesOrderClickCommand = new RelayCommand<SalesOrder>(SalesOrder));

        /// <summary>
        /// Gets the page cancel command.
        /// </summary>
        /// <value>
        /// The page cancel command.
        /// </value>
        public ICommand PageCancelCommand => cancelCommand ?? (cancelCommand = new RelayCommand(Cancel));

        /// <summary>
        /// Gets the full close command.
        /// </summary>
        /// <value>
        /// The full close command.
        /// </value>
        public ICommand FullCloseCommand => fullCloseCommand ?? (fullCloseCommand = new RelayCommand(RedirectMainPage));

        /// <summary>
        /// Gets the tab check command.
        /// </summary>
        /// <value>
        /// The tab check command.
        /// </value>
        public ICommand TabCheckCommand => tabCheckCommand ?? (tabCheckCommand = new RelayCommand(TabContentCheck));

        /// <summary>
        /// Gets the sales order submit command.
        /// </summary>
        /// <value>
        /// The sales order submit command.
        /// </value>
        public ICommand SalesOrderSubmitCommand => salesOrderSubmitCommand ?? (salesOrderSubmitCommand = new RelayCommand(SalesOrderSubmit));

        /// <summary>
        /// Gets or sets the job order selection view model.
        /// </summary>
        /// <value>
        /// The job order selection view model.
        /// </value>
        public JobOrderSelectionViewModel JobOrderSelectionViewModel { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public object Content
        {
            get => content;
            set
            {
                // Reference comparison: assigning the same view instance again raises no change
                // notification, while a new instance of the same view type always does.
                if (content == value)
                {
                    return;
                }

                content = value;
                OnPropertyChanged("Content");
            }
        }

        /// <summary>
        /// Gets or sets the sales order items.
        /// </summary>
        /// <value>
        /// The sales order items.
        /// </value>
        public IEnumerable<SalesOrder> SalesOrderItems
        {
            get => salesOrderItems;
            set
            {
                salesOrderItems = value;
                OnPropertyChanged("SalesOrderItems");
            }
        }
        /// <summary>
        /// Syncs the sales orders alone.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        public void SalesOrderSyncAlone(string attributes)
        {
            // Cleared before starting the sync so ExecuteAsync begins from a non-busy state.
            IsBusy = false;
            try
            {
                // The repository call runs on a worker thread so the UI stays responsive; the
                // token lets the sync be cancelled.
                Func<CancellationToken, Task<OperationResult<IEnumerable<SalesOrder>>>> codeFunction = async (CancellationToken token) => await Task.Run(() => SalesOrderRepoAccess.GetSalesOrderAccess(attributes, Model.Model.SyncHelper.SyncEngine, false, token));
                Action<Exception> exceptionFunction = ShowWindowHelper.ShowError;
                // On completion SalesOrderSuccess handles the result, and SalesOrderSuccessFocus
                // returns focus to the search box.
                ExecuteAsync(codeFunction, SalesOrderSuccess, exceptionFunction, onCompleted: SalesOrderSuccessFocus, message: "Sales Order...");
            }
            catch (Exception exception)
            {
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(exception);
            }
        }

        /// <summary>
        /// Syncs the initial sales orders alone.
        /// </summary>
        public void SalesOrderInitializeSyncAlone()
        {
            IsBusy = false;
            // The parent sales model's busy flag is also cleared, since its view model is passed
            // to ExecuteAsync below and owns the progress display.
            Model.Model.IsBusy = false;
            try
            {
                // Initial load takes no search attributes, unlike SalesOrderSyncAlone.
                Func<CancellationToken, Task<OperationResult<IEnumerable<SalesOrder>>>> codeFunction = async (CancellationToken token) => await Task.Run(() => SalesOrderRepoAccess.GetSalesOrderInitailizeAccess
                    (Model.Model.SyncHelper.SyncEngine, false, token));
                Action<Exception> exceptionFunction = ShowWindowHelper.ShowError;
                ExecuteAsync(codeFunction, SalesOrderInitializeSuccess, exceptionFunction, model: Model.Model, message: "Sales Order...");
            }
            catch (Exception exception)
            {
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(exception);
            }
        }

        /// <summary>
        /// Tabs the content check.
        /// </summary>
        private void TabContentCheck()
        {
            if (JobOrderSelectionViewModel != null)
            {
                JobOrderSelectionViewModel.TabCheckValitation();
            }
        }

        /// <summary>
        /// Submits the sales order.
        /// </summary>
        private void SalesOrderSubmit()
        {
            if (JobOrderSelectionViewModel != null)
            {
                JobOrderSelectionViewModel.SaleOrderProcess();
            }
        }

        /// <summary>
        /// Grids the focus.
        /// </summary>
        private void Focus()
        {
            // Only acts when a loaded order is displayed; the empty placeholder has no grid to
            // focus.
            if (Content is JobOrderSelection jobOrderSelection)
            {
                jobOrderSelection.SetSaleReturnGridFocus();
            }
        }

        /// <summary>
        /// Applies the filter.
        /// </summary>
        private void ApplyFilter()
        {
            if (IsOnlyPendingSo)
            {
                // Pending means status New; the filter is deferred, so it is evaluated again each
                // time the view enumerates SalesOrderItems. A null list stays null.
                SalesOrderItems = salesOrderItemsList?.Where(x => x.SalesOrderStatus == SalesOrderStaus.New);
                // Raised again after the setter already notified; repeated notification is
                // harmless to bindings.
                OnPropertyChanged("SalesOrderItems");
            }
            else
            {
                SalesOrderItems = salesOrderItemsList;
                OnPropertyChanged("SalesOrderItems");
            }
        }

        /// <summary>
        /// Handles the sales order sync result.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void SalesOrderSuccess(OperationResult<IEnumerable<SalesOrder>> operationResult)
        {
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                // Count() enumerates the whole result; an empty or null result is treated the same
                // and leaves the previous list and filter untouched.
                if (operationResult.Result != null && operationResult.Result.Count() > 0)
                {
                    salesOrderItemsList = operationResult.Result;
                    ApplyFilter();
                }
                else
                {
           
                    // The alert is shown, but the job order screen is still opened below.
                    AlertHelper.NoSaleRetunItem();
                }
            }
            // Runs for every outcome, including errors, so the job order screen is always shown
            // after a search sync, reset to the empty selection.
            Model.Model.AssignNewContent(new JobOrderView(this));
            Content = new JobOrderSelectionEmpty();
        }

        /// <summary>
        /// Focuses the search after the sales order sync.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void SalesOrderSuccessFocus(OperationResult<IEnumerable<SalesOrder>> operationResult)
        {
            JobOrderSearchViewModel.Focus();
        }

        /// <summary>
        /// Handles the initial sales order sync result.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void SalesOrderInitializeSuccess(OperationResult<IEnumerable<SalesOrder>> operationResult)
        {
            // Unlike the search sync, an error or empty initial result returns early and never
            // switches to the job order screen.
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
                return;
            }
            if (operationResult.Result != null && operationResult.Result.Count() > 0)
            {
                salesOrderItemsList = operationResult.Result;
                ApplyFilter();
            }
            else
            {
                AlertHelper.NoSaleRetunItem();
                return;
            }
            Model.Model.AssignNewContent(new JobOrderView(this));
            Content = new JobOrderSelectionEmpty();
        }

        /// <summary>
        /// Loads the selected sales order.
        /// </summary>
        /// <param name="saleOrder">The sale order.</param>
        private async void SalesOrder(SalesOrder saleOrder)
        {
            // Runs as async void because a relay command cannot await; exceptions thrown
            // synchronously while starting are caught below.
            IsBusy = false;
            try
            {
                // Loading and initialising the full order runs off the UI thread; the result only
                // reports success or failure.
                Func<CancellationToken, Task<OperationResult<bool>>> codeFunction = async (CancellationToken token) => await Task.Run(() => GetSalesOrderFromId(saleOrder, token));
                Action<Exception> exceptionFunction = ShowWindowHelper.ShowError;
                ExecuteAsync(codeFunction, SalesOrderIdSuccess, exceptionFunction, onCompleted: SalesOrderIdFocus, message: "Sale Return...");
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }

        /// <summary>
        /// Gets the sales order from its identifier.
        /// </summary>
        /// <param name="saleOrder">The sale order.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        private async Task<OperationResult<bool>> GetSalesOrderFromId(SalesOrder saleOrder, CancellationToken token)
        {
            var result = new OperationResult<bool>();
            try
            {
                // The order is fetched again by its number so the selection view works on the
                // complete stored order, not the list row.
                var operationResult = await SalesOrderRepoAccess.GetSaleFromID(saleOrder.OrderNo, Model.Model.SyncHelper.SyncEngine, token);
                if (operationResult.HasError)
                {
                    result.InternalException = operationResult.InternalException;
                    result.Result = false;
                    return result;
                }
                // A successful call with no order is turned into a business warning so the caller
                // shows a message instead of an empty screen.
                if (operationResult?.Result == null)
                {
                    var exception = ExceptionHelper.CustomException("No items found from the given id!");
                    result.InternalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.Default, ExceptionType.WARNING);
                    result.Result = false;
                    return result;
                }
                SalesOrder sale = operationResult.Result;
                // Replaced before initialisation; if ToInitializeModel throws, the property still
                // holds this partly initialised instance.
                JobOrderSelectionViewModel = new JobOrderSelectionViewModel(this,sale);
                await JobOrderSelectionViewModel.ToInitializeModel(token);
                result.Result = true;
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation, is logged and returned as a warning result
                // instead of being thrown to the UI.
                var internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.Default, ExceptionType.WARNING, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                result.Result = false;
                return result;
            }
        }

        /// <summary>
        /// Shows the loaded sales order.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void SalesOrderIdSuccess(OperationResult<bool> operationResult)
        {

            // Both an error and a false result go to the error display; the selection view is only
            // created after a successful load.
            if (operationResult.HasError || !operationResult.Result)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                // The view is built on the UI thread from the view model prepared on the worker
                // thread.
                var jobOrderSelection = new JobOrderSelection(JobOrderSelectionViewModel);
                Content = jobOrderSelection;
            }
        }

        /// <summary>
        /// Focuses the search after loading the sales order.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void SalesOrderIdFocus(OperationResult<bool> operationResult)
        {
            JobOrderSearchViewModel.Focus();
        }
        /// <summary>
        /// Cancels this instance.
        /// </summary>
        private void Cancel()
        {
            // Going back to the job order screen keeps this view model, so the synced list and
            // filter survive.
            Model.Model.AssignNewContent(new JobOrderView(this));
        }

        /// <summary>
        /// Redirects the main page.
        /// </summary>
        private void RedirectMainPage()
        {
            // A fresh sales model is created first; the assignment below then swaps this view
            // model's parent for the new one before its view is shown.
            Model.Model.CreateNewSalesModel(false, Model.CartSegment.CartType, false, false);
            Model = Model.Model.SalesViewModel;
            // After the swap, Model refers to the new sales view model, so its main view is the
            // one assigned.
            Model.Model.AssignNewContent(Model.Model.GetView());
        }
    }
}
