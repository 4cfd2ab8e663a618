/*
 * Holds one shared coordinator for the point-of-sale client. It keeps the current sales, settings,
 * register, sync and snap-window view models, and routes the shell's visible content through
 * CommonClientBridge. CreateVerticalObj chooses the vertical and country objects and loads payment
 * data through SyncHelper.SyncEngine, so SyncHelper must be assigned first. CreateNewSalesModel
 * replaces the sales view model, and the SalesViewModel setter then refreshes menu instances and
 * the snap window. ExitValidations and ClearCartforSync decide whether the user may leave the
 * current sale, showing alerts or clearing the cart. PeriodicNotificationCallAsync polls a local
 * message table for new sales orders and opens a notification window.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using System.Windows.Controls;
using Evvevo.POS.Core.Domain.Models;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Payment.Helpers;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// The constructor is private and the only instance comes from the Lazy field, so every caller
    /// of Instance shares the same state: the sales model, the sync helper and the bridge.
    /// </summary>
    public sealed class MainViewModel : ViewModelBase
    {
        #region Globals

        private POSViewModel pos;
        private RegisterViewModel registerViewModel;
        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory uses its default thread-safe mode, so the
        /// constructor runs once, on the first read of Instance.
        /// </summary>
        private static readonly Lazy<MainViewModel> InstanceValue = new Lazy<MainViewModel>(() => new MainViewModel());

        /// <summary>
        /// Built on the first read of CloseCommand; later reads return the same command object.
        /// </summary>
        private ICommand closeCommand;
        private Visibility showPreview = Visibility.Collapsed;

        /// <summary>
        /// Its property setter raises no change notification, so bindings do not see updates made
        /// after they read it.
        /// </summary>
        private bool isSupportSO;

        private SettingsBasicViewModel settingsBasicViewModel;

        private SalesViewModel salesViewModel;

        /// <summary>
        /// Cache only: the bridge holds the real content, and the getter overwrites this field from
        /// the bridge on every read.
        /// </summary>
        private object content;

        private ISyncHelper syncHelper;
        private SnapWindowViewModel snapWindowViewModel;

        private string cartType;

        #endregion Globals

        #region Constructor

        public static MainViewModel Instance
        {
            get
            {
                return InstanceValue.Value;
            }
        }


        private MainViewModel()
        {
        }

        #endregion Constructor

        #region Properties

        public ICommonClientBridge CommonClientBridge { get; set; }

        public ViewModelBase BaseMainViewModel { get; set; }

        public ICommand CloseCommand
        {
            get { return closeCommand ?? (closeCommand = new RelayCommand(Exit, null)); }
        }

        public string UserName
        {
            // Falls back to "demo" only when the reporter user name is null; an empty string is
            // returned unchanged.
            get { return AppSettings.WebReporter.UserName ?? "demo"; }
        }

        public IVerticalSpecfications CurrentVertical { get; set; }

        public POSViewModel POS
        {
            get
            {
                return pos;
            }

            set
            {
                pos = value;
                OnPropertyChanged("POS");
            }
        }

        public Visibility ShowPreview
        {
            get
            {
                return showPreview;
            }

            set
            {
                showPreview = value;
                OnPropertyChanged("ShowPreview");
            }
        }

        public bool IsSupportSO
        {
            get
            {
                return isSupportSO;
            }

            set
            {
                // No OnPropertyChanged call here, unlike the neighbouring properties.
                isSupportSO = value;
            }
        }


        public string CartType
        {
            get
            {
                return cartType;
            }

            set
            {
                cartType = value;
                OnPropertyChanged("CartType");
            }
        }

        public object Content
        {
            get
            {
                // Reads through the bridge each time, so the value is null whenever
                // CommonClientBridge is unset, whatever was assigned earlier.
                content = CommonClientBridge?.Content;
                return content;
            }

            set
            {
                // With no bridge the assignment is dropped entirely: nothing is stored and no
                // notification is raised.
                if (CommonClientBridge != null)
                {
                    CommonClientBridge.Content = value;
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        public SalesViewModel SalesViewModel
        {
            get
            {
                return salesViewModel;
            }

            set
            {
                // The field is set before the two calls, so RefreshInstances and the snap window
                // see the new model; assigning null, as CreateNewSalesModel does, also runs both
                // calls.
                salesViewModel = value;
                AssignMenusDefaultInstances();
                SnapWindowContentChange();
                OnPropertyChanged("SalesViewModel");
            }
        }



        public SnapWindowViewModel SnapWindowViewModel
        {
            get
            {
                return snapWindowViewModel;
            }

            set
            {
                // Raises no change notification, so bound views are not told when the snap window
                // model is replaced.
                snapWindowViewModel = value;
            }
        }

        public SettingsBasicViewModel SettingsBasicViewModel
        {
            get
            {
                return settingsBasicViewModel;
            }

            set
            {
                settingsBasicViewModel = value;
                OnPropertyChanged("SettingsBasicViewModel");
            }
        }

        public ISyncHelper SyncHelper
        {
            get
            {
                return syncHelper;
            }

            set
            {
                syncHelper = value;
                // Also copies the helper into ClientHelper.SyncHelper, which
                // PeriodicNotificationCallAsync reads, so the helper should be assigned through
                // this setter to keep both references the same.
                ClientHelper.SyncHelper = value;
            }
        }

        public ISessionLibrary SessionLibrary
        {
            get
            {
                // Walks the settings, menu and library chain with null-conditional access, so it
                // yields null if any link is missing instead of throwing.
                return this.SettingsBasicViewModel?.MenuViewModel?.MenusLibraryInstance?.MenusLibraryAccess?.SessionLibrary;
            }

        }

        public bool ToggleButtonStatus
        {
            get;
            set;
        }

        public SyncProcessViewModel SyncProcessViewModel { get; set; }

        public RegisterViewModel RegisterViewModel
        {
            get { return registerViewModel; }
            set { registerViewModel = value; }
        }

        internal IRegisterLibraryAccess RegisterLibraryAccess
        {
            get
            {
                // RegisterViewModel is not null-checked here or in the two properties below, so
                // reading any of them before a register view model is assigned throws
                // NullReferenceException.
                return this.RegisterViewModel.RegisterLibraryAccess;
            }
        }

        internal CoreHelper.DataBase.Models.RegistrationData RegistrationData
        {
            get
            {
                return this.RegisterViewModel.RegisterLibraryInstance.RegisterLibInstanceViewModel.RegistrationData;
            }
        }

        internal IRegisterConfiguration RegisterConfiguration
        {
            get
            {
                return this.RegisterViewModel.RegisterLibraryInstance.RegisterLibraryAccess.RegisterConfiguration;
            }
        }

        #endregion Properties

        #region Public Functions



        /// <summary>
        /// Holds the current bill only when a sales model, its customization model and a cart all
        /// exist, the cart is an Invoice and no reprint view is active. Any failure is logged and
        /// shown to the user, not rethrown.
        /// </summary>
        public async Task SaveSalesData()
        {
            try
            {
                Log.Info("Executing SaveSalesData. If SAVE_CRASHED_BILLS tag not found in next line, bill is not saved.", MethodBase.GetCurrentMethod(), "");
                if (this.SalesViewModel != null &&
                    this.SalesViewModel.SalesCustomizationClientViewModel != null &&
                    this.SalesViewModel.CartSegment != null &&
                    this.SalesViewModel.CartSegment.CartType == Core.Domain.Models.CartType.Invoice &&
                    this.SalesViewModel.ReprintViewModel == null)
                {
                    //This bill will be saved only if app crashed
                    Log.Info("SAVE_CRASHED_BILLS :::::: Saving bills as app crash event found. ", MethodBase.GetCurrentMethod(), "");
                    // Saving is done by holding the bill, so a saved bill later shows up in the
                    // held-item count that ExitValidations and ClearCartforSync check.
                    await SalesViewModel.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.PerformHoldBill();
                }
            }
            catch (Exception e)
            {
                InternalException exception = ExceptionHandler.Exception(e, isToSync: true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ClientException.ShowError(exception);
            }
        }

        public void InitializeVerticalObjCreation()
        {
            //In IMS the goplus will send as verticalId
            //For IMS, only click & collect is needed for time being. If unwanted var is 28, then change it to 1 where we are using this verticalId
            int tempVerticalId = ConfigFileResolver.ConfigInfo.ProductCode == "914" ? 28 : 0;
            // The organization's vertical id wins; the product-code fallback is used only when the
            // configuration factory or organization is null, or when their vertical id has no
            // value.
            int verticalId = AppSettings.WebReporter.ConfigurationFactory?.Organization?.VerticalId ?? tempVerticalId;

            // CreateVerticalObject returns a task and .Result blocks the calling thread until it
            // finishes; a null task or a null operation result leaves CurrentVertical null.
            var operationResult = new VerticalCreatorAccess().CreateVerticalObject(verticalId, CancellationToken.None)?.Result;
            CurrentVertical = operationResult?.Result;
            // Mirrored into AppSettings so code that reads WebReporter gets the same vertical
            // object as this view model.
            AppSettings.WebReporter.CurrentVertical = CurrentVertical;
        }

        public void InititalCountryObject()
        {
            ICountrySpecific objCountrySpecific;
            // Only the exact name "FIJI" selects the Fiji object; any other name, a different
            // casing, or a null organization gives CommonCountries.
            switch (AppSettings.WebReporter.ConfigurationFactory?.Organization?.CountryName)
            {
                case "FIJI": objCountrySpecific = new FijiSpecific(); break;
                default: objCountrySpecific = new CommonCountries(); break;
            }

            AppSettings.WebReporter.CountrySpecific = objCountrySpecific;
        }

        /// <summary>
        /// Order matters: vertical and country objects are set first, then the four payment lookups
        /// use SyncHelper.SyncEngine, which throws NullReferenceException if SyncHelper is still
        /// unset.
        /// </summary>
        public void CreateVerticalObj()
        {
            InitializeVerticalObjCreation();
            InititalCountryObject();

            PaymentHelper.GetActivePayments(SyncHelper.SyncEngine);
            PaymentHelper.GetPaymentTypes(SyncHelper.SyncEngine);
            PaymentHelper.GetAddonSaaSConfig(SyncHelper.SyncEngine);
            PaymentHelper.GetCouponMasters(SyncHelper.SyncEngine);
        }

        public object GetView(object view = null)
        {
            // CommonClientBridge is not null-checked, so this throws when no bridge has been
            // assigned.
            return CommonClientBridge.GetView(view);
        }

        public void Exit()
        {
            // Closes the main SQLite connection before the window closes; the close is skipped if
            // the helper, engine or connection is null.
            if (SyncHelper?.SyncEngine?.SQLiteConnection != null)
            {
                SyncHelper.SyncEngine.SQLiteConnection.Close();
            }

            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// ExitValidations
        /// </summary>
        /// <param name="considerBlurEffect">considerBlurEffect</param>
        /// <param name="ignoreBillViewCase">ignoreBillViewCase</param>
        /// <param name="ignoreHoldCase">ignoreHoldCase</param>
        /// <param name="isSync">isSync</param>
        /// <param name="considerPaymentValidations">considerPaymentValidations</param>
        /// <returns>Isexit</returns>
        public bool ExitValidations(bool ignoreBillViewCase = false, bool ignoreHoldCase = false, bool isSync = false, bool considerPaymentValidations = false, bool considerBlurEffect = false, bool isFullSync = false)
        {
            //Mitigation for noREcords alert during Otor upgrades when PO is in the Reprint screen
            if (SalesViewModel.ReprintViewModel?.Content != null)
            {
                return true;
            }
            // Isexit is true when the caller may leave the screen; each blocking branch below sets
            // it to false or returns early. An active reprint view, checked above, returns true
            // before any other test.
            bool Isexit = true;

            // In payment mode only the payment page is checked: if the page is not showing or
            // nothing has been paid, the method falls through to return true without looking at
            // the cart, held bills or customer.
            if (considerPaymentValidations)
            {
                // PaymentViewModel and PaymentLibViewModel are not null-checked on this path,
                // unlike in the branch below.
                if (SalesViewModel.PaymentViewModel.PaymentLibViewModel.IsPaymentPage && SalesViewModel.PaymentViewModel.PaymentLibViewModel.TotalPaidAmt > 0)
                {
                    // A voucher among the split payments always blocks leaving: the
                    // processed-payment alert is shown and false is returned.
                    if (SalesViewModel.PaymentViewModel.PaymentLibViewModel.SplitPayments != null && SalesViewModel.PaymentViewModel.PaymentLibViewModel.SplitPayments.Any(i => i.PaymentCatagory == PaymentCatagory.VOUCHER))
                    {
                        AlertHelper.ProcessedPaymentAlert(false);
                        return false;
                    }
                    else
                    {
                        //Warn the user to redo the payments as it will be removed
                        DialogResult alertResult = AlertHelper.RemoveRecorderdPaymentsAlert();
                        // Only an explicit Yes lets the caller continue and drop the recorded
                        // payments; any other answer keeps the user on the payment page.
                        if (alertResult == DialogResult.Yes)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // An open integrated QR payment loading window blocks leaving, and no alert is
                // shown.
                if (SalesViewModel?.PaymentViewModel?.PaymentLibViewModel?.IntegratedPaymentQRViewModel?.ShowLoadingWindowObj != null)
                {
                    Isexit = false;
                }
                else if (SalesViewModel.IsProductAvailable && !ignoreBillViewCase && !SalesViewModel.CartSegment.IsPrintScreen && !SalesViewModel.CartSegment.IsSaveSalesScreen)
                {
                    // A cart with products outside the print and save-sales screens always blocks;
                    // the branches below decide which message or clearing flow the user sees.
                    Isexit = false;

                    // While editing a bill or order, only an info message is shown; the cart is
                    // never cleared from here.
                    if (SalesViewModel.CartSegment.IsBillEdit || SalesViewModel.CartSegment.IsOrderEdit)
                    {
                        AlertHelper.InfoMessageForSOEditScreen();
                    }
                    else
                    {
                        // For either sync kind the cart-clearing dialog is started and this method
                        // still returns false; any clearing happens inside ClearCartforSync's own
                        // flow.
                        if (isSync | isFullSync)
                        {
                            ClearCartforSync(considerBlurEffect, isFullSync);
                        }
                        else
                       if (SalesViewModel?.CartSegment.CartType == Core.Domain.Models.CartType.CollectionEntry && ignoreBillViewCase)
                        {
                            AlertHelper.CollectionEntryInfoMessageToClearCartAndProceed(considerBlurEffect);
                        }
                        else
                        {
                            // Only a No answer clears the cart and returns true (see below); any
                            // other answer leaves Isexit false.
                            DialogResult resultAlert = AlertHelper.InfoMessageToClearCartAndProceed(considerBlurEffect);
                            if (resultAlert == DialogResult.No)
                            {
                                // After Clear and proceed (No), the cart is reset and the settings
                                // flyout is handled, and the caller may proceed. This is the only
                                // branch here that clears the cart and returns true.
                                SalesViewModel.SalesCustmizationViewModel.NewSaleTask(false);
                                SettingsBasicViewModel.FlyoutSetting();
                                return true;
                            }
                        }
                        //Added to set Selectall checkbox false in case if cart type is CollectionEntry
                        if (SalesViewModel?.CartSegment.CartType == Core.Domain.Models.CartType.CollectionEntry)
                        {
                            // Removes focus from the current view when a collection-entry cart
                            // blocks leaving.
                            this.SalesViewModel.BillGridViewModel.Model.Model.SalesToClientBridge.CurrentViewOnFocus(false);
                        }
                    }
                }
                else if (SalesViewModel?.SalesCustmizationViewModel?.HoldItemCount != 0 && !ignoreHoldCase)
                {
                    // Reached with an empty cart but held bills: ClearCartforSync runs whether or
                    // not this is a sync, and leaving is blocked.
                    ClearCartforSync(considerBlurEffect);
                    Isexit = false;
                }
                else
                {
                    // An open invoice or sales order view lets the caller proceed at once,
                    // skipping the leftover customer, price level, discount and salesman checks
                    // below.
                    if (this.SalesViewModel.SalesInvoiceViewModel != null || this.SalesViewModel.SalesOrderViewModel != null)
                    {
                        return true;
                    }
                    //Mitigation to restrict moving to the next screen if the bulkorder sales to be started. In this case need to clear the cart and proceed.

                    if (CustomerValidaion(ignoreBillViewCase))
                    {
                        if (isSync)
                        {
                            ClearCartforSync(considerBlurEffect);
                        }
                        else
                        {
                            AlertHelper.RemoveCustomerMessage();
                        }

                        Isexit = false;
                    }
                    else if (this.SalesViewModel.CartSegment?.PriceLevelId > 0 && this.SalesViewModel.CartSegment?.PriceLevelId != AppSettings.WebReporter.ConfigurationFactory.DefaultPriceLevelId && ignoreBillViewCase == false)
                    {
                        if (isSync)
                        {
                            ClearCartforSync(considerBlurEffect);
                        }
                        else
                        {
                            AlertHelper.RemovePriceLevelMessage();
                        }

                        Isexit = false;
                    }
                    else if (this.SalesViewModel.BillDiscount != 0 && this.SalesViewModel.BillDiscount != AppSettings.WebReporter.ConfigurationFactory?.DefaultBillDiscount && ignoreBillViewCase == false)
                    {
                        if (isSync)
                        {
                            ClearCartforSync(considerBlurEffect);
                        }
                        else
                        {
                            AlertHelper.RemoveBillDiscountMessage();
                        }

                        Isexit = false;
                    }
                    else if (this.SalesViewModel.CartSegment?.SalesMan != null && ignoreBillViewCase == false)
                    {
                        if (isSync)
                        {
                            ClearCartforSync(considerBlurEffect);
                        }
                        else
                        {
                            AlertHelper.RemoveSalesManMessage();
                        }

                        Isexit = false;
                    }
                    else if (ignoreBillViewCase && SalesViewModel.CartSegment.CartType == Core.Domain.Models.CartType.CollectionEntry && !SalesViewModel.CartSegment.IsPrintScreen && !SalesViewModel.CartSegment.IsSaveSalesScreen)
                    {
                        AlertHelper.CollectionEntryInfoMessageToClearCartAndProceed(considerBlurEffect);
                        SalesViewModel.BillGridViewModel.Model.Model.SalesToClientBridge.CurrentViewOnFocus(false);
                        Isexit = false;
                    }
                }
            }

            return Isexit;
        }

        /// <summary>
        /// ClearCart
        /// </summary>
        public async Task ClearCartforSync(bool considerBlurEffect, bool isFullSync = false)
        {
            // Three cases are handled. Held bills and products in the cart get an info message
            // only. Held bills alone get a dialog where No recalls a bill. With no held bills, a
            // clear-and-sync dialog is shown where Yes starts a new sale.
            if (SalesViewModel.SalesCustmizationViewModel.HoldItemCount > 0 && SalesViewModel.IsProductAvailable)
            {
                AlertHelper.InfoMessageToClearCartAndHeldProceed(considerBlurEffect);
            }
            else if (SalesViewModel.SalesCustmizationViewModel.HoldItemCount > 0)
            {
                var result = AlertHelper.InfoMessageToClearHeldProceed(considerBlurEffect);
                if (result == DialogResult.No)
                {
                    // View invoices (No) recalls a bill rather than clearing it.
                    await SalesViewModel.SalesCustmizationViewModel.PerformRecallBill();
                }
            }
            else
            {
                DialogResult result;
                // The cart type is read before the await, so the focus check after the new sale
                // uses the type the cart had when the dialog was shown.
                var cartType = this.SalesViewModel.CartSegment.CartType;
                if (cartType == Core.Domain.Models.CartType.CollectionEntry)
                {
                    result = AlertHelper.CollectionEntryClearandSyncAlert(considerBlurEffect);
                }
                else
                {
                    result = AlertHelper.ClearandSyncAlert(considerBlurEffect);
                }

                if (result == DialogResult.Yes)
                {
                    // The first two arguments are fixed at true and false; isFullSync is passed
                    // through from the caller.
                    await SalesViewModel.SalesCustmizationViewModel.NewSaleTask(true, false, isFullSync);
                    if (cartType == Core.Domain.Models.CartType.CollectionEntry)
                    {
                        this.SalesViewModel?.CollectionEntryViewModel?.OnFocus();
                    }
                }
            }
        }

        /// <summary>
        /// Contains no await, so the returned task completes as soon as the chosen sync call
        /// returns. A full sync needs SettingsBasicViewModel.MenuViewModel, and an incremental sync
        /// needs SyncProcessViewModel, and neither is null-checked.
        /// </summary>
        public async Task ClearCartSyncFinal(bool isFullSync = false)
        {
            if (isFullSync)
            {
                this.SettingsBasicViewModel.MenuViewModel.ForceFullSync();
            }
            else
            {
                this.SyncProcessViewModel.IncrementalSync();
            }
        }

        /// <summary>
        /// Returns true when a customer left on the cart should block leaving. When the customer is
        /// mandatory and a default customer exists, only a different customer blocks. For example,
        /// with default Id 5, a cart customer with Id 5 gives false and Id 7 gives true.
        /// </summary>
        public bool CustomerValidaion(bool ignoreBillViewCase)
        {
            var returnValue = false;
            Customer defaultCustomerDetails = null;
            // The default customer is cast and stored inside the condition, so the first branch is
            // taken only when that cast succeeds and the cart has a customer.
            if (!ignoreBillViewCase && AppSettings.WebReporter.ConfigurationFactory != null
                && AppSettings.WebReporter.ConfigurationFactory.CustomerMandatory
                && AppSettings.WebReporter.DefaultCustomerDetails != null
                && (defaultCustomerDetails = AppSettings.WebReporter.DefaultCustomerDetails as Customer) != null
                && this.SalesViewModel?.CartSegment?.Customer != null)
            {
                returnValue = (this.SalesViewModel.CartSegment?.Customer as Customer).Id != defaultCustomerDetails.Id;
            }
            else if (this.SalesViewModel.CartSegment?.Customer != null && !ignoreBillViewCase && !this.SalesViewModel.IsSaveSalesView)
            {
                returnValue = true;
            }

            return returnValue;
        }

        public void AssignMenusDefaultInstances()
        {
            // A no-op when any link of the settings and menu chain is null; it runs from the
            // SalesViewModel setter on every assignment.
            this.SettingsBasicViewModel?.MenuViewModel?.MenusLibraryInstance?.MenusLibraryAccess?.RefreshInstances();
        }

        /// <summary>
        /// Create New Sales Model to reset sales values
        /// </summary>
        /// <returns></returns>
        public void CreateNewSalesModel(bool isLoginCreation = false
            , Core.Domain.Models.CartType cartType = Core.Domain.Models.CartType.Invoice
            , bool isBulkOrderSales = false
            , bool isReceipts = false)
        {
            Log.Info("CreateNewSalesModel starts ---", MethodBase.GetCurrentMethod(), "");
            // The refresh flag is cleared before the refresh, so configuration and client helper
            // are reloaded once per request and never during login creation.
            if (!isLoginCreation && AppSettings.WebReporter.ShouldRefreshDataBeforeSale)
            {
                AppSettings.WebReporter.ShouldRefreshDataBeforeSale = false;
                SyncProcessViewModel?.SetConfigurationFactory();
                SyncProcessViewModel?.AssignClientHelper(CancellationToken.None);
            }

            // The old model is cleaned up and disposed before it is replaced; setting null first
            // runs the setter's menu and snap refresh once with null and again with the new model.
            this.SalesViewModel?.Cleanup();
            this.SalesViewModel?.Dispose();

            this.SalesViewModel = null;
            // The receipt flag passed to the new model is true when either isReceipts is set or
            // the cart type is Receipt.
            this.SalesViewModel = new SalesViewModel(this, isLoginCreation, cartType, isBulkOrderSales, isReceipts || cartType == Core.Domain.Models.CartType.Receipt);
            // Assigned after the setter has run, so the menu refresh and snap window update
            // triggered by the setter happen before this selection model exists.
            this.SalesViewModel.SaleSelectionViewModel = new SaleSelectionViewModel(this.SalesViewModel);
            // The bridge is told only after the new model is complete; CommonClientBridge is not
            // null-checked here.
            this.CommonClientBridge.NewSalesModelCreation();
            Log.Info("CreateNewSalesModel ends ---", MethodBase.GetCurrentMethod(), "");
        }

        /// <summary>
        /// Assign new content. This will merge the old OVIs with the new one. Use this property to merge OVIs
        /// </summary>
        /// <param name="contenObj">contenObj</param>
        public void AssignNewContent(object contenObj)
        {
            if (this.SalesViewModel != null)
            {
                // Payment values are reset before the content swap; PaymentViewModel is not
                // null-checked once a sales model exists.
                this.SalesViewModel.PaymentViewModel.PaymentLibViewModel.ResetValuesWhileBacktoSale();
            }
            // The Content setter raises a notification on each assignment, so listeners briefly
            // see null before the new content is set.
            Content = null;
            Content = contenObj;
        }

        /// <summary>
        /// SnapWindowContentChange
        /// </summary>
        private void SnapWindowContentChange()
        {
            if (this.SnapWindowViewModel?.SnapViewModel != null)
            {
                // Passes this coordinator so the snap view can read the new sales model.
                this.SnapWindowViewModel?.SnapViewModel.ContenChange(this);
            }
        }

        #endregion Public Functions


        /// <summary>
        /// this method is used to call the service at the given interval and check that an order has been received.
        /// if order is there then system goes to the sales order screen. 
        /// </summary>
        /// <param name="interval">inital value</param>
        /// <param name="cancellationToken">to end this thread </param>
        /// <returns></returns>
        public async Task PeriodicNotificationCallAsync(TimeSpan interval, CancellationToken cancellationToken)
        {
            // Loops until the token is cancelled; the only exit is the cancellation or other
            // exception raised by the awaited calls, most often Task.Delay at the end of an
            // iteration.
            while (true)
            {

                // Runs once per sales model: the first poll creates the order view model and loads
                // the orders that have Status "Ordered", so it runs again after
                // CreateNewSalesModel replaces the sales model.
                if (SalesViewModel != null && SalesViewModel.SalesOrderViewModel == null)
                {
                    SalesViewModel.SalesOrderViewModel = new SalesOrderViewModel(SalesViewModel);
                    var result = await new SalesOrderCommonRepoAccess().GetSalesOrderStatusSearchResultAsync(string.Empty, SyncHelper.SyncEngine, string.Empty, cancellationToken, true);
                    SalesViewModel.SalesOrderViewModel.ListOfNewOrders.AddRange(result.Result.Where(a => a.Status == "Ordered"));
                }

                if (SalesViewModel?.SalesOrderViewModel != null)
                {
                    //to createthe scheduler database if not available 
                    if (ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection == null)
                    {
                        await ClientHelper.SyncHelper.SyncEngine.CreateMessageDBInstanceAsync();
                    }

                    if (ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection != null)
                    {

                        // getting latest record
                        var value = ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection.Table<ServiceMessage>().FirstOrDefault();

                        // The conditional operator binds last. After the notification window was
                        // closed, only a stored "Ordered" message triggers; otherwise orders
                        // already in ListOfNewOrders also trigger. For example, with the close
                        // flag set, no message and two listed orders, nothing happens.
                        if (SalesViewModel.SalesOrderViewModel.IsCloseWindowEvent ? value?.Status == "Ordered" : value?.Status == "Ordered" || SalesViewModel.SalesOrderViewModel.ListOfNewOrders.Count > 0)
                        {

                            if (value != null)
                            {
                                // The full order is fetched by the message's id, and it becomes
                                // NewSalesOrder only if it is still "Ordered"; the property goes
                                // through null before holding the fetched order.
                                var salesOrderCommon = (SalesOrderCommon)(await SalesViewModel.SalesOrderViewModel.SalesOrderSelectionBasedOnId(new SalesOrderCommon() { Id = value.OrderId }, cancellationToken)).Result;

                                if (salesOrderCommon.Status == "Ordered")
                                {
                                    SalesViewModel.SalesOrderViewModel.NewSalesOrder =  null;
                                    SalesViewModel.SalesOrderViewModel.NewSalesOrder = salesOrderCommon;
                                }
                                //remove the processed message, later ones are handled on the next polls
                                ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection.Execute("DELETE from ServiceMessage WHERE OrderId = ?", value.OrderId);
                            }
                            else
                            {

                                // With no stored message but listed orders pending, the first
                                // listed order is selected, but only while no notification window
                                // is open.
                                if (!SalesViewModel.SalesOrderViewModel.IsNotificationWindowOpen)
                                {
                                    // selecting first record after reconnect if we move to the sale 
                                    SalesViewModel.SalesOrderViewModel.NewSalesOrder =  null;
                                    SalesViewModel.SalesOrderViewModel.NewSalesOrder = SalesViewModel.SalesOrderViewModel.ListOfNewOrders.FirstOrDefault();
                                }
                            }

                            //for showing notification message
                            //below SalesOrderView is the sales order fulfillment screen the unique screen name. always use type bcz we have more than onw SalesOrderView's
                            if (!SalesViewModel.SalesOrderViewModel.IsNotificationWindowOpen && !(Content is Platform.CommonClient.View.SalesOrderView))
                            {
                                SalesViewModel.SalesOrderViewModel.IsNotificationWindowOpen = true;
                                SalesViewModel.SalesOrderViewModel.IsCloseWindowEvent = false;
                                var newOrderReceived = new Platform.CommonClient.View.SalesOrderReceivedView(SalesViewModel.SalesOrderViewModel);
                                var notification = ShowWindowHelper.ShowLoadingWindow(string.Empty, null, false, newOrderReceived,shouldHideShell:true);
                                // The window handle is kept on the order view model for later use.
                                SalesViewModel.SalesOrderViewModel.NotificationUI = notification;
                            }
                        }
                    }

                }
                // Waits the given interval between polls; cancelling the token ends the wait with
                // an exception that leaves the loop.
                await Task.Delay(interval, cancellationToken);
            }
        }
    }
}
