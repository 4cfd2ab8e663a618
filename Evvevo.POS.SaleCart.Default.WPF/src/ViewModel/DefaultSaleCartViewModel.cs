/*
 * Backs a WPF sale-cart grid by exposing the cart model's bill items and selected item, plus
 * column and button visibilities worked out once from configuration in the constructor. The host
 * passes in delegates: CallBack runs on every selection change, Upadte receives the selected item
 * when an edit is committed, and LineItemCustomization runs on double-click, Enter or the more
 * button. Each selection takes a snapshot, CloneBillItem, which is written back into the model's
 * selection just before Upadte runs. The IsDirectQuantityEdit and IsLineItemCustomizationRunning
 * flags tie grid edit events to the customization flow.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.SaleCart.Default.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Product = Evvevo.POS.CoreHelper.DataBase.Models.Product;
using System.Linq;

namespace Evvevo.POS.SaleCart.Default.WPF.ViewModel
{
    public class DefaultSaleCartViewModel : ViewModelBase<SaleCartBase>, ISaleCartModel
    {
        /// <summary>
        /// True from BeginningEdit until CellChanged or ItemEditMoreButton ends the edit. While it
        /// is set, the more button commits the edit instead of opening customization.
        /// </summary>
        public bool IsDirectQuantityEdit { get; set; } = false;
        /// <summary>
        /// Set only for the length of a synchronous LineItemCustomization call, so CellChanged
        /// raised during that call skips Upadte.
        /// </summary>
        public bool IsLineItemCustomizationRunning { get; set; } = false;
        /// <summary>
        /// AllowNegative comes from the model's current selection: it is true only when that item
        /// is a return, and false when nothing is selected.
        /// </summary>
        public DefaultSaleCartViewModel(Action callback, Action<object> update, Action<object, string, bool> customization, Action lineItemCustomization, DefaultSaleCart model = null) : base(model)
        {
            CallBack = callback;
            Upadte = update;
            Customization = customization;
            LineItemCustomization = lineItemCustomization;
            BillItem = (Model as DefaultSaleCart).BillItem;
            AllowNegative = (Model as DefaultSaleCart).SelectedBillItem?.IsReturn ?? false;
            
            ShowMoreButtonVisibility = Model.CurrentCartType == CartType.Scanner ? Visibility.Collapsed : Visibility.Visible;
            // Free quantity is shown only when both settings are on and the cart is an Invoice or
            // SalesReturn cart, so a Scanner cart never shows it.
            FreeQuantityVisibility = BoolHelper.ToVisibility(AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity && AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity && (Model.CurrentCartType == CartType.Invoice || this.Model.CurrentCartType == CartType.SalesReturn));
            // The image column needs the setting on and a density equal to the enum's zero member.
            ShowProductImageInCart = BoolHelper.ToVisibility((AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart) && (ConfigFileResolver.ConfigInfo.CartDensitySizeType == (AppSettings.CartDensitySizeType)0));
            int IsItemDiscAllowed;
            // The first entry whose trimmed TagId matches is used. A missing entry, a null value
            // or non-numeric text leaves the value at 0, so only the exact text "1" shows the
            // discount column; "true", for example, fails to parse and keeps it collapsed.
            int.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId?.Trim() == "AIDISC")?.ConfigValue, out IsItemDiscAllowed);
            ItemDiscountVisibility = BoolHelper.ToVisibility(IsItemDiscAllowed == 1);
            // These checks can only switch the meter and MRP columns on. Their fields default to
            // Collapsed.
            if (AppSettings.WebReporter.GetConfigBoolValues("SMETER"))
            {
                this.MeterVisibility = Visibility.Visible;
            }
            if (AppSettings.WebReporter.GetConfigBoolValues("GSMRP"))
            {
                this.MrpVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Each command is created on first access and cached in its field after that.
        /// </summary>
        public ICommand ItemEditMoreClickCommand => this.itemEditMoreClickCommand ?? (this.itemEditMoreClickCommand = new RelayCommand<Product>(ItemEditMoreButton));

        public ICommand EnterClickCommand => this.enterClickCommand ?? (this.enterClickCommand = new RelayCommand(LineItemCustomization));
                
        public ICommand ScrollCommand => this.scrollCommand ?? (this.scrollCommand = new RelayCommand<ScrollChangedEventArgs>(Scroll));
        
        /// <summary>
        /// Snapshot of the selected item, produced by ToModel when the selection is set and
        /// restored into the model before each update.
        /// </summary>
        public Product CloneBillItem { get; set; }

        public Visibility MrpVisibility
        {
            get => mrpVisibility;
            set
            {
                mrpVisibility = value;
                OnPropertyChanged(nameof(MrpVisibility));
            }
        }
        private Visibility mrpVisibility = Visibility.Collapsed;

        public Visibility ItemDiscountVisibility
        {
            get => itemDiscountVisibility;
            set
            {
                itemDiscountVisibility = value;
                OnPropertyChanged(nameof(ItemDiscountVisibility));
            }
        }
        private Visibility itemDiscountVisibility = Visibility.Collapsed;

        public Visibility MeterVisibility
        {
            get => meterVisibility;
            set
            {
                meterVisibility = value;
                OnPropertyChanged(nameof(MeterVisibility));
            }
        }
        private Visibility meterVisibility = Visibility.Collapsed;

        public Visibility FreeQuantityVisibility
        {
            get => freeQuantityVisibility;
            set
            {
                freeQuantityVisibility = value;
                OnPropertyChanged(nameof(FreeQuantityVisibility));
            }
        }

        /// <summary>
        /// Setting this also drives RestrictQuantityEdit: Collapsed makes it true, while Visible or
        /// Hidden makes it false. The initial Visible value matches the initial false.
        /// </summary>
        public Visibility IsrestrictEdit
        {
            get { return isrestrictEdit; }
            set { 
                isrestrictEdit = value;
                RestrictQuantityEdit = value == Visibility.Collapsed;
                OnPropertyChanged(nameof(IsrestrictEdit)); }
        }

        public Visibility ShowMoreButtonVisibility
        {
            get => showMoreButtonVisibility;
            set
            {
                showMoreButtonVisibility = value;
                OnPropertyChanged(nameof(ShowMoreButtonVisibility));
            }
        }

        public bool RestrictQuantityEdit
        {
            get => restrictQuantityEdit;
            set
            {
                restrictQuantityEdit = value;
                OnPropertyChanged(nameof(RestrictQuantityEdit));
            }
        }

        public bool AllowNegative
        {
            get { return allowNegative; }
            set
            {
                allowNegative = value;
                OnPropertyChanged(nameof(AllowNegative));
            }
        }

        public Visibility ShowProductImageInCart
        {
            get { return showProductImageInCart; }
            set
            {
                showProductImageInCart = value;
                OnPropertyChanged(nameof(ShowProductImageInCart));
            }
        }

        public Visibility EmptyHeaderVisibility
        {
            get => emptyHeaderVisibility;
            set
            {
                emptyHeaderVisibility = value;
                OnPropertyChanged(nameof(EmptyHeaderVisibility));
            }
        }
         
        private Visibility showProductImageInCart;
        public Action CallBack { get; set; }
        public Action LineItemCustomization { get; set; }
        public Action<object> Upadte { get; set; }

        public Action<object, string, bool> Customization { get; set; }


        public ObservableCollection<Product> BillItem
        {
            get { return billItem; }
            set
            {
                billItem = value;
                OnPropertyChanged(nameof(BillItem));
            }
        }

        /// <summary>
        /// Assigning through the SelectedBillItem setter, not the field, so a refresh also retakes
        /// the snapshot and fires CallBack.
        /// </summary>
        public void UpdateCartItems()
        {
            BillItem = (Model as DefaultSaleCart).BillItem;
            SelectedBillItem = (Model as DefaultSaleCart).SelectedBillItem;
        }

        private ObservableCollection<Product> billItem;
        /// <summary>
        /// The setter first stores the item and snapshots it, then pushes it to the model, notifies
        /// the host and raises the change. A grid captured by SelectionChanged while nothing was
        /// selected gets one layout pass, and its reference is then dropped.
        /// </summary>
        public Product SelectedBillItem
        {
            get
            {
                return selectedBillItem;
            }
            set
            {
                selectedBillItem = value;             
                CloneBillItem = selectedBillItem.ToModel();
                (Model as DefaultSaleCart).SelectedBillItem = selectedBillItem;
                CallBack.Invoke();
                OnPropertyChanged(nameof(SelectedBillItem));
                if (dataGrid != null)
                {
                    dataGrid.UpdateLayout();
                    dataGrid = null;
                }
            }
        }
        /// <summary>
        /// The model's selection is reset to the pre-edit snapshot, while Upadte receives the
        /// grid-bound item that holds the edited values. An edit that ends while customization is
        /// running skips the update and leaves IsDirectQuantityEdit unchanged.
        /// </summary>
        public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            (Model as DefaultSaleCart).SelectedBillItem = CloneBillItem;
            if (!IsLineItemCustomizationRunning)
            {
                IsDirectQuantityEdit = false;
                this.Upadte.Invoke(this.selectedBillItem);
            }
        }
        /// <summary>
        /// The grid is captured only while nothing is selected, so the next selection can refresh
        /// its layout.
        /// </summary>
        public void SelectionChanged(object sender, EventArgs e)
        {            
            if (SelectedBillItem == null)
                dataGrid = sender as DataGrid;                                                       
        }          

        /// <summary>
        /// Brackets the call with the flag so that cell edits ending inside customization do not
        /// also trigger Upadte.
        /// </summary>
        public void MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            IsLineItemCustomizationRunning = true;
            LineItemCustomization.Invoke();
            IsLineItemCustomizationRunning = false;
        }

        /// <summary>
        /// Marks an edit in progress so that a more-button click before the edit ends commits it.
        /// </summary>
        public void BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            IsDirectQuantityEdit = true;
        }

        /// <summary>
        /// During a direct edit, this repeats CellChanged's commit without checking the
        /// customization flag and opens nothing. Otherwise a non-null product becomes the
        /// selection, with the snapshot and CallBack that brings, and customization runs for it. A
        /// null product keeps the current selection.
        /// </summary>
        public void ItemEditMoreButton(Product product)
        {
            if (IsDirectQuantityEdit)
            {
                (Model as DefaultSaleCart).SelectedBillItem = CloneBillItem;
                IsDirectQuantityEdit = false;
                this.Upadte.Invoke(this.selectedBillItem);
            }
            else
            {
                if (product != null)
                    SelectedBillItem = product;
                IsLineItemCustomizationRunning = true;
                LineItemCustomization.Invoke();
                IsLineItemCustomizationRunning = false;
            }
        }
        /// <summary>
        /// The empty header follows the vertical scroll bar's computed visibility, but only when
        /// AlwaysOnScrollBar is configured. Any other parameter type or event source is ignored.
        /// </summary>
        public void Scroll(object parameter)
        {
            var e = parameter as ScrollChangedEventArgs;

            if(e != null)
            {
                var scrollViewer = e.OriginalSource as ScrollViewer;

                if (scrollViewer != null)
                {
                    if(ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                    {
                        if(scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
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
        private Product selectedBillItem;
        private ICommand enterClickCommand;
        private ICommand scrollCommand;
        private ICommand itemEditMoreClickCommand;
        private bool allowNegative;
        /// <summary>
        /// Held only from a SelectionChanged with no selection until the next SelectedBillItem
        /// assignment.
        /// </summary>
        private DataGrid dataGrid;
        private Visibility freeQuantityVisibility;
        private bool restrictQuantityEdit = false;
        private Visibility isrestrictEdit = Visibility.Visible;
        private Visibility showMoreButtonVisibility = Visibility.Collapsed;
        private Visibility emptyHeaderVisibility = Visibility.Collapsed;
    }

}
