/*
 * Drives the sales-return screen: loading past sales, picking one, and showing its lines so the
 * user can choose what to return. SaleReturnSyncAlone runs the lookup through SalesReturnAccess
 * off the UI thread. One of two result handlers then stores the sales in SaleReturnItems, sets the
 * empty-state panes and places a fresh SalesReturnView into the owner's content. Clicking a sale
 * runs SaleReturn, which loads the full sale by id. SaleReturnIdSuccess then builds a
 * SalesReturnSelectionViewModel and its view into Content, and the submit and tab commands forward
 * to that child. When a return cart is created, the Model chain is swapped, so the search child
 * and back-link are re-pointed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Reflection;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Controls;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using System.Dynamic;
using Evvevo.POS.Core.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SalesReturnViewModel : ViewModelBase<SalesViewModel>
    {
        private ICommand cancelCommand;
        private ICommand fullCloseCommand;
        private object content;
        private object salesReturnContent;
        private ICommand saleReturnClickCommand;
        private IEnumerable<Sale> saleReturnItems;       
        private SaleReturnSearchViewModel saleReturnSearchViewModel;
        private ICommand assignFocusCommand;
        private ICommand assignCheckBoxSalesCartFocusCommand;
        private ICommand tabCheckCommand;
        private ICommand saleReturnSubmitCommand;
        /// <summary>
        /// Captured at construction from the cart segment. ClearScreen uses it to restore the
        /// original cart type after a sales-return cart has replaced it.
        /// </summary>
        public CartType MainCartType { get; set; }
        private ICommand keyPadEnableCommand;
        private bool showVirtualKeypad;
        private Visibility showVirtualKeypadVisibility = Visibility.Collapsed;
        private Visibility showToastMsg = Visibility.Collapsed;
        private string toastMessage;


        public SalesReturnViewModel(SalesViewModel model) : base(model)
        {
            // The search child is given the same SalesViewModel. ToCreateNewSales re-points it
            // when Model changes.
            SaleReturnSearchViewModel = new SaleReturnSearchViewModel(model);
            SalesReturnAccess = new SalesReturnAccess();
            // Records the cart type in effect before any return cart replaces the sales model.
            MainCartType = Model.CartSegment.CartType;
        }

        public SaleReturnSearchViewModel SaleReturnSearchViewModel
        {
            get { return saleReturnSearchViewModel; }
            set { saleReturnSearchViewModel = value; OnPropertyChanged("SaleReturnSearchViewModel"); }
        }

        /// <summary>
        /// Read through the whole model chain on every access. No change notification is raised for
        /// it here.
        /// </summary>
        public Visibility IsVirtualKeyBoardRequired => Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.InBuiltKeyBoardRequired.ToVisibility();

        public ICommand AssignFocusCommand
        {
            get { return assignFocusCommand ?? (assignFocusCommand = new RelayCommand(Focus)); }
        }

        public ICommand AssignCheckBoxSalesCartFocusCommand
        {
            get { return assignCheckBoxSalesCartFocusCommand ?? (assignCheckBoxSalesCartFocusCommand = new RelayCommand(AssighCheckBoxSalesCartFocus)); }
        }

        public SalesReturnAccess SalesReturnAccess { get; set; }

        public ICommand SaleReturnClickCommand
        {
            get { return saleReturnClickCommand ?? (saleReturnClickCommand = new RelayCommand<Sale>(SaleReturn)); }
        }


        public ICommand PageCancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(Cancel)); }
        }

        public ICommand FullCloseCommand
        {
            get { return fullCloseCommand ?? (fullCloseCommand = new RelayCommand(RedirectMainPage)); }
        }

        public ICommand TabCheckCommand
        {
            get { return tabCheckCommand ?? (tabCheckCommand = new RelayCommand(TabContentCheck)); }
        }

        public ICommand KeyPadEnableCommand
        {
            get { return keyPadEnableCommand ?? (keyPadEnableCommand = new RelayCommand(EnableVirtualKeyBoard)); }
        }

        public ICommand SaleReturnSubmitCommand
        {
            get { return saleReturnSubmitCommand ?? (saleReturnSubmitCommand = new RelayCommand(SaleReturnSubmit)); }
        }

        public SalesReturnSelectionViewModel SalesReturnSelectionViewModel { get; set; }

        public object Content
        {
            get { return content; }
            set
            {
                // Reassigning the same view object raises no notification.
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        public object SalesReturnModeContent
        {
            get { return salesReturnContent; }
            set { salesReturnContent = value; OnPropertyChanged("SalesReturnModeContent"); }
        }

        public IEnumerable<Sale> SaleReturnItems
        {
            get { return saleReturnItems; }
            set { saleReturnItems = value; OnPropertyChanged("SaleReturnItems"); }
        }

        public bool ShowVirtualKeypad
        {
            get { return showVirtualKeypad; }
            set { showVirtualKeypad = value; OnPropertyChanged("ShowVirtualKeypad"); }
        }

        public Visibility ShowVirtualKeypadVisibility
        {
            get { return showVirtualKeypadVisibility; }
            set { showVirtualKeypadVisibility = value; OnPropertyChanged("ShowVirtualKeypadVisibility"); }
        }

        public Visibility ShowToastMsg
        {
            get { return showToastMsg;}
            set { showToastMsg = value; OnPropertyChanged("ShowToastMsg"); }
        }

        public string ToastMessage
        {
            get { return toastMessage; }
            set { toastMessage = value; OnPropertyChanged("ToastMessage"); }
        }

        /// <summary>
        /// Holds the clicked sale while its details load, so SaleReturnIdFinal can put focus back
        /// on that row. It is cleared afterwards.
        /// </summary>
        public Sale SelectedSaleRetun { get; set; }



        #region Current Sales

        /// <summary>
        /// Both branches run the same lookup and differ only in the result handler. A non-empty
        /// attribute string is treated as a search and goes to SaleReturnSearchSuccess. An empty
        /// one is a plain listing and goes to SaleReturnSuccess. The two handlers differ only in
        /// the empty-state pane shown when nothing comes back. SaleReturnFocus is also passed, so
        /// focus returns to the search box. The catch only sees exceptions thrown while the task is
        /// being started.
        /// </summary>
        public void SaleReturnSyncAlone(string attributes, bool isItemWise = false)
        {
            // Busy flags on this model and on the parent model are cleared before the new task
            // begins.
            IsBusy = false;
            Model.Model.IsBusy = false;

            try
            {
                if (!string.IsNullOrEmpty(attributes))
                {
                    ExecuteAsync(async token => await Task.Run(() => SalesReturnAccess.GetSaleReturnInfoAccess(attributes, token, isItemWise)), SaleReturnSearchSuccess, ShowWindowHelper.ShowError, null, SaleReturnFocus, true, true, Resources.WPF_Shared_Task_InProgress, false, Model.Model, false);
                }
                else
                {
                    ExecuteAsync(async token => await Task.Run(() => SalesReturnAccess.GetSaleReturnInfoAccess(attributes, token,isItemWise)), SaleReturnSuccess, ShowWindowHelper.ShowError, null, SaleReturnFocus, true, true, Resources.WPF_Shared_Task_InProgress, false, Model.Model, false);
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.SaleReturnIdSyncAlone);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }



        #endregion
        public void ToCreateNewSales()
        {
            // Order matters here. This instance is saved before CreateNewSalesModel replaces the
            // sales model. Model is then moved to the new SalesViewModel, the search child follows
            // it, and the new model receives this instance back as its return view model.
            var salesReturnModel = this;
            Model.Model.CreateNewSalesModel(false,CartType.SalesReturn);
            Model = Model.Model.SalesViewModel;
            SaleReturnSearchViewModel.Model = Model;
            Model.SalesReturnViewModel = salesReturnModel;
            MainCartType = salesReturnModel.MainCartType;
            Model.IsSaleReturnPage = true;
            Model.PaymentViewModel = new PaymentViewModel(Model,false);
            // Clears tag items left from the previous search. The null-conditional skips this when
            // there are none.
            Model.SearchViewModel.TagItems?.Clear();
        }

        public void ClearScreen()
        {
            // A sales-return cart reverts to MainCartType, and any other cart keeps its current
            // type. For example, if the screen started from a Sales cart and ToCreateNewSales
            // switched it to SalesReturn, this call creates a new Sales cart.
            Model.Model.CreateNewSalesModel(false, Model.CartSegment.CartType == CartType.SalesReturn ? MainCartType : Model.CartSegment.CartType);
            Model = Model.Model.SalesViewModel;
        }

        private void EnableVirtualKeyBoard()
        {
            // Each call toggles the keypad. The visibility is derived from the flag, so the two
            // stay in step.
            ShowVirtualKeypad = !ShowVirtualKeypad;
            ShowVirtualKeypadVisibility = ShowVirtualKeypad.ToVisibility();
            // Focus moves to the search box only when the keypad is being opened in touch view.
            if (ShowVirtualKeypad && ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
                SaleReturnSearchViewModel.Focus();
        }

        private void TabContentCheck()
        {
            // Does nothing until a sale has been opened, because the child model is only created
            // in SaleReturnIdSuccess.
            SalesReturnSelectionViewModel?.TabCheckValitation();
        }

        private void SaleReturnSubmit()
        {
            SalesReturnSelectionViewModel?.LoadSale();
        }

        private void Focus()
        {
            // Acts only while the owner's current content is the return view.
            if (Model.Model.Content is SalesReturnView salesReturnView)
                salesReturnView.ItemSourceLeftPaneFocus();
        }

        private void AssighCheckBoxSalesCartFocus()
        {
            if(Content is SalesReturnSelection salesReturnSelection)
            {
                salesReturnSelection.SetSaleReturnGridFocus();
            }
        }

        private void SaleReturnSuccess(OperationResult<IEnumerable<Sale>> operationResult)
        {
           
            try
            {
                // There are three outcomes. An error shows its message and leaves the screen
                // unchanged. A non-empty list shows the return view with the selection-empty
                // panes. A null or empty result clears the items and shows the no-transaction
                // pane; for example, zero sales gives ReprintTransactionEmpty with SaleReturnItems
                // set to null.
                if (operationResult.HasError)
                {
                    ClientException.ShowError(operationResult.InternalException);
                }
                else if (operationResult.Result != null && operationResult.Result.Count() > 0)
                {
                    SaleReturnItems = operationResult.Result;
                    // The new view is built around this instance, so the Content and pane
                    // assignments that follow reach it through change notification.
                    Model.Model.AssignNewContent(new SalesReturnView(this));
                    Content = new SalesReturnSelectionEmpty();
                    SalesReturnModeContent = new ReprintSearchSelectionEmpty();
                    return;
                }

                SalesReturnModeContent = new ReprintTransactionEmpty();
                Content = new ReprintSearchSelectionEmpty();
                SaleReturnItems = null;
                Model.Model.AssignNewContent(new SalesReturnView(this));
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.SaleReturnIdSuccess);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
           
        }

        /// <summary>
        /// Same flow as SaleReturnSuccess. The only difference is that an empty result shows the
        /// search-specific ReprintSearchEmpty pane.
        /// </summary>
        private void SaleReturnSearchSuccess(OperationResult<IEnumerable<Sale>> operationResult)
        {
            try
            {
                if (operationResult.HasError)
                {
                    ClientException.ShowError(operationResult.InternalException);
                }
                else if (operationResult.Result != null && operationResult.Result.Count() > 0)
                {
                    SalesReturnModeContent = new ReprintSearchSelectionEmpty();
                    SaleReturnItems = operationResult.Result;
                    Model.Model.AssignNewContent(new SalesReturnView(this));
                    Content = new SalesReturnSelectionEmpty();
                    return;
                }

                SalesReturnModeContent = new ReprintSearchEmpty();
                Content = new ReprintSearchSelectionEmpty();
                SaleReturnItems = null;
                Model.Model.AssignNewContent(new SalesReturnView(this));
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.SaleReturnIdSuccess);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }

        }

        private void SaleReturnFocus(OperationResult<IEnumerable<Sale>> operationResult)
        {
            SaleReturnSearchViewModel.Focus();
        }


        /// <summary>
        /// Stores the clicked sale and hides the keypad, then loads the full sale by its SaleId.
        /// </summary>
        private async void SaleReturn(Sale saleReturn)
        {
            IsBusy = false;
           
            SelectedSaleRetun = saleReturn;
            try
            {
               
                    ShowVirtualKeypad = false;
                    ShowVirtualKeypadVisibility = ShowVirtualKeypad.ToVisibility();
                    // SaleReturnIdSuccess receives the load result and checks HasError itself, so
                    // it handles both the success and the failure case.
                    ExecuteAsync(async token => await Task.Run(() => SalesReturnAccess.GetSaleFromID(saleReturn.SaleId, token)), null, ShowWindowHelper.ShowError, null, SaleReturnIdSuccess, true, true, Resources.WPF_Shared_Task_InProgress);
                
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.SaleReturnIdClick);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        private void SaleReturnIdSuccess(OperationResult<Sale> operationResult)
        {
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                Sale sale = operationResult.Result;
                SalesReturnSelectionViewModel = new SalesReturnSelectionViewModel(this, sale);
                // All lines start out selected when full-bill return is enabled in configuration.
                SalesReturnSelectionViewModel.SelectAll =  AppSettings.WebReporter.ConfigurationFactory.IsFullBillReturnEnabled;
                var selectionView = new SalesReturnSelection(SalesReturnSelectionViewModel);
                Content = selectionView;
            }
            // Runs after both outcomes, so the clicked row gets focus back and SelectedSaleRetun
            // is reset either way.
            SaleReturnIdFinal(operationResult);
        }

        private void SaleReturnIdFinal(OperationResult<Sale> operationResult)
        {
            if (Model.Model.Content is SalesReturnView salesReturnView)
                salesReturnView.ItemSourceLeftPaneFocus(SelectedSaleRetun);
            SelectedSaleRetun = null;
        }

        private void SaleReturnIdFocus(OperationResult<SaleReturn> operationResult)
        {
            SaleReturnSearchViewModel.Focus();
        }

        private void Cancel()
        {
            // Nothing happens unless the user confirms going back with Yes. On Yes, a new return
            // view is built and any toast is hidden.
            DialogResult result = AlertHelper.ValidationBackToSalesReturn();
            if (result == DialogResult.Yes)
            {
                Model.Model.AssignNewContent(new SalesReturnView(this));
                ShowToastMsg = Visibility.Collapsed;
            }
        }

        private void RedirectMainPage()
        {
            // ClearScreen replaces the sales model first, so GetView below builds the main page
            // from the new model rather than the return cart.
            ClearScreen();
            Model.Model.AssignNewContent(Model.Model.GetView());
        }
    }
}
