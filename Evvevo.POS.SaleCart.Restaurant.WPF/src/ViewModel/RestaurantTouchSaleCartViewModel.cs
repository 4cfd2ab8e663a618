/*
 * View model for the touch sale-cart grid. It wraps a RestaurantSaleCart and mirrors the cart's
 * BillItem collection and SelectedBillItem, and each selection stores the ToModel result of the
 * chosen item in CloneBillItem. Grid events route to the supplied callbacks. BeginningEdit sets
 * IsDirectQuantityEdit, so the next ItemEditMoreButton call writes CloneBillItem back and calls
 * Upadte instead of opening line-item customization. Setting SelectedBillItem also calls CallBack
 * and refreshes a DataGrid that SelectionChanged stored while nothing was selected.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.SaleCart.Restaurant.Model;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.SaleCart.Restaurant.WPF.ViewModel
{
    public class RestaurantTouchSaleCartViewModel : ViewModelBase<Core.Extension.SaleCartBase> , ISaleCartModel
    {
        /// <summary>
        /// CallBack is assigned before SelectedBillItem because that setter invokes CallBack.
        /// </summary>
        public RestaurantTouchSaleCartViewModel(Action callback, Action<object> update, Action<object, string, bool> customization, Action lineItemCustomization, RestaurantSaleCart model = null) : base(model)
        {
            CallBack = callback;
            Upadte = update;
            Customization = customization;
            LineItemCustomization = lineItemCustomization;
            BillItem =  (Model as RestaurantSaleCart).BillItem;
            SelectedBillItem = (Model as RestaurantSaleCart).SelectedBillItem;
        }
       
        /// <summary>
        /// Re-reads both values from the cart, raising change notifications. The selection goes
        /// through the setter, so CallBack runs again.
        /// </summary>
        public void UpdateCartItems()
        {
            BillItem = (Model as RestaurantSaleCart).BillItem;
            SelectedBillItem = (Model as RestaurantSaleCart).SelectedBillItem;
        }
        ICommand itemEditMoreClickCommand;
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public ICommand ItemEditMoreClickCommand => itemEditMoreClickCommand ??
             (itemEditMoreClickCommand = new RelayCommand<Product>(ItemEditMoreButton));
        
        ICommand enterClickCommand;
        DataGrid dataGrid;
        /// <summary>
        /// The LineItemCustomization delegate is captured when this property is first read.
        /// Assigning LineItemCustomization later doesn't change what Enter runs.
        /// </summary>
        public ICommand EnterClickCommand => enterClickCommand ??
             (enterClickCommand = new RelayCommand(LineItemCustomization));
        /// <summary>
        /// Holds the ToModel result for the most recent selection; the edit paths write it back
        /// into the cart's SelectedBillItem.
        /// </summary>
        public Product CloneBillItem { get; set; }
        public System.Action CallBack { get; set; }
        public Action<object> Upadte { get; set; }
        public Action LineItemCustomization { get; set; }
        public Action<object, string, bool> Customization { get; set; }
        /// <summary>
        /// Set by BeginningEdit and cleared by ItemEditMoreButton; it decides what the next
        /// ItemEditMoreButton call does.
        /// </summary>
        public bool IsDirectQuantityEdit { get; set; } = false;
        /// <summary>
        /// Puts CloneBillItem into the cart's selection, then passes the view model's own selected
        /// item to Upadte.
        /// </summary>
        public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            (Model as RestaurantSaleCart).SelectedBillItem = CloneBillItem;
            Upadte(selectedBillItem);
        }
        private Visibility isrestrictEdit;
        public Visibility IsrestrictEdit
        {
            get
            {
                return isrestrictEdit;
            }
            set
            {
                isrestrictEdit = value;
                OnPropertyChanged("IsrestrictEdit");
            }
        }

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
                // Recomputed on every assignment, so CloneBillItem matches the latest selection.
                CloneBillItem = selectedBillItem.ToModel();
                (Model as RestaurantSaleCart).SelectedBillItem = selectedBillItem;
                // CallBack runs before the property-changed notification is raised.
                CallBack();
                OnPropertyChanged("SelectedBillItem");
                // A grid stored by SelectionChanged is refreshed once, then the reference is
                // dropped.
                if(dataGrid != null)
                {
                    dataGrid.UpdateLayout();
                    dataGrid = null;
                }
            }
        }
        /// <summary>
        /// Keeps the sending DataGrid only while no item is selected, for the next SelectedBillItem
        /// assignment to refresh.
        /// </summary>
        public void SelectionChanged(object sender, EventArgs e)
        {
            if (SelectedBillItem == null)
            {
                dataGrid = sender as DataGrid;
            }
        }
        public void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LineItemCustomization();
        }
        private void CustomizationTrigger()
        {
            (Model as RestaurantSaleCart).SelectedBillItem = CloneBillItem;
            Customization(selectedBillItem, string.Empty,false);
        }
        public void BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            IsDirectQuantityEdit = true;
        }

        /// <summary>
        /// Without a pending direct edit, a non-null product becomes the selection before
        /// LineItemCustomization runs, and a null product keeps the current selection.
        /// </summary>
        public void ItemEditMoreButton(Product product)
        {
            if (IsDirectQuantityEdit)
            {
                (Model as RestaurantSaleCart).SelectedBillItem = CloneBillItem;
                IsDirectQuantityEdit = false;
                Upadte(selectedBillItem);
            }
            else
            {
                if (product != null)
                {
                    SelectedBillItem = product;
                }
                LineItemCustomization();
            }
        }
    }
}
