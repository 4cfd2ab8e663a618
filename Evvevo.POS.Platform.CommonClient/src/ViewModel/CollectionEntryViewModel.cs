/*
 * Drives the collection-entry screen, where due bills are gathered, reviewed and totalled.
 * `CollectionEntrySyncAlone` fetches bills by a typed filter or by customer. `LoadIdSuccess`
 * merges them into `CollectionEntrySale` with serial numbers from 1, and `BindBillitems` binds the
 * customer and pushes the summed totals into the shared `TotalViewModel`. Choosing a row runs
 * `Sale`, which loads the full bill on a background task; `SalesSelectionOption` sets
 * `SalesInvoice`, which `LoadSale` then reads to rebuild the cart segment and bill-grid products
 * before the flyout opens. Previous and next navigation move through the list by serial number.
 * State is shared with the owning `SalesViewModel`, whose cart segment, totals and focus bridge
 * are changed here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.View.CollectionEntry;
using Evvevo.POS.Platform.Registration.DataAccess;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.DataAccess;
using Evvevo.POS.CoreHelper.DataBase;
using System.Globalization;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.Platform.Sales;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Extends the OK/Cancel base so the same instance can act as the data context of the invoice
    /// picker dialog. Its `OkCommand` closes the picker once an item is chosen, while the rest of
    /// the class serves the main collection-entry view and its detail flyout.
    /// </summary>
    public class CollectionEntryViewModel : OkCancelViewModel<SalesViewModel>
    {
        #region Private Fields

        private ICommand keyPadEnableCommand;
        private ICommand deleteCloseCommand;
        private ICommand showTransaction;
        private ICommand fullCloseCommand;
        private ICommand clearReceiptEntries;
        private ICommand refreshNetwork;
        /// <summary>
        /// True once the merged list holds at least one bill. `Focus` and `ClearEntries` act only
        /// while it is set, and `PerformCollectionEntryOperation` needs it before binding the
        /// customer.
        /// </summary>
        private bool isDueBillAvailable = false;
        private bool showVirtualKeypad;
        private object content;
        private SaleRepositryAccess saleRepositry;
        /// <summary>
        /// The merged, serially numbered list of bills shown in the main grid. Previous/next
        /// navigation, the totals and the duplicate checks all read this one collection.
        /// </summary>
        private IEnumerable<Sale> collectionEntrySale;
        /// <summary>
        /// The row currently selected in the main grid. `DeleteHold` and `ShowTransactionDetails`
        /// fall back to it when their command parameter is null.
        /// </summary>
        private Sale selectedCollectionEntrySale;
        private Customer selectedCustomer;
        private Visibility deleteCloseCommandVisiblity;
        private Visibility showToastMsg = Visibility.Collapsed;
        private string toastAlertMessage;
        private ICommand scrollCommand;
        private ICommand okCommand;
        private ICommand previousBillCommand;
        private ICommand nextBillCommand;
        /// <summary>
        /// Candidates shown in the picker when an id search returns more than one bill. It is
        /// separate from `collectionEntrySale` until the user confirms a choice.
        /// </summary>
        private IEnumerable<Sale> collectionEntryList;
        private double loadPopupHeight;
        private double loadViewWidth;
        private double flyoutWidth;
        /// <summary>
        /// The picker's current choice. `CanValidate` enables OK only while it is non-null.
        /// </summary>
        private Sale selectedCollectionEntryItem;
        private ObservableCollection<SaleProduct> saleProducts;
        private bool flyoutSettingClose;
        private bool flyoutSettingOpen;
        private IEnumerable<TabControlDetail> activeReprintView;
        private string saleDate;
        private string createdBy;
        private string branchName;
        private string registerName;
        private string salesPerson;
        private Visibility salesPersonVisibility;
        private Visibility deliveryTypeVisibility;
        private string deliveryTypeName;
        private string customerName;
        private string customerMobile;
        private string customerEmail;
        private string customerAddress1;
        private string shippingAddress;
        private string shippingName;
        private string shippingMobile;
        private string panNumber;
        private string customerAddress2;
        private string customerAddressDetails;
        private string customerDetails;
        private Visibility panNumberVisibility;
        private Visibility isAvailableAddress;
        private Visibility isAvailableCustomerDetails;
        /// <summary>
        /// 1-based serial of the bill shown in the flyout, set by `SalesSelectionOption` together
        /// with `totalBills`.
        /// </summary>
        private int currentBillNo;
        private int totalBills;
        private bool previousBillEnabled;
        private bool nextBillEnabled;
        private Visibility showNoNetwork = Visibility.Collapsed;
        private Visibility showNoDueBills = Visibility.Collapsed;
        private Visibility shippingAddressVisibility;
        private Visibility emptyHeaderVisibility = Visibility.Collapsed;
        private Visibility emptyViewVisibility;
        private Visibility showAlertToastMsg = Visibility.Collapsed;
        private int totalItemCount;
        private Thickness totalItemCountMargin;
        private Visibility sessionVisibility;
        /// <summary>
        /// Records whether the last search came from a scanned or typed id. `LoadIdSuccess` uses it
        /// to choose the toast text and whether to open the picker; `BindBillitems` uses it to
        /// decide whether to fetch the customer.
        /// </summary>
        private SearchModule currentSearchModule;
        private string searchText;
        /// <summary>
        /// Toggled false then true to make a bound focus trigger fire again (see `OnFocus`).
        /// </summary>
        private bool userShouldEditValueNow;
        private ICommand assignFocusCommand;
        private double leftPanelMinWidth;
        private double rightPanelMinWidth;
        private string standardUserFirstColumnDefinitionWidth;
        private string watermarkSearchText;

        #endregion Private Fields

        #region Public Constructors

        public CollectionEntryViewModel(SalesViewModel model)
            : base(model)
        {
            Model = model;
            // Builds a fresh payment view model for this screen on the shared sales model. The
            // constructor flag is passed as false.
            Model.PaymentViewModel = new PaymentViewModel(Model, false);
            SaleRepositry = new SaleRepositryAccess();
            // Remembers the cart type in force when the screen opened. `ClearScreen` restores it
            // if the cart has since become a suspended-bills cart.
            MainCartType = Model.CartSegment.CartType;
            // Switches the shared totals panel from its sales layout to the collection-entry
            // layout.
            Model.TotalViewModel.SalesViewVisibility = Visibility.Collapsed;
            Model.TotalViewModel.CollectionEntryVisibility = Visibility.Visible;

            // Derives the picker height from the scroll height: whole 54-unit rows are counted and
            // each is given 40 units. For a scroll height of 600, 600/54 = 11.1, truncated to 11,
            // gives 440.
            double height = AppSettings.WebReporter.CalculateScrollHeight();
            double numbersOfProducts = height / 54;
            LoadPopupHeight = Math.Truncate(numbersOfProducts) * 40;
            // Widths are fixed percentages of the main window's actual width taken at
            // construction. For a 1600-wide window, the load view is 880 and the flyout 1200. They
            // are not recomputed if the window is resized later.
            LoadViewWidth = (Application.Current.MainWindow.ActualWidth * 55) / 100;
            FlyoutWidth = (Application.Current.MainWindow.ActualWidth * 75) / 100;
            // The empty state shows either the no-due-bills message or the no-network message,
            // depending on connectivity at construction; `Refresh` later switches from the second
            // to the first.
            if (AppSettings.WebReporter.IsInternetAvailable())
            {
                ShowNoDueBills = Visibility.Visible;
            }
            else
            {
                ShowNoNetwork = Visibility.Visible;
            }
            // Starts on the empty view. `BindBillitems` replaces it with the selection view once
            // bills are loaded.
            Content = new CollectionEntryEmpty(this);
            EmptyViewVisibility = Visibility.Visible;

            if (model.SalesCustmizationViewModel != null)
            {
                model.SalesCustmizationViewModel.SetHoldItemCount();
            }

            // The margin maps the count's digit width to a left inset: 1 to 9 gives 35, 10 to 99
            // gives 26, 100 and above gives 18. With the starting count of 1 the inset is 35.
            // `LoadIdSuccess` and `DeleteHold` repeat the same mapping.
            TotalItemCount = 1;
            TotalItemCountMargin = (TotalItemCount > 9 && TotalItemCount < 100) ? new Thickness(26, 0, 0, 0) : TotalItemCount > 99 ? new Thickness(18, 0, 0, 0) : new Thickness(35, 0, 0, 0);

            SetCollectionEntryProperties();

            // Shows the plain search watermark when no "search" shortcut is bound. Otherwise the
            // bound key is appended in square brackets. The key is looked up twice, once for the
            // test and once for the text.
            WatermarkSearchText = string.IsNullOrEmpty(ShortcutBindings.GetKey(Model.Model.SyncHelper.SyncEngine, "search")) ? Resources.Search_Collectionentry : Resources.Search_Collectionentry + " [" + ShortcutBindings.GetKey(Model.Model.SyncHelper.SyncEngine, "search") + "]";
        }

        #endregion Public Constructors

        #region Public Properties

        public SalesViewModel Model { get; set; }


        public bool IsDueBillAvailable
        {
            get
            {
                return isDueBillAvailable;
            }
            set
            {
                isDueBillAvailable = value;
                OnPropertyChanged("IsDueBillAvailable");
            }
        }

        public bool IsVirtualKeyBoardRequired
        {
            get
            {
                // Read live from the configuration on each access, so a change there shows up
                // without rebuilding this view model.
                return Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.InBuiltKeyBoardRequired;
            }
        }

        public ICommand KeyPadEnableCommand
        {
            // Each command property builds its `RelayCommand` on first access and returns the
            // cached instance afterwards, so bindings always receive the same object.
            get { return keyPadEnableCommand ?? (keyPadEnableCommand = new RelayCommand(EnableVirtualKeyBoard)); }
        }

        public ICommand DeleteCloseCommand
        {
            get { return deleteCloseCommand ?? (deleteCloseCommand = new RelayCommand<Sale>(DeleteHold)); }
        }

        public ICommand ShowTransaction
        {
            get { return showTransaction ?? (showTransaction = new RelayCommand<Sale>(ShowTransactionDetails)); }
        }

        public ICommand FullCloseCommand
        {
            get { return fullCloseCommand ?? (fullCloseCommand = new RelayCommand(FullClose)); }
        }


        public ICommand ClearReceiptEntries
        {
            get { return clearReceiptEntries ?? (clearReceiptEntries = new RelayCommand(ClearEntries)); }
        }

        public ICommand ScrollCommand
        {
            get { return scrollCommand ?? (scrollCommand = new RelayCommand<ScrollChangedEventArgs>(Scroll)); }
        }
        public ICommand RefreshNetwork
        {
            get { return refreshNetwork ?? (refreshNetwork = new RelayCommand(Refresh)); }
        }

        public ICommand OkCommand
        {
            // The picker's OK button executes `Validate` with the dialog window. `CanValidate`
            // decides when the button is enabled.
            get { return okCommand ?? (okCommand = new RelayCommand<Window>(Validate, CanValidate)); }
        }

        public ICommand PreviousBillCommand
        {
            get { return previousBillCommand ?? (previousBillCommand = new RelayCommand(PreviousBill)); }
        }

        public ICommand NextBillCommand
        {
            get { return nextBillCommand ?? (nextBillCommand = new RelayCommand(NextBill)); }
        }
        public ICommand AssignFocusCommand
        {
            get { return assignFocusCommand ?? (assignFocusCommand = new RelayCommand(OnFocus)); }
        }

        /// <summary>
        /// The bill currently loaded in the flyout. `SalesSelectionOption` and
        /// `SalesSelectionAction` set it, and `LoadSale`, `ToAssignCartValues` and previous/next
        /// navigation read it.
        /// </summary>
        public Sale SalesInvoice { get; set; }

        public IEnumerable<Sale> CollectionEntrySale
        {
            get
            {
                return collectionEntrySale;
            }

            set
            {
                collectionEntrySale = value;
                OnPropertyChanged("CollectionEntrySale");
            }
        }

        public string WatermarkSearchText
        {
            get
            {
                return watermarkSearchText;
            }

            set
            {
                watermarkSearchText = value;
                OnPropertyChanged("WatermarkSearchText");
            }
        }

        public IEnumerable<Sale> CollectionEntryList
        {
            get
            {
                return collectionEntryList;
            }

            set
            {
                collectionEntryList = value;
                OnPropertyChanged("CollectionEntryList");
            }
        }

        public Sale SelectedCollectionEntrySale
        {
            get
            {
                return selectedCollectionEntrySale;
            }

            set
            {
                selectedCollectionEntrySale = value;
                OnPropertyChanged("SelectedCollectionEntrySale");
            }
        }

        public string StandardUserFirstColumnDefinitionWidth
        {
            get
            {
                return standardUserFirstColumnDefinitionWidth;
            }
            set
            {
                standardUserFirstColumnDefinitionWidth = value;
                OnPropertyChanged("StandardUserFirstColumnDefinitionWidth");
            }
        }



        public bool FlyoutSettingClose
        {
            get
            {
                return flyoutSettingClose;
            }

            set
            {
                flyoutSettingClose = value;
                OnPropertyChanged("FlyoutSettingClose");
            }
        }

        public double LeftPanelMinWidth
        {
            get
            {
                return leftPanelMinWidth;
            }

            set
            {
                leftPanelMinWidth = value;
                OnPropertyChanged("LeftPanelMinWidth");
            }
        }

        public double RightPanelMinWidth
        {
            get
            {
                return rightPanelMinWidth;
            }

            set
            {
                rightPanelMinWidth = value;
                OnPropertyChanged("RightPanelMinWidth");
            }
        }

        public bool FlyoutSettingOpen
        {
            get
            {
                return flyoutSettingOpen;
            }

            set
            {
                flyoutSettingOpen = value;

                // Closing the flyout writes the list-wide totals back into the shared totals
                // panel, replacing those computed for the single bill in `LoadSaleCartSuccess`. It
                // also clears the print-screen flag and returns focus to the main view. Opening
                // the flyout only reports focus to the bridge with the second flag set.
                if (!value)
                {
                    AssignTotalViewModelData();
                    Model.CartSegment.IsPrintScreen = false;
                    Model.BillGridViewModel.Model.Model.SalesToClientBridge.CurrentViewOnFocus(false, false);
                }
                else
                {
                    Model.BillGridViewModel.Model.Model.SalesToClientBridge.CurrentViewOnFocus(false, true);
                }

                OnPropertyChanged("FlyoutSettingOpen");
            }
        }

        public Visibility SessionVisibility
        {
            get
            {
                return sessionVisibility;
            }
            set
            {
                sessionVisibility = value;
                OnPropertyChanged("SessionVisibility");
            }
        }

        public IEnumerable<TabControlDetail> ActiveReprintView
        {
            get
            {
                return activeReprintView;
            }

            set
            {
                activeReprintView = value;
                OnPropertyChanged("ActiveReprintView");
            }
        }

        /// <summary>
        /// Shared repository used by `CollectionEntrySyncAlone`. The setter raises no change
        /// notification, since the value is not bound.
        /// </summary>
        public SaleRepositryAccess SaleRepositry
        {
            get
            {
                return saleRepositry;
            }

            set
            {
                saleRepositry = value;
            }
        }

        public bool ShowVirtualKeypad
        {
            get { return showVirtualKeypad; }
            set
            {
                showVirtualKeypad = value;
                OnPropertyChanged("ShowVirtualKeypad");
            }
        }

        public Visibility EmptyHeaderVisibility
        {
            get { return emptyHeaderVisibility; }
            set
            {
                emptyHeaderVisibility = value;
                OnPropertyChanged("EmptyHeaderVisibility");
            }
        }

        public Visibility ShowToastMsg
        {
            get { return showToastMsg; }
            set
            {
                showToastMsg = value;
                OnPropertyChanged("ShowToastMsg");
            }
        }

        public Visibility ShowAlertToastMsg
        {
            get { return showAlertToastMsg; }
            set
            {
                showAlertToastMsg = value;
                OnPropertyChanged("ShowAlertToastMsg");
            }
        }

        public string ToastAlertMessage
        {
            get { return toastAlertMessage; }
            set
            {
                toastAlertMessage = value;
                OnPropertyChanged("ToastAlertMessage");
            }
        }

        public object Content
        {
            get
            {
                return content;
            }

            set
            {
                content = value;
                OnPropertyChanged("Content");
            }
        }

        public Customer SelectedCustomer
        {
            get
            {
                return selectedCustomer;
            }

            set
            {
                selectedCustomer = value;
                OnPropertyChanged("SelectedCustomer");
            }
        }

        public Visibility DeleteCloseCommandVisiblity
        {
            get { return deleteCloseCommandVisiblity; }
            set
            {
                deleteCloseCommandVisiblity = value;
                OnPropertyChanged("DeleteCloseCommandVisiblity");
            }
        }


        public Visibility ShowNoNetwork
        {
            get { return showNoNetwork; }
            set
            {
                showNoNetwork = value;
                OnPropertyChanged("ShowNoNetwork");
            }
        }

        public Visibility ShowNoDueBills
        {
            get { return showNoDueBills; }
            set
            {
                showNoDueBills = value;
                OnPropertyChanged("ShowNoDueBills");
            }
        }

        public double LoadPopupHeight
        {
            get
            {
                return loadPopupHeight;
            }

            set
            {
                loadPopupHeight = value;
                OnPropertyChanged("LoadPopupHeight");
            }
        }

        public double LoadViewWidth
        {
            get
            {
                return loadViewWidth;
            }

            set
            {
                loadViewWidth = value;
                OnPropertyChanged("LoadViewWidth");
            }
        }

        public double FlyoutWidth
        {
            get
            {
                return flyoutWidth;
            }

            set
            {
                flyoutWidth = value;
                OnPropertyChanged("FlyoutWidth");
            }
        }

        public Sale SelectedCollectionEntryItem
        {
            get
            {
                return selectedCollectionEntryItem;
            }

            set
            {
                selectedCollectionEntryItem = value;
                OnPropertyChanged("SelectedCollectionEntryItem");
            }
        }

        public ObservableCollection<SaleProduct> SaleProducts
        {
            get
            {
                return saleProducts;
            }

            set
            {
                saleProducts = value;
                OnPropertyChanged("SaleProducts");
            }
        }

        public string SaleDate
        {
            get
            {
                return saleDate;
            }

            set
            {
                saleDate = value;
                OnPropertyChanged("SaleDate");
            }
        }

        public string CreatedBy
        {
            get
            {
                return createdBy;
            }

            set
            {
                createdBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }

        public string BranchName
        {
            get
            {
                return branchName;
            }

            set
            {
                branchName = value;
                OnPropertyChanged("BranchName");
            }
        }

        public string RegisterName
        {
            get
            {
                return registerName;
            }

            set
            {
                registerName = value;
                OnPropertyChanged("RegisterName");
            }
        }

        public string SalesPerson
        {
            get
            {
                return salesPerson;
            }

            set
            {
                salesPerson = value;
                OnPropertyChanged("SalesPerson");
            }
        }

        public Visibility SalesPersonVisibility
        {
            get
            {
                return salesPersonVisibility;
            }

            set
            {
                salesPersonVisibility = value;
                OnPropertyChanged("SalesPersonVisibility");
            }
        }

        public Visibility DeliveryTypeVisibility
        {
            get
            {
                return deliveryTypeVisibility;
            }

            set
            {
                deliveryTypeVisibility = value;
                OnPropertyChanged("DeliveryTypeVisibility");
            }
        }

        public Visibility EmptyViewVisibility
        {
            get
            {
                return emptyViewVisibility;
            }

            set
            {
                emptyViewVisibility = value;
                OnPropertyChanged("EmptyViewVisibility");
            }
        }

        public string DeliveryTypeName
        {
            get
            {
                return deliveryTypeName;
            }

            set
            {
                deliveryTypeName = value;
                OnPropertyChanged("DeliveryTypeName");
            }
        }

        public string SearchText
        {
            get
            {
                return searchText;
            }

            set
            {
                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        public string CustomerName
        {
            get
            {
                return customerName;
            }

            set
            {
                customerName = value;
                OnPropertyChanged("CustomerName");
            }
        }

        public string CustomerMobile
        {
            get
            {
                return customerMobile;
            }

            set
            {
                customerMobile = value;
                OnPropertyChanged("CustomerMobile");
            }
        }

        public string CustomerEmail
        {
            get
            {
                return customerEmail;
            }

            set
            {
                customerEmail = value;
                OnPropertyChanged("CustomerEmail");
            }
        }

        public string CustomerAddress1
        {
            get
            {
                return customerAddress1;
            }

            set
            {
                customerAddress1 = value;
                OnPropertyChanged("CustomerAddress1");
            }
        }


        public string ShippingAddress
        {
            get
            {
                return shippingAddress;
            }

            set
            {
                shippingAddress = value;
                OnPropertyChanged("ShippingAddress");
            }
        }

        public string ShippingName
        {
            get
            {
                return shippingName;
            }

            set
            {
                shippingName = value;
                OnPropertyChanged("ShippingName");
            }
        }

        public string ShippingMobile
        {
            get
            {
                return shippingMobile;
            }

            set
            {
                shippingMobile = value;
                OnPropertyChanged("ShippingMobile");
            }
        }

        /// <summary>
        /// Plain property without change notification; it is only read by code in this class.
        /// </summary>
        public SearchModule CurrentSearchModule
        {
            get { return currentSearchModule; }
            set { currentSearchModule = value; }
        }

        public string PANNumber
        {
            get
            {
                return panNumber;
            }

            set
            {
                panNumber = value;
                OnPropertyChanged("PANNumber");
            }
        }

        public string CustomerAddress2
        {
            get
            {
                return customerAddress2;
            }

            set
            {
                customerAddress2 = value;
                OnPropertyChanged("CustomerAddress2");
            }
        }

        public string CustomerAddressDetails
        {
            get
            {
                return customerAddressDetails;
            }

            set
            {
                customerAddressDetails = value;
                OnPropertyChanged("CustomerAddressDetails");
            }
        }

        public string CustomerDetails
        {
            get
            {
                return customerDetails;
            }

            set
            {
                customerDetails = value;
                OnPropertyChanged("CustomerDetails");
            }
        }


        public Visibility PANNumberVisibility
        {
            get
            {
                return panNumberVisibility;
            }

            set
            {
                panNumberVisibility = value;
                OnPropertyChanged("PANNumberVisibility");
            }
        }

        public Visibility IsAvailableAddress
        {
            get
            {
                return isAvailableAddress;
            }

            set
            {
                isAvailableAddress = value;
                OnPropertyChanged("IsAvailableAddress");
            }
        }

        public Visibility IsAvailableCustomerDetails
        {
            get
            {
                return isAvailableCustomerDetails;
            }

            set
            {
                isAvailableCustomerDetails = value;
                OnPropertyChanged("IsAvailableCustomerDetails");
            }
        }

        /// <summary>
        /// With `TotalBills`, drives the "n of m" display and the enabled state of the
        /// previous/next buttons.
        /// </summary>
        public int CurrentBillNo
        {
            get
            {
                return currentBillNo;
            }

            set
            {
                currentBillNo = value;
                OnPropertyChanged("CurrentBillNo");
            }
        }

        public int TotalBills
        {
            get
            {
                return totalBills;
            }

            set
            {
                totalBills = value;
                OnPropertyChanged("TotalBills");
            }
        }

        public bool PreviousBillEnabled
        {
            get
            {
                return previousBillEnabled;
            }

            set
            {
                previousBillEnabled = value;
                OnPropertyChanged("PreviousBillEnabled");
            }
        }

        public bool NextBillEnabled
        {
            get
            {
                return nextBillEnabled;
            }

            set
            {
                nextBillEnabled = value;
                OnPropertyChanged("NextBillEnabled");
            }
        }

        public bool UserShouldEditValueNow
        {
            get
            {
                return userShouldEditValueNow;
            }

            set
            {
                userShouldEditValueNow = value;
                OnPropertyChanged("UserShouldEditValueNow");
            }
        }

        public Visibility ShippingAddressVisibility
        {
            get
            {
                return shippingAddressVisibility;
            }

            set
            {
                shippingAddressVisibility = value;
                OnPropertyChanged("ShippingAddressVisibility");
            }
        }

        /// <summary>
        /// Set to one past the number of bills after a merge or delete (the final value of the
        /// serial counter). It is used to pick the badge margin.
        /// </summary>
        public int TotalItemCount
        {
            get
            {
                return totalItemCount;
            }
            set
            {
                totalItemCount = value;
                OnPropertyChanged("TotalItemCount");
            }
        }

        public Thickness TotalItemCountMargin
        {
            get
            {
                return totalItemCountMargin;
            }
            set
            {
                totalItemCountMargin = value;
                OnPropertyChanged("TotalItemCountMargin");
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Panel minimum widths come from the window's Width, not ActualWidth. For a 1600-wide
        /// window, the left side is 65% = 1040 with a minimum of 70% of that = 728, and the right
        /// side is 35% = 560 with a minimum of 90% = 504.
        /// </summary>
        public void SetCollectionEntryProperties()
        {
            double Width = (Application.Current.MainWindow.Width * 65) / 100;
            LeftPanelMinWidth = (Width * 70) / 100;
            double RightWidth = (Application.Current.MainWindow.Width * 35) / 100;
            RightPanelMinWidth = RightWidth * 90 / 100;
            // A stored splitter width of 0 means none has been saved, so the default star size
            // "6.5*" is used. Any other value is passed as its number string.
            StandardUserFirstColumnDefinitionWidth = AppSettings.WebReporter.GridSplitterWidth == 0 ? "6.5*" : AppSettings.WebReporter.GridSplitterWidth.ToString();
            ShowVirtualKeypad = Model.IsVirtualKeyBoardRequired;
        }

        #region Private Methods

        /// <summary>
        /// Finds the serial number of the bill in the flyout and loads the bill one below it. For
        /// example, from serial 3 it loads serial 2. If no lower bill exists,
        /// `ShowTransactionDetails` receives null and falls back to the selected grid row.
        /// `PreviousBillEnabled` is false at serial 1.
        /// </summary>
        public async void PreviousBill()
        {
            var serialno = CollectionEntrySale?.FirstOrDefault(i => i.SaleId == SalesInvoice.SaleId).SerialNO ?? 0;
            var sale = CollectionEntrySale?.FirstOrDefault(i => i.SerialNO == (serialno - 1));
            ShowTransactionDetails(sale);
        }

        /// <summary>
        /// Mirrors `PreviousBill`, loading the bill with the next higher serial. `NextBillEnabled`
        /// is false once the current serial reaches `TotalBills`.
        /// </summary>
        public async void NextBill()
        {
            var serialno = CollectionEntrySale?.FirstOrDefault(i => i.SaleId == SalesInvoice.SaleId).SerialNO ?? 0;
            var sale = CollectionEntrySale?.FirstOrDefault(i => i.SerialNO == (serialno + 1));
            ShowTransactionDetails(sale);
        }

        /// <summary>
        /// Entry point for loading one bill into the flyout. It stops with a toast when offline;
        /// otherwise it runs `SalesSelectionOption` on the thread pool.
        /// `ShowWindowHelper.ShowError` handles failures and `SalesSelectionBasedOnIdSuccess`
        /// handles the result, with the shared in-progress text shown meanwhile.
        /// </summary>
        public async void Sale(object sale)
        {
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                ShowAlertToastMessage(Resources.Check_Internet_Connection);
                return;
            }
            try
            {
                ExecuteAsync(
                    async (token) => await Task.Run(async () => await SalesSelectionOption(sale, token)),
                    null,
                    ShowWindowHelper.ShowError,
                    null,
                    SalesSelectionBasedOnIdSuccess,
                    true,
                    true,
                    Resources.WPF_Shared_Task_InProgress);
            }
            catch (Exception ex)
            {
                // Failures caught here clear the bill grid's bind-running flag, which the other
                // error paths also reset. The error is then wrapped with the load-sale error code,
                // logged and shown to the user.
                Model.BillGridViewModel.IsBindItemRunning = false;
                var internalException = Core.Exceptions.ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.AuthenticationTokenProcess, ErrorCode.ESSales_LoadSale_2, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        public void OnFocus()
        {
            // Setting false before true guarantees a change notification carrying true even when
            // the flag is already true, so a bound focus behaviour fires again.
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
            ShowVirtualKeypad = Model.IsVirtualKeyBoardRequired;
            Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus(false, false);
        }

        /// <summary>
        /// Wraps `SalesSelectionBasedOnId` and then updates navigation state. A null result is
        /// returned unchanged, so the success handler sees either the error or nothing.
        /// </summary>
        public async Task<OperationResult<object>> SalesSelectionOption(object sale, CancellationToken token, bool isRecordpayment = false)
        {
            var operation = await SalesSelectionBasedOnId(sale, token);
            if (operation.Result == null)
            {
                return operation;
            }

            var sales = operation.Result as Sale;
            SalesInvoice = sales;
            // Navigation is by serial number. If the list holds serials 1 to 4 and the loaded bill
            // is serial 4, `TotalBills` is 4, Next is disabled (4 < 4 is false) and Previous is
            // enabled (4 > 1).
            CurrentBillNo = CollectionEntrySale?.FirstOrDefault(i => i.SaleId == sales.SaleId).SerialNO ?? 0;
            TotalBills = CollectionEntrySale?.Max(i => i.SerialNO) ?? 0;
            NextBillEnabled = CurrentBillNo < TotalBills;
            PreviousBillEnabled = CurrentBillNo > 1;
            // A status already supplied by the server is kept. Only an empty status is derived
            // locally from payments and pending amount.
            SalesInvoice.PaymentStatus = string.IsNullOrEmpty(SalesInvoice.PaymentStatus) ? PaymentStatus(sales) : SalesInvoice.PaymentStatus;
            return operation;
        }

        /// <summary>
        /// The first matching rule wins. Any credit-sale or "DUE BILL" payment makes the bill
        /// unpaid whatever the amounts. Otherwise a pending amount of 0 means paid, a pending
        /// amount equal to the total means unpaid, and anything else is partial; for example, a
        /// total of 500 with 200 pending is partially paid.
        /// </summary>
        private string PaymentStatus(Sale item)
        {
            if (item.Payments != null && item.Payments.Any(i => i.ProcessingType == "credit_sale" || i.Type == "DUE BILL"))
                return Resources.UnPaid;
            else if (item.PendingAmount == 0)
                return Resources.Paid_Status;
            else if (item.PendingAmount == item.TotalAmount)
                return Resources.UnPaid;
            else
                return Resources.Partially_Paid_Status;
        }

        /// <summary>
        /// Moves selection into the grid when bills are present. The default call selects the first
        /// bill, and `defaultValue` true selects the last; both the flag and the index are handed
        /// to the bridge so the view can place focus, and the bridge is told a row is selected.
        /// </summary>
        public void Focus(bool defaultValue = false, int index = -1)
        {
            if (IsDueBillAvailable)
            {
                if (!defaultValue)
                {
                    SelectedCollectionEntrySale = CollectionEntrySale?.First();
                }
                else
                {
                    SelectedCollectionEntrySale = CollectionEntrySale?.LastOrDefault();
                }

                UserShouldEditValueNow = false;
                UserShouldEditValueNow = true;
                Model.BillGridViewModel.Model.Model.SalesToClientBridge.CurrentViewBillGridFocus(defaultValue, index);
                Model.BillGridViewModel.Model.Model.SalesToClientBridge.IsProductSelected = true;
            }
        }

        /// <summary>
        /// When the sales model reports a session flag, focusing the screen asks the user whether
        /// to create a session, and starts creation on Yes. Otherwise it clears the
        /// product-selected flag and logs completion.
        /// </summary>
        public void GotFocus()
        {
            if (Model.IsSessionAvialble)
            {
                var result = AlertHelper.OpenSessionMessage();
                if (result == DialogResult.Yes)
                {
                    Model.InvokeSessionCreation();
                }
            }
            else
            {
                Model.IsProductSelected = false;
                Log.Info("GotFocus Completed", MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Handles a scanned or typed bill id. It marks the search as id-based, so `LoadIdSuccess`
        /// uses the id-specific toast and may open the picker.
        /// </summary>
        public async void ExecuteScan(string value)
        {
            CurrentSearchModule = SearchModule.PerformCollectionEntryID;
            // The year-end check is read through .Result, so the call waits for it to finish. On
            // failure the search box is cleared and no fetch starts.
            if (!ValidationHelper.ValidateYearEndProcessCheck(Model.CartSegment.CartType == CartType.Invoice).Result)
            {
                SearchText = string.Empty;
                return;
            }

            SearchText = string.Empty;
            // No customer is passed, so the fetch is by the typed filter alone.
            CollectionEntrySyncAlone(value, null);
        }

        /// <summary>
        /// Expands a list row into a full bill. Anything that is not a `Sale` is passed straight
        /// through as the result. For a `Sale`, the stored bill is fetched, then each line is
        /// enriched from its catalog product and the first customer from the customer store.
        /// </summary>
        public async Task<OperationResult<object>> SalesSelectionBasedOnId(object sale, CancellationToken token)
        {
            Log.Info("SI Inside of SalesOrderSelectionBasedOnId method ");

            var operationResult = new OperationResult<object>();
            if (sale is Sale sales)
            {
                // A fresh repository instance is created here rather than reusing `SaleRepositry`.
                var salesResult = await new SaleRepositryAccess().GetSaleFromID(sales, Model.Model.SyncHelper.SyncEngine, token);
                if (!salesResult.HasError)
                {
                    if (salesResult.Result != null)
                    {
                        var saleresult = salesResult.Result;
                        // Lines whose product lookup fails keep their stored values. For found
                        // products, the product's edited price is the line price plus the
                        // modifiers recorded for that row; for example, a price of 100 with
                        // modifiers of 20 and 15 on that row gives 135.
                        foreach (var item in saleresult.Products)
                        {
                            var productResult = await new ProductRepositryAccess().GetProuctByIdAsync(item.Id, Model.Model.SyncHelper.SyncEngine, token);
                            if (!productResult.HasError && productResult.Result != null)
                            {
                                item.HsnCode = productResult.Result.HsnCode;
                                item.Product = productResult.Result;
                                item.Box = productResult.Result.Box;
                                var modifierPrice = GetSelectedModifierPrice(item, item.Product, saleresult);
                                item.Product.EditedPrice = item.Price + modifierPrice;
                            }
                        }
                        // Only the first customer is enriched with the stored address and code
                        // fields. The bill's customer list is then replaced with a single-entry
                        // list holding that customer.
                        if (saleresult.Customers != null && saleresult.Customers.Any())
                        {
                            var Customer = saleresult.Customers.FirstOrDefault();
                            var customerResult = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(Customer.CustomerId, string.Empty, Model.Model.SyncHelper.SyncEngine, token, false);
                            if (!customerResult.HasError && customerResult.Result != null)
                            {
                                Customer.Pincode = customerResult.Result.Pincode;
                                Customer.Address3 = customerResult.Result.Address3;
                                Customer.City = customerResult.Result.City;
                                Customer.ContactPerson = customerResult.Result.ContactName;
                                Customer.Street = customerResult.Result.StreetName;
                                Customer.District = customerResult.Result.DistrictName;
                                Customer.CustomerCode = customerResult.Result.CustomerCode;
                                Customer.CID = customerResult.Result.CID;
                            }

                            saleresult.Customers = new List<SaleCustomer> { Customer };
                        }
                        // The display name is copied from the list row passed in, not from the
                        // fetched bill.
                        saleresult.CustomerNameForDisplay = sales.CustomerNameForDisplay;
                        operationResult.Result = saleresult;
                    }
                }
                else
                {
                    // An error result copies only the exception. If there is no error but the
                    // fetched bill is null, `Result` stays null and `SalesSelectionOption` returns
                    // early.
                    operationResult.InternalException = salesResult?.InternalException;
                }
            }
            else
            {
                operationResult.Result = sale;
            }

            Log.Info("SI End of SalesSelectionBasedOnId method ", null);
            Log.Info("SI ENd of SalesSelectionBasedOnId method ", null);
            return operationResult;
        }

        /// <summary>
        /// Runs after the background load. A null result is ignored, errors are shown through the
        /// client exception dialog, and anything else goes to `SalesSelectionAction`.
        /// </summary>
        private async void SalesSelectionBasedOnIdSuccess(OperationResult<object> operationResult)
        {
            if (operationResult == null)
                return;

            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                SalesSelectionAction(operationResult.Result);
            }
        }

        private async void SalesSelectionAction(object sale)
        {
            // Only a `Sale` result proceeds. It becomes `SalesInvoice`, its header tabs are built,
            // and the cart load starts.
            if (sale is Sale _)
            {
                SalesInvoice = sale as Sale;
                AssignSaleDetails(SalesInvoice);
                await LoadSalesView();
            }
        }

        /// <summary>
        /// Clears the busy flag before starting a second background operation. `LoadSale` yields a
        /// bool that is handed to `LoadSaleCartSuccess`.
        /// </summary>
        public async Task LoadSalesView()
        {
            IsBusy = false;
            ExecuteAsync(
                (token) => LoadSale(token),
                null,
                ShowWindowHelper.ShowError,
                null,
                LoadSaleCartSuccess);
        }
        /// <summary>
        /// Rebuilds the shared cart from `SalesInvoice`. The steps run in order: cart segment,
        /// delivery type, customer, salesperson, lines, cart values, grid products, then branch and
        /// register names. Any exception in the body clears the bind-running flag and returns
        /// false, which `LoadSaleCartSuccess` reports as a generic error.
        /// </summary>
        private async Task<bool> LoadSale(CancellationToken token)
        {
            try
            {
                bool isGuid;
                // The cart segment keeps the bill's `ClientUID` as its identity when that is a
                // valid GUID. An empty or malformed value gets a new random GUID.
                isGuid = !string.IsNullOrEmpty(SalesInvoice.ClientUID) && Guid.TryParse(SalesInvoice.ClientUID, out Guid clientGuid);
                Model.CartSegment = !string.IsNullOrEmpty(SalesInvoice.ClientUID) && isGuid ? new CartSegment(new Guid(SalesInvoice.ClientUID)) : new CartSegment(Guid.NewGuid());
                Model.CartSegment.CartType = CartType.CollectionEntry;
                Model.CartSegment.IsPrintScreen = true;
                // Delivery type 1 shows the shipping address block; any other value hides it.
                ShippingAddressVisibility = SalesInvoice.DeliveryType == 1 ? Visibility.Visible : Visibility.Collapsed;
                // The delivery-type lookup is read through .Result, so it completes before the
                // method continues. A bill with delivery type -1 skips the delivery-type row.
                var deliveryTypesResult = new DeliveryTypeRepositryAccess().GetAllDeliveryTypeAsync(Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;
                if (!deliveryTypesResult.HasError && deliveryTypesResult.Result != null && SalesInvoice.DeliveryType != -1)
                {
                    DeliveryTypeVisibility = Visibility.Visible;
                    DeliveryTypeName = deliveryTypesResult?.Result?.FirstOrDefault(i => i.Id == SalesInvoice.DeliveryType)?.DeliveryType ?? string.Empty;
                }

                await CustomerBinding(token);

                await BuildSalesMan(SalesInvoice.RepCode);
                var SOProducts = SalesInvoice?.Products;
                // The lines are copied into a new collection that is assigned once, so the view
                // gets one change notification. A bill with no lines ends up with an empty
                // collection, not null.
                var tempProducts = new ObservableCollection<SaleProduct>();
                if (SOProducts?.Count > 0)
                {
                    foreach (var SOProduct in SOProducts)
                    {
                        tempProducts.Add(SOProduct);
                    }
                }
                SaleProducts = tempProducts;

                if (SaleProducts != null)
                {
                    Model.CartSegment.CartType = CartType.CollectionEntry;
                    // The sale date is shown as the full month name, a two-digit day and a
                    // four-digit year, formatted with the invariant culture.
                    SaleDate = Evvevo.POS.Core.Helpers.DateHelper.ToDate(SalesInvoice.SaleDate).Date.ToString("MMMMMMMMM dd, yyyy", CultureInfo.InvariantCulture);
                    CreatedBy = AppSettings.WebReporter.UserName;
                    // This runs after `SaleProducts` is assigned, because `ToAssignCartValues`
                    // sums the per-line offer bill discounts from that collection.
                    Model.CartSegment = ToAssignCartValues(Model.CartSegment, SalesInvoice);
                    var products = await GetProductsAsync(SaleProducts, SalesInvoice);
                    Model.BillGridViewModel.BillItem = products;
                    // Removes offers flagged as not applied and drops bill-level offers, leaving
                    // only item-level offers on the grid.
                    Model.BillGridViewModel.MultipleOfferList?.RemoveAll(i => i.DontApply);
                    Model.BillGridViewModel.MultipleOfferList = Model.BillGridViewModel.MultipleOfferList?.Where(i => i.MultipleOffertype != MultipleOffertype.Bill)?.ToList();
                }

                var locationRepository = new LocationRepository();
                var locationResult = await locationRepository.GetLocationAsync(Model.Model.SyncHelper.SyncEngine, token);
                var location = locationResult?.Result;
                BranchName = location.Name;
                RegisterName = Model.RegisterName;

                return true;
            }
            catch (Exception)
            {
                Model.BillGridViewModel.IsBindItemRunning = false;
                return false;
            }
        }

        /// <summary>
        /// Copies bill-level settings from the bill onto the cart segment and the shared totals.
        /// The sales model's bill discount is reset to 0 first, so a bill with no discount does not
        /// carry over the previous bill's value.
        /// </summary>
        private CartSegment ToAssignCartValues(CartSegment cartSegment, Sale saleOrder)
        {
            cartSegment.CartType = CartType.CollectionEntry;
            cartSegment.PriceLevelId = saleOrder.PriceLevelId;
            cartSegment.SaleReturn = saleOrder;
            cartSegment.BillRemarks = saleOrder.Remark;
            Model.BillDiscount = 0;
            // A percentage discount takes precedence over an amount. A bill carrying both 5% and
            // 50 is treated as a 5% percentage discount, and the amount branch runs only when the
            // percentage is 0 or less.
            if (saleOrder.TotalBillDiscountPercentage > 0)
            {
                cartSegment.BillDiscountPercentage = saleOrder.TotalBillDiscountPercentage;
                cartSegment.BillDiscountMode = DiscountMode.Percentage;
                Model.BillDiscount = cartSegment.BillDiscountPercentage;
                Model.TotalViewModel.BillDiscountPercentage = saleOrder.TotalBillDiscountPercentage;
            }
            else if (saleOrder.TotalBillDiscountAmount > 0)
            {
                cartSegment.BillDiscountAmount = saleOrder.TotalBillDiscountAmount;
                cartSegment.BillDiscountMode = DiscountMode.Amount;
                Model.BillDiscount = cartSegment.BillDiscountAmount;
                Model.TotalViewModel.BillDiscountAmount = saleOrder.TotalBillDiscountAmount;
            }

            // Sums each line's offer bill discount from `SaleProducts`. When those are not yet
            // set, the result is 0.
            Model.TotalViewModel.SpecialOfferResult = SaleProducts?.Sum(i => i.OfferBillDiscountAmount) ?? 0;
            Model.TotalViewModel.SpecialBillDiscountPercent = saleOrder.BillOfferPercentage;
            cartSegment.SchemeBillDiscountMode = DiscountMode.Amount;
            cartSegment.SpecialBillDiscountMode = DiscountMode.Amount;
            Model.TotalViewModel.SchemeBillDiscountPercent = saleOrder.SchemeBillDiscountAmount;
            cartSegment.SalesOrderNumber = SalesInvoice.OrderNo;
            CreatedBy = AppSettings.WebReporter.UserName;
            Model.BillDiscountMode = cartSegment.BillDiscountMode;
            // The tax-before-discount flag is read from the bill's stored configuration JSON.
            // `LoadSaleCartSuccess` later passes it to the totals calculation.
            cartSegment.IsTaxBeforeDiscount = JsonHelper.GetConfigValue(saleOrder.ConfigDetails);
            cartSegment.PackingCharge = saleOrder.PackingCharge;
            return cartSegment;
        }

        /// <summary>
        /// Looks up the bill's rep code and shows that salesperson's name. The lookup ignores the
        /// load's cancellation token. The salesperson row is collapsed when the resulting name is
        /// empty.
        /// </summary>
        private async Task BuildSalesMan(long salesManCode)
        {
            var SalesManRepository = new SalesManRepositryAccess();
            var result = await SalesManRepository.GetSalesManByIdAsync(salesManCode, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            if (result != null && !result.HasError && result.Result != null)
            {
                var salesMan = result.Result;
                SalesPerson = salesMan.Name;
            }

            if (ListHelper.IsNullOrEmpty(SalesPerson))
            {
                SalesPersonVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Binds the bill's first customer to the cart and the detail labels. The cart's customer
        /// is cleared first, so a bill without customers leaves it null. Exceptions are logged and
        /// turn into a false result.
        /// </summary>
        private async Task<bool> CustomerBinding(CancellationToken token)
        {
            try
            {
                Model.CartSegment.Customer = null;
                if (SalesInvoice.Customers != null && SalesInvoice.Customers.Any())
                {
                    var saleCustomer = SalesInvoice.Customers.FirstOrDefault();
                    var customerTemp = new Customer()
                    {
                        Id = saleCustomer.CustomerId,
                        Name = saleCustomer.Name,
                        Mobile = saleCustomer.Mobile,
                        Email = saleCustomer.Email,
                        Address1 = saleCustomer.Address1,
                        Address2 = saleCustomer.Address2
                    };

                    OperationResult<Customer> customerResult;
                    // With live customer fetching enabled, the customer comes from the live
                    // helper. Otherwise it is searched locally by id and mobile.
                    if (AppSettings.WebReporter.AppType.LiveCustomerFetching)
                    {
                        customerResult = await new Evvevo.POS.BusinessEngine.DataAccess.CustomerBuildHelperAccess().GetLiveCustomerAsync(customerTemp, Model.Model.SyncHelper.SyncEngine, token);
                    }
                    else
                    {
                        customerResult = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(customerTemp.Id, customerTemp.Mobile, Model.Model.SyncHelper.SyncEngine, token, false);
                    }

                    if (customerResult != null && customerResult.Result != null)
                    {
                        var customer = customerResult.Result;
                        // State code and GST exemption are taken from the bill's own customer
                        // record, not the fetched one, so tax handling follows what the bill
                        // recorded.
                        customer.StateCode = saleCustomer.StateCode;
                        customer.IsGstExempted = saleCustomer.IsGstExempted;
                        Model.CartSegment.Customer = customer;
                        CustomerName = customerResult?.Result?.Name;
                        // The mobile stored on the bill wins; the fetched mobile is used only when
                        // the bill has none.
                        CustomerMobile = string.IsNullOrEmpty(customerTemp.Mobile) ? customerResult?.Result?.Mobile : customerTemp.Mobile;
                        CustomerEmail = customerResult?.Result?.Email ;
                        CustomerAddress1 = customerResult?.Result?.Address1 ;
                        CustomerAddress2 = customerResult?.Result?.Address2;
                        ShippingMobile = SalesInvoice.Customers.FirstOrDefault().ShippingMobile;
                        ShippingName = SalesInvoice.Customers.FirstOrDefault().ShippingName; 
                        PANNumber = SalesInvoice.Customers.FirstOrDefault().PanNumber;
                        if (ListHelper.IsNullOrEmpty(PANNumber))
                        {
                            PANNumberVisibility = Visibility.Collapsed;
                        }
                        Model.CartSegment.Customer = customer;
                       
                    }
                    else
                    {
                        // When no customer is found, the name and mobile come from the bill, with
                        // empty strings for missing values. The minimal customer built from the
                        // bill is put on the cart.
                        CustomerName = !string.IsNullOrEmpty(customerTemp.Name) ? customerTemp.Name : string.Empty;
                        CustomerMobile = !string.IsNullOrEmpty(customerTemp.Mobile) ? customerTemp.Mobile : string.Empty;
                        Model.CartSegment.Customer = customerTemp;
                    }

                    // The address line joins the two parts with ", " only when both are present.
                    // "12 Main St" and "Block B" give "12 Main St, Block B"; only the first part
                    // gives "12 Main St"; only the second part gives an empty string, because an
                    // empty first part empties the whole line.
                    if (CustomerAddress1 != null || CustomerAddress2 != null)
                    {
                        CustomerAddressDetails = string.IsNullOrEmpty(CustomerAddress1) ? string.Empty :
                          CustomerAddress1 + (!string.IsNullOrEmpty(CustomerAddress1) && string.IsNullOrEmpty(CustomerAddress2)
                        ? CustomerAddress2 : (!string.IsNullOrEmpty(CustomerAddress1) && !string.IsNullOrEmpty(CustomerAddress2)) ? ", " + CustomerAddress2 : string.Empty);
                    }

                    if (!string.IsNullOrEmpty(CustomerMobile) || !string.IsNullOrEmpty(CustomerEmail))
                    {
                        // Same joining rule with " | ": mobile and email give "mobile | email",
                        // mobile alone gives the mobile, and email alone gives an empty string.
                        CustomerDetails = string.IsNullOrEmpty(CustomerMobile) ? string.Empty :
                         CustomerMobile + (!string.IsNullOrEmpty(CustomerMobile) && string.IsNullOrEmpty(CustomerEmail)
                       ? CustomerEmail : (!string.IsNullOrEmpty(CustomerMobile) && !string.IsNullOrEmpty(CustomerEmail)) ? " | " + CustomerEmail : string.Empty);
                    }

                    // These visibilities are only ever switched to Visible here; an empty value
                    // leaves them as they were.
                    if (!string.IsNullOrEmpty(CustomerDetails))
                    {
                        IsAvailableCustomerDetails = Visibility.Visible;
                    }

                    if (!string.IsNullOrEmpty(CustomerAddressDetails))
                    {
                        IsAvailableAddress = Visibility.Visible;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Completes the flyout load. The flyout opens before the status checks, so a bill with a
        /// null or "Cancelled" status still shows its details next to the alert. It is not marked
        /// for reprint or pushed into totals.
        /// </summary>
        private async void LoadSaleCartSuccess(bool result)
        {
            if (SaleProducts == null)
            {
                Model.BillGridViewModel.IsBindItemRunning = false;
                AlertHelper.SelectAlteaseOneItem();
                return;
            }

            if (result)
            {
                FlyoutSettingOpen = true;

                if (SalesInvoice.Status == null)
                {
                    Model.BillGridViewModel.IsBindItemRunning = false;
                    AlertHelper.NullStatusdBillTransactionMessage();
                    return;
                }

                if (SalesInvoice.Status == "Cancelled")
                {
                    Model.BillGridViewModel.IsBindItemRunning = false;
                    AlertHelper.CancelledBillTransactionMessage();
                    return;
                }

                // For a usable bill, the cart is marked as a reprint, the bill becomes the model's
                // sale, the grid lines are refreshed, and totals are recomputed with the
                // tax-before-discount flag from `ToAssignCartValues`.
                Model.CartSegment.IsReprint = true;
                Model.Sale = SalesInvoice;
                Model.BillGridViewModel.UpdateProductItem();
                Model.TotalViewModel.GetTotalViewOrder(Model.CartSegment.IsTaxBeforeDiscount);
                Model.Sale = SalesInvoice;
            }
            else
            {
                Model.BillGridViewModel.IsBindItemRunning = false;
                ShowWindowHelper.ShowError(new Exception("Unable to process the selected Sales Order!"));
            }
        }

        /// <summary>
        /// Turns each stored line into a bill-grid product. The catalog product is looked up by the
        /// line id used as a code. Lines whose lookup fails or returns nothing are left out of the
        /// result, so the grid can show fewer rows than the bill has lines.
        /// </summary>
        private async Task<List<Product>> GetProductsAsync(ObservableCollection<SaleProduct> saleProducts, Sale sale)
        {
            var temp = new Product();
            var products = new List<Product>();
            foreach (var saleProduct in saleProducts)
            {
                var productResult = await new ProductRepositryAccess().GetProuctByEanCodeAsync(saleProduct.Id.ToString(CultureInfo.InvariantCulture), Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                if (!productResult.HasError && productResult.Result != null)
                {
                    temp = productResult.Result.ToModel();
                    if (string.IsNullOrEmpty(saleProduct.Type))
                    {
                        saleProduct.Type = temp.ProductType;
                    }

                    temp.BillNo = saleProduct.BillNo;
                    temp.RowNo = saleProduct.RowNo;
                    temp.RowSeQ = saleProduct.RowNo;
                    temp.ItemDiscountPercentage = saleProduct.ItemDiscountPercentage;
                    temp.ItemDiscountAmount = saleProduct.ItemDiscountAmount;
                    temp.StatusColumnVisibility = Visibility.Collapsed;
                    // In the restaurant vertical, the line's bill discount values replace its item
                    // discount values.
                    if (AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                    {
                        temp.ItemDiscountPercentage = saleProduct.BillDiscountPercentage;
                        temp.ItemDiscountAmount = saleProduct.BillDiscountAmount;
                    }

                    // A line with a non-zero bill discount amount is given the whole bill's total
                    // bill discount amount, not a share. Otherwise the line's bill discount
                    // percentage is copied.
                    if (saleProduct.BillDiscountAmount != 0)
                    {
                        temp.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                    }
                    else
                    {
                        temp.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                    }

                    if (!Evvevo.POS.Core.Helpers.ListHelper.IsNullOrEmpty(saleProduct.SelectedModifierOptions))
                    {
                        temp.SelectedModifierOptions = saleProduct.SelectedModifierOptions;
                    }

                    // Any modifier options, whether copied from the line or already on the
                    // product, mark the price as manually edited so the grid keeps the stored
                    // price.
                    if (!Evvevo.POS.Core.Helpers.ListHelper.IsNullOrEmpty(temp.SelectedModifierOptions))
                    {
                        temp.IsPriceEditApplied = true;
                    }

                    temp.AdditionalRowProducts = GetAddRowProducts(saleProduct, temp, sale);
                    temp.TaxId = saleProduct.TaxId;
                    temp.Quantity = saleProduct.Quantity;
                    // A stored meter count of 0 is treated as 1.
                    temp.Meters = saleProduct.Meters == 0 ? 1 : saleProduct.Meters;
                    temp.SkuNo = saleProduct?.SkuNo;
                    // For inclusive-tax lines with the gross-as-price setting, the catalog price
                    // is used; otherwise the line price. This value survives only on the
                    // SKU-matched path below, where `Price` is copied from it. The other two paths
                    // reset `EditedPrice` to the line price.
                    temp.EditedPrice = (saleProduct.IsInclusiveTax == "Y" && AppSettings.WebReporter.CurrentBaseProduct.ConsiderGrossAmountAsPriceForInclusiveItems) ? productResult.Result.Price : saleProduct.Price;
                    temp.PriceLevelId = saleProduct.PriceLevelId;
                    temp.RepCode = saleProduct.RepCode;
                    temp.RepCommision = saleProduct.RepCommision;
                    temp.IsFree = saleProduct.IsFree;
                    temp.OfferAppliedType = saleProduct.IsFree ? OfferType.Free : OfferType.None;
                    // A negative quantity marks the line as a return.
                    temp.IsReturn = saleProduct.Quantity < 0;
                    temp.Volume = saleProduct.VolumePerUnit;
                    var variantResult = await new VariantAccess().GetVariantById(Model.Model.SyncHelper.SyncEngine, saleProduct.VariantId);
                    temp.SelectedVariant = variantResult.Result;
                    // A non-blank remark becomes the line's note text, prefixed with "Note: ", and
                    // the remark row is shown. Otherwise the note is emptied and the row hidden.
                    if (!string.IsNullOrEmpty(saleProduct.Remark) && !string.IsNullOrWhiteSpace(saleProduct.Remark))
                    {
                        temp.ItemRemarks = saleProduct.Remark;
                        temp.ItemRemarksDetails = "Note: " + saleProduct.Remark;
                        temp.SaleCartItemRemarksVisiblity = Visibility.Visible;
                    }
                    else
                    {
                        temp.ItemRemarksDetails = string.Empty;
                        temp.SaleCartItemRemarksVisiblity = Visibility.Collapsed;
                    }

                    temp.OfferCode = saleProduct.OfferCode;
                    var offerRepository = new OfferRepositry();

                    var productUnicodeName = await Model.SearchViewModel.ProductAccess.GetProductUniCodeName(temp.Id, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                    if (productUnicodeName != null && !productUnicodeName.HasError && !string.IsNullOrEmpty(productUnicodeName.Result))
                    {
                        temp.UnicodeName = productUnicodeName.Result;
                        temp.IsUnicodeMapped = true;
                    }
                    else
                    {
                        temp.IsUnicodeMapped = false;
                    }

                    // The price-level name is looked up only for positive ids. A failed lookup
                    // leaves the name unset.
                    if (temp.PriceLevelId > 0)
                    {
                        var priceLevelResult = await new Evvevo.POS.DomainHelper.DataEngine.DataAccess.PriceLevelAccess().GetPriceLevelByIdAsync(temp.PriceLevelId, Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None, false);
                        if (priceLevelResult != null && !priceLevelResult.HasError && priceLevelResult.Result != null)
                        {
                            temp.PriceLevelName = priceLevelResult.Result.Name;
                        }
                    }

                    OperationResult<Product> skuProduct = new OperationResult<Product>();
                    // A "Child" product has its SKU details taken from its parent item.
                    if (temp.PreparationStatus == "Child")
                    {
                        skuProduct = await Model.SearchViewModel.ProductAccess.GetProuctByIdAsync(temp.ParentItemCode, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (skuProduct?.Result != null)
                        {
                            temp.SkuDetails = skuProduct.Result.SkuDetails.ToList();
                        }
                    }

                    temp.PricePickedFrom = saleProduct.PricePickedFrom;
                    // When SKU details exist, the line's stored SKU number selects the matching
                    // SKU, which supplies MRP, cost, stock, barcode and supplier. If no SKU
                    // matches, or there are no SKU details, price, edited price and MRP fall back
                    // to the stored line values.
                    if (temp?.SkuDetails.Count > 0)
                    {
                        var sku = temp.SkuDetails?.FirstOrDefault(i => saleProduct.SkuNo == i.SkuNo);
                        if (sku != null)
                        {
                            temp.SkuNo = sku.SkuNo;
                            temp.SupplierName = sku.SupplierName;
                            temp.Price = temp.EditedPrice;
                            temp.Mrp = sku.Mrp;
                            temp.Cost = sku.Cost;
                            temp.Stock = sku.StockQuantity;
                            temp.MinSellingPrice = sku.MinSellingPrice;
                            temp.BarCode = sku.BarCode;
                            temp.SkuDetail = sku;
                            temp.CostWithoutTax = sku.CostWithoutTax;
                        }
                        else
                        {
                            temp.Price = saleProduct.Price;
                            temp.EditedPrice = saleProduct.Price;
                            temp.Mrp = saleProduct.Mrp;
                        }
                    }
                    else
                    {
                        temp.Price = saleProduct.Price;
                        temp.EditedPrice = saleProduct.Price;
                        temp.Mrp = saleProduct.Mrp;
                    }

                    // Free lines are forced to an edited price of 0 and flagged as edited, after
                    // every earlier price assignment.
                    if (temp.IsFree)
                    {
                        temp.EditedPrice = 0;
                        temp.IsPriceEditApplied = true;
                    }

                    // For serialized products, a serial entry on the product whose id appears in
                    // the bill's serial details for this row is preferred. Otherwise a serial
                    // detail is built from the bill's serial record for the line's row, with 0 and
                    // an empty serial number when none exists.
                    if (temp.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED" && sale.SerialDetails != null)
                    {
                        var serialNoDetail = temp.SerialNumberDetailsInternal?.FirstOrDefault(j => sale.SerialDetails.Any(i => i.AId == j.AId && i.RowNo == temp.RowNo));
                        if (serialNoDetail != null)
                        {
                            temp.SerialNumber = serialNoDetail;
                        }
                        else
                        {
                            temp.SerialNumber = new SerialNumberDetail { AId = sale.SerialDetails?.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.AId ?? 0, ItemId = saleProduct.Id, Price = saleProduct.Price, SerialNo1 = sale.SerialDetails?.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.SerialNumber ?? string.Empty };
                        }
                    }

                    if (temp != null && temp.ConversionApplicable)
                    {
                        var conversionRepository = new ConversionRepositryAccess();
                        var conversionResult = await conversionRepository.GetConversionMappingAsync(temp.Id, Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);

                        if (conversionResult != null && !conversionResult.HasError && conversionResult.Result != null && conversionResult.Result.Any())
                        {
                            // The conversion list always starts with a "None" entry (id 0, rate 0)
                            // ahead of the mapped conversions. A stored conversion is selected by
                            // name, and only when its id is non-zero and the name is in the list.
                            temp.ConversionMappings = new List<ConversionMapping>();
                            temp.ConversionMappings.Add(new ConversionMapping { Id = 0, Name = "None", Rate = 0 });
                            temp.ConversionMappings.AddRange(conversionResult.Result.Select(i => i.ToModel()));
                            if (saleProduct.ConversionId != 0 && temp.ConversionMappings.Any(i => i.Name == saleProduct.ConversionName))
                            {
                                temp.SelectedConversion = temp.ConversionMappings.FirstOrDefault(i => i.Name == saleProduct.ConversionName);
                                temp.NotAppliedConversion = true;
                            }
                        }
                    }

                    // Matrix details are matched by row number. The matrix repository is tried
                    // first; when it fails or returns nothing, the detail is rebuilt through the
                    // category repository and tagged with the line's item id. Both paths then
                    // fetch the display string.
                    if (sale != null && sale.MatrixDetails != null && sale.MatrixDetails.Any(i => i.RowNo == saleProduct.RowNo))
                    {
                        var saleMatrixDetail = sale.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                        var result = await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(saleMatrixDetail, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (!result?.HasError == true && result?.Result != null)
                        {
                            temp.MatrixDetail = result.Result;
                            var res = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (res != null && !res.HasError && res.Result != null)
                            {
                                temp.MatrixDetailValue = res.Result;
                            }
                        }
                        else
                        {
                            var matrixResult = await new CategoryRepositryAccess().GetMatrixDetailFromSaleMatrixDetailAsync(saleMatrixDetail, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (!matrixResult.HasError)
                            {
                                var matrixDetailTemp = matrixResult.Result;
                                matrixDetailTemp.ItemId = saleProduct.Id;
                                temp.MatrixDetail = matrixDetailTemp;
                                var res = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                                if (res != null && !res.HasError && res.Result != null)
                                {
                                    temp.MatrixDetailValue = res.Result;
                                }
                            }
                        }
                    }

                    // With online orders enabled, the edited price becomes the variant's selling
                    // price plus this row's modifiers. For example, 120 plus modifiers of 30 gives
                    // 150. This runs after the free-line rule, so it also replaces a free line's
                    // price of 0.
                    if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
                    {
                        temp.EditedPrice = temp.SelectedVariant.Selling + GetSelectedModifierPrice(saleProduct, temp, sale);
                        temp.ShowcasePrice = DoubleHelper.RoundedStringWithCurrency(temp.EditedPrice);
                        temp.IsPriceEditApplied = true;
                    }

                    products.Add(temp);
                }

                temp = null;
            }

            return products;
        }

        /// <summary>
        /// Only acts when the connection is back. It swaps the no-network message for the
        /// no-due-bills message and refocuses the view. Offline, nothing changes.
        /// </summary>
        public void Refresh()
        {
            if (AppSettings.WebReporter.IsInternetAvailable())
            {
                ShowNoNetwork = Visibility.Collapsed;
                ShowNoDueBills = Visibility.Visible;
                Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus(false, false);
            }
        }
        
        /// <summary>
        /// Enables the picker's OK button only once an invoice is chosen.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            // The same view model opens the picker again, so OK must be able to close it again.
            dialogResultSet = false;
            // `LoadIdSuccess` preselects the first candidate before showing the picker, so OK is
            // enabled when the dialog opens.
            return SelectedCollectionEntryItem != null;
        }

        /// <summary>
        /// Starts a due-bill fetch by filter text, by customer id (0 when no customer is given), or
        /// both. With both arguments null nothing is fetched. Results go to `LoadIdSuccess`, and
        /// the fetch itself runs with `CancellationToken.None`.
        /// </summary>
        public void CollectionEntrySyncAlone(string filter, Customer customer)
        {
            if (filter != null || customer != null)
            {
                IsBusy = false;
                ExecuteAsync(
                        (token) => Task.Run(async () => await SaleRepositry.GetSalesAllAsync(filter, customer?.Id ?? 0, false, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false, false)),
                        null,
                        ShowWindowHelper.ShowError,
                        null,
                        LoadIdSuccess, true, true, Resources.WPF_Shared_Task_InProgress, false, Model.Model, false);
            }
        }
        
        /// <summary>
        /// Fetches the customer for the loaded bills and binds them to the customer view. A passed
        /// customer is fetched live as given; otherwise the customer is fetched by id. The live
        /// record is then refreshed and saved locally. A loading window stays open until the end of
        /// the method.
        /// </summary>
        public async void PerformCollectionEntryOperation(Customer customer, long id, CancellationToken token)
        {
            var loadingwindow = ShowWindowHelper.ShowLoadingWindow(Resources.Fetch_Customer_Details, this);
            var customerResult = new OperationResult<Customer>();
            // Checking it is called from Customer Code or From Customer Id

            if (customer != null)
            {
                SelectedCustomer = customer;
                customerResult = await new CustomerBuildHelper().GetLiveCustomerAsync(customer, Model.Model.SyncHelper.SyncEngine, token);
            }
            else
            {
                customerResult = await new CustomerBuildHelper().GetLiveCustomerByIdAsync(id, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true, false);
                SelectedCustomer = customerResult.Result;
            }

            var liveResult = await Model.CustomerViewViewModel.GetCustomerLiveInfoAsync(SelectedCustomer, token);
            if (!liveResult.HasError && liveResult.Result != null)
            {
                SelectedCustomer = liveResult.Result;
                var newCustomer = SelectedCustomer.ToModel();
                SelectedCustomer = newCustomer;
                await new CustomerRepositryAccess().SaveLiveCustomerAsync(newCustomer, Model.Model.SyncHelper.SyncEngine, token);
            }

            // The cart binding happens only when bills are loaded and the fetched name equals the
            // first bill's first customer name by an ordinal, case-sensitive comparison. A
            // mismatch or missing result records a customer-not-found exception on the result.
            if (customerResult.HasError && customerResult.InternalException != null)
            {
                customerResult.InternalException = customerResult.InternalException;
            }
            else if (customerResult != null && customerResult.Result != null && IsDueBillAvailable && string.Equals(customerResult.Result.Name, CollectionEntrySale?.First().Customers.First().Name, StringComparison.Ordinal))
            {
                await Model.CustomerViewViewModel.BindViewCart(customerResult.Result, true, false, false, false, true, true, true);
                CustomerView customerView = new CustomerView(Model.CustomerViewViewModel);
            }
            else
            {
                var ex = Evvevo.POS.Core.Helpers.ExceptionHelper.CustomException(Resources.CustomerNotFound);
                var internalException = Core.Exceptions.ExceptionHandler.Exception(ex, Resources.CustomerNotFound, string.Empty, string.Empty, string.Empty, InternalExceptionType.AuthenticationTokenProcess, ErrorCode.ESSales_CustomerView_3, ExceptionType.ERROR);
                customerResult.InternalException = internalException;
            }

            ShowWindowHelper.ShowLoadingClose(loadingwindow);
        }

        /// <summary>
        /// Uses the `ShowToastMsg` flag. Collapsing before showing guarantees a change to Visible,
        /// so a bound animation replays for repeated messages.
        /// </summary>
        public void ShowAlertToastMessage(string message)
        {
            ToastAlertMessage = message;
            ShowToastMsg = Visibility.Collapsed;
            ShowToastMsg = Visibility.Visible;
        }

        /// <summary>
        /// Same replay pattern as `ShowAlertToastMessage`, but on the `ShowAlertToastMsg` flag.
        /// </summary>
        public void ShowToastMessage(string message)
        {
            ToastAlertMessage = message;
            ShowAlertToastMsg = Visibility.Collapsed;
            ShowAlertToastMsg = Visibility.Visible;
        }

        /// <summary>
        /// Builds the flyout header tabs for one bill: customer, amount, payment status and, when
        /// present, shipment status. The customer label falls back from the first customer's name
        /// to the display name, then to "-". Status colours are looked up by resource key from the
        /// status text plus "ForegroundBrush" or "Foreground".
        /// </summary>
        public void AssignSaleDetails(Sale sale)
        {
            List<TabControlDetail> ActiveReprintViewLocal = new List<TabControlDetail>();
            ActiveReprintViewLocal.Add(new TabControlDetail { LabelName = Resources.Customer_Header, LabelValues = sale.Customers.Count() > 0 ? sale.Customers.FirstOrDefault().Name : !string.IsNullOrEmpty(sale.CustomerNameForDisplay) ? sale.CustomerNameForDisplay : "-", FillColor = ((SolidColorBrush)Application.Current.Resources["Foreground"]), Visibility = Visibility.Visible, ShowActiveList = Visibility.Collapsed, ShowClosedList = Visibility.Visible, LabelMargin = new Thickness(0, 5, 40, 0), LabelWidth = 175 });
            ActiveReprintViewLocal.Add(new TabControlDetail { LabelName = Resources.Amount_Header, LabelValues = sale.TotalAmountWithCurrency, FillColor = ((SolidColorBrush)Application.Current.Resources["Foreground"]), Visibility = Visibility.Visible, ShowActiveList = Visibility.Collapsed, ShowClosedList = Visibility.Visible, LabelMargin = new Thickness(0, 5, 40, 0), LabelWidth = 150 });
            ActiveReprintViewLocal.Add(new TabControlDetail { LabelName = Resources.payment_status, LabelValues = sale.PaymentStatus, FillColor = (SolidColorBrush)Application.Current.Resources[sale.PaymentStatus + "ForegroundBrush"], Visibility = Visibility.Visible, ShowActiveList = Visibility.Collapsed, ShowClosedList = Visibility.Visible, LabelMargin = new Thickness(0, 5, 40, 0), LabelWidth = 150 });
            if (!string.IsNullOrEmpty(sale.ShipmentStatus))
                ActiveReprintViewLocal.Add(new TabControlDetail { LabelName = Resources.DELIVERY_STATUS, LabelValues = sale.ShipmentStatus, FillColor = (SolidColorBrush)Application.Current.Resources[sale.ShipmentStatus + "Foreground"], Visibility = Visibility.Visible, ShowActiveList = Visibility.Collapsed, ShowClosedList = Visibility.Visible, LabelMargin = new Thickness(0, 5, 40, 0), LabelWidth = 150 });
            ActiveReprintView = ActiveReprintViewLocal;
        }

        /// <summary>
        /// Toggles the on-screen keypad. When it is shown in the touch view, focus is sent back to
        /// the current view so input goes to the focused field.
        /// </summary>
        private void EnableVirtualKeyBoard()
        {
            ShowVirtualKeypad = !ShowVirtualKeypad;
            if (ShowVirtualKeypad && ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Touch)
            {
                Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus(false, false);
            }
        }

        /// <summary>
        /// Handles the result of a due-bill fetch. It checks in order for a dropped connection, a
        /// missing or failed result, and an empty result, then asks for a picker choice on
        /// multi-match id searches. It rejects bills already in the list and enforces the
        /// single-customer rule before merging and binding.
        /// </summary>
        private async void LoadIdSuccess(OperationResult<IEnumerable<Sale>> operationResult)
        {
            // A null result while flagged offline resets the offline flag and shows the connection
            // toast.
            if (operationResult == null && AppSettings.WebReporter.IsOffline)
            {
                AppSettings.WebReporter.IsOffline = false;
                ShowAlertToastMessage(Resources.Check_Internet_Connection);
                SearchText = string.Empty;
                Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus(false, false);
                return;
            }

            if (operationResult.Result == null || operationResult.HasError)
            {
                // The toast wording depends on whether the search was by id or by customer.
                if (CurrentSearchModule != SearchModule.PerformCollectionEntryID)
                {
                    ShowAlertToastMessage(Resources.No_DueBill_Alert_Customer);
                }
                else
                {
                    ShowAlertToastMessage(Resources.No_DueBill_Alert);
                }

                SearchText = string.Empty;
                Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus(false, false);
            }
            else
            {
                // The due-bill flag is set from this result before the picker and duplicate
                // checks, and an empty result stops here.
                IsDueBillAvailable = operationResult.Result?.Any() == true;
                Model.IsProductAvailable = IsDueBillAvailable;
                if (!IsDueBillAvailable)
                    return;
                // Only id searches that match more than one bill open the picker; customer
                // searches merge every returned bill.
                if (CurrentSearchModule == SearchModule.PerformCollectionEntryID && operationResult.Result.Count() > 1)
                {
                    CollectionEntryLoadView collectionEntryLoadView = new CollectionEntryLoadView(this);
                    SelectedCollectionEntryItem = operationResult.Result?.FirstOrDefault();
                    List<Sale> collectionList = new List<Sale>();
                    foreach (var sale in operationResult.Result)
                    {
                        // Candidate dates are converted from the stored "yyyy-MM-dd HH:mm:ss" form
                        // to a short display form such as "05 Mar, 02:30 PM". The conversion is
                        // done before the picker is shown.
                        var parsedDate = DateTime.ParseExact(sale.BillDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        sale.BillDateTime = parsedDate.ToString("dd MMM, hh:mm tt");
                        collectionList.Add(sale);
                    }
                    CollectionEntryList = collectionList;
                    if (ShowWindowHelper.ShowDialog(Resources.Select_Invoice, collectionEntryLoadView, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false) != DialogResult.OK)
                    {
                        // Cancelling the picker recomputes the due-bill flag from the bills
                        // already in the list, undoing the value set from this result.
                        IsDueBillAvailable = CollectionEntrySale?.Any() == true;
                        Model.IsProductAvailable = IsDueBillAvailable;
                        SearchText = string.Empty;
                        return;
                    }
                    else
                        operationResult.Result = new List<Sale>() { SelectedCollectionEntryItem };
                }

                var ids = new List<string>();
                ids.AddRange(operationResult.Result.Select(i => i.SaleId));
                SearchText = string.Empty;
                // Rejects the whole fetch when any returned bill id is already in the list.
                if (CollectionEntrySale != null && CollectionEntrySale.Any(i => ids.Contains(i.SaleId)))
                {
                    ShowToastMessage(Resources.Already_Added);
                    Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus(false, false);
                    return;
                }

                var slno = 1;
                List<Sale> operationResults = new List<Sale>();
                // Unless multiple customers are allowed, any returned bill whose first customer id
                // differs from that of the first bill already listed triggers a warning, and
                // nothing is added.
                if (!AppSettings.WebReporter.ConfigurationFactory.AllowMultipleCustomersInCollectionEntry && CollectionEntrySale != null && CollectionEntrySale.Count() > 0)
                {
                    var anySale = operationResult.Result.Where(i => i.Customers?.FirstOrDefault()?.CustomerId != CollectionEntrySale.FirstOrDefault()?.Customers?.FirstOrDefault()?.CustomerId);
                    if (anySale.Any())
                    {
                        AlertHelper.SingleCustomerCollectionEntryWarning();
                        return;
                    }
                }

                string format = "yyyy-MM-dd HH:mm:ss";
                if (CollectionEntrySale != null)
                {
                    // Existing bills are renumbered from 1, skipping any whose invoice number and
                    // prefix match a bill already copied, and the new bills follow. For example,
                    // two existing bills and one new bill get serials 1, 2 and 3, leaving the
                    // counter at 4.
                    foreach (var sale in CollectionEntrySale)
                    {
                        if (operationResults.Where(i => i.InvoiceNo == sale.InvoiceNo && i.InvoiceNoWithPrefix == sale.InvoiceNoWithPrefix).Any())
                        {
                            continue;
                        }

                        sale.SerialNO = slno++;
                        // A positive amount to be paid replaces the bill's total, so the totals
                        // and the grid show what is still owed.
                        sale.TotalAmount = sale.TotalAmountToBePaid > 0 ? sale.TotalAmountToBePaid : sale.TotalAmount;
                        DateTime parsedTime;
                        // Only dates still in the raw stored form are reformatted, so bills
                        // already converted earlier are left as they are.
                        if (DateTime.TryParseExact(sale.BillDateTime, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedTime))
                        {
                            var parsedDate = DateTime.ParseExact(sale.BillDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                            sale.BillDateTime = parsedDate.ToString("dd MMM, hh:mm tt");
                        }

                        operationResults.Add(sale);
                    }
                }

                foreach (var sale in operationResult.Result)
                {
                    sale.SerialNO = slno++;
                    sale.TotalAmount = sale.TotalAmountToBePaid > 0 ? sale.TotalAmountToBePaid : sale.TotalAmount;
                    DateTime parsedTime;
                    if (DateTime.TryParseExact(sale.BillDateTime, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedTime))
                    {
                        var parsedDate = DateTime.ParseExact(sale.BillDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        sale.BillDateTime = parsedDate.ToString("dd MMM, hh:mm tt");
                    }

                    operationResults.Add(sale);
                }

                operationResult.Result = operationResults;

                await BindBillitems(operationResult);
                // The counter ends one past the last serial, so three bills give 4, which maps to
                // the single-digit margin of 35.
                TotalItemCount = slno;
                TotalItemCountMargin = (TotalItemCount > 9 && TotalItemCount < 100) ? new Thickness(26, 0, 0, 0) : TotalItemCount > 99 ? new Thickness(18, 0, 0, 0) : new Thickness(35, 0, 0, 0);
            }
        }
        /// <summary>
        /// Installs the merged list and binds a customer. A walk-in customer id binds a minimal
        /// customer at once. Any other customer is fetched only when there is exactly one bill or
        /// the search was a customer-mode switch. That call is async void and is not awaited, so
        /// the view swap below goes ahead while it runs.
        /// </summary>
        public async Task BindBillitems(OperationResult<IEnumerable<Sale>> operationResult)
        {
            CollectionEntrySale = operationResult.Result;
            //Bind CustomerDetails
            var search = CollectionEntrySale?.FirstOrDefault()?.Customers?.FirstOrDefault()?.CustomerId ?? 0;
            var isWalkInCustomer = AppSettings.WebReporter.ConfigurationFactory.WalkInCustomerID == search;

            if (isWalkInCustomer)
            {
                var customerRow = CollectionEntrySale?.FirstOrDefault()?.Customers?.FirstOrDefault();

                Customer temp = new Customer()
                {
                    Id = customerRow.CustomerId,
                    Name = customerRow.Name
                };
                SelectedCustomer = temp;
                await Model.CustomerViewViewModel.BindViewCart(temp, true, false, false, false, true, true, true);
            }
            else
            {
                if ((CollectionEntrySale != null && CollectionEntrySale.Count() == 1) || CurrentSearchModule == SearchModule.SwitchCollectionEntryModeCustomer)
                {
                    PerformCollectionEntryOperation(null, search, CancellationToken.None);
                }
            }

            Model.TotalViewModel.SetVisibilityForSalesSummaryHeader = Visibility.Collapsed;
            // Swaps the empty view for the selection view, hides the empty overlay, recomputes
            // totals and returns focus to the list.
            var collectionEntrySelectionView = new CollectionEntrySelectionView(this);
            Content = collectionEntrySelectionView;
            EmptyViewVisibility = Visibility.Collapsed;
            CollectionEntryPay();
            Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus(false, false);
            OnFocus();
        }

        public CartType MainCartType { get; set; }

        public string BillDate { get; set; }

        /// <summary>
        /// Writes list-wide totals into the shared totals panel; a null list zeroes them. With
        /// third-party login access the stored subtotals, taxes, totals and round-offs are summed.
        /// Otherwise the subtotal is the total minus tax: totals of 1000 and 500 with taxes of 150
        /// and 75 give a total of 1500, tax of 225 and a subtotal of 1275.
        /// </summary>
        public void AssignTotalViewModelData()
        {
            if (CollectionEntrySale == null)
            {
                Model.TotalViewModel.SubTotal = 0;
                Model.TotalViewModel.TotalTaxAmount = 0;
                Model.TotalViewModel.TotalAmount = 0;
                Model.TotalViewModel.RoundOffAmount = 0;
            }
            else
            {
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    Model.TotalViewModel.SubTotal = CollectionEntrySale?.Sum(i => i.SubTotalAmount) ?? 0;
                    Model.TotalViewModel.UISubTotal = Evvevo.POS.Core.Helpers.DoubleHelper.RoundedStringWithCurrency(Model.TotalViewModel.SubTotal);
                    Model.TotalViewModel.TotalTaxAmount = CollectionEntrySale?.Sum(i => i.TotalTaxAmount) ?? 0;
                    Model.TotalViewModel.UITotalTaxAmount = Evvevo.POS.Core.Helpers.DoubleHelper.RoundedStringWithCurrency(Model.TotalViewModel.TotalTaxAmount);
                    Model.TotalViewModel.TotalAmount = Evvevo.POS.Core.Helpers.DoubleHelper.RoundedDouble(CollectionEntrySale.Sum(i => i.TotalAmount));
                    Model.TotalViewModel.UITotalAmount = Evvevo.POS.Core.Helpers.DoubleHelper.RoundedStringWithCurrency(Model.TotalViewModel.TotalAmount);
                    Model.TotalViewModel.UITotalAmountForSplit = Model.TotalViewModel.UITotalAmount;
                    Model.TotalViewModel.RoundOffAmount = CollectionEntrySale?.Sum(i => i.RoundOffAmount) ?? 0;
                    Model.TotalViewModel.UIRoundOffAmount = Evvevo.POS.Core.Helpers.DoubleHelper.RoundedStringWithCurrency(Model.TotalViewModel.RoundOffAmount);
                }
                else
                {
                    Model.TotalViewModel.SubTotal = (CollectionEntrySale?.Sum(i => i.TotalAmount) ?? 0) - (CollectionEntrySale?.Sum(i => i.TotalTaxAmount) ?? 0);
                    Model.TotalViewModel.UISubTotal = Evvevo.POS.Core.Helpers.DoubleHelper.RoundedStringWithCurrency(Model.TotalViewModel.SubTotal);
                    Model.TotalViewModel.TotalTaxAmount = CollectionEntrySale?.Sum(i => i.TotalTaxAmount) ?? 0;
                    Model.TotalViewModel.UITotalTaxAmount = Evvevo.POS.Core.Helpers.DoubleHelper.RoundedStringWithCurrency(Model.TotalViewModel.TotalTaxAmount);
                    Model.TotalViewModel.TotalAmount = CollectionEntrySale?.Sum(i => i.TotalAmount) ?? 0;
                    Model.TotalViewModel.UITotalAmount = Evvevo.POS.Core.Helpers.DoubleHelper.RoundedStringWithCurrency(Model.TotalViewModel.TotalAmount);
                }
            }
        }

        public void ClearEntries()
        {
            // Asks for confirmation only when bills are present; otherwise, or on No, it only
            // refocuses the view.
            if (IsDueBillAvailable && AlertHelper.ClearDueBills() == DialogResult.Yes)
            {

                if (Model.CartSegment != null)
                {
                    Model.CartSegment.IsPrintScreen = false;
                }

                Model.IsProductAvailable = false;
                // Builds a fresh collection-entry sales model with a new view model and shows its
                // view. The closing sync call has both arguments null and starts no fetch, so the
                // new screen opens on its empty state.
                Model.Model.CreateNewSalesModel(false, CartType.CollectionEntry);
                Model.Model.SalesViewModel.CollectionEntryViewModel = new CollectionEntryViewModel(Model.Model.SalesViewModel);
                Model.Model.AssignNewContent(Model.Model.GetView());
                Model.Model.SalesViewModel.CollectionEntryViewModel.CollectionEntrySyncAlone(null, null);
            }
            else
            {
                Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus(false, false);
            }
        }

        public void ClearScreen()
        {
            // A suspended-bills cart is replaced by a new model of the cart type saved at
            // construction; any other cart keeps its type. `Model` is then pointed at the parent's
            // new sales view model.
            Model.Model.CreateNewSalesModel(false, Model.CartSegment.CartType == CartType.SuspendedBills ? MainCartType : Model.CartSegment.CartType);
            Model = Model.Model.SalesViewModel;
        }

        #endregion Private Methods

        #region Public Command

        private void CollectionEntryPay()
        {
            AssignTotalViewModelData();
        }
        #endregion Public Command
        /// <summary>
        /// After a cell edit, the grid's source is detached and reattached to re-read the list,
        /// then the previous row index is selected and focused again.
        /// </summary>
        public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            var grd = sender as DataGrid;
            if (grd != null)
            {
                var indx = grd.SelectedIndex;
                grd.ItemsSource = null;
                grd.ItemsSource = CollectionEntrySale;
                SetFocusOnGrid(grd, indx);
            }
        }

        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            // A missing selection (-1) is clamped to the first row.
            index = index > 0 ? index : 0;
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            // The row container exists only once the row has been generated. ScrollIntoView above
            // brings it into view and the layout pass below generates it.
            grid.UpdateLayout();
            DataGridRow focusedGridRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            //Set this line to focus element inside Datagrid
           
            focusedGridRow?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        /// <summary>
        /// Resets the sales model, then shows the parent's view for it.
        /// </summary>
        private void FullClose()
        {
            ClearScreen();
            Model.Model.AssignNewContent(Model.Model.GetView());
        }

        public void Scroll(object parameter)
        {
            var args = parameter as ScrollChangedEventArgs;
            if (args != null)
            {
                var scrollViewer = args.OriginalSource as ScrollViewer;
                if (scrollViewer != null)
                {
                    // Only applies when scroll bars are configured as always on. The extra header
                    // cell is shown exactly while the vertical scroll bar is visible.
                    if (Core.Settings.ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                    {
                        if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                        {
                            EmptyHeaderVisibility = Visibility.Visible;
                        }
                        else
                        {
                            EmptyHeaderVisibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Lists the bill's modifiers recorded against this line's row as name and amount pairs.
        /// The list is stored on the product and also returned, and is empty when the bill has no
        /// modifiers.
        /// </summary>
        private List<AdditionalRowProduct> GetAddRowProducts(SaleProduct SOProduct, Product product, Sale sale)
        {
            product.AdditionalRowProducts = new List<AdditionalRowProduct>();
            if (!Evvevo.POS.Core.Helpers.ListHelper.IsNullOrEmpty(sale.Modifiers))
            {
                foreach (var item in sale.Modifiers.Where(a => a.ItemRowNo == SOProduct.RowNo))
                {
                    product.AdditionalRowProducts.Add(new AdditionalRowProduct() { Name = item.Name, Amount = item.Price });
                }
            }
            return product.AdditionalRowProducts;
        }

        /// <summary>
        /// Sums the prices of the bill's modifiers recorded against this line's row; 0 when there
        /// are none.
        /// </summary>
        public double GetSelectedModifierPrice(SaleProduct products, Product product, Sale sale)
        {
            double selectedModifierPrice = 0;
            if (!Evvevo.POS.Core.Helpers.ListHelper.IsNullOrEmpty(sale.Modifiers))
            {
                foreach (var item in sale.Modifiers.Where(a => a.ItemRowNo == products.RowNo))
                {
                    selectedModifierPrice = selectedModifierPrice + item.Price;
                }
            }
            return selectedModifierPrice;
        }

        #region Private Methods

        /// <summary>
        /// Removes a bill from the merged list; a null parameter falls back to the selected grid
        /// row. The remaining bills are renumbered from 1, and the counter ends one past the last:
        /// removing one of three gives serials 1 and 2 and a count of 3.
        /// </summary>
        private async void DeleteHold(Sale hold)
        {
            try
            {
                if (hold == null && SelectedCollectionEntrySale != null)
                {
                    hold = SelectedCollectionEntrySale;
                }

                var list = new List<Sale>();
                list = CollectionEntrySale.ToList<Sale>();
                list.Remove(hold);
                int slno = 1;
                foreach (var item in list)
                {
                    item.SerialNO = slno++;
                }

                TotalItemCount = slno;
                CollectionEntrySale = list;
                IsDueBillAvailable = CollectionEntrySale.Count() > 0 ? true : false;
                // An emptied list removes the customer from the cart view and shows the empty
                // view, then returns before the margin and focus updates.
                if (IsDueBillAvailable == false)
                {
                    Model.CustomerViewViewModel.CustomerRemove();
                    EmptyViewVisibility = Visibility.Visible;
                    return;
                }
                else
                {
                    OnPropertyChanged("CollectionEntrySale");
                    CollectionEntryPay();
                }

                TotalItemCountMargin = (TotalItemCount > 9 && TotalItemCount < 100) ? new Thickness(26, 0, 0, 0) : TotalItemCount > 99 ? new Thickness(18, 0, 0, 0) : new Thickness(35, 0, 0, 0);
                Model.BillGridViewModel.Model.Model.SalesToClientBridge.CurrentViewOnFocus(false, false);
                OnFocus();
            }
            catch (Exception ex)
            {
                // Failures are wrapped with the delete error code, logged and shown to the user.
                var internalException = Core.Exceptions.ExceptionHandler.Exception(ex, String.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.AuthenticationTokenProcess, ErrorCode.ESSales_DeleteHold_2, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException, string.Empty);
            }
        }

        /// <summary>
        /// Loads a bill into the flyout: a null parameter falls back to the selected row. The row
        /// is selected first, then `Sale` performs the connectivity check and the background load.
        /// </summary>
        private async void ShowTransactionDetails(Sale sale)
        {
            if (sale == null && SelectedCollectionEntrySale != null)
            {
                sale = SelectedCollectionEntrySale;
            }

            if (sale != null)
            {
                SelectedCollectionEntrySale = sale;
                Sale(sale);
            }
        }

        #endregion Private Methods
    }
}
