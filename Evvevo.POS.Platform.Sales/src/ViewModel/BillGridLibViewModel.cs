/*
 * Backs the sales bill grid: it holds the cart line items, the grid column and banner
 * visibilities, and the commands the grid view binds to. The constructor reads the sale cart name
 * from the current vertical and passes it to SetSalesCartProperties. That method picks the sale
 * cart extension, derives column visibilities and touch layout from configuration, and then calls
 * SetSalesCartContent, which builds the grid view by reflection with this object as its
 * DataContext. BillItem and ModelBillItem are treated as parallel lists matched by index. Remove
 * and Update edit BillItem and then call UpdateProductItem. Several setters push their value to
 * other view models or bridges as well as raising PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        private bool userShouldEditValueNow;
        private bool isRemoveItem = false;
        private bool isEanCode = false;
        private bool dontShowConfig;
        private bool allowNegative;
        /// <summary>
        /// Kept in step with IsrestrictEdit: true exactly when that visibility is Collapsed. Both
        /// start as unrestricted (false and Visible).
        /// </summary>
        private bool restrictQuantityEdit;
        private bool isCustomerAddAction = false;
        /// <summary>
        /// Set in the constructor from configuration, with 2 used when the configured value is 0.
        /// </summary>
        private int taxRoundOffDigits;
        private bool isRecallProcess = false;
        private bool isSalesCustomProcss = false;
        private double rowNumberWidth;
        private Thickness rowNumberMargin;
        private Thickness scrollViewerMargin;
        /// <summary>
        /// These start collapsed, except isrestrictEdit, which starts visible.
        /// SetSalesCartProperties opens the configuration-driven ones.
        /// </summary>
        private Visibility soToSalesMismatch = Visibility.Collapsed;
        private Visibility soNoVisiblity = Visibility.Collapsed;
        private Visibility billNoVisiblity = Visibility.Collapsed;
        private Visibility isrestrictEdit = Visibility.Visible;
        private Visibility mrpVisibility = Visibility.Collapsed;
        private Visibility itemDiscountVisibility = Visibility.Collapsed;
        private Visibility meterVisibility = Visibility.Collapsed;
        private Visibility emptyHeaderVisibility = Visibility.Collapsed;
        private string soNoContent;
        /// <summary>
        /// Current cart lines. The BillItem setter derives the client bridge's IsProductAvailable
        /// flag from it.
        /// </summary>
        private List<Product> billItem;
        private List<Product> list;
        private Product selectedBillItem;
        private Product lastModifiedItem;
        private Product prescriptionResult;
        private bool isSetFocusOnClickedItem;
        private bool isAutoLoadDiscrepencyClosed = false;
        public bool IsDirectQuantityEdit { get; set; } = false;
        public bool IsLineItemCustomizationRunning { get; set; } = false;
        public string DataGridFocusColumnName { get; set; } = string.Empty;
        /// <summary>
        /// Starts as an empty list so callers can add to it without a null check.
        /// </summary>
        public List<Product> AutoLoadProductList { get; set; } = new List<Product>();

        private object content;
        private object billViewContent;
        private Visibility showProductImageInCart;
        private Visibility freeQuantityVisibility;
        private Visibility showMoreButtonVisibility;

        private ICommand assignFocusCommand;
        private ICommand soToSalesStockMismatchCommand;
        private ICommand enterClickCommand;
        private ICommand scrollCommand;
        private ICommand itemEditMoreClickCommand;
        private ICommand setFocusOnSelectedItemClickCommand;
        private ICommand removeItemCommand;
        private ICommand rxClickCommand;
        private double selectedBatchQuantity;
        private string creditDetails;
        private ObservableCollection<Product> bindModelBillItem;
        private Visibility statusVisibility;

        public BillGridLibViewModel(SalesLibViewModel model, CartType cartType = CartType.Invoice) : base(model)
        {
            // Setup runs only when a current vertical exists. Without one, only
            // ProductSalesCartAccess is created, and BillItem, the offer lists, SaleCart and
            // Content stay null.
            if (AppSettings.WebReporter.CurrentVertical != null)
            {
                #region Intialization
                // Both Result reads are null-conditional, so any null along the way gives a null
                // name. SetSalesCartProperties then falls back to the configured sale cart type.
                string saleCartName = AppSettings.WebReporter.CurrentVertical.GetSaleCartName(CancellationToken.None)?.Result?.Result;
                // Runs before BillItem is assigned, so SelectedBillItem is still null here and
                // AllowNegative comes out false.
                this.SetSalesCartProperties(saleCartName, true);
                // Assigned through the property so its setter runs and sets IsProductAvailable to
                // false for the empty cart.
                this.BillItem = new List<Product>();
                this.ProductInputTypes = CoreConfigurationHelper.GetProductInputWPFExtensions()?.Select(p => new ExtensionViewModel(p))?.ToList();
                this.Model.Model.SalesVerticalMediater.VerticalViewModelsIntialization();
                this.MultipleOfferList = new List<MultipleOffersResult>();
                this.NextProductListResult = new List<NextProductListResult>();
                this.dontShowConfig = AppSettings.WebReporter.GetConfigBoolValues("DS_LOV");
                int taxRoundOffConfig = AppSettings.WebReporter.GetConfigIntValues(2, "TAXROUND");
                // Example: a configured value of 0 gives 2 digits, and a configured value of 3
                // keeps 3.
                this.taxRoundOffDigits = (taxRoundOffConfig == 0) ? 2 : taxRoundOffConfig;
                // The same object that was passed to the base constructor, exposed under a public
                // name.
                ParentModel = model;
                #endregion
            }
            // Created whether or not a vertical is set, so it is never null after construction.
            ProductSalesCartAccess = new ProductSalesCartAccess();
        }

        private bool isEscRunning { get; set; }
        public double Qty { get; set; }
        public bool IsBindItemRunning { get; set; }
        public bool IsDirectBillGridUpdate { get; set; }
        public bool IsConfirmationAccepted { get; set; }
        public bool DefaultAsStandard { get; set; }
        public List<MultipleOffersResult> MultipleOfferList { get; set; }
        public List<NextProductListResult> NextProductListResult { get; set; }
        public bool IsRestrictSelectionAvailable { get; set; }
        public Action PaymentAction { get; set; }
        public bool IsContinousItemAddition { get; set; }
        public List<Offer> ConfirmationOfferList { get; set; }
        public List<SkuDetail> TempskuDetails { get; set; }
        public IEnumerable<ExtensionViewModel> ProductInputTypes { get; }
        public Product Value { get; set; }
        public Product OriginalValue { get; set; }
        public StockValidationResponse StockValidationResponse { get; set; }
        public Product RemoveSelectedBillItem { get; set; }
        public List<Product> ModelBillItem { get; set; }
        public SalesLibViewModel ParentModel { get; set; }
        public ProductSalesCartAccess ProductSalesCartAccess { get; set; }
        public Product CloneBillItem { get; set; }

        public ICommand AssignFocusCommand
        {
            // Each command is created on the first get and cached in its field, so every binding
            // receives the same instance. The commands below follow the same pattern.
            get { return assignFocusCommand ?? (assignFocusCommand = new RelayCommand(() => SetFocusForLastElement())); }
        }

        public ICommand SOToSalesStockMismatchCommand
        {
            get { return soToSalesStockMismatchCommand ?? (soToSalesStockMismatchCommand = new RelayCommand(() => SOToSalesStockMismatch())); }
        }

        public ICommand ItemEditMoreClickCommand
        {
            // RelayCommand<Product> hands the bound command parameter to the handler as the
            // Product row it was raised for.
            get { return itemEditMoreClickCommand ?? (itemEditMoreClickCommand = new RelayCommand<Product>((p) => ItemEditMoreButton(p))); }
        }

        public ICommand SetFocusOnSelectedItemClickCommand
        {
            get { return setFocusOnSelectedItemClickCommand ?? (setFocusOnSelectedItemClickCommand = new RelayCommand<Product>((p) => SetFocusOnSelectedItem(p))); }
        }

        public ICommand RemoveItemCommand
        {
            get { return removeItemCommand ?? (removeItemCommand = new RelayCommand<Product>((p) => RemoveItemFromcart(p))); }
        }

        public object Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
                OnPropertyChanged("Content");
            }
        }

        public object BillViewContent
        {
            get
            {
                return this.billViewContent;
            }
            set
            {
                this.billViewContent = value;
                OnPropertyChanged("BillViewContent");
            }
        }

        public ICommand EnterClickCommand
        {
            // The Enter key on the grid triggers LineItemCustomization, which takes no parameter.
            get { return enterClickCommand ?? (enterClickCommand = new RelayCommand(() => LineItemCustomization())); }

        }

        public ICommand ScrollCommand
        {
            // Receives the ScrollViewer's ScrollChangedEventArgs as the command parameter and
            // passes them to Scroll.
            get { return scrollCommand ?? (scrollCommand = new RelayCommand<ScrollChangedEventArgs>((p) => Scroll(p))); }
        }

        public ICommand RxClickCommand
        {
            get { return rxClickCommand ?? (rxClickCommand = new RelayCommand<Product>((p) => RxTrigger(p))); }
        }

        public bool UserShouldEditValueNow
        {
            get { return userShouldEditValueNow; }
            set
            {
                userShouldEditValueNow = value;
                OnPropertyChanged("UserShouldEditValueNow");
            }
        }

        public Visibility SOToSalesMismatch
        {
            get { return soToSalesMismatch; }
            set
            {
                soToSalesMismatch = value;
                OnPropertyChanged("SOToSalesMismatch");
            }
        }

        public bool IsAutoLoadDiscrepencyClosed
        {
            get { return isAutoLoadDiscrepencyClosed; }
            set
            {
                isAutoLoadDiscrepencyClosed = value;
                // The value is mirrored into the customization bridge before notifying, so both
                // sides read the same flag.
                this.Model.BillGridCustomizationViewModel.BillGridToSalesBridge.IsAutoLoadDiscrepencyClosed = value;
                OnPropertyChanged("IsAutoLoadDiscrepencyClosed");
            }
        }

        public double SelectedBatchQuantity
        {
            get { return selectedBatchQuantity; }
            set
            {
                selectedBatchQuantity = value;
                OnPropertyChanged("SelectedBatchQuantity");
            }
        }

        public Visibility SONoVisiblity
        {
            get { return soNoVisiblity; }
            set
            {
                soNoVisiblity = value;
                // The tag border visibility is recomputed after the field is stored.
                // BillNoVisiblity does the same, so a change to either number banner triggers it.
                Model.Model.SalesToClientBridge.SetTagBorderVisibility();
                OnPropertyChanged("SONoVisiblity");
            }
        }

        public Visibility BillNoVisiblity
        {
            get { return billNoVisiblity; }
            set
            {
                billNoVisiblity = value;
                Model.Model.SalesToClientBridge.SetTagBorderVisibility();
                OnPropertyChanged("BillNoVisiblity");
            }
        }

        public string SONoContent
        {
            get { return soNoContent; }
            set
            {
                soNoContent = value;
                // Also copied to the cart segment, so that segment's SO number follows this
                // property.
                Model.CartSegment.SONOContent = value;
                OnPropertyChanged("SONoContent");
            }
        }

        public List<Product> BillItem
        {
            get { return billItem; }
            set
            {
                billItem = value;
                // A null or empty list sets IsProductAvailable to false, and one or more items set
                // it to true. This setter raises no PropertyChanged.
                if (billItem == null || billItem?.Count() == 0)
                {
                    this.Model.Model.SalesLibraryInstance.SalesToClientBridge.IsProductAvailable = false;
                }
                else
                {
                    this.Model.Model.SalesLibraryInstance.SalesToClientBridge.IsProductAvailable = true;
                }
            }
        }

        /// <summary>
        /// The sale cart of the cart name SetSalesCartProperties works out, built by the
        /// sale-cart plug-in of that name; null when no plug-in has it.
        /// </summary>
        public SaleCartBase SaleCart { get; private set; }

        public ObservableCollection<Product> BindModelBillItem
        {
            get { return bindModelBillItem; }
            set
            {
                bindModelBillItem = value;
                OnPropertyChanged("BindModelBillItem");
            }
        }

        public Product SelectedBillItem
        {
            get { return selectedBillItem; }
            set
            {
                selectedBillItem = value;
                // On every assignment, CloneBillItem is refreshed from the new selection through
                // ToModel before the change is announced.
                CloneBillItem = selectedBillItem.ToModel();
                OnPropertyChanged("SelectedBillItem");
            }
        }

        public Visibility StatusVisibility
        {
            get { return statusVisibility; }
            set
            {
                statusVisibility = value;
                OnPropertyChanged("StatusVisibility");
            }
        }

        public Product LastModifiedItem
        {
            get { return lastModifiedItem; }
            set
            {
                lastModifiedItem = value;
                OnPropertyChanged("LastModifiedItem");
            }
        }

        public bool IsSetFocusOnClickedItem
        {
            get { return isSetFocusOnClickedItem; }
            set
            {
                isSetFocusOnClickedItem = value;
                OnPropertyChanged("IsSetFocusOnClickedItem");
            }
        }

        public bool AllowNegative
        {
            get { return allowNegative; }
            set
            {
                allowNegative = value;
                OnPropertyChanged("AllowNegative");
            }
        }

        public Visibility ShowProductImageInCart
        {
            get { return showProductImageInCart; }
            set
            {
                showProductImageInCart = value;
                OnPropertyChanged("ShowProductImageInCart");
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

        public Visibility FreeQuantityVisibility
        {
            get => freeQuantityVisibility;
            set
            {
                freeQuantityVisibility = value;
                OnPropertyChanged("FreeQuantityVisibility");
            }
        }

        public Visibility IsrestrictEdit
        {
            get
            {
                return isrestrictEdit;
            }
            set
            {
                isrestrictEdit = value;
                // Derives RestrictQuantityEdit: Collapsed gives true, while Visible or Hidden
                // gives false.
                RestrictQuantityEdit = value == Visibility.Collapsed;
                OnPropertyChanged("IsrestrictEdit");
            }
        }

        public Visibility ShowMoreButtonVisibility
        {
            get { return showMoreButtonVisibility; }
            set
            {
                showMoreButtonVisibility = value;
                OnPropertyChanged("ShowMoreButtonVisibility");
            }
        }

        public Visibility MrpVisibility
        {
            get { return mrpVisibility; }
            set
            {
                mrpVisibility = value;
                OnPropertyChanged("MrpVisibility");
            }
        }

        public Visibility ItemDiscountVisibility
        {
            get { return itemDiscountVisibility; }
            set
            {
                itemDiscountVisibility = value;
                OnPropertyChanged("ItemDiscountVisibility");
            }
        }

        public Visibility MeterVisibility
        {
            get { return meterVisibility; }
            set
            {
                meterVisibility = value;
                OnPropertyChanged("MeterVisibility");
            }
        }

        public bool RestrictQuantityEdit
        {
            get { return restrictQuantityEdit; }
            set
            {
                restrictQuantityEdit = value;
                OnPropertyChanged("RestrictQuantityEdit");
            }
        }

        public double RowNumberWidth
        {
            get { return rowNumberWidth; }
            set
            {
                rowNumberWidth = value;
                OnPropertyChanged("RowNumberWidth");
            }
        }

        public Thickness RowNumberMargin
        {
            get { return rowNumberMargin; }
            set
            {
                rowNumberMargin = value;
                OnPropertyChanged("RowNumberMargin");
            }
        }

        public Thickness ScrollViewerMargin
        {
            get { return scrollViewerMargin; }
            set
            {
                scrollViewerMargin = value;
                OnPropertyChanged("ScrollViewerMargin");
            }
        }
        public void SetSalesCartProperties(string salesCartName, bool isSalesPage)
        {
            Log.Info("inside SetSalesCartProperties");
            // An empty or null cart name falls back to the sale cart type from the configuration
            // file.
            string ctype = string.IsNullOrEmpty(salesCartName) ? ConfigFileResolver.ConfigInfo.SaleCartType : salesCartName;
            // Takes the UID of the first sale cart extension whose Name equals ctype exactly. The
            // ?? supplies Guid.Empty when none matches.
            SaleCart = CoreConfiguration.Instance.BuildNewSaleCart(CoreConfiguration.Instance.SaleCartFactory.GetExtensions().FirstOrDefault(i => i.Name == ctype)?.UID ?? Guid.Empty);
            // Negative entry follows the selected line's IsReturn flag. With no selection it is
            // false.
            AllowNegative = SelectedBillItem?.IsReturn ?? false;
            // The more button is hidden only for Recall carts. A null CartSegment compares as not
            // Recall, so the button shows.
            ShowMoreButtonVisibility = this.Model.CartSegment?.CartType != CartType.Recall ? Visibility.Visible : Visibility.Collapsed;
            // Free quantity shows only when both free-quantity settings are on and the cart is an
            // Invoice or a SalesReturn. A null CartSegment leaves it collapsed.
            FreeQuantityVisibility = (AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity && AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity
                                      && (this.Model.CartSegment?.CartType == CartType.Invoice || this.Model.CartSegment?.CartType == CartType.SalesReturn)).ToVisibility();
            // Product images in the cart also require the Default cart density.
            ShowProductImageInCart = (AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart && ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Default).ToVisibility();
            int configValue = 0;
            // TryParse leaves configValue at 0 when the tag is absent, its value is null, or the
            // value is not numeric. TagId is trimmed before the comparison.
            Int32.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId?.Trim() == "AIDISC")?.ConfigValue, out configValue);
            // Visible only when the organisation-level discount type is Item or Both and the user
            // setting parsed above equals DiscountItemType.Item.
            this.ItemDiscountVisibility = ((AppSettings.WebReporter.ConfigurationFactory.AllowedOrgLevelDiscountType == (int)DiscountUserPrivilege.Item ||
                                         AppSettings.WebReporter.ConfigurationFactory.AllowedOrgLevelDiscountType == (int)DiscountUserPrivilege.Both) && configValue == (int)DiscountItemType.Item).ToVisibility();
            // These two branches only ever set Visible. Calling this method again will not
            // collapse a column that an earlier call opened.
            if (AppSettings.WebReporter.GetConfigBoolValues("SMETER"))
            {
                MeterVisibility = System.Windows.Visibility.Visible;
            }
            if (AppSettings.WebReporter.GetConfigBoolValues("GSMRP"))
            {
                MrpVisibility = System.Windows.Visibility.Visible;
            }
            // Row number layout is set only for the touch view. Other views keep whatever width
            // and margin they already had.
            if (ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Touch)
            {
                if (ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                {
                    EmptyHeaderVisibility = System.Windows.Visibility.Visible;
                    RowNumberWidth = 28;
                    // The named resource must exist and hold a Thickness, or this cast throws.
                    RowNumberMargin = (Thickness)System.Windows.Application.Current.Resources["SalescartRowNumberMarginRHS"];
                }
                else
                {
                    EmptyHeaderVisibility = System.Windows.Visibility.Collapsed;
                    RowNumberWidth = 23;
                    RowNumberMargin = (Thickness)System.Windows.Application.Current.Resources["SalescartRowNumberMarginLHS"];
                }
            }
            // The grid view is rebuilt on every call, so settings changed above reach a fresh
            // view.
            SetSalesCartContent(isSalesPage);
            Log.Info("SetSalesCartProperties End");
        }

        public void SetSalesCartContent(bool isSalesPage)
        {
            // The vertical returns a type name that Type.GetType must resolve. An unresolved name
            // gives null, and Content keeps its previous value.
            string salesView = AppSettings.WebReporter.CurrentVertical.SetSalesCartContentView(isSalesPage);
            Type type = Type.GetType(salesView);
            // Only a class deriving from FrameworkElement is instantiated.
            // Activator.CreateInstance needs a public parameterless constructor.
            if (type != null && type.IsClass && typeof(FrameworkElement).IsAssignableFrom(type))
            {
                System.Windows.FrameworkElement element = (System.Windows.FrameworkElement)Activator.CreateInstance(type);
                element.DataContext = this;
                Content = element;
            }
            // The customer-facing view is replaced on every call, even when Content was not.
            BillViewContent = new View.CustomerFacingDisplayView(this);
        }
        public OperationResult<bool> Remove()
        {
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                var items = this.BillItem;
                // Records the item being removed before the list changes.
                RemoveSelectedBillItem = GetItem(items);
                //Removing all Multiple Deals connected to item
                if (MultipleOfferList != null && SelectedBillItem != null
                    && MultipleOfferList.Any(i => i.Product?.Id == SelectedBillItem.Id && i.Product?.Key == SelectedBillItem.Key))
                {
                    // Drops every multiple-offer entry tied to the selected line, matching on both
                    // product Id and Key.
                    MultipleOfferList?.RemoveAll(i => i.Product?.Id == SelectedBillItem.Id && i.Product?.Key == SelectedBillItem.Key);
                }
                // Removes the first line with the selected Key. When nothing matches, Remove gets
                // null and the list is unchanged.
                items.Remove(items.FirstOrDefault(i => i.Key == SelectedBillItem.Key));
                // The same list is reassigned so the BillItem setter rechecks whether any product
                // remains.
                this.BillItem = items;
                this.UpdateProductItem(isRemove: true);
                // Customization validations run only after UpdateProductItem has processed the
                // removal.
                this.PerformCustomizationValidations();
                result.Result = true;
            }
            catch (Exception exception)
            {
                // Failures are logged and returned rather than thrown, so callers must check
                // Result.
                result.Result = false;
                var internalException = ExceptionHandler.Exception(exception);
                (result as OperationResult<bool>).InternalException = internalException;
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            return result;
        }
        public void SetTaxCalculationForAllItems()
        {
            if (ModelBillItem?.Count > 0)
            {
                // Clears both calculated flags on every model line so tax and UI properties are
                // worked out again.
                for (int i = 0; i < ModelBillItem.ToList().Count; i++)
                {
                    Product item = ModelBillItem[i];
                    item.IsTaxCalculated = false;
                    item.IsUiPropertiesAssigned = false;
                    ModelBillItem[i] = item;
                }
            }
            if (SelectedBillItem != null)
            {
                // The selected line also loses its price level, with the id reset to 0 and the
                // name cleared.
                SelectedBillItem.IsTaxCalculated = false;
                SelectedBillItem.IsUiPropertiesAssigned = false;
                SelectedBillItem.PriceLevelId = 0;
                SelectedBillItem.PriceLevelName = string.Empty;
            }
        }

        #region No-Sales-Security
        public OperationResult<bool> Update(Product updateItem)
        {
            Log.Info("start Update first", MethodBase.GetCurrentMethod());
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                if (BillItem?.Count > 0)
                {
                    // Replaces the first line whose RowNo matches. Example: rows 1, 2 and 3 with
                    // an update for row 2 replace index 1, and break stops the search there.
                    if (BillItem.Any(i => i.RowNo == updateItem.RowNo))
                    {
                        for (int i = 0; i < BillItem.ToList().Count; i++)
                        {
                            if (BillItem[i].RowNo == updateItem.RowNo)
                            {
                                BillItem[i] = updateItem;
                                // ModelBillItem is assumed to line up with BillItem by index. It
                                // is replaced only when the entry at the same index carries the
                                // same RowNo, and that entry then becomes the selection.
                                if (ModelBillItem != null && ModelBillItem[i].RowNo == updateItem.RowNo)
                                {
                                    updateItem.IsTaxCalculated = false;
                                    updateItem.IsUiPropertiesAssigned = false;
                                    ModelBillItem[i] = updateItem;
                                    SelectedBillItem = ModelBillItem[i];
                                }
                                break;
                            }
                        }
                    }
                }
                // Runs even when no row matched, so the product state is refreshed on every
                // successful call.
                this.UpdateProductItem(isRemove: false);
                result.Result = true;
                Log.Info("end Update last", MethodBase.GetCurrentMethod());
            }
            catch (Exception exception)
            {
                // As in Remove, errors come back as Result false with InternalException set and a
                // log entry.
                result.Result = false;
                var internalException = ExceptionHandler.Exception(exception);
                (result as OperationResult<bool>).InternalException = internalException;
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            return result;
        }
        #endregion
    }
}
