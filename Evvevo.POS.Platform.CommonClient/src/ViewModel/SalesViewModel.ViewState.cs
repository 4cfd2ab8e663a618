/*
 * Partial of the sales screen view model that holds its bindable view state: visibility flags,
 * cart placeholder texts and icon, layout margins and a few input fields. Most setters store a
 * value, copy it into SalesCustmizationViewModel when that is set, and raise change notifications
 * for other properties whose getters read it. This is how session, product-availability and
 * customer flags flow into header enablement, bill-date editing and the empty-cart prompt. The
 * grid, total and customization child view models are read through SalesLibraryInstance, not
 * stored here. Some getters also have side effects: SaleCartDefaultText sets SessionVisibility,
 * and IsTouchView updates TotalViewModel.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.Platform.BulkSalesOrder;
using Evvevo.POS.Platform.Sales;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evvevo.POS.Platform.Registration;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesViewModel : ViewModelBase<MainViewModel>
    {
        /// <summary>
        /// Backing field for IsSessionAvialble; it starts false, so no session is treated as open
        /// until the setter runs.
        /// </summary>
        private bool isSessionAvialble = false;

        public Visibility CustomerEditVisibility
        {
            get
            {
                return customerEditVisibility;
            }
            set
            {
                customerEditVisibility = value;
                OnPropertyChanged(nameof(CustomerEditVisibility));
            }
        }
        public SalesManViewModel SalesManViewModel
        {
            get
            {
                return salesManViewModel;
            }
            set
            {
                salesManViewModel = value;
                OnPropertyChanged(nameof(SalesManViewModel));
            }
        }
        public DeliveryViewModel DeliveryViewModel
        {
            get
            {
                return deliveryViewModel;
            }
            set
            {
                deliveryViewModel = value;
                OnPropertyChanged(nameof(DeliveryViewModel));
            }
        }
        public VerticalTabContentViewModel VerticalTabContentViewModel
        {
            get
            {
                return verticalTabContentViewModel;
            }
            set
            {
                verticalTabContentViewModel = value;
                OnPropertyChanged(nameof(VerticalTabContentViewModel));
            }
        }
        /// <summary>
        /// Read-only pass-through to the sales library's nested view model, with no backing field.
        /// It yields null when the library view model or its sales view model is null.
        /// </summary>
        public BillGridCustomizationViewModel BillGridCustomizationViewModel
        {
            get
            {

                return SalesLibraryInstance.SalesLibInstanceViewModel?.SalesViewModel?.BillGridCustomizationViewModel;
            }
        }
        public SaleHistoryViewModel SaleHistoryViewModel { get; set; }
        /// <summary>
        /// Same pass-through pattern as BillGridCustomizationViewModel; null-conditional at every
        /// link, so callers must handle null.
        /// </summary>
        public BillGridLibViewModel BillGridViewModel
        {
            get
            {
                return SalesLibraryInstance?.SalesLibInstanceViewModel?.SalesViewModel?.BillGridViewModel;
            }
        }

        public NearByOffersViewModel NearByOffersViewModel
        {
            get
            {
                return SalesLibraryInstance?.SalesLibInstanceViewModel?.SalesViewModel?.NearByOffersViewModel;
            }
        }
        public TotalLibViewModel TotalViewModel
        {
            get { return SalesLibraryInstance?.SalesLibInstanceViewModel?.SalesViewModel?.TotalViewModel; }
        }
        public bool IsProductSelected
        {
            get { return isProductSelected; }
            set
            {
                // When no products are in the cart, the field is cleared first, but the assignment
                // below still stores the incoming value.
                if (!IsProductAvailable)
                {
                    isProductSelected = false;
                }
                // Selecting a bill item while products exist asks the customization view model to
                // filter its available types for that item. The returned task is not awaited, so
                // the rest of the setter runs before filtering completes.
                if (value == true && IsProductAvailable && BillGridCustomizationViewModel != null && BillGridViewModel.SelectedBillItem != null)
                {
                    BillGridCustomizationViewModel.ToFilterAvailableTypesAsync(BillGridViewModel.SelectedBillItem);
                }
                isProductSelected = value;
                // Keeps VisibleBasedOnProdctSelection in step: true gives Visible, false gives
                // Collapsed.
                VisibleBasedOnProdctSelection = value ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged("IsProductSelected");
            }
        }
        public Visibility VisibleBasedOnProdctSelection
        {
            get
            {
                return visibleBasedOnProdctSelection;
            }
            set
            {
                visibleBasedOnProdctSelection = value;
                OnPropertyChanged("VisibleBasedOnProdctSelection");
            }
        }
        /// <summary>
        /// Set only as the opposite of ShowCustomerView by that property's setter, and copied to
        /// the customization view model there.
        /// </summary>
        public Visibility InverseShowCustomerView
        {
            get { return inverseShowCustomerView; }
            set
            {
                inverseShowCustomerView = value;
                OnPropertyChanged("InverseShowCustomerView");
            }
        }
        public Visibility SaveSaleVisibility
        {
            get { return saveSaleVisibility; }
            set
            {
                saveSaleVisibility = value;
                OnPropertyChanged("SaveSaleVisibility");
            }
        }
        /// <summary>
        /// Any value other than Visible, including Hidden, resets the customer panel state. It does
        /// this by building a fresh CustomerViewViewModel and clearing the cart's customer and
        /// prescription details.
        /// </summary>
        public Visibility ShowCustomerView
        {
            get { return showCustomerView; }
            set
            {
                showCustomerView = value;
                if (value != Visibility.Visible)
                {
                    CustomerViewViewModel = new CustomerViewViewModel(this);
                    CartSegment.Customer = null;
                    CartSegment.PrescriptionDetails = null;
                    InverseShowCustomerView = Visibility.Visible;
                    if (SalesCustmizationViewModel != null)
                        SalesCustmizationViewModel.InverseShowCustomerView = Visibility.Visible;
                }
                else
                {
                    InverseShowCustomerView = Visibility.Collapsed;
                    if (SalesCustmizationViewModel != null)
                        SalesCustmizationViewModel.InverseShowCustomerView = Visibility.Collapsed;
                }

                // Enablement of clear-cart, recall, header selection and SO-to-sales depends on
                // whether a customer is shown. These notifications make the bindings re-read those
                // computed getters.
                OnPropertyChanged("ShowCustomerView");
                SalesCustmizationViewModel?.OnPropertyChanged("IsClearCartEnable");
                SalesCustmizationViewModel?.OnPropertyChanged("IsRecallEnable");
                OnPropertyChanged("IsHeaderSelectionEnable");
                SalesCustmizationViewModel?.OnPropertyChanged("IsSOToSalesEnable");
                // Reapplies the snapped pane layout after the customer panel changes size.
                SnapPaneViewChanges();
            }
        }

        /// <summary>
        /// Raises the same enablement notifications and snap-pane refresh as ShowCustomerView,
        /// because those states also depend on the customer remove button.
        /// </summary>
        public Visibility ShowCustomerRemoveButton
        {
            get { return showCustomerRemoveButton; }
            set
            {
                showCustomerRemoveButton = value;
                OnPropertyChanged("ShowCustomerRemoveButton");
                SalesCustmizationViewModel?.OnPropertyChanged("IsClearCartEnable");
                SalesCustmizationViewModel?.OnPropertyChanged("IsRecallEnable");
                OnPropertyChanged("IsHeaderSelectionEnable");
                SalesCustmizationViewModel?.OnPropertyChanged("IsSOToSalesEnable");
                SnapPaneViewChanges();
            }
        }
        public bool IsSaveSalesView
        {
            get { return isSaveSalesView; }
            set
            {
                isSaveSalesView = value;
                // The save-sale area is visible only when this flag is true and the configuration
                // does not restrict the transaction page. For example, true with
                // RestrictTransactionPage set gives Collapsed.
                SaveSaleVisibility = value && !ConfigFileResolver.ConfigInfo.RestrictTransactionPage ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged("IsSaveSalesView");
                SnapPaneViewChanges();
            }
        }
        public Visibility IsSnapRightPanelView
        {
            get { return isSnapRightPanelView; }
            set
            {
                isSnapRightPanelView = value;
                OnPropertyChanged("IsSnapRightPanelView");
            }
        }
        /// <summary>
        /// The value is copied to the customization view model so both views show or hide the
        /// salesman area together.
        /// </summary>
        public Visibility ShowSalesManViewVisibility
        {
            get
            {
                return showSalesManViewVisibility;
            }
            set
            {
                showSalesManViewVisibility = value;
                if (SalesCustmizationViewModel != null)
                {
                    SalesCustmizationViewModel.ShowSalesManViewVisibility = value;
                }

                OnPropertyChanged("ShowSalesManViewVisibility");
            }
        }
        public Visibility HideSalesManViewVisibility
        {
            get
            {
                return hideSalesManViewVisibility;
            }
            set
            {
                hideSalesManViewVisibility = value;
                OnPropertyChanged("HideSalesManViewVisibility");
            }
        }
        public bool ShowSalesManView
        {
            get
            {
                return showSalesManView;
            }
            set
            {
                showSalesManView = value;
                // Turning the salesman view off discards the current SalesManViewModel for a new
                // one and removes the salesman from the cart.
                if (value == false)
                {
                    SalesManViewModel = new SalesManViewModel(this);
                    CartSegment.SalesMan = null;
                }
                SalesCustmizationViewModel?.OnPropertyChanged("IsClearCartEnable");
                SalesCustmizationViewModel?.OnPropertyChanged("IsRecallEnable");
                OnPropertyChanged("IsHeaderSelectionEnable");
                SalesCustmizationViewModel?.OnPropertyChanged("IsSOToSalesEnable");
                OnPropertyChanged("ShowSalesManView");
            }
        }
        public bool EnableSalesCustomization
        {
            get { return enableSalesCustomization; }
            set
            {
                enableSalesCustomization = value;
                OnPropertyChanged("EnableSalesCustomization");
            }
        }
        public bool IsSpotlightSearch
        {
            get { return isSpotLightSearch; }
            set
            {
                isSpotLightSearch = value;
                OnPropertyChanged(nameof(IsSpotlightSearch));
            }
        }
        /// <summary>
        /// Central cart-state flag; its setter fans out to bill-date editing, layout margins,
        /// customer-mandatory visibility and every getter that reads it.
        /// </summary>
        public bool IsProductAvailable
        {
            get { return isProductAvailable; }
            set
            {
                isProductAvailable = value;


                // Bill-date editing is only decided here while no session is open; with a session,
                // IsSessionAvialble has already disabled it. If the back-dated stock setting
                // exists, the date stays editable when the cart is empty or that setting is false.
                // For example, a cart with items and the setting true gives a locked date.
                if (AppSettings.WebReporter.ConfigurationFactory?.ConsiderStockUptoBackDatedEntry != null &&
                    SalesCustmizationViewModel != null && !IsSessionAvialble)
                {
                    SalesCustmizationViewModel.IsEnableBillDate = !value || !AppSettings.WebReporter.ConfigurationFactory.ConsiderStockUptoBackDatedEntry;

                }
                else if (SalesCustmizationViewModel != null && !IsSessionAvialble)
                {
                    // Without the back-dated stock setting, the bill date is editable only while
                    // the cart is empty.
                    SalesCustmizationViewModel.IsEnableBillDate = !value;
                }
                // Routed through VisibleBasedOnProdcutAvailable so its setter recomputes the tag,
                // salesman and last-sale margins.
                VisibleBasedOnProdcutAvailable = BoolHelper.ToVisibility(value);
                OnPropertyChanged("IsProductAvailable");
                if (SalesCustmizationViewModel != null)
                {
                    SalesCustmizationViewModel.IsProductAvailable = isProductAvailable;
                }
                // Customer-mandatory visibility depends on both product and customer availability,
                // so it is reevaluated with the current customer flag.
                HandleCustomerMandatoryVisibility(IsCustomerAvailable);
                SalesCustmizationViewModel?.OnPropertyChanged("IsRecallEnable");
                OnPropertyChanged("IsHeaderSelectionEnable");
                // SaleCartDefaultText, SalesCartDescriptionText, CartIcon, NewSaleText and
                // InvertIsProductAvailable are computed from this flag on read. Raising their
                // names makes the view pull fresh values.
                OnPropertyChanged("SaleCartDefaultText");
                OnPropertyChanged("SalesCartDescriptionText");
                OnPropertyChanged("CartIcon");
                OnPropertyChanged("NewSaleText");
                OnPropertyChanged("IsProductSelected");
                OnPropertyChanged("InvertIsProductAvailable");
                SalesCustmizationViewModel?.OnPropertyChanged("IsClearCartEnable");
                SalesCustmizationViewModel?.OnPropertyChanged("ShowClearConflictOption");
                SalesCustmizationViewModel?.OnPropertyChanged("IsSOToSalesEnable");
                BillGridViewModel?.OnPropertyChanged("SONoVisiblity");
            }
        }
        /// <summary>
        /// Computed on every read and has no setter. It is refreshed through the notification
        /// raised by IsProductAvailable.
        /// </summary>
        public bool InvertIsProductAvailable
        {
            get { return !IsProductAvailable; }
        }

        public bool IsCustomerAvailable
        {
            get { return isCustomerAvailable; }
            // Copied to the customization view model before customer-mandatory visibility is
            // recomputed, so both see the same customer state.
            set
            {
                isCustomerAvailable = value;
                if (SalesCustmizationViewModel != null)
                {
                    SalesCustmizationViewModel.IsCustomerAvailable = isCustomerAvailable;
                }
                HandleCustomerMandatoryVisibility(value);
                OnPropertyChanged("IsCustomerAvailable");
            }
        }

        public bool IsHeaderSelectionEnable
        {
            get
            {
                // Recomputed on every read; a value passed to the setter is replaced at the next
                // get. Header selection is enabled only when clear-cart is not enabled and no
                // session is open, because DisableBasedOnSession is the inverse of the session
                // flag. SalesCustmizationViewModel must be set before this is read.
                isHeaderSelectionEnable = !SalesCustmizationViewModel.IsClearCartEnable && DisableBasedOnSession;
                return isHeaderSelectionEnable;
            }
            set
            {
                isHeaderSelectionEnable = value;
                OnPropertyChanged("IsHeaderSelectionEnable");
            }
        }
        public bool HasVirtualKeypad
        {
            get { return hasVirtualKeypad; }
            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged(nameof(HasVirtualKeypad));
            }
        }

        public bool IsKeyboardHiddenAutomatically
        {
            get { return isKeyboardHiddenAutomatically; }
            set
            {
                isKeyboardHiddenAutomatically = value;
                OnPropertyChanged(nameof(IsKeyboardHiddenAutomatically));
            }
        }

        public Visibility HasVirtualKeypadVisibility
        {
            get
            {
                return hasVirtualKeypadVisibility;
            }
            set
            {
                // The requested value is shown only if it is Visible, the mandatory SO load prompt
                // is collapsed, and DisableBasedOnCustomerAvailable is collapsed. These two are
                // read only here, so changing them later does not update this value until it is
                // set again.
                hasVirtualKeypadVisibility = BoolHelper.ToVisibility(value == Visibility.Visible && LoadSOVisibility == Visibility.Collapsed && DisableBasedOnCustomerAvailable == Visibility.Collapsed);
                OnPropertyChanged("HasVirtualKeypadVisibility");
            }
        }

        /// <summary>
        /// The first matching case wins. First, an open session with an empty cart gives the new
        /// open-session prompt. Second, a server with no products gives a view-dependent text.
        /// Third, an empty cart gives the open-session prompt. Fourth, a mandatory SO load gives
        /// its own text. Each case also sets SessionVisibility as a side effect of reading.
        /// </summary>
        public string SaleCartDefaultText
        {
            get
            {
                if (IsSessionAvialble && !IsProductAvailable)
                {
                    SessionVisibility = Visibility.Collapsed;
                    saleCartDefaultText = Core.Properties.Resources.OpenSessionContentNew;
                }
                else if (!IsProductAvailableInServer)
                {
                    SessionVisibility = Visibility.Visible;
                    // The Touch view shows the no-items text; other views show the open-session
                    // prompt instead.
                    saleCartDefaultText = ConfigFileResolver.ConfigInfo.View != Core.Settings.View.Touch ? Core.Properties.Resources.OpenSessionContent : Core.Properties.Resources.No_Items_Found;
                }
                else if (!IsProductAvailable)
                {
                    SessionVisibility = Visibility.Visible;
                    saleCartDefaultText = Core.Properties.Resources.OpenSessionContent;
                }
                else if (LoadSOVisibility == Visibility.Visible)
                {
                    SessionVisibility = Visibility.Visible;
                    saleCartDefaultText = Core.Properties.Resources.MandateSOLoadOrder;
                }
                // When products are in the cart and no SO load is mandated, no case matches and
                // the last cached text is returned unchanged.
                return saleCartDefaultText;
            }
            set
            {
                saleCartDefaultText = value;
                OnPropertyChanged("SaleCartDefaultText");
            }
        }

        /// <summary>
        /// Uses the same saleCartDefaultText backing field as SaleCartDefaultText. Each read here
        /// overwrites the value that getter last cached, and its fallthrough case returns that
        /// value.
        /// </summary>
        public string SalesCartDescriptionText
        {
            get
            {
                if (IsSessionAvialble)
                {
                    SearchOrScanItemTextVisibility = Visibility.Visible;
                    saleCartDefaultText = Core.Properties.Resources.OpenSessionAddItemContent;
                }
                else if (!IsProductAvailableInServer)
                {
                    SearchOrScanItemTextVisibility = IsSessionAvialble ? Visibility.Collapsed : Visibility.Visible;
                    // With third-party login access, the Touch view shows the no-item description
                    // and other views show the search-or-scan hint. Without that access, the text
                    // from No_Item_Found_Desc_Create_Item_In_Server is shown.
                    saleCartDefaultText = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? Core.Properties.Resources.No_Item_Found_Description : Core.Properties.Resources.Search_or_Scan_Items : Core.Properties.Resources.No_Item_Found_Desc_Create_Item_In_Server;
                }
                else if (LoadSOVisibility == Visibility.Visible)
                {
                    // This case leaves SearchOrScanItemTextVisibility as it was.
                    saleCartDefaultText = Core.Properties.Resources.MandateSOContent;
                }
                else
                {
                    SearchOrScanItemTextVisibility = Visibility.Visible;
                    saleCartDefaultText = IsSessionAvialble ? Core.Properties.Resources.Session_Start_Desc : Core.Properties.Resources.Search_or_Scan_Items;
                }
                return saleCartDefaultText;
            }
            set
            {
                saleCartDefaultText = value;
                OnPropertyChanged("SalesCartDescriptionText");
            }
        }
        /// <summary>
        /// The case order differs from the text getters: any product on the server selects
        /// EmptyCart before the SO check. So the mandatory SO icon only appears when the server has
        /// no products. Outside the Touch view, that case yields a null icon.
        /// </summary>
        public object CartIcon
        {
            get
            {
                if (IsSessionAvialble)
                {
                    cartIcon = Application.Current.Resources["SessionCartIcon"];
                }
                else if (IsProductAvailableInServer)
                {
                    cartIcon = Application.Current.Resources["EmptyCart"];
                }
                else if (LoadSOVisibility == Visibility.Visible)
                {
                    if (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
                    {
                        cartIcon = Application.Current.Resources["MandateLoadSO"];
                    }
                    else
                    {
                        cartIcon = null;
                    }
                }
                else
                {
                    // Nothing on the server and no SO requirement: Touch shows the
                    // no-item-on-server icon, other views the plain empty cart.
                    cartIcon = ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? Application.Current.Resources["NoItemFoundInServer"] : Application.Current.Resources["EmptyCart"];
                }
                return cartIcon;
            }
            set
            {
                cartIcon = value;
                OnPropertyChanged("CartIcon");
            }
        }
        public string NewSaleText
        {
            get
            {
                // Recomputed on each read from IsProductAvailable: a filled cart offers Clear
                // Cart, an empty one New Sale. A setter value lasts only until the next read.
                newSaleText = IsProductAvailable == true ? Core.Properties.Resources.Clear_Cart : Core.Properties.Resources.New_Sale;
                return newSaleText;
            }
            set
            {
                newSaleText = value;
                OnPropertyChanged("NewSaleText");
            }
        }

        public bool IsSessionAvialble
        {
            get { return isSessionAvialble; }
            set
            {
                isSessionAvialble = value;
                // An open session locks the bill date. SalesCustmizationViewModel is dereferenced
                // here without a null check, so it must exist before this setter runs.
                SalesCustmizationViewModel.IsEnableBillDate = !value;
                OnPropertyChanged("IsSessionAvialble");
                // The session flag drives several dependent states: session-only visibility and
                // the open session prompt (shown only while a session must be opened), the
                // search/scan hint (hidden while a session is open), and the inverse header-enable
                // flag. The cart texts and icon are then re-raised because their getters read this
                // value.
                VisibilityBasedOnSession = value ? Visibility.Visible : Visibility.Collapsed;
                OpenSessionContentVisibility = VisibilityBasedOnSession;
                SearchOrScanItemTextVisibility = value ? Visibility.Collapsed : Visibility.Visible;
                DisableBasedOnSession = !value;
                OnPropertyChanged("SaleCartDefaultText");
                OnPropertyChanged("SalesCartDescriptionText");
                OnPropertyChanged("CartIcon");
                SalesCustmizationViewModel?.OnPropertyChanged("IsSOToSalesEnable");
                SalesCustmizationViewModel?.OnPropertyChanged("IsDOEnable");
                // Customer-mandatory visibility also depends on the session, so it is recomputed
                // with the current customer flag.
                HandleCustomerMandatoryVisibility(IsCustomerAvailable);
            }

        }
        public Visibility VisibilityBasedOnSession
        {
            get
            {
                return visibilityBasedOnSession;
            }
            set
            {
                visibilityBasedOnSession = value;
                if (CollectionEntryViewModel != null)
                {
                    // The collection entry view shows its session element only when the sales
                    // session visibility is collapsed, the inverse of this value.
                    CollectionEntryViewModel.SessionVisibility = value == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
                }
                OnPropertyChanged("VisibilityBasedOnSession");
            }
        }
        public Visibility LastSaleVisibility
        {
            get { return lastSaleVisibility; }
            set
            {
                lastSaleVisibility = value;
                OnPropertyChanged("LastSaleVisibility");
            }
        }

        public Visibility LastSaleBorderVisibility
        {
            get
            {
                return lastSaleBorderVisibility;
            }
            set
            {
                lastSaleBorderVisibility = value;
                OnPropertyChanged(nameof(LastSaleBorderVisibility));
            }
        }

        public Visibility SearchOrScanItemTextVisibility
        {
            get
            {
                return searchOrScanItemTextVisibility;
            }
            set
            {
                searchOrScanItemTextVisibility = value;
                OnPropertyChanged("SearchOrScanItemTextVisibility");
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


        /// <summary>
        /// Kept as the inverse of the session flag by IsSessionAvialble. The value is copied to the
        /// customization view model.
        /// </summary>
        public bool DisableBasedOnSession
        {
            get
            {
                return disableBasedOnSession;
            }
            set
            {
                disableBasedOnSession = value;
                if (SalesCustmizationViewModel != null)
                {
                    SalesCustmizationViewModel.DisableBasedOnSession = value;
                }
                // The IsHeaderSelectionEnable getter reads this value, so its notification is
                // raised here.
                OnPropertyChanged("IsHeaderSelectionEnable");
                OnPropertyChanged("DisableBasedOnSession");
            }
        }

        public bool IsProductAvailableInServer
        {
            get { return isProductAvailableInServer; }
            // The three cart placeholder getters branch on this flag, so they are re-raised to
            // pick the matching text and icon.
            set
            {
                isProductAvailableInServer = value;
                OnPropertyChanged("IsProductAvailableInServer");
                OnPropertyChanged("SaleCartDefaultText");
                OnPropertyChanged("SalesCartDescriptionText");
                OnPropertyChanged("CartIcon");
            }
        }
        public OperationResult<UserUIConfiguration> UserUIConfiguration
        {
            get { return userUIConfiguration; }
            set
            {
                userUIConfiguration = value;
                OnPropertyChanged("UserUIConfiguration");
            }
        }
        public Visibility DisableBasedOnProdcutAvailable
        {
            get
            {
                return disableBasedOnProdcutAvailable;
            }
            set
            {
                disableBasedOnProdcutAvailable = value;
                OnPropertyChanged("DisableBasedOnProdcutAvailable");
            }
        }

        /// <summary>
        /// Read only by the HasVirtualKeypadVisibility setter; changing it does not by itself
        /// recompute keypad visibility.
        /// </summary>
        public Visibility DisableBasedOnCustomerAvailable
        {
            get
            {
                return disableBasedOnCustomerAvailable;
            }
            set
            {
                disableBasedOnCustomerAvailable = value;
                OnPropertyChanged("DisableBasedOnCustomerAvailable");
            }
        }
        public Visibility VisibleBasedOnProdcutAvailable
        {
            get
            {

                return visibleBasedOnProdcutAvailable;
            }
            set
            {
                visibleBasedOnProdcutAvailable = value;
                if (value == Visibility.Visible)
                {
                    // Margins come from application resources keyed by right-hand layout and
                    // product presence. The unboxing casts throw if a key is missing or holds
                    // another type.
                    TagContainerMargin = ConfigFileResolver.ConfigInfo.EnableRightHandOption ? (Thickness)Application.Current.Resources["TagContainerMarginRHV"] : (Thickness)Application.Current.Resources["PriceLevelTouchScreenMargin"]; ;
                }
                else
                {
                    TagContainerMargin = ConfigFileResolver.ConfigInfo.EnableRightHandOption ? (Thickness)Application.Current.Resources["TagContainerMarginWithoutItemRHV"] : (Thickness)Application.Current.Resources["TagContainerMarginWithoutItemLHV"];
                }
                if (Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
                {
                    SalesManTagMargin = value is Visibility.Visible ? (Thickness)Application.Current.Resources["SalesManTagMargin"] : (Thickness)Application.Current.Resources["SalesManTagMarginWithoutProduct"];
                    // In the Touch view, the last-sale block keeps its bottom margin while
                    // products are shown or the tag border is visible. Otherwise it gets zero
                    // margin.
                    LastSaleInfoContainerMargin = value is Visibility.Visible ? (Thickness)Application.Current.Resources["BottomThirtyMargin"] : TagBorderVisibility is Visibility.Visible ? (Thickness)Application.Current.Resources["BottomThirtyMargin"] : (Thickness)Application.Current.Resources["ZeroMargin"];
                }
                else
                {
                    // Non-Touch views use fixed salesman and last-sale margins whatever the
                    // product state.
                    SalesManTagMargin = (Thickness)Application.Current.Resources["SalesManTagMargin"];
                    LastSaleInfoContainerMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                }

                OnPropertyChanged("VisibleBasedOnProdcutAvailable");
            }
        }
        public Visibility HeaderModeSelectionVisiblity
        {
            get
            {
                return headerModeSelectionVisiblity;
            }
            set
            {
                headerModeSelectionVisiblity = value;
                OnPropertyChanged("HeaderModeSelectionVisiblity");
            }
        }

        public bool IsTouchView
        {
            get
            {
                // Reading this property also updates TotalViewModel, which must not be null here.
                // The sales summary header is collapsed for a printed estimate cart, or for a
                // generic cart on the Touch sales page. It is visible in every other case.
                TotalViewModel.SetTaxSummaryMargin();
                TotalViewModel.SetVisibilityForSalesSummaryHeader = (CartSegment.CartType == CartType.Estimate && CartSegment.IsPrintScreen) ? Visibility.Collapsed :
                    (Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SelectedView.Name == Core.Settings.View.Touch && IsSalesPage && CartSegment.CartType == CartType.Generic) ? Visibility.Collapsed : Visibility.Visible;
                // Decided by the view name selected in the settings configuration view model, not
                // by ConfigFileResolver.
                return Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SelectedView.Name == Core.Settings.View.Touch;
            }
        }

        public bool IsVirtualKeyBoardRequired
        {
            // Passed straight through from the configuration view model with no change
            // notification, so bindings see updates only when re-read.
            get { return Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.InBuiltKeyBoardRequired; }
        }

        public Visibility VirtualKeyboardVisibility
        {
            get { return virtualKeyboardVisibility; }
            set
            {
                virtualKeyboardVisibility = value;
                OnPropertyChanged(nameof(VirtualKeyboardVisibility));
            }
        }


        #region Sales Binding Properties
        public string BillRemarks
        {
            get
            {
                return billRemarks;
            }
            set
            {
                billRemarks = value;
                OnPropertyChanged("BillRemarks");
            }
        }

        public string SearchWaterMarkContent
        {
            get
            {
                return searchWaterMarkContent;
            }
            set
            {
                searchWaterMarkContent = value;
                OnPropertyChanged("SearchWaterMarkContent");
            }
        }


        public string ItemSearchText
        {
            get
            {
                return itemSearchText;
            }
            // No change notification is raised. Any non-empty value immediately triggers item
            // addition through the barcode scanner path, while null or empty text is only stored.
            set
            {
                itemSearchText = value;
                if (!string.IsNullOrEmpty(itemSearchText))
                {
                    ItemAdditionUsingBarcodeScanner();
                }
            }
        }
        public string BarcodeItemSearchText
        {
            get { return barcodeItemSearchText; }
            set { barcodeItemSearchText = value; OnPropertyChanged("BarcodeItemSearchText"); }
        }
        public string DONumber
        {
            get { return dONumber; }
            set { dONumber = value; OnPropertyChanged("DONumber"); }
        }
        public string Prescription
        {
            get { return prescription; }
            set
            {
                // The stored value already includes the label, e.g. "123" becomes "Prescription Id
                // : 123". Writing the getter's result back adds the label a second time. A null
                // value stores the label alone.
                prescription = "Prescription Id : " + value;
                OnPropertyChanged(nameof(Prescription));
            }
        }

        public Thickness OnScreenKeyBoardMargin
        {
            get
            {
                return onScreenKeyBoardMargin;
            }

            set
            {
                onScreenKeyBoardMargin = value;
                OnPropertyChanged("OnScreenKeyBoardMargin");
            }
        }

        public string RateHistoryQueryParam
        {
            get
            {
                return rateHistoryQueryParam;
            }

            // Stored without a change notification, so bindings do not see updates.
            set
            {
                rateHistoryQueryParam = value;
            }
        }

        public ISalesToClientBridge SalesToClientBridge { get; set; }

        public SaleSelectionViewModel SaleSelectionViewModel { get; set; }

        public bool CheckNetworkConnectionStop
        {
            get
            {
                return checkNetworkConnectionStop;
            }
            set
            {
                checkNetworkConnectionStop = value;
                OnPropertyChanged(nameof(CheckNetworkConnectionStop));
            }
        }

        #endregion

        public void SetTotalItemCount(int itemCount)
        {
            // The stored count is one more than the argument. The badge margin narrows as digits
            // grow: 10 to 99 gives a left margin of 26, 100 and above gives 18, and anything up to
            // 9 gives 35. For example, itemCount 9 stores 10 and margin 26, and itemCount 99
            // stores 100 and margin 18.
            TotalItemCount = itemCount + 1;
            TotalItemCountMargin = TotalItemCount > 9 && TotalItemCount < 100 ? new Thickness(26, 0, 0, 0) : TotalItemCount > 99 ? new Thickness(18, 0, 0, 0) : new Thickness(35, 0, 0, 0);
        }

        public void SetCollapseBackground()
        {
            // Only Visible counts as expanded; Hidden and Collapsed both take the collapsed brush
            // pair.
            if (CategoryVisibility == Visibility.Visible)
            {
                Foreground = (SolidColorBrush)Application.Current.Resources["LiveSearchBackgroundColorBrush"];
                FillColor = (SolidColorBrush)Application.Current.Resources["CatCollapsedButtonBackgroundBrush"];
            }
            else
            {
                Foreground = (SolidColorBrush)Application.Current.Resources["CatCollapseBackgroundBrush"];
                FillColor = (SolidColorBrush)Application.Current.Resources["CatButtonFillBackgroundBrush"];
            }
        }
    }
}
