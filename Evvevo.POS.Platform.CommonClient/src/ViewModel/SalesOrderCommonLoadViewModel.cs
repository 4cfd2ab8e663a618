/*
 * Fetches sales orders through SalesOrderCommonRepoAccess, shows them in a modal list for the user
 * to pick one, and then starts loading the chosen order into the sales cart. There are two fetch
 * paths. GetSalesOrderAccess runs through ExecuteAsync using the cart's customer, and
 * LoadSalesOrderSuccess opens SalesOrderCommonLoadView. CommonSalesOrderAccess fetches with a
 * filter under its own loading window and only replaces SalesOrders. Both use LoadSalesOrderAsync,
 * which reports failures inside the returned OperationResult rather than throwing. Validate keeps
 * the dialog from accepting until an order is selected, and OK then hands off to
 * InitializeSOToSales.
 */
using System;
using System.Windows;
using System.Reflection;
using System.Windows.Input;
using Evvevo.POS.Core;
using System.Threading;
using Evvevo.POS.Core.Exceptions;
using System.Linq;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using System.Collections.Generic;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using DataBase = Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.Core.Settings;
using System.Threading.Tasks;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.BusinessAccess;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderCommonLoadViewModel : OkCancelViewModel<SalesViewModel>
    {
        /// <summary>
        /// The sales screen view model; it supplies the cart customer and the customization bridge
        /// that controls the virtual keyboard.
        /// </summary>
        public SalesViewModel Model { get; set; }

        /// <summary>
        /// Stays null until a fetch returns at least one order.
        /// </summary>
        private IEnumerable<DataBase.Models.SalesOrderCommon> salesOrders = null;
        private DataBase.Models.SalesOrderCommon selectedSalesOrderItem = null;
        private SalesOrderCommonSearchViewModel salesOrderSearchViewModel;
        public SalesOrderCommonSearchViewModel SalesOrderSearchViewModel
        {
            get => salesOrderSearchViewModel;
            set
            {
                salesOrderSearchViewModel = value;
                OnPropertyChanged("SalesOrderSearchViewModel");
            }
        }
        private Visibility hasVirtualKeypad = Visibility.Collapsed;
        private Visibility loadingPrevious = Visibility.Collapsed;
         /// <summary>
         /// The loading window opened by CommonSalesOrderAccess, kept so that LoadSalesOrderSuccess
         /// can close it when the dialog is cancelled.
         /// </summary>
         private Window window;
        public Visibility HasVirtualKeypad
        {
            get => hasVirtualKeypad;
            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged("HasVirtualKeypad");
            }
        }

        private double loadSOPopupHeight;
        public double LoadSOPopupHeight
        {
            get
            {
                return loadSOPopupHeight;
            }
            set
            {
                loadSOPopupHeight = value;
                OnPropertyChanged("LoadSOPopupHeight");
            }
        }
        private double loadSOViewWidth;
        public double LoadSOViewWidth
        {
            get
            {
                return loadSOViewWidth;
            }
            set
            {
                loadSOViewWidth = value;
                OnPropertyChanged("LoadSOViewWidth");
            }
        }

        public Visibility ShowColumnsForThirdParty { get; set; }
        public Visibility HideColumnsForThirdParty { get; set; }

        public SalesOrderCommonRepoAccess SalesOrderRepoAccess { get; set; } = null;

        public SalesOrderCommonLoadViewModel(SalesViewModel model, bool isEdit = false) : base(model, null, null, true, null, false, true)
        {
            SalesOrderRepoAccess = new SalesOrderCommonRepoAccess();
            SalesOrderSearchViewModel = new SalesOrderCommonSearchViewModel(this);
            Model = model;
            HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;

            // The popup height is rounded down to a whole multiple of 54. For example, a height of
            // 500 gives 500/54 = 9.26, which truncates to 9, so the popup is 486.
            var height = AppSettings.WebReporter.CalculateScrollHeight();
            var rowcount = height / 54d;
            LoadSOPopupHeight = (Math.Truncate(rowcount) * 54d);
            // The list is 62 percent of the main window's current width, so a 1600-wide window
            // gives 992.
            LoadSOViewWidth = Application.Current.MainWindow.ActualWidth * 62 / 100;

            // These two values are always opposite, so exactly one of the two column sets is
            // visible.
            ShowColumnsForThirdParty = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Visible : Visibility.Collapsed;
            HideColumnsForThirdParty = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Visible : Visibility.Collapsed;

        }

        private ICommand okCommand;
        /// <summary>
        /// Created on first use; the bound Window parameter is passed to Validate.
        /// </summary>
        public ICommand OkCommand => okCommand ?? (okCommand = new RelayCommand<Window>(Validate));

        public IEnumerable<DataBase.Models.SalesOrderCommon> SalesOrders
        {
            get
            {
                return salesOrders;
            }
            set
            {
                salesOrders = value;
                OnPropertyChanged("SalesOrders");
            }
        }
        public DataBase.Models.SalesOrderCommon LoadedSalesOrderItem { get; set; }
        public DataBase.Models.SalesOrderCommon SelectedSalesOrderItem
        {
            get
            {
                return selectedSalesOrderItem;
            }
            set
            {
                selectedSalesOrderItem = value;
                OnPropertyChanged("SelectedSalesOrderItem");
            }
        }

        public async void GetSalesOrderAccess()
        {
            // IsBusy is cleared here and is not set back to true on this path.
            IsBusy = false;
            try
            {
                if (!AppSettings.WebReporter.IsInternetAvailable())
                {
                    AlertHelper.SaleOrderInternetError();
                    return;
                }
                // A customer id of 0 means the cart has no customer. A positive id makes
                // LoadSalesOrderAsync run a customer search.
                var customerId = Model.CartSegment?.Customer != null ? (Model.CartSegment.Customer as DataBase.Models.Customer).Id : 0;
                // Fetches with an empty filter. Errors go to ShowError, the result goes to
                // LoadSalesOrderSuccess, and the final argument is the loading text.
                ExecuteAsync(async token => await LoadSalesOrderAsync(string.Empty, customerId > 0, customerId, token), null, ShowWindowHelper.ShowError, null, LoadSalesOrderSuccess, true, true, "Fetching sales order");
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodInfo.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }
        public Visibility LoadingPrevious
        {
            get
            {
                return loadingPrevious;
            }
            set
            {
                loadingPrevious = value;
                OnPropertyChanged("LoadingPrevious");
            }
        }
        private int pageNo;
        public int PageNo
        {
            get
            {
                return pageNo;
            }
            set
            {
                pageNo = value;
                OnPropertyChanged("PageNo");
            }
        }
        /// <summary>
        /// Refreshes SalesOrders using a text filter without opening a new dialog.
        /// </summary>
        public async void CommonSalesOrderAccess(string filter, bool isCustomerSearch = false, long customerId  = 0)
        {
            try
            {
                if (!AppSettings.WebReporter.IsInternetAvailable())
                {
                    AlertHelper.SaleOrderInternetError();
                    return;
                }
                // The loading window stays open for the awaited fetch and is closed before the
                // result is handled.
                window = ShowWindowHelper.ShowLoadingWindow("Fetching sales order", this);
                var operationResult = await LoadSalesOrderAsync(filter, isCustomerSearch, customerId, CancellationToken.None);                
                ShowWindowHelper.ShowLoadingClose(window, true);

                // Only an error-free result reaches SalesOrderSuccess.
                if (operationResult != null && !operationResult.HasError)
                {
                    SalesOrderSuccess(operationResult);
                }
                // Runs after every fetch that did not throw, whatever the result held.
                IsBusy = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodInfo.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }

        protected override void Validate(Window w)
        {
            // OK is refused until a row is selected. Only then does control pass to the base
            // validation.
            if (SelectedSalesOrderItem == null)
            {
                AlertHelper.SelectOrder();
                return;
            }
            base.Validate(w);
        }
        private async void LoadSalesOrderSuccess(OperationResult<IEnumerable<DataBase.Models.SalesOrderCommon>> operationResult)
        {
            // The dialog opens only when the fetch returned at least one order.
            if (operationResult?.Result != null && !operationResult.HasError && operationResult.Result.Count() > 0)
            {
                // Resets paging, binds the list, and preselects the first order so OK can be
                // accepted without a click.
                PageNo = 1;
                SalesOrders = operationResult.Result;
                var view = new SalesOrderCommonLoadView(this);
                this.OkCaption = Resources.Generate_Invoice;
                SelectedSalesOrderItem = SalesOrders?.FirstOrDefault();
                // The bridge's virtual keyboard is turned off while the dialog is open and turned
                // on again afterwards, whichever button closes it.
                Model.SalesCustmizationViewModel?.SalesCustomizationLibraryInstance.SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
                // The dialog is modal. The trailing flag shows the in-dialog keypad when the
                // configuration asks for a built-in keyboard.
                DialogResult result = ShowWindowHelper.ShowDialog(Resources.Select_Sales_order, view, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, HasVirtualKeypad == Visibility.Visible);

                if (result == DialogResult.OK)
                {                                                                         
                   // OK starts converting the selected order into the cart.
                   await LoadSOToSales();
                }
                else
                {
                    // On cancel, the stored loading window is closed if one was kept.
                    if (window != null)
                    {
                        ShowWindowHelper.ShowLoadingClose(window, false);
                    }
                }
                Model?.SalesCustmizationViewModel?.SalesCustomizationLibraryInstance?.SalesCustomizationToClientBridge?.EnableVirtualKeyBoard();
            }
            else if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                // Covers an empty result and an error without an exception. The alert names the
                // customer when the cart has one.
                var customerId = Model.CartSegment?.Customer != null ? (Model.CartSegment.Customer as DataBase.Models.Customer).Id : 0;
                if (customerId > 0)
                {
                    AlertHelper.SalesOrdersNotAvailableForThisCustomer((Model.CartSegment.Customer as DataBase.Models.Customer).Name);
                }
                else
                {
                    AlertHelper.SalesOrdersNotAvailable();
                }              
            }
        }
        public async Task LoadSOToSales()
        {
            // IsBusy is cleared before the conversion starts.
            IsBusy = false;
            // Runs InitializeSOToSales with a loading text. Its SOLoadState goes to
            // LoadSaleCartSuccess, and errors go to ShowError.
            ExecuteAsync(token => InitializeSOToSales(token), null, ShowWindowHelper.ShowError, null, LoadSaleCartSuccess, true, true, "Fetching Transaction details");
        }
        private async Task LoadSaleCartNewScreen()
        {
            // Asks the model for a new sale screen, passing the cart's bulk-order flag for both
            // bulk-related arguments.
            await Model.AssignNewSaleScreen(true, Model.CartSegment.IsBulkOrder, Model.CartSegment.IsBulkOrder);
        }

        private async void LoadSaleCartSuccess(SOLoadState sOLoadState)
        {
            // Wraps the task-returning handler so that it fits the void success callback that
            // ExecuteAsync takes.
            await LoadSaleCartSuccessTask(sOLoadState);
        }

        private async Task<OperationResult<IEnumerable<DataBase.Models.SalesOrderCommon>>> LoadSalesOrderAsync(string filter, bool isCustomerSearch, long customerId, CancellationToken token)
        {
            // Starts with no Result and no exception. If the fetch finds nothing, callers get back
            // a null Result.
            OperationResult<IEnumerable<DataBase.Models.SalesOrderCommon>> operationResult = new OperationResult<IEnumerable<DataBase.Models.SalesOrderCommon>>();
            try
            {
                // A SalesOrderExpiryDate of zero or less removes the lower bound by using
                // default(DateTime). Otherwise the range starts |expiry − 1| days before today.
                // For example, an expiry of 7 starts six days back, which covers seven calendar
                // days including today, and an expiry of 1 covers only today.
                DateTime fromDateFilter = AppSettings.WebReporter.ConfigurationFactory.SalesOrderExpiryDate <= 0 ? default(DateTime) : DateTime.Now.Date.AddDays(-1 * Math.Abs(AppSettings.WebReporter.ConfigurationFactory.SalesOrderExpiryDate - 1));
                // The upper bound is the current moment, and the sync engine comes from the shared
                // content model.
                var salesOrderResult = await SalesOrderRepoAccess.GetSalesOrderAccess(filter,customerId, isCustomerSearch, Content.Model.SyncHelper.SyncEngine, false, token, 50, false, fromDate: fromDateFilter, toDate: DateTime.Now);
                if (!salesOrderResult.HasError)
                {
                    // An empty list is not copied, so an empty result and no result look the same
                    // to callers.
                    if (salesOrderResult.Result != null && salesOrderResult.Result.Count() > 0)
                    {
                        operationResult.Result = salesOrderResult.Result;
                    }                   
                }
                else
                {
                    // A repository error is passed on through InternalException.
                    operationResult.InternalException = salesOrderResult?.InternalException;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are converted, logged and returned inside the result instead of
                // propagating, so callers check InternalException.
                var exception = ExceptionHandler.Exception(ex);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = exception;
                return operationResult;
            }
            return operationResult;
        }

        private void SalesOrderSuccess(OperationResult<IEnumerable<DataBase.Models.SalesOrderCommon>> operationResult)
        {
            // The HasError branch shows the stored exception.
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                if ((operationResult.Result != null && operationResult.Result.Count() > 0))
                {
                    // Replaces the bound list only when the filter matched something.
                    SalesOrders = operationResult.Result;
                }
                else
                {
                    // When nothing matched, the previous list stays and the search box is reset.
                    AlertHelper.NoSaleOrderFound();
                    SalesOrderSearchViewModel.ResetSearch();
                }

                // Focus goes back to the search box whether or not anything matched.
                SalesOrderSuccessFocus(operationResult);
            }
        }

        private void SalesOrderSuccessFocus(OperationResult<IEnumerable<DataBase.Models.SalesOrderCommon>> operationResult)
        {
            // Copies SearchTextContent into SearchText before focusing, so the box shows that
            // content.
            SalesOrderSearchViewModel.SearchText = SalesOrderSearchViewModel.SearchTextContent;
            SalesOrderSearchViewModel.Focus();
        }
    }
}
