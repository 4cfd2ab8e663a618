/*
 * Builds the view model behind the sales screen and fills it with bindable state. The constructor
 * first creates the sales library instance, hands it a bridge back to this object and assigns the
 * cart elements for the requested cart type. It then takes one of two paths. For a normal cart it
 * creates a new cart and the payment, search, customer, salesman, delivery, return, reprint and
 * customization child view models, then binds defaults. For login-time creation it builds only the
 * customization and payment view models. Both paths end by setting brushes, keyboard visibility,
 * last-sale display, column widths, summary header and header visibility, and each property setter
 * raises change notification by name.
 */
using System.Globalization;
using Evvevo.POS.Core.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Platform.Sales;
using Evvevo.POS.Core.LibraryHelper.VerticalSales;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Timer = System.Timers.Timer;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesViewModel : ViewModelBase<MainViewModel>
    {
        #region Delcarations

        #region Privates

        /// <summary>
        /// Backing fields for commands the view binds to; the constructor assigns none of them.
        /// </summary>
        private ICommand paymentShortcutCommand;

        private ICommand customerClickCommand;

        private ICommand salesManClickCommand;

        private ICommand doctorClickCommand;

        private ICommand billGridShortcutCommand;

        private ICommand itemDiscountAmountShortcutCommand;

        private ICommand itemDiscountPercentageShortcutCommand;

        private ICommand incrementalSyncCommand;

        private ICommand feedbackCommand;

        private ICommand keyPadEnableCommand;

        private ICommand createSessionCommand;

        private ICommand headerMenuSelectionCommand;

        private ICommand removePriceLevelCommand;

        private ICommand removeDeliveryBillCommand;

        private ICommand logShortCut;

        private ICommand removeBillRemarksCommand;

        private ICommand removeDONumberCommand;

        private ICommand removeBillDateCommand;

        private ICommand removePrescriptionCommand;

        private ICommand removeSalesManCommand;

        private ICommand cashDrawerCommand;

        private ICommand minimizeButtonCommand;

        private ICommand categoryCollapseCommand;

        private ICommand lastSaleInfoCommand;

        private ICommand loadSoClickCommand;

        private ICommand addItemCommand;

        /// <summary>
        /// Paired salesman-view visibilities; the constructor assigns neither of them.
        /// </summary>
        private Visibility hideSalesManViewVisibility;

        private Visibility showSalesManViewVisibility;
        
        /// <summary>
        /// Assigned on both constructor paths: normal carts use the one-argument constructor,
        /// login-time creation passes true as a second argument.
        /// </summary>
        private PaymentViewModel paymentViewModel;

        /// <summary>
        /// Created only on the normal cart path, after the tab view content view model.
        /// </summary>
        private SalesReturnViewModel salesReturnViewModel;

        private ReprintViewModel reprintViewModel;

        private SalesOrderViewModel salesOrderViewModel;

        /// <summary>
        /// Created only when the configured view is Touch, so it stays null in other views.
        /// </summary>
        private CategoryProductsViewModel categoryProductsViewModel;

        private TabViewContentViewModel tabViewContentViewModel;

        private ICommand logoClickCommand;

        private SearchViewModel searchViewModel;

        private CustomerViewViewModel customerViewViewModel;

        private SalesManViewModel salesManViewModel;

        private VerticalTabContentViewModel verticalTabContentViewModel;

        /// <summary>
        /// The constructor sets the matching property to false after the right-hand layout is
        /// applied.
        /// </summary>
        private bool isProductAvailable;

        private bool hasVirtualKeypad;

        private Visibility hasVirtualKeypadVisibility;


        /// <summary>
        /// Starts false, so the constructor queries the product repository unless the property
        /// already reads true.
        /// </summary>
        private bool isProductAvailableInServer = false;      

        private OperationResult<UserUIConfiguration> userUIConfiguration;

        private bool isProductSelected;

        private Visibility showCustomerView;

        private Visibility showCustomerRemoveButton;

        private Visibility inverseShowCustomerView;

        private Visibility isSnapRightPanelView;

        /// <summary>
        /// The constructor writes this field directly on the normal cart path, so no change
        /// notification is raised for it there.
        /// </summary>
        private Visibility saveSaleVisibility;

        private bool isSaveSalesView;

        private bool showSalesManView;

        private bool enableSalesCustomization;

        /// <summary>
        /// Seeded on the normal cart path from the configured default bill discount.
        /// </summary>
        private double billDiscount;

        private object customerView;

        /// <summary>
        /// Starts at 0.
        /// </summary>
        private int flyOutZIndex = 0;

        /// <summary>
        /// Filled from the configured register name, or from the registration data when that
        /// setting is null or empty.
        /// </summary>
        private string registerName;

        private string saleCartDefaultText;

        private bool isHeaderSelectionEnable;

        private string newSaleText;

        /// <summary>
        /// Chosen in the constructor from the allowed bill and user discount modes.
        /// </summary>
        private DiscountMode billDiscountMode;

        /// <summary>
        /// Loaded only for sales-order carts when the vertical does not use the common sales-order
        /// process.
        /// </summary>
        private List<Channel> channels;

        private string lastbillId;

        private string lastbillAmountWithCurrency;

        private string lastbillPaymentMode;

        private string lastBillAmountPaidWithCurrency;

        private string lastBillChangeGivenWithCurrency;

        private double lastbillTotalQuantity;

        private double lastbillTotalItems;

        private bool toCheckLastSaleValue;

        private bool isSalesPage;

        private Visibility isExpanderHighLightOptions;

        private Channel channel;

        private SaveSalesViewModel saveSalesViewModel;

        private Visibility visibleBasedOnProdctSelection;

        private Visibility visibilityBasedOnSession;

        private Visibility searchOrScanItemTextVisibility;

        private Visibility disableBasedOnCustomerAvailable;

        private Visibility visibleBasedOnProdcutAvailable;

        private Visibility showCategoriesInSalesCart;

        private Visibility categoryVisibility;

        private Visibility categoryCollapseVisibility;

        private Visibility categoryTextVisibility;

        private Visibility categorySearchBoxVisibility;

        private Visibility lastSaleBorderVisibility;

        private Visibility virtualKeyboardVisibility;

        private bool enableBasedOnCustomer;

        private string priceLevelName;

        private string collapseIconPath;

        private bool isAvailableCategorySearch;

        private string deliveryTypeName;

        /// <summary>
        /// Holds the new cart's bill date as day, month and four-digit year separated by slashes,
        /// formatted with the invariant culture.
        /// </summary>
        private string billDate;

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool disableBasedOnSession = false;

        private Visibility headerModeSelectionVisiblity;

        private Visibility billDateVisibility;

        private Visibility tagBorderVisibility;

        private Visibility customerEditVisibility;

        private Visibility loadSOVisibility;

        private string billRemarks;

        private string itemSearchText;

        private string barcodeItemSearchText;

        private string dONumber;

        private string prescription;

        private DeliveryViewModel deliveryViewModel;

        private string transactionTypeContent;

        private ReceiptsViewModel receiptsViewModel;

        private ReceiptsSearchViewModel receiptsSearchViewModel;

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool isSpotLightSearch = false;

        private CollectionEntryViewModel collectionEntryViewModel;

        /// <summary>
        /// Starts false; the constructor recomputes it from whether the customer view model holds a
        /// customer.
        /// </summary>
        private bool isCustomerAvailable = false;

        /// <summary>
        /// Column indices used by the right-hand layout; the constructor sets neither directly.
        /// </summary>
        private int rightHandUserFirstColumnDefinition;

        private int rightHandUserSecondColumnDefinition;

        private SolidColorBrush foreground;

        private Thickness collapseBorderMargin;

        private Thickness categoryStackPanelMargin;

        private Thickness categorySearchPanelMargin;

        private SolidColorBrush fillColor;

        private bool isKeyboardHiddenAutomatically = false;

        private Product selectedBillItem;

        private Visibility lastSaleVisibility;

        #region Styles Related Properties

        /// <summary>
        /// Margins and widths used only for layout binding.
        /// </summary>
        private Thickness onScreenKeyBoardMargin;

        private Thickness salesSummaryMarginForStandard;

        private Thickness customerInfoScrollMargin;

        private Thickness salesCustomizationMargin;

        private Thickness cartTextMargin;

        private Thickness salesCartItemMargin;

        private Thickness customerViewMargin;

        private Thickness categoryProductsMargin;

        private Thickness categoryCollapseButtonMargin;

        private Thickness expressPaymentMargin;

        private Thickness lastSaleInfoMargin;

        private Thickness lastSaleInfoContainerMargin;

        private Thickness categoryWatermarktextBoxMargin;

        private double categoryHeaderWidth;

        private Thickness customerRemoveIconMargin;

        private Thickness salesCustomizatiomMoreOptionMargin;

        private Thickness tagContainerMargin;

        private Thickness salesManTagMargin;

        private Thickness totalItemCountMargin;

        #endregion

        private string salesManName;

        private Visibility salesManTagVisibility;

        /// <summary>
        /// Minimum widths of the two panels, exposed through the notifying properties below.
        /// </summary>
        private double leftPanelMinWidth;

        private double rightPanelMinWidth;

        private string rightHandUserFirstColumnDefinitionWidth;

        private string standardUserFirstColumnDefinitionWidth;

        private double standardUserFirstColumnWidth;

        private int totalItemCount;

        private Visibility disableBasedOnProdcutAvailable;

        private string rateHistoryQueryParam;

        private Visibility lastBillVisibility;
        
        /// <summary>
        /// Warning visibility and count for offline bills; the constructor calls
        /// UpdateOfflineBillsCount before building the cart.
        /// </summary>
        private Visibility offlineBillWarning;

        private int offlineBillCount;

        private string searchWaterMarkContent;

        /// <summary>
        /// Holds an application resource: "EmptyCart" when products exist on the server, otherwise
        /// "NoItemFoundInServer".
        /// </summary>
        private object cartIcon;

        private SalesInvoiceViewModel salesInvoiceViewModel;

        private ICommand addCommand;

        private ICommand cartCommand;

        private Visibility headerContentVisibility;

        private Visibility addCartVisibility;

        private Visibility headerTypeContentVisibility;

        private Visibility customerBorderVisibility;

        private bool checkNetworkConnectionStop;

        private string backContent;

        /// <summary>
        /// Starts Collapsed.
        /// </summary>
        private Visibility openSessionContentVisibility = Visibility.Collapsed;

        private bool enableCategoryProducts;

        private bool isCreateNewPopupInvoked;

        private Visibility sessionVisibility;

        /// <summary>
        /// Made visible only under third-party login: sales for invoice and sales-order carts,
        /// collection for collection-entry carts.
        /// </summary>
        private Visibility salesVisibility;

        private Visibility collectionVisibility;
        #endregion

        #endregion

        #region Intializations

        /// <summary>
        /// isLoginCreation selects the reduced login path; cartType picks the cart kind;
        /// isBulkOrderSales marks the cart as bulk and synchronous; isReceipts also triggers the
        /// receipt view models.
        /// </summary>
        public SalesViewModel(MainViewModel model, bool isLoginCreation = false, CartType cartType = CartType.Invoice, bool isBulkOrderSales = false, bool isReceipts = false)
            : base(model)
        {
            Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel constructor starts ---", MethodInfo.GetCurrentMethod(), string.Empty);
            // The instance must exist before its bridge is set, because the bridge is assigned on
            // it on the next lines.
            SalesLibraryInstance = new SalesLibraryInstance();
            Evvevo.POS.Core.Exceptions.Log.Info("for testing ---", MethodInfo.GetCurrentMethod(), string.Empty);
            // The bridge receives this view model, so the sales library can reach back to the
            // client through it.
            SalesLibraryInstance.SalesToClientBridge = new SalesClientLibrary(this);
            Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel before GetSalesVerticalMediater ---", MethodInfo.GetCurrentMethod(), string.Empty);
            // The vertical mediater from the common client bridge is passed with the cart type so
            // the library can assign its sales elements.
            ISalesVerticalMediater verticalMediater = Model.CommonClientBridge.GetSalesVerticalMediater();
            SalesLibraryInstance.SalesLibraryAccess.AssignSalesElements(cartType, verticalMediater);
            // The current local time, stored as text formatted with the invariant culture.
            LoginTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            // Both are cleared before any cart is built.
            Sale = null;
            SalesOrder = null;
            RegisterName = string.IsNullOrEmpty(AppSettings.WebReporter.RegisterName) ?
                                                Model.RegistrationData?.Register?.Name :
                                                AppSettings.WebReporter.RegisterName;
            IsReceiptPage = false;
            IsSaleReturnPage = false;
            IsAlreadyCustomerInSaleReturn = false;
            Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel before InitializeVerticalObjCreation ---", MethodInfo.GetCurrentMethod(), string.Empty);
            // Vertical objects are initialized before the product check and everything after it.
            Model.InitializeVerticalObjCreation();
            // Blocks on the task; if the task or its inner result is null the value falls back to
            // false, and a value already true is kept without querying.
            IsProductAvailableInServer = IsProductAvailableInServer ? IsProductAvailableInServer : new ProductRepositryAccess().GetProuctAvailableAsync(Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result ?? false;
            // Refreshes the offline bill count before either construction path runs.
            UpdateOfflineBillsCount();

            Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel before !isLoginCreation ---", MethodInfo.GetCurrentMethod(), string.Empty);
            // The normal path: a full cart with all child view models.
            if (!isLoginCreation)
            {

                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel inside !isLoginCreation ---", MethodInfo.GetCurrentMethod(), string.Empty);
                // A fresh Guid identifies each new cart, and the bill date text is read from the
                // cart just created.
                CartSegment = new CartSegment(Guid.NewGuid());
                BillDate = CartSegment.BillDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                CartSegment.CartType = cartType;
                ShowCustomerView = Visibility.Collapsed;
                ShowCustomerRemoveButton = Visibility.Collapsed;
                saveSaleVisibility = Visibility.Collapsed;
                // A bulk order is also put into synchronous mode, so both flags always match the
                // one argument.
                CartSegment.IsBulkOrder = isBulkOrderSales;
                CartSegment.IsSynchronousMode = isBulkOrderSales;
                IsReceiptPage = isReceipts;
                // Receipt view models are created when either the flag is set or the cart type is
                // Receipt.
                if (isReceipts || cartType == CartType.Receipt)
                {
                    ReceiptsSearchViewModel = new ReceiptsSearchViewModel(this);
                    ReceiptsViewModel = new ReceiptsViewModel(this);
                }

                // Under third-party login only invoice, sales-order and collection-entry carts
                // record a landing screen value, then the configuration file is written.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && CartSegment != null && (CartSegment.CartType == CartType.Invoice || CartSegment.CartType == CartType.SalesOrder || CartSegment.CartType == CartType.CollectionEntry))
                {
                    if (CartSegment.CartType == CartType.Invoice)
                    {
                        Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.LandingScreenValue = "Invoice";
                        SalesVisibility = Visibility.Visible;
                    }
                    else if (CartSegment.CartType == CartType.SalesOrder)
                    {
                        Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.LandingScreenValue = "Order";
                        SalesVisibility = Visibility.Visible;
                    }
                    else
                    {
                        Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.LandingScreenValue = "Collection Entry";
                        CollectionVisibility = Visibility.Visible;
                    }
                    ConfigFileResolver.WriteConfigurationFile();
                }

                // Payment and search are created before CreateSubSalesElements runs, and the
                // customer, salesman and delivery view models after it.
                PaymentViewModel = new PaymentViewModel(this);
                SearchViewModel = new SearchViewModel(this);
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel before CreateSubSalesElements ---", MethodInfo.GetCurrentMethod(), string.Empty);
                CreateSubSalesElements();
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel after CreateSubSalesElements ---", MethodInfo.GetCurrentMethod(), string.Empty);
                CustomerViewViewModel = new CustomerViewViewModel(this);
                SalesManViewModel = new SalesManViewModel(this);
                DeliveryViewModel = new DeliveryViewModel(this);
                // Only collection-entry carts get a collection entry view model.
                if (cartType == CartType.CollectionEntry)
                {
                    CollectionEntryViewModel = new CollectionEntryViewModel(this);
                }
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel after Customer, salesman, deliver vms ---", MethodInfo.GetCurrentMethod(), string.Empty);
                // Stores the enum name as text, for example "SalesOrder".
                Model.CartType = CartSegment.CartType.ToString();
                Model.ShowPreview = AppSettings.WebReporter.CountrySpecific.ShowPreview.ToVisibility();
                Model.IsSupportSO = AppSettings.WebReporter.AppType.HasSalesOrderOption;
                // True for every cart type except SalesOrder, including receipts and collection
                // entry.
                IsSalesPage = CartSegment.CartType != CartType.SalesOrder;
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel before saveCartID ---", MethodInfo.GetCurrentMethod(), string.Empty);                             
                // Called with no cancellation token, so it cannot be cancelled from here.
                SaveCartId(CancellationToken.None);
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel before !isLoginCreation ---", MethodInfo.GetCurrentMethod(), string.Empty);

                if (ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Touch)
                {
                    CategoryProductsViewModel = new CategoryProductsViewModel(this);
                    ShowCategoriesInSalesCart = CategoryProductsViewModel.ShowCategoriesInSalesCart;
                }

                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel after Customer, salesman, deliver vms ---", MethodInfo.GetCurrentMethod(), string.Empty);
                TabViewContentViewModel = new TabViewContentViewModel(this);
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel initializing Sales return viewmodel ---", MethodInfo.GetCurrentMethod(), string.Empty);
                SalesReturnViewModel = new SalesReturnViewModel(this);
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel initializing reprint viewmodel ---", MethodInfo.GetCurrentMethod(), string.Empty);
                // The reprint view model gets the cart type and the reprint entry of the menu
                // list.
                ReprintViewModel = new ReprintViewModel(this, cartType, AppSettings.MenuList.RePrint);
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel after tabview, salesreturn, reprint vms ---", MethodInfo.GetCurrentMethod(), string.Empty);
                BillDiscount = AppSettings.WebReporter.ConfigurationFactory.DefaultBillDiscount;

                // Any installation type other than "Live", compared without regard to case, is
                // shown in upper case inside brackets, for example "[DEMO]". Live installations
                // show nothing, and so does a missing installation type.
                if (Model.RegistrationData?.InstallationType != null && !Model.RegistrationData.InstallationType.Equals("Live", StringComparison.OrdinalIgnoreCase))
                {
                    InstallationType = $"[{Model.RegistrationData?.InstallationType?.ConvertUpper()}]";
                }
                else
                {
                    InstallationType = string.Empty;
                }

                // Amount mode needs an allowed bill mode of 0 or 1 and a user mode that passes:
                // for example, allowed 1 without third-party login gives Amount; allowed 1,
                // third-party, user mode 2 gives Percentage; user mode 0 or 1 gives Amount;
                // allowed 2 always gives Percentage.
                if ((AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == 1 || 
                     AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == 0) && 
                   (!(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode != 1) || AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == 0))
                {
                    BillDiscountMode = DiscountMode.Amount;
                }                    
                else
                {
                    BillDiscountMode = DiscountMode.Percentage;
                }
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel before SalesCustomizationClientViewModel ---", MethodInfo.GetCurrentMethod(), string.Empty);
                // Created with isLoginCreation, which is false on this path.
                SalesCustomizationClientViewModel = new SalesCustomizationClientViewModel(this, isLoginCreation);
                ActiveOffers = ClientHelper.ActiveOffers;
                // Blocks on both the task and its inner result while loading channels, after
                // default tags are fetched.
                if (CartSegment != null && CartSegment.CartType == CartType.SalesOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                {
                    GetDefaultTags();
                    Channels = new ChannelRepositryAccess().GetChannelList(Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                }
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel before SetHeaderMenu ---", MethodInfo.GetCurrentMethod(), string.Empty);
                // The header menu is set before the default customer and price level are bound.
                SetHeaderMenu();
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel after SetHeaderMenu ---", MethodInfo.GetCurrentMethod(), string.Empty);
                BindDefaultCustomer();
                BindDefaultPriceLevel();               
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel inside !isLoginCreation ends ---", MethodInfo.GetCurrentMethod(), string.Empty);
            }
            else
            {
                // The login path: no cart is created, so later steps that test the cart for null
                // take their fallback branches when it is null.
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel inside else part of !isLoginCreation ---", MethodInfo.GetCurrentMethod(), string.Empty);
                SalesCustomizationClientViewModel = new SalesCustomizationClientViewModel(this, isLoginCreation);
                // The second argument true selects the payment view model's login-time form.
                PaymentViewModel = new PaymentViewModel(this, true);
                Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel inside else part of !isLoginCreation ends ---", MethodInfo.GetCurrentMethod(), string.Empty);
            }
            // Both brushes come from application-wide resources looked up by key.
            Foreground = (SolidColorBrush)Application.Current.Resources["LiveSearchBackgroundColorBrush"];
            FillColor = (SolidColorBrush)Application.Current.Resources["CatCollapsedButtonBackgroundBrush"];

            // Computed before and again after the right-hand layout is applied; false whenever the
            // customer view model is null, which can happen on the login path.
            IsCustomerAvailable = CustomerViewViewModel?.Customer != null;

            SetRightHandUserExperience();
            IsProductAvailable = false;
            IsCustomerAvailable = (CustomerViewViewModel?.Customer != null) ? true : false;
            Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel before SetHeaderLogo ---", MethodInfo.GetCurrentMethod(), string.Empty);

            SetHeaderLogo();

            Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel after SetHeaderLogo ---", MethodInfo.GetCurrentMethod(), string.Empty);
            ExpiryWarningContent = (AppSettings.WebReporter.IsExpiryAlert && !string.IsNullOrEmpty(AppSettings.WebReporter.ExpiryAlertShortContent)) ? AppSettings.WebReporter.ExpiryAlertShortContent : string.Empty;
            // Follows the in-built keyboard setting from the configuration view model, and the
            // keyboard visibility is derived from it.
            HasVirtualKeypad = Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.InBuiltKeyBoardRequired ? true : false;
            VirtualKeyboardVisibility = HasVirtualKeypad.ToVisibility();

            // Sets the collapse icon path, then the tag border visibility.
            SetCollapseIconPathAfterHold();
            SetTagBorderVisibility();

            // Stores the main window's current height in the shared settings.
            AppSettings.WebReporter.ActualHeight = Application.Current.MainWindow.ActualHeight;
            // The remove button margin is set only when the customization view model is present.
            if (SalesCustmizationViewModel != null)
            {
                SalesCustmizationViewModel.SetRemoveButtonMargin(false);
            }
            // The delegate reads the sync engine each time it is invoked, so it uses the model's
            // engine at that moment, not at construction.
            DeliveryAddressRepositoryAccess = new DeliveryAddressRepositoryAccess(() => Model.SyncHelper.SyncEngine);
            Evvevo.POS.Core.Exceptions.Log.Info("SalesViewModel constructor ends ---", MethodInfo.GetCurrentMethod(), string.Empty);
            // The last sale is shown only for invoice carts outside third-party login; every other
            // case, including a missing cart, hides it.
            if (CartSegment != null && CartSegment.CartType == CartType.Invoice && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                ShowLastSaleInformation();
            }
            else
            {
                LastSaleVisibility = Visibility.Collapsed;
            }
            // The icon depends on the server product check made earlier in the constructor.
            CartIcon = IsProductAvailableInServer ? Application.Current.Resources["EmptyCart"] : Application.Current.Resources["NoItemFoundInServer"];
            // A splitter width of 0 with the right-hand option gives "3.5*"; otherwise the number
            // as text, so 400 gives "400" and 0 without the option gives "0".
            RightHandUserFirstColumnDefinitionWidth = AppSettings.WebReporter.GridSplitterWidth == 0 && ConfigFileResolver.ConfigInfo.EnableRightHandOption ? "3.5*" : AppSettings.WebReporter.GridSplitterWidth + "";
            // A splitter width of 0 gives "6.5*"; otherwise the width as text, for example "400".
            StandardUserFirstColumnDefinitionWidth = AppSettings.WebReporter.GridSplitterWidth == 0 ? "6.5*" : AppSettings.WebReporter.GridSplitterWidth + "";
            // Sales orders and collection entry get their own summary headers; every other case,
            // including a missing cart, uses the sales summary header.
            if (CartSegment?.CartType == CartType.SalesOrder)
            {
                TotalViewModel.SalesSummaryHeader = Evvevo.POS.Core.Properties.Resources.OrderSummary_Header;
            }
            else if (CartSegment?.CartType == CartType.CollectionEntry)
            {
                TotalViewModel.SalesSummaryHeader = Evvevo.POS.Core.Properties.Resources.Collection_Summary_Grouping_UI;
            }
            else
            {
                TotalViewModel.SalesSummaryHeader = Evvevo.POS.Core.Properties.Resources.Sales_Summary_Grouping_UI;
            }
            // Left margin by digit count: 0 to 9 items gives 35, 10 to 99 gives 26, 100 or more
            // gives 18.
            TotalItemCountMargin = (TotalItemCount > 9 && TotalItemCount < 100) ? new Thickness(26, 0, 0, 0) : TotalItemCount > 99 ? new Thickness(18, 0, 0, 0) : new Thickness(35, 0, 0, 0);
            // When a search shortcut is bound, its key is appended in brackets, for example "[F3]"
            // after the watermark text; otherwise the plain watermark is used.
            SearchWaterMarkContent = string.IsNullOrEmpty(ShortcutBindings.GetKey(Model.SyncHelper.SyncEngine, "search")) ?
                                                                                                Evvevo.POS.Core.Properties.Resources.Item_Search_Watermark_Text :
                                                                                                Evvevo.POS.Core.Properties.Resources.Item_Search_Watermark_Text + " [" + ShortcutBindings.GetKey(Model.SyncHelper.SyncEngine, "search") + "]";

            // Exactly one of the two header visibilities is Visible, chosen by the header content
            // type setting.
            HeaderContentVisibility = AppSettings.WebReporter.AppType.HeaderContentType ? Visibility.Visible : Visibility.Collapsed;
            HeaderTypeContentVisibility = !AppSettings.WebReporter.AppType.HeaderContentType ? Visibility.Visible : Visibility.Collapsed;
        }

        public SalesLibraryInstance SalesLibraryInstance { get; set; }
        /// <summary>
        /// Forwards to the instance created first in the constructor, so it needs
        /// SalesLibraryInstance to be non-null.
        /// </summary>
        public ISalesLibraryAccess SalesLibraryAccess => SalesLibraryInstance.SalesLibraryAccess;

        public DeliveryAddressRepositoryAccess DeliveryAddressRepositoryAccess { get; set; }

        public Action SaleHistoryAction { get; set; }

        public List<Sale> SaleList { get; set; }

        public object SalesViewObject { get; set; }

        public bool IsSaleReturnPage { get; set; }

        public bool IsReceiptPage { get; set; }

        public bool IsAlreadyCustomerInSaleReturn { get; set; }

        /// <summary>
        /// Default grid sizes for the right-hand layout; these are plain properties without change
        /// notification.
        /// </summary>
        public string RightHandUserSecondColumnDefinitionWidth { get; set; } = "3.5*";

        public int RightHandUserFirstRowColumnDefinition { get; set; } = 0;

        public int RightHandUserSecondRowColumnDefinition { get; set; } = 1;

        public int RightHandUserThirdRowColumnDefinition { get; set; } = 2;
        public string RightHandUserFirstRowColumnDefinitionWidth { get; set; } = "Auto";

        public string RightHandUserSecondRowColumnDefinitionWidth { get; set; } = "7.50*";

        public string RightHandUserThirdRowColumnDefinitionWidth { get; set; } = "auto";

        /// <summary>
        /// Setters notify by string literal, so a rename must also change the string passed to
        /// OnPropertyChanged.
        /// </summary>
        public Visibility OfflineBillWarning
        {
            get { return offlineBillWarning; }
            set
            {
                offlineBillWarning = value;
                OnPropertyChanged("OfflineBillWarning");
            }
        }

        /// <summary>
        /// Holds the offline bill count; the setter raises notification under the name
        /// "OfflineBillsCount".
        /// </summary>
        public int OfflineBillsCount
        {
            get { return offlineBillCount; }
            set
            {
                offlineBillCount = value;
                OnPropertyChanged("OfflineBillsCount");
            }
        }

        /// <summary>
        /// Notifies through nameof, so a rename keeps the event name in step.
        /// </summary>
        public bool EnableCategoryProducts
        {
            get
            {
                return enableCategoryProducts;
            }
            set
            {
                enableCategoryProducts = value;
                OnPropertyChanged(nameof(EnableCategoryProducts));
            }
        }

        #region Styles Related Properties

        /// <summary>
        /// Set once by the constructor from the splitter width and the right-hand option.
        /// </summary>
        public string RightHandUserFirstColumnDefinitionWidth
        {
            get { return rightHandUserFirstColumnDefinitionWidth; }
            set
            {
                rightHandUserFirstColumnDefinitionWidth = value;
                OnPropertyChanged("RightHandUserFirstColumnDefinitionWidth");
            }
        }

        /// <summary>
        /// Set once by the constructor from the splitter width.
        /// </summary>
        public string StandardUserFirstColumnDefinitionWidth
        {
            get { return standardUserFirstColumnDefinitionWidth; }
            set
            {
                standardUserFirstColumnDefinitionWidth = value;
                OnPropertyChanged("StandardUserFirstColumnDefinitionWidth");
            }
        }

        public double StandardUserFirstColumnWidth
        {
            get { return standardUserFirstColumnWidth; }
            set
            {
                standardUserFirstColumnWidth = value;
                OnPropertyChanged("StandardUserFirstColumnWidth");
            }
        }

        /// <summary>
        /// The count's margin is set once in the constructor; this setter raises only its own
        /// notification.
        /// </summary>
        public int TotalItemCount
        {
            get { return totalItemCount; }
            set
            {
                totalItemCount = value;
                OnPropertyChanged("TotalItemCount");
            }
        }

        public double LeftPanelMinWidth
        {
            get { return leftPanelMinWidth; }
            set
            {
                leftPanelMinWidth = value;
                OnPropertyChanged("LeftPanelMinWidth");
            }
        }

        public double RightPanelMinWidth
        {
            get { return rightPanelMinWidth; }
            set
            {
                rightPanelMinWidth = value;
                OnPropertyChanged("RightPanelMinWidth");
            }
        }

        /// <summary>
        /// Initialized from the live-search background brush resource.
        /// </summary>
        public SolidColorBrush Foreground
        {
            get { return foreground; }
            set
            {
                foreground = value;
                OnPropertyChanged("Foreground");
            }
        }

        #endregion
        #endregion
    }
}
