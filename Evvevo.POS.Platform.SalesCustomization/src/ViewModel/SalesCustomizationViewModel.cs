/*
 * Holds the state and commands behind the sales cart's customization options. The constructor
 * combines app-wide settings (current vertical, app type, base product and configuration factory)
 * with the cart segment's type and the isSalesPage flag. From these it derives Visibility values
 * that decide which options the view shows. Each option is exposed as a lazily created ICommand,
 * so bindings reuse one instance that routes clicks to its handler. The hold, recall, LoadSO and
 * delivery bill checks treat a null cart segment as a non-purchase cart, while the delivery mode,
 * manual bill and other-charges checks need a non-null one.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using System;
using System.Collections.Generic;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.BusinessEngine.DataAccess;
using Timer = System.Timers.Timer;

using System.Windows.Controls;


namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        #region Private Property

        private ICommand newSaleCommand;
        private ICommand salesManClickCommand;
        private ICommand holdSaleCommand;
        private ICommand moreClickCommand;
        private ICommand reCallBillCommand;
        private ICommand backDatedBillCommand;
        private ICommand billDiscountCommand;
        private ICommand priceLevelCommand;
        private ICommand loadSalesOrderCommand;
        private ICommand deliveryBillCommand;
        private ICommand backCommand;
        private ICommand saleCartModeCommand;
        private ICommand dataGridFocusCommand;
        private ICommand billRemarksCommand;
        private ICommand manualBillCommand;
        private ICommand prescriptionCommand;
        private ICommand dONumberCommand;
        private int holdItemCount;
        private Visibility showPriceLevel = Visibility.Collapsed;
        private Visibility showPriceLevelContent = Visibility.Collapsed;
        private Visibility showLoadSO = Visibility.Collapsed;
        private Visibility showLoadSOContent = Visibility.Collapsed;
        /// <summary>
        /// No initializer, so this starts at default(Visibility), which is Visible (enum value 0),
        /// unlike the Collapsed fields around it.
        /// </summary>
        private Visibility showBackDatedBill;
        private bool isEnableBillDate = false;
        private Visibility showBackOption = Visibility.Collapsed;
        private Visibility showClearOption = Visibility.Visible;
        private Visibility showClearConflictOption = Visibility.Collapsed;
        private Visibility showEditSO = Visibility.Collapsed;
        private Visibility showDeliveryBill = Visibility.Collapsed;
        private Visibility showDeliveryBillContent = Visibility.Collapsed;
        private Visibility isAvailableBillRemarkOption = Visibility.Collapsed;
        private Visibility isManualBillNumber = Visibility.Collapsed;
        private Visibility showAddPrescriptionOption = Visibility.Collapsed;
        private Visibility showBillDiscount = Visibility.Collapsed;
        private bool isProductAvailable;
        private bool disableBasedOnSession;
        private Visibility showOtherCharges = Visibility.Collapsed;
        private bool isDeliveryBill;
        private string totalBillDiscountAmount;
        private bool isBillDiscountCounted;
        /// <summary>
        /// Like showBackDatedBill, this starts as Visible because it has no initializer.
        /// </summary>
        private Visibility isBillDiscountApplied;
        private Visibility isDeliveryBillVisibility = Visibility.Collapsed;
        private Visibility totalBillDiscountAmountVisibility = Visibility.Collapsed;
        private bool isDOValidated;
        /// <summary>
        /// Starts as Visible through the enum default.
        /// </summary>
        private Visibility inverseShowCustomerView;
        private bool flyoutSettingOpen;
        private bool flyoutSettingClose;
        private string billRemark;
        private string doNumber;
        private bool isRecallEnable;
        private bool isClearCartEnable;
        private Visibility showHold = Visibility.Collapsed;
        private Visibility showDoNumberInSalesCustomization = Visibility.Collapsed;
        private Visibility showRecall = Visibility.Collapsed;
        private Visibility showDeliveryMode = Visibility.Collapsed;
        private Visibility showDeliveryModeContent = Visibility.Collapsed;
        private Visibility showRemarks = Visibility.Collapsed;
        private Visibility isPriceLevelAppliedVisibility = Visibility.Collapsed;
        private bool showVirtualKeypadForDeliveryBill;
        private Visibility showVirtualKeypadForDeliveryBillVisibility = Visibility.Collapsed;
        private Visibility deliveryChargeVisibility = Visibility.Collapsed;
        private Visibility packingChargeVisibility = Visibility.Collapsed;
        private Visibility miscChargeVisibility = Visibility.Collapsed;
        private Visibility freightChargeVisibility = Visibility.Collapsed;
        private string priceLevelContent;
        private string dOValidationErrorMsg;
        private Visibility showLoadingScreen = Visibility.Collapsed;
        private Visibility showDoValidationMsg = Visibility.Collapsed;
        private string billDiscountContent;
        private string uiBillDiscount;
        private string uiPriceLevelName;
        private string deliveryAddressDetails;
        private Visibility showDeliveryAddress = Visibility.Collapsed;
        private Visibility showDeliveryAddressEditButtonVisibility = Visibility.Collapsed;
        private Visibility showDeliveryType = Visibility.Collapsed;
        private Visibility showDeliveryRemoveButton = Visibility.Collapsed;
        /// <summary>
        /// Starts as Visible through the enum default.
        /// </summary>
        private Visibility isPriceLevelAppliedForTagBorderVisibility;
        private Visibility showPrescription = Visibility.Collapsed;
        private bool enablePrescription;
        private bool isDOEnable;
        private string soNoContent;
        private Visibility soNoVisiblity = Visibility.Collapsed;
        private bool isCustomerAvailable;
        private bool enableBasedOnCustomer = false;
        private Visibility hideSalesManViewVisibility = Visibility.Visible;
        private Visibility hideSalesManContentVisibility = Visibility.Visible;
        private Visibility billDiscountContentVisibility = Visibility.Visible;
        private ProductRepositryAccess productRepositryAccess;
        /// <summary>
        /// The four charge amounts are kept as display strings and start at "0.00" rather than
        /// empty, so a bound field shows a zero amount before any charge is entered.
        /// </summary>
        private string uiDeliveryCharge = "0.00";
        private string uiMiscCharges = "0.00";
        private string uiPackingCharges = "0.00";
        private string uiFreightCharges = "0.00";
        private string salesManName;
        private long salesManId;
        private Visibility showDoNoTag=Visibility.Collapsed;
        private Visibility showSalesManViewVisibility=Visibility.Collapsed;
        private ICommand otherChargesCommand;
        private ICommand removePriceLevelCommand;
        private ICommand removeDeliveryBillCommand;
        private ICommand removeBillRemarksCommand;
        private ICommand removeBillDateCommand;
        private ICommand removePrescriptionCommand;
        private ICommand editDeliveryBillCommand;
        private ICommand removeOtherChargesCommand;
        private ICommand billDateRemoveCommand;
        private ICommand salesManRemoveCommand;
        private ICommand cashDrawerCommand;
        private ICommand clearConflictCommand;
        private ICommand selectCustomerCommand;
        private ICommand removeBillDiscount;
        private Visibility otherChargesVisibility = Visibility.Collapsed;
        private string conflicts;
        private string deliveryTypeName;
        private long moreContentCount;
        private Visibility moreContentCountVisibility = Visibility.Collapsed;
        private string toastAlertMessage;
        private Visibility showAlertToastMsg = Visibility.Collapsed;
        private Thickness removeButtonMargin;
        private Thickness editButtonMargin;
        private Thickness moreButtonMargin;
        private bool isShowRecallButton = false;
        private bool isSalesPage;
        private Visibility selectedDateTimeVisibility = Visibility.Collapsed;

        private string selectedDateTime;
        private Visibility manualBillRemoveButtonVisibility = Visibility.Collapsed;
        private ICommand removeManualBillCommand;
        private string uiManualBillNumber = string.Empty;
        /// <summary>
        /// A field initializer, so this captures the clock when the view model is constructed, not
        /// when the manual bill dialog opens.
        /// </summary>
        private DateTime uiManualBillDate = System.DateTime.Now;
        private double uiManualBillAmount = 0;
        private bool moreButtonEnable;
        private Visibility manualBillDateVisibility = Visibility.Collapsed;
        private Visibility manualBillAmountVisibility = Visibility.Collapsed;
        private Visibility manualBillNumberVisibility = Visibility.Collapsed;
        private Visibility removeBillDateVisibility = Visibility.Collapsed;
        private string billDate;
        private Visibility shippingAddressVisibility = Visibility.Collapsed;
        private bool isDeliveryOptionEnable;
        private string holdItemContent;
        /// <summary>
        /// Default label for the LoadSO button; the constructor may swap it for the Janta_Sales
        /// text when the configuration factory is present.
        /// </summary>
        private string loadSoText = Resources.LoadSalesOrder;
        private bool triggerIncSyncAfterClear;
        private bool isFullSync;

        #endregion

        #region Public Property

        public DeliveryAddressRepositoryAccess DeliveryAddressRepositoryAccess { get; set; }

        #endregion


        #region Constructors
        /// <summary>
        /// Reads the settings at construction time only; a later settings change is not picked up
        /// until a new instance is built. cartSegment may be null and isSalesPage distinguishes the
        /// sales page from other hosts of the same strip.
        /// </summary>
        public SalesCustomizationViewModel(ViewModelBase parentModel, CartSegment cartSegment, bool isSalesPage)
        {
            IsSalesPage = isSalesPage;
            // Creates fresh data-access helpers per instance; nothing here shares them with the
            // parent model.
            StockServiceAccess = new StockServiceAccess();
            HoldRepositryAccess = new HoldRepositry();
            #region Visibility
           
            // Price level and bill discount visibility are delegated to helper checks that receive
            // the cart segment, so their rules stay out of the constructor.
            ShowPriceLevel = CheckPriceLevelAvailabilty(cartSegment) ? Visibility.Visible : Visibility.Collapsed;

            ShowBillDiscount = CheckBillDiscountAvailabilty(cartSegment) ? Visibility.Visible : Visibility.Collapsed;

            // Delivery bill starts off and its visibility is derived from the same flag, so the
            // two begin in agreement.
            IsDeliveryBill = false;
            IsDeliveryBillVisibility = IsDeliveryBill.ToVisibility();

            // Hold and recall share one rule: the vertical must allow hold bills, this must be the
            // sales page, and the cart must not be a purchase (null counts as not a purchase). A
            // purchase cart therefore hides the hold button and disables recall.
            ShowHold = AppSettings.WebReporter.CurrentVertical.IsAvailableHoldBill && isSalesPage && (cartSegment == null || cartSegment.CartType != CartType.Purchase) ? Visibility.Visible : Visibility.Collapsed;
            IsShowRecallButton = AppSettings.WebReporter.CurrentVertical.IsAvailableHoldBill && isSalesPage && (cartSegment == null || cartSegment.CartType != CartType.Purchase);

            // Visible only when all of these hold: a configuration factory exists with
            // AllowSalesOrderCreate non-zero, the cart is not a purchase, this is the sales page,
            // the app type has the SO option, and either AllowSOToSalesOption is true or the login
            // is not third-party. Example: a third-party login with AllowSOToSalesOption false and
            // a null factory gives false for the ?? fallback, so the button stays Collapsed.
            ShowLoadSO = ((AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate != 0 && (cartSegment == null || cartSegment.CartType != CartType.Purchase)) && isSalesPage) && AppSettings.WebReporter.AppType.HasSalesOrderOption && ((AppSettings.WebReporter.ConfigurationFactory?.AllowSOToSalesOption??false)||!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) ? Visibility.Visible : Visibility.Collapsed;

            IsAvailableBillRemarkOption = AppSettings.WebReporter.AppType.HasBillRemarkOption ? Visibility.Visible : Visibility.Collapsed;
            // Edit SO is the inverse case of LoadSO with respect to the page: it appears only off
            // the sales page, and only when the common SO process is not in use.
            ShowEditSO = AppSettings.WebReporter.AppType.HasSalesOrderOption && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess && !isSalesPage ? Visibility.Visible : Visibility.Collapsed;

            // On the sales page this needs a non-purchase cart, ShowDeliveryBill and
            // ShowDeliveryOptions. Off the sales page it also needs a third-party login with
            // AllowUserDeliveryOption. ConfigurationFactory is read without ?. in the last term,
            // but the earlier ?? false term has already short-circuited the expression when the
            // factory is null.
            ShowDeliveryBill = (cartSegment == null || cartSegment.CartType != CartType.Purchase) && AppSettings.WebReporter.CurrentBaseProduct.ShowDeliveryBill 
            && (AppSettings.WebReporter.ConfigurationFactory?.ShowDeliveryOptions ??false) && 
                (((AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.ConfigurationFactory.AllowUserDeliveryOption && !isSalesPage) || isSalesPage) )
                
                ? Visibility.Visible : Visibility.Collapsed;

            PriceLevelContent = AppSettings.WebReporter.AppType.PriceLevelHeaderText;

            // Third-party logins label the discount as an item discount; other logins use the base
            // product's own label.
            BillDiscountContent = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Resources.BillGridCustomizationsExtension_ItemDiscount : AppSettings.WebReporter.CurrentBaseProduct.BillDiscountContent;

            // Unlike the hold and delivery bill checks, a null cart segment hides delivery mode
            // here, since the segment must exist and be a SalesmanOrder cart.
            ShowDeliveryMode = cartSegment != null && cartSegment.CartType == CartType.SalesmanOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess ? Visibility.Visible : Visibility.Collapsed;

            productRepositryAccess = new ProductRepositryAccess();
            // ?? binds tighter than ?:, so a null factory yields false and the option is
            // Collapsed.
            ShowBackDatedBill = AppSettings.WebReporter.ConfigurationFactory?.AllowBackDatedEntries??false ? Visibility.Visible : Visibility.Collapsed;

            // Passes a lambda rather than the current SyncEngine value, so the repository reads
            // the property each time it invokes the delegate and sees whatever engine is set at
            // that moment.
            DeliveryAddressRepositoryAccess = new DeliveryAddressRepositoryAccess(() => SyncEngine);

            // Manual bill number is offered only on purchase carts, and only when manual numbers
            // are allowed and returns are not restricted to bill numbers. If the factory is null,
            // the ?? false term ends the && chain before the unguarded
            // AllowReturnOnlyWithBillNumber read.
            IsManualBillNumber = (AppSettings.WebReporter.ConfigurationFactory?.AllowManualBillNumber??false) && !AppSettings.WebReporter.ConfigurationFactory.AllowReturnOnlyWithBillNumber && cartSegment != null && cartSegment.CartType == CartType.Purchase ? Visibility.Visible : Visibility.Collapsed;
            ShowAddPrescriptionOption = AppSettings.WebReporter.ConfigurationFactory?.PharmacyValidation??false ? Visibility.Visible : Visibility.Collapsed;

            ShowDoNumberInSalesCustomization = AppSettings.WebReporter.ShowDONumberInSalesCart ? Visibility.Visible : Visibility.Collapsed;

            // Other charges are considered only when the app type shows them, the product is not a
            // restaurant vertical, and the factory splits multi-invoices neither category-wise nor
            // with all categories. When this test fails, the constructor leaves
            // OtherChargesVisibility unassigned.
            if (AppSettings.WebReporter.AppType.ShowOtherCharges && !AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable && !(AppSettings.WebReporter.ConfigurationFactory?.ShouldSplitMultiInvoiceCategoryWise() ?? false) && !(AppSettings.WebReporter.ConfigurationFactory?.ShouldSplitMultiInvoiceWithAllCategory() ?? false))
            {
                // When ValidateOtherChargesVisibility is false the section is simply Visible.
                // Otherwise it needs an Invoice, SalesmanOrder or SalesReturn cart and at least
                // one of the packing, delivery, freight or miscellaneous charge flags. Example: an
                // Invoice cart with only FreightCharge on gives Visible, while a Purchase cart
                // gives Collapsed whatever the flags.
                OtherChargesVisibility = AppSettings.WebReporter.CurrentBaseProduct.ValidateOtherChargesVisibility ? (((cartSegment != null && cartSegment.CartType == CartType.Invoice) || (cartSegment != null && cartSegment.CartType == CartType.SalesmanOrder) || (cartSegment != null && cartSegment.CartType == CartType.SalesReturn)) && AppSettings.WebReporter.ConfigurationFactory != null && (AppSettings.WebReporter.ConfigurationFactory.PackingCharge || AppSettings.WebReporter.ConfigurationFactory.DeliveryCharge || AppSettings.WebReporter.ConfigurationFactory.FreightCharge || AppSettings.WebReporter.ConfigurationFactory.MiscelleneousCharge)).ToVisibility() : Visibility.Visible;
            }

            // Visible only when a base product is loaded and both the product and the app type
            // enable the salesman tab.
            HideSalesManViewVisibility = (AppSettings.WebReporter.CurrentBaseProduct != null && AppSettings.WebReporter.CurrentBaseProduct.ShowSalesMan && AppSettings.WebReporter.AppType.ShowSalesManTab).ToVisibility();

            #endregion

            // Writes the backing fields directly, so no property setter or change notification
            // runs during construction.
            manualBillRemoveButtonVisibility = Visibility.Collapsed;
            manualBillDateVisibility = Visibility.Collapsed;
            manualBillAmountVisibility = Visibility.Collapsed;
            manualBillNumberVisibility = Visibility.Collapsed;


            if (AppSettings.WebReporter.ConfigurationFactory != null)
            {
                #region Load SO

                // Skipped when the factory is null, in which case loadSoText keeps its initial
                // Resources.LoadSalesOrder value.
                LoadSoText = AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales ? Resources.Janta_Sales : Resources.LoadSalesOrder;
                #endregion
            }
        }



        /// <summary>
        /// Bound to DataGridFocusCommand and acts only in the Standard view.
        /// SalesCustomizationLibraryInstance must be assigned before this runs in that view,
        /// because it is dereferenced without a check.
        /// </summary>
        private void SetFocusOnDataGrid()
        {
            if (ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Standard)
            {
                SalesCustomizationLibraryInstance.BillGridModelItems.Focus(true);
            }
        }

        #endregion


        #region Propeties

        public ViewModelBase ParentModel { get; set; }

        public HoldViewModel HoldViewModel { get; set; }


        public DeliveryTypeViewModel DeliveryTypeViewModel { get; set; }

        public BillDiscountViewModel BillDiscountViewModel { get; set; }

        public SalesCustomizationLibraryInstance SalesCustomizationLibraryInstance { get; set; }




        /// <summary>
        /// Each command property creates its RelayCommand on the first get and caches it in the
        /// backing field, so every later get and every binding receives the same instance.
        /// </summary>
        public ICommand SaleCartModeCommand
        {
            get { return saleCartModeCommand ?? (saleCartModeCommand = new RelayCommand(SaleCartMode)); }
        }

        public ICommand DataGridFocusCommand
        {
            get { return dataGridFocusCommand ?? (dataGridFocusCommand = new RelayCommand(SetFocusOnDataGrid)); }
        }


        public HoldRepositry HoldRepositryAccess { get; set; }
        public StockServiceAccess StockServiceAccess { get; set; }
        public BillRemarksViewModel BillRemarksViewModel { get; set; }
        public DONumberViewModel DONumberViewModel { get; set; }
        public ManualBillViewModel ManualBillViewModel { get; set; }
        public PrescriptionViewModel PrescriptionViewModel { get; set; }
        public ICommand NewSaleCommand
        {
            get { return newSaleCommand ?? (newSaleCommand = new RelayCommand(NewSale)); }
        }

        public ICommand SalesManClickCommand
        {
            get { return salesManClickCommand ?? (salesManClickCommand = new RelayCommand(SalesManClick)); }
        }
        public ICommand HoldSaleCommand
        {
            get { return holdSaleCommand ?? (holdSaleCommand = new RelayCommand(HoldBill)); }
        }

        public ICommand MoreClickCommand
        {
            get { return moreClickCommand ?? (moreClickCommand = new RelayCommand(MoreButtonClick)); }
        }

        public ICommand ReCallBillCommand
        {
            get { return reCallBillCommand ?? (reCallBillCommand = new RelayCommand(ReCallBill)); }
        }

        public ICommand BillDiscountCommand
        {
            // Uses RelayCommand<string>, so the bound CommandParameter reaches
            // BillDiscountCalculation as a string.
            get => billDiscountCommand ?? (billDiscountCommand = new RelayCommand<string>(BillDiscountCalculation));
        }

        public ICommand PriceLevelCommand
        {
            get => priceLevelCommand ?? (priceLevelCommand = new RelayCommand(PriceLevel));
        }

        public ICommand LoadSalesOrderCommand
        {
            // Typed as RelayCommand<object>, so LoadSalesOrder receives the raw CommandParameter
            // without conversion.
            get => loadSalesOrderCommand ?? (loadSalesOrderCommand = new RelayCommand<object>(LoadSalesOrder));
        }
        public ICommand ClearConflictCommand
        {
            get => clearConflictCommand ?? (clearConflictCommand = new RelayCommand(ClearConflict));
        }


        public ICommand DeliveryBillCommand
        {
            get { return deliveryBillCommand ?? (deliveryBillCommand = new RelayCommand(DeliveryBill)); }
        }

        public ICommand BackDatedBillCommand
        {
            get { return backDatedBillCommand ?? (backDatedBillCommand = new RelayCommand(BackDatedBill)); }
        }

        public ICommand BackCommand
        {
            get { return backCommand ?? (backCommand = new RelayCommand(BillEditBackOption)); }
        }

        public ICommand BillRemarksCommand
        {
            get { return billRemarksCommand ?? (billRemarksCommand = new RelayCommand(BillRemarks)); }
        }

        public ICommand ManualBillCommand
        {
            get { return manualBillCommand ?? (manualBillCommand = new RelayCommand(ManualBill)); }
        }

        public ICommand PrescriptionCommand
        {
            get { return prescriptionCommand ?? (prescriptionCommand = new RelayCommand(PrescriptionNotes)); }
        }

        public ICommand DONumberCommand
        {
            get { return dONumberCommand ?? (dONumberCommand = new RelayCommand(LoadDoNo)); }
        }

        public ICommand OtherChargesCommand
        {
            get => otherChargesCommand ?? (otherChargesCommand = new RelayCommand(OtherCharges));
        }

        public ICommand CashDrawerCommand
        {
            get => cashDrawerCommand ?? (cashDrawerCommand = new RelayCommand(OpenCashDrawer));
        }

        public ICommand SelectCustomerCommand
        {
            get => selectCustomerCommand ?? (selectCustomerCommand = new RelayCommand(SelectCustomer));
        }

        public ICommand RemoveBillDiscountCommand
        {
            // Backed by the field removeBillDiscount, which breaks the Command suffix pattern the
            // other backing fields follow.
            get => removeBillDiscount ?? (removeBillDiscount = new RelayCommand(RemoveBillDiscount));
        }

        public ICommand RemovePriceLevelCommand
        {
            get => removePriceLevelCommand ?? (removePriceLevelCommand = new RelayCommand(RemovePriceLevel));
        }


        public ICommand RemoveDeliveryBillCommand
        {
            get => removeDeliveryBillCommand ?? (removeDeliveryBillCommand = new RelayCommand(RemoveDeliveryBill));
        }

        public ICommand RemoveBillRemarksCommand
        {
            get => removeBillRemarksCommand ?? (removeBillRemarksCommand = new RelayCommand(RemoveBillRemarks));
        }

        public ICommand RemoveBillDateCommand
        {
            get => removeBillDateCommand ?? (removeBillDateCommand = new RelayCommand(RemoveBillDate));
        }

        public ICommand RemovePrescriptionCommand
        {
            get => removePrescriptionCommand ?? (removePrescriptionCommand = new RelayCommand(RemovePrescription));
        }

        public ICommand EditDeliveryBillCommand
        {
            get => editDeliveryBillCommand ?? (editDeliveryBillCommand = new RelayCommand(EditDeliveryBill));
        }

        public ICommand RemoveOtherChargesCommand
        {
            get => removeOtherChargesCommand ?? (removeOtherChargesCommand = new RelayCommand(RemoveOtherCharges));
        }

        public ICommand SalesManRemoveCommand
        {
            get => salesManRemoveCommand ?? (salesManRemoveCommand = new RelayCommand(SalesManRemove));
        }

        public ICommand RemoveManualBillCommand
        {
            get => removeManualBillCommand ?? (removeManualBillCommand = new RelayCommand(RemoveManualBill));
        }
        /// <summary>
        /// Set by the recall flow for products that could not be restored into the cart.
        /// </summary>
        public List<Product> FailedRecallProducts { get; set; }

        public long HoldOrderTypeId { get; set; }




        public bool FlyoutSettingOpen
        {
            get { return flyoutSettingOpen; }
            // The field is stored before the side effects, so anything they read sees the new
            // value. Opening forces FlyoutSettingClose to false so both flags are never true
            // together. Closing calls SalesViewFocus(false) to return focus to the sales view. The
            // change notification is raised last, after both branches.
            set
            {
                flyoutSettingOpen = value;

                if (value)
                {
                    FlyoutSettingClose = false;
                }
                else
                {
                    SalesViewFocus(false);
                }
                OnPropertyChanged("FlyoutSettingOpen");
            }
        }


        public Thickness RemoveButtonMargin
        {
            get { return removeButtonMargin; }
            // Plain notifying setters; the edit and remove button margins are written from outside
            // and pushed to the view through OnPropertyChanged.
            set
            {
                removeButtonMargin = value;
                OnPropertyChanged("RemoveButtonMargin");
            }
        }

        public Thickness EditButtonMargin
        {
            get { return editButtonMargin; }
            set
            {
                editButtonMargin = value;
                OnPropertyChanged("EditButtonMargin");
            }
        }


        #endregion
    }
}
