/*
 * A WPF view model for a pharmacy sale cart that mirrors the bill item list and selected item of a
 * PharmacySaleCart model and routes grid events to callbacks supplied by its creator. Setting
 * SelectedBillItem keeps the result of ToModel in CloneBillItem, writes the selection to the model
 * and runs CallBack. Before the update or customization callbacks run, the model's selection is
 * replaced with that stored value. BeginningEdit and the edit-more command share the
 * IsDirectQuantityEdit flag, and IsLineItemCustomizationRunning stops CellChanged from calling the
 * update callback while LineItemCustomization runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using System.Windows.Controls;
using System.Windows;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.SaleCart.Pharmacy.Model;
namespace Evvevo.POS.SaleCart.Pharmacy.WPF.ViewModel
{
    public class PharmacySaleCartViewModel : ViewModelBase<SaleCartBase>, ISaleCartModel
    {   
        private bool restrictQuantityEdit = false;

        public bool IsDirectQuantityEdit { get; set; } = false;

        public bool IsLineItemCustomizationRunning { get; set; } = false;

        public PharmacySaleCartViewModel(Action callback, Action<object> update,
            Action<object, string, bool> customization,
            Action lineItemCustomization,
             PharmacySaleCart model = null)
            : base(model)
        {
            // CallBack must be assigned before SelectedBillItem below, because that setter invokes
            // it.
            CallBack = callback;
            Upadte = update;
            Customization = customization;
            LineItemCustomization = lineItemCustomization;
            BillItem = (Model as PharmacySaleCart).BillItem;
            SelectedBillItem = (Model as PharmacySaleCart).SelectedBillItem;
            // The product image is shown only when the configuration enables it and the cart
            // density is Default; any other density collapses it.
            ShowProductImageInCart = BoolHelper.ToVisibility(AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart && ConfigFileResolver.ConfigInfo.CartDensitySizeType == AppSettings.CartDensitySizeType.Default);
        }

        private ICommand itemEditMoreClickCommand;
        public ICommand ItemEditMoreClickCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                return itemEditMoreClickCommand ?? (itemEditMoreClickCommand = new RelayCommand<Product>(ItemEditMoreButton));
            }
        }

        private ICommand enterClickCommand;
        public ICommand EnterClickCommand
        {
            get
            {
                return enterClickCommand ?? (enterClickCommand = new RelayCommand(LineItemCustomization));
            }
        }

        public Product CloneBillItem { get; set; }

        public Action CallBack { get; set; }

        public Action LineItemCustomization { get; set; }

        private Visibility isrestrictEdit;
        public Visibility IsrestrictEdit
        {
            get
            {
                return isrestrictEdit;
            }
            set
            {
                this.isrestrictEdit = value;
                // Only Collapsed sets RestrictQuantityEdit to true; Visible and Hidden both set it
                // to false.
                RestrictQuantityEdit = value == Visibility.Collapsed;
                OnPropertyChanged("IsrestrictEdit");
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

        public Action<object> Upadte { set; get; }

        public Action<object, string, bool> Customization { set; get; }

        private ObservableCollection<Product> billItem;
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

        private Visibility showProductImageInCart;
        public Visibility ShowProductImageInCart
        {
            get
            {
                return showProductImageInCart;
            }
            set
            {
                showProductImageInCart = value;
                OnPropertyChanged("ShowProductImageInCart");
            }
        }

        private Product selectedBillItem;

        public Product SelectedBillItem
        {
            get
            {
                return selectedBillItem;
            }
            set
            {
                selectedBillItem = value;
                // The ToModel result of the new selection is kept so later handlers can write it
                // back to the model before notifying.
                CloneBillItem = selectedBillItem.ToModel();
                (Model as PharmacySaleCart).SelectedBillItem = selectedBillItem;
                OnPropertyChanged("SelectedBillItem");
                // CallBack runs after the property-changed notification, on every assignment,
                // including those made by UpdateCartItems and ItemEditMoreButton.
                CallBack.Invoke();
                // A grid captured by SelectionChanged is laid out once and then released, so later
                // selections do not refresh it again.
                if(dataGrid != null) {
                    dataGrid.UpdateLayout();
                    dataGrid = null;

                }
            }
        }
        DataGrid dataGrid;
        public void SelectionChanged(object sender, EventArgs e)
        {
            // The sender is kept only while nothing is selected, so the next selection can refresh
            // that grid's layout.
            if(SelectedBillItem == null) {
                dataGrid = sender as DataGrid;
            }
        }

        public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            (Model as PharmacySaleCart).SelectedBillItem = CloneBillItem;
            // While ItemEditMoreButton is running LineItemCustomization, cell edit endings do not
            // send an update, leaving that flow in charge.
            if (!IsLineItemCustomizationRunning)
            {
                IsDirectQuantityEdit = false;
                Upadte.Invoke(selectedBillItem);
            }
        }

        public void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
                CustomizationTrigger();
        }

        public void UpdateCartItems()
        {
            // Reloads both values from the model; assigning SelectedBillItem also refreshes
            // CloneBillItem and runs CallBack.
            BillItem = (Model as PharmacySaleCart).BillItem;
            SelectedBillItem = (Model as PharmacySaleCart).SelectedBillItem;
        }

        private void CustomizationTrigger()
        {
            (Model as PharmacySaleCart).SelectedBillItem = CloneBillItem;
            // The customization callback receives the selected item with an empty string and
            // false.
            Customization(selectedBillItem, string.Empty, false);
        }

        public void BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            IsDirectQuantityEdit = true;
        }

        public void ItemEditMoreButton(Product product)
        {
            // If a cell edit has begun, the button commits that edit through the update callback
            // instead of opening line item customization.
            if (IsDirectQuantityEdit)
            {
                (Model as PharmacySaleCart).SelectedBillItem = CloneBillItem;
                IsDirectQuantityEdit = false;
                Upadte.Invoke(selectedBillItem);
            }
            else
            {
                if(product != null)
                {
                    // A null product keeps the current selection, so customization runs on
                    // whatever item is already selected.
                    SelectedBillItem = product;
                }
                // The flag stays true only for the duration of the LineItemCustomization call, so
                // any CellChanged raised during it skips the update.
                IsLineItemCustomizationRunning = true;
                LineItemCustomization();
                IsLineItemCustomizationRunning = false;
            }
        }
    }
}
