/*
 * Adapts a SalesViewModel to IPaymentToClientBridge so the payment library can read cart, totals,
 * offers and session objects and can drive the sales screen. Most properties and small methods
 * forward to Model or to its parent Model.Model. Only TotalAmount, AdvanceAmount, UIAdvanceAmount
 * and DeliveryTypeName write back. The after-sale methods start stock updates and cart deletion
 * without awaiting them and store a new SaveSalesViewModel on Model. They then use
 * PrinterConfigValidation to choose between showing the SaveSales page and completing the sale at
 * once. Exporting and refocusing are queued on the UI dispatcher.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge
{
   /// <summary>
   /// Holds no state of its own besides Model, so every value it exposes reflects the sales view
   /// model at the moment it is read.
   /// </summary>
   public class PaymentClientLibrary : POS.Core.LibraryHelper.IPaymentToClientBridge
    {
        #region Constructor
        /// <summary>
        /// The given view model is stored as is; most members dereference it and its nested view
        /// models without null checks, so it must be fully set up before the payment library calls
        /// in.
        /// </summary>
        public PaymentClientLibrary(SalesViewModel model)
        {
            Model = model;
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Holds the Model
        /// </summary>
        public SalesViewModel Model { get; set; }

        /// <summary>
        /// Gets or sets value implies Is Product Available
        /// </summary>
        public bool IsProductAvailable
        {
            get { return Model.IsProductAvailable; }
        }

        /// <summary>
        /// Gets if the ISVirtual KeyboardRequired or not
        /// </summary>
        public bool IsVirtualKeyBoardRequired
        {
            get { return Model.IsVirtualKeyBoardRequired; }
        }

        /// <summary>
        /// Gets the sales library access.
        /// </summary>
        /// <value>
        /// The sales library access.
        /// </value>
        public ISalesLibraryAccess SalesLibraryAccess
        {
            get { return Model.SalesLibraryAccess; }
        }

        /// <summary>
        /// Gets the RegisterLibraryAccess
        /// </summary>
        public IRegisterLibraryAccess RegisterLibraryAccess
        {
            // Model.Model is the parent view model; register access, registration data, session
            // library, sync engine and screen content are all read from there rather than from the
            // sales view model.
            get { return Model.Model.RegisterLibraryAccess; }
        }

        /// <summary>
        /// Gets or sets value implies Register Data
        /// </summary>
        public object RegistrationData
        {
            get { return Model.Model.RegistrationData; }
        }

        /// <summary>
        /// Gets or sets value implies Sale Return
        /// </summary>
        public object SaleReturn
        {
            // The null-conditional chain makes this null whenever the sales return screen or its
            // selection view model has not been created.
            get { return Model.SalesReturnViewModel?.SalesReturnSelectionViewModel?.SaleReturn; }
        }

        /// <summary>
        /// Gets or sets value implies Out Standing Bill
        /// </summary>
        public object OutStandingBill
        {
            // Null while no receipts view model exists; the two properties below follow the same
            // rule.
            get { return Model.ReceiptsViewModel?.OutstandingBillSync; }
        }

        /// <summary>
        /// Gets or sets value implies Out Standing Bill
        /// </summary>
        public object CustomerOutStandingBill
        {
            get { return Model.ReceiptsViewModel?.OutStandings; }
        }

        /// <summary>
        /// Gets or sets value implies Out Standing Bill
        /// </summary>
        public object ReceiptCustomer
        {
            get { return Model.ReceiptsViewModel?.SelectedCustomer; }
        }

        /// <summary>
        /// Gets or sets value implies Customer Entry Sale
        /// </summary>
        public IEnumerable CollectionEntrySale
        {
            // Null when no collection entry view model exists; the result is exposed only as a
            // non-generic IEnumerable.
            get { return Model.CollectionEntryViewModel?.CollectionEntrySale; }
        }

        /// <summary>
        /// Gets or sets value implies CartSegment
        /// </summary>
        public CartSegment CartSegment
        {
            get { return Model.CartSegment; }
        }

        /// <summary>
        /// Gets or sets value implies Active Offers
        /// </summary>
        public object ActiveOffers
        {
            get { return Model.ActiveOffers; }
        }

        /// <summary>
        /// Gets or sets value implies SessionLibrary
        /// </summary>
        public ISessionLibrary SessionLibrary
        {
            get { return Model.Model.SessionLibrary; }
        }

        /// <summary>
        /// Gets or sets value implies Total Amount
        /// </summary>
        public double TotalAmount
        {
            // Reads and writes the total view model directly, so a value set here is immediately
            // what the sales screen shows.
            get { return Model.TotalViewModel.TotalAmount; }
            set { Model.TotalViewModel.TotalAmount = value; }
        }

        /// <summary>
        /// Gets or sets value implies Advance Amount
        /// </summary>
        public double AdvanceAmount
        {
            get { return Model.TotalViewModel.AdvanceAmount; }
            set 
            { 
                // Stores the raw amount first, then refreshes the split-payment display text from
                // the same value, so the two cannot drift apart through this setter.
                Model.TotalViewModel.AdvanceAmount = value;
                // The display string is produced by DoubleHelper.RoundedStringWithCurrency, so it
                // is the rounded, currency-formatted form of the value rather than the raw double.
                Model.TotalViewModel.UITotalAmountForSplit = DoubleHelper.RoundedStringWithCurrency(value);
            }
        }

        /// <summary>
        /// Gets or sets value implies UIAdvanceAmount
        /// </summary>
        public string UIAdvanceAmount
        {
            get { return Model.TotalViewModel.UIAdvanceAmount; }
            set { Model.TotalViewModel.UIAdvanceAmount = value; }
        }

        /// <summary>
        /// Gets or sets DeliveryTypeName
        /// </summary>
        public string DeliveryTypeName
        {
            get { return Model.DeliveryTypeName; }
            set { Model.DeliveryTypeName = value; }
        }

        /// <summary>
        /// Gets or sets IsBindItemRunning
        /// </summary>
        public bool IsBindItemRunning
        {
            // True while either the bill grid is still binding an item or the search view is still
            // processing a scan, so callers can wait until both are idle.
            get { return Model.BillGridViewModel.IsBindItemRunning || Model.SearchViewModel.IsScanRunning; }
        }
        #endregion Properties

        #region Library To View Methods

        /// <summary>
        /// Methods for Library Edit Shipping Address
        /// </summary>
        public async void EditShippingAddress()
        {
            // Contains no await, so despite being async void it runs synchronously on the caller's
            // thread; the same holds for the other async void forwarders below.
            Model.EditShippingAddress();
        }

        /// <summary>
        /// Methods for Library Customer Click
        /// </summary>
        public async void CustomerClick()
        {
            Model.CustomerClick();
        }

        /// <summary>
        /// Methods for Library SalesMan Click
        /// </summary>
        public async void SalesManClick()
        {
            Model.SalesManClick();
        }

        /// <summary>
        /// Methods for Library New Doctor Search Click
        /// </summary>
        public async void DoctorSearchClick()
        {
            // Forwards to the view model's DoctorClick, while DoctorClick below changes the
            // vertical tab content instead.
            Model.DoctorClick();
        }

        /// <summary>
        /// Methods for Library New DoctorClick
        /// </summary>
        public async void DoctorClick()
        {
            Model.VerticalTabContentViewModel.ContentChange();
        }

        /// <summary>
        /// Methods for Getting SyncEngine
        /// </summary>
        /// <returns></returns>
        public object GetSyncEngine()
        {
            // Returned as object; the stock update calls in this class cast it back to
            // SyncEngine.Helpers.SyncEngine.
            return Model.Model.SyncHelper.SyncEngine;
        }

        /// <summary>
        /// PostClientException methods
        /// </summary>
        /// <param name="internalException"></param>
        /// <param name="title"></param>
        public void PostClientException(InternalException internalException, string title)
        {
            // Errors are reported through ClientException.ShowError with the caller's title, not
            // rethrown.
            ClientException.ShowError(internalException, title);
        }

        /// <summary>
        /// Methods for DisableVirtualKeyBoard
        /// </summary>
        public void DisableVirtualKeyBoard()
        {
            Model.DisableVirtualKeyBoard();
        }

        /// <summary>
        /// Methods for Focus to Search View
        /// </summary>
        public void SearchViewFocus()
        {
            // Does nothing if the search view model has not been created.
            Model.SearchViewModel?.Focus();
        }

        /// <summary>
        /// Methods for Focus to Search View
        /// </summary>
        public void CollectionSearchFocus()
        {
            // Skipped when no collection entry view model exists; otherwise focus is routed
            // through that screen's sales library bridge.
            Model.CollectionEntryViewModel?.Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus();
        }

        /// <summary>
        /// Methods for Setting Smart search
        /// </summary>
        public void EnableDefaultSmartSerach()
        {
            Model.EnableDefaultSmartSerach();
        }

        /// <summary>
        /// Methods for Saving Model
        /// </summary>
        public void AssignSaleForView(string invoiceNo, object sale)
        {
            // If sale is not a Sale the cast gives null, Model.Sale is cleared and the block below
            // is skipped.
            var saleNew = sale as CoreHelper.DataBase.Models.Sale;
            Model.Sale = saleNew;
            if (Model?.Sale?.InvoiceNo != null)
            {
                long invoiceNumber;
                // TryParse leaves invoiceNumber at 0 when invoiceNo cannot be parsed, so 0 is
                // stored in that case.
                long.TryParse(invoiceNo, out invoiceNumber);
                Model.Sale.InvoiceNo = invoiceNumber;
                // The padded number is appended to the prefix; for example prefix "INV", invoice
                // number 42 and 5 sequence digits give "INV00042". PadLeft never truncates longer
                // numbers.
                Model.Sale.InvoiceNoWithPrefix = Model.Sale.InvoicePrefix +
                                       invoiceNumber.ToString()
                                            .PadLeft(Model.Sale.InvoiceSequenceDigit, '0');
                // The message is always built from the Sales_Return and Transaction_Successful
                // resources.
                Model.Sale.TransactionTypeMessage = Resources.Sales_Return + " " + Resources.Transaction_Successful;
            }
        }

        public bool ValidateAuthTokenStatus()
        {
            return ValidationHelper.ValidateAuthTokenStatus();
        }

        /// <summary>
        /// When there is no cart, the default CartType value is used. The helper is told whether
        /// the cart is an invoice, and its second argument is always true.
        /// </summary>
        public async Task<bool> ValidateYearEndProcessCheck(CartType cartType = new CartType())
        {
            if (CartSegment != null)
            {
                cartType = CartSegment.CartType;
            }
            return await ValidationHelper.ValidateYearEndProcessCheck(cartType == CartType.Invoice, true);
        }

        public void RestartApplication()
        {
            ValidationHelper.RestartApplication();
        }

        public void CurrentViewOnFocus(bool isDirectBillGridUpdate = false, bool isRemoveSearchFocus = false)
        {
            // Focus is handed to the common client bridge except while the current cart is a bulk
            // order.
            if (CartSegment == null || !CartSegment.IsBulkOrder)
                Model.Model.CommonClientBridge.CurrentViewOnFocus(isDirectBillGridUpdate, isRemoveSearchFocus);
        }

        public async Task SaveCustomer(CancellationToken token)
        {
            // Awaits the customization view model's save, passing the caller's token through.
            await Model.SalesCustmizationViewModel.SaveCustomer(token);
        }


        /// <summary>
        /// Add Payment View to model
        /// </summary>
        public void PaymentSubmitFocus()
        {
            // Acts only while the parent's current content is a PaymentView; otherwise nothing
            // happens.
            var paymentView = Model.Model.Content as PaymentView;
            if (paymentView != null)
                paymentView.IsSubmitFocus();
        }

        /// <summary>
        /// Add Payment View to model
        /// </summary>
        public void PaymentTextBlockFocus()
        {
            var paymentView = Model.Model.Content as PaymentView;
            if (paymentView != null)
            {
                // The focus target is copied from the active payment edit content so
                // SetFirstElementFocus can locate the field to focus.
                paymentView.FocusPropertyName = Model?.PaymentViewModel?.PaymentLibViewModel?.PaymentEdit?.Content?.Model?.FocusPropertyName;
                paymentView.FocusElementType = Model?.PaymentViewModel?.PaymentLibViewModel?.PaymentEdit?.Content.Model?.FocusElementType;
                paymentView.SetFirstElementFocus();
            }
            // After focusing, any stored previous payment action is replayed.
            if (Model.PaymentViewModel.PaymentLibViewModel.PreviousPaymentAction != null)
            {
                Model.PaymentViewModel.PaymentLibViewModel.PreviousPaymentAction.Invoke();
            }
        }

        /// <summary>
        /// Add Payment View to model
        /// </summary>
        public void AssignPaymentContent()
        {
            // The new PaymentView is installed as content before the flags below are set, so the
            // page binds to a view model whose payment state is then switched on.
            Model.Model.AssignNewContent(new PaymentView(Model));
            Model.PaymentViewModel.PaymentLibViewModel.IsPaymentPage = true;
            Model.PaymentViewModel.PaymentLibViewModel.IsPaymentPageVisibility =
                Model.PaymentViewModel.PaymentLibViewModel.IsPaymentPage.ToVisibility();
            Model.Model.SalesViewModel.TotalViewModel.PaymentPageTotal = true;
            Model.PaymentViewModel.PaymentLibViewModel.IsPaymentAdded = true;
            Model.PaymentViewModel.PaymentLibViewModel.ShowAddCustomerMessage = Visibility.Collapsed;
            // Preselects the first available tender type, or null when no types are available.
            Model.PaymentViewModel.PaymentLibViewModel.SelectedTenderPayment =
                Model.PaymentViewModel.PaymentLibViewModel.AvailableTypes.FirstOrDefault();
        }

        /// <summary>
        /// Returns false when the payment page is not the current content; otherwise returns
        /// whatever the page view model's Cancel reports, with its first argument fixed to true.
        /// </summary>
        public bool PaymentPageCancel(bool isSelectCustomerClicked = false, bool isRecordPayment = false)
        {
            bool isClearScreen = false;
            var paymentView = Model?.Model?.Content as PaymentView;
            var payment = paymentView?.DataContext as PaymentPageViewModel;
            if (payment != null)
            {
                isClearScreen = payment.Cancel(true, isSelectCustomerClicked, isRecordPayment);
            }
            return isClearScreen;
        }

        /// <summary>
        /// Methods for Setting Customer Preference
        /// </summary>
        public void SetCustomerSmartSearch()
        {
            Model.CustomerClick();
        }

        public void UpdateProductStockAfterTransactionAsync()
        {
            // Started without awaiting, using the current Model.Sale and cart details.
            Model.SearchViewModel.ProductAccess.UpdateProductStockAfterTransactionAsync(
               Model.Sale, this.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, Model.CartSegment.CartType, false,
               Model.CartSegment.BillDate, CancellationToken.None);
        }

        /// <summary>
        /// After Sales Compplete logic moved here
        /// </summary>
        /// <param name="localSale"></param>
        /// <param name="enablePaymentRunning"></param>
        public void AfterSalesComplete(object localSale, Action enablePaymentRunning)
        {
            // Set only when printing is possible and the transaction page is restricted; it is
            // then read both in the export delegate and in the no-export branch.
            bool restrictTransactionPage = false;
            // Stock for the completed sale is updated on the thread pool and the method continues
            // at once. A localSale that is not a Sale is passed on as null.
            Task.Run(async () =>
                 Model.SearchViewModel.ProductAccess.UpdateProductStockAfterTransactionAsync(
                         localSale as Sale, this.GetSyncEngine() as SyncEngine.Helpers.SyncEngine,
                         Model.CartSegment.CartType, false, Model.CartSegment.BillDate, CancellationToken.None));
            Log.Info("Before SaveSalesAsync Model changes", MethodBase.GetCurrentMethod());

            // Cart deletion is also started in the background and is not awaited.
            Task.Run(async () => Model.DeleteCartId(CancellationToken.None));
            // The new save-sales view model is stored on Model before any branch runs, so later
            // bridge calls see it.
            var saveSalesModel = new SaveSalesViewModel(Model);
            Model.SaveSalesViewModel = saveSalesModel;

            // Bulk orders only clear the screen. They skip the save page, pole display and export,
            // and enablePaymentRunning is not invoked for them.
            if (Model.CartSegment.IsBulkOrder)
            {
                saveSalesModel.ClearScreen(true);
            }
            else
            {
                // Looks up the export option whose UniqueName equals the configured DefaultExport.
                // Validation always uses CartType.Invoice here, whatever the cart type.
                var print = PrinterConfigValidation(saveSalesModel.ExportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport),
                            CartType.Invoice, saveSalesModel);

                // When printing will happen and the transaction page is restricted, no SaveSales
                // page is shown; Sales() is called later instead.
                if (print && ConfigFileResolver.ConfigInfo.RestrictTransactionPage)
                {
                    restrictTransactionPage = true;
                }
                else
                {
                    // Otherwise the SaveSales page replaces the payment content, and the payment
                    // and sales order buttons are hidden first.
                    var saveSales = new SaveSales(saveSalesModel);
                    Model.PaymentViewModel.PaymentLibViewModel.IsPaymentButtonVisible = Visibility.Collapsed;
                    Model.PaymentViewModel.PaymentLibViewModel.IsSalesOrderButtonVisible = Visibility.Collapsed;
                    Model.Model.AssignNewContent(saveSales);
                }

                Log.Info("After SaveSalesAsync Model changes", MethodBase.GetCurrentMethod());
                // Shows the thank-you message on the pole display when that option is configured.
                if (ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption)
                {
                    PoleDisplayHelper.ThankyouPoleDisplay();
                }
                Log.Info("Before Export", MethodBase.GetCurrentMethod());

                // Same local-print test as in PrinterConfigValidation: a local target printer, at
                // least one export option, and a non-empty DefaultExport.
                if (Extensions.IsLocalPrint(ConfigFileResolver.ConfigInfo.TargetPrinter) && (saveSalesModel?.ExportOptionViewModel?.AvailableTypes != null) && saveSalesModel.ExportOptionViewModel.AvailableTypes.Any() && !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo?.DefaultExport))
                {
                    // The bill's cart is taken before the export, which may start the next bill and
                    // leave this screen's CartSegment null.
                    CartSegment cart = CartSegment;
                    saveSalesModel.ExportOptionViewModel.Export(saveSalesModel.ExportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, CartType.Invoice);
                    // When the bill's cart has a DO number and is not an exchange, a second export
                    // to the mail export type runs behind a loading window, with extra arguments
                    // passed.
                    if (!string.IsNullOrEmpty(cart.DONumber) && cart.CartType != CartType.Exchange)
                    {
                        var loadingWindow = ShowWindowHelper.ShowLoadingWindow("BFL Invoice");

                        saveSalesModel.ExportOptionViewModel.Export(saveSalesModel.ExportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == Resources.ExportExtension_Mail), false, CartType.Invoice, null, true);
                        ShowWindowHelper.ShowLoadingClose(loadingWindow);
                    }
                    // Queued onto the UI thread, so it runs after the current dispatcher work
                    // rather than inside this call.
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        Log.Info("Delegate invoked", MethodBase.GetCurrentMethod());
                        // Busy is raised only for the restricted case and is cleared again before
                        // Sales() runs.
                        Model.Model.BaseMainViewModel.IsBusy = restrictTransactionPage;
                        try
                        {
                            if (restrictTransactionPage)
                            {
                                Model.Model.BaseMainViewModel.IsBusy = false;
                                saveSalesModel.Sales();
                            }
                            // Focus is restored in both the restricted and the unrestricted case.
                            this.CurrentViewOnFocus();
                            Log.Info("Delegate invoked method end", MethodBase.GetCurrentMethod());
                        }
                        catch (Exception ex)
                        {
                            // On failure the busy flag is cleared before logging and rethrowing,
                            // so the main view is not left busy.
                            Model.Model.BaseMainViewModel.IsBusy = false;
                            Log.Error(ex, MethodBase.GetCurrentMethod());
                            throw;
                        }
                        Log.Info("Delegate Ends", MethodBase.GetCurrentMethod());
                    });
                }
                else
                {
                    // Without a local export the caller's callback runs first; in the restricted
                    // case the sale is then completed and focus restored synchronously.
                    enablePaymentRunning.Invoke();
                    if (restrictTransactionPage)
                    {
                        saveSalesModel.Sales();
                        this.CurrentViewOnFocus();
                    }
                }
                Log.Info("After Export", MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Same flow as AfterSalesComplete for several sales. It differs in that it has no
        /// DO-number mail export and does not hide the payment buttons.
        /// </summary>
        public void AfterBulkSalesComplete(object localSaleList, Action enablePaymentRunning)
        {

            bool restrictTransactionPage = false;
            // Expects a List<Sale>.
            var localSales = localSaleList as List<Sale>;
            // A copy is handed to the background loop, so it iterates a list separate from the one
            // stored on Model.SaleList.
            var tempSaleList = localSales.ToList();
            Task.Run(async () => PerformAfterSaleOperations(tempSaleList));
            // The invoice numbers are joined with commas, for example "A1" and "A2" give "A1,A2",
            // and passed to the save-sales view model.
            var saleID = string.Join(",", localSales.Select(m => m.InvoiceNoWithPrefix).ToArray());
            Model.SaleList = localSales;
            var saveSalesModel = new SaveSalesViewModel(Model, saleID);
            Model.SaveSalesViewModel = saveSalesModel;
            // For bulk orders only the screen is cleared, with no save page or export.
            if (Model.CartSegment.IsBulkOrder)
            {
                saveSalesModel.ClearScreen(true);
            }
            else
            {
                // Validated as an invoice, as in the single-sale path.
                var print = PrinterConfigValidation(saveSalesModel.ExportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport),
                            CartType.Invoice, saveSalesModel);

                if (print && ConfigFileResolver.ConfigInfo.RestrictTransactionPage)
                {
                    restrictTransactionPage = true;
                }
                else
                {
                    // Here the payment buttons stay as they are; only the content is replaced.
                    var saveSales = new SaveSales(saveSalesModel);
                    Model.Model.AssignNewContent(saveSales);
                }
                Log.Info("After SaveSalesAsync Model changes", MethodBase.GetCurrentMethod());
                if (ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption)
                {
                    PoleDisplayHelper.ThankyouPoleDisplay();
                }
                Log.Info("Before Export", MethodBase.GetCurrentMethod());
                if (Extensions.IsLocalPrint(ConfigFileResolver.ConfigInfo.TargetPrinter) && (saveSalesModel?.ExportOptionViewModel?.AvailableTypes != null) && saveSalesModel.ExportOptionViewModel.AvailableTypes.Any() && !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo?.DefaultExport))
                {
                    // The default export runs synchronously before the UI delegate is queued.
                    saveSalesModel.ExportOptionViewModel.Export(saveSalesModel.ExportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, CartType.Invoice);
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        Log.Info("Delegate invoked", MethodBase.GetCurrentMethod());
                        // Busy stays true only in the restricted case, and is cleared before
                        // Sales() completes it.
                        Model.Model.BaseMainViewModel.IsBusy = restrictTransactionPage;
                        try
                        {
                            if (restrictTransactionPage)
                            {
                                Model.Model.BaseMainViewModel.IsBusy = false;
                                saveSalesModel.Sales();
                            }
                            this.CurrentViewOnFocus();
                            Log.Info("Delegate invoked method end", MethodBase.GetCurrentMethod());
                        }
                        catch (Exception ex)
                        {
                            // Clears busy, logs and rethrows on failure.
                            Model.Model.BaseMainViewModel.IsBusy = false;
                            Log.Error(ex, MethodBase.GetCurrentMethod());
                            throw;
                        }
                        Log.Info("Delegate Ends", MethodBase.GetCurrentMethod());
                    });
                }
                else
                {
                    // Runs the callback first; the restricted case then finishes synchronously.
                    enablePaymentRunning.Invoke();
                    if (restrictTransactionPage)
                    {
                        saveSalesModel.Sales();
                        this.CurrentViewOnFocus();
                    }
                }
                Log.Info("After Export", MethodBase.GetCurrentMethod());
            }

        }

        /// <summary>
        /// Processes sales one at a time. For each sale the stock update is awaited before that
        /// sale's cart entry is deleted by its ClientUID.
        /// </summary>
        private async Task PerformAfterSaleOperations(List<Sale> sales)
        {
            foreach (var item in sales)
            {
                // Cart type and bill date are read from Model.CartSegment on every iteration, so
                // each sale uses whatever cart is current at that moment.
                await Model.SearchViewModel.ProductAccess.UpdateProductStockAfterTransactionAsync(item,
           this.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, Model.CartSegment.CartType, false, Model.CartSegment.BillDate, CancellationToken.None);
                Log.Info("Before SaveSalesAsync Model changes", MethodBase.GetCurrentMethod());
                await Model.DeleteCartId(CancellationToken.None, item.ClientUID);
            }

        }

        /// <summary>
        /// After Sales Complete logic moved here
        /// </summary>
        /// <param name="returnItem"></param>
        public object CallSaveSalesModel(string returnItem)
        {
            // Unlike the after-sale methods, this validates with the current cart's type. It
            // returns the view model as object so the caller can later pass it to TriggerExport.
            var saveSalesModel = new SaveSalesViewModel(Model, returnItem);
            Model.SaveSalesViewModel = saveSalesModel;

            var print = PrinterConfigValidation(saveSalesModel.ExportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport),
                Model.CartSegment.CartType, saveSalesModel);

            if (print && ConfigFileResolver.ConfigInfo.RestrictTransactionPage)
            {
                // Restricted with printing: the sale is completed directly instead of showing the
                // SaveSales page.
                saveSalesModel.Sales();
            }
            else
            {
                var saveSales = new SaveSales(saveSalesModel);
                Model.Model.AssignNewContent(saveSales);
            }
            return saveSalesModel;

        }
        /// <summary>
        /// After Sales Complete logic moved here
        /// </summary>
        /// <param name="saveSalesModel"></param>
        /// <param name="cartType"></param>
        public void TriggerExport(object saveSalesModel, CartType cartType = new CartType())
        {
            // Falls back to the caller's cart type, or to the default CartType value, only when no
            // cart exists.
            var cart = Model.CartSegment != null ? Model.CartSegment.CartType : cartType;
            // Expects the object returned by CallSaveSalesModel.
            var saveSalesClass = (saveSalesModel as SaveSalesViewModel);
            saveSalesClass.ExportOptionViewModel.Export(
                saveSalesClass.ExportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, cart);
        }

        /// <summary>
        /// Validates the sales print profile
        /// </summary>
        public async Task<bool> PrintSelectionWarning()
        {
            // Validates against the sales print profile and field details held in AppSettings.
            return await new ExportOptionViewModel(Model).ValidatePrintProfile(false, AppSettings.WebReporter.PrintSettings.SalesPrintProfileDetail as PrintProfileDetail, AppSettings.WebReporter.PrintSettings.SalesPrintFieldDetails as List<PrintFieldDetail>, true);

        }

        /// <summary>
        /// Returns the active offers, filtered only when ConfirmOffersOnlyBeforePayment is on, a
        /// confirmation list exists, the cart is not a sales return and offers exist.
        /// </summary>
        public IEnumerable ConfirmBeforeBillingOffers()
        {
            var confirmationOfferList = new List<Offer>();
            if (AppSettings.WebReporter.ConfigurationFactory.ConfirmOffersOnlyBeforePayment && Model.BillGridViewModel.ConfirmationOfferList != null && Model.CartSegment.CartType != CartType.SalesReturn && ActiveOffers != null)
            {
                // Offers that ask for notification are kept only if their OfferId was confirmed.
                // Other offers are always kept. For example, A (notify, confirmed), B (notify,
                // unconfirmed) and C (no notify) give A and C.
                foreach (var offer in ActiveOffers as List<Offer>)
                {
                    if (offer.GetNotification)
                    {
                        if (Model.BillGridViewModel.ConfirmationOfferList.Any(i => (i.OfferId == offer.OfferId)))
                        {
                            confirmationOfferList.Add(offer);
                        }
                    }
                    else
                    {
                        confirmationOfferList.Add(offer);
                    }
                }
            }
            else
            {
                // Otherwise the active offers are returned as they are, which is null when none
                // are set.
                confirmationOfferList = (ActiveOffers as List<Offer>);
            }
            return confirmationOfferList;
        }
        /// <summary>
        /// After Sales Complete logic moved here
        /// </summary>
        /// <param name="item"></param>
        /// <param name="cartType"></param>
        /// <param name="model"></param>
        public bool PrinterConfigValidationTrigger(object item, CartType cartType, object model)
        {
            // Arguments of the wrong type become null; a null item makes validation return false.
            return PrinterConfigValidation(item as ExtensionViewModel, cartType, (model as SaveSalesViewModel));
        }
        /// <summary>
        /// After Sales Complete logic moved here
        /// </summary>
        public async void CustomerEditTrigger()
        {
            // Passes the current cart's customer, cast to Customer, to the edit flow.
            Model.CustomerEditClick(Model.CartSegment.Customer as Customer);
        }

        public async void ClearSearchText()
        {
            // Does nothing when there is no search view model.
            if (Model?.SearchViewModel != null) { Model.SearchViewModel.ClearSerachText(); }
        }

        /// <summary>
        /// Decides whether printing should follow a sale. It starts at true and turns false for any
        /// cart type other than Invoice or Exchange, and for a null export item.
        /// </summary>
        private bool PrinterConfigValidation(ExtensionViewModel item, CartType cartType, SaveSalesViewModel model)
        {
            bool print = true;
            if (cartType != CartType.Invoice && cartType != CartType.Exchange)
            {
                print = false;
            }
            else if (item == null)
            {
                print = false;
            }
            else
            {
                // The profile and printer checks apply only when printing is local and a default
                // export exists; otherwise the result stays true.
                if (Extensions.IsLocalPrint(ConfigFileResolver.ConfigInfo.TargetPrinter) && (model?.ExportOptionViewModel?.AvailableTypes != null) && model.ExportOptionViewModel.AvailableTypes.Any() && !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo?.DefaultExport))
                {
                    // When printing selection is asked every time, both codes are left empty and
                    // the profile check below is skipped.
                    var CustomerProfileCode = AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime ? string.Empty : model.ExportOptionViewModel.GetProfileCode(cartType);
                    var ReturnProfileCode = AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime ? string.Empty : model.ExportOptionViewModel.GetProfileCode(CartType.Exchange);

                    // Otherwise both the given cart type's profile and the Exchange profile must
                    // be set. For example, invoice code "P1" with exchange code "0" gives false.
                    if (!AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime && ((string.IsNullOrEmpty(CustomerProfileCode) || CustomerProfileCode == "0") || (string.IsNullOrEmpty(ReturnProfileCode) || ReturnProfileCode == "0")))
                    {
                        print = false;
                    }
                    else if (item != null && item.CategoryName == "Printer" && (string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.Printer) || ConfigFileResolver.ConfigInfo.Printer == "None"))
                    {
                        // A "Printer" export also needs a configured printer that is neither empty
                        // nor "None".
                        print = false;
                    }
                }
            }
            return print;
        }

        public async void RecordPaymentSuccess()
        {
            // Forwards to the sales invoice selection view model.
            Model.SalesInvoiceViewModel.SalesInvoiceSelectionViewModel.RecordPaymentSuccess();
        }
        public async void NewSaleTask(bool triggerIncSyncAfterClear = false, bool clearCartWithoutAlert = false)
        {
            // Awaits the customization view model's new-sale task with the last two arguments
            // fixed to false.
            await Model.SalesCustmizationViewModel.NewSaleTask(triggerIncSyncAfterClear, clearCartWithoutAlert, false, false);
        }

        public void ShowSuccessToast(string message)
        {
            // Shown through the parent view model's common client bridge.
            this.Model.Model.CommonClientBridge.ShowSuccessToast(message);
        }

        public async void CollectionEntryToast(string message)
        {
            // Shown through the collection entry view model, which must exist when this is called.
            this.Model.CollectionEntryViewModel.ShowAlertToastMessage(message);
        }
        #endregion
    }
}
