/*
 * Backs a restaurant sale cart grid by exposing the model's bill items and selected item for
 * binding, turning configuration flags into column visibilities once at construction, and routing
 * grid events to callbacks supplied by the host. Selecting a row stores ToModel's result from that
 * item in CloneBillItem and pushes the selection into the model before CallBack runs. A direct
 * cell edit raises IsDirectQuantityEdit in BeginningEdit. CellChanged or the more button then puts
 * CloneBillItem back into the model and hands the grid-bound item to Upadte. Double-click and the
 * more button run LineItemCustomization with IsLineItemCustomizationRunning raised, and
 * CellChanged skips its update while that flag is set.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.SaleCart.Restaurant.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.SaleCart.Restaurant.WPF.ViewModel

{
    /// <summary>
    /// The constructor, UpdateCartItems, the SelectedBillItem setter, CellChanged and
    /// ItemEditMoreButton all dereference the result of casting Model to RestaurantSaleCart, so
    /// Model has to be that type.
    /// </summary>
    public class RestaurantSaleCartViewModel : ViewModelBase<SaleCartBase>, Evvevo.POS.CoreHelper.DataBase.Models.ISaleCartModel

    {
        private ObservableCollection<Product> billItem;
        private Product selectedBillItem;
        private ICommand enterClickCommand;
        private ICommand itemEditMoreClickCommand;
        private bool allowNegative;
        /// <summary>
        /// Set by SelectionChanged only when the selection is null, then used once and cleared by
        /// the next SelectedBillItem assignment.
        /// </summary>
        private DataGrid dataGrid;
        private Visibility freeQuantityVisibility;
        private Visibility showProductImageInCart;
        private Visibility showMoreButtonVisibility = Visibility.Collapsed;
        private bool restrictQuantityEdit = false;
        private Visibility isrestrictEdit = Visibility.Visible;
        /// <summary>
        /// True from BeginningEdit until CellChanged or ItemEditMoreButton consumes it.
        /// </summary>
        public bool IsDirectQuantityEdit { get; set; } = false;
        private Visibility mrpVisibility = Visibility.Collapsed;
        private Visibility itemDiscountVisibility = Visibility.Collapsed;
        /// <summary>
        /// CellChanged reads this flag so that an edit ending during customization does not also
        /// call Upadte.
        /// </summary>
        public bool IsLineItemCustomizationRunning { get; set; } = false;
        private Visibility meterVisibility = Visibility.Collapsed;

        public RestaurantSaleCartViewModel(Action callback, Action<object> update,
            Action<object, string, bool> customization, Action lineItemCustomization,
            Evvevo.POS.SaleCart.Restaurant.Model.RestaurantSaleCart model = null)
            : base(model)
        {
            CallBack = callback;
            Upadte = update;
            Customization = customization;
            LineItemCustomization = lineItemCustomization;
            BillItem = (Model as Restaurant.Model.RestaurantSaleCart).BillItem;
            // Read only at construction, and a null selection gives false.
            AllowNegative = (Model as Restaurant.Model.RestaurantSaleCart).SelectedBillItem?.IsReturn ?? false;
            // The more button is hidden only for WalkInEnableMerge carts.
            ShowMoreButtonVisibility = Model.CurrentCartType == CartType.WalkInEnableMerge ? Visibility.Collapsed : Visibility.Visible;
            // Both conditions are required, so the inline free quantity setting alone still hides
            // the column for other cart types.
            FreeQuantityVisibility = BoolHelper.ToVisibility(AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity && (Model.CurrentCartType == CartType.WalkIn || Model.CurrentCartType == CartType.Retail));
            // The first AIDISC entry, matched after trimming, is parsed. A missing entry, null
            // configuration or non-numeric text leaves value at 0, so only a value parsing to 1
            // shows the discount column. For example, "2" hides it.
            int.TryParse(Evvevo.POS.Core.Settings.AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId?.Trim() == "AIDISC")?.ConfigValue, out int value);
            ItemDiscountVisibility = BoolHelper.ToVisibility(value == 1);
            // The image needs both the setting and the Default cart density.
            ShowProductImageInCart = BoolHelper.ToVisibility(AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart && ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Default);
            // Meter and MRP visibility are only ever switched to Visible here; otherwise they keep
            // their Collapsed defaults.
            if (AppSettings.WebReporter.GetConfigBoolValues("SMETER"))
            {
                MeterVisibility = Visibility.Visible;
            }
            if (AppSettings.WebReporter.GetConfigBoolValues("GSMRP"))
            {
                MrpVisibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Both commands are built on first access and then cached.
        /// </summary>
        public ICommand ItemEditMoreClickCommand => itemEditMoreClickCommand ?? (itemEditMoreClickCommand = new RelayCommand<Product>(ItemEditMoreButton, null));
        /// <summary>
        /// This command receives the LineItemCustomization delegate held at first access. Unlike
        /// the double-click and more-button paths, it runs without raising
        /// IsLineItemCustomizationRunning.
        /// </summary>
        public ICommand EnterClickCommand => enterClickCommand ?? (enterClickCommand = new RelayCommand(LineItemCustomization, null));
        /// <summary>
        /// Holds ToModel's result for the last selected item, which CellChanged and
        /// ItemEditMoreButton write back into the model.
        /// </summary>
        public Evvevo.POS.CoreHelper.DataBase.Models.Product CloneBillItem { get; set; }
        public Visibility MrpVisibility
        {
            get => mrpVisibility;
            set
            {
                mrpVisibility = value;
                OnPropertyChanged("MrpVisibility");
            }
        }
        public Visibility ItemDiscountVisibility
        {
            get => itemDiscountVisibility;
            set
            {
                itemDiscountVisibility = value;
                OnPropertyChanged("ItemDiscountVisibility");
            }
        }
        public Visibility MeterVisibility
        {
            get => meterVisibility;
            set
            {
                meterVisibility = value;
                OnPropertyChanged("MeterVisibility");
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
            get { return isrestrictEdit; }
            set
            {
                isrestrictEdit = value;
                // RestrictQuantityEdit is derived before notification. Collapsed gives true, and
                // any other value gives false.
                RestrictQuantityEdit = value == Visibility.Collapsed;
                OnPropertyChanged("IsrestrictEdit");
            }
        }
        public Visibility ShowMoreButtonVisibility
        {
            get => showMoreButtonVisibility;
            set
            {
                showMoreButtonVisibility = value;
                OnPropertyChanged("ShowMoreButtonVisibility");
            }
        }
        public bool RestrictQuantityEdit
        {
            get => restrictQuantityEdit;
            set
            {
                restrictQuantityEdit = value;
                OnPropertyChanged("RestrictQuantityEdit");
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

        public Action CallBack { get; set; }
        public Action LineItemCustomization { get; set; }
        public Action<object> Upadte { get; set; }
        public Action<object, string, bool> Customization { get; set; }

        public ObservableCollection<Product> BillItem
        {
            get
            {
                return billItem;
            }
            set
            {
                billItem = value;
                OnPropertyChanged("BillItem");
            }
        }

        /// <summary>
        /// Assigning SelectedBillItem here runs the full setter, so CallBack fires as well.
        /// </summary>
        public void UpdateCartItems()
        {
            BillItem = (Model as Restaurant.Model.RestaurantSaleCart).BillItem;
            SelectedBillItem = (Model as Restaurant.Model.RestaurantSaleCart).SelectedBillItem;
        }

        public Evvevo.POS.CoreHelper.DataBase.Models.Product SelectedBillItem
        {
            get
            {
                return selectedBillItem;
            }
            set
            {
                selectedBillItem = value;
                // The steps run in order: capture the clone, update the model, run CallBack, then
                // notify. CallBack therefore sees the model's new selection before bindings
                // receive SelectedBillItem's change notification.
                CloneBillItem = selectedBillItem.ToModel();
                (Model as Restaurant.Model.RestaurantSaleCart).SelectedBillItem = selectedBillItem;
                CallBack.Invoke();
                OnPropertyChanged("SelectedBillItem");

                // DataGrid Bug Bypass
                if (dataGrid != null)
                {
                    // This runs only when SelectionChanged captured the grid after a null
                    // selection, and the reference is dropped after one layout pass.
                    dataGrid.UpdateLayout();
                    dataGrid = null;
                }
            }
        }

        /// <summary>
        /// The model's selection becomes the clone captured at selection, while Upadte receives the
        /// grid-bound item.
        /// </summary>
        public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            (Model as Restaurant.Model.RestaurantSaleCart).SelectedBillItem = CloneBillItem;
            // Skipped while a customization callback is running, and IsDirectQuantityEdit then
            // stays as it was.
            if (!IsLineItemCustomizationRunning)
            {
                IsDirectQuantityEdit = false;
                Upadte.Invoke(selectedBillItem);
            }
        }

        public void SelectionChanged(object sender, EventArgs e)
        {
            // Selection Bug Bypass
            if (SelectedBillItem == null)
            {
                // Only the null-selection case records the grid, for the SelectedBillItem setter
                // to use.
                dataGrid = sender as DataGrid;
            }
        }

        public void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The flag is raised only for the duration of the synchronous callback.
            IsLineItemCustomizationRunning = true;
            LineItemCustomization.Invoke();
            IsLineItemCustomizationRunning = false;
        }

        public void BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            IsDirectQuantityEdit = true;
        }
        /// <summary>
        /// The method takes one of two paths. A pending direct edit is finished like CellChanged,
        /// and the product argument is ignored. Otherwise it selects the product if given and runs
        /// line item customization.
        /// </summary>
        public void ItemEditMoreButton(Product product)
        {
            if (IsDirectQuantityEdit)
            {
                (Model as Restaurant.Model.RestaurantSaleCart).SelectedBillItem = CloneBillItem;
                IsDirectQuantityEdit = false;
                Upadte.Invoke(selectedBillItem);
            }
            else
            {
                if (product != null)
                {
                    // Assigning through the property fires CallBack and refreshes CloneBillItem
                    // before customization starts.
                    SelectedBillItem = product;
                }
                IsLineItemCustomizationRunning = true;
                LineItemCustomization.Invoke();
                IsLineItemCustomizationRunning = false;
            }
        }
    }
}
