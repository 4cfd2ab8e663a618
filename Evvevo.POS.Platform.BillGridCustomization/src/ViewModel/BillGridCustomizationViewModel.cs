/*
 * Drives the editing of lines in a point-of-sale bill grid. It decides which customization
 * extensions apply to the selected line, opens their edit dialogs, writes the edited product back
 * to the grid after stock checks, and shows a line's past sale rates. Two entry points,
 * Customization for one chosen extension and LineItemCustomization for the combined line editor,
 * guard against re-entry with running flags, check the cart state, and build a
 * BillGridCustomizationBase and its view model for a modal dialog. On apply, a CustomChanges
 * overload runs each extension's OnCustomization, stores the product in Result and calls
 * LiveStockAction. LiveStockAction checks or reserves stock and usually routes to GetResult or
 * DeleteResult, and both of those end in OnFinally, which restores focus, clears the flags and
 * pushes any pending ToAddProduct.
 */
namespace Evvevo.POS.Platform.BillGridCustomization.ViewModel
{
    using Core.Common;
    using Core.Domain.Models;
    using Core.Exceptions;
    using Core.Extension;
    using Core.Helpers;
    using Core.LibraryHelper;
    using Core.Properties;
    using Core.Settings;
    using CoreHelper.DataBase.Models;
    using CoreHelper.HelperModels;
    using DataAccess.BusinessAccess;
    using DataAccess.DBAccess;
    using DataAccess.Helpers;
    using DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.BusinessEngine.DataAccess;
    using Evvevo.POS.Platform.BillGridCustomization.Helpers;
    using Evvevo.POS.Platform.BillGridCustomization.View;
    using Helpers;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using WPF.Shared.ExtensionHelper;
    using WPF.Shared.Helpers;
    using WPF.Shared.ViewModel;

    public partial class BillGridCustomizationViewModel : ViewModelBase
    {
        /// <summary>
        /// Edited product waiting to be written to the grid. The CustomChanges overloads fill it
        /// from the extensions' OnCustomization output, and GetResult writes it through
        /// BillGridModelItems.Update. LiveStockAction reads a null value as a delete request, so
        /// any path that leaves it null routes to DeleteResult.
        /// </summary>
        public CoreHelper.DataBase.Models.Product Result;

        /// <summary>
        /// Re-entry guards. isCustomizationRunning is set by Customization and cleared by
        /// OnCompleteCustomizationRunning. isLineItemCustomizationRunning is set by
        /// LineItemCustomization and cleared on its early exits, in CustomChanges(list) and in
        /// OnFinally. Customization refuses to start while either flag is set, but
        /// LineItemCustomization checks only its own flag.
        /// </summary>
        public bool isCustomizationRunning = false;
        public bool isLineItemCustomizationRunning = false;
        public string PathData { get; set; } = "M12.126984,0L19.872009,0 19.872009,12.128 32,12.128 32,19.872999 19.872009,19.872999 19.872009,31.999 12.126984,31.999 12.126984,19.872999 0,19.872999 0,12.128 12.126984,12.128z";
        public bool IsPriceNotApplicable { get; set; } = false;
        /// <summary>
        /// Set to true by GetResult when the stock check reports an error, right after the
        /// insufficient-stock message is posted and the line is rolled back.
        /// </summary>
        public bool DontSetNextItemFocus { get; set; } = false;
        /// <summary>
        /// Backing value for IsMoveScrollLast. It starts true, and SetCustomizationVisibility sets
        /// it to false on every call.
        /// </summary>
        bool isMoveScrollLast = true;
        /// <summary>
        /// Raised when a customization has no edit view model and is applied straight away, without
        /// a dialog. While it is set, Customization refuses to start. OnFinally reads it to choose
        /// between focusing the current view and focusing the grid row.
        /// OnCompleteCustomizationRunning clears it.
        /// </summary>
        private bool nonViewModelCustomization = false;
        /// <summary>
        /// Query fragment passed to the sale history request. Each history action rebuilds it: a
        /// customer code and a row limit of 10 or 4, or only a limit for the all-customer view.
        /// </summary>
        string rateHistoryQueryParam = "";
        /// <summary>
        /// When true, CustomChanges(list) skips every extension, clears this flag and sets Result
        /// to null, so LiveStockAction treats the apply as a delete of the line.
        /// </summary>
        public bool IsDeleteOperationFromLineItemCustomization { get; set; } = false;
        private bool isSetScrollOnLastEditedItem = false;

        //Marks a quantity edit from CTM (Ctrl+M+E); without it the items quantity update did not work properly
        private bool isQuantityEditUsingShortcutKey = false;

        /// <summary>
        /// Initializes a new instance of the BillGridCustomizationViewModel class.
        /// </summary>
        /// <param name="billGridToSalesBridge">The bill grid to sales bridge</param>
        /// <param name="salesToClientBridge">The sales to client bridge</param>
        /// <param name="billGridModelItems">The bill grid model items</param>
        public BillGridCustomizationViewModel(
            IBillGridToSalesBridge billGridToSalesBridge,
            ISalesToClientBridge salesToClientBridge,
            IBillGridModelItems billGridModelItems)
        {
            // BillGridModelItems is assigned first because SelectedBillItem has no field of its
            // own and reads through it.
            this.BillGridModelItems = billGridModelItems;
            this.BillGridToSalesBridge = billGridToSalesBridge;
            this.SalesToClientBridge = salesToClientBridge;

            // Wraps each configured WPF bill-grid extension in an ExtensionViewModel. This is the
            // full set; ToFilterAvailableTypesAsync later narrows it to the extensions a product
            // can show.
            this.AvailableTypes = CoreConfigurationHelper.GetBillGridCustomizationWPFExtensions().Select(p => new ExtensionViewModel(p)).ToList();

            if (AppSettings.WebReporter.CurrentVertical.IsReverseManageCartOrder)
            {
                // The property is typed IEnumerable, so this is LINQ's Reverse.
                // FilterAvailableTypes keeps this order, and CustomChanges(list) reverses its view
                // model list again under the same setting.
                this.AvailableTypes = this.AvailableTypes.Reverse();
            }

            // Zero when no extensions are configured; the null check covers a null AvailableTypes.
            this.ExtensionCount = this.AvailableTypes?.Count() ?? 0;
            // The touch view gets no border, and every other view gets a one-pixel border on all
            // sides.
            this.Borderthickness = ConfigFileResolver.ConfigInfo.View == View.Touch ? new Thickness(0, 0, 0, 0) : new Thickness(1, 1, 1, 1);
        }

        /// <summary>
        /// Gets or sets the ModelObject
        /// </summary>
        public CoreHelper.HelperModels.IBillGridModelItems BillGridModelItems { get; set; }

        /// <summary>
        /// Gets or sets the BillGridToSalesBridge
        /// </summary>
        public IBillGridToSalesBridge BillGridToSalesBridge { get; set; }

        /// <summary>
        /// Gets or sets the SalesToClientBridge
        /// </summary>
        public ISalesToClientBridge SalesToClientBridge { get; set; }

        /// <summary>
        /// Gets or sets the LineItemEdit
        /// </summary>
        public CoreHelper.DataBase.Models.Product LineItemEdit { get; set; }

        /// <summary>
        /// Gets or sets the CustomizationProduct
        /// </summary>
        public CoreHelper.DataBase.Models.Product CustomizationProduct { get; set; }

        /// <summary>
        /// Backing field for the edit dialog view model of the current session.
        /// LineItemCustomization and Customization replace it each time a dialog opens. The sale
        /// history actions fall back to its SelectedItem when the grid has no selected line.
        /// </summary>
        private CustomizationEditViewModel customizationEditViewModel;

        public CustomizationEditViewModel CustomizationEditViewModel
        {
            get { return this.customizationEditViewModel; }
            set { this.customizationEditViewModel = value; }
        }
        /// <summary>
        /// Backing fields for the commands. Each command is created on first access and cached, so
        /// bindings always get the same instance.
        /// </summary>
        private ICommand customizationClickCommand;
        private ICommand saleHistoryInfoCommand;
        private ICommand allCustomerSaleHistoryInfoCommand;
        private ICommand lineItemCustomizationClickCommand;

        /// <summary>
        /// Gets or sets CustomizationClickCommand
        /// </summary>
        public ICommand CustomizationClickCommand => this.customizationClickCommand ?? (this.customizationClickCommand = new RelayCommand<ExtensionViewModel>(this.Customization));

        /// <summary>
        /// Gets or sets SaleHistoryInfoCommand
        /// </summary>
        public ICommand SaleHistoryInfoCommand => this.saleHistoryInfoCommand ?? (this.saleHistoryInfoCommand = new RelayCommand(this.SaleHistoryInfoAction));

        /// <summary>
        /// Gets or sets AllCustomerSaleHistoryInfoCommand
        /// </summary>
        public ICommand AllCustomerSaleHistoryInfoCommand => this.allCustomerSaleHistoryInfoCommand ?? (this.allCustomerSaleHistoryInfoCommand = new RelayCommand(this.AllCustomerSaleHistoryInfoAction));

        /// <summary>
        /// Gets or sets LineItemCustomizationClickCommand
        /// </summary>
        public ICommand LineItemCustomizationClickCommand => this.lineItemCustomizationClickCommand ?? (this.lineItemCustomizationClickCommand = new RelayCommand<ExtensionViewModel>(this.LineItemCustomization));

        /// <summary>
        /// Null until ToFilterAvailableTypesAsync first runs. After that it holds the extensions
        /// that accepted the product it was computed for and is not recomputed.
        /// </summary>
        private IEnumerable<ExtensionViewModel> filterAvailableTypes;

        /// <summary>
        /// Gets the AvailableTypes
        /// </summary>
        public IEnumerable<ExtensionViewModel> AvailableTypes { get; }

        /// <summary>
        /// Gets or sets FilterAvailableTypes
        /// </summary>
        public IEnumerable<ExtensionViewModel> FilterAvailableTypes
        {
            get { return this.filterAvailableTypes; }
            set
            {
                this.filterAvailableTypes = value;
                OnPropertyChanged("FilterAvailableTypes");
            }
        }

        private int extensionCount;

        /// <summary>
        /// Gets or sets the ExtensionCount
        /// </summary>
        public int ExtensionCount
        {
            get { return this.extensionCount; }
            set
            {
                this.extensionCount = value;
                OnPropertyChanged("ExtensionCount");
            }
        }

        private double totalItemCount;

        /// <summary>
        /// Gets or sets the TotalItemCount
        /// </summary>
        public double TotalItemCount
        {
            get { return this.totalItemCount; }
            set
            {
                this.totalItemCount = value;
                OnPropertyChanged("TotalItemCount");
            }
        }

        /// <summary>
        /// Set by SetCustomizationVisibility when the user clears the cart price level to keep an
        /// item discount. It is copied onto CustomizationProduct, and LineItemCustomization clears
        /// it once the dialog closes, after Apply or Discard.
        /// </summary>
        bool isShouldRefreshTaxCalculation;
        public bool IsShouldRefreshTaxCalculation
        {
            get { return this.isShouldRefreshTaxCalculation; }
            set
            {
                this.isShouldRefreshTaxCalculation = value;
                OnPropertyChanged("IsShouldRefreshTaxCalculation");
            }
        }

        /// <summary>
        /// Set when the user keeps the cart price level despite an item discount.
        /// SetCustomizationVisibility copies it onto CustomizationProduct once and resets it in the
        /// same call.
        /// </summary>
        bool discountRestrictionIfPriceLevelApplied;
        public bool DiscountRestrictionIfPriceLevelApplied
        {
            get { return this.discountRestrictionIfPriceLevelApplied; }
            set
            {
                this.discountRestrictionIfPriceLevelApplied = value;
                OnPropertyChanged("DiscountRestrictionIfPriceLevelApplied");
            }
        }
        /// <summary>
        /// Records the user's last answer to the discount-versus-price-level prompt: true when the
        /// cart price level was cleared, false when it was kept.
        /// </summary>
        bool isClearPriceLevelId;
        public bool IsClearPriceLevelId
        {
            get { return this.isClearPriceLevelId; }
            set
            {
                this.isClearPriceLevelId = value;
                OnPropertyChanged("IsClearPriceLevelId");
            }
        }

        public bool IsMoveScrollLast
        {
            get { return this.isMoveScrollLast; }
            set
            {
                this.isMoveScrollLast = value;
                OnPropertyChanged("IsMoveScrollLast");
            }
        }

        private Thickness borderthickness;

        /// <summary>
        /// Gets or sets the Borderthickness
        /// </summary>
        public Thickness Borderthickness
        {
            get { return borderthickness; }
            set
            {
                this.borderthickness = value;
                OnPropertyChanged("Borderthickness");
            }
        }

        /// <summary>
        /// Backing field for CustomizationEdit. Customization sets it and mirrors it into
        /// CustomizationEditViewModel, so both point to the same dialog view model.
        /// </summary>
        private CustomizationEditViewModel paymentEdit;

        /// <summary>
        /// Gets or sets the CustomizationEdit
        /// </summary>
        public CustomizationEditViewModel CustomizationEdit
        {
            get { return this.paymentEdit; }
            set { this.paymentEdit = value; }
        }

        /// <summary>
        /// Gets or sets the parameter stockServiceAccess
        /// </summary>
        public StockServiceAccess StockServiceAccess { get; set; }

        /// <summary>
        /// Gets or sets the parameter LiveClone
        /// </summary>
        public CoreHelper.DataBase.Models.Product LiveClone { get; set; }

        public CoreHelper.DataBase.Models.Product PreviousSelectedBillItem { get; set; }

        /// <summary>
        /// Gets or sets the ToAddProduct
        /// </summary>
        public CoreHelper.DataBase.Models.Product ToAddProduct { get; set; }

        /// <summary>
        /// Gets or sets the isautoscroll done
        /// </summary>
        public bool IsSetScrollOnLastEditedItem
        {
            get
            {
                return this.isSetScrollOnLastEditedItem;
            }

            set
            {
                this.isSetScrollOnLastEditedItem = value;
                OnPropertyChanged("IsSetScrollOnLastEditedItem");
            }
        }

        public bool IsQuantityEditUsingShortcutKey
        {
            get
            {
                return this.isQuantityEditUsingShortcutKey;
            }

            set
            {
                this.isQuantityEditUsingShortcutKey = value;
                OnPropertyChanged("IsQuantityEditUsingShortcutKey");
            }
        }

        private bool isSetFocusOnsearch = false;

        public bool IsSetFocusOnsearch
        {
            get { return this.isSetFocusOnsearch; }
            set
            {
                this.isSetFocusOnsearch = value;
                OnPropertyChanged("IsSetFocusOnsearch");
            }
        }
        private bool setFocusOnDataGrid = false;

        public bool SetFocusOnDataGrid
        {
            get { return this.setFocusOnDataGrid; }
            set
            {
                this.setFocusOnDataGrid = value;
                OnPropertyChanged("SetFocusOnDataGrid");
            }
        }

        /// <summary>
        /// LiveStockAction sets this to true when the requested quantity exceeds the available
        /// stock, before the error result goes to GetResult.
        /// </summary>
        private bool isRetainSelectedRowFocus = false;

        /// <summary>
        /// Gets or sets the IsRetainSelectedRowFocus
        /// </summary>
        public bool IsRetainSelectedRowFocus
        {
            get { return this.isRetainSelectedRowFocus; }
            set
            {
                this.isRetainSelectedRowFocus = value;
                OnPropertyChanged("IsRetainSelectedRowFocus");
            }
        }

        /// <summary>
        /// Row index passed to CurrentViewBillGridFocus when OnFinally sends focus back to the
        /// grid.
        /// </summary>
        private int selectedItemIndex;

        /// <summary>
        /// Gets or sets the SelectedItemIndex
        /// </summary>
        public int SelectedItemIndex
        {
            get { return this.selectedItemIndex; }
            set
            {
                this.selectedItemIndex = value;
                this.OnPropertyChanged("SelectedItemIndex");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedBillItem
        /// </summary>
        public Product SelectedBillItem
        {
            // There is no backing field: reads and writes go to BillGridModelItems. Assigning this
            // property replaces the grid's selected line, and the cancel paths rely on that to put
            // back the line as it was before editing.
            get { return this.BillGridModelItems.SelectedBillItem; }
            set { this.BillGridModelItems.SelectedBillItem = value; }
        }

        /// <summary>
        /// ToModel result of the selected line, taken when LineItemCustomization starts. It is
        /// written back on Discard, and Customization compares its FreeQuantity with the edited
        /// line afterwards.
        /// </summary>
        private Product modelSelectedBillItem;

        /// <summary>
        /// Gets or sets the ModelSelectedBillItem
        /// </summary>
        public Product ModelSelectedBillItem
        {
            get { return this.modelSelectedBillItem; }
            set { this.modelSelectedBillItem = value; }
        }


        /// <summary>
        /// The product whose history SaleHistoryInfoAction queries: the grid line, or the edit
        /// dialog's selected item when no grid line is selected.
        /// </summary>
        private Product currentSelectedProduct;

        /// <summary>
        /// Gets or sets the CurrentSelectedProduct
        /// </summary>
        public Product CurrentSelectedProduct
        {
            get { return this.currentSelectedProduct; }
            set { this.currentSelectedProduct = value; }
        }

        /// <summary>
        /// Gets or sets the SaleHistoryViewModel
        /// </summary>
        public SaleHistoryViewModel SaleHistoryViewModel { get; set; }

        /// <summary>
        /// Gets or sets the RateHistoryQueryParam
        /// </summary>
        public string RateHistoryQueryParam
        {
            get { return this.rateHistoryQueryParam; }
            set { this.rateHistoryQueryParam = value; }
        }

        /// <summary>
        /// Line Item Customization
        /// </summary>
        public async void LineItemCustomization(ExtensionViewModel extensionViewModel = null)
        {
            Log.Info($"LineItemCustomization first line", MethodBase.GetCurrentMethod());
            try
            {
                // Reset at the start of every line edit so that a quantity edit made with the
                // shortcut key does not carry over into this one.
                this.IsQuantityEditUsingShortcutKey = false;
                // Returns silently when a line edit is already open or no line is selected.
                // isCustomizationRunning is not checked here.
                if (this.isLineItemCustomizationRunning || this.SelectedBillItem == null)
                {
                    //gets ignored if any other customization is running
                    return;
                }
                else if (AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && SalesToClientBridge.CartSegment.SalesOrderNumber != 0)
                {
                    // With AllowJantaSales on, a cart that has a nonzero SalesOrderNumber cannot
                    // be edited line by line; only a toast is shown and no flag is set.
                    SalesToClientBridge.ShowAlertToast("Janta sales cannot be modified");
                    return;
                }
                else
                {
                    // Computes FilterAvailableTypes from this line the first time and reuses the
                    // cached list after that. It must finish before the loop below, which
                    // enumerates filterAvailableTypes and would throw on null.
                    await this.ToFilterAvailableTypesAsync(this.SelectedBillItem);
                    //set the running status as true
                    this.OnCompleteCustomizationRunning();
                    // OnCompleteCustomizationRunning has just cleared the single-extension and
                    // no-dialog flags, and this marks the line editor as running. Each early
                    // return that follows in this block clears it again.
                    this.isLineItemCustomizationRunning = true;
                    this.SalesToClientBridge.DisableVirtualKeyBoard();
                    Log.Info($@"LineItemCustomization Contract - 1", MethodBase.GetCurrentMethod());

                    // An expired auth token ends the edit. The flag is cleared, the user is logged
                    // out, and when LogoutWithoutReset reports true the application restarts.
                    if (!SalesToClientBridge.ValidateAuthTokenStatus())
                    {
                        this.isLineItemCustomizationRunning = false;
                        if (await SalesToClientBridge.RegisterLibraryAccess.LogoutWithoutReset())
                        {
                            SalesToClientBridge.RestartApplication();
                        }

                        return;
                    }

                    Log.Info($@"LineItemCustomization Contract - 2", MethodBase.GetCurrentMethod());

                    // Three-way rule for the global SalePostErrorCode. A line with a PriceLevelId
                    // above 0 whose PriceList status is "I" sets the code when none is set, and
                    // leaves an existing code alone when one is already set. Any other line clears
                    // it, so selecting an ordinary line afterwards resets the code to null.
                    if (SelectedBillItem.PriceLevelId > 0 && SelectedBillItem.ProductProperty.PriceList?.Status == "I" &&
                        AppSettings.WebReporter.SalePostErrorCode == null)
                    {
                        AppSettings.WebReporter.SalePostErrorCode = "ZAK-P01";
                    }
                    else if (SelectedBillItem.PriceLevelId > 0 && SelectedBillItem.ProductProperty.PriceList != null && SelectedBillItem.ProductProperty.PriceList?.Status == "I")
                    {
                        //Nothing to do
                    }
                    else
                    {
                        AppSettings.WebReporter.SalePostErrorCode = null;
                    }

                    // A failed year-end process check stops the edit and frees the flag.
                    if (!await SalesToClientBridge.ValidateYearEndProcessCheck())
                    {
                        this.isLineItemCustomizationRunning = false;
                        return;
                    }

                    // Line edits are refused while a sales order is still loading into the cart.
                    if (this.SalesToClientBridge.CartSegment.IsSOLoading)
                    {
                        this.isLineItemCustomizationRunning = false;
                        AlertHelper.InvalidProductCustomizationConfigWarning();
                        return;
                    }

                    // A line flagged with an SO discrepancy is resolved instead of edited. When
                    // ProcessSODiscrepency returns true, the discrepancy flow ran or was
                    // cancelled, and the editor does not open.
                    bool discrepeny = await ProcessSODiscrepency(SelectedBillItem);
                    if (discrepeny)
                    {
                        this.isLineItemCustomizationRunning = false;
                        return;
                    }

                    // LineItemEdit starts as the grid line itself. SetCustomizationVisibility
                    // replaces it with the sub item the user picks when more than one is offered.
                    this.LineItemEdit = this.SelectedBillItem;
                    Log.Info($@"LineItemCustomization Contract - 3", MethodBase.GetCurrentMethod());
                    this.ModelSelectedBillItem = this.SelectedBillItem?.ToModel();

                    List<ViewModelBase> nameList = new List<ViewModelBase>();

                    ExtensionViewModel billGridItem = null;
                    CustomizationEditViewModel customizationEdit = null;
                    ViewModelBase<BillGridCustomizationBase> viewModel = null;
                    List<ViewModelBase<BillGridCustomizationBase>> viewModels = new List<ViewModelBase<BillGridCustomizationBase>>();

                    // Tells the extensions whether a cart-level price list is in force, based on
                    // the cart's PriceLevelId being above 0.
                    SelectedBillItem.ProductProperty.IsCartLevelPriceListApplied = this.SalesToClientBridge.CartSegment.PriceLevelId > 0;
                    // Only the combined line editor, LineItemEdit, takes part, plus Variants when
                    // ShowVariants is on. Each extension that passes SetCustomizationVisibility
                    // adds a view model, in FilterAvailableTypes order.
                    foreach (var bill in filterAvailableTypes.Where(i => i.Model.UniqueName.Equals("LineItemEdit", StringComparison.Ordinal) || (AppSettings.WebReporter.CurrentVertical.ShowVariants && i.UniqueName.Equals("Variants"))))
                    {
                        billGridItem = bill;
                        Log.Info($@"LineItemCustomization Contract - 4 - before set visibility", MethodBase.GetCurrentMethod());
                        // A null result means the extension could not be shown. In that case
                        // SetCustomizationVisibility has already warned the user or pushed a line
                        // without its price level through GetResult.
                        viewModel = (ViewModelBase<BillGridCustomizationBase>)this.SetCustomizationVisibility(billGridItem);

                        if (viewModel != null)
                        {
                            viewModels?.Add(viewModel);
                        }

                        Log.Info($@"LineItemCustomization Contract - 5 - after set visibility", MethodBase.GetCurrentMethod());
                        Log.Info($@"LineItemCustomization Contract - 6", MethodBase.GetCurrentMethod());
                    }

                    // Nothing opens when no extension produced a view model.
                    if (!viewModels.IsNullOrEmpty())
                    {
                        if (viewModels.Count > 1)
                        {
                            // With two or more view models, the first gets the second as its
                            // HelpModel. A third one, if present, is not linked.
                            viewModels[0].HelpModel = viewModels[1];
                        }

                        // The dialog is built around the view model whose model is named
                        // LineItemEdit. If only another extension produced one, the else branch
                        // applies the whole list at once without a dialog.
                        viewModel = viewModels.FirstOrDefault(i => i.Model.Name == "LineItemEdit");
                        if (viewModel != null && this.SelectedBillItem != null)
                        {
                            // Stored on CustomizationEditViewModel so that the sale history
                            // actions can read the dialog's SelectedItem while it is open.
                            customizationEdit = new CustomizationEditViewModel(this.SelectedBillItem, viewModel, this, this.SalesToClientBridge.IsVirtualKeyBoardRequired, true, viewModels);
                            this.CustomizationEditViewModel = customizationEdit;

                            customizationEdit.OkCaption = Resources.Apply;
                            customizationEdit.CancelCaption = Resources.Discard;

                            // Rate-history controls appear only when all of these hold: the REDTT
                            // user setting is on, rate edit in sales and previous-rate viewing are
                            // both allowed, the line's AllowRateEdit is "Y", and the cart is an
                            // invoice. Otherwise the drop-down is collapsed and the plain item
                            // name is shown.
                            if (AppSettings.WebReporter.GetUserConfigBoolValues("REDTT") && AppSettings.WebReporter.ConfigurationFactory.AllowRateEditInSales && AppSettings.WebReporter.ConfigurationFactory.ViewPreviousRates &&
                            this.SelectedBillItem != null && this.SelectedBillItem.AllowRateEdit == "Y"
                            && this.SalesToClientBridge.CartSegment.CartType == CartType.Invoice)
                            {
                                customizationEdit.SetVisibilityForRateHistoryElements(customizationEdit.SaleHistoryListView, true);
                            }
                            else
                            {
                                customizationEdit.RateHistoryDropDownVisibility = Visibility.Collapsed;
                                customizationEdit.ItemNameVisibilityWithoutRateHistoryVisibility = Visibility.Visible;
                            }

                            var view = new BillGridCustomEdit(customizationEdit);

                            Log.Info($@"LineItemCustomization Contract - 7", MethodBase.GetCurrentMethod());

                            string focusPropertyName = string.Empty;
                            Type focusElementType = null;
                            // Chooses which control gets focus when the dialog opens. The choice
                            // comes from the passed extension or a default picked by product kind,
                            // and the quantity NumericUpDown is the fallback.
                            SetFocusProperties(this.LineItemEdit, extensionViewModel, ref focusPropertyName, ref focusElementType);

                            view.FocusPropertyName = focusPropertyName;
                            view.FocusElementType = focusElementType;

                            customizationEdit.BillGridCustomEditView = view;

                            Log.Info($@"LineItemCustomization Contract - 8 -- before popup ", MethodBase.GetCurrentMethod());

                            // Modal Manage Cart dialog, sized 380 by 250; the call blocks until
                            // the user presses Apply or Discard. OK applies the changes from every
                            // view model in the list through CustomChanges(list).
                            if (ShowWindowHelper.ShowDialog(Resources.Manage_Cart, view, 380, 250, 380, 250, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, true, true, false) == DialogResult.OK)
                            {
                                Log.Info($@"LineItemCustomization Contract - 9 -- after popup apply button action", MethodBase.GetCurrentMethod());
                                // The tax refresh requested during SetCustomizationVisibility is
                                // now handled, so the flag here and its copy on
                                // CustomizationProduct are both cleared before the changes are
                                // applied.
                                if (this.IsShouldRefreshTaxCalculation)
                                {
                                    this.IsShouldRefreshTaxCalculation = false;
                                    this.CustomizationProduct.ProductProperty.IsShouldRefreshTaxCalculation = false;
                                }

                                this.CustomChanges(viewModels);
                            }
                            else
                            {
                                Log.Info($@"LineItemCustomization Contract - 10 -- after popup deny button action", MethodBase.GetCurrentMethod());

                                // A null selection after Discard means the line was removed from
                                // inside the dialog, so only focus and the flags need restoring.
                                if (this.SelectedBillItem == null)
                                {
                                    Log.Info($@"LineItemCustomization Contract - 11 -- remove item command", MethodBase.GetCurrentMethod());
                                    //To bring focus to search
                                    this.OnFinally(new OperationResult<bool> { Result = true });
                                }
                                else
                                {
                                    // Puts back the line as it was before editing and lifts the
                                    // discount restriction that SetCustomizationVisibility may
                                    // have placed on it.
                                    this.SelectedBillItem = this.ModelSelectedBillItem;
                                    this.SelectedBillItem.ProductProperty.DiscountRestrictionIfPriceLevelApplied = false;
                                    // If the cart price level was dropped during this edit, the
                                    // restored line still needs its tax recalculated. So it is
                                    // pushed through GetResult instead of only restoring focus.
                                    if (this.IsShouldRefreshTaxCalculation)
                                    {
                                        this.IsShouldRefreshTaxCalculation = false;
                                        this.CustomizationProduct.ProductProperty.IsShouldRefreshTaxCalculation = false;
                                        this.Result = this.SelectedBillItem;
                                        Log.Info($@"LineItemCustomization Contract - 12 ", MethodBase.GetCurrentMethod());
                                        this.GetResult(new OperationResult<bool> { Result = true });
                                    }
                                    else
                                    {
                                        this.OnFinally(new OperationResult<bool> { Result = true });
                                    }
                                }
                            }
                        }
                        else
                        {
                            Log.Info($@"LineItemCustomization Contract - 13 -- after popup ", MethodBase.GetCurrentMethod());
                            // With no dialog the changes apply at once. The flag makes OnFinally
                            // send focus to the grid in non-touch views and blocks Customization
                            // until it is cleared.
                            this.nonViewModelCustomization = true;
                            this.CustomChanges(viewModels);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                //set the running status as false
                this.isLineItemCustomizationRunning = false;
                // The line editor flag is reset above so that a failure does not lock out later
                // edits. The wrapped exception is logged and posted to the client.
                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.Unknown);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.SalesToClientBridge.PostClientException(internalException);
            }

            Log.Info($"LineItemCustomization last line", MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Resolves a line flagged with an SO discrepancy before it can be edited. It returns false
        /// for lines with no discrepancy and for any discrepancy kind without a case below; such
        /// lines can then be edited. True means a discrepancy path ran, whether it finished or was
        /// cancelled, and the caller must stop.
        /// </summary>
        public async Task<bool> ProcessSODiscrepency(Product selectedBillItem)
        {
            bool finalResult = false;
            if (selectedBillItem.SODiscrepancyDetail == SODiscrepancyDetails.None)
            {
                // Clears any pending product so that OnFinally cannot push one left over from an
                // earlier flow.
                this.ToAddProduct = null;
                return false;
            }

            switch (selectedBillItem.SODiscrepancyDetail)
            {
                //Serial Number Processing
                case SODiscrepancyDetails.SODiscrepancyDuetoSerialItem:
                    {
                        // Loads every serial of the product into SerialNumberDetailsInternal.
                        // GetSerialNumberDetails later filters that list by batch location and
                        // price.
                        var operation = await new SerialItemRepositryAccess().GetSerialNumberAllDataAsync(selectedBillItem.Id, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, CancellationToken.None);
                        selectedBillItem.SerialNumberDetailsInternal = operation.Result;

                        // Unless third-party login or the lubricant vertical is active, a product
                        // with more than one SKU goes through batch selection first. Cancelling
                        // that selection ends the flow with true and frees the line editor.
                        if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !AppSettings.WebReporter.CurrentBaseProduct.LubricantVertical)
                        {
                            var skuoperations = await new ProductRepositryAccess().GetAllSkuDetail(selectedBillItem.Id, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, CancellationToken.None);

                            if (skuoperations != null && skuoperations.Result.Count() > 1)
                            {
                                selectedBillItem.SkuDetails = skuoperations.Result;
                                // The grouped list replaces the raw one, and SkuDetail is cleared
                                // so that BatchSelectionProcess starts with no batch chosen.
                                selectedBillItem.SkuDetails = GroupingHelper.GetGroupedSkuDetails(selectedBillItem, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, SalesToClientBridge.CartSegment.CartType);
                                selectedBillItem.SkuDetail = null;
                                var operationresults = this.BillGridToSalesBridge.BatchSelectionProcess(selectedBillItem, 0);
                                // After selection, SkuDetail is the checked batch when there are
                                // several batches and the DS_LOV setting is off; otherwise it is
                                // the first batch.
                                selectedBillItem.SkuDetail = selectedBillItem.SkuDetails?.Count > 1 && !AppSettings.WebReporter.GetConfigBoolValues(false, "DS_LOV") ? selectedBillItem.SkuDetails.FirstOrDefault(i => i.IsChecked) : selectedBillItem.SkuDetails.FirstOrDefault();
                                if (!operationresults.Result)
                                {
                                    this.isLineItemCustomizationRunning = false;
                                    return true;
                                }
                            }
                        }

                        // Serial selection is sized to the line's full quantity. A false result,
                        // such as a cancelled selection, stops the flow.
                        selectedBillItem.TotalSerialQuantity = selectedBillItem.Quantity;
                        var results = this.BillGridToSalesBridge.SerialSelectionProcess(selectedBillItem, 0);
                        if (!results)
                        {
                            this.isLineItemCustomizationRunning = false;
                            return true;
                        }

                        //Split for Serialized quantity
                        this.ToAddProduct = selectedBillItem.ToModel();
                        // Each checked serial becomes a one-unit line. ToAddProduct is set to
                        // quantity 1, its discrepancy flags are cleared, and it gets the serial
                        // and the order row number; then its ToModel result is collected. For
                        // example, a line of 5 with 3 serials checked yields 3 one-unit lines.
                        List<Product> serialproduct = new List<Product>();
                        foreach (SerialNumberDetail item in selectedBillItem.SerialNumberDetails.Where(i => i.IsChecked))
                        {
                            var product = ToAddProduct;

                            product.Quantity = 1;
                            product.SODiscrepancyDetail = SODiscrepancyDetails.None;
                            product.SODiscrepancyVisibility = Visibility.Collapsed;
                            product.IsSODiscrepancy = false;
                            product.SerialNumber = item;
                            product.IsAutoLoadForSo = true;
                            product.OrderRefRowNo = selectedBillItem.OrderRefRowNo;

                            serialproduct.Add(product.ToModel());
                        }

                        this.ToAddProduct = null;

                        // For example, a quantity of 5 with 3 checked serials leaves 2 on the
                        // discrepancy line. The serial field is cleared and the grid is updated
                        // before the new lines are added.
                        selectedBillItem.Quantity = selectedBillItem.Quantity - selectedBillItem.SerialNumberDetails.Where(i => i.IsChecked).Count();
                        selectedBillItem.SerialNumber = null;
                        this.BillGridModelItems.Update(selectedBillItem);

                        // Sends the one-unit lines through the automatic product-add flow.
                        this.BillGridToSalesBridge.SetAndTriggerAutoProductFlow(serialproduct);
                        // If no unused serial is left at the line's batch location and price but
                        // quantity remains, the line is flagged again as Insufficient Stock.
                        var serialOperation = this.GetSerialNumberDetails(selectedBillItem);
                        if (serialOperation.Count() <= 0 && selectedBillItem.Quantity > 0)
                        {
                            selectedBillItem.SODiscrepancyDetail = SODiscrepancyDetails.SODiscrepancyInsufficientStock;
                            selectedBillItem.SODiscrepancy = "Insufficient Stock";
                            this.BillGridModelItems.Update(selectedBillItem);
                        }

                        // A discrepancy line whose quantity reached exactly 0 is dropped. Only the
                        // first such line is removed, and the grid list is replaced and refreshed.
                        if (this.BillGridModelItems.BillItem.Any(i => i.SODiscrepancyDetail != SODiscrepancyDetails.None && i.Quantity == 0))
                        {
                            List<Product> billItems = this.BillGridModelItems.BillItem.ToList();
                            billItems.Remove(billItems.FirstOrDefault(i => i.SODiscrepancyDetail != SODiscrepancyDetails.None && i.Quantity == 0));
                            this.BillGridModelItems.BillItem = new List<Product>(billItems);
                            this.BillGridModelItems.UpdateProductItem();
                        }

                        finalResult = true;
                        break;
                    }

                case SODiscrepancyDetails.SODiscrepancyDuetoBatchItem:
                    {
                        // Batch case: loads and groups the product's SKUs and clears SkuDetail
                        // before the batch picker runs. A false result from the picker ends the
                        // flow with true.
                        var skuoperation = await new ProductRepositryAccess().GetAllSkuDetail(selectedBillItem.Id, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, CancellationToken.None);
                        selectedBillItem.SkuDetails = skuoperation.Result;
                        selectedBillItem.SkuDetails = GroupingHelper.GetGroupedSkuDetails(selectedBillItem, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, SalesToClientBridge.CartSegment.CartType);
                        selectedBillItem.SkuDetail = null;
                        var result = this.BillGridToSalesBridge.BatchSelectionProcess(selectedBillItem, 0);
                        if (!result.Result)
                        {
                            this.isLineItemCustomizationRunning = false;
                            return true;
                        }

                        // Each checked batch becomes a line that carries the batch's SelectedQty
                        // as both Quantity and SaleReturnQty.
                        this.ToAddProduct = selectedBillItem.ToModel();
                        List<Product> products = new List<Product>();
                        foreach (SkuDetail item in selectedBillItem.SkuDetails.Where(i => i.IsChecked))
                        {
                            var product = ToAddProduct;

                            product.Quantity = item.SelectedQty;
                            product.SaleReturnQty = item.SelectedQty;
                            product.SODiscrepancyDetail = SODiscrepancyDetails.None;
                            product.SODiscrepancyVisibility = Visibility.Collapsed;
                            product.IsSODiscrepancy = false;
                            product.SkuDetail = item;
                            product.IsAutoLoadForSo = true;

                            products.Add(product.ToModel());
                        }

                        this.ToAddProduct = null;
                        // For example, a quantity of 10 with batches of SelectedQty 4 and 3 leaves
                        // 3. The sum runs over the SelectedQty of every SkuDetail.
                        selectedBillItem.Quantity -= selectedBillItem.SkuDetails.Sum(i => i.SelectedQty);
                        selectedBillItem.SkuDetail = null;
                        this.BillGridModelItems.Update(selectedBillItem);

                        this.BillGridToSalesBridge.SetAndTriggerAutoProductFlow(products);
                        // Reads stock again after the new lines were added. If the summed
                        // StockQuantity is zero or less and quantity remains, the line is flagged
                        // Insufficient Stock.
                        var sku = await new ProductRepositryAccess().GetAllSkuDetail(selectedBillItem.Id, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, CancellationToken.None);
                        if (sku.Result.Sum(i => i.StockQuantity) <= 0 && selectedBillItem.Quantity > 0)
                        {
                            selectedBillItem.SODiscrepancyDetail = SODiscrepancyDetails.SODiscrepancyInsufficientStock;
                            selectedBillItem.SODiscrepancy = "Insufficient Stock";
                            this.BillGridModelItems.Update(selectedBillItem);
                        }

                        // Any discrepancy line at or below zero triggers the rebuild; the line
                        // removed is the first one whose quantity is 0.
                        if (this.BillGridModelItems.BillItem.Any(i => i.SODiscrepancyDetail != SODiscrepancyDetails.None && i.Quantity <= 0))
                        {
                            List<Product> billItems = this.BillGridModelItems.BillItem.ToList();
                            billItems.Remove(billItems.FirstOrDefault(i => i.SODiscrepancyDetail != SODiscrepancyDetails.None && i.Quantity == 0));
                            this.BillGridModelItems.BillItem = new List<Product>(billItems);
                            this.BillGridModelItems.UpdateProductItem();
                        }

                        // Unlike the serial case, this case frees the line editor itself before
                        // returning true.
                        this.isLineItemCustomizationRunning = false;
                        finalResult = true;
                        break;
                    }

                case SODiscrepancyDetails.SODiscrepancyInsufficientStock:
                    {
                        // For insufficient-stock lines, an item whose Status is Inactive (compared
                        // case-insensitively) gets the inactive-item prompt, and any other item
                        // gets the insufficient-stock prompt. Yes removes the line matched by both
                        // Id and Key, and a cart left empty starts a new sales screen. Either
                        // answer returns true.
                        DialogResult yesorno = selectedBillItem.Status.ToUpperInvariant() == "Inactive".ToUpperInvariant() ? AlertHelper.InactiveItem() : AlertHelper.InsufficientStock();
                        if (yesorno == DialogResult.Yes)
                        {
                            List<Product> billItems = this.BillGridModelItems.BillItem.ToList();
                            billItems.Remove(billItems.FirstOrDefault(i => i.Id == selectedBillItem.Id && i.Key == selectedBillItem.Key));
                            this.BillGridModelItems.BillItem = new List<Product>(billItems);
                            this.BillGridModelItems.UpdateProductItem();

                            if (!(this.BillGridModelItems.BillItem.Count() > 0))
                            {
                                this.SalesToClientBridge.AssignNewSalesScreen(true);
                            }
                        }

                        finalResult = true;
                        break;
                    }
            }

            return finalResult;
        }

        /// <summary>
        /// To find the view model of the selected attribute
        /// </summary>
        /// <param name="item">The extension that is selected</param>
        /// <returns>The view model of the customization, or null when it cannot be shown</returns>
        public object SetCustomizationVisibility(ExtensionViewModel item)
        {
            object viewModel = null;
            this.IsMoveScrollLast = false;
            // Offer-driven lines, meaning a next added item or an item generated by an offer,
            // cannot be edited. Both running flags are cleared before the warning, and null is
            // returned.
            if (SelectedBillItem.IsOfferApplied && (SelectedBillItem.IsNextAddedItem || (SelectedBillItem.IsAutoGeneratedItemFromOffer)))
            {
                //set the running status as false
                this.OnCompleteCustomizationRunning();
                this.isLineItemCustomizationRunning = false;
                AlertHelper.NextItemSelectionWarning();
                return viewModel;
            }

            if (AppSettings.WebReporter.AppType.ShowItemWisePriceLevel)
            {
                var priceLevelList = new PriceLevelAccess().GetPriceLevels(this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, CancellationToken.None)?.Result.Result;
                // A line that already carries its own item-wise price level raises a prompt. No
                // pushes a ToModel result with PriceLevelId 0 and the item-wise flag off through
                // GetResult and opens nothing. Yes continues. Any other answer cancels and returns
                // focus to the grid.
                if (SelectedBillItem != null && SelectedBillItem.IsItemWisePriceLevelApplied && SelectedBillItem.PriceLevelId > 0 && AppSettings.WebReporter.AppType.ShowAlertForLineItemPriceLevel)
                {
                    DialogResult priceLeveldialogResult = AlertHelper.PriceLevelAlreadyAppliedWarning(SelectedBillItem.PriceLevelName);
                    if (priceLeveldialogResult == DialogResult.No)
                    {
                        Product lineWithoutPriceLevel = this.SelectedBillItem.ToModel();

                        lineWithoutPriceLevel.PriceLevelId = 0;
                        lineWithoutPriceLevel.IsItemWisePriceLevelApplied = false;

                        this.Result = lineWithoutPriceLevel;
                        this.GetResult(new OperationResult<bool> { Result = true });

                        return viewModel;
                    }
                    else if (priceLeveldialogResult != DialogResult.Yes)
                    {
                        this.isLineItemCustomizationRunning = false;
                        //set the running status as false
                        this.OnCompleteCustomizationRunning();
                        this.SalesToClientBridge.CurrentViewBillGridFocus(false, -1);
                        return viewModel;
                    }
                }

            }
            // Applies when RestrictDiscountIfPriceLevelApplied is on, the cart has a price level
            // and the line has an item discount. Yes clears the cart price level, recalculates tax
            // for all items and sets IsShouldRefreshTaxCalculation. No keeps the level and sets
            // DiscountRestrictionIfPriceLevelApplied, which the customization product picks up
            // further down.
            if (AppSettings.WebReporter.ConfigurationFactory.RestrictDiscountIfPriceLevelApplied && this.SalesToClientBridge.CartSegment.PriceLevelId > 0 &&
                (SelectedBillItem.ItemDiscountAmount > 0 || SelectedBillItem.ItemDiscountPercentage > 0))
            {
                if (AlertHelper.DiscountRestrictionIfPriceLevelAppliedMessage() == DialogResult.Yes)
                {
                    this.SalesToClientBridge.CartSegment.PriceLevelId = 0;
                    this.SalesToClientBridge.CartSegment.PriceLevelName = string.Empty;
                    this.BillGridToSalesBridge.SetTaxCalculationForAllItems();
                    IsShouldRefreshTaxCalculation = true;
                    IsClearPriceLevelId = true;
                }
                else
                {
                    DiscountRestrictionIfPriceLevelApplied = true;
                    IsClearPriceLevelId = false;
                }
            }
            // The extension works on the ToModel result of the line. AddSubItem expands it into
            // its sub items, and more than one result means the user has to choose which one to
            // customize.
            Product toCustomize = SelectedBillItem?.ToModel();
            Product selectedProduct = null;
            IEnumerable<Product> products = this.BillGridModelItems.AddSubItem(new List<Product> { toCustomize }, true);


            // Several candidates open the product picker, and the chosen product becomes
            // LineItemEdit. Closing the picker any other way cancels the edit and returns null.
            if (products.Count() > 1)
            {
                var productLibVM = new ProductLibViewModel(this, products);
                ProductLibView productLibView = new ProductLibView(productLibVM);
                if (ShowWindowHelper.ShowDialog(Resources.Select_Product, productLibView, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, false, false) == DialogResult.OK)
                {
                    selectedProduct = productLibVM.SelectedProductItem;
                    this.LineItemEdit = selectedProduct;
                }
                else
                {
                    // Cancelling the pick returns null and resets the running flags.
                    this.isLineItemCustomizationRunning = false;
                    this.OnCompleteCustomizationRunning();
                    return viewModel;
                }
            }

            // Falls back to the first registered extension when the item's model is not a WPF
            // bill-grid extension. BuildNew binds the customization to the picked sub item, or to
            // the line when none was picked.
            BillGridCustomizationBase billGridCustomization = (item.Model as IBillGridCustomizationWPFExtension ?? CoreConfigurationHelper.GetBillGridCustomizationWPFExtensions().FirstOrDefault()).BuildNew(selectedProduct ?? toCustomize);
            billGridCustomization.SyncEngine = this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine;
            billGridCustomization.CartType = this.SalesToClientBridge.CartSegment.CartType;
            billGridCustomization.IsSOToSalesConversionProcess = this.SalesToClientBridge.CartSegment.IsSoToSalesLoadingProcess;
            // Later steps set stock, flags and visibility on this product, not on the grid line.
            this.CustomizationProduct = (CoreHelper.DataBase.Models.Product)billGridCustomization.Product;

            // With local stock reservation, stock is read from the product row stored in SQLite.
            // The batch stock is raised by the line's own quantity so that the units already on
            // this line count as available while editing. For example, a stored batch stock of 8
            // and a line quantity of 2 give 10.
            if (AppSettings.WebReporter.AppType.PerformLocalReserveStock)
            {
                var syncEngine = billGridCustomization.SyncEngine as SyncEngine.Helpers.SyncEngine;
                var storedProduct = syncEngine.SQLiteConnection.Find<Product>(this.CustomizationProduct.Id);
                this.CustomizationProduct.Stock = storedProduct.Stock;
                if (this.SelectedBillItem.SkuDetail != null)
                {
                    var sku = syncEngine.SQLiteConnection.Find<SkuDetail>(this.SelectedBillItem.SkuDetail.Id);
                    this.CustomizationProduct.SkuDetail.StockQuantity = sku.StockQuantity + this.CustomizationProduct.Quantity;
                }
            }

            // Every line edit shows the More Details button and hides the weighing machine
            // indicator.
            this.CustomizationProduct.ProductProperty.ShowMoreDetailsButton = true;
            this.CustomizationProduct.ProductProperty.ShowWeighingMachineConfigured = false;

            // Carries the answer to the price-level prompt above onto the product. The discount
            // restriction flag is used here once and then reset.
            if (this.IsShouldRefreshTaxCalculation)
            {
                this.CustomizationProduct.ProductProperty.IsShouldRefreshTaxCalculation = true;
            }

            if (this.DiscountRestrictionIfPriceLevelApplied)
            {
                this.CustomizationProduct.ProductProperty.DiscountRestrictionIfPriceLevelApplied = true;
                this.DiscountRestrictionIfPriceLevelApplied = false;
            }

            // The product checks run only after BuildNew, because the extension may return no
            // product for this line.
            if (this.SelectedBillItem == null || billGridCustomization.Product == null)
            {
                this.isLineItemCustomizationRunning = false;
                //set the running status as false
                this.OnCompleteCustomizationRunning();
                AlertHelper.ItemSelectionWarning();
                return viewModel;
            }
            else if (this.SelectedBillItem.IsOfferApplied && this.SelectedBillItem.IsNextAddedItem)
            {
                this.isLineItemCustomizationRunning = false;
                //set the running status as false
                this.OnCompleteCustomizationRunning();
                AlertHelper.NextItemSelectionWarning();
                return viewModel;
            }
            else
            {
                // When the cart holds SO content, the product is marked as auto-loaded for SO.
                if (!string.IsNullOrEmpty(SalesToClientBridge.CartSegment.SONOContent))
                {
                    (billGridCustomization.Product as Product).IsAutoLoadForSo = true;
                }

                // GetContent returns null when the extension offers no dialog for this product.
                // IsDisableConfiguration or IsNotApplicableForProduct then decides which warning
                // is shown. A null with neither flag set is returned as is, and the caller skips
                // it.
                viewModel = this.GetContent(billGridCustomization, item);
                if (viewModel == null && billGridCustomization.IsDisableConfiguration)
                {
                    this.isLineItemCustomizationRunning = false;
                    //set the running status as false
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.DisabledItemConfigWarning();
                    return viewModel;
                }

                if (viewModel == null && billGridCustomization.IsNotApplicableForProduct)
                {
                    this.isLineItemCustomizationRunning = false;
                    //set the running status as false
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.InvalidProductCustomizationConfigWarning();
                    return viewModel;
                }


                return viewModel;
            }
        }

        /// <summary>
        /// SaleHistoryBuilder
        /// </summary>
        public async Task SetSaleHistoryValues()
        {
            // Shows a loading window while history is fetched for the grid line, or for the edit
            // dialog's selected item when no grid line is selected. LineItemSaleHistoryInfoAction
            // opens a loading window of its own as well.
            Window window = ShowWindowHelper.ShowLoadingWindow(Resources.Loading_Sales_History);
            if (this.SelectedBillItem != null)
            {
                await this.LineItemSaleHistoryInfoAction();
            }
            else
            {
                await this.LineItemSaleHistoryInfoAction(this.CustomizationEditViewModel.SelectedItem);
            }

            ShowWindowHelper.ShowLoadingClose(window);
        }

        /// <summary>
        /// Applies the selected customization on the selected bill item
        /// </summary>
        /// <param name="item">The selected customization</param>
        public async void Customization(ExtensionViewModel item)
        {
            Log.Info($"Customization first line", MethodBase.GetCurrentMethod());
            try
            {
                // Refuses to start while any customization is running, including one applied
                // without a dialog that has not finished.
                if (this.isCustomizationRunning || this.isLineItemCustomizationRunning || this.nonViewModelCustomization)
                {
                    Log.Info($"Customization exited -- isCustomization running --- {this.isCustomizationRunning} --- islineitemcustomization ----- {this.isLineItemCustomizationRunning}", MethodBase.GetCurrentMethod());
                    return;
                }

                if (this.SelectedBillItem == null)
                {
                    Log.Info($"Customization exited ------ selected bill item is null", MethodBase.GetCurrentMethod());
                    return;
                }

                // Deleting, or using Remove on a line with quantity 1, needs the ALWITMDEL
                // password permission. Success or a disabled configuration lets the action go on;
                // any other result ends it silently, before any flag is set.
                if (item.UniqueName == "Delete" || (item.UniqueName == "Remove" && this.SelectedBillItem.Quantity == 1))
                {
                    var authentication = await this.SalesToClientBridge.PerformPasswordAuthentication("ALWITMDEL", CancellationToken.None);
                    if (authentication.HasError && authentication.InternalException != null)
                    {
                        ShowException.ShowError(authentication.InternalException, Resources.AuthenticationRequired);
                        return;
                    }

                    if (authentication.Result != PasswordAuthenticationResult.AuthenticationSuccess
                        && authentication.Result != PasswordAuthenticationResult.ConfigurationDisabled
                        && authentication.Result != PasswordAuthenticationResult.ConfigurationDisabled)
                    {
                        return;
                    }
                }

                //set the running status as true
                this.OnCompleteCustomizationRunning();
                // Set only after the permission check, so a refused delete never marks a run. Most
                // checks below clear it through OnCompleteCustomizationRunning before they return.
                this.isCustomizationRunning = true;
                Log.Info($"Customization Contract -- 1", MethodBase.GetCurrentMethod());
                this.SalesToClientBridge.DisableVirtualKeyBoard();

                // An expired auth token logs the user out, and the application restarts when
                // LogoutWithoutReset reports true.
                if (!this.SalesToClientBridge.ValidateAuthTokenStatus())
                {
                    if (await this.SalesToClientBridge.RegisterLibraryAccess.LogoutWithoutReset())
                    {
                        this.SalesToClientBridge.RestartApplication();
                    }

                    return;
                }

                Log.Info($"Customization Contract -- 2", MethodBase.GetCurrentMethod());

                if (!await this.SalesToClientBridge.ValidateYearEndProcessCheck())
                {
                    this.OnCompleteCustomizationRunning();
                    return;
                }

                if (this.SalesToClientBridge.CartSegment.IsSOLoading)
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.InvalidProductCustomizationConfigWarning();
                    return;
                }

                // Sales-order carts outside the common sales-order process allow only Remarks and
                // Delete.
                if (this.SalesToClientBridge.CartSegment.CartType == CartType.SalesOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess
                    && item.UniqueName != "Remarks" && item.UniqueName != "Delete")
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.InvalidProductCustomizationConfigWarning();
                    return;
                }

                // Lines that carry a DoNumber cannot be added to, removed from or deleted.
                if ((item.UniqueName == "Delete" || item.UniqueName == "Remove" || item.UniqueName == "Add") && !string.IsNullOrEmpty(this.SelectedBillItem.DoNumber))
                {
                    this.OnCompleteCustomizationRunning();
                    this.SalesToClientBridge.ShowAlertToast(Resources.Item_Delete_Restrict_Toast);
                    return;
                }

                Log.Info($"Customization Contract -- 3", MethodBase.GetCurrentMethod());

                // With full bill return enabled, a sales return cart blocks the quantity-changing
                // actions Add, Delete, Quantity and Remove.
                if (this.SalesToClientBridge.CartSegment.CartType == CartType.SalesReturn && this.SalesToClientBridge.CartSegment.CartType != CartType.CreditNote
                    && AppSettings.WebReporter.ConfigurationFactory.IsFullBillReturnEnabled
                    && (item.UniqueName == "Add" || item.UniqueName == "Delete" || item.UniqueName == "Quantity" || item.UniqueName == "Remove"))
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.ValidationFullBillReturn();
                    return;
                }

                // Return is not offered for serialized lines; ProductType is compared in upper
                // case.
                if (item.UniqueName == "Return" && this.SelectedBillItem.ProductType.ToUpper() == "SERIALIZED")
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.ReturnCustomizationRestriction();
                    return;
                }

                Log.Info($"Customization Contract -- 4", MethodBase.GetCurrentMethod());

                // Lines generated by an offer cannot have their quantity changed or be returned.
                if (this.SelectedBillItem.IsAutoGeneratedItemFromOffer
                    && (item.UniqueName == "Add" || item.UniqueName == "Delete" || item.UniqueName == "Quantity" || item.UniqueName == "Remove" || item.UniqueName == "Return"))
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.NextItemSelectionWarning();
                    return;
                }

                // PriceLevel needs at least one price level that applies to the line. A level
                // applies when its ItemListType is All, or when it is Specific and its details
                // include the line's product Id.
                if (item.UniqueName == "PriceLevel")
                {
                    Log.Info($"Customization Contract -- 5", MethodBase.GetCurrentMethod());
                    var priceLevels = new PriceLevelAccess().GetPriceLevels(this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, CancellationToken.None)?.Result.Result;
                    if (priceLevels == null || priceLevels.Count() == 0)
                    {
                        this.OnCompleteCustomizationRunning();
                        AlertHelper.PriceListInActiveWarning();
                        return;
                    }

                    var productResult = this.SelectedBillItem.ToModel();
                    var applicablePriceLevels = priceLevels.Where(i => i.ItemListType == "All"
                        || (i.ItemListType == "Specific" && i.PriceLevelDetail != null && i.PriceLevelDetail.Count > 0 && i.PriceLevelDetail.Any(j => j.Id == productResult.Id))).ToList();
                    if (applicablePriceLevels == null || applicablePriceLevels.Count == 0)
                    {
                        this.OnCompleteCustomizationRunning();
                        AlertHelper.PriceListItemInActiveWarning();
                        return;
                    }

                    Log.Info($"Customization Contract -- 6", MethodBase.GetCurrentMethod());
                    // The same three-way prompt as in SetCustomizationVisibility. On No, the line
                    // is pushed without its price level through GetResult, whose OnFinally clears
                    // the running flags.
                    if (this.SelectedBillItem != null && this.SelectedBillItem.IsItemWisePriceLevelApplied && this.SelectedBillItem.PriceLevelId > 0 && AppSettings.WebReporter.AppType.ShowAlertForLineItemPriceLevel)
                    {
                        DialogResult priceLevelDialogResult = AlertHelper.PriceLevelAlreadyAppliedWarning(this.SelectedBillItem.PriceLevelName);
                        if (priceLevelDialogResult == DialogResult.No)
                        {
                            Product withoutPriceLevel = this.SelectedBillItem.ToModel();
                            withoutPriceLevel.PriceLevelId = 0;
                            withoutPriceLevel.IsItemWisePriceLevelApplied = false;
                            this.Result = withoutPriceLevel;
                            this.GetResult(new OperationResult<bool> { Result = true });
                            return;
                        }

                        if (priceLevelDialogResult != DialogResult.Yes)
                        {
                            this.OnCompleteCustomizationRunning();
                            this.SalesToClientBridge.CurrentViewBillGridFocus(false, -1);
                            return;
                        }
                    }

                    Log.Info($"Customization Contract -- 7", MethodBase.GetCurrentMethod());
                }

                // Conversion is refused for lines whose batch has an IU above 1.
                if (item.UniqueName == "Conversion" && this.SelectedBillItem != null && this.SelectedBillItem.SkuDetail != null && this.SelectedBillItem.SkuDetail.IU > 1)
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.ConversionRestrictionForIUEnabledItems();
                    return;
                }

                // Under RestrictBillDiscIfItemDiscApplied, an item discount on a line that already
                // carries a bill discount share needs the user to confirm with Yes.
                if (item.UniqueName == "Discount" && AppSettings.WebReporter.ConfigurationFactory.RestrictBillDiscIfItemDiscApplied && this.SelectedBillItem != null
                    && (this.SelectedBillItem.ItemBillDiscountAmount > 0 || this.SelectedBillItem.ItemBillDiscountPercentage > 0))
                {
                    if (AlertHelper.ItemDiscountRestrictionIfBillDiscountAppliedMessage() != DialogResult.Yes)
                    {
                        this.OnCompleteCustomizationRunning();
                        return;
                    }
                }

                Log.Info($"Customization Contract -- 8", MethodBase.GetCurrentMethod());

                // Free is allowed only while the line's FreeQuantity is 0.
                if (item?.UniqueName == "Free" && (this.SelectedBillItem == null || this.SelectedBillItem.FreeQuantity != 0))
                {
                    AlertHelper.ItemFreeNotAllowedWithFreeQuantity();
                    this.OnCompleteCustomizationRunning();
                    return;
                }

                // An item discount against a cart price level needs the level removed first. Yes
                // clears it and recalculates tax for all items, and any other answer cancels.
                if (item.UniqueName == "Discount" && AppSettings.WebReporter.ConfigurationFactory.RestrictDiscountIfPriceLevelApplied && this.SalesToClientBridge.CartSegment.PriceLevelId > 0)
                {
                    if (AlertHelper.DiscountRestrictionIfPriceLevelAppliedMessage() == DialogResult.Yes)
                    {
                        this.SalesToClientBridge.CartSegment.PriceLevelId = 0;
                        this.SalesToClientBridge.CartSegment.PriceLevelName = string.Empty;
                        this.BillGridToSalesBridge.SetTaxCalculationForAllItems();
                    }
                    else
                    {
                        this.OnCompleteCustomizationRunning();
                        return;
                    }
                }

                Log.Info($"Customization Contract -- 9", MethodBase.GetCurrentMethod());

                Product toCustomize = this.SelectedBillItem?.ToModel();
                Product selectedProduct = null;
                // The sub item picker appears only for Discount and Remarks; other actions
                // customize the line's ToModel result directly.
                IEnumerable<Product> products = this.BillGridModelItems.AddSubItem(new List<Product> { toCustomize }, true);

                if (products.Count() > 1 && (item.UniqueName == "Discount" || "Remarks".Equals(item.UniqueName, StringComparison.Ordinal)))
                {
                    var productLibVM = new ProductLibViewModel(this, products);
                    ProductLibView productLibView = new ProductLibView(productLibVM);
                    if (ShowWindowHelper.ShowDialog(Resources.Select_Product, productLibView, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, false, false) == DialogResult.OK)
                    {
                        selectedProduct = productLibVM.SelectedProductItem;
                    }
                    else
                    {
                        this.OnCompleteCustomizationRunning();
                        return;
                    }
                }

                Log.Info($"Customization Contract -- 10", MethodBase.GetCurrentMethod());

                // Falls back to the first registered extension when the item's model is not a WPF
                // extension. The chosen sub item takes precedence over the line.
                BillGridCustomizationBase customization = (item.Model as IBillGridCustomizationWPFExtension ?? CoreConfigurationHelper.GetBillGridCustomizationWPFExtensions().FirstOrDefault()).BuildNew(selectedProduct ?? toCustomize);
                customization.SyncEngine = this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine;
                customization.CartType = this.SalesToClientBridge.CartSegment.CartType;
                customization.IsSOToSalesConversionProcess = this.SalesToClientBridge.CartSegment.IsSoToSalesLoadingProcess;

                // The extension must declare support for sales return carts and for sales order
                // carts before it can run in them.
                if (this.SalesToClientBridge.CartSegment.CartType == CartType.SalesReturn && this.SalesToClientBridge.CartSegment.CartType != CartType.CreditNote && !customization.IsWorkForSalesReturn)
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.SaleReturnEnableError();
                    return;
                }

                if (this.SalesToClientBridge.CartSegment.CartType == CartType.SalesOrder && !customization.IsWorkForSalesOrder)
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.SaleOrderEnableError();
                    return;
                }

                Log.Info($"Customization Contract -- 11", MethodBase.GetCurrentMethod());

                // A missing selection or an extension that built no product ends the run with an
                // item selection warning.
                if (this.SelectedBillItem == null || customization.Product == null)
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.ItemSelectionWarning();
                    return;
                }

                if (this.SelectedBillItem.IsOfferApplied && this.SelectedBillItem.IsNextAddedItem)
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.NextItemSelectionWarning();
                    return;
                }

                Log.Info($"Customization Contract -- 12", MethodBase.GetCurrentMethod());

                // Builds view models for LineItemEdit, and for Variants when ShowVariants is on,
                // from FilterAvailableTypes. A line edit must have computed that list already. The
                // first entry becomes the dialog's main view model.
                List<ViewModelBase<BillGridCustomizationBase>> viewModels = new List<ViewModelBase<BillGridCustomizationBase>>();
                foreach (var extension in this.FilterAvailableTypes.Where(i => i.Model.UniqueName == "LineItemEdit" || (AppSettings.WebReporter.CurrentVertical.ShowVariants && i.Model.UniqueName == "Variants")))
                {
                    BillGridCustomizationBase lineItemCustomization = (extension.Model as IBillGridCustomizationWPFExtension ?? CoreConfigurationHelper.GetBillGridCustomizationWPFExtensions().FirstOrDefault()).BuildNew(selectedProduct ?? toCustomize);
                    lineItemCustomization.SyncEngine = this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine;
                    lineItemCustomization.CartType = this.SalesToClientBridge.CartSegment.CartType;
                    lineItemCustomization.IsSOToSalesConversionProcess = this.SalesToClientBridge.CartSegment.IsSoToSalesLoadingProcess;
                    viewModels.Add(this.GetContent(lineItemCustomization, extension));
                }

                // The selected extension's own view model only decides whether a dialog opens at
                // all; the dialog itself is built on viewModels[0].
                var viewModel = this.GetContent(customization, item);
                if (viewModel == null && customization.IsDisableConfiguration)
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.DisabledItemConfigWarning();
                    return;
                }

                if (viewModel == null && customization.IsNotApplicableForProduct)
                {
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.InvalidProductCustomizationConfigWarning();
                    return;
                }

                Log.Info($"Customization Contract -- 13", MethodBase.GetCurrentMethod());

                if (viewModel != null && this.SelectedBillItem != null)
                {
                    // Serialized lines cannot have their quantity changed here; the ProductType
                    // check is culture-invariant.
                    if (this.SelectedBillItem.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED"
                        && (item.UniqueName == "Add" || item.UniqueName == "Remove" || item.UniqueName == "Quantity"))
                    {
                        Log.Info($"Customization Contract -- 14", MethodBase.GetCurrentMethod());
                        this.OnCompleteCustomizationRunning();
                        AlertHelper.SerilizedItemQuantityAddWarning();
                        return;
                    }

                    // Lines whose conversion came from an EAN code keep that conversion.
                    if (this.SelectedBillItem.IsEanCodeBasedConversion && item.UniqueName == "Conversion")
                    {
                        Log.Info($"Customization Contract -- 15", MethodBase.GetCurrentMethod());
                        this.OnCompleteCustomizationRunning();
                        AlertHelper.EditConversionWarningForEanCodeBasedConversion();
                        return;
                    }

                    Log.Info($"Customization Contract -- 16", MethodBase.GetCurrentMethod());
                    // The line as it was before editing, assigned back to SelectedBillItem if the
                    // dialog is cancelled.
                    Product originalItem = this.SelectedBillItem.ToModel();
                    this.LineItemEdit = selectedProduct.ToModel() ?? this.SelectedBillItem.ToModel();
                    this.CustomizationEdit = new CustomizationEditViewModel(this.SelectedBillItem, viewModels[0], this, this.SalesToClientBridge.IsVirtualKeyBoardRequired, false, viewModels);
                    this.CustomizationEditViewModel = this.CustomizationEdit;
                    Log.Info($"Customization Contract -- 17", MethodBase.GetCurrentMethod());

                    // The OK caption and the dialog size come from the extension, using
                    // TouchViewWidth and TouchViewHeight when the virtual keyboard is required.
                    this.CustomizationEdit.OkCaption = customization.DialogVirtualOkCaption;
                    var view = new BillGridCustomEdit(this.CustomizationEdit);
                    view.FocusElementType = viewModels[0].Model.FocusElementType;
                    view.FocusPropertyName = viewModels[0].Model.FocusPropertyName;

                    Log.Info($"Customization Contract -- 18 -------- Before popup", MethodBase.GetCurrentMethod());

                    bool isTouchView = this.SalesToClientBridge.IsVirtualKeyBoardRequired;
                    if (ShowWindowHelper.ShowDialog(customization.Name, view, isTouchView ? customization.TouchViewWidth : customization.Width, isTouchView ? customization.TouchViewHeight : customization.Height, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, true, false, false) == DialogResult.OK)
                    {
                        Log.Info($"Customization Contract -- 19 -------- on apply click", MethodBase.GetCurrentMethod());
                        this.CustomChanges(customization, item);
                        Log.Info($"Customization Contract -- 20", MethodBase.GetCurrentMethod());
                    }
                    else
                    {
                        Log.Info($"Customization Contract -- 21 -------- on cancel click", MethodBase.GetCurrentMethod());
                        // Cancel puts back the original line and only restores focus and the
                        // flags.
                        this.SelectedBillItem = originalItem;
                        this.OnFinally(new OperationResult<bool> { Result = true });
                        Log.Info($"Customization Contract -- 22", MethodBase.GetCurrentMethod());
                    }

                    Log.Info($"Customization Contract -- 23", MethodBase.GetCurrentMethod());
                }
                else
                {
                    Log.Info($"Customization Contract -- 24", MethodBase.GetCurrentMethod());
                    // With no dialog, the customization applies at once and the flag blocks
                    // re-entry until OnFinally clears it.
                    this.nonViewModelCustomization = true;
                    this.CustomChanges(customization, item);
                    Log.Info($"Customization Contract -- 25", MethodBase.GetCurrentMethod());
                }

                // Runs after the change when auto batch selection is off. A customer blocked from
                // free quantity gets an offer warning, and free quantity that dropped below the
                // value held in ModelSelectedBillItem raises the free-exceed alert.
                if (!AppSettings.WebReporter.ConfigurationFactory.AutoBatchSelection && this.SelectedBillItem != null)
                {
                    Log.Info($"Customization Contract -- 26", MethodBase.GetCurrentMethod());
                    var customer = (Customer)this.SalesToClientBridge.CartSegment.Customer;
                    if (customer != null && customer.IsFreeQuantityBlocked())
                    {
                        AlertHelper.OfferWarningForCustomer();
                    }

                    if (this.ModelSelectedBillItem != null && this.ModelSelectedBillItem.FreeQuantity > this.SelectedBillItem?.FreeQuantity)
                    {
                        AlertHelper.AlertFreeExceedMessage();
                    }
                }
            }
            catch (Exception exception)
            {
                //set the running status as false
                this.OnCompleteCustomizationRunning();
                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.Unknown);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.SalesToClientBridge.PostClientException(internalException);
            }

            Log.Info($"Customization method ends", MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Builds a throwaway customization over LineItemEdit only to read its focus settings. With
        /// no model, the first registered WPF extension is used through the non-WPF extension
        /// interface.
        /// </summary>
        public BillGridCustomizationBase GetViewModelForFocus(ExtensionViewModel model)
        {
            IBillGridCustomizationExtension baseCustomization = (model?.Model as IBillGridCustomizationExtension) ?? (CoreConfigurationHelper.GetBillGridCustomizationWPFExtensions().FirstOrDefault()) as IBillGridCustomizationExtension;
            BillGridCustomizationBase result = baseCustomization.BuildNew(this.LineItemEdit);
            return result;
        }

        /// <summary>
        /// Fills the focus target for the edit dialog. The extension chosen by
        /// GetExtensionViewModel supplies FocusPropertyName and FocusElementType; with no
        /// extension, the quantity NumericUpDown named BillGridCustomization_QuantityTextBox is
        /// used.
        /// </summary>
        public void SetFocusProperties(CoreHelper.DataBase.Models.Product product, ExtensionViewModel extensionViewModel, ref string focusPropertyName, ref Type focusElementType)
        {
            BillGridCustomizationBase baseCustom = null;
            extensionViewModel = this.GetExtensionViewModel(product, extensionViewModel);
            if (extensionViewModel != null)
            {
                baseCustom = this.GetViewModelForFocus(extensionViewModel);
                if (baseCustom != null)
                {
                    focusPropertyName = baseCustom.FocusPropertyName;
                    focusElementType = baseCustom.FocusElementType;
                }
                else
                {
                    focusPropertyName = "BillGridCustomization_QuantityTextBox";
                    focusElementType = typeof(WPF.Shared.Controls.NumericUpDown);
                }
            }
            else
            {
                focusPropertyName = "BillGridCustomization_QuantityTextBox";
                focusElementType = typeof(WPF.Shared.Controls.NumericUpDown);
            }
        }

        /// <summary>
        /// Keeps an extension that was passed in. Otherwise it picks one by the first product rule
        /// that matches, in this order: conversion mappings, serialized type, AllowUnit "Y", the
        /// ITEMSM salesman setting, then an open item with remarks allowed. Only that first rule is
        /// tried, so a serialized product with conversions looks only for Conversion. It returns
        /// null when that extension is not in FilterAvailableTypes or no rule matches.
        /// </summary>
        private ExtensionViewModel GetExtensionViewModel(CoreHelper.DataBase.Models.Product product, ExtensionViewModel extensionViewModel)
        {
            ExtensionViewModel finalResult = extensionViewModel;
            if (finalResult == null && product.ConversionApplicable && product.ConversionMappings != null && product.ConversionMappings.Count > 0)
            {
                finalResult = this.FilterAvailableTypes.FirstOrDefault(i => i.Model.Name == Resources.BillGridCustomizationsExtension_Conversion);
            }
            else if (finalResult == null && product.ProductType.ConvertUpper() == "SERIALIZED")
            {
                finalResult = this.FilterAvailableTypes.FirstOrDefault(i => i.Model.Name == Resources.BillGridCustomizationsExtension_Price);
            }
            else if (finalResult == null && product.AllowUnit == "Y")
            {
                finalResult = this.FilterAvailableTypes.FirstOrDefault(i => i.Model.Name == Resources.BillGridCustomizationsExtension_Meter);
            }
            else if (finalResult == null && AppSettings.WebReporter.AppType.ShowSalesMan && AppSettings.WebReporter.GetConfigBoolValues("ITEMSM"))
            {
                finalResult = this.FilterAvailableTypes.FirstOrDefault(i => i.Model.Name == Resources.BillGridCustomizationsExtension_Additional);
            }
            else if (finalResult == null && product.IsOpenItem && AppSettings.WebReporter.ConfigurationFactory.AllowRemarksForOpenItem)
            {
                finalResult = this.FilterAvailableTypes.FirstOrDefault(i => i.Model.Name == Resources.BillGridCustomizationsExtension_OpenItem);
            }
            else
            {
                return extensionViewModel;
            }

            return finalResult;
        }

        /// <summary>
        /// Computes FilterAvailableTypes once. Each available extension is built for the product,
        /// given the sync engine, customer, cart type and SO-conversion flag, and kept when
        /// OnShowBasedOnProduct returns a true result. Later calls return at once, so the list
        /// reflects the first product passed in. An exception leaves the list null, so the next
        /// call tries again. Nothing in it is awaited.
        /// </summary>
        public async Task ToFilterAvailableTypesAsync(CoreHelper.DataBase.Models.Product product)
        {
            try
            {
                if (this.FilterAvailableTypes != null)
                {
                    return;
                }

                List<ExtensionViewModel> extensionViews = new List<ExtensionViewModel>();
                if (AvailableTypes != null)
                {
                    foreach (var item in this.AvailableTypes)
                    {
                        BillGridCustomizationBase billgridcustomBase = (item.Model as IBillGridCustomizationWPFExtension ?? CoreConfigurationHelper.GetBillGridCustomizationWPFExtensions().FirstOrDefault()).BuildNew(product);
                        billgridcustomBase.SyncEngine = this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine;

                        billgridcustomBase.Customer = (this.SalesToClientBridge.CartSegment.Customer as Customer);
                        billgridcustomBase.CartType = this.SalesToClientBridge.CartSegment.CartType;
                        billgridcustomBase.IsSOToSalesConversionProcess = this.SalesToClientBridge.CartSegment.IsSoToSalesLoadingProcess;
                        var result = billgridcustomBase.OnShowBasedOnProduct(product);
                        if (result != null && result.Result)
                        {
                            extensionViews.Add(item);
                        }
                    }
                }

                this.FilterAvailableTypes = extensionViews;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.Unknown);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.SalesToClientBridge.PostClientException(internalException);
            }
        }
        /// <summary>
        /// LiveStockAction
        /// </summary>
        public void LiveStockAction()
        {
            Log.Info($@"LiveStockAction first line", MethodBase.GetCurrentMethod());
            try
            {
                // A null Result means delete. With ItemDeleteConfirmation on, any answer other
                // than Yes stops here.
                if (Result == null && AppSettings.WebReporter.ConfigurationFactory.ItemDeleteConfirmation)
                {
                    if (!(AlertHelper.ItemDeleteConfirmation() == DialogResult.Yes))
                    {
                        return;
                    }
                }

                // For invoice and sales-order carts with a category limit: the volume of the other
                // lines in the edited line's category (lines with a different Key), plus the
                // edited line's own volume, must not exceed the category's
                // MaximumQuantityInVolume, where 0 means no limit. For example, 6 on other lines
                // plus 5 on this line against a limit of 10 gives 11, so the alert shows and
                // LiveClone is written back.
                if (Result != null && AppSettings.WebReporter.ConfigurationFactory.RestrictItemAdditionBasedOnCategoryLimit()
                    && (SalesToClientBridge.CartSegment.CartType == CartType.Invoice || SalesToClientBridge.CartSegment.CartType == CartType.SalesOrder))
                {
                    var catId = this.Result.CategoryId;

                    if (this.BillGridModelItems.BillItem != null && this.BillGridModelItems.BillItem.Any(i => i.CategoryId == catId))
                    {
                        var quantity = this.BillGridModelItems.BillItem.Where(j => j.CategoryId == catId && this.Result.Key != j.Key)?.Sum(i => GetActualVolumeQuantity(i));
                        quantity += GetActualVolumeQuantity(this.Result);
                        // Waits synchronously on the category lookup before comparing.
                        var catOperation = new CategoryRepositryAccess().GetCategoryByIdAsync(catId, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, CancellationToken.None).Result;
                        if (catOperation.Result != null && catOperation.Result.MaximumQuantityInVolume != 0 && quantity > catOperation.Result.MaximumQuantityInVolume)
                        {
                            AlertHelper.AllowedQuantityExceededAlert(catOperation.Result.Name, catOperation.Result.MaximumQuantityInVolume.ToString(CultureInfo.InvariantCulture));
                            this.BillGridModelItems.Update(this.LiveClone);
                            return;
                        }
                    }
                }

                Log.Info($@"LiveStockAction contract - 1", MethodBase.GetCurrentMethod());

                // Stock is checked only for inventory-tracked lines that are not open items or
                // services, outside sales-order, credit-note and sales-return carts. Every other
                // line goes straight to DeleteResult or GetResult in the final else.
                if (this.SelectedBillItem != null && this.SelectedBillItem.IsInventoryTracking && !this.SelectedBillItem.IsOpenItem
&& SalesToClientBridge.CartSegment.CartType != CartType.SalesOrder
&& SalesToClientBridge.CartSegment.CartType != CartType.CreditNote
&& SalesToClientBridge.CartSegment.CartType != CartType.SalesReturn
&& this.SelectedBillItem.ProductType != "Service")
                {
                    // Without live stock, the check is local. A delete updates stored stock and
                    // removes the line; an edit compares the requested quantity with the batch
                    // stock.
                    if (!AppSettings.WebReporter.IsLiveStockEnabled)
                    {
                        Log.Info($@"LiveStockAction contract - 2", MethodBase.GetCurrentMethod());

                        if (Result == null)
                        {
                            var procducts = new List<Product>() { this.SelectedBillItem };
                            Log.Info($@"LiveStockAction contract - 3", MethodBase.GetCurrentMethod());

                            var stockOperation = new ProductRepositryAccess().UpdateProductStockAsync(procducts, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, SalesToClientBridge.CartSegment.CartType, CancellationToken.None, 0, 0, true, null);
                            this.DeleteResult(new OperationResult<bool> { Result = true });
                            Log.Info($@"LiveStockAction contract - 4", MethodBase.GetCurrentMethod());
                        }
                        else
                        {
                            var procducts = new List<Product>() { this.Result };
                            Log.Info($@"LiveStockAction contract - 4", MethodBase.GetCurrentMethod());
                            // menuQty is the edited product's quantity and totalbillQuantity the
                            // quantity of the grid row with the same Key. availableStock starts
                            // from the batch stock worked out by GetActualStock.
                            var menuQty = this.BillGridModelItems.GetItemQuantity(this.Result);
                            var actualStock = this.GetActualStock();
                            var availableStock = actualStock;
                            var totalbillQuantity = this.BillGridModelItems.GetItemQuantity(this.BillGridModelItems.BillItem.FirstOrDefault(i => i.Key == this.Result.Key));
                            Log.Info($@"LiveStockAction contract - 5", MethodBase.GetCurrentMethod());
                            // True when the edited product or any line in the grid is a Child
                            // preparation. It then widens the row match below to every line that
                            // shares the batch, whatever its product Id.
                            bool isChildItemAvailable = this.Result.PreparationStatus == "Child" || this.BillGridModelItems.BillItem.Any(i => i.PreparationStatus == "Child");

                            if ((!AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches && this.BillGridModelItems.BillItem.Any(i => i.Id == this.Result.Id | isChildItemAvailable) ||
              AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping || this.Result.IsWeighableValue || this.Result.PreparationStatus == "Child")
         && this.Result.SkuDetail != null && this.BillGridModelItems.BillItem.Any(i => (i.Id == this.Result.Id | isChildItemAvailable) && this.Result.SkuDetail != null && i.SkuDetail?.Id == this.Result.SkuDetail.Id && !i.IsReturn))
                            {
                                foreach (var product in this.BillGridModelItems.BillItem.Where(i => (i.Id == this.Result.Id | isChildItemAvailable) && this.Result.SkuDetail != null && i.SkuDetail?.Id == this.Result.SkuDetail.Id && i.Key != this.Result.Key && !i.IsReturn))
                                {
                                    var qty = this.BillGridModelItems.GetItemQuantity(product);
                                    availableStock = !AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches ? (availableStock - qty) : availableStock;
                                    menuQty += (qty);
                                    totalbillQuantity += (qty);
                                }
                            }

                            Log.Info($@"LiveStockAction contract - 6", MethodBase.GetCurrentMethod());

                            // SO-discrepancy lines return here, before any stock update, result or
                            // focus handling.
                            if (this.SelectedBillItem.IsSODiscrepancy || this.SelectedBillItem.SODiscrepancyDetail != SODiscrepancyDetails.None)
                            {
                                return;
                            }

                            // The change passes without a shortage when any of these holds: the
                            // line is a return or an assembly, negative stock is allowed, menuQty
                            // fits the actual stock, the cart is a return or credit note, or
                            // package tracking applies with no batch and menuQty fits the item's
                            // Stock.
                            if (this.SelectedBillItem.IsReturn || this.SelectedBillItem.IsSODiscrepancy
                                || this.SelectedBillItem.PreparationStatus?.ConvertUpper() == "ASSEMBLY"
                                || this.SelectedBillItem.AllowNegativeStock || menuQty <= actualStock || SalesToClientBridge.CartSegment.CartType == CartType.SalesReturn || SalesToClientBridge.CartSegment.CartType == CartType.CreditNote
                                || (AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking == true && this.SelectedBillItem.SkuDetail == null && menuQty <= this.SelectedBillItem.Stock))
                            {
                                Log.Info($@"LiveStockAction contract - 7", MethodBase.GetCurrentMethod());

                                // Stored stock is updated with the summed quantities before the
                                // grid is updated through GetResult.
                                new ProductRepositryAccess().UpdateProductStockAsync(procducts, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, SalesToClientBridge.CartSegment.CartType, CancellationToken.None, menuQty, totalbillQuantity, false, null);

                                this.GetResult(new OperationResult<bool> { Result = true });
                            }
                            else
                            {
                                Log.Info($@"LiveStockAction contract - 8", MethodBase.GetCurrentMethod());

                                // Shortage path: the available stock is converted into the line's
                                // unit before the error is built, so the message is in the
                                // quantity the user entered.
                                var liveStockOperation = new OperationResult<bool>();

                                if (Result.PreparationStatus == "Child")
                                {
                                    // For example, 10 units available with a ChildConversionFactor
                                    // of 4 gives 2.5 before RoundedDouble rounds it.
                                    availableStock = DoubleHelper.RoundedDouble(availableStock / Result.ChildConversionFactor);
                                }

                                if (Result.SelectedConversion != null)
                                {
                                    // ConversionFactor is used when nonzero. Otherwise the factor
                                    // is Dividend divided by Divisor, or 1 when both are 0. For
                                    // example, Dividend 6 and Divisor 2 give 3, so 30 available
                                    // becomes 10.
                                    var conversionFactor = Result.SelectedConversion.ConversionFactor == 0
                                        ? Result.SelectedConversion.Dividend == 0 && Result.SelectedConversion.Divisor == 0 ? 1 :
                                      Result.SelectedConversion.Dividend / Result.SelectedConversion.Divisor
                                      : Result.SelectedConversion.ConversionFactor;
                                    availableStock /= conversionFactor;
                                }

                                // Package-based tracking without a batch reports the item's own
                                // positive Stock instead.
                                if (!this.SelectedBillItem.AllowNegativeStock && AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking && this.SelectedBillItem.SkuDetail == null && this.SelectedBillItem.Stock > 0)
                                {
                                    availableStock = this.SelectedBillItem.Stock;
                                }

                                Log.Info($@"LiveStockAction contract - 9", MethodBase.GetCurrentMethod());

                                var exception = ExceptionHelper.StockQtyAvilableException(availableStock);

                                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.StockUnavailable);

                                liveStockOperation.InternalException = internalException;
                                liveStockOperation.Result = false;
                                // Keeps the row selected. GetResult posts the stock error and
                                // writes LiveClone back, undoing the edit.
                                this.IsRetainSelectedRowFocus = true;
                                this.GetResult(liveStockOperation);
                                Log.Info($@"LiveStockAction contract - 10", MethodBase.GetCurrentMethod());
                            }
                        }
                    }
                    else if (this.SelectedBillItem.AllowNegativeStock)
                    {
                        Log.Info($@"LiveStockAction contract - 11", MethodBase.GetCurrentMethod());
                        if (Result == null)
                        {
                            this.DeleteResult(new OperationResult<bool> { Result = true });
                        }
                        else
                        {
                            this.GetResult(new OperationResult<bool> { Result = true });
                        }

                        Log.Info($@"LiveStockAction contract - 12", MethodBase.GetCurrentMethod());
                    }
                    else
                    {
                        Log.Info($@"LiveStockAction contract - 13", MethodBase.GetCurrentMethod());
                        if (Result == null)
                        {
                            // With live stock on, the server reservation runs through ExecuteAsync
                            // under a progress message. A delete releases the reservation, and
                            // edits update it, except return lines, which release it. The outcome
                            // goes to DeleteResult or GetResult, and failures go to ShowError.
                            this.ExecuteAsync(token => new StockServiceAccess().LiveStockRegisterAsync(this.SelectedBillItem, this.BillGridModelItems.BillItem, this.SalesToClientBridge.CartSegment, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, ReserveStockType.DELETE, token), null, ShowWindowHelper.ShowError, null, this.DeleteResult, true, true, Resources.WPF_Shared_Task_InProgress, true, null, false, null);
                        }
                        else
                        {
                            this.ExecuteAsync(token => new StockServiceAccess().LiveStockRegisterAsync(this.Result, this.BillGridModelItems.BillItem, this.SalesToClientBridge.CartSegment, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, this.Result.IsReturn ? ReserveStockType.DELETE : ReserveStockType.UPDATE, token), null, ShowWindowHelper.ShowError, null, this.GetResult, true, false, Resources.WPF_Shared_Task_InProgress, true, null, false, null);
                        }

                        Log.Info($@"LiveStockAction contract - 14", MethodBase.GetCurrentMethod());
                    }
                }
                else
                {
                    // Lines that are not stock-tracked skip every check; null still means delete.
                    Log.Info($@"LiveStockAction contract - 15", MethodBase.GetCurrentMethod());
                    if (Result == null)
                    {
                        this.DeleteResult(new OperationResult<bool> { Result = true });
                    }
                    else
                    {
                        this.GetResult(new OperationResult<bool> { Result = true });
                    }

                    Log.Info($@"LiveStockAction contract - 16", MethodBase.GetCurrentMethod());
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.CouldNotDeleteProduct);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                SalesToClientBridge.PostClientException(internalException);
            }

            Log.Info($@"LiveStockAction ended", MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// customize the view-model according to selected group
        /// </summary>
        /// <param name="viewModels">The view models</param>
        public async void CustomChanges(List<ViewModelBase<BillGridCustomizationBase>> viewModels)
        {
            Log.Info($@"LineItemCustomization CustomChanges first line", MethodBase.GetCurrentMethod());
            this.StockServiceAccess = new StockServiceAccess();
            // The line as it was before any extension runs. GetResult writes it back when the
            // stock check fails, and DeleteResult uses it as the line to delete.
            this.LiveClone = this.SelectedBillItem.ToModel();
            if (AppSettings.WebReporter.CurrentVertical.IsReverseManageCartOrder)
            {
                // Reverses the caller's list in place, under the same setting that reversed
                // AvailableTypes in the constructor.
                viewModels.Reverse();
            }

            var product = this.SelectedBillItem;

            // A delete requested from inside the dialog skips the extensions; the null Result
            // sends LiveStockAction down the delete path.
            if (this.IsDeleteOperationFromLineItemCustomization)
            {
                this.IsDeleteOperationFromLineItemCustomization = false;
                this.Result = null;
            }
            else
            {
                foreach (var viewModel in viewModels)
                {
                    if (viewModel != null && product != null)
                    {
                        // An extension for a sub product acts on the entry of product.SubProducts
                        // with the same Id, falling back to product. product keeps that value for
                        // the view models that follow.
                        product = !(viewModel.Model.Product as Product).IsSubProduct ? product : product.SubProducts?.FirstOrDefault(i => i.Id == (viewModel.Model.Product as Product).Id) ?? product;
                        // Waits on OnCustomization through .Result. Each view model in turn
                        // overwrites Result, so LiveStockAction sees the last one's output, and a
                        // null output sets Result to null.
                        var result = viewModel.Model.OnCustomization(product).Result as Product;
                        // With item-wise discounts for price lists, a line under a price level
                        // gets its discount mode set again from that level.
                        if (AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable && product.PriceLevelId > 0 && result != null)
                        {
                            this.BillGridModelItems.SetPriceLevelDiscMode(product);
                        }

                        // When a bill discount share sits on the edited line under
                        // RestrictBillDiscIfItemDiscApplied, the item discount is zeroed and its
                        // price-list mode reset to Default.
                        if (AppSettings.WebReporter.ConfigurationFactory.RestrictBillDiscIfItemDiscApplied && result != null && (result.ItemBillDiscountAmount > 0 || result.ItemBillDiscountPercentage > 0))
                        {
                            result.ItemPLDiscMode = ItemDiscMode.Default;
                            result.ItemDiscountAmount = 0;
                            result.ItemDiscountPercentage = 0;
                        }

                        // An item discount under a cart price level needs a choice. Yes clears the
                        // cart level, recalculates tax for all items and marks this line for tax
                        // and UI recomputation. No drops the discount and keeps the level.
                        if (AppSettings.WebReporter.ConfigurationFactory.RestrictDiscountIfPriceLevelApplied && this.SalesToClientBridge.CartSegment.PriceLevelId > 0 &&
                            result != null && (result.ItemDiscountAmount > 0 || result.ItemDiscountPercentage > 0))
                        {
                            if (AlertHelper.DiscountRestrictionIfPriceLevelAppliedMessage() == DialogResult.Yes)
                            {
                                this.SalesToClientBridge.CartSegment.PriceLevelId = 0;
                                this.SalesToClientBridge.CartSegment.PriceLevelName = string.Empty;
                                this.BillGridToSalesBridge.SetTaxCalculationForAllItems();
                                result.IsTaxCalculated = false;
                                result.IsUiPropertiesAssigned = false;
                                IsClearPriceLevelId = true;
                            }
                            else
                            {
                                result.ItemDiscountPercentage = 0;
                                result.ItemDiscountAmount = 0;
                                result.ItemDiscMode = ItemDiscMode.Default;
                                IsClearPriceLevelId = false;
                            }
                        }

                        Log.Info($@"LineItemCustomization CustomChanges Contract - 1", MethodBase.GetCurrentMethod());

                        // An edited sub product replaces its entry in the parent's SubProducts,
                        // and the whole parent line becomes Result. A missing Id leaves the list
                        // unchanged.
                        if (result != null && result.IsSubProduct)
                        {
                            int index = this.SelectedBillItem.SubProducts.FindIndex(i => i.Id == result.Id);
                            if (index >= 0)
                            {
                                this.SelectedBillItem.SubProducts[index] = result;
                            }
                            this.Result = this.SelectedBillItem;
                        }
                        else
                        {
                            this.Result = result;
                        }
                    }
                }
            }

            // Runs for deletes as well as edits, then frees the line editor. GetResult and
            // DeleteResult reach OnFinally for focus.
            this.LiveStockAction();
            this.isLineItemCustomizationRunning = false;
            Log.Info($@"LineItemCustomization CustomChanges last line", MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// customize the view-model according to selected group
        /// </summary>
        /// <param name="payment">The customization to apply</param>
        /// <param name="item">The selected customization</param>
        public async void CustomChanges(BillGridCustomizationBase payment, ExtensionViewModel item)
        {
            Log.Info($"CustomChanges first line", MethodBase.GetCurrentMethod());
            if (this.SelectedBillItem != null)
            {
                // Adding quantity to a serialized line is refused here as well, at apply time.
                if (this.SelectedBillItem.ProductType.ConvertUpper() == "SERIALIZED" && item.UniqueName == "Add")
                {
                    Log.Info($"CustomChanges contract - 1 serial restriction", MethodBase.GetCurrentMethod());
                    //set the running status as false
                    this.OnCompleteCustomizationRunning();
                    AlertHelper.SerilizedItemQuantityAddWarning();
                }
                else
                {
                    Log.Info($"CustomChanges contract - 2", MethodBase.GetCurrentMethod());
                    // The line as it was before this change, for rollback in GetResult and as the
                    // delete target in DeleteResult.
                    this.LiveClone = this.SelectedBillItem.ToModel();
                    this.StockServiceAccess = new StockServiceAccess();

                    // A sub product customization acts on the entry of SubProducts with the same
                    // Id, otherwise on the line itself.
                    var product = !(payment.Product as Product).IsSubProduct ? this.SelectedBillItem : this.SelectedBillItem.SubProducts?.FirstOrDefault(i => i.Id == (payment.Product as Product).Id) ?? this.SelectedBillItem;
                    Log.Info($"CustomChanges contract - 3", MethodBase.GetCurrentMethod());
                    // Free on a line that already has free quantity shows a message and stops.
                    // Result is set, but nothing is written to the grid.
                    if (product != null && product.FreeQuantity != 0 && item.UniqueName == "Free")
                    {
                        Log.Info($"CustomChanges contract - 4", MethodBase.GetCurrentMethod());
                        ShowWindowHelper.ShowMessage(Resources.NotAllowed, Resources.ProductAlreadyHasFree, MessageBoxImage.Information, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true, false, false, false);
                        this.Result = product;
                        this.OnCompleteCustomizationRunning();
                        return;
                    }

                    // Waits on the extension's OnCustomization synchronously through .Result.
                    var result = payment.OnCustomization(product).Result as Product;

                    Log.Info($"CustomChanges contract - 5", MethodBase.GetCurrentMethod());
                    // When both price edit and price list are allowed, they cannot both apply.
                    // Applying PriceLevel drops a manual price edit, and applying Price drops the
                    // price level. In both cases the offer, tax and UI flags are reset so that
                    // they are recomputed.
                    if (result != null && AppSettings.WebReporter.AppType.ToAllowBothPriceEditAndPriceList)
                    {
                        if (result.IsPriceEditApplied && item.UniqueName == "PriceLevel")
                        {
                            result.IsOfferApplied = false;
                            result.IsTaxCalculated = false;
                            result.IsUiPropertiesAssigned = false;
                            result.IsPriceEditApplied = false;
                        }
                        else if ((result.IsItemWisePriceLevelApplied || result.PriceLevelId > 0) && item.UniqueName == "Price")
                        {
                            result.IsOfferApplied = false;
                            result.IsTaxCalculated = false;
                            result.IsUiPropertiesAssigned = false;
                            result.IsItemWisePriceLevelApplied = false;
                            result.PriceLevelId = 0;
                        }
                    }

                    Log.Info($"CustomChanges contract - 6", MethodBase.GetCurrentMethod());
                    // Quantity and price-level changes on a line under a price level recompute the
                    // discount mode. Add and Remove also ask for the price level to be applied
                    // again.
                    if (AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable && product != null && product.PriceLevelId > 0 && result != null
                        && (item.UniqueName == "PriceLevel"
                        || item.UniqueName == "Add" || item.UniqueName == "Remove" || item.UniqueName == "Quantity"))
                    {
                        Log.Info($"CustomChanges contract - 7", MethodBase.GetCurrentMethod());
                        if (item.UniqueName == "Add" || item.UniqueName == "Remove")
                        {
                            product.InvokeSetPriceLevel = true;
                        }

                        this.BillGridModelItems.SetPriceLevelDiscMode(product);
                    }

                    // Return lines carry negative quantities, so a positive quantity from the
                    // Quantity dialog is negated. For example, 3 on a return line becomes -3.
                    if (result != null && item.UniqueName == "Quantity" && result.IsReturn && result.Quantity > 0)
                    {
                        result.Quantity *= -1;
                    }

                    Log.Info($"CustomChanges contract - 8", MethodBase.GetCurrentMethod());
                    // An edited sub product goes back into the parent, and the whole parent
                    // becomes Result.
                    if (result != null && result.IsSubProduct)
                    {
                        int index = this.SelectedBillItem.SubProducts.FindIndex(i => i.Id == result.Id);
                        if (index >= 0)
                        {
                            this.SelectedBillItem.SubProducts[index] = result;
                        }
                        this.Result = this.SelectedBillItem;
                    }
                    else
                    {
                        this.Result = result;
                    }

                    Log.Info($"CustomChanges contract - 9", MethodBase.GetCurrentMethod());

                    // Discount and Remarks do not change stock, so they skip LiveStockAction and
                    // go straight to GetResult.
                    if (item.UniqueName != "Discount" && item.UniqueName != "Remarks")
                    {
                        Log.Info($"CustomChanges contract - 10 triggering live stock", MethodBase.GetCurrentMethod());

                        this.LiveStockAction();
                    }
                    else
                    {
                        Log.Info($"CustomChanges contract - 11 triggering result without live stock", MethodBase.GetCurrentMethod());

                        this.GetResult(new OperationResult<bool> { Result = true });
                    }

                    Log.Info($"CustomChanges contract - 12", MethodBase.GetCurrentMethod());
                }
            }

            // Clears the flags, and runs even when the line was missing or the Add was refused.
            this.OnCompleteCustomizationRunning();
            Log.Info($"CustomChanges last line --  ends", MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Clears the single-extension and no-dialog flags only. The line editor flag is separate,
        /// and callers that need it cleared reset it themselves.
        /// </summary>
        public void OnCompleteCustomizationRunning()
        {
            this.isCustomizationRunning = false;
            this.nonViewModelCustomization = false;
        }

        /// <summary>
        /// Gets the SaleHistoryInfo
        /// </summary>
        public async void SaleHistoryInfoAction()
        {
            // Works only in invoice carts, and only with a line (grid or dialog) and a customer
            // selected.
            if (this.SalesToClientBridge.CartSegment.CartType == CartType.Invoice && this.ValidateEmptyCustomerAndItem())
            {
                this.IsBusy = false;
                var customer = (Customer)this.SalesToClientBridge.CartSegment.Customer;

                // A customer whose Id is 0 gets the quick-add prompt instead of history.
                if (customer != null && customer.Id == 0)
                {
                    AlertHelper.QuickAddCustomer();
                    return;
                }

                this.CurrentSelectedProduct = this.SelectedBillItem;

                // With no grid line selected, the history is for the item selected in the edit
                // dialog.
                if (this.SelectedBillItem == null)
                {
                    this.CurrentSelectedProduct = this.CustomizationEditViewModel.SelectedItem;
                }

                try
                {
                    if (this.CurrentSelectedProduct != null)
                    {
                        this.SaleHistoryViewModel = new SaleHistoryViewModel(this);
                        using (SaleHistoryBuilderAccess saleHistoryBuilderAccess = new SaleHistoryBuilderAccess())
                        {
                            if (customer != null)
                            {
                                // Asks for up to 10 rows for this customer's code;
                                // DisplayRateHistory then keeps only rows whose Code matches the
                                // customer.
                                this.RateHistoryQueryParam = $",code=={customer.Id}&limit=10";
                            }

                            // Runs the query off the UI thread under a loading message and hands
                            // the result to DisplayRateHistory. Failures go to ShowError.
                            this.ExecuteAsync(async token => await Task.Run(() => saleHistoryBuilderAccess.GetSaleHistoryBuilderAsync(this.CurrentSelectedProduct, token, this.RateHistoryQueryParam)), null, ShowWindowHelper.ShowError, null, this.DisplayRateHistory, true, true, Resources.Loading_Sales_History, false, null, false, null);
                        }
                    }
                }
                catch (Exception exception)
                {
                    var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.DBQueryFailed);
                    Log.Error(internalException, MethodBase.GetCurrentMethod());
                    this.SalesToClientBridge.PostClientException(internalException);
                }
            }
        }

        /// <summary>
        /// Fetches history for the grid line, or for the given product when no line is selected,
        /// and stores the customer's four latest rows on SaleHistoryViewModel. No history window is
        /// opened.
        /// </summary>
        public async Task LineItemSaleHistoryInfoAction(Product product = null)
        {
            if (this.SelectedBillItem == null && product as Product == null)
            {
                return;
            }

            try
            {
                if (this.SelectedBillItem != null || product as Product != null)
                {
                    this.SaleHistoryViewModel = new SaleHistoryViewModel(this);
                    using (SaleHistoryBuilderAccess saleHistoryBuilderAccess = new SaleHistoryBuilderAccess())
                    {
                        try
                        {
                            Window window = ShowWindowHelper.ShowLoadingWindow(Resources.Loading_Sales_History);
                            var customer = (Customer)this.SalesToClientBridge.CartSegment.Customer;
                            if (customer != null)
                            {
                                // Four rows are requested, filtered by customer code when a
                                // customer is set.
                                this.RateHistoryQueryParam = $",code=={customer.Id}&limit=4";
                            }
                            else
                            {
                                this.RateHistoryQueryParam = $"&limit=4";
                            }

                            OperationResult<List<SaleHistory>> mtyList;
                            if (this.SelectedBillItem == null)
                            {
                                mtyList = await saleHistoryBuilderAccess.GetSaleHistoryBuilderAsync(product, CancellationToken.None, this.RateHistoryQueryParam);
                            }
                            else
                            {
                                mtyList = await saleHistoryBuilderAccess.GetSaleHistoryBuilderAsync(this.SelectedBillItem, CancellationToken.None, this.RateHistoryQueryParam);
                            }

                            // The loading window is closed before the rows are filtered and
                            // stored.
                            ShowWindowHelper.ShowLoadingClose(window);
                            await this.LineItemEditDisplayRateHistory(mtyList);
                        }
                        catch (Exception exception)
                        {
                            var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.DBQueryFailed);
                            Log.Error(internalException, MethodBase.GetCurrentMethod());
                            this.SalesToClientBridge.PostClientException(internalException);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.DBQueryFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.SalesToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// Gets the AllCustomerSaleHistoryInfo
        /// </summary>
        public async void AllCustomerSaleHistoryInfoAction()
        {
            // All-customer history needs a grid line and works only in invoice carts; the dialog's
            // selected item is not used.
            if (this.SelectedBillItem == null)
            {
                AlertHelper.AlertSelectItemMessage();
                return;
            }

            if (this.SalesToClientBridge.CartSegment.CartType != CartType.Invoice)
            {
                return;
            }


            try
            {
                if (this.SelectedBillItem != null)
                {
                    this.SaleHistoryViewModel = new SaleHistoryViewModel(this);
                    using (SaleHistoryBuilderAccess saleHistoryBuilderAccess = new SaleHistoryBuilderAccess())
                    {
                        // Asks for 10 rows without a customer code, so rows from every customer
                        // come back.
                        this.RateHistoryQueryParam = "&limit=10";
                        this.IsBusy = false;
                        this.ExecuteAsync(async token => await Task.Run(() => saleHistoryBuilderAccess.GetSaleHistoryBuilderAsync(this.SelectedBillItem, token, this.RateHistoryQueryParam)), null, ShowWindowHelper.ShowError, null, this.DisplayAllCustomerRateHistory, true, true, Resources.Loading_Sales_History, false, null, false, null);
                    }
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.DBQueryFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.SalesToClientBridge.PostClientException(internalException);
            }
        }

        /// <summary>
        /// True only when a line (grid or dialog) and a customer are both selected. With no
        /// customer, the user may open customer search, but the result is still false.
        /// </summary>
        private bool ValidateEmptyCustomerAndItem()
        {
            var selectedcustomer = (Customer)this.SalesToClientBridge.CartSegment.Customer;
            DialogResult messageBoxResult = DialogResult.No;
            if (this.CustomizationEditViewModel?.SelectedItem == null && this.SelectedBillItem == null)
            {
                AlertHelper.AlertSelectItemMessage();
                return false;
            }
            else if (selectedcustomer == null)
            {
                messageBoxResult = AlertHelper.CustomerSelectionMandateTender();
                if (messageBoxResult == DialogResult.Yes)
                {
                    this.SalesToClientBridge.SetCustomerSmartSearch();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// check Empty Rate History 
        /// </summary>
        /// <param name="result">The operation Result</param>
        private bool CheckEmptyRateHistory(OperationResult<List<SaleHistory>> result)
        {
            // A grid line is required. A null or empty result shows the not-available message
            // naming that line.
            if (this.SelectedBillItem == null)
            {
                AlertHelper.AlertSelectItemMessage();
                return false;
            }

            if (result == null || result.Result.IsNullOrEmpty())
            {
                AlertHelper.SaleHistoryNotAvailableMessage(this.SelectedBillItem.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Quantity in volume units. A selected conversion multiplies the quantity by Dividend over
        /// Divisor, rounded by RoundedMaxDouble, or by 1 when both are 0; a positive Volume then
        /// multiplies again. For example, quantity 2 with Dividend 12 and Divisor 1 gives 24, and a
        /// Volume of 0.5 gives 12.
        /// </summary>
        private double GetActualVolumeQuantity(Product product)
        {
            var dividend = product.SelectedConversion != null ? (product.SelectedConversion.Dividend == 0 && product.SelectedConversion.Divisor == 0 ? 1 : ((product.SelectedConversion.Dividend / product.SelectedConversion.Divisor).RoundedMaxDouble())) : 1;
            var quantity = product.SelectedConversion != null ? product.Quantity * dividend : product.Quantity;
            if (product.Volume > 0)
            {
                quantity *= product.Volume;
            }

            return quantity;
        }

        /// <summary>
        /// Starts from the batch stock of the grid row whose RowSeQ matches Result. In bill edit
        /// with grouped batches, other rows of the same product whose batch is in Result's
        /// GroupedSkuList are subtracted: auto-loaded edit rows by their batch stock, other rows by
        /// their quantity. For example, stock 20 and another grouped row of quantity 5 give 15. A
        /// stock of 0 skips the subtraction.
        /// </summary>
        private double GetActualStock()
        {
            var stock = this.BillGridModelItems.BillItem.FirstOrDefault(i => i?.RowSeQ == this.Result.RowSeQ).SkuDetail?.StockQuantity ?? 0;
            if (!AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches && this.Result.SkuDetail != null
                && this.Result.SkuDetail.GroupedSkuList != null
                && this.SalesToClientBridge.CartSegment.IsBillEdit && this.BillGridModelItems.BillItem.Any(i => i.Id == this.Result.Id
            && i.RowSeQ != this.Result.RowSeQ && i.SkuDetail != null && this.Result.SkuDetail.GroupedSkuList.Any(x => x.Id == i.SkuDetail.Id)) && stock != 0)
            {
                stock = stock - this.BillGridModelItems.BillItem.Where(i => i.Id == this.Result.Id
                        && i.RowSeQ != this.Result.RowSeQ && this.Result.SkuDetail.GroupedSkuList.Any(x => x.Id == i.SkuDetail.Id))?.Sum(bg =>
                        this.SalesToClientBridge.CartSegment.IsBillEdit && bg.IsAutoLoadItemForEdit ? bg.SkuDetail?.StockQuantity ?? 0 :
                        bg.Quantity
                        ) ?? 0;
            }

            return stock;
        }

        /// <summary>
        /// LiveStockAction On Final
        /// </summary>
        /// <param name="operationResult">The operation Result</param>
        private void OnFinally(OperationResult<bool> operationResult)
        {
            Log.Info($"OnFinally first line starts", MethodBase.GetCurrentMethod());
            try
            {
                Log.Info($"OnFinally contract - 1", MethodBase.GetCurrentMethod());
                // Focus goes to the current view unless a no-dialog customization ran in a
                // non-touch view, or with the option to focus search for all operations off. In
                // that case, with lines in the grid, focus returns to the grid row at
                // SelectedItemIndex. An empty grid always focuses the current view. For example,
                // an edit through a dialog focuses the view.
                if (!(this.nonViewModelCustomization && (!this.SalesToClientBridge.IsTouchView || !ConfigFileResolver.ConfigInfo.FocusSearchAvailableForAllOperations))
                    || this.BillGridModelItems?.BillItem != null && this.BillGridModelItems?.BillItem.Count == 0)
                {
                    Log.Info($"OnFinally contract - 2", MethodBase.GetCurrentMethod());
                    this.SalesToClientBridge.CurrentViewOnFocus(this.BillGridModelItems?.IsDirectBillGridUpdate ?? false);
                    Log.Info($"OnFinally contract - 3", MethodBase.GetCurrentMethod());
                }
                else if (this.BillGridModelItems?.BillItem != null && this.BillGridModelItems?.BillItem.Count > 0)
                {
                    Log.Info($"OnFinally contract - 4", MethodBase.GetCurrentMethod());
                    this.SalesToClientBridge.CurrentViewBillGridFocus(false, this.SelectedItemIndex);
                    Log.Info($"OnFinally contract - 5", MethodBase.GetCurrentMethod());
                }

                //set the running status as false
                this.OnCompleteCustomizationRunning();
                // All three running flags end here, whatever path led to this point.
                this.isLineItemCustomizationRunning = false;
                Log.Info($"OnFinally contract - 6", MethodBase.GetCurrentMethod());
                //the pending product is pushed only after the result is updated in the bill grid
                if (operationResult.Result && this.ToAddProduct != null)
                {
                    // A false result leaves ToAddProduct set. On success it is sent once and then
                    // cleared.
                    var toPush = this.ToAddProduct.ToModel() as Product;
                    this.BillGridToSalesBridge.SetAndTriggerAutoProductFlow(new List<Product> { toPush });
                    this.ToAddProduct = null;
                }
            }
            catch (Exception exception)
            {
                //set the running status as false
                this.OnCompleteCustomizationRunning();
                this.isLineItemCustomizationRunning = false;
                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.Unknown);
                this.SalesToClientBridge.PostClientException(internalException);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }

            Log.Info($"OnFinally last line ends", MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// LiveStockAction OnComplete
        /// </summary>
        /// <param name="operationResult">The operation Result</param>
        private async void GetResult(OperationResult<bool> operationResult)
        {
            Log.Info($"GetResult first line starts", MethodBase.GetCurrentMethod());
            try
            {
                Log.Info($"GetResult Contract - 1", MethodBase.GetCurrentMethod());
                // A failed stock check posts the error under the insufficient-stock title and
                // writes LiveClone back, undoing the edit on the grid.
                if (operationResult.HasError)
                {
                    Log.Info($"GetResult Contract - 2", MethodBase.GetCurrentMethod());
                    this.SalesToClientBridge.PostClientException(operationResult.InternalException, Resources.Insufficient_Stock);
                    DontSetNextItemFocus = true;
                    Log.Info($"GetResult Contract - 3", MethodBase.GetCurrentMethod());
                    this.BillGridModelItems.Update(this.LiveClone);
                    Log.Info($"GetResult Contract - 4", MethodBase.GetCurrentMethod());
                    Log.Info($"GetResult Contract - 5", MethodBase.GetCurrentMethod());
                }
                else if (operationResult.Result)
                {
                    Log.Info($"GetResult Contract - 6", MethodBase.GetCurrentMethod());
                    // Writes the edited product to the grid. A false result with no error writes
                    // nothing.
                    this.BillGridModelItems.Update(this.Result);

                    Log.Info($"GetResult Contract - 7", MethodBase.GetCurrentMethod());
                }
                Log.Info($"GetResult Contract - 8", MethodBase.GetCurrentMethod());
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.Unknown);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.SalesToClientBridge.PostClientException(internalException);
            }
            finally
            {
                Log.Info($"GetResult Contract - 9", MethodBase.GetCurrentMethod());
                // OnFinally runs in every case, including exceptions, so focus and the running
                // flags are always restored.
                this.OnFinally(operationResult);
                Log.Info($"GetResult Contract - 10", MethodBase.GetCurrentMethod());
            }

            Log.Info($"GetResult last line ends", MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// LiveStockAction OnComplete
        /// </summary>
        /// <param name="operationResult">The operation Result</param>
        private async void DeleteResult(OperationResult<bool> operationResult)
        {
            // The grid selection is set to LiveClone first, so SelectedBillItem reads the line as
            // it was before editing for the serial release, Remove and the delete audit.
            this.BillGridModelItems.SelectedBillItem = this.LiveClone;
            Log.Info($"DeleteResult first line", MethodBase.GetCurrentMethod());
            try
            {
                Log.Info($"DeleteResult contract - 1", MethodBase.GetCurrentMethod());
                if (!operationResult.HasError && operationResult.Result)
                {
                    Log.Info($"DeleteResult contract - 2", MethodBase.GetCurrentMethod());

                    // A serialized line frees its serial by committing it with Used set to false,
                    // so GetSerialNumberDetails can offer it again.
                    if (this.SelectedBillItem.ProductType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "SERIALIZED")
                    {
                        SerialNumberDetail serial = this.SelectedBillItem.SerialNumber.ToModel();
                        if (serial != null)
                        {
                            Log.Info($"DeleteResult contract - 3", MethodBase.GetCurrentMethod());
                            serial.Used = false;
                            var result = await new SerialItemRepositryAccess().CommitSerialNumberDataAsync(serial, this.SalesToClientBridge.GetSyncEngine() as SyncEngine.Helpers.SyncEngine, CancellationToken.None);
                        }
                    }


                    Log.Info($"DeleteResult contract - 4", MethodBase.GetCurrentMethod());
                    List<Product> list = new List<Product>();
                    list.Add(this.SelectedBillItem);
                    // The line is removed from the grid before the delete audit is posted with it.
                    this.BillGridModelItems.Remove();
                    this.SalesToClientBridge.POSTAuditClient(AuditType.Delete, list, CancellationToken.None);
                    list = null;
                    Log.Info($"DeleteResult contract - 5", MethodBase.GetCurrentMethod());
                }
                else if (operationResult.HasError || !operationResult.Result)
                {
                    Log.Info($"DeleteResult contract - 6", MethodBase.GetCurrentMethod());
                    this.SalesToClientBridge.PostClientException(operationResult.InternalException);
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, exceptionErrorCode: ErrorCode.Unknown);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                this.SalesToClientBridge.PostClientException(internalException);
            }
            finally
            {
                Log.Info($"DeleteResult contract - 7", MethodBase.GetCurrentMethod());
                this.OnFinally(operationResult);
            }

            // Runs after OnFinally: the selection is cleared and the current view is focused
            // again.
            this.BillGridModelItems.SelectedBillItem = null;
            this.SalesToClientBridge.CurrentViewOnFocus();
            Log.Info($"DeleteResult last line ends", MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Serials that match the line's batch location and price and are not used. Outside credit
        /// notes a serial counts when IsAvailable is null or true; in credit notes, when it is null
        /// or false. With no batch on the line the list is empty.
        /// </summary>
        private List<SerialNumberDetail> GetSerialNumberDetails(Product product)
        {
            List<SerialNumberDetail> serialnumberdetails = new List<SerialNumberDetail>();
            var skuDetail = product.SkuDetail;

            if (skuDetail != null)
            {
                foreach (SerialNumberDetail item in product.SerialNumberDetailsInternal)
                {
                    if (item.LocationId == skuDetail?.LocationId && item.Price == skuDetail?.Price && !item.Used && (SalesToClientBridge.CartSegment.CartType != CartType.CreditNote ? (!item.IsAvailable.HasValue || item.IsAvailable.Value) : false))
                    {
                        serialnumberdetails.Add(item);
                    }
                    else if (item.LocationId == skuDetail?.LocationId && item.Price == skuDetail?.Price && !item.Used && (SalesToClientBridge.CartSegment.CartType == CartType.CreditNote && (!item.IsAvailable.HasValue || !item.IsAvailable.Value)))
                    {
                        serialnumberdetails.Add(item);
                    }
                }
            }

            return serialnumberdetails;
        }

        /// <summary>
        /// Keeps only rows whose Code is the cart customer's Id; that customer was required by
        /// ValidateEmptyCustomerAndItem before the query ran. No matching rows shows an alert
        /// instead of the window.
        /// </summary>
        private async void DisplayRateHistory(OperationResult<List<SaleHistory>> operationResult)
        {
            Customer customer = (Customer)this.SalesToClientBridge.CartSegment.Customer;
            if (!this.CheckEmptyRateHistory(operationResult))
                return;


            if (operationResult != null && !operationResult.HasError)
            {
                if (operationResult.Result != null)
                {
                    operationResult.Result = operationResult.Result.ToList();
                    this.SaleHistoryViewModel.SaleHistoryList = this.SaleHistoryViewModel.GetSalesHistory(operationResult.Result);
                    this.SaleHistoryViewModel.SaleHistoryList = this.SaleHistoryViewModel.SaleHistoryList.Where(i => i.Code == customer.Id).ToList();
                    this.SaleHistoryViewModel.TotalCount = this.SaleHistoryViewModel.SaleHistoryList.Count;
                    if (this.SaleHistoryViewModel.SaleHistoryList.Count == 0)
                    {
                        AlertHelper.AlertSaleHistoryNotAvailableForCustomerMessage();
                        return;
                    }

                    await this.SaleHistoryDisplay(false);
                }
            }
            else
            {
                if (operationResult != null && operationResult.InternalException != null)
                {
                    ShowWindowHelper.ShowError(operationResult.InternalException.InnerException);
                }
            }
        }

        /// <summary>
        /// Callbacks passed to each edit view model through GetContent, so a dialog can switch the
        /// grid's rate-history display and open history for the grid's selected line.
        /// </summary>
        private void SetRateHistoryVisibilityToTrue()
        {
            this.BillGridModelItems.SetRateHistoryVisibilityToTrue();
        }

        private void SetRateHistoryVisibilityToFalse()
        {
            this.BillGridModelItems.SetRateHistoryVisibilityToFalse();
        }

        private void ShowSaleHistoryInfo()
        {
            this.BillGridModelItems.SaleHistoryInfo(this.BillGridModelItems.SelectedBillItem);
        }

        /// <summary>
        /// Gets the view model that edits a customization built by the extension, handing it the
        /// grid's single-item tax, password, footer and rate-history callbacks. Null when the
        /// extension is missing, is not a WPF bill-grid extension, or has no dialog for the item.
        /// </summary>
        public ViewModelBase<BillGridCustomizationBase> GetContent(BillGridCustomizationBase item, ExtensionViewModel extension)
        {
            return (extension?.Model as IBillGridCustomizationWPFExtension)?.GetEditViewModel(item, product => this.BillGridModelItems.CalculateTaxForSingleItem(product),
                this.SalesToClientBridge.PerformPasswordAuthentication, this.SetRateHistoryVisibilityToTrue, this.SetRateHistoryVisibilityToFalse, this.ShowSaleHistoryInfo);
        }


        /// <summary>
        /// Keeps only rows whose ItemId, parsed as Int64 with the invariant culture, equals the
        /// grid line's Id, then opens the window in all-customer mode.
        /// </summary>
        private async void DisplayAllCustomerRateHistory(OperationResult<List<SaleHistory>> operationResult)
        {
            if (!this.CheckEmptyRateHistory(operationResult))
                return;

            if (operationResult != null && !operationResult.HasError)
            {
                if (!operationResult.Result.IsNullOrEmpty())
                {
                    operationResult.Result = operationResult.Result.Where(i => Convert.ToInt64(i.ItemId, CultureInfo.InvariantCulture) == this.SelectedBillItem.Id).ToList();
                    this.SaleHistoryViewModel.SaleHistoryList = this.SaleHistoryViewModel.GetAllCustomerSalesHistory(operationResult.Result);
                    this.SaleHistoryViewModel.SetVirtualKeyBoardProperties();
                    this.SaleHistoryViewModel.TotalCount = this.SaleHistoryViewModel.SaleHistoryList.Count;
                    await this.SaleHistoryDisplay(true);
                }
            }
            else
            {
                if (operationResult.InternalException != null)
                {
                    ShowWindowHelper.ShowError(operationResult.InternalException.InnerException);
                }
            }
        }

        /// <summary>
        /// Opens the history window. In all-customer mode only rows with TransactionType "SA" are
        /// shown; otherwise the customer's name and address fill the search area. Rows are ordered
        /// by invoice date, newest first, then by invoice number.
        /// </summary>
        private async Task SaleHistoryDisplay(bool allCustomer = false)
        {
            this.SaleHistoryViewModel.SaleHistoryListView = this.SaleHistoryViewModel.SaleHistoryList;
            if (allCustomer)
            {
                this.SaleHistoryViewModel.SaleHistoryListView = this.SaleHistoryViewModel.SaleHistoryListView.Where(i => i.TransactionType == "SA").ToList();
            }
            else
            {
                Customer customer = (Customer)this.SalesToClientBridge.CartSegment.Customer;
                this.SaleHistoryViewModel.CustomerNameInSearchText = customer?.Name;
                // Without a cart customer, the customer-specific window is not opened at all.
                if (customer == null)
                {
                    return;
                }
                // Joins the two address lines with a comma only when both are present. For
                // example, "A" and "B" give "A,  B", while "A" and an empty second line give "A".
                this.SaleHistoryViewModel.CustomerAddressInSearchText = (customer?.Address1 ?? string.Empty) + (!(!string.IsNullOrEmpty(customer.Address1) && !string.IsNullOrEmpty(customer.Address2)) ? string.Empty : ",  ") + customer.Address2;
                this.SaleHistoryViewModel.CustomerSearchText = customer?.Name;
                this.SaleHistoryViewModel.CustomerNameVisibility = Visibility.Collapsed;
                this.SaleHistoryViewModel.CustomerPlaceVisibility = Visibility.Collapsed;
                this.SaleHistoryViewModel.AddCustomerVisibility = Visibility.Collapsed;
                this.SaleHistoryViewModel.RemoveCustomerVisibility = Visibility.Visible;
                this.SaleHistoryViewModel.RemoveButtonVisibility = System.Windows.Visibility.Hidden;
                this.SaleHistoryViewModel.WaterMarkText = string.Empty;
                if (customer != null)
                {
                    this.SaleHistoryViewModel.TagItems?.Add(Resources.CustomerAt);
                }
            }

            this.SaleHistoryViewModel.SaleHistoryListView = this.SaleHistoryViewModel.SaleHistoryListView.OrderByDescending(i => i.InvoiceDate).ThenByDescending(j => j.InvoiceNo).ToList();
            SaleHistoryView saleHistoryView = new SaleHistoryView(this.SaleHistoryViewModel);
            ShowWindowHelper.ShowDialog(Resources.Item_Rate_History, saleHistoryView, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, false, false);
        }

        /// <summary>
        /// Filters the rows to the cart customer and keeps the four newest in SaleHistoryListView
        /// for the edit dialog. With no customer, nothing is stored.
        /// </summary>
        private async Task LineItemEditDisplayRateHistory(OperationResult<List<SaleHistory>> operationResult)
        {
            Log.Info($"Inside LineItemEditDisplayRateHistory", MethodBase.GetCurrentMethod());
            Customer customer = (Customer)this.SalesToClientBridge.CartSegment.Customer;
            if (customer == null)
            {
                return;
            }

            if (operationResult != null && !operationResult.HasError && operationResult.Result != null)
            {
                operationResult.Result = operationResult.Result.ToList();
                this.SaleHistoryViewModel.SaleHistoryList = this.SaleHistoryViewModel.GetSalesHistory(operationResult.Result);
                this.SaleHistoryViewModel.SaleHistoryList = this.SaleHistoryViewModel.SaleHistoryList.Where(i => i.Code == customer.Id).ToList();
                this.SaleHistoryViewModel.SaleHistoryListView = this.SaleHistoryViewModel.SaleHistoryList.OrderByDescending(i => i.InvoiceDate).ThenByDescending(j => j.InvoiceNo).ToList();
                this.SaleHistoryViewModel.SaleHistoryListView = this.SaleHistoryViewModel.SaleHistoryListView.Take(4).ToList();
            }
        }

    }
}
