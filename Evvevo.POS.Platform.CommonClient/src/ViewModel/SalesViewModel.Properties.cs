/*
 * Holds the bindable state of the sales screen: layout margins, visibility flags, last-bill
 * summary text, lazily created commands and the child view models the screen hosts. Most setters
 * store the value in a backing field declared in another part of this partial class and then call
 * OnPropertyChanged with the property's name. A few setters also update other state: the tag
 * border is recomputed, the category header text is toggled, the customer border is derived from
 * the cart's home delivery data, and the channel and discount mode are copied into CartSegment.
 * Several getters read AppSettings.WebReporter on every access instead of a field. CartSegment and
 * SalesCustomizationClientViewModel must be assigned before the setters that use them without null
 * checks run.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.SalesCustomization.ViewModel;
    using Evvevo.POS.WPF.Shared.ViewModel;

    public partial class SalesViewModel : ViewModelBase<MainViewModel>
    {
        /// <summary>
        /// Gets or sets the CollapseBorderMargin Property
        /// </summary>
        public Thickness CollapseBorderMargin
        {
            get
            {
                return collapseBorderMargin;
            }
            // None of these setters compares the new value with the old one, so assigning the same
            // Thickness again still raises a change notification. Because Thickness is a value
            // type and this is a property, a caller can't change one side of the margin in place;
            // it must assign a whole new Thickness, which is what triggers the update.
            set
            {
                collapseBorderMargin = value;
                // The string must spell the property name exactly, because bindings match on it.
                // If the property is renamed and this literal is not, the view keeps showing the
                // old value with no error. The same applies to every OnPropertyChanged call in
                // this file.
                OnPropertyChanged("CollapseBorderMargin");
            }
        }

        /// <summary>
        /// Gets or sets the CustomerRemoveIconMargin Property
        /// </summary>
        public Thickness CustomerRemoveIconMargin
        {
            get
            {
                return customerRemoveIconMargin;
            }
            set
            {
                customerRemoveIconMargin = value;
                OnPropertyChanged("CustomerRemoveIconMargin");
            }
        }

        /// <summary>
        /// Gets or sets the TotalItemCountMargin Property
        /// </summary>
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

        /// <summary>
        /// Gets or sets the Sales Visibility Property
        /// </summary>
        public Visibility SalesVisibility
        {
            get
            {
                return salesVisibility;
            }
            set
            {
                salesVisibility = value;
                OnPropertyChanged("SalesVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the Collection Visibility Property
        /// </summary>
        public Visibility CollectionVisibility
        {
            get
            {
                return collectionVisibility;
            }
            // Sales and collection visibilities are independent fields; nothing here switches one
            // off when the other is set, so whoever sets them decides which panel shows.
            set
            {
                collectionVisibility = value;
                OnPropertyChanged("CollectionVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the SalesCustomizatiomMoreOptionMargin Property
        /// </summary>
        public Thickness SalesCustomizatiomMoreOptionMargin
        {
            // The property name keeps its spelling as written; views bind to that exact name, so
            // it has to stay in step with the literal passed to OnPropertyChanged.
            get
            {
                return salesCustomizatiomMoreOptionMargin;
            }
            set
            {
                salesCustomizatiomMoreOptionMargin = value;
                OnPropertyChanged("SalesCustomizatiomMoreOptionMargin");
            }
        }

        /// <summary>
        /// Gets or sets the TagContainerMargin Property
        /// </summary>
        public Thickness TagContainerMargin
        {
            get
            {
                return tagContainerMargin;
            }
            set
            {
                tagContainerMargin = value;
                OnPropertyChanged("TagContainerMargin");
            }
        }

        /// <summary>
        /// Gets or sets the SalesManTagMargin Property
        /// </summary>
        public Thickness SalesManTagMargin
        {
            get
            {
                return salesManTagMargin;
            }
            set
            {
                salesManTagMargin = value;
                OnPropertyChanged("SalesManTagMargin");
            }
        }

        /// <summary>
        /// Gets or sets the Category search panel margin
        /// </summary>
        public Thickness CategorySearchPanelMargin
        {
            get
            {
                return categorySearchPanelMargin;
            }
            set
            {
                categorySearchPanelMargin = value;
                OnPropertyChanged("CategorySearchPanelMargin");
            }
        }

        /// <summary>
        /// Gets or sets the dock panel inside the category stack panel 
        /// </summary>
        public Thickness CategoryStackPanelMargin
        {
            get
            {
                return categoryStackPanelMargin;
            }
            set
            {
                categoryStackPanelMargin = value;
                OnPropertyChanged("CategoryStackPanelMargin");
            }
        }

        /// <summary>
        /// Gets or sets the CategoryWatermarktextBoxMargin Property
        /// </summary>
        public Thickness CategoryWatermarktextBoxMargin
        {
            get
            {
                return categoryWatermarktextBoxMargin;
            }
            set
            {
                categoryWatermarktextBoxMargin = value;
                OnPropertyChanged("CategoryWatermarktextBoxMargin");
            }
        }

        /// <summary>
        /// Gets or sets the CategoryHeaderWidth Property
        /// </summary>
        public double CategoryHeaderWidth
        {
            // Stored as a double; the value is passed to the view exactly as given, with no
            // clamping, so a negative or NaN width reaches the binding unchanged.
            get
            {
                return categoryHeaderWidth;
            }
            set
            {
                categoryHeaderWidth = value;
                OnPropertyChanged("CategoryHeaderWidth");
            }
        }

        /// <summary>
        /// Gets or sets the SalesManName Property
        /// </summary>
        public string SalesManName
        {
            get { return salesManName; }
            // The name is stored as given; null or an empty string is accepted and passed on to
            // the view.
            set
            {
                salesManName = value;
                OnPropertyChanged("SalesManName");
            }
        }

        /// <summary>
        /// Gets or sets the SalesManTagVisibility Property
        /// </summary>
        public Visibility SalesManTagVisibility
        {
            get { return salesManTagVisibility; }
            // The new visibility is stored before SetTagBorderVisibility runs, so that method sees
            // the updated salesman tag state when it recomputes the tag border.
            set
            {
                salesManTagVisibility = value;
                // The tag border is recomputed only when the configured view is Touch. In other
                // views, changing the salesman tag leaves TagBorderVisibility as it was.
                // BillDateVisibility, by contrast, recomputes it in every view.
                if (ConfigFileResolver.ConfigInfo.View == View.Touch)
                {
                    SetTagBorderVisibility();
                }
                OnPropertyChanged("SalesManTagVisibility");
            }
        }

        /// <summary>
        /// This brush is exposed for binding. Assigning a new brush replaces the reference and
        /// raises a notification. The `this.` prefix on OnPropertyChanged makes no difference to
        /// the call.
        /// </summary>
        public SolidColorBrush FillColor
        {
            get
            {
                return fillColor;
            }
            set
            {
                fillColor = value;
                this.OnPropertyChanged("FillColor");
            }
        }

        /// <summary>
        /// Gets or sets the customerInfoScrollMargin Property
        /// </summary>
        public Thickness CustomerInfoScrollMargin
        {
            get
            {
                return customerInfoScrollMargin;
            }
            set
            {
                customerInfoScrollMargin = value;
                OnPropertyChanged("CustomerInfoScrollMargin");
            }

        }

        /// <summary>
        /// Gets or sets the SalesSummary Margin for standard Property
        /// </summary>
        public Thickness SalesSummaryMarginForStandard
        {
            get
            {
                return salesSummaryMarginForStandard;
            }
            set
            {
                salesSummaryMarginForStandard = value;
                OnPropertyChanged("SalesSummaryMarginForStandard");
            }
        }

        /// <summary>
        /// Gets or sets the SalesCustomizationMargin Property
        /// </summary>
        public Thickness SalesCustomizationMargin
        {
            get
            {
                return salesCustomizationMargin;
            }
            set
            {
                salesCustomizationMargin = value;
                OnPropertyChanged("SalesCustomizationMargin");
            }
        }

        /// <summary>
        /// Gets or sets the CartTextMargin property
        /// </summary>
        public Thickness CartTextMargin
        {
            get
            {

                return cartTextMargin;
            }
            set
            {
                cartTextMargin = value;
                OnPropertyChanged("CartTextMargin");
            }
        }

        /// <summary>
        /// Gets or sets the SalesCartItemMargin Property
        /// </summary>
        public Thickness SalesCartItemMargin
        {
            get
            {
                return salesCartItemMargin;
            }
            set
            {
                salesCartItemMargin = value;
                OnPropertyChanged("SalesCartItemMargin");
            }
        }

        /// <summary>
        /// Gets or sets the CustomerViewMargin Property
        /// </summary>
        public Thickness CustomerViewMargin
        {
            get
            {
                return customerViewMargin;
            }
            set
            {
                customerViewMargin = value;
                OnPropertyChanged("CustomerViewMargin");
            }
        }

        /// <summary>
        /// Gets or sets the CategoryCollapseButtonMargin Property
        /// </summary>
        public Thickness CategoryCollapseButtonMargin
        {
            get
            {
                return categoryCollapseButtonMargin;
            }
            set
            {
                categoryCollapseButtonMargin = value;
                OnPropertyChanged("CategoryCollapseButtonMargin");
            }
        }

        /// <summary>
        /// Gets or sets the CategoryProductsMargin Property
        /// </summary>
        public Thickness CategoryProductsMargin
        {
            get
            {
                return categoryProductsMargin;
            }
            set
            {
                categoryProductsMargin = value;
                OnPropertyChanged("CategoryProductsMargin");
            }
        }

        /// <summary>
        /// Gets or sets the ExpressPaymentMargin Property
        /// </summary>
        public Thickness ExpressPaymentMargin
        {
            get
            {
                return expressPaymentMargin;
            }
            set
            {
                expressPaymentMargin = value;
                OnPropertyChanged("ExpressPaymentMargin");
            }
        }

        /// <summary>
        /// Gets or sets the LastSaleInfoMargin Property
        /// </summary>
        public Thickness LastSaleInfoMargin
        {
            get
            {
                return lastSaleInfoMargin;
            }
            set
            {
                lastSaleInfoMargin = value;
                OnPropertyChanged("LastSaleInfoMargin");
            }
        }

        /// <summary>
        /// Gets or sets the LastSaleInfoContainerMargin Property
        /// </summary>
        public Thickness LastSaleInfoContainerMargin
        {
            get
            {
                return lastSaleInfoContainerMargin;
            }
            set
            {
                lastSaleInfoContainerMargin = value;
                OnPropertyChanged("LastSaleInfoContainerMargin");
            }
        }

        /// <summary>
        /// Gets or sets the RightHandUserFirstColumnDefinition Property
        /// </summary>
        public int RightHandUserFirstColumnDefinition
        {
            // The two right-hand column values are plain ints with change notification. Neither
            // setter adjusts the other, so a caller that changes the layout must set both.
            get
            {
                return rightHandUserFirstColumnDefinition;
            }
            set
            {
                rightHandUserFirstColumnDefinition = value;
                OnPropertyChanged("RightHandUserFirstColumnDefinition");
            }
        }

        /// <summary>
        /// Gets or sets the RightHandUserSecondColumnDefinition Property
        /// </summary>
        public int RightHandUserSecondColumnDefinition
        {
            get
            {
                return rightHandUserSecondColumnDefinition;
            }
            set
            {
                rightHandUserSecondColumnDefinition = value;
                OnPropertyChanged("RightHandUserSecondColumnDefinition");
            }
        }

        /// <summary>
        /// Gets or sets the ShowCategoriesInSalesCart Property
        /// </summary>
        public Visibility ShowCategoriesInSalesCart
        {
            get { return showCategoriesInSalesCart; }
            set
            {
                showCategoriesInSalesCart = value;
                OnPropertyChanged("ShowCategoriesInSalesCart");
            }
        }

        /// <summary>
        /// Gets or sets the LastBillVisibility Property
        /// </summary>
        public Visibility LastBillVisibility
        {
            get { return lastBillVisibility; }
            set
            {
                lastBillVisibility = value;
                OnPropertyChanged("LastBillVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the Enable Based On Customer
        /// </summary>
        public bool EnableBasedOnCustomer
        {
            get
            {
                return enableBasedOnCustomer;
            }
            // The value is kept here even when no customization view model exists yet. In that
            // case it is not forwarded later by this property, so a customization model created
            // afterwards doesn't receive the earlier value from this setter.
            set
            {
                enableBasedOnCustomer = value;
                // SalesCustmizationViewModel is derived from SalesCustomizationClientViewModel on
                // each read, so this check also covers the case where the client view model itself
                // has not been assigned.
                if (SalesCustmizationViewModel != null)
                {
                    SalesCustmizationViewModel.EnableBasedOnCustomer = value;
                }
                OnPropertyChanged("EnableBasedOnCustomer");
            }


        }
        /// <summary>
        /// Plain get and set with no change notification. A binding reading SelectedBillItem won't
        /// refresh when code assigns it, only when the view itself writes it.
        /// </summary>
        public Product SelectedBillItem
        {
            get { return selectedBillItem; }
            set { selectedBillItem = value; }
        }
        /// <summary>
        /// Gets or sets the bill date visibility
        /// </summary>
        public Visibility BillDateVisibility
        {
            get { return billDateVisibility; }
            // The field is stored before SetTagBorderVisibility runs, so the tag border is
            // recomputed with the new bill date state. This happens in every view mode, not just
            // Touch.
            set
            {
                billDateVisibility = value;
                SetTagBorderVisibility();
                OnPropertyChanged("BillDateVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the Add Cart guide text visibility
        /// </summary>
        public Visibility AddCartVisibility
        {
            get { return addCartVisibility; }
            set
            {
                addCartVisibility = value;
                OnPropertyChanged("AddCartVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the header content visibility
        /// </summary>
        public Visibility HeaderContentVisibility
        {
            get { return headerContentVisibility; }
            set
            {
                headerContentVisibility = value;
                OnPropertyChanged("HeaderContentVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the header type content visibility
        /// </summary>
        public Visibility HeaderTypeContentVisibility
        {
            get { return headerTypeContentVisibility; }
            set
            {
                headerTypeContentVisibility = value;
                OnPropertyChanged("HeaderTypeContentVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the tag border visibility
        /// </summary>
        public Visibility TagBorderVisibility
        {
            get { return tagBorderVisibility; }
            // Set directly by callers and also indirectly through SetTagBorderVisibility, which
            // the salesman tag and bill date setters call.
            set
            {
                tagBorderVisibility = value;
                OnPropertyChanged("TagBorderVisibility");
            }
        }

        /// <summary>
        /// Gets the Customer Id
        /// </summary>
        public string CustomerId
        {
            // No backing field: the customer id is read from AppSettings.WebReporter each time,
            // and nothing raises a notification when it changes there, so a bound view shows the
            // value it read at binding time.
            get
            {
                return AppSettings.WebReporter.CustomerId;
            }
        }

        /// <summary>
        /// Gets the Location Name
        /// </summary>
        public string LocationName
        {
            get
            {
                // The null-conditional operator returns null when ConfigurationFactory is null.
                // Only that member is checked; Location is dereferenced directly once
                // ConfigurationFactory exists.
                return AppSettings.WebReporter.ConfigurationFactory?.Location.Name;
            }
        }

        /// <summary>
        /// Gets or sets the Customer Border Visibility
        /// </summary>
        public Visibility CustomerBorderVisibility
        {
            // Written directly and also recomputed by the DeliveryTypeName setter, so the last of
            // those two writes decides what the view shows.
            get
            {
                return customerBorderVisibility;

            }
            set
            {
                customerBorderVisibility = value;
                this.OnPropertyChanged("CustomerBorderVisibility");
            }
        }

        /// <summary>
        /// Gets the outlet location name
        /// </summary>
        public string OutletLocationCaption
        {
            get
            {
                // Read through AppSettings.WebReporter.CurrentBaseProduct on every access, with no
                // null checks and no change notification.
                return AppSettings.WebReporter.CurrentBaseProduct.OutletLocationName;
            }
        }

        /// <summary>
        /// To Show the Customer Id Representation.
        /// </summary>
        public Visibility ToShowCustomerIdRepresentation
        {
            // The AppType flag is converted with the ToVisibility helper each time it is read. It
            // is not cached, and changes to the flag are not announced to bindings.
            get { return AppSettings.WebReporter.AppType.ToShowCustomerIdRepresentation.ToVisibility(); }
        }

        /// <summary>
        /// Gets or sets the login time
        /// </summary>
        public string LoginTime { get; set; }
        /// <summary>
        /// LoginTime, ExpiryWarningContent, CompanyLogo and HeaderLogoMargin are auto-properties
        /// without change notification. A view only picks them up if they are assigned before it
        /// reads them. Unlike the other margins in this class, HeaderLogoMargin does not notify on
        /// change.
        /// </summary>
        public string ExpiryWarningContent { get; set; }

        /// <summary>
        /// Gets or Sets the Company Logo
        /// </summary>
        public string CompanyLogo { get; set; }

        public Thickness HeaderLogoMargin { get; set; }

        /// <summary>
        /// Each command in this file is created on its first read and cached in its field by the
        /// `??` assignment, so every binding gets the same instance. This one binds the
        /// IncrementalSync method of whatever object Model.SyncProcessViewModel holds at that first
        /// read; replacing SyncProcessViewModel later does not retarget the cached command.
        /// </summary>
        public ICommand IncrementalSyncCommand
        {
            get { return incrementalSyncCommand ?? (incrementalSyncCommand = new RelayCommand<bool>(Model.SyncProcessViewModel.IncrementalSync)); }
        }

        /// <summary>
        /// AddCommand, KeyPadEnableCommand and RemovePriceLevelCommand use
        /// RelayCommand&lt;bool&gt;, so their handlers take a bool command parameter. The
        /// parameterless RelayCommand entries call methods that take no argument.
        /// </summary>
        public ICommand AddCommand
        {
            get { return addCommand ?? (addCommand = new RelayCommand<bool>(AddClickActionsCommand)); }
        }
        public ICommand CartCommand
        {
            get { return cartCommand ?? (cartCommand = new RelayCommand(CartAction)); }
        }
        public ICommand CustomerClickCommand
        {
            get { return customerClickCommand ?? (customerClickCommand = new RelayCommand(CustomerClick)); }
        }
        public ICommand SalesManClickCommand
        {
            get { return salesManClickCommand ?? (salesManClickCommand = new RelayCommand(SalesManClick)); }
        }
        public ICommand DoctorClickCommand
        {
            get { return doctorClickCommand ?? (doctorClickCommand = new RelayCommand(DoctorClick)); }
        }
        /// <summary>
        /// These four keyboard shortcut commands take an ExtensionViewModel parameter. They are
        /// written on one line each but follow the same create-once caching as the multi-line
        /// commands.
        /// </summary>
        public ICommand PaymentShortcutCommand { get { return paymentShortcutCommand ?? (paymentShortcutCommand = new RelayCommand<ExtensionViewModel>(PaymentShortcut)); } }
        public ICommand BillGridShortcutCommand { get { return billGridShortcutCommand ?? (billGridShortcutCommand = new RelayCommand<ExtensionViewModel>(BillGridShortcut)); } }
        public ICommand ItemDiscountAmountShortcutCommand { get { return itemDiscountAmountShortcutCommand ?? (itemDiscountAmountShortcutCommand = new RelayCommand<ExtensionViewModel>(ItemDiscountAmountShortcut)); } }
        /// <summary>
        /// The handler here is ItemDiscountPercentage. Its name does not follow the "...Shortcut"
        /// pattern of the three lines above, so search for that exact name when tracing the
        /// percentage shortcut.
        /// </summary>
        public ICommand ItemDiscountPercentageShortcutCommand { get { return itemDiscountPercentageShortcutCommand ?? (itemDiscountPercentageShortcutCommand = new RelayCommand<ExtensionViewModel>(ItemDiscountPercentage)); } }
        public ICommand FeedbackCommand
        {
            get { return feedbackCommand ?? (feedbackCommand = new RelayCommand(CallFeedBack)); }
        }
        public ICommand LogoClickCommand
        {
            get { return logoClickCommand ?? (logoClickCommand = new RelayCommand(LogoClick)); }
        }
        public ICommand KeyPadEnableCommand
        {
            get { return keyPadEnableCommand ?? (keyPadEnableCommand = new RelayCommand<bool>(PerformEnableVirtualKeyBoard)); }
        }
        public ICommand CreateSessionCommand
        {
            get { return createSessionCommand ?? (createSessionCommand = new RelayCommand(InvokeSessionCreation)); }
        }
        /// <summary>
        /// This command property has no "Command" suffix; bindings must use LogShortCut exactly as
        /// written.
        /// </summary>
        public ICommand LogShortCut
        {
            get { return logShortCut ?? (logShortCut = new RelayCommand(LogFileShortcut)); }
        }
        /// <summary>
        /// Gets the price level remove command
        /// </summary>
        public ICommand RemovePriceLevelCommand
        {
            // The remove commands below each clear one piece of the bill header (price level,
            // delivery, remarks, DO number, bill date, prescription, salesman). Only the price
            // level remover takes a bool parameter.
            get { return removePriceLevelCommand ?? (removePriceLevelCommand = new RelayCommand<bool>(RemovePriceLevel)); }
        }
        /// <summary>
        /// Gets the Remove Deliver Bill Command
        /// </summary>
        public ICommand RemoveDeliveryBillCommand
        {
            get { return removeDeliveryBillCommand ?? (removeDeliveryBillCommand = new RelayCommand(RemoveDeliveryBill)); }
        }

        /// <summary>
        /// Gets the Remove Bill Remarks Command
        /// </summary>
        public ICommand RemoveBillRemarksCommand
        {
            get { return removeBillRemarksCommand ?? (removeBillRemarksCommand = new RelayCommand(RemoveBillRemarks)); }
        }

        /// <summary>
        /// Gets the Remove DO Number Command
        /// </summary>
        public ICommand RemoveDONumberCommand
        {
            get { return removeDONumberCommand ?? (removeDONumberCommand = new RelayCommand(RemoveDONumber)); }
        }

        /// <summary>
        /// Gets the Remove Bill Date Command
        /// </summary>
        public ICommand RemoveBillDateCommand
        {
            get { return removeBillDateCommand ?? (removeBillDateCommand = new RelayCommand(RemoveBillDate)); }
        }

        /// <summary>
        /// Gets the Remove Prescription Command
        /// </summary>
        public ICommand RemovePrescriptionCommand
        {
            get { return removePrescriptionCommand ?? (removePrescriptionCommand = new RelayCommand(RemovePrescription)); }
        }

        /// <summary>
        /// Gets the Remove SalesMan Command
        /// </summary>
        public ICommand RemoveSalesManCommand
        {
            get { return removeSalesManCommand ?? (removeSalesManCommand = new RelayCommand(RemoveSalesMan)); }
        }

        public ICommand CashDrawerCommand
        {
            get { return cashDrawerCommand ?? (cashDrawerCommand = new RelayCommand(OpenCashDrawer)); }
        }
        public ICommand MinimizeButtonCommand
        {
            get { return minimizeButtonCommand ?? (minimizeButtonCommand = new RelayCommand(MinimizeButtonAction)); }
        }
        public ICommand CategoryCollapseCommand
        {
            get { return categoryCollapseCommand ?? (categoryCollapseCommand = new RelayCommand(CollapseCategory)); }
        }
        public ICommand LastSaleInfoCommand
        {
            get { return lastSaleInfoCommand ?? (lastSaleInfoCommand = new RelayCommand(ShowLastSaleInformation)); }
        }
        public ICommand AddItemCommand
        {
            get
            {
                // The handler AddItemToCart receives the command parameter as a string.
                return addItemCommand ?? (addItemCommand = new RelayCommand<string>(AddItemToCart));
            }
        }
        /// <summary>
        /// The public name keeps the casing "LoadSoClickCOmmand", while the backing field is
        /// loadSoClickCommand. Bindings must use the property name as written.
        /// </summary>
        public ICommand LoadSoClickCOmmand
        {
            get
            {
                return loadSoClickCommand ?? (loadSoClickCommand = new RelayCommand(LoadSalesOrder));
            }
        }
        /// <summary>
        /// Gets or sets the CartSegment Property
        /// </summary>
        public CartSegment CartSegment { get; set; }

        /// <summary>
        /// Gets or sets the Sale Property
        /// </summary>
        public Sale Sale { get; set; }

        /// <summary>
        /// Gets or sets the SaleReturn Property
        /// </summary>
        public SaleReturn SaleReturn { get; set; }

        /// <summary>
        /// Gets or sets the Receipts Property
        /// </summary>
        public Receipts Receipts { get; set; }

        /// <summary>
        /// Gets or sets the CollectionEntry Property
        /// </summary>
        public CollectionEntry CollectionEntry { get; set; }

        /// <summary>
        /// Gets or sets the SalesOrder Property
        /// </summary>
        public SalesOrder SalesOrder { get; set; }

        /// <summary>
        /// SalesOrderCommon, FeedbackProcessorAccess and ActiveOffers are plain auto-properties.
        /// ActiveOffers stays null until something assigns a list, and later changes to the list or
        /// its contents raise no notification from here.
        /// </summary>
        public SalesOrderCommon SalesOrderCommon { get; set; }

        public FeedbackProcessorAccess FeedbackProcessorAccess { get; set; }

        public List<Offer> ActiveOffers { get; set; }

        /// <summary>
        /// Gets or sets the ZIndex Postion of Side Flyout
        /// </summary>
        public int FlyOutZIndex
        {
            get
            {
                return flyOutZIndex;
            }
            set
            {
                flyOutZIndex = value;
                OnPropertyChanged("FlyOutZIndex");
            }
        }

        /// <summary>
        /// Gets or sets whether the sales page is shown
        /// </summary>
        public bool IsSalesPage
        {
            get { return isSalesPage; }
            set
            {
                isSalesPage = value;
                OnPropertyChanged("IsSalesPage");
            }
        }

        /// <summary>
        /// Gets or sets the customer and delivery type expander Visibility Property
        /// </summary>
        public Visibility IsExpanderHighLightOptions
        {
            // Despite the "Is" prefix, this holds a Visibility rather than a bool, so bindings
            // take it directly as a Visibility value.
            get
            {
                return isExpanderHighLightOptions;
            }

            set
            {
                isExpanderHighLightOptions = value;
                OnPropertyChanged("IsExpanderHighLightOptions");
            }
        }
        /// <summary>
        /// Gets or sets the PriceLevelName Property
        /// </summary>
        public string PriceLevelName
        {
            get { return priceLevelName; }
            // There is no null check here, unlike EnableBasedOnCustomer.
            // SalesCustomizationClientViewModel and its SalesCustomizationViewModel must exist
            // before PriceLevelName is set, or SetPriceLevelName is called on null. The field is
            // written first, so anything that method reads back from this property already sees
            // the new name.
            set
            {
                priceLevelName = value;
                SalesCustmizationViewModel.SetPriceLevelName();
                OnPropertyChanged("PriceLevelName");
            }
        }

        /// <summary>
        /// Gets or sets the CollapseIconPath Property
        /// </summary>
        public string CollapseIconPath
        {
            get { return collapseIconPath; }
            set
            {
                collapseIconPath = value;
                OnPropertyChanged("CollapseIconPath");
            }
        }

        /// <summary>
        /// Gets or sets the IsAvailableCategorySearch Property
        /// </summary>
        public bool IsAvailableCategorySearch
        {
            get { return isAvailableCategorySearch; }
            set
            {
                isAvailableCategorySearch = value;
                OnPropertyChanged("IsAvailableCategorySearch");
            }
        }

        /// <summary>
        /// Gets or sets the Category Visibility
        /// </summary>
        public Visibility CategoryVisibility
        {
            get
            {
                return categoryVisibility;
            }
            set
            {
                categoryVisibility = value;
                OnPropertyChanged("CategoryVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the Category Collapse Visibility
        /// </summary>
        public Visibility CategoryCollapseVisibility
        {
            get
            {
                return categoryCollapseVisibility;
            }
            set
            {
                categoryCollapseVisibility = value;
                OnPropertyChanged("CategoryCollapseVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the Visibility of category text header
        /// </summary>
        public Visibility CategoryTextVisibility
        {
            get
            {
                return categoryTextVisibility;
            }
            set
            {
                categoryTextVisibility = value;
                OnPropertyChanged("CategoryTextVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the Category search box visibility
        /// </summary>
        public Visibility CategorySearchBoxVisibility
        {
            get
            {
                return categorySearchBoxVisibility;
            }
            // The search box and the category header text are kept mutually exclusive. Visible
            // hides the text; Collapsed or Hidden shows it. The CategoryTextVisibility
            // notification fires before this property's own notification.
            set
            {
                categorySearchBoxVisibility = value;
                if (value == Visibility.Visible)
                {
                    CategoryTextVisibility = Visibility.Collapsed;
                }
                else
                {
                    CategoryTextVisibility = Visibility.Visible;
                }
                OnPropertyChanged("CategorySearchBoxVisibility");
            }
        }

        /// <summary>
        /// Delivery Type Name
        /// </summary>
        public string DeliveryTypeName
        {
            get
            {
                return deliveryTypeName;
            }
            // The customer border is recomputed on every assignment of the delivery name, even
            // when the name itself doesn't change. CartSegment must be non-null at this point.
            set
            {
                // The `as` cast yields null when HomeDeliveryAttribute is null or of another type.
                // In that case the next line picks Visible.
                HomeDeliveryAttribute homeDeliveryData = CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute;
                // Example: a home delivery attribute with DeliveryId 1 hides the customer border
                // (Collapsed); DeliveryId 2, or no delivery attribute at all, shows it (Visible).
                CustomerBorderVisibility = homeDeliveryData != null && homeDeliveryData.DeliveryId == 1 ?
                    Visibility.Collapsed : Visibility.Visible;
                deliveryTypeName = value;
                OnPropertyChanged("DeliveryTypeName");
            }

        }

        /// <summary>
        /// Bill Date
        /// </summary>
        public string BillDate
        {
            get
            {
                return billDate;
            }
            set
            {
                billDate = value;
                OnPropertyChanged("BillDate");
            }
        }

        /// <summary>
        /// Gets or sets the channels
        /// </summary>
        public List<Channel> Channels
        {
            // Replacing the list raises a notification. Adding or removing channels in the
            // existing list does not, since the property only announces reassignment.
            get
            {
                return channels;
            }
            set
            {
                channels = value;
                OnPropertyChanged("Channels");
            }
        }

        /// <summary>
        /// Last bill id
        /// </summary>
        public string LastbillId
        {
            get
            {
                return lastbillId;
            }
            set
            {
                lastbillId = value;
                OnPropertyChanged("LastbillId");
            }
        }

        /// <summary>
        /// Last bill amount
        /// </summary>
        public string LastBillAmountWithCurrency
        {
            // The last-bill amounts are kept as ready-made strings that already include the
            // currency. Formatting happens wherever they are assigned, and this class does no
            // number handling on them.
            get
            {
                return lastbillAmountWithCurrency;
            }
            set
            {
                lastbillAmountWithCurrency = value;
                OnPropertyChanged("LastBillAmountWithCurrency");
            }
        }

        /// <summary>
        /// Last bill payment mode
        /// </summary>
        public string LastbillPaymentMode
        {
            get
            {
                return lastbillPaymentMode;
            }
            set
            {
                lastbillPaymentMode = value;
                OnPropertyChanged("LastbillPaymentMode");
            }
        }

        /// <summary>
        /// To check whether to update the last bill values or not
        /// </summary>
        public bool ToCheckLastSaleValue
        {
            get
            {
                return toCheckLastSaleValue;
            }
            set
            {
                toCheckLastSaleValue = value;
                OnPropertyChanged("ToCheckLastSaleValue");
            }
        }

        /// <summary>
        /// Last Bill amount paid
        /// </summary>
        public string LastBillAmountPaidWithCurrency
        {
            get
            {
                return lastBillAmountPaidWithCurrency;
            }
            set
            {
                lastBillAmountPaidWithCurrency = value;
                OnPropertyChanged("LastBillAmountPaidWithCurrency");
            }
        }

        /// <summary>
        /// Last Bill change given
        /// </summary>
        public string LastBillChangeGivenWithCurrency
        {
            get
            {
                return lastBillChangeGivenWithCurrency;
            }
            set
            {
                lastBillChangeGivenWithCurrency = value;
                OnPropertyChanged("LastBillChangeGivenWithCurrency");
            }
        }

        /// <summary>
        /// Last bill total quantity
        /// </summary>
        public double LastbillTotalQuantity
        {
            // Quantity and item count are held as doubles, so fractional quantities pass through
            // unchanged.
            get
            {
                return lastbillTotalQuantity;
            }
            set
            {
                lastbillTotalQuantity = value;
                OnPropertyChanged("LastbillTotalQuantity");
            }
        }

        /// <summary>
        /// Last bill Total items
        /// </summary>
        public double LastbillTotalItems
        {
            get
            {
                return lastbillTotalItems;
            }
            set
            {
                lastbillTotalItems = value;
                OnPropertyChanged("LastbillTotalItems");
            }
        }

        /// <summary>
        /// Current channel selected
        /// </summary>
        public Channel Channel
        {
            get
            {
                return channel;
            }
            // The new channel's Id is copied into CartSegment.CurrentChannel. This requires both a
            // non-null value and a non-null CartSegment. No change notification is raised, so
            // views bound to Channel aren't told of programmatic changes.
            set
            {
                channel = value;
                CartSegment.CurrentChannel = channel.Id;
            }
        }

        /// <summary>
        /// Registername
        /// </summary>
        public string RegisterName
        {
            get { return registerName; }
            set
            {
                registerName = value;
                OnPropertyChanged("RegisterName");
            }
        }

        /// <summary>
        /// Gets or sets the transactiontypecontent
        /// </summary>
        public string TransactionTypeContent
        {
            get
            {
                return transactionTypeContent;
            }
            set
            {
                transactionTypeContent = value;
                OnPropertyChanged("TransactionTypeContent");
            }
        }

        /// <summary>
        /// Gets the Shortcut Help 
        /// </summary>
        public string ShortCutHelp
        {
            // The Shortcut_Help resource is used as a format string, with "\n" as argument {0}, so
            // each {0} placeholder in the resource becomes a line break. The text is rebuilt on
            // every read.
            get { return string.Format(CultureInfo.InvariantCulture, Resources.ShortCut_Help, "\n"); }
        }


        public string InstallationType { get; set; }


        /// <summary>
        /// Get Your Last Sync time updated.
        /// </summary>
        public string LastSyncTime
        {
            get
            {
                // When no sync has completed, the fixed message is returned. Otherwise, with a
                // DateFormat such as "dd/MM/yyyy" and a sync at 14:05:09, the result is the
                // formatted date followed by " 02:05:09 PM". The time part passes no culture, so
                // its AM/PM text follows the current culture. With an empty DateFormat, DateTime's
                // default ToString is used. ConfigurationFactory is dereferenced here without a
                // null check.
                return AppSettings.WebReporter.LastSyncTime == null ? "Previous sync not completed successfully" : "Last Sync Time: " + (!string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat) ?
                    AppSettings.WebReporter.LastSyncTime.Value.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) + AppSettings.WebReporter.LastSyncTime.Value.ToString(" hh:mm:ss tt")
                    : AppSettings.WebReporter.LastSyncTime.Value.ToString());
            }
        }

        /// <summary>
        /// Bill Level Discount Mode
        /// </summary>
        public DiscountMode BillDiscountMode
        {
            get
            {
                return billDiscountMode;
            }
            // The mode is mirrored into CartSegment so the cart sees the same discount mode.
            // CartSegment must therefore be assigned first. No change notification is raised.
            set
            {
                billDiscountMode = value;
                CartSegment.BillDiscountMode = value;
            }
        }

        /// <summary>
        /// Bill Level Discount Value
        /// </summary>
        public double BillDiscount
        {
            get
            {
                return billDiscount;
            }
            // Unlike BillDiscountMode, the discount value is only stored here. It is not copied
            // into CartSegment, and no notification is raised.
            set
            {
                billDiscount = value;
            }
        }

        public object CustomerView
        {
            get
            {
                return customerView;
            }
            // Typed as object and without notification, so whatever is assigned is exposed as-is.
            // Views that already read it won't see a replacement.
            set
            {
                customerView = value;
            }
        }

        /// <summary>
        /// Open Session Content
        /// </summary>
        public Visibility OpenSessionContentVisibility
        {
            get { return openSessionContentVisibility; }
            set
            {
                openSessionContentVisibility = value;
                OnPropertyChanged("OpenSessionContentVisibility");
            }
        }
        /// <summary>
        /// Gets or sets SalesCustomization Client ViewModel
        /// </summary>
        public SalesCustomizationClientViewModel SalesCustomizationClientViewModel { get; set; }
        /// <summary>
        /// Gets SalesCustomization ViewModel
        /// </summary>
        public SalesCustomizationViewModel SalesCustmizationViewModel
        {
            // Computed from SalesCustomizationClientViewModel on each read, and null while that
            // client view model is unassigned. Callers that don't check for null, such as the
            // PriceLevelName setter, depend on it being set.
            get { return SalesCustomizationClientViewModel?.SalesCustomizationViewModel; }
        }


        /// <summary>
        /// Feed back view model
        /// </summary>
        public FeedBackViewModel FeedBackViewModel { get; set; }

        /// <summary>
        /// Document and SalesOrderLoadViewModel are plain auto-properties with no change
        /// notification.
        /// </summary>
        public FixedDocumentSequence Document { get; set; }

        public SalesOrderLoadViewModel SalesOrderLoadViewModel { get; set; }

        public SaveSalesViewModel SaveSalesViewModel
        {
            get
            {
                return saveSalesViewModel;
            }
            set
            {
                // The notification is raised before SnapBillViewChanges runs, so bound views
                // already reference the new SaveSalesViewModel when that method does its work.
                saveSalesViewModel = value;
                OnPropertyChanged("SaveSalesViewModel");
                SnapBillViewChanges();
            }
        }

        /// <summary>
        /// The child view model properties from here on each replace the reference and notify.
        /// Content bound to them switches to the new instance, and nothing here disposes or
        /// detaches the old one.
        /// </summary>
        public TabViewContentViewModel TabViewContentViewModel
        {
            get
            {
                return tabViewContentViewModel;
            }
            set
            {
                tabViewContentViewModel = value;
                OnPropertyChanged("TabViewContentViewModel");
            }
        }
        public CategoryProductsViewModel CategoryProductsViewModel
        {
            get
            {
                return categoryProductsViewModel;
            }
            set
            {
                categoryProductsViewModel = value;
                OnPropertyChanged("CategoryProductsViewModel");
            }
        }

        public PaymentViewModel PaymentViewModel
        {
            get
            {
                return paymentViewModel;
            }
            set
            {
                paymentViewModel = value;
                OnPropertyChanged("PaymentViewModel");
            }
        }

        public SalesReturnViewModel SalesReturnViewModel
        {
            get
            {
                return salesReturnViewModel;
            }
            set
            {
                salesReturnViewModel = value;
                OnPropertyChanged("SalesReturnViewModel");
            }
        }
        public ReceiptsViewModel ReceiptsViewModel
        {
            get
            {
                return receiptsViewModel;
            }
            set
            {
                receiptsViewModel = value;
                OnPropertyChanged("ReceiptsViewModel");
            }
        }

        public CollectionEntryViewModel CollectionEntryViewModel
        {
            get
            {
                return collectionEntryViewModel;
            }
            set
            {
                collectionEntryViewModel = value;
                OnPropertyChanged("CollectionEntryViewModel");
            }
        }

        public ReprintViewModel ReprintViewModel
        {
            get
            {
                return reprintViewModel;
            }
            set
            {
                reprintViewModel = value;
                OnPropertyChanged("ReprintViewModel");
            }
        }

        public SalesOrderViewModel SalesOrderViewModel
        {
            get
            {
                return salesOrderViewModel;
            }
            set
            {
                salesOrderViewModel = value;
                OnPropertyChanged("SalesOrderViewModel");
            }
        }

        public SalesInvoiceViewModel SalesInvoiceViewModel
        {
            get
            {
                return salesInvoiceViewModel;
            }
            set
            {
                salesInvoiceViewModel = value;
                OnPropertyChanged("SalesInvoiceViewModel");
            }
        }

        public SearchViewModel SearchViewModel
        {
            get
            {
                return searchViewModel;
            }
            set
            {
                searchViewModel = value;
                OnPropertyChanged("SearchViewModel");
            }

        }
        /// <summary>
        /// Receipts search has its own view model, separate from SearchViewModel, so the two are
        /// assigned and replaced independently.
        /// </summary>
        public ReceiptsSearchViewModel ReceiptsSearchViewModel
        {
            get
            {
                return receiptsSearchViewModel;
            }
            set
            {
                receiptsSearchViewModel = value;
                OnPropertyChanged("ReceiptsSearchViewModel");
            }

        }
        public CustomerViewViewModel CustomerViewViewModel
        {
            get
            {
                return customerViewViewModel;
            }
            set
            {
                customerViewViewModel = value;
                OnPropertyChanged("CustomerViewViewModel");
            }
        }

        public Visibility LoadSOVisibility
        {
            get
            {
                return loadSOVisibility;
            }
            // LoadSOVisibility is a separate flag from the LoadSoClickCOmmand command. Hiding the
            // control through it does not disable the command itself.
            set
            {
                loadSOVisibility = value;
                OnPropertyChanged("LoadSOVisibility");
            }
        }
    }
}
