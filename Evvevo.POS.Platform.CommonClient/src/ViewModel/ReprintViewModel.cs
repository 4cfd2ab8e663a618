/*
 * Runs the screen that lists past sales, sales orders, sales returns and receipts, and opens one
 * of them for reprint. The selected mode sets which mode view ReprintViewChangesAction builds and
 * which loader runs. Each loader queues a repository query through ExecuteAsync. Its success
 * handler then fills SalesItems and sets Content and ReprintModeContent to a list or an
 * empty-state view. Picking a row by click, by the SelectedSale setter or by Enter leads to Sale,
 * which sets the shared IsBindItemRunning guard on BillGridViewModel. ReprintSelectionBasedOnId
 * then reloads the full record, and ReprintSelectionAction sets the cart type and passes the
 * record to a mode-specific selection view model. ClearReprintScreen and ToCreateNewSales replace
 * the parent's SalesViewModel and repoint Model at the new one.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using CommonClient.Helpers;
    using CommonClient.View;
    using Core.Common;
    using Core.Domain;
    using Core.Domain.Models;
    using Core.Exceptions;
    using Core.Helpers;
    using Core.Settings;
    using CoreHelper.DataBase.Models;
    using DomainHelper.DataEngine.DataAccess;
    using DomainHelper.BusinessEngine.DataAccess;
    using WPF.Shared.Helpers;
    using WPF.Shared.ViewModel;
    using CreditInfo = CoreHelper.HelperModels.CreditInfo;
    using Customer = CoreHelper.DataBase.Models.Customer;
    using LoyaltyPoint = CoreHelper.HelperModels.LoyaltyPoint;
    using Product = CoreHelper.DataBase.Models.Product;
    using Core.Properties;
    using BusinessAccess;
    using BusinessEngine.DataAccess;
    using DataAccess.BusinessAccess;
    using DataAccess.DBAccess.DataAccess;
    using Receipt = BusinessAccess.Receipt;
    using Sale = CoreHelper.DataBase.Models.Sale;
    using SalesMan = CoreHelper.DataBase.Models.SalesMan;
    using SalesOrderAccess = BusinessAccess.SalesOrderAccess;
    using SalesReturns = BusinessAccess.SalesReturns;
    using SkuDetail = CoreHelper.DataBase.Models.SkuDetail;

    /// <summary>
    /// Model is the sales screen view model this screen works on, and Model.Model is its parent.
    /// This class calls content switching, IsBusy, CreateNewSalesModel and the sync engine on that
    /// parent, so both levels must be set before any loader or selection runs.
    /// </summary>
    public class ReprintViewModel : ViewModelBase<SalesViewModel>
    {
        /// <summary>
        /// The full close command
        /// </summary>
        private ICommand fullCloseCommand;

        /// <summary>
        /// The content
        /// </summary>
        private object content;

        /// <summary>
        /// The sale click command
        /// </summary>
        private ICommand saleClickCommand;

        /// <summary>
        /// The sales items
        /// </summary>
        private IEnumerable salesItems;

        /// <summary>
        /// The current transaction type. It decides which view ReprintViewChangesAction builds,
        /// which loader ReprintModeAction runs and which branch ReprintSelectionBasedOnId and
        /// ReprintSelectionAction take. The constructor starts it at SaleReturn.
        /// </summary>
        private ReprintMode selectedReprintMode;

        /// <summary>
        /// The current third-party search option. Its setter also switches the search watermark and
        /// the visibility of the invoice-number column.
        /// </summary>
        private ThirdPartyReprintSearchItem selectedThirdPartReprintMode;

        /// <summary>
        /// The reprint type command
        /// </summary>
        private ICommand reprintModeCommand;

        /// <summary>
        /// The reprint content
        /// </summary>
        private object reprintContent;

        /// <summary>
        /// The show virtual keypad
        /// </summary>
        private bool showVirtualKeypad;

        /// <summary>
        /// The is Call from Reprint
        /// </summary>
        private Visibility isReprintBasedOnTransaction;

        /// <summary>
        /// The show virtual keypad visibility
        /// </summary>
        private Visibility showVirtualKeypadVisibility;

        /// <summary>
        /// The back button width
        /// </summary>
        private double backButtonWidth;

        /// <summary>
        /// The reprint search water mark
        /// </summary>
        private string reprintSearchWaterMark;

        /// <summary>
        /// Collapsed when searching by order number and Visible for any other option, as set by the
        /// SelectedThirdPartReprintMode setter.
        /// </summary>
        private Visibility showInVoiceNumberWithSO;

        /// <summary>
        /// The key pad enable command
        /// </summary>
        private ICommand keyPadEnableCommand;

        /// <summary>
        /// Starts Collapsed, so no toast shows until ShowToastMsg is set.
        /// </summary>
        private Visibility showToastMsg = Visibility.Collapsed;

        /// <summary>
        /// The toast message
        /// </summary>
        private string toastMessage;

        /// <summary>
        /// Options for the third-party search combo. The constructor fills it once from
        /// ReprintModeSettings.ThirdPartyReprintSearchValues.
        /// </summary>
        private ObservableCollection<ThirdPartyReprintSearchItem> thirdPartyRepintSearch;

        /// <summary>
        /// The selected sale
        /// </summary>
        private Sale selectedSale;

        /// <summary>
        /// Set from the isCallfromCancel argument of SalesSyncAlone. SalesSuccessFinal reads it,
        /// refreshes the sales screen and clears it, so one cancel leads to one refresh.
        /// </summary>
        private bool isCallfromBillCancel = false;

        /// <summary>
        /// The key pressed
        /// </summary>
        private Key keyPressed;

        /// <summary>
        /// The modifiers
        /// </summary>
        private ModifierKeys modifiers;

        /// <summary>
        /// Created on the first read of EnterClickCommand and reused after that.
        /// </summary>
        private ICommand enterClickCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReprintViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="cartType">Type of the cart.</param>
        /// <param name="menu">The menu.</param>
        public ReprintViewModel(SalesViewModel model, CartType cartType = CartType.Invoice, AppSettings.MenuList menu = AppSettings.MenuList.RePrint)
            : base(model)
        {
            // Starts from every configured mode, and the filters below only remove entries. Each
            // Where wraps the query before it, so ReprintModes stays a deferred query over
            // ReprintModeSettings.Values and is evaluated again on each enumeration.
            ReprintModes = ReprintModeSettings.Values;
            // SaleOrder is dropped when either the base product or the app type reports no sales
            // order option. A null settings object does not count as reporting no option.
            if ((AppSettings.WebReporter.CurrentBaseProduct != null && !AppSettings.WebReporter.CurrentBaseProduct.HasSalesOrderOption) ||
                (AppSettings.WebReporter.AppType != null && !AppSettings.WebReporter.AppType.HasSalesOrderOption))
            {
                ReprintModes = ReprintModes.Where(i => i != ReprintMode.SaleOrder);
            }

            // && binds tighter than ||, so this reads as (app type lacks returns) or (base product
            // lacks returns). Either one alone removes SaleReturn.
            if (AppSettings.WebReporter.AppType != null && !AppSettings.WebReporter.AppType.HasSalesReturnOption ||
                (AppSettings.WebReporter.CurrentBaseProduct != null && !AppSettings.WebReporter.CurrentBaseProduct.HasSalesReturn))
            {
                ReprintModes = ReprintModes.Where(i => i != ReprintMode.SaleReturn);
            }

            // Unlike the filters above, Receipts is removed only when all four conditions hold:
            // both objects exist, the configuration disallows receipts and the base product also
            // lacks the option. If either one permits receipts, the mode stays.
            if (AppSettings.WebReporter.ConfigurationFactory != null && !AppSettings.WebReporter.ConfigurationFactory.AllowReceiptOption && AppSettings.WebReporter.CurrentBaseProduct != null && !AppSettings.WebReporter.CurrentBaseProduct.HasReceiptOption)
            {
                ReprintModes = ReprintModes.Where(i => i != ReprintMode.Receipts);
            }

            #region Handing Combo ony for SalesAsSalesOrder
            // Sale and SaleOrder are removed here whatever the settings say, so the mode list
            // built by this constructor never offers them.
            ReprintModes = ReprintModes.Where(i => i != ReprintMode.Sale && i != ReprintMode.SaleOrder);
            #endregion

            // Created before any loader can run: SalesSyncAlone queries through
            // SaleRepositryAccess, and ReprintSelectionBasedOnId uses it for live sale fetches.
            this.SaleRepositryAccess = new SaleRepositryAccess();
            this.SalesOrderCommonAccess = new SalesOrderCommonAccess();
            // SaleReturn is the starting mode. Setting the property only stores it and raises the
            // change notification, so ReprintViewChangesAction must follow to build the
            // SalesReturnMode view.
            this.SelectedReprintMode = ReprintMode.SaleReturn;
            this.ReprintViewChangesAction();
            // The cart type is captured before the assignment below sets it to the cartType argument.
            // ClearReprintScreen later rebuilds the sales model with this captured value, so this
            // line must stay ahead of the overwrite.
            this.MainCartType = this.Model?.CartSegment?.CartType ?? CartType.Invoice;
            // AppType is read here and below without a null check, so the constructor needs it to
            // be set.
            this.BackButtonWidth = AppSettings.WebReporter.AppType.ShowBackButton ? 40 : 0;
            // With no cart segment nothing is overwritten, and MainCartType has already fallen
            // back to Invoice.
            if (this.Model.CartSegment != null)
            {
                this.Model.CartSegment.CartType = cartType;
            }

            // The search view model must exist before SelectedThirdPartReprintMode is set below,
            // because that setter calls ReprintSearchViewModel.Focus().
            this.ReprintSearchViewModel = new ReprintSearchViewModel(this);
            this.HeaderContent = Resources.Transactions;
            this.IsReprintBasedOnTransaction = Visibility.Visible;
            // The mode selector is hidden when the app type turns the feature off, or turns it on
            // but every mode was filtered out above. Example: the feature is on, and both
            // SaleReturn and Receipts were removed by their settings; Any() is false, so the
            // selector collapses.
            if ((AppSettings.WebReporter.AppType.IsReprintBasedOnTransaction && !ReprintModes.Any()) || AppSettings.WebReporter.AppType.IsReprintBasedOnTransaction == false)
            {
                this.IsReprintBasedOnTransaction = Visibility.Collapsed;
            }

            this.ThirdPartyRepintSearch = new ObservableCollection<ThirdPartyReprintSearchItem>();
            foreach (var item in ReprintModeSettings.ThirdPartyReprintSearchValues)
            {
                // Name keeps the enum value, which the SelectedThirdPartReprintMode setter
                // compares with OrderNumber. Description holds the resource text shown to the
                // user.
                this.ThirdPartyRepintSearch.Add(new ThirdPartyReprintSearchItem { Name = item, Description = EnumHelper.GetResourceDescription(item) });
            }

            // Choosing the first entry runs the setter, which sets the watermark and invoice
            // column for that entry. The next assignment then overwrites the watermark.
            this.SelectedThirdPartReprintMode = this.ThirdPartyRepintSearch?.FirstOrDefault();
            // The prefix depends on SalesActAsOrder, and the text ends with the key bound to the
            // "search" shortcut in square brackets.
            this.ReprintSearchWaterMark = (AppSettings.WebReporter.AppType.SalesActAsOrder ? Resources.Reprint_SearchBy_OrderNo : Resources.Type_here_to_search) + " [" + ShortcutBindings.GetKey(this.Model.Model.SyncHelper.SyncEngine, "search") + "]";
            // Set once here. ScrollViewerLeftMargin raises no change notification itself, so a
            // later call would not reach a view that is already bound.
            this.SetScrollViewerMargin();
        }

        /// <summary>
        /// Gets or sets the header content.
        /// </summary>
        /// <value>
        /// The header content.
        /// </value>
        public string HeaderContent { get; set; }

        /// <summary>
        /// Gets or sets the scroll viewer left margin.
        /// </summary>
        /// <value>
        /// The scroll viewer left margin.
        /// </value>
        public Thickness ScrollViewerLeftMargin { get; set; }

        /// <summary>
        /// Gets or sets the show toast MSG.
        /// </summary>
        /// <value>
        /// The show toast MSG.
        /// </value>
        public Visibility ShowToastMsg
        {
            get
            {
                return this.showToastMsg;
            }

            set
            {
                this.showToastMsg = value;
                this.OnPropertyChanged("ShowToastMsg");
            }
        }

        /// <summary>
        /// Gets or sets the toast message.
        /// </summary>
        /// <value>
        /// The toast message.
        /// </value>
        public string ToastMessage
        {
            get
            {
                return this.toastMessage;
            }

            set
            {
                this.toastMessage = value;
                this.OnPropertyChanged("ToastMessage");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the transaction based reprint selection.
        /// </summary>
        /// <value>
        /// The visibility of the transaction based reprint selection.
        /// </value>
        public Visibility IsReprintBasedOnTransaction
        {
            get
            {
                return this.isReprintBasedOnTransaction;
            }

            set
            {
                this.isReprintBasedOnTransaction = value;
                this.OnPropertyChanged("IsReprintBasedOnTransaction");
            }
        }

        /// <summary>
        /// Gets or sets the sale repository access.
        /// </summary>
        /// <value>
        /// The sale repository access.
        /// </value>
        public SaleRepositryAccess SaleRepositryAccess { get; set; }

        public SalesOrderCommonAccess SalesOrderCommonAccess { get; set; }

        /// <summary>
        /// Gets or sets the reprint search view model.
        /// </summary>
        /// <value>
        /// The reprint search view model.
        /// </value>
        public ReprintSearchViewModel ReprintSearchViewModel { get; set; }

        /// <summary>
        /// Gets or sets the reprint common sales order selection view model.
        /// </summary>
        /// <value>
        /// The reprint common sales order selection view model.
        /// </value>
        public ReprintSOCommonSelectionViewModel ReprintSOCommonSelectionViewModel { get; set; }

        /// <summary>
        /// Gets or sets the type of the main cart.
        /// </summary>
        /// <value>
        /// The type of the main cart.
        /// </value>
        public CartType MainCartType { get; set; }

        /// <summary>
        /// Gets or sets the reprint selection model.
        /// </summary>
        /// <value>
        /// The reprint selection model.
        /// </value>
        public ReprintSelectionViewModel ReprintSelectionModel { get; set; }

        /// <summary>
        /// Gets the control visibility
        /// </summary>
        public Visibility IsVirtualKeyBoardRequired => this.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.InBuiltKeyBoardRequired.ToVisibility();

        /// <summary>
        /// Gets the enter click command.
        /// </summary>
        /// <value>
        /// The enter click command.
        /// </value>
        public ICommand EnterClickCommand
        {
            get
            {
                return this.enterClickCommand ?? (this.enterClickCommand = new RelayCommand(this.ExecuteEnterCommand));
            }
        }

        /// <summary>
        /// Gets or sets the reprint search water mark.
        /// </summary>
        /// <value>
        /// The reprint search water mark.
        /// </value>
        public string ReprintSearchWaterMark
        {
            get
            {
                return this.reprintSearchWaterMark;
            }

            set
            {
                this.reprintSearchWaterMark = value;
                this.OnPropertyChanged("ReprintSearchWaterMark");
            }
        }

        /// <summary>
        /// Gets or sets the show in voice number with so.
        /// </summary>
        /// <value>
        /// The show in voice number with so.
        /// </value>
        public Visibility ShowInVoiceNumberWithSO
        {
            get
            {
                return this.showInVoiceNumberWithSO;
            }

            set
            {
                this.showInVoiceNumberWithSO = value;
                this.OnPropertyChanged("ShowInVoiceNumberWithSO");
            }
        }

        public ReprintMode SelectedReprintMode
        {
            get
            {
                return this.selectedReprintMode;
            }

            // The setter only stores the value and notifies. Callers such as ReprintModeAction
            // rebuild the mode view and reload the list themselves.
            set
            {
                this.selectedReprintMode = value;
                this.OnPropertyChanged("SelectedReprintMode");
            }
        }

        public ThirdPartyReprintSearchItem SelectedThirdPartReprintMode
        {
            get
            {
                return this.selectedThirdPartReprintMode;
            }

            // Expects a non-null item, since value.Name is read first. Only the OrderNumber option
            // gets the order-number watermark and hides the invoice column; every other option
            // gets the invoice watermark and shows the column. Both paths put focus back in the
            // search box.
            set
            {
                this.selectedThirdPartReprintMode = value;
                if (value.Name == ThirdPartyReprintSearch.OrderNumber)
                {
                    this.ReprintSearchWaterMark = Resources.Reprint_SearchBy_OrderNo;
                    this.ShowInVoiceNumberWithSO = Visibility.Collapsed;
                    this.ReprintSearchViewModel.Focus();
                }
                else
                {
                    this.ReprintSearchWaterMark = Resources.Reprint_SearchBy_InvoiceNo;
                    this.ShowInVoiceNumberWithSO = Visibility.Visible;
                    this.ReprintSearchViewModel.Focus();
                }
                this.OnPropertyChanged("SelectedThirdPartReprintMode");
            }
        }

        /// <summary>
        /// Gets or sets the reprint content.
        /// </summary>
        /// <value>
        /// The reprint content.
        /// </value>
        public object ReprintModeContent
        {
            get
            {
                return this.reprintContent;
            }

            set
            {
                this.reprintContent = value;
                this.OnPropertyChanged("ReprintModeContent");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show virtual keypad].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show virtual keypad]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowVirtualKeypad
        {
            get
            {
                return this.showVirtualKeypad;
            }

            set
            {
                this.showVirtualKeypad = value;
                this.OnPropertyChanged("ShowVirtualKeypad");
            }
        }

        /// <summary>
        /// Gets or sets the show virtual keypad visibility.
        /// </summary>
        /// <value>
        /// The show virtual keypad visibility.
        /// </value>
        public Visibility ShowVirtualKeypadVisibility
        {
            get
            {
                return this.showVirtualKeypadVisibility;
            }

            set
            {
                this.showVirtualKeypadVisibility = value;
                this.OnPropertyChanged("ShowVirtualKeypadVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the width of the back button.
        /// </summary>
        /// <value>
        /// The width of the back button.
        /// </value>
        public double BackButtonWidth
        {
            get
            {
                return this.backButtonWidth;
            }

            set
            {
                this.backButtonWidth = value;
                this.OnPropertyChanged("BackButtonWidth");
            }
        }

        /// <summary>
        /// Gets or sets the reprint modes.
        /// </summary>
        /// <value>
        /// The reprint modes.
        /// </value>
        public IEnumerable<ReprintMode> ReprintModes { get; set; }

        /// <summary>
        /// Gets or sets the third party repint search.
        /// </summary>
        /// <value>
        /// The third party repint search.
        /// </value>
        public ObservableCollection<ThirdPartyReprintSearchItem> ThirdPartyRepintSearch
        {
            get
            {
                return this.thirdPartyRepintSearch;
            }

            set
            {
                this.thirdPartyRepintSearch = value;
            }
        }

        /// <summary>
        /// Gets the full close command.
        /// </summary>
        /// <value>
        /// The full close command.
        /// </value>
        public ICommand FullCloseCommand
        {
            get
            {
                return this.fullCloseCommand ?? (this.fullCloseCommand = new RelayCommand(this.RedirectMainPage));
            }
        }

        /// <summary>
        /// Gets the sale selected command.
        /// </summary>
        /// <value>
        /// The sale selected command.
        /// </value>
        public ICommand SaleClickCommand
        {
            get
            {
                return this.saleClickCommand ?? (this.saleClickCommand = new RelayCommand<object>(this.Sale));
            }
        }

        /// <summary>
        /// Gets the type of the reprint.
        /// </summary>
        /// <value>
        /// The type of the reprint.
        /// </value>
        public ICommand ReprintModeCommand
        {
            get
            {
                return this.reprintModeCommand ?? (this.reprintModeCommand = new RelayCommand(this.ReprintModeAction));
            }
        }

        /// <summary>
        /// Gets the key pad enable command.
        /// </summary>
        /// <value>
        /// The key pad enable command.
        /// </value>
        public ICommand KeyPadEnableCommand
        {
            get
            {
                return this.keyPadEnableCommand ?? (this.keyPadEnableCommand = new RelayCommand(this.EnableVirtualKeyBoard));
            }
        }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public object Content
        {
            get
            {
                return this.content;
            }

            set
            {
                // A notification fires only for a different reference. Every handler in this class
                // assigns a new view instance, so each of their assignments still notifies.
                if (this.content != value)
                {
                    this.content = value;
                    this.OnPropertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sales items.
        /// </summary>
        /// <value>
        /// The sales items.
        /// </value>
        public IEnumerable SalesItems
        {
            get
            {
                return this.salesItems;
            }

            set
            {
                this.salesItems = value;
                this.OnPropertyChanged("SalesItems");
            }
        }

        /// <summary>
        /// Gets or sets the manual bill.
        /// </summary>
        /// <value>
        /// The manual bill.
        /// </value>
        public string ManualBill { get; set; }

        /// <summary>
        /// Gets or sets the selected sale.
        /// </summary>
        /// <value>
        /// The selected sale.
        /// </value>
        public Sale SelectedSale
        {
            get
            {
                return this.selectedSale;
            }

            set
            {
                // Modifiers must be exactly Shift to skip this guard, so Ctrl+Shift does not
                // count. Otherwise, when the last key was Up or Down and the left mouse button is
                // not pressed, the new value is ignored and not even stored. Moving through the
                // list with the arrow keys therefore does not open each row, while a click or
                // Shift+arrow lets the selection through.
                if (this.Modifiers != ModifierKeys.Shift)
                {
                    if (Mouse.LeftButton != MouseButtonState.Pressed && (this.KeyPressed == Key.Down || this.KeyPressed == Key.Up))
                    {
                        return;
                    }
                }
                // Past the guard the value is stored and, if it is not null, opened through Sale.
                this.selectedSale = value;
                this.OnPropertyChanged("SelectedSale");
                if (value != null)
                {
                    // Sale assigns SelectedSale again, which calls this setter again. This does
                    // not loop, because Sale sets IsBindItemRunning before that assignment and
                    // returns at once while the flag is set.
                    this.Sale(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the key pressed.
        /// </summary>
        /// <value>
        /// The key pressed.
        /// </value>
        public Key KeyPressed
        {
            get
            {
                return this.keyPressed;
            }

            // Raises no change notification. Within this class the value is read only by the
            // SelectedSale setter.
            set
            {
                this.keyPressed = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the ctrl key.
        /// </summary>
        /// <value>
        /// The state of the ctrl key.
        /// </value>
        public ModifierKeys Modifiers
        {
            get
            {
                return this.modifiers;
            }

            // Read only by the SelectedSale setter, where an exact Shift lifts the arrow-key
            // guard.
            set
            {
                this.modifiers = value;
            }
        }

        /// <summary>
        /// Sets the scroll viewer margin.
        /// </summary>
        public void SetScrollViewerMargin()
        {
            // Both margins are looked up in application resources by key. The keys must exist,
            // because a missing key gives null and the cast to the Thickness struct would then
            // throw.
            if (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
            {
                this.ScrollViewerLeftMargin = (Thickness)System.Windows.Application.Current.Resources["RightFiveMargin"];
            }
            else
            {
                this.ScrollViewerLeftMargin = (Thickness)System.Windows.Application.Current.Resources["ZeroMargin"];
            }
        }

        /// <summary>
        /// Saleses the synchronize alone.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="isCustomerSearch">if set to <c>true</c> [is customer search].</param>
        /// <param name="isSalesasSO">if set to <c>true</c> [is salesas so].</param>
        /// <param name="noInternet">if set to <c>true</c> [no internet].</param>
        public void SalesSyncAlone(string filter, long customerId = default(long), bool isCustomerSearch = false, bool isSalesasSO = false, bool noInternet = false, bool isCallfromCancel = false)
        {
            // IsBusy is cleared on this view model and on the parent before the load is queued.
            // The parent is also passed to ExecuteAsync as the last argument.
            this.IsBusy = false;
            this.Model.Model.IsBusy = false;
            // Stored so SalesSuccessFinal can tell a reload after a bill cancel from an ordinary
            // listing or search.
            this.isCallfromBillCancel = isCallfromCancel;
            // The mode view is rebuilt before the query is queued, so the list area is replaced
            // before any results arrive.
            this.ReprintViewChangesAction();
            try
            {
                // A customer search or a non-empty filter goes to SalesSearchSuccess, and anything
                // else goes to SalesSuccess. Both branches run the same query, and only the
                // success handler differs: it picks the empty-state view and decides whether
                // search tags are cleared. Example: filter "" with isCustomerSearch false takes
                // the SalesSuccess path.
                if (isCustomerSearch || !string.IsNullOrEmpty(filter))
                {
                    // Task.Run starts the repository call on a thread-pool thread. The token is
                    // whatever ExecuteAsync passes to the lambda, and isSalesasSO and noInternet
                    // go through to GetSalesAllAsync unchanged.
                    Func<CancellationToken, Task<OperationResult<IEnumerable<Sale>>>> loadOperation = async (token) =>
                    await Task.Run(() => this.SaleRepositryAccess.GetSalesAllAsync(filter, customerId, isCustomerSearch, this.Model.Model.SyncHelper.SyncEngine, token, isSalesasSO, noInternet));
                    this.ExecuteAsync(loadOperation, this.SalesSearchSuccess, ShowWindowHelper.ShowError, null, this.SalesSuccessFinal, true, true, Resources.WPF_Shared_Task_InProgress, false, this.Model.Model);
                }
                else
                {
                    Func<CancellationToken, Task<OperationResult<IEnumerable<Sale>>>> loadOperation = async (token) =>
                    await Task.Run(() => this.SaleRepositryAccess.GetSalesAllAsync(filter, customerId, isCustomerSearch, this.Model.Model.SyncHelper.SyncEngine, token, isSalesasSO, noInternet));
                    this.ExecuteAsync(loadOperation, this.SalesSuccess, ShowWindowHelper.ShowError, null, this.SalesSuccessFinal, true, true, Resources.WPF_Shared_Task_InProgress, false, this.Model.Model);
                }
            }
            catch (Exception exception)
            {
                // This catch only sees exceptions thrown while setting up the call. Failures
                // inside the query come back through the OperationResult or the handlers given to
                // ExecuteAsync.
                var internalException = ExceptionHandler.Exception(exception, exceptionHandlerType: InternalExceptionType.BusinessLogic);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Loads the sales orders for the non-common process. Unlike the other loaders, it leaves
        /// the parent's busy flag and the mode view as they are, passes null in the second handler
        /// slot, and gives LoadSalesOrderSuccess the fifth slot, which receives the result.
        /// </summary>
        public void GetSalesOrderAccess(string filter)
        {
            this.IsBusy = false;
            try
            {
                this.ExecuteAsync(
                token => this.LoadSalesOrderAsync(filter, token),
                null,
                ShowWindowHelper.ShowError,
                null,
                this.LoadSalesOrderSuccess,
                true,
                true,
                "Fetching sales order");
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Works like SalesSyncAlone for common sales orders. A customer search or non-empty filter
        /// goes to LoadSalesOrderSearchSuccess, anything else to LoadSalesOrderCommonSuccess, and
        /// SalesOrderCommonSuccessFinal puts focus back in the search box.
        /// </summary>
        public void GetSalesOrderCommonAccess(string filter, long customerId = default(long), bool isCustomerSearch = false)
        {
            this.IsBusy = false;
            this.Model.Model.IsBusy = false;
            this.ReprintViewChangesAction();
            try
            {
                if (isCustomerSearch || !string.IsNullOrEmpty(filter))
                {
                    Func<CancellationToken, Task<OperationResult<IEnumerable<SalesOrderCommon>>>> loadOperation = async (token) =>
                    await Task.Run(() => this.LoadSalesOrderCommonAsync(filter, customerId, isCustomerSearch, token));
                    this.ExecuteAsync(loadOperation, this.LoadSalesOrderSearchSuccess, ShowWindowHelper.ShowError, null, this.SalesOrderCommonSuccessFinal, true, true, Resources.WPF_Shared_Task_InProgress, false, this.Model.Model);
                }
                else
                {
                    Func<CancellationToken, Task<OperationResult<IEnumerable<SalesOrderCommon>>>> loadOperation = async (token) =>
                    await Task.Run(() => this.LoadSalesOrderCommonAsync(filter, customerId, isCustomerSearch, token));
                    this.ExecuteAsync(loadOperation, this.LoadSalesOrderCommonSuccess, ShowWindowHelper.ShowError, null, this.SalesOrderCommonSuccessFinal, true, true, Resources.WPF_Shared_Task_InProgress, false, this.Model.Model);
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Gets the sales return access.
        /// </summary>
        /// <param name="filter">The filter.</param>
        public void GetSalesReturnAccess(string filter)
        {
            // Only the filter picks the branch. Null and empty both take the listing path, which
            // passes string.Empty so the query never receives null.
            this.IsBusy = false;
            this.Model.Model.IsBusy = false;
            this.ReprintViewChangesAction();
            try
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    Func<CancellationToken, Task<OperationResult<IEnumerable<SaleReturn>>>> loadOperation = async (token) =>
                    await Task.Run(() => this.LoadSalesReturnAsync(filter, token));
                    this.ExecuteAsync(loadOperation, this.LoadSalesReturnSearchSuccess, ShowWindowHelper.ShowError, null, this.SalesReturnSuccessFinal, true, true, "Fetching sales return");
                }
                else
                {
                    Func<CancellationToken, Task<OperationResult<IEnumerable<SaleReturn>>>> loadOperation = async (token) =>
                    await Task.Run(() => this.LoadSalesReturnAsync(string.Empty, token));
                    this.ExecuteAsync(loadOperation, this.LoadSalesReturnSuccess, ShowWindowHelper.ShowError, null, this.SalesReturnSuccessFinal, true, true, "Fetching sales return");
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Gets the receipt access.
        /// </summary>
        /// <param name="filter">The filter.</param>
        public void GetReceiptAccess(string filter)
        {
            this.IsBusy = false;
            this.Model.Model.IsBusy = false;
            this.ReprintViewChangesAction();
            try
            {
                // A non-empty filter is treated as a receipt Id and looked up on its own by
                // LoadReceiptAsync. An empty one loads the receipts with the highest Ids through
                // LoadReceiptsAsync. The two paths also differ in which handler shows the result.
                if (!string.IsNullOrEmpty(filter))
                {
                    Func<CancellationToken, Task<OperationResult<IEnumerable<Receipts>>>> loadOperation = async (token) =>
                    await Task.Run(() => this.LoadReceiptAsync(filter, token));
                    this.ExecuteAsync(loadOperation, this.LoadReceiptSearchSuccess, ShowWindowHelper.ShowError, null, this.ReceiptSuccessFinal, true, true, "Fetching receipts");
                }
                else
                {
                    Func<CancellationToken, Task<OperationResult<IEnumerable<Receipts>>>> loadOperation = async (token) =>
                    await Task.Run(() => this.LoadReceiptsAsync(filter, token));
                    this.ExecuteAsync(loadOperation, this.LoadReceiptSuccess, ShowWindowHelper.ShowError, null, this.ReceiptSuccessFinal, true, true, "Fetching receipts");
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Clears the reprint screen.
        /// </summary>
        public void ClearReprintScreen()
        {
            // The current cart is taken off the print screen before the sales model is replaced,
            // because after the next line Model no longer reaches it.
            this.Model.CartSegment.IsPrintScreen = false;
            // Rebuilds with MainCartType, the type captured in the constructor, so leaving reprint
            // restores the cart type the sales screen had before.
            this.Model.Model.CreateNewSalesModel(false, this.MainCartType);
            // Model is repointed at the new SalesViewModel. Without this, later calls would still
            // act on the one that was discarded.
            this.Model = this.Model.Model.SalesViewModel;
        }

        /// <summary>
        /// Reprints the view changes action.
        /// </summary>
        public void ReprintViewChangesAction()
        {
            // Each call creates a new mode view bound to this instance and drops the previous one.
            // A mode outside these four cases leaves ReprintModeContent as it was.
            switch (this.SelectedReprintMode)
            {
                // The same mode value maps to different views depending on settings:
                // SalesActAsOrder here, IsCommonSalesOrderProcess for orders. These are the same
                // flags that later choose the loader and the selection path.
                case ReprintMode.Sale:
                    {
                        if (AppSettings.WebReporter.AppType.SalesActAsOrder == true)
                        {
                            SalesasSOMode sales = new SalesasSOMode(this);
                            this.ReprintModeContent = sales;
                        }
                        else
                        {
                            SalesMode sales = new SalesMode(this);
                            this.ReprintModeContent = sales;
                        }

                        break;
                    }
                case ReprintMode.SaleOrder:
                    {
                        if (AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                        {
                            SalesOrderCommonMode sales = new SalesOrderCommonMode(this);
                            this.ReprintModeContent = sales;
                        }
                        else
                        {
                            SalesOrderMode sales = new SalesOrderMode(this);
                            this.ReprintModeContent = sales;
                        }

                        break;
                    }

                case ReprintMode.SaleReturn:
                    {
                        SalesReturnMode sales = new SalesReturnMode(this);
                    this.ReprintModeContent = sales;
                        break;
                    }

                case ReprintMode.Receipts:
                    {
                        ReprintReceiptMode sales = new ReprintReceiptMode(this);
                    this.ReprintModeContent = sales;
                        break;
                    }
            }
        }

        /// <summary>
        /// To the create new sales.
        /// </summary>
        /// <param name="cartType">Type of the cart.</param>
        /// <returns>Reprint view model.</returns>
        public ReprintViewModel ToCreateNewSales(CartType cartType = CartType.Invoice)
        {
            // The reference is kept so that the new SalesViewModel created next gets this same
            // reprint view model rather than a new one.
            ReprintViewModel thisReference = this;
            // Replaces the parent's SalesViewModel with a new one for cartType. Until Model is
            // repointed below, Model still refers to the old one.
            this.Model.Model.CreateNewSalesModel(false, cartType, false, false);
            this.Model.Model.SalesViewModel.ReprintViewModel = thisReference;
            this.Model = this.Model.Model.SalesViewModel;
            // This runs after Model is repointed, so it clears the search tags of the new sales
            // view model, not the old one.
            this.Model.SearchViewModel.TagItems.Clear();
            return thisReference;
        }

        /// <summary>
        /// Enables the virtual key board.
        /// </summary>
        private void EnableVirtualKeyBoard()
        {
            // Toggles the keypad and keeps its visibility in step. Sale forces both back to hidden
            // when a transaction is opened.
            this.ShowVirtualKeypad = !this.ShowVirtualKeypad;
            this.ShowVirtualKeypadVisibility = this.ShowVirtualKeypad.ToVisibility();
        }

        /// <summary>
        /// Loads the sales return asynchronous.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="token">The token.</param>
        /// <returns>Loaded Sales Return.</returns>
        private async Task<OperationResult<IEnumerable<SaleReturn>>> LoadSalesReturnAsync(string filter, CancellationToken token)
        {
            // Result stays null unless at least one return is found, and the success handlers read
            // a null Result with no error as "nothing found". Errors reported by the access layer
            // and thrown exceptions both end up in InternalException, so the caller gets a result
            // instead of an exception.
            OperationResult<IEnumerable<SaleReturn>> operationResult = new OperationResult<IEnumerable<SaleReturn>>();
            try
            {
                OperationResult<IEnumerable<SaleReturn>> saleReturnResult = await new SalesReturnAccess().GetSaleReturnInfoFilterAccess(filter, token);
                if (!saleReturnResult.HasError)
                {
                    if (saleReturnResult.Result != null && saleReturnResult.Result?.Count() > 0)
                    {
                        operationResult.Result = saleReturnResult.Result;
                    }
                }
                else
                {
                    operationResult.InternalException = saleReturnResult?.InternalException;
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Loads the receipts asynchronous.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="token">The token.</param>
        /// <returns>Returns of Receipt.</returns>
        private async Task<OperationResult<IEnumerable<Receipts>>> LoadReceiptsAsync(string filter, CancellationToken token)
        {
            OperationResult<IEnumerable<Receipts>> operationResult = new OperationResult<IEnumerable<Receipts>>();
            try
            {
                // Fetches every receipt, then keeps the 100 with the highest Id, highest first.
                // Example: Ids 1 to 250 give 250 down to 151.
                OperationResult<IEnumerable<Receipts>> ReceiptResult = await new ReceiptAccess().GetAllReceiptAccess(token);
                if (!ReceiptResult.HasError)
                {
                    if (ReceiptResult.Result != null && ReceiptResult.Result?.Count() > 0)
                    {
                        operationResult.Result = ReceiptResult.Result.OrderByDescending(i => i.Id).Take(100);
                    }
                }
                else
                {
                    operationResult.InternalException = ReceiptResult?.InternalException;
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        private async Task<OperationResult<IEnumerable<Receipts>>> LoadReceiptAsync(string filter, CancellationToken token)
        {
            OperationResult<IEnumerable<Receipts>> operationResult = new OperationResult<IEnumerable<Receipts>>();
            try
            {
                // An empty filter returns a result with neither data nor error.
                // LoadReceiptSearchSuccess shows that as an empty search.
                if (!string.IsNullOrEmpty(filter))
                {
                    // long.Parse throws for text that is not a whole number, such as "R12", or for
                    // a value outside long's range. The catch below records that in
                    // InternalException on the returned result.
                    var filters = long.Parse(filter);
                    OperationResult<Receipts> receiptResult = await new ReceiptAccess().GetReceiptInfoValuesFromId(filters, token);
                    // A search by Id returns a one-item list when the lookup finds the receipt. A
                    // failed lookup passes its error on, and a missing receipt leaves the result null.
                    if (receiptResult.HasError)
                    {
                        operationResult.InternalException = receiptResult.InternalException;
                    }
                    else if (receiptResult.Result != null)
                    {
                        operationResult.Result = new List<Receipts> { receiptResult.Result };
                    }
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;        
        }

        /// <summary>
        /// Loads the sales order asynchronous.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="token">The token.</param>
        /// <returns>Loaded Sales Order.</returns>
        private async Task<OperationResult<IEnumerable<SalesOrder>>> LoadSalesOrderAsync(string filter, CancellationToken token)
        {
            OperationResult<IEnumerable<SalesOrder>> operationResult = new OperationResult<IEnumerable<SalesOrder>>();
            try
            {
                OperationResult<IEnumerable<SalesOrder>> jobOrderResult = await new SalesOrderRepoAccess().GetSalesOrderAccess(filter, this.Model.Model.SyncHelper.SyncEngine, false, token);
                if (!jobOrderResult.HasError)
                {
                    if (jobOrderResult.Result != null && jobOrderResult.Result?.Count() > 0)
                    {
                        // Only orders with status New are kept. Where is deferred, so the filter
                        // runs when the list is read. If no order is New, Result is a non-null
                        // empty sequence, and LoadSalesOrderSuccess takes its last branch with the
                        // fetch-error alert.
                        operationResult.Result = jobOrderResult.Result.Where(i => i.SalesOrderStatus == SalesOrderStaus.New);
                    }
                }
                else
                {
                    operationResult.InternalException = jobOrderResult?.InternalException;
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        private async Task<OperationResult<IEnumerable<SalesOrderCommon>>> LoadSalesOrderCommonAsync(string filter, long customerId, bool isCustomerSearch, CancellationToken token)
        {
            OperationResult<IEnumerable<SalesOrderCommon>> operationResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            try
            {
                // No status filter is applied here, unlike LoadSalesOrderAsync. An order with
                // status "Deleted/Expired" stays in the list and is stopped later in Sale.
                OperationResult<IEnumerable<SalesOrderCommon>> jobOrderResult = await new SalesOrderCommonRepoAccess().GetSalesOrderAccess(filter, customerId, isCustomerSearch, this.Model.Model.SyncHelper.SyncEngine, false, token, 100, false);
                if (!jobOrderResult.HasError)
                {
                    if (jobOrderResult.Result != null && jobOrderResult.Result?.Count() > 0)
                    {
                        operationResult.Result = jobOrderResult.Result;
                    }
                }
                else
                {
                    operationResult.InternalException = jobOrderResult?.InternalException;
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Loads the sales order success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void LoadSalesOrderSuccess(OperationResult<IEnumerable<SalesOrder>> operationResult)
        {
            if (operationResult?.Result != null && !operationResult.HasError && operationResult.Result?.Count() > 0)
            {
                this.SalesItems = operationResult.Result;
                this.Content = new ReprintSelectionEmpty();
            }
            else
            {
                // Checks run in order: an error with an exception is shown, then a null Result
                // gets the empty-item alert, then anything else, such as an empty sequence, gets
                // the fetch-error alert. Every failure path clears SalesItems.
                if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
                {
                    ClientException.ShowError(operationResult.InternalException);
                }
                else if (operationResult != null && operationResult.Result == null)
                {
                    AlertHelper.ItemEmpty();
                }
                else
                {
                    AlertHelper.ErrorFetchingSalesOrders();
                }

                this.SalesItems = null;
                this.Content = new ReprintSelectionEmpty();
            }
        }

        private void LoadSalesOrderCommonSuccess(OperationResult<IEnumerable<SalesOrderCommon>> operationResult)
        {
            // HasError is read before the null checks below, so operationResult must not be null
            // here. On error the mode view becomes ReprintSearchEmpty and control falls through to
            // clear the list; the other branches return early.
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
                this.ReprintModeContent = new ReprintSearchEmpty();
            }
            else
            {
                if (operationResult != null && operationResult.Result != null && operationResult.Result?.Count() > 0)
                {
                    // The whole page is replaced with a new ReprintView for this instance before
                    // the list is set, and the mode view is rebuilt after SalesItems is assigned.
                    this.Model.Model.Content = new ReprintView(this);
                    this.SalesItems = operationResult.Result;
                    this.ReprintViewChangesAction();
                    this.Content = new ReprintSelectionEmpty();
                    return;
                }

                // No orders: the page still switches to ReprintView, but with the
                // transaction-empty and search-empty placeholders, and SalesItems keeps its
                // previous value.
                this.Model.Model.Content = new ReprintView(this);
                this.ReprintModeContent = new ReprintTransactionEmpty();
                this.Content = new ReprintSearchSelectionEmpty();
                return;
            }

            this.SalesItems = null;
            this.Content = new ReprintSelectionEmpty();
        }


        /// <summary>
        /// Loads the sales Return success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void LoadSalesReturnSuccess(OperationResult<IEnumerable<SaleReturn>> operationResult)
        {
            if (operationResult?.Result != null && !operationResult.HasError && operationResult.Result?.Count() > 0)
            {
                this.SalesItems = operationResult.Result;
                this.Content = new ReprintSelectionEmpty();
                this.ReprintSearchViewModel.Focus();
            }
            else
            {
                if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
                {
                    ClientException.ShowError(operationResult.InternalException);
                }
                else
                {
                    // A null Result without an error means the query matched nothing. The
                    // transaction-empty placeholders are shown and the method returns, so
                    // SalesItems keeps its previous value and focus is not moved.
                    if (operationResult != null && operationResult.Result == null)
                    {
                        this.ReprintModeContent = new ReprintTransactionEmpty();
                        this.Content = new ReprintSearchSelectionEmpty();
                        return;
                    }

                    // Reached when operationResult is null, or when it carries a non-null list
                    // that failed the first test, such as an empty one. Both get the generic
                    // fetch-error alert.
                    AlertHelper.ErrorFetchingSalesOrders();
                }

                this.SalesItems = null;
                this.Content = new ReprintSelectionEmpty();
                this.ReprintSearchViewModel.Focus();
            }
        }

        /// <summary>
        /// Handles the success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void LoadReceiptSuccess(OperationResult<IEnumerable<Receipts>> operationResult)
        {
            // Same branching as LoadSalesReturnSuccess, fed by LoadReceiptsAsync, which leaves
            // Result null when there are no receipts.
            if (operationResult?.Result != null && !operationResult.HasError && operationResult.Result?.Count() > 0)
            {
                this.SalesItems = operationResult.Result;
                this.Content = new ReprintSelectionEmpty();
                this.ReprintSearchViewModel.Focus();
            }
            else
            {
                if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
                {
                    ClientException.ShowError(operationResult.InternalException);
                }
                else
                {
                    if (operationResult != null && operationResult.Result == null)
                    {
                        this.ReprintModeContent = new ReprintTransactionEmpty();
                        this.Content = new ReprintSearchSelectionEmpty();
                        return;
                    }

                    AlertHelper.ErrorFetchingSalesOrders();
                }

                this.SalesItems = null;
                this.Content = new ReprintSelectionEmpty();
                this.ReprintSearchViewModel.Focus();
            }
        }

        /// <summary>
        /// Saleses the success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void SalesSuccess(OperationResult<IEnumerable<Sale>> operationResult)
        {
            try
            {
                // HasError is read before the null checks, so operationResult must not be null.
                // Any exception in this handler is caught and shown by the catch below.
                if (operationResult.HasError)
                {
                    ClientException.ShowError(operationResult.InternalException);
                }
                else
                {
                    if (operationResult != null && operationResult.Result != null && operationResult.Result?.Count() > 0)
                    {
                        // AssignNewContent switches the page to a new ReprintView for this
                        // instance whether or not sales were found. Only the found path fills
                        // SalesItems.
                        this.Model.Model.AssignNewContent(new ReprintView(this));
                        var results = AppSettings.WebReporter.InstallationType.Equals("demo", StringComparison.OrdinalIgnoreCase) ?
                    operationResult.Result :
                    operationResult.Result?.Where(i => i.UserName.Equals(AppSettings.WebReporter.UserName, StringComparison.OrdinalIgnoreCase));
                        this.SalesItems = operationResult.Result;
                        this.Content = new ReprintSelectionEmpty();
                        return;
                    }

                    // Nothing found: the transaction-empty placeholders are shown, and SalesItems
                    // keeps its previous value.
                    this.Model.Model.AssignNewContent(new ReprintView(this));
                    this.ReprintModeContent = new ReprintTransactionEmpty();
                    this.Content = new ReprintSearchSelectionEmpty();
                    return;
                }

                // Reached only from the error branch above.
                this.SalesItems = null;
                this.Content = new ReprintSelectionEmpty();
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Saleses the synchronize alone load success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void SalesSearchSuccess(OperationResult<IEnumerable<Sale>> operationResult)
        {
            try
            {
                if (operationResult.HasError)
                {
                    // The search tags are cleared on an error and on no match, so the tags from a
                    // failed search are dropped.
                    this.ReprintSearchViewModel.TagItems.Clear();
                    ClientException.ShowError(operationResult.InternalException);
                }
                else
                {
                    if (operationResult != null && operationResult.Result != null && operationResult.Result?.Count() > 0)
                    {
                        this.Model.Model.AssignNewContent(new ReprintView(this));
                        var results = AppSettings.WebReporter.InstallationType.Equals("demo", StringComparison.OrdinalIgnoreCase) ?
                    operationResult.Result :
                    operationResult.Result?.Where(i => i.UserName.Equals(AppSettings.WebReporter.UserName, StringComparison.OrdinalIgnoreCase));
                        this.SalesItems = operationResult.Result;
                        // Unlike SalesSuccess, this handler rebuilds the mode view after the list
                        // is set.
                        this.ReprintViewChangesAction();
                        this.Content = new ReprintSelectionEmpty();
                        return;
                    }

                    this.ReprintSearchViewModel.TagItems.Clear();
                    // No match shows ReprintSearchEmpty, not the transaction-empty view that
                    // SalesSuccess shows for an empty listing.
                    this.ReprintModeContent = new ReprintSearchEmpty();
                    this.Content = new ReprintSearchSelectionEmpty();
                    return;
                }

                this.SalesItems = null;
                this.Content = new ReprintSelectionEmpty();
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Loads the sales order search success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void LoadSalesOrderSearchSuccess(OperationResult<IEnumerable<SalesOrderCommon>> operationResult)
        {
            // Differs from LoadSalesOrderCommonSuccess only when nothing matches: the page is not
            // switched to a new ReprintView, and the search-empty view is used.
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
                this.ReprintModeContent = new ReprintSearchEmpty();
            }
            else
            {
                if (operationResult != null && operationResult.Result != null && operationResult.Result?.Count() > 0)
                {
                    this.Model.Model.Content = new ReprintView(this);
                    this.SalesItems = operationResult.Result;
                    this.ReprintViewChangesAction();
                    this.Content = new ReprintSelectionEmpty();
                    return;
                }

                this.ReprintModeContent = new ReprintSearchEmpty();
                this.Content = new ReprintSearchSelectionEmpty();
                return;
            }

            this.SalesItems = null;
            this.Content = new ReprintSelectionEmpty();
        }

        /// <summary>
        /// Loads the sales return search success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void LoadSalesReturnSearchSuccess(OperationResult<IEnumerable<SaleReturn>> operationResult)
        {
            // Same branching as LoadSalesReturnSuccess, except that no match shows the
            // search-empty view instead of the transaction-empty one.
            if (operationResult?.Result != null && !operationResult.HasError && operationResult.Result?.Count() > 0)
            {
                this.SalesItems = operationResult.Result;
                this.Content = new ReprintSelectionEmpty();
                this.ReprintSearchViewModel.Focus();
            }
            else
            {
                if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
                {
                    ClientException.ShowError(operationResult.InternalException);
                }
                else
                {
                    if (operationResult != null && operationResult.Result == null)
                    {
                        this.ReprintModeContent = new ReprintSearchEmpty();
                        this.Content = new ReprintSearchSelectionEmpty();
                        return;
                    }

                    AlertHelper.ErrorFetchingSalesOrders();
                }

                this.SalesItems = null;
                this.Content = new ReprintSelectionEmpty();
                this.ReprintSearchViewModel.Focus();
            }
        }

        private void LoadReceiptSearchSuccess(OperationResult<IEnumerable<Receipts>> operationResult)
        {
            // Only a non-null Result is tested, not its count. LoadReceiptAsync returns either a
            // one-item list or null, so a non-null Result means the Id was found.
            if (operationResult?.Result != null)
            {
                this.SalesItems = operationResult.Result;
                this.Content = new ReprintSelectionEmpty();
                this.ReprintSearchViewModel.Focus();
            }
            else
            {
                // With no result, an error with an exception is shown; otherwise a null Result
                // means the Id matched nothing and gets the search-empty views.
                if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
                {
                    ClientException.ShowError(operationResult.InternalException);
                }
                else if (operationResult != null && operationResult.Result == null)
                {
                    this.ReprintModeContent = new ReprintSearchEmpty();
                    this.Content = new ReprintSearchSelectionEmpty();
                }
                else
                {
                    // Reached only when operationResult itself is null.
                    AlertHelper.ErrorFetchingSalesOrders();
                    this.Content = new ReprintSelectionEmpty();
                    this.ReprintSearchViewModel.Focus();
                }
            }
        }

        /// <summary>
        /// Redirects to the main page.
        /// </summary>
        private void RedirectMainPage()
        {
            // ClearReprintScreen runs first so that Model is already the new SalesViewModel. The
            // view from the parent's GetView is then passed to AssignNewContent.
            this.ClearReprintScreen();
            this.Model.Model.AssignNewContent(this.Model.Model.GetView());
        }

        /// <summary>
        /// Reprints the type action.
        /// </summary>
        public async void ReprintModeAction()
        {
          
            // The mode view is rebuilt first. After that the search state is reset and the list of
            // the new mode is reloaded.
            this.ReprintViewChangesAction();
            // The search state is reset only when tags exist: tags cleared, reset button hidden,
            // third-party combo shown only when sales act as orders, and text emptied. With no
            // tags, the search text is left as it is.
            if(this.ReprintSearchViewModel.TagItems != null && this.ReprintSearchViewModel.TagItems.Count > 0) {
                this.ReprintSearchViewModel.TagItems.Clear();
                this.ReprintSearchViewModel.ShowSearchResetButton = false;
                this.ReprintSearchViewModel.ShowRepintComboForThirdParty = AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;
                this.ReprintSearchViewModel.SearchText = string.Empty;
            }
            // Each mode reloads its full list with an empty filter. Example: Sale calls
            // SalesSyncAlone(""), which with no customer search takes the SalesSuccess path.
            switch (this.SelectedReprintMode)
            {
                case ReprintMode.Sale:
                    {
                        this.SalesSyncAlone(string.Empty);
                        break;
                    }

                case ReprintMode.SaleOrder:
                    {
                        // Uses the same IsCommonSalesOrderProcess flag as
                        // ReprintViewChangesAction, so the loader matches the view built above.
                        if (!AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                        {
                            this.GetSalesOrderAccess(string.Empty);
                        }
                        else
                        {
                            this.GetSalesOrderCommonAccess(string.Empty);
                        }

                        break;
                    }

                case ReprintMode.SaleReturn:
                    {
                        this.GetSalesReturnAccess(string.Empty);
                        break;
                    }

                case ReprintMode.Receipts:
                    {
                        this.GetReceiptAccess(string.Empty);
                        break;
                    }
            }
        }

        /// <summary>
        /// Reprints the selection action.
        /// </summary>
        /// <param name="sale">The sale.</param>
        private async Task ReprintSelectionAction(object sale)
        {
            // Receives the fully loaded transaction from ReprintSelectionBasedOnIdSuccess. Each
            // branch sets the cart type on Model.CartSegment before creating its selection view
            // model.
            switch (this.SelectedReprintMode)
            {
                case ReprintMode.Sale:
                    {
                        if (sale is Sale salesView)
                        {
                            // RepCode 0 skips the salesman lookup. When the lookup fails, RepName
                            // keeps the value the sale already had.
                            if (salesView.RepCode != 0)
                            {
                                OperationResult<SalesMan> operationResult = await new SalesManRepositryAccess().GetSalesManByIdAsync(salesView.RepCode, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                                if (operationResult != null && operationResult.Result != null && !operationResult.HasError)
                                {
                                    salesView.RepName = operationResult.Result.Name;
                                }
                            }

                            // A live-fetched bill with no numeric OrderNo takes it from
                            // SalesOrderNo. Example: SalesOrderNo "1042" with OrderNo 0 gives
                            // OrderNo 1042; "SO-1042" fails TryParse, yields 0 and leaves OrderNo
                            // at 0.
                            if (salesView.IsLiveFetchedBill && salesView.OrderNo == 0 && !string.IsNullOrEmpty(salesView.SalesOrderNo))
                            {
                                long.TryParse(salesView.SalesOrderNo, out long salesOrderNo);
                                if (salesOrderNo > 0)
                                {
                                    salesView.OrderNo = salesOrderNo;
                                }
                            }

                            this.Model.CartSegment.CartType = CartType.Invoice;
                            this.ReprintSelectionModel = new ReprintSelectionViewModel(this, sale as Sale);
                            await this.ReprintSelectionModel.LoadSaleView();
                        }

                        break;
                    }

                // Both order shapes are handled. The non-common path passes the list item through
                // unchanged, while the common path passes a re-fetched SalesOrderCommon.
                case ReprintMode.SaleOrder:
                    {
                        if (sale != null && sale is SalesOrder)
                        {
                            this.Model.CartSegment.CartType = CartType.SalesOrder;
                            ReprintSOSelectionViewModel reprintSOModel = new ReprintSOSelectionViewModel(this, sale as SalesOrder);
                            await reprintSOModel.LoadSaleView();
                        }
                        else if (sale != null && sale is SalesOrderCommon)
                        {
                            this.Model.CartSegment.CartType = CartType.SalesOrder;
                            this.ReprintSOCommonSelectionViewModel = new ReprintSOCommonSelectionViewModel(this, sale as SalesOrderCommon);
                            await this.ReprintSOCommonSelectionViewModel.LoadSaleView();
                        }

                        break;
                    }

                case ReprintMode.SaleReturn:
                    {
                        if (sale != null && sale is SaleReturn returnobj)
                        {
                            this.Model.CartSegment.CartType = CartType.SalesReturn;

                            //---------------SalesMan
                            if (returnobj != null && returnobj.RepCode > 0)
                            {
                                // BuildSalesMan is awaited before GetRePrintContent, because
                                // GenerateRePrintBuilderForSalesReturn reads
                                // Model.SalesManViewModel.SalesMan for the salesman name.
                                await this.BuildSalesMan(returnobj.RepCode);
                            }

                            RePrintContent rePrintContent = this.GetRePrintContent(CartType.SalesReturn, sale as SaleReturn);
                            ReprintSelectionFWViewModel reprintSelectionFWViewModel = new ReprintSelectionFWViewModel(this, rePrintContent);
                        }

                        break;
                    }

                case ReprintMode.Receipts:
                    {
                        if (sale != null && sale is Receipts)
                        {
                            // Receipts use the POSIN cart type before their view model is created.
                            this.Model.CartSegment.CartType = CartType.POSIN;
                            ReprintReceiptViewModel reprintReceiptViewModel = new ReprintReceiptViewModel(this, sale as Receipts);
                        }

                        break;
                    }

                // No other mode has a selection view to take over, so the in-progress guard set in
                // Sale is released here.
                default:
                    this.Model.BillGridViewModel.IsBindItemRunning = false;
                    break;
            }
        }

        /// <summary>
        /// Builds the sales man.
        /// </summary>
        /// <param name="salesManCode">The sales man code.</param>
        private async Task BuildSalesMan(long salesManCode)
        {
            // The tab content view model is replaced before the lookup, so it is new even when no
            // salesman is found.
            this.Model.TabViewContentViewModel = new TabViewContentViewModel(this.Model);
            OperationResult<SalesMan> result = await new SalesManRepositryAccess().GetSalesManByIdAsync(salesManCode, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            if (result != null && !result.HasError && result.Result != null)
            {
                var salesMan = result.Result;
                // RepCommision is kept only when CommissionType is exactly "None", compared
                // ordinally, so "none" does not match. Any other type resets it to 0 before
                // binding.
                salesMan.RepCommision = "None".Equals(salesMan.CommissionType, StringComparison.Ordinal) ? salesMan.RepCommision : 0;
                // The salesman is bound only when the lookup succeeds with a result. Otherwise
                // SalesManViewModel is left as it was.
                await this.Model.SalesManViewModel.BindViewCart(salesMan);
            }
        }

        /// <summary>
        /// Gets the reprint content.
        /// </summary>
        /// <param name="cartType">Type of the cart.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns>Gets Re print Content.</returns>
        private RePrintContent GetRePrintContent(CartType cartType, object transaction)
        {
            RePrintContent rePrintContent = new RePrintContent();
            try
            {
                // Only SalesReturn is handled. Any other cart type returns a new, unfilled
                // RePrintContent.
                switch (cartType)
                {
                    case CartType.SalesReturn:
                        SaleReturn saleReturn = new SaleReturn();
                        // The cast throws InvalidCastException when transaction is not a
                        // SaleReturn, and the catch below passes it on unchanged to the caller.
                        saleReturn = (SaleReturn)transaction;
                        rePrintContent = this.GenerateRePrintBuilderForSalesReturn(saleReturn);
                        break;
                }

                return rePrintContent;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Generates the re print builder for sales return.
        /// </summary>
        /// <param name="saleReturn">The sale return.</param>
        private RePrintContent GenerateRePrintBuilderForSalesReturn(SaleReturn saleReturn)
        {
            // The labels are fixed strings, not resources, and describe a sales return layout.
            RePrintContent rePrintContent = new RePrintContent();
            rePrintContent.LabelContent = new ReprintLabelContent
            {
                PartyName = "Customer",
                TransDate = "Return Date",
                TransNumber = "Return No"
            };

            // Both customer fields come from the first customer only. With no customers, both are
            // null.
            rePrintContent.CustomerMobile = saleReturn.Customers != null && saleReturn.Customers?.Count != 0 ? saleReturn.Customers?.FirstOrDefault().Mobile : null;
            rePrintContent.CustomerName = saleReturn?.Customers?.FirstOrDefault()?.Name;
            // Reads the salesman bound by BuildSalesMan. With none, the name is empty and
            // ShowSalesMan below hides the row.
            rePrintContent.SalesManName = this.Model.SalesManViewModel.SalesMan != null ? this.Model.SalesManViewModel.SalesMan.Name : string.Empty;
            rePrintContent.TransNumber = saleReturn.BillNo;
            rePrintContent.TransDate = saleReturn.BillDate;
            // ReturnDate is parsed by DateHelper.ToDate and cut to its date part before
            // formatting.
            rePrintContent.ReprintReturnDate = DateHelper.ToDate(saleReturn.ReturnDate).Date.ToString("MMMMMMMMM dd, yyyy");
            rePrintContent.ReprintBillRemarks = saleReturn.Remarks;
            rePrintContent.TranscationBuilder = saleReturn;
            rePrintContent.TotalAmount = saleReturn.TotalAmount;
            // The bill discount row shows when either the amount or the percentage is above 0.
            // Example: amount 0 and percentage 5 still show the row, with BillDiscountPercentage
            // "5%".
            rePrintContent.IsBillDiscountApplied = (saleReturn.TotalBillDiscountAmount > 0 || saleReturn.TotalBillDiscountPercentage > 0).ToVisibility();
            rePrintContent.BillDiscountAmount = saleReturn.TotalBillDiscountAmount;
            rePrintContent.BillDiscountPercentage = string.Format("{0}%", saleReturn.TotalBillDiscountPercentage);
            rePrintContent.ReprintProducts = this.GenerateProductForSaleReturn(saleReturn);
            rePrintContent.IsBillOfferAmountVisibility = saleReturn.BillOfferAmount > 0 ? Visibility.Visible : Visibility.Collapsed;
            rePrintContent.BillOfferAmount = saleReturn.BillOfferAmount;
            rePrintContent.IsBillSchemeOfferAmountVisibility = saleReturn.SchemeBillDiscountAmount > 0 ? Visibility.Visible : Visibility.Collapsed;
            rePrintContent.BillSchemeDiscountAmount = saleReturn.SchemeBillDiscountAmount;
            // The three item-level offer totals are summed over Products, so Products must not be
            // null. Each offer row is visible only when its sum is above 0.
            rePrintContent.ItemOfferAmount = saleReturn.Products.Sum(i => i.OfferItemDiscountAmount);
            rePrintContent.IsItemOfferAmountVisibility = rePrintContent.ItemOfferAmount > 0 ? Visibility.Visible : Visibility.Collapsed;
            rePrintContent.ItemSchemeDiscountAmount = saleReturn.Products.Sum(i => i.SchemeOfferItemDiscountAmount);
            rePrintContent.IsItemSchemeOfferAmountVisibility = rePrintContent.ItemSchemeDiscountAmount > 0 ? Visibility.Visible : Visibility.Collapsed;
            rePrintContent.ItemFlatOfferAmount = saleReturn.Products.Sum(i => i.FlatOfferDiscountAmount);
            rePrintContent.IsFlatOfferAmountVisibility = rePrintContent.ItemFlatOfferAmount > 0 ? Visibility.Visible : Visibility.Collapsed;
            rePrintContent.ShowSalesMan = !string.IsNullOrEmpty(rePrintContent.SalesManName) ? Visibility.Visible : Visibility.Collapsed;
            // A remark that is null, empty or a single space hides the remark row. A remark of two
            // spaces still shows it.
            rePrintContent.ShowReprintBillRemark = string.IsNullOrEmpty(rePrintContent.ReprintBillRemarks) || rePrintContent.ReprintBillRemarks == " " ? Visibility.Collapsed : Visibility.Visible;
            rePrintContent.ManualBillAmount = saleReturn.ManualBillAmount;
            rePrintContent.ManualBillDate = saleReturn.ManualBillDate;
            rePrintContent.ManualBillNO = saleReturn.ManualBillNo;
            rePrintContent.AdjustedBillNo = saleReturn.AdjustedBillNo;
            // Besides building the content, this stores the return's invoice number in ManualBill
            // on this view model.
            this.ManualBill = saleReturn.InvoiceNo;
            return rePrintContent;
        }

        /// <summary>
        /// Gets the product for bill sale return.
        /// </summary>
        /// <param name="saleReturn">The sale return.</param>
        /// <returns>Generated Product.</returns>
        private IEnumerable<ReprintProduct> GenerateProductForSaleReturn(SaleReturn saleReturn)
        {
            // Builds one ReprintProduct per returned item, in Products order, with
            // BilledReturnQuantity as the quantity and RowNo as the serial number.
            List<ReprintProduct> products = new List<ReprintProduct>();
            foreach (var item in saleReturn.Products)
            {
                var tempProduct = new ReprintProduct
                {
                    Amount = item.Amount,
                    Id = item.Id,
                    Name = item.Name,
                    Price = item.Price,
                    Quantity = item.BilledReturnQuantity,
                    FreeQuantity = item.FreeQuantity,
                    Slno = item.RowNo,
                    ItemDiscountAmount = item.ItemDiscountAmount,
                    ItemDiscountPercentage = string.Format("{0}%", item.ItemDiscountPercentage)
                };

                // Serial info is looked up only when a serial detail has the same RowNo as the
                // item. Otherwise the row gets the plain height of 46 and no serial text.
                if (!saleReturn.SerialDetails.IsNullOrEmpty() && saleReturn?.SerialDetails?.FirstOrDefault(j => item.RowNo == j.RowNo) is SaleSerialDetail saleSerialDetail)
                {
                    //Fetching serial info
                    var liveSerialRepo = new SerialItemRepositryAccess();
                    // GetSerialNumberDataAsync returns a task. Reading its Result below waits for
                    // the lookup on the calling thread, and the second Result is the lookup's own
                    // payload.
                    var liveSerialResult = liveSerialRepo.GetSerialNumberDataAsync(saleSerialDetail.AId, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                    if (liveSerialResult != null)
                    {
                        // This block runs only for a non-null task. A null task leaves row height
                        // and serial visibility at the ReprintProduct defaults.
                        var liveSerial = liveSerialResult.Result.Result;
                        ////Getting serialNumberString
                        string serialNumberString = string.Empty;
                        if (liveSerial is SerialNumberDetail serialNoDetail)
                        {
                            // isSerialNoAvailable is true when any of SerialNo2 to SerialNo5 is
                            // filled. It decides whether the first label is numbered.
                            var isSerialNoAvailable = !(string.IsNullOrEmpty(serialNoDetail.SerialNo2) && string.IsNullOrEmpty(serialNoDetail.SerialNo3)
                            && string.IsNullOrEmpty(serialNoDetail.SerialNo4) && string.IsNullOrEmpty(serialNoDetail.SerialNo5));

                            var serialNumberBuilder = new StringBuilder();
                            // Example: SerialNo1 "A1" alone gives "SerialNo: A1"; adding SerialNo3
                            // "C3" gives "SerialNo1: A1,SerialNo3: C3". A comma is added only when
                            // the builder already holds text, so SerialNo2 "B2" alone gives
                            // "SerialNo2: B2".
                            serialNumberBuilder.Append(string.IsNullOrEmpty(serialNoDetail.SerialNo1) ? string.Empty : $"{(isSerialNoAvailable ? "SerialNo1: " : "SerialNo: ")}{serialNoDetail.SerialNo1}");
                            serialNumberBuilder.Append(string.IsNullOrEmpty(serialNoDetail.SerialNo2) ? string.Empty : $"{(string.IsNullOrEmpty(serialNumberBuilder.ToString()) ? string.Empty : ",")}SerialNo2: {serialNoDetail.SerialNo2}");
                            serialNumberBuilder.Append(string.IsNullOrEmpty(serialNoDetail.SerialNo3) ? string.Empty : $"{(string.IsNullOrEmpty(serialNumberBuilder.ToString()) ? string.Empty : ",")}SerialNo3: {serialNoDetail.SerialNo3}");
                            serialNumberBuilder.Append(string.IsNullOrEmpty(serialNoDetail.SerialNo4) ? string.Empty : $"{(string.IsNullOrEmpty(serialNumberBuilder.ToString()) ? string.Empty : ",")}SerialNo4: {serialNoDetail.SerialNo4}");
                            serialNumberBuilder.Append(string.IsNullOrEmpty(serialNoDetail.SerialNo5) ? string.Empty : $"{(string.IsNullOrEmpty(serialNumberBuilder.ToString()) ? string.Empty : ",")}SerialNo5: {serialNoDetail.SerialNo5}");
                            serialNumberString += serialNumberBuilder;
                        }

                        if (!string.IsNullOrEmpty(serialNumberString))
                        {
                            // Rows with serial text get height 60 and a visible serial line. An
                            // empty serial string falls back to 46 and a hidden line.
                            tempProduct.DataGridRowHeight = 60;
                            tempProduct.ProductSerialNumberVisibility = Visibility.Visible;
                            tempProduct.ProductSerialNumberString = serialNumberString;
                        }
                        else
                        {
                            tempProduct.DataGridRowHeight = 46;
                            tempProduct.ProductSerialNumberVisibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    tempProduct.DataGridRowHeight = 46;
                    tempProduct.ProductSerialNumberVisibility = Visibility.Collapsed;
                }
                products.Add(tempProduct);
            }

            return products;
        }

        /// <summary>
        /// Copies values taken from elsewhere onto live-fetched products: WarrantyMonth from the
        /// local product with the same Id and RowNo, and Box from a product lookup by Id. The same
        /// item objects go back into liveSale.Products, so the changes carry over.
        /// </summary>
        private async Task AssignIgnoredAttributes(Sale liveSale, List<SaleProduct> localSaleProducts)
        {
            List<SaleProduct> saleProducts = new List<SaleProduct>();
            // AddRange needs liveSale.Products to be non-null. The only caller checks that it has
            // items first.
            saleProducts.AddRange(liveSale.Products);
            foreach (var item in saleProducts)
            {
                // Matching needs both Id and RowNo, so a product that appears on two rows takes
                // the warranty of its own row.
                var localProdut = localSaleProducts.FirstOrDefault(i => i.Id == item.Id && i.RowNo == item.RowNo);
                if (localProdut != null)
                {
                    item.WarrantyMonth = localProdut.WarrantyMonth;
                }

                // One product lookup per item, awaited one after another. result is read without a
                // null check, so the access call must return a result object.
                OperationResult<Product> result = await new ProductRepositryAccess().GetProuctByIdAsync(item.Id, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                if (result.Result != null)
                {
                    item.Box = result.Result.Box;
                }
            }

            liveSale.Products = new List<SaleProduct>();
            liveSale.Products.AddRange(saleProducts);
        }

        /// <summary>
        /// Re-reads the chosen list item in full for the current mode and returns it as an object
        /// for ReprintSelectionBasedOnIdSuccess. A null Result with no error means there is nothing
        /// to open. An item of the wrong type for the mode also releases the in-progress guard
        /// right here.
        /// </summary>
        private async Task<OperationResult<object>> ReprintSelectionBasedOnId(object sale, CancellationToken token)
        {
            OperationResult<object> operationResult = new OperationResult<object>();
            switch (this.SelectedReprintMode)
            {
                case ReprintMode.Sale:
                    {
                        if (sale is Sale)
                        {
                            // Runs only when live fetching is on and offline transaction fetch is
                            // off. Otherwise the list item is used as it is, and only its date
                            // fields are reformatted below.
                            if (AppSettings.WebReporter.AppType.LiveProductFetching && !AppSettings.WebReporter.ConfigurationFactory.TransacionFetchFromOffline)
                            {
                                OperationResult<Sale> result = await this.SaleRepositryAccess.GetSaleFromID(sale as Sale, this.Model.Model.SyncHelper.SyncEngine, token);
                                // A failed or empty live fetch falls through with the original
                                // list item.
                                if (result != null && !result.HasError && result.Result != null)
                                {
                                    var liveSale = result.Result;
                                    // The mark lets ReprintSelectionAction fill OrderNo from
                                    // SalesOrderNo for this bill.
                                    liveSale.IsLiveFetchedBill = true;
                                    if (liveSale.Customers != null && liveSale.Customers.Count > 0)
                                    {
                                        // A minimal customer built from the first sale customer is
                                        // the key for the live lookups below.
                                        Customer customer = new Customer
                                        {
                                            Id = liveSale.Customers.FirstOrDefault().CustomerId,
                                            Name = liveSale.Customers.FirstOrDefault().Name,
                                            Mobile = liveSale.Customers.FirstOrDefault().Mobile
                                        };

                                        // Each enrichment step writes into the first sale customer
                                        // and then sets Customers to a one-item list holding it.
                                        // Once any step succeeds, only the first customer remains.
                                        OperationResult<Customer> customerResult = await new CustomerBuildHelperAccess().GetLiveCustomerAsync(customer, this.Model.Model.SyncHelper.SyncEngine, token);
                                        if (customerResult != null && customerResult.Result != null)
                                        {
                                            // The looked-up customer replaces the minimal one, so
                                            // the credit and loyalty lookups below use the full
                                            // record.
                                            customer = customerResult.Result;
                                            var saleCustomer = liveSale.Customers.FirstOrDefault();
                                            saleCustomer.VatTin = customer.VatTin;
                                            liveSale.Customers = new List<SaleCustomer> { saleCustomer };
                                        }

                                        OperationResult<CreditInfo> customerCredit = await new CustomerBuildHelperAccess().GetLiveCustomerCreditInfosAsync(customer, this.Model.Model.SyncHelper.SyncEngine, token);
                                        if (customerCredit != null && !customerCredit.HasError && customerCredit.Result != null)
                                        {
                                            var saleCustomer = liveSale.Customers.FirstOrDefault();
                                            saleCustomer.Outstanding = customerCredit.Result.Outstanding;
                                            liveSale.Customers = new List<SaleCustomer> { saleCustomer };
                                        }

                                        OperationResult<List<LoyaltyPoint>> loyaltyInfo = await new CustomerBuildHelperAccess().GetLiveCustomerLoyaltyPointsInfosAsync(customer, this.Model.Model.SyncHelper.SyncEngine, token);
                                        if (loyaltyInfo != null && !loyaltyInfo.HasError && loyaltyInfo.Result != null)
                                        {
                                            SaleCustomer saleCustomer = liveSale.Customers.FirstOrDefault();
                                            saleCustomer.LoyaltyPoints = loyaltyInfo.Result;
                                            // Stays 0 when no active loyalty program is found.
                                            var loyaltyId = 0L;
                                            OperationResult<IEnumerable> operationResult1 = await this.Model.PaymentViewModel?.PaymentLibraryAccess?.GetLoyaltyProgram(CancellationToken.None);
                                            if (operationResult1 != null && operationResult1.Result != null)
                                            {
                                                // The first active program is taken. With none,
                                                // loyaltyId stays 0.
                                                if (operationResult1.Result is IEnumerable<LoyaltyProgram> loyaltyPrograms)
                                                {
                                                    if (loyaltyPrograms.Count() > 0 && loyaltyPrograms.FirstOrDefault(i => i.IsActive) is LoyaltyProgram loyalty)
                                                    {
                                                        loyaltyId = loyaltyPrograms.FirstOrDefault(i => i.IsActive)?.Id ?? 0;
                                                    }
                                                }
                                            }

                                            // Program-wise totals apply only when a program is
                                            // active, the base product asks for program-wise
                                            // points and the customer has points for that program;
                                            // otherwise all points are summed. Example: points
                                            // (code 3: 10 points, amount 5) and (code 7: 20, 8)
                                            // with program 3 active give 10 and 5 program-wise, or
                                            // 30 and 13 summed.
                                            if (loyaltyId > 0 && AppSettings.WebReporter.CurrentBaseProduct.ShowLoyaltyProgramWiseLoyaltyPointInTender && saleCustomer.LoyaltyPoints != null && saleCustomer.LoyaltyPoints.Any(i => i.LoyaltyCode == loyaltyId))
                                            {
                                                saleCustomer.LoyaltyPointsValue = saleCustomer.LoyaltyPoints.Where(i => i.LoyaltyCode == loyaltyId)?.Sum(j => j.LoyaltyPoints) ?? 0;
                                                saleCustomer.LoyaltyAmount = saleCustomer.LoyaltyPoints.Where(i => i.LoyaltyCode == loyaltyId)?.Sum(j => j.LoyaltyAmount) ?? 0;
                                            }
                                            else if (!(saleCustomer.LoyaltyPoints.IsNullOrEmpty()))
                                            {
                                                saleCustomer.LoyaltyPointsValue = saleCustomer.LoyaltyPoints?.Sum(j => j.LoyaltyPoints) ?? 0;
                                                saleCustomer.LoyaltyAmount = saleCustomer.LoyaltyPoints?.Sum(j => j.LoyaltyAmount) ?? 0;
                                            }

                                            liveSale.Customers = new List<SaleCustomer> { saleCustomer };
                                        }
                                    }

                                    // The ignored attributes are merged only when both the live
                                    // sale and the list sale have products.
                                    if (liveSale.Products != null && liveSale.Products.Count > 0 && (sale as Sale).Products != null && (sale as Sale).Products.Count > 0)
                                    {
                                        await this.AssignIgnoredAttributes(liveSale, (sale as Sale).Products);
                                    }

                                    sale = liveSale;
                                }
                            }

                            // BillDateTime is split into BillDate in "yyyy-MM-dd" form and a
                            // 12-hour BillTime with invariant AM/PM. Example: a time of 14:05
                            // gives BillTime "02:05 PM". With no BillDateTime, the existing fields
                            // stay.
                            Sale temp = sale as Sale;
                            if (!string.IsNullOrEmpty(temp.BillDateTime))
                            {
                                var dateTime = DateHelper.ToDate(temp.BillDateTime);
                                temp.BillDate = dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                                temp.BillTime = dateTime.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                                sale = temp;
                            }

                            operationResult.Result = sale;
                        }
                        else
                        {
                            // Not a Sale: the guard is released here and Result stays null.
                            this.Model.BillGridViewModel.IsBindItemRunning = false;
                        }

                        break;
                    }

                case ReprintMode.SaleReturn:
                    {
                        if (sale != null && sale is SaleReturn returnobj)
                        {
                            // The return is re-read by Id through SalesReturnAccess, and the
                            // fields below are derived on that fresh copy, not on the list item.
                            OperationResult<SaleReturn> operationResultReturn = await new SalesReturnAccess().GetSaleReturnInfoValuesFromId(returnobj.Id, this.Model.Model.SyncHelper.SyncEngine, token);
                            if (!operationResultReturn.HasError)
                            {
                                if (operationResultReturn.Result != null)
                                {
                                    SaleReturn value = operationResultReturn.Result;
                                    // Example: products with quantities 2 and 3 give TotalProducts
                                    // 2 and TotalQuantity 5. With Products null, both are 0.
                                    value.TotalProducts = value.Products?.Count ?? 0;
                                    value.TotalQuantity = value.Products?.Sum(i => i.Quantity) ?? 0;
                                    value.InvoiceNo = value.BillNo;
                                    // BillOfferTotalAmount adds OfferAmount as it was loaded. The
                                    // next line then replaces OfferAmount with the sum of item
                                    // offer discounts, so swapping these two lines would change
                                    // the total.
                                    value.BillOfferTotalAmount = value.BillOfferAmount + value.OfferAmount;
                                    value.OfferAmount = value.Products?.Sum(i => i.OfferItemDiscountAmount) ?? 0;
                                    // Each product is looked up by Id. A failed lookup leaves that
                                    // item's HSN code, product, box and expiry as they were
                                    // loaded.
                                    foreach (var item in value.Products)
                                    {
                                        OperationResult<Product> result = await new ProductRepositryAccess().GetProuctByIdAsync(item.Id, this.Model.Model.SyncHelper.SyncEngine, token);
                                        if (!result.HasError && result.Result != null)
                                        {
                                            item.HsnCode = result.Result.HsnCode;
                                            item.Product = result.Result;
                                            item.Box = result.Result.Box;
                                            // The SKU is matched first by RowId against the SKU
                                            // Id, then by SkuNo. The expiry is written as a local
                                            // date in "dd-MM-yyyy" form.
                                            var skudetail = result.Result?.SkuDetails?.FirstOrDefault(i => i.Id == item?.RowId);
                                            if (skudetail == null)
                                            {
                                                skudetail = result.Result?.SkuDetails?.FirstOrDefault(i => item.SkuNo == i.SkuNo);
                                            }

                                            if (skudetail != null)
                                            {
                                                item.ExpiryDate = skudetail.ExpiresAt.ToLocalTime().FormatDate("dd-MM-yyyy");
                                            }
                                        }
                                    }

                                    if (value.Customers != null && value.Customers.Any())
                                    {
                                        // saleCustomer is the object inside value.Customers, so
                                        // the fields set below change it in place.
                                        var saleCustomer = value.Customers.FirstOrDefault();
                                        OperationResult<Customer> result = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(saleCustomer.CustomerId, string.Empty, this.Model.Model.SyncHelper.SyncEngine, token);
                                        if (result != null && !result.HasError && result.Result != null)
                                        {
                                            saleCustomer.Pincode = result.Result.Pincode;
                                            saleCustomer.Address3 = result.Result.Address3;
                                            saleCustomer.City = result.Result.City;
                                            saleCustomer.ContactPerson = result.Result.ContactName;
                                            saleCustomer.Street = result.Result.StreetName;
                                            saleCustomer.District = result.Result.DistrictName;
                                            saleCustomer.CustomerCode = result.Result.CustomerCode;
                                            saleCustomer.CID = result.Result.CID;
                                            saleCustomer.VatTin = result.Result.VatTin;
                                            // Outstanding credit is fetched with the full customer
                                            // record and left unchanged when that lookup fails.
                                            OperationResult<CreditInfo> creditInfo = await new CustomerBuildHelperAccess().GetLiveCustomerCreditInfosAsync(result.Result, this.Model.Model.SyncHelper.SyncEngine, token);
                                            if (creditInfo != null && !creditInfo.HasError && creditInfo.Result != null)
                                            {
                                                saleCustomer.Outstanding = creditInfo.Result.Outstanding;
                                            }
                                        }

                                        returnobj.Customers = new List<SaleReturnCustomer> { saleCustomer };
                                    }

                                    operationResult.Result = value;
                                }
                            }
                            else
                            {
                                operationResult.InternalException = operationResultReturn?.InternalException;
                            }
                        }
                        else
                        {
                            this.Model.BillGridViewModel.IsBindItemRunning = false;
                        }

                        break;
                    }

                case ReprintMode.Receipts:
                    {
                        if (sale != null && sale is Receipts receipt)
                        {
                            // The receipt is re-read by Id. The first customer's name, addresses
                            // and mobile are then refreshed by looking up saleCustomer.Id, and
                            // Customers is cut to that one entry.
                            OperationResult<Receipts> operationResultReceipt = await new ReceiptAccess().GetReceiptInfoValuesFromId(receipt.Id, token);
                            if (!operationResultReceipt.HasError)
                            {
                                if (operationResultReceipt.Result != null)
                                {
                                    Receipts value = operationResultReceipt.Result;

                                    if (value.Customers != null && value.Customers.Any())
                                    {
                                        var saleCustomer = value.Customers.FirstOrDefault();
                                        OperationResult<Customer> result = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(saleCustomer.Id, string.Empty, this.Model.Model.SyncHelper.SyncEngine, token);
                                        if (result != null && !result.HasError && result.Result != null)
                                        {
                                            saleCustomer.Name = result.Result.Name;
                                            saleCustomer.Address1 = result.Result.Address1;
                                            saleCustomer.Address2 = result.Result.Address2;
                                            saleCustomer.Mobile = result.Result.Mobile;
                                        }

                                        value.Customers = new List<ReceiptCustomers> { saleCustomer };
                                    }

                                    operationResult.Result = value;
                                }
                            }
                            else
                            {
                                operationResult.InternalException = operationResultReceipt?.InternalException;
                            }
                        }
                        else
                        {
                            this.Model.BillGridViewModel.IsBindItemRunning = false;
                        }

                        break;
                    }

                case ReprintMode.SaleOrder:
                    {
                        // Only the common sales order process re-reads the order by OrderNo and
                        // enriches its products and first customer. Otherwise the list item is
                        // returned unchanged.
                        if (AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                        {
                            if (sale != null && sale is SalesOrderCommon returnobj)
                            {
                                OperationResult<SalesOrderCommon> operationResultReturn = await new SalesOrderCommonRepoAccess().GetSaleFromID(returnobj.OrderNo, this.Model.Model.SyncHelper.SyncEngine, token, false);
                                if (!operationResultReturn.HasError)
                                {
                                    if (operationResultReturn.Result != null)
                                    {
                                        var value = operationResultReturn.Result;
                                        // Product enrichment here sets HSN code, product and box,
                                        // but not the expiry date that the sales return branch
                                        // adds.
                                        foreach (var item in value.Products)
                                        {
                                            OperationResult<Product> result = await new ProductRepositryAccess().GetProuctByIdAsync(item.Id, this.Model.Model.SyncHelper.SyncEngine, token);
                                            if (!result.HasError && result.Result != null)
                                            {
                                                item.HsnCode = result.Result.HsnCode;
                                                item.Product = result.Result;
                                                item.Box = result.Result.Box;
                                            }
                                        }

                                        if (value.Customers != null && value.Customers.Any())
                                        {
                                            var saleCustomer = value.Customers.FirstOrDefault();
                                            OperationResult<Customer> result = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(saleCustomer.CustomerId, string.Empty, this.Model.Model.SyncHelper.SyncEngine, token);
                                            if (result != null && !result.HasError && result.Result != null)
                                            {
                                                saleCustomer.Pincode = result.Result.Pincode;
                                                saleCustomer.Address3 = result.Result.Address3;
                                                saleCustomer.City = result.Result.City;
                                                saleCustomer.ContactPerson = result.Result.ContactName;
                                                saleCustomer.Street = result.Result.StreetName;
                                                saleCustomer.District = result.Result.DistrictName;
                                                saleCustomer.CustomerCode = result.Result.CustomerCode;
                                                saleCustomer.CID = result.Result.CID;
                                            }

                                            value.Customers = new List<SalesOrderCommonCustomer> { saleCustomer };
                                        }

                                        operationResult.Result = value;
                                    }
                                }
                                else
                                {
                                    operationResult.InternalException = operationResultReturn?.InternalException;
                                }
                            }
                            else
                            {
                                this.Model.BillGridViewModel.IsBindItemRunning = false;
                            }
                        }
                        else
                        {
                            operationResult.Result = sale;
                        }

                        break;
                    }
            }

            // This method has no catch of its own, so an exception thrown by a lookup leaves it
            // and is handled by ExecuteAsync.
            return operationResult;
        }

        /// <summary>
        /// This is async void because it is a completion callback. On error or with no data it
        /// releases the in-progress guard itself; otherwise that is left to the code it calls.
        /// </summary>
        private async void ReprintSelectionBasedOnIdSuccess(OperationResult<object> operationResult)
        {
            // HasError is read first, so operationResult must not be null here.
            if (operationResult.HasError)
            {
                this.Model.BillGridViewModel.IsBindItemRunning = false;
                ClientException.ShowError(operationResult.InternalException);
            }
            else if (operationResult.Result == null)
            {
                this.Model.BillGridViewModel.IsBindItemRunning = false;
            }
            else
            {
                await this.ReprintSelectionAction(operationResult.Result);
            }
        }

        private void SalesSuccessFinal(OperationResult<IEnumerable<Sale>> operationResult)
        {
            // The bill-cancel flag is cleared after one refresh, so later searches skip it. Focus
            // goes back to the search box in every case.
            if (isCallfromBillCancel)
            {
                Model.SalesInvoiceViewModel.RefreshSalesScreen();
                isCallfromBillCancel = false;
            }
            this.ReprintSearchViewModel.Focus();
        }

        /// <summary>
        /// The common order, return and receipt loaders each end by putting focus back in the
        /// search box.
        /// </summary>
        private void SalesOrderCommonSuccessFinal(OperationResult<IEnumerable<SalesOrderCommon>> operationResult)
        {
            this.ReprintSearchViewModel.Focus();
        }

        private void SalesReturnSuccessFinal(OperationResult<IEnumerable<SaleReturn>> operationResult)
        {
            this.ReprintSearchViewModel.Focus();
        }

        private void ReceiptSuccessFinal(OperationResult<IEnumerable<Receipts>> operationResult)
        {
            this.ReprintSearchViewModel.Focus();        
        }

        /// <summary>
        /// Opens a transaction; reached from SaleClickCommand, the SelectedSale setter and Enter.
        /// The IsBindItemRunning flag on the shared BillGridViewModel is the guard: a second open
        /// while one is running returns at once.
        /// </summary>
        public async void Sale(object sale)
        {
            try
            {
                if (this.Model.BillGridViewModel.IsBindItemRunning)
                {
                    return;
                }

                // Only the exact status "Deleted/Expired" blocks the order, with a cancelled-bill
                // alert. The guard is not set on this path, so another item can still be opened.
                if (sale is SalesOrderCommon && ((SalesOrderCommon)sale).Status.Equals("Deleted/Expired"))
                {
                    AlertHelper.SObillCancelled();
                    return;
                }
                // The virtual keypad is hidden before the transaction opens.
                this.ShowVirtualKeypad = false;
                this.ShowVirtualKeypadVisibility = this.ShowVirtualKeypad.ToVisibility();
                // The guard must be set before SelectedSale is assigned: that setter calls Sale
                // again, and the set flag makes the second call return instead of recursing.
                this.Model.BillGridViewModel.IsBindItemRunning = true;
                // An item that is not a Sale sets SelectedSale to null, which the setter stores
                // without calling Sale.
                this.SelectedSale = sale as Sale;

                // ReprintSelectionBasedOnId does the full reload, and its result goes to
                // ReprintSelectionBasedOnIdSuccess.
                this.ExecuteAsync(token => this.ReprintSelectionBasedOnId(sale, token), null, ShowWindowHelper.ShowError, null, this.ReprintSelectionBasedOnIdSuccess, true, true, "Fetching transactions");
            }
            catch (Exception exception)
            {
                // Any exception while starting releases the guard, so later selections are not
                // blocked.
                this.Model.BillGridViewModel.IsBindItemRunning = false;
                var internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        private async void ExecuteEnterCommand()
        {
            // Nothing happens unless a list item has keyboard focus, so Enter in the search box
            // opens nothing here.
            if (Keyboard.FocusedElement is ListViewItem focusedControl)
            {
                // Enter opens the list item that has keyboard focus. A Sale goes through
                // SelectedSale; any other transaction is opened directly.
                if (focusedControl.Content is Sale focusedSale)
                {
                    this.SelectedSale = focusedSale;
                }
                else
                {
                    this.Sale(focusedControl.Content);
                }
            }
        }
    }
}
