/*
 * Binds a lubricant sale cart's bill lines to a WPF DataGrid and routes grid events back to the
 * cart through delegates supplied at construction: CallBack after each selection, Upadte after a
 * quantity edit and LineItemCustomization for the per-line editor. Selecting a line stores a
 * ToModel snapshot in CloneBillItem and writes the line to the model. When an edit ends, the
 * snapshot is put back as the model's selected item and the edited line goes to Upadte.
 * BeginningEdit sets IsDirectQuantityEdit and each update clears it.
 * IsLineItemCustomizationRunning stops edit-ending events raised inside the line editor from
 * sending an update.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.SaleCart.Lubricant.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.SaleCart.Lubricant.WPF.ViewModel
{
    public class LubricantSaleCartViewModel : ViewModelBase<SaleCartBase>, ISaleCartModel
    {
        private ObservableCollection<Product> billItem;
        private Product selectedBillItem;
        private DataGrid dataGrid;
        private ICommand enterClickCommand;
        private bool restrictQuanittyEdit = false;
        private Visibility freeQuantityVisibility;
        private ICommand itemEditMoreClickCommand;
        private Visibility isrestrictEdit;
        private Visibility showProductImageInCart;
        private Visibility showTotalVolume;

        public bool IsLineItemCustomizationRunning { get; set; } = false;
        public bool IsDirectQuantityEdit { get; set; } = false;

        public LubricantSaleCartViewModel(Action callback, Action<object> update, Action<object, string, bool> customization, Action lineItemCustomization, LubricantSaleCart model = null)
            : base(model)
        {
            // The delegates must be assigned before SelectedBillItem below, because its setter
            // invokes CallBack.
            CallBack = callback;
            Upadte = update;
            Customization = customization;
            LineItemCustomization = lineItemCustomization;
            // Model must be a LubricantSaleCart here; the grid binds to the cart's own collection
            // instance, so lines the cart adds appear without reassigning BillItem.
            BillItem = (Model as LubricantSaleCart).BillItem;
            // Counter carts get no initial selection, so constructing one takes no snapshot and
            // runs no CallBack.
            if (Model.CurrentCartType != CartType.Counter)
                SelectedBillItem = (Model as LubricantSaleCart).SelectedBillItem;
            ShowTotalVolume = AppSettings.WebReporter.CurrentVertical.IsVolumetric ? Visibility.Visible : Visibility.Collapsed;
            // Free quantity shows only when the product allows inline free quantity, the
            // configuration enables it, and the cart is a Pcs or KitchenOrderTicket cart.
            FreeQuantityVisibility = (AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity && AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity && (Model.CurrentCartType == CartType.Pcs || Model.CurrentCartType == CartType.KitchenOrderTicket)).ToVisibility();
            // Product images show only with the default cart density.
            ShowProductImageInCart = (AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart && ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Default).ToVisibility();
        }

        public ICommand ItemEditMoreClickCommand
        {
            // Created on first read and cached, so every later read returns the same command
            // instance.
            get => itemEditMoreClickCommand ?? (itemEditMoreClickCommand = new RelayCommand<Product>(ItemEditMoreButton));
        }

        public ICommand EnterClickCommand
        {
            // The command keeps the LineItemCustomization delegate held at first read; unlike
            // MouseDoubleClick it does not set IsLineItemCustomizationRunning around the call.
            get => enterClickCommand ?? (enterClickCommand = new RelayCommand(LineItemCustomization));
        }

        public Visibility ShowTotalVolume
        {
            get
            {
                return showTotalVolume;
            }
            set
            {
                showTotalVolume = value;
                OnPropertyChanged(nameof(ShowTotalVolume));
            }
        }

        public Visibility FreeQuantityVisibility
        {
            get => freeQuantityVisibility;
            set
            {
                freeQuantityVisibility = value;
                OnPropertyChanged(nameof(FreeQuantityVisibility));
            }
        }

        public bool RestrictQuantityEdit
        {
            get
            {
                return restrictQuanittyEdit;
            }
            set
            {
                restrictQuanittyEdit = value;
                OnPropertyChanged(nameof(RestrictQuantityEdit));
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
                // Collapsed turns RestrictQuantityEdit on and any other visibility turns it off;
                // the dependent property is notified before this one.
                RestrictQuantityEdit = value == Visibility.Collapsed;
                OnPropertyChanged(nameof(IsrestrictEdit));
            }
        }

        /// <summary>
        /// Snapshot of the selected line taken in the SelectedBillItem setter; CellChanged and
        /// ItemEditMoreButton put it back into the model as its selected item.
        /// </summary>
        public Product CloneBillItem { get; set; }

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
                OnPropertyChanged(nameof(BillItem));
            }
        }

        public void UpdateCartItems()
        {
            // Assigning SelectedBillItem reruns its setter, so this also retakes the snapshot and
            // invokes CallBack.
            BillItem = (Model as LubricantSaleCart).BillItem;
            SelectedBillItem = (Model as LubricantSaleCart).SelectedBillItem;
        }

        public Product SelectedBillItem
        {
            get
            {
                return selectedBillItem;
            }
            // Setting a null item leaves no snapshot.
            set
            {
                selectedBillItem = value;
                // The copy is taken at selection time, so it keeps the line's values from before
                // any later grid edit.
                CloneBillItem = selectedBillItem.ToModel();
                (Model as LubricantSaleCart).SelectedBillItem = selectedBillItem;
                // CallBack runs after the model is updated, so it already finds the new line
                // there.
                CallBack.Invoke();
                OnPropertyChanged(nameof(SelectedBillItem));
                // A grid stashed by SelectionChanged while nothing was selected gets one layout
                // pass on the next selection and is then released.
                if (dataGrid != null)
                {
                    dataGrid.UpdateLayout();
                    dataGrid = null;
                }
            }
        }

        public Visibility ShowProductImageInCart
        {
            get
            {
                return showProductImageInCart;
            }
            set
            {
                showProductImageInCart = value;
                OnPropertyChanged(nameof(ShowProductImageInCart));
            }
        }

        public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            (Model as LubricantSaleCart).SelectedBillItem = CloneBillItem;
            // The model holds the pre-edit snapshot while Upadte receives the edited line; edits
            // ending inside the line editor send no update and leave IsDirectQuantityEdit set.
            if (!IsLineItemCustomizationRunning)
            {
                IsDirectQuantityEdit = false;
                Upadte.Invoke(selectedBillItem);
            }
        }

        public void SelectionChanged(object sender, EventArgs e)
        {
            if (SelectedBillItem == null)
            {
                dataGrid = sender as DataGrid;
            }
        }

        public void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IsLineItemCustomizationRunning = true;
            LineItemCustomization.Invoke();
            IsLineItemCustomizationRunning = false;
        }

        public void BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            IsDirectQuantityEdit = true;
        }

        public void ItemEditMoreButton(Product product)
        {
            if (IsDirectQuantityEdit) //Function to handle character 'Enter' keyPress while editing product quantity
            {
                (Model as LubricantSaleCart).SelectedBillItem = CloneBillItem;
                IsDirectQuantityEdit = false;
                Upadte.Invoke(selectedBillItem);
                return;
            }

            // A null product keeps the current selection; otherwise the setter retakes the
            // snapshot and invokes CallBack before the editor opens.
            if (product != null)
                SelectedBillItem = product;
            // The flag covers only the synchronous call, so edit-ending events raised while the
            // editor runs skip the update in CellChanged.
            IsLineItemCustomizationRunning = true;
            LineItemCustomization.Invoke();
            IsLineItemCustomizationRunning = false;
        }
    }
}
