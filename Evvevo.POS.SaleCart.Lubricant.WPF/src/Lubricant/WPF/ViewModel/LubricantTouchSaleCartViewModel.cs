/*
 * Exposes a lubricant sale cart's bill items and selected item to a WPF touch grid, and routes
 * grid events and commands to callbacks supplied by the host. Selecting an item writes it to the
 * model, stores the result of ToModel in CloneBillItem and runs CallBack. A grid cell edit sets
 * IsDirectQuantityEdit, and ending it writes the clone back to the model and passes the selected
 * item to Upadte. The edit-more button does the same while an edit is open, and otherwise selects
 * the product and runs LineItemCustomization.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.SaleCart.Lubricant.Model;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;

namespace Evvevo.POS.SaleCart.Lubricant.WPF.ViewModel
{
    public class LubricantTouchSaleCartViewModel:ViewModelBase<SaleCartBase>,Evvevo.POS.CoreHelper.DataBase.Models.ISaleCartModel
    {
        System.Collections.ObjectModel.ObservableCollection<Product> billItem;
        Product selectedBillItem;
        System.Windows.Input.ICommand enterClickCommand;
        System.Windows.Input.ICommand itemEditMoreClickCommand;
        System.Windows.Visibility isrestrictEdit;
        public bool IsDirectQuantityEdit { get; set; } = false;
        /// <summary>
        /// The casts below assume the model is a LubricantSaleCart.
        /// </summary>
        public LubricantTouchSaleCartViewModel(System.Action callback, System.Action<object> update, System.Action<object, string, bool> customization,System.Action lineItemCustomization,LubricantSaleCart model = null) : base(model)
        {
            CallBack = callback;
            Upadte = update;
            LineItemCustomization = lineItemCustomization;
            Customization = customization;
            BillItem = (this.Model as LubricantSaleCart).BillItem;
            // The callbacks are assigned first because this setter invokes CallBack.
            SelectedBillItem = (this.Model as LubricantSaleCart).SelectedBillItem;
        }

        #region Command
        public System.Windows.Input.ICommand EnterClickCommand
        {
            get
            {
                // Built once on first access, so it keeps the LineItemCustomization delegate held
                // at that moment, even if the property is reassigned later.
                return enterClickCommand ?? (enterClickCommand = new RelayCommand(LineItemCustomization));
            }
        }

        public System.Windows.Input.ICommand ItemEditMoreClickCommand
        {
            get
            {
                return itemEditMoreClickCommand ?? (itemEditMoreClickCommand = new RelayCommand<Evvevo.POS.CoreHelper.DataBase.Models.Product>(ItemEditMoreButton));
            }
        }
        #endregion

        public Evvevo.POS.CoreHelper.DataBase.Models.Product CloneBillItem
        {
            get;
            set;
        }
        public System.Action CallBack
        {
            get;set;
        }
        public System.Action LineItemCustomization
        {
            get; set;
        }
        public System.Action<object> Upadte
        {
            get;set;
        }
        public System.Action<object,string,bool> Customization
        {
            get;set;
        }

        public System.Collections.ObjectModel.ObservableCollection<Evvevo.POS.CoreHelper.DataBase.Models.Product> BillItem
        {
            get { return billItem; }
            set
            {
                billItem = value;
                OnPropertyChanged("BillItem");
            }
        }
        public System.Windows.Visibility IsrestrictEdit
        {
            get { return isrestrictEdit; }
            set { isrestrictEdit = value; OnPropertyChanged("IsrestrictEdit"); }
        }

        public Evvevo.POS.CoreHelper.DataBase.Models.Product SelectedBillItem
        {
            get { return selectedBillItem; }
            set
            {
                selectedBillItem = value;
                // Taken at selection time; the cell-edit and edit-more paths later put this value
                // into the model's SelectedBillItem.
                CloneBillItem = selectedBillItem.ToModel();
                (this.Model as LubricantSaleCart).SelectedBillItem = selectedBillItem;
                CallBack.Invoke();
                OnPropertyChanged("SelectedBillItem");
            }
        }

        public void UpdateCartItems()
        {
            BillItem = (this.Model as LubricantSaleCart).BillItem;
            // Going through the setter refreshes CloneBillItem and invokes CallBack again, even
            // when the selection is unchanged.
            SelectedBillItem = (this.Model as LubricantSaleCart).SelectedBillItem;
        }

        public void CellChanged(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            (this.Model as LubricantSaleCart).SelectedBillItem = CloneBillItem;
            // Cleared so that the next edit-more click opens customization instead of committing.
            IsDirectQuantityEdit = false;
            Upadte(selectedBillItem);
        }

        public void MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LineItemCustomization();
        }

        public void BeginningEdit(object sender, System.Windows.Controls.DataGridBeginningEditEventArgs e)
        {
            // Marks an open grid edit, which ItemEditMoreButton checks to choose between
            // committing and customizing.
            IsDirectQuantityEdit = true;
        }

        public void ItemEditMoreButton(Product product)
        {
            // A click that arrives during a direct grid edit is handled like CellChanged, and no
            // customization opens.
            if (IsDirectQuantityEdit)
            {
                (this.Model as LubricantSaleCart).SelectedBillItem = CloneBillItem;
                IsDirectQuantityEdit = false;
                Upadte(selectedBillItem);
            }
            else
            {
                // A null product keeps the current selection and still opens customization.
                if (product != null)
                {
                    SelectedBillItem = product;
                }
                LineItemCustomization();
            }
        }

        void CustomizationTrigger()
        {
            (this.Model as LubricantSaleCart).SelectedBillItem = CloneBillItem;
            // The model gets the clone first, then Customization receives the selected item with
            // an empty string and false.
            Customization(selectedBillItem, string.Empty, false);
        }
    }
}
