/*
 * Backs a batch (SKU) picker dialog for one product. SetSkuDetailsView turns the product's
 * SkuDetail records into SkuDetailGroupView rows, either one row per SKU or one row per group of
 * matching layout fields. It drops zero-stock rows unless stock checks are relaxed, and it sizes
 * the grid from the screen. Search text narrows the rows by SKU number or manufacturer batch. When
 * batch selection is visible, checking a row assigns part of the bill item's quantity to it,
 * capped by its stock, and unchecking releases that part; OK is enabled once anything is assigned.
 * The window commands then call the inherited Validate, gated by CanValidate.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public class SkuViewModel : OkCancelViewModel<SalesLibViewModel>
    {
        private Visibility showExpiryInBatchLOV = Visibility.Collapsed;

        private Visibility customModifierKeyContentVisiblity = Visibility.Collapsed;

        private SkuDetail selectedSkuItem;
        private ICommand skuClickCommand, checkCommand;

        private List<SkuDetailGroupView> skuDetailGroupViews;

        private IEnumerable<SkuDetailGroupView> skuDetailBindingDetails;

        private SkuDetailGroupView selectedSkuDetailView;

        private Visibility showSearchForSku;

        private string skuSearchText;

        private double batchViewHeight;
        private double batchViewWidth;
        private double searchTextBoxWidth;

        private double batchViewMinHeight;

        private Visibility showSkuSearchEmptyText = Visibility.Collapsed;
        private Visibility skuDetailsVisibility = Visibility.Collapsed;
        private Visibility manufactuerBatchVisibility = Visibility.Collapsed;
        private Visibility webReporterVisibility = Visibility.Collapsed;
        private Visibility expireDateVisibility = Visibility.Collapsed;
        private Visibility hasVirtualKeypad = Visibility.Collapsed;
        private Visibility batchLockIconVisibility = Visibility.Collapsed;
        private Visibility batchLockToastMessage = Visibility.Collapsed;
        private Visibility batchSelectionVisibility = Visibility.Collapsed;
        private Visibility batchNameVisibility = Visibility.Collapsed;
        
        private double selectedQuantity = 0;
        private BitmapImage batchItemImage;
        private ICommand oKCommmand, enterClickCommand, skuEnterCommand, tabCheckCommand;
        private bool okButtonEnabled;
        private string batchSelectionToastMessage;
        private ICommand uncheckCommand;
        private Visibility showAlertToastMsg = Visibility.Collapsed;

        /// <summary>
        /// Every visibility flag is read from the settings only here, so a settings change after
        /// the dialog is built does not reach these bindings. For example, when
        /// ShowManufacterBatchInSku is on, SkuDetails is collapsed, ManufactuerBatch and
        /// WebReporter are visible, and ShowExpiryInBatchLOV is collapsed whatever the vertical
        /// says.
        /// </summary>
        public SkuViewModel(SalesLibViewModel model) : base(model)
        {
            Content = model;
            ShowExpiryInBatchLOV = AppSettings.WebReporter.AppType.ShowManufacterBatchInSku == false && AppSettings.WebReporter.CurrentVertical.ShowExpiryInBatchLOV ? Visibility.Visible:Visibility.Collapsed;
            // With the Ctrl+Enter option on, the key binding needs Control; otherwise no modifier
            // is needed. The next line shows the matching label only in the Control case.
            CustomModifierKeys = AppSettings.WebReporter.ConfigurationFactory.BatchLOVUsingCTRLENTERKey ? ModifierKeys.Control : ModifierKeys.None;
            CustomModifierKeyContentVisiblity = (AppSettings.WebReporter.ConfigurationFactory.BatchLOVUsingCTRLENTERKey) ? Visibility.Visible : Visibility.Collapsed;            
            SkuDetailsVisibility = AppSettings.WebReporter.AppType.ShowManufacterBatchInSku ? Visibility.Collapsed : Visibility.Visible;
            WebReporterVisibility = AppSettings.WebReporter.AppType.ShowManufacterBatchInSku || AppSettings.WebReporter.GetConfigBoolValues("DISPS") ? Visibility.Visible : Visibility.Collapsed;
            ManufactuerBatchVisibility = AppSettings.WebReporter.AppType.ShowManufacterBatchInSku ? Visibility.Visible : Visibility.Collapsed;
            ExpireDateVisibility = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.CurrentVertical.ShowExpiryInBatchLOV ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Product must be set before this runs. Either URL being non-null is enough to load the
        /// image; with neither, the image is cleared so the previous product's picture does not
        /// remain.
        /// </summary>
        public void AssignBatchItemImage()
        {
            if (Product?.ImageUrl!= null || Product?.ImageLocalUrl != null)
            {
                BatchItemImage = DataAccess.Helpers.ImageSourcHelper.GetBitmapImage(Product, this.Content?.Model.SyncEngine);
            }
            else
            {
                BatchItemImage = null;
            }
        }

        public bool OkButtonEnabled
        {
            get
            {
                return okButtonEnabled;
            }
            set
            {
                okButtonEnabled = value;
                OnPropertyChanged("OkButtonEnabled");
            }
        }

        public double BatchViewHeight
        {
            get
            {
                return batchViewHeight;
            }
            set
            {
                batchViewHeight = value;
                OnPropertyChanged("BatchViewHeight");
            }
        }

        public double SearchTextboxWidth
        {
            get
            {
                return searchTextBoxWidth;
            }
            set
            {
                searchTextBoxWidth = value;
                OnPropertyChanged("SearchTextboxWidth");
            }
        }

        public double SelectedQuantity
        {
            get
            {
                return selectedQuantity;
            }
            set
            {
                selectedQuantity = value;
                OnPropertyChanged("SelectedQuantity");
            }
        }

        public Visibility BatchLockToastMessage {
            get
            {
                return batchLockToastMessage;
            }
            set
            {
                batchLockToastMessage = value;
                OnPropertyChanged("BatchLockToastMessage");
            }
        }

        public double BatchViewWidth
        {
            get
            {
                return batchViewWidth;
            }
            set
            {
                batchViewWidth = value;
                OnPropertyChanged("BatchViewWidth");
            }
        }

        public double BatchViewMinHeight {
            get
            {
                return batchViewMinHeight;
            }
            set
            {
                batchViewMinHeight = value;
                OnPropertyChanged("BatchViewMinHeight");
            }
        }

        public Visibility BatchLockIconVisibility {
            get
            {
                return batchLockIconVisibility;
            }
            set
            {
                batchLockIconVisibility = value;
                OnPropertyChanged("BatchLockIconVisibility");
            }
        }

        /// <summary>
        /// Upper bound for the batch allocation: Checkvalidation reverts a check once the checked
        /// rows already add up to this value. It raises no change notification.
        /// </summary>
        public double Quantity { get; set; }

        public Visibility HasVirtualKeypad
        {
            get
            {
                return hasVirtualKeypad;
            }
            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged("HasVirtualKeypad");
            }
        }

        public Visibility ShowExpiryInBatchLOV
        {
            get { return showExpiryInBatchLOV; }
            set
            {
                showExpiryInBatchLOV = value;
                OnPropertyChanged("ShowExpiryInBatchLOV");
            }
        }

        public Visibility ShowAlertToastMsg
        {
            get
            {
                return showAlertToastMsg;
            }
            set
            {
                showAlertToastMsg = value;
                OnPropertyChanged("ShowAlertToastMsg");
            }
        }

        public string BatchSelectionToastMessage
        {
            get
            {
                return batchSelectionToastMessage;
            }
            set
            {
                batchSelectionToastMessage = value;
                OnPropertyChanged("BatchSelectionToastMessage");
            }
        }

        public string ExpiryFormat { get; set; }

        public ModifierKeys CustomModifierKeys { get; set; }

        public Visibility CustomModifierKeyContentVisiblity
        {
            get { return customModifierKeyContentVisiblity; }
            set
            {
                customModifierKeyContentVisiblity = value;
                OnPropertyChanged("CustomModifierKeyContentVisiblity");
            }
        }

        /// <summary>
        /// The click and Enter commands both pass CanValidate as their predicate, so they are
        /// disabled while nothing is assigned in selection mode or the selected SKU is locked for
        /// billing. Every command is created on first use and then reused.
        /// </summary>
        public ICommand SkuClickCommand => skuClickCommand ?? (skuClickCommand = new RelayCommand<Window>(Validates,CanValidate));

        public ICommand SkuEnterCommand => skuEnterCommand ?? (skuEnterCommand = new RelayCommand<Window>(ValidateEnter, CanValidate));

        public ICommand CheckCommand => checkCommand ?? (checkCommand = new RelayCommand<SkuDetailGroupView>(Checkvalidation));

        public ICommand UnCheckCommand => uncheckCommand ?? (uncheckCommand = new RelayCommand<SkuDetailGroupView>(UnCheckvalidation));

        /// <summary>
        /// OkCommand and EnterClickCommand are built without the CanValidate predicate that the two
        /// commands above receive.
        /// </summary>
        public ICommand OkCommand => oKCommmand ?? (oKCommmand = new RelayCommand<Window>(OKValidation));

        public ICommand EnterClickCommand => enterClickCommand ?? (enterClickCommand = new RelayCommand<Window>(ValidateEnter));

        public ICommand TabCheckCommand => tabCheckCommand ?? (tabCheckCommand = new RelayCommand(TabContentCheck));

        public BitmapImage BatchItemImage
        {
            get
            {
                return batchItemImage;
            }
            set
            {
                batchItemImage = value;
                OnPropertyChanged("BatchItemImage");
            }
        }

        public Visibility ShowSkuSearchEmptyText
        {
            get { return showSkuSearchEmptyText; }
            set
            {
                showSkuSearchEmptyText = value;
                OnPropertyChanged("ShowSkuSearchEmptyText");
            }
        }

        public Visibility ShowSearchForSku
        {
            get { return showSearchForSku; }
            set
            {
                showSearchForSku = value;
                OnPropertyChanged("ShowSearchForSku");
            }
        }

        public object ContentView { get; set; }

        /// <summary>
        /// The setter raises no change notification. Toastmsg reads this value to decide whether
        /// the locked-batch toast blocks validation.
        /// </summary>
        public SkuDetail SelectedSkuItem
        {
            get { return selectedSkuItem; }
            set { selectedSkuItem = value; }
        }

        /// <summary>
        /// Matching is a case-insensitive substring test made by uppercasing both sides, so "ab1"
        /// matches the SKU "XAB12". The filtered result is a deferred LINQ query over
        /// SkuDetailGroupViews, so each Count or Sum on it runs the filter again.
        /// </summary>
        public string SkuSearchText
        {
            get { return skuSearchText; }
            set
            {
                skuSearchText = value;

                SkuDetailBindingDetails = !string.IsNullOrEmpty(value)
                    ? SkuDetailGroupViews.Where(i => i.SkuNo.ToUpper().Contains(value.ToUpper()) || i.ManufacturerBatch.ToUpper().Contains(value.ToUpper()))
                    : SkuDetailGroupViews;

                // When nothing matches, SelectedSkuItem is cleared so a hidden row cannot trigger
                // the lock toast. The empty text is shown, and the minimum height goes back to the
                // same 216 (built-in keyboard) or 378 used by GetGroupedSkuDetails.
                if (SkuDetailBindingDetails != null && SkuDetailBindingDetails.Count() > 0)
                {
                    ShowSkuSearchEmptyText = Visibility.Collapsed;
                }
                else
                {
                    SelectedSkuItem = null;
                    ShowSkuSearchEmptyText = Visibility.Visible;
                    BatchViewMinHeight = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? 216 : 378;
                }
            }
        }

        public Visibility SkuDetailsVisibility
        {
            get
            {
                return skuDetailsVisibility;
            }
            set
            {
                skuDetailsVisibility = value;
                OnPropertyChanged("SkuDetailsVisibility");
            }
        }

        public Visibility BatchSelectionVisibility {
            get
            {
                return batchSelectionVisibility;
            }
            set
            {
                batchSelectionVisibility = value;
                OnPropertyChanged("BatchSelectionVisibility");
            }
        }

        public Visibility BatchNameVisibility
        {
            get
            {
                return batchNameVisibility;
            }
            set
            {
                batchNameVisibility = value;
                OnPropertyChanged("BatchNameVisibility");
            }
        }

        public Visibility ManufactuerBatchVisibility
        {
            get { return manufactuerBatchVisibility; }
            set
            {
                manufactuerBatchVisibility = value;
                OnPropertyChanged("ManufactuerBatchVisibility");
            }
        }

        public Visibility WebReporterVisibility
        {
            get { return webReporterVisibility; }
            set
            {
                webReporterVisibility = value;
                OnPropertyChanged("WebReporterVisibility");
            }
        }

        public Visibility ExpireDateVisibility
        {
            get { return expireDateVisibility; }
            set
            {
                expireDateVisibility = value;
                OnPropertyChanged("ExpireDateVisibility");
            }
        }

        public IEnumerable<SkuDetailGroupView> SkuDetailBindingDetails
        {
            get
            {
                return skuDetailBindingDetails;
            }
            set
            {
                skuDetailBindingDetails = value;
                OnPropertyChanged("SkuDetailBindingDetails");
            }
        }

        /// <summary>
        /// Assigning a new source list also replaces the displayed rows with the whole list, so any
        /// earlier search filter no longer applies to what is shown.
        /// </summary>
        public List<SkuDetailGroupView> SkuDetailGroupViews
        {
            get { return skuDetailGroupViews; }
            set
            {
                skuDetailGroupViews = value;
                SkuDetailBindingDetails = value;
            }
        }

        public Product Product { get; set; }

        /// <summary>
        /// Choosing a row makes its first SkuDetail the SelectedSkuItem. In grouped mode that is
        /// the single representative built in GetGroupedSkuDetails. A null row or a row with no
        /// details leaves the previous SelectedSkuItem in place.
        /// </summary>
        public SkuDetailGroupView SelectedSkuDetailView
        {
            get { return selectedSkuDetailView; }
            set
            {
                selectedSkuDetailView = value;

                if (value != null && value.SkuDetailList != null && value.SkuDetailList.Count() > 0)
                {
                    SelectedSkuItem = value.SkuDetailList?.FirstOrDefault();
                }
                OnPropertyChanged("SelectedSkuDetailView");
            }
        }

        /// <summary>
        /// Keyboard path for toggling the highlighted row's checkbox; it does nothing outside batch
        /// selection mode or without a highlighted row. The row is found by SkuNo, so the first row
        /// with that number is toggled. The new checked state then decides whether the quantity is
        /// assigned or released.
        /// </summary>
        private void TabContentCheck()
        {
            if (SelectedSkuDetailView!=null &&  BatchSelectionVisibility == Visibility.Visible) {
                // Copying the rows into a new collection and assigning it back raises a
                // SkuDetailBindingDetails change so the grid rebinds. It also turns a pending
                // search query into a fixed list before Checkvalidation sums over it.
                var skuDetailGroupViewList = new ObservableCollection<SkuDetailGroupView>(SkuDetailBindingDetails);

                skuDetailGroupViewList.FirstOrDefault(i => i.SkuNo == selectedSkuDetailView.SkuNo).IsChecked = !skuDetailGroupViewList.FirstOrDefault(i => i.SkuNo == selectedSkuDetailView.SkuNo).IsChecked;
                SkuDetailBindingDetails = skuDetailGroupViewList;

                if (skuDetailGroupViewList.FirstOrDefault(i => i.SkuNo == selectedSkuDetailView.SkuNo).IsChecked)
                {
                    Checkvalidation(SelectedSkuDetailView);
                }
                else
                {
                    UnCheckvalidation(SelectedSkuDetailView);
                }

                (ContentView as SkuView).SetFirstFocusOnGrid((ContentView as SkuView).SkuViewGrid.SelectedIndex);
            }
        }

        /// <summary>
        /// Returns false in selection mode while OK is disabled, that is, while nothing is
        /// assigned. Otherwise it hides the lock toast and leaves the decision to Toastmsg, so
        /// evaluating this predicate can also change toast visibility.
        /// </summary>
        protected override bool CanValidate(Window w)
        {

            if (!OkButtonEnabled && BatchSelectionVisibility == Visibility.Visible)
            {
                return false;
            }
            else
            {
                BatchLockToastMessage = Visibility.Collapsed;
                return Toastmsg();
                
            }
        }

        /// <summary>
        /// Only a selected SKU whose AllowBatchForBilling is 1 blocks validation and shows the lock
        /// toast. With no selected SKU the lifted comparison is false, so the result is true.
        /// </summary>
        private bool Toastmsg() {
            
            if (SelectedSkuItem?.AllowBatchForBilling == 1)
            {
                BatchLockToastMessage = Visibility.Visible;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Entry point for filling the dialog. The helper prepares the raw details, and assigning
        /// SkuDetailGroupViews also resets the displayed rows and every size computed in
        /// GetGroupedSkuDetails.
        /// </summary>
        public void SetSkuDetailsView(Product product, List<SkuDetail> skuDetails, List<LayoutField> layoutFields)
        {
            var skuDetailsList = DataAccess.Helpers.GroupingHelper.GetSkuBasedOnConfiguration(skuDetails);
            SkuDetailGroupViews = GetGroupedSkuDetails(product, skuDetailsList, layoutFields);
        }
        /// <summary>
        /// Assigns quantity to a newly checked row. If the checked rows already cover Quantity, the
        /// check is reverted with the discrepancy warning. Otherwise the row receives the rest of
        /// the bill item's quantity, capped by the row's stock unless negative stock applies.
        /// Example: bill quantity 10, 6 already assigned, row stock 3, negative stock off gives 3
        /// to the row and a total of 9.
        /// </summary>
        private void Checkvalidation(SkuDetailGroupView skuDetailGroupView)
        {
            ShowAlertToastMsg=Visibility.Collapsed;

            double mappingQuantity = 0;

            // The sum includes the row just checked, using whatever SelectedQty it still holds;
            // UnCheckvalidation sets that to 0 when a row is released.
            SelectedQuantity = SkuDetailBindingDetails.Where(i => i.IsChecked == true).Sum(i => i.SelectedQty);

            if (SelectedQuantity >= Quantity)
            {

                BatchSelectionToastMessage = Core.Properties.Resources.DiscrepancyToastWarning;
                PerformRevertCheck(skuDetailGroupView);
            }
            else
            {
                var totalQuantityDiff = Content.BillGridCustomizationViewModel.SelectedBillItem.Quantity - SelectedQuantity;

                // True only when the product allows negative stock and ThirdPartyLoginAccess is
                // off. In the example above the row would then receive the full 4 even though its
                // stock is 3.
                var quantityOrStock = (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && Product.AllowNegativeStock);

                if (skuDetailGroupView.StockQuantity < totalQuantityDiff)
                {
                    // Only rows with zero or negative stock are refused outright; a row with some
                    // stock that is below the remaining quantity gets capped at its stock instead.
                    if(!quantityOrStock && skuDetailGroupView.StockQuantity <= 0)
                    {
                        BatchSelectionToastMessage = "The batch with zero stock cannot be selected.";
                        PerformRevertCheck(skuDetailGroupView);
                        return;
                    }
                    mappingQuantity = quantityOrStock ? totalQuantityDiff : skuDetailGroupView.StockQuantity;
                }
                else
                {
                    mappingQuantity = totalQuantityDiff;
                }

                // First needs the row to be present in the current, possibly search-filtered,
                // rows.
                SkuDetailBindingDetails.Where(i => i.SkuNo == skuDetailGroupView.SkuNo).First().SelectedQty = mappingQuantity;

                SelectedQuantity = SkuDetailBindingDetails.Where(i => i.IsChecked == true).Sum(i => i.SelectedQty);

                // OK is enabled only while the checked rows carry a positive total.
                OkButtonEnabled = (SelectedQuantity > 0);
            }
        }

        /// <summary>
        /// Unchecks the matching row inside a fresh collection and assigns that collection back, so
        /// the grid shows the checkbox cleared. It then recounts the total and shows the alert
        /// toast carrying the message the caller set. If the row is not in the current rows, only
        /// the recount and the toast happen.
        /// </summary>
        private void PerformRevertCheck(SkuDetailGroupView skuDetailGroupView)
        {
            var skuDetailGroupViewList = new ObservableCollection<SkuDetailGroupView>(SkuDetailBindingDetails);

            if (skuDetailGroupViewList.FirstOrDefault(i => i.SkuNo == skuDetailGroupView.SkuNo) != null)
            {
                skuDetailGroupViewList.FirstOrDefault(i => i.SkuNo == skuDetailGroupView.SkuNo).IsChecked = false;

            }
            SkuDetailBindingDetails = skuDetailGroupViewList;

            SelectedQuantity = SkuDetailBindingDetails.Where(i => i.IsChecked == true).Sum(i => i.SelectedQty);
            ShowAlertToastMsg = Visibility.Visible;
        }

        /// <summary>
        /// Releases the row's assignment by setting its SelectedQty to 0. Recounting afterwards can
        /// disable OK when no assigned quantity remains.
        /// </summary>
        private void UnCheckvalidation(SkuDetailGroupView skuDetailGroupView)
        {
            SkuDetailBindingDetails.Where(i => i.SkuNo == skuDetailGroupView.SkuNo).First().SelectedQty = 0;

            SelectedQuantity = SkuDetailBindingDetails.Where(i => i.IsChecked == true).Sum(i => i.SelectedQty);

            OkButtonEnabled = (SelectedQuantity > 0);
 
        }

        /// <summary>
        /// In batch selection mode a click does nothing; selection mode only finishes through Enter
        /// or OK.
        /// </summary>
        private void Validates(Window window)
        {
            if (BatchSelectionVisibility == Visibility.Visible){ }
            else
                Validate(window);
        }
        /// <summary>
        /// In selection mode Enter finishes only when at least one row is checked; outside
        /// selection mode it always calls Validate.
        /// </summary>
        private void ValidateEnter(Window window)
        {
            if (BatchSelectionVisibility == Visibility.Visible && SkuDetailBindingDetails.Where(j => j.IsChecked == true).Count() <= 0){}
            else
                Validate(window);
        }

        /// <summary>
        /// Calls Validate with no condition of its own; the gating happens only through the
        /// commands that use CanValidate.
        /// </summary>
        private void OKValidation(Window window)
        {
            
            Validate(window);
      
        }

        /// <summary>
        /// Builds the rows, and as side effects sets the dialog's lock icon, search box, keypad
        /// visibility, heights and widths. The grid height keeps only whole 54-pixel rows.
        /// </summary>
        public List<SkuDetailGroupView> GetGroupedSkuDetails(Product product, IEnumerable<SkuDetail> skuDetailsList, List<LayoutField> layoutFields)
        {
           
            // True when the product is not serialized and at least one of these holds: a rental
            // return with zero-stock hiding off, a purchase return, an open item, negative stock
            // allowed, an ASSEMBLY preparation status, or the Service product type. When it is
            // true, zero-stock rows are kept.
            var restrictCheckWhile = Core.Helpers.StringHelper.ConvertUpper(product.ProductType.ToString()) != "SERIALIZED" && ((Content.CartSegment.CartType == Core.Domain.Models.CartType.RentalReturn && !AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockBatches)  || Content.CartSegment.CartType == Core.Domain.Models.CartType.PURCHASE_RETURN || product.IsOpenItem || product.AllowNegativeStock || (product.PreparationStatus == null ? null : Core.Helpers.StringHelper.ConvertUpper(product.PreparationStatus)) == "ASSEMBLY"|| product.ProductType =="Service");

            var skuDetailGroupViews = new List<SkuDetailGroupView>();

            // Without grouping, either by configuration or for Child and Parent preparation
            // statuses, each SkuDetail becomes its own row holding just itself.
            if (AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches || product.PreparationStatus == "Child" || product.PreparationStatus == "Parent")
            {
                // Service products show "NA" for stock. An AllowBatchForBilling of 0 hides the
                // row's lock icon and sets its opacity flag to 0; any other value shows the icon
                // and sets it to 1.
                var skuDetailGroup = skuDetailsList.Select(i => new SkuDetailGroupView
                {
                    SkuNo = i.SkuNo,
                    Mrp = i.Mrp,
                    ExpiresAt = i.ExpiresAt,
                    Price = i.Price,
                    SkuDetailList = new List<SkuDetail> { i },
                    StockQuantity = i.StockQuantity,
                    DisplayStock = product.ProductType == "Service" ? "NA": i.StockQuantity.ToString(),
                    ManufacturerBatch = i?.ManufacturerBatch ?? string.Empty,
                    BatchLockIconVisibility = i.AllowBatchForBilling == 0 ? Visibility.Collapsed : Visibility.Visible,
                    Allowopacity = i.AllowBatchForBilling == 0? 0 : 1,
                    MRPWithCurrency = DoubleHelper.RoundedStringWithCurrency(i.Mrp),
                    SellingPriceWithCurrency = DoubleHelper.RoundedStringWithCurrency(i.Price)
                });


                // On this path zero-stock rows are removed only when stock is not relaxed and
                // DontShowZeroStockBatches is set. The grouped path removes them whenever stock is
                // not relaxed.
                skuDetailGroupViews = !restrictCheckWhile ? (AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockBatches? skuDetailGroup?.Where(k => k.StockQuantity > 0).ToList() : skuDetailGroup?.ToList()): skuDetailGroup?.ToList();
                if (skuDetailGroupViews.Count > 0)
                {
                    // The dialog-level lock icon follows only the first row.
                    BatchLockIconVisibility = skuDetailGroupViews.FirstOrDefault().BatchLockIconVisibility;
                }
                
            }
            else
            {
                // Groups are keyed by a selector built from the layout fields. Each row takes SKU,
                // prices, expiry and batch from the group's first member, and its stock is the sum
                // over the whole group.
                var groupingFields = DataAccess.Helpers.GroupingHelper.GetGroupByFields(layoutFields);

                var skuDetailGroup = skuDetailsList.GroupBy(Core.Helpers.SelectorHelper.GetGroupBySelector<SkuDetail>(groupingFields).Compile()).Select(j => new SkuDetailGroupView
                {
                    SkuNo = j?.FirstOrDefault()?.SkuNo ?? string.Empty,
                    Mrp = j.FirstOrDefault().Mrp,
                    ExpiresAt = j.FirstOrDefault().ExpiresAt,
                    Price = j.FirstOrDefault().Price,
                    StockQuantity = j.Sum(l => l.StockQuantity),
                    DisplayStock = product.ProductType == "Service" ? "NA" : j.Sum(l => l.StockQuantity).ToString(),
                    SkuDetailList = j.ToList(),
                    ManufacturerBatch = j?.FirstOrDefault()?.ManufacturerBatch ?? string.Empty,
                    GroupedSkuList = j,
                    BatchLockIconVisibility = j.FirstOrDefault().AllowBatchForBilling == 0 ? Visibility.Collapsed : Visibility.Visible,
                    Allowopacity = j.FirstOrDefault().AllowBatchForBilling == 0 ? 0 : 1,
                    MRPWithCurrency = DoubleHelper.RoundedStringWithCurrency(j.FirstOrDefault().Mrp),
                    SellingPriceWithCurrency = DoubleHelper.RoundedStringWithCurrency(j.FirstOrDefault().Price)
                });


                skuDetailGroupViews = !restrictCheckWhile ? skuDetailGroup?.Where(k => k.StockQuantity > 0).ToList() : skuDetailGroup?.ToList();

                if (skuDetailGroupViews.Count > 0)
                {
                    BatchLockIconVisibility = skuDetailGroupViews.FirstOrDefault().BatchLockIconVisibility;
                }

                // Each group collapses to one representative: a ToModel copy of the first member
                // with positive stock, or of the first member when stock is relaxed. The copy gets
                // the group total and the group list. The filter above kept only groups whose
                // total is positive, so a positive member always exists. For member stocks of 0, 5
                // and 2, the member with 5 is copied and given a stock of 7.
                foreach (var groupedView in skuDetailGroupViews)
                {

                    var skuDetail = !restrictCheckWhile ? groupedView.SkuDetailList.FirstOrDefault(j => j.StockQuantity > 0).ToModel() : groupedView.SkuDetailList.FirstOrDefault().ToModel();

                    skuDetail.StockQuantity = groupedView.SkuDetailList.Sum(i => i.StockQuantity);
                    skuDetail.GroupedSkuList = groupedView.GroupedSkuList;
                    groupedView.SkuDetailList = (new List<SkuDetail> { skuDetail });

                }

            }
            // Five or more rows show the search box. The 216 minimum leaves room for the built-in
            // keyboard; 378 fits the header plus five rows and part of a sixth.
            if (skuDetailGroupViews?.Count >= 5)
            {
                ShowSearchForSku = Visibility.Visible;
                if(ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
                {
                    HasVirtualKeypad = Visibility.Visible;
                    BatchViewMinHeight = 216; // Virtual keyboard height
                }
                else
                {
                    HasVirtualKeypad = Visibility.Collapsed;
                    BatchViewMinHeight = 378; // (54 (header) + 54 * 5 (rows to show)) + 54 (to show 10% of 6th row)
                }
            }
            else
            {
                ShowSearchForSku = Visibility.Collapsed;
                BatchViewMinHeight = 378;
            }

            // Example: a scroll height of 600 after the deduction gives 11.1 rows, which truncates
            // to 11; 11 × 54 − 54 = 540 pixels, reserving one row's height.
            var scrollHeight = AppSettings.WebReporter.CalculateScrollHeight() - (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? 50 : 140);

            var numberOfRows = scrollHeight / 54;

            BatchViewHeight = (Math.Truncate(numberOfRows) * 54) - 54;

      
            // The width is 60 percent of the main window's current width, and the search box is 50
            // pixels narrower; a 1280-pixel window gives 768 and 718.
            BatchViewWidth = Application.Current.MainWindow.ActualWidth * 60 / 100;

             SearchTextboxWidth = BatchViewWidth - 50;

            return skuDetailGroupViews;
        }

        /// <summary>
        /// Moves keyboard focus to the first grid row; ContentView must be a SkuView.
        /// </summary>
        void SerialFirstItemFocus()
        {
            var view = ContentView as SkuView;
            view.SetFirstFocusOnGrid(0);
        }
    }
}
