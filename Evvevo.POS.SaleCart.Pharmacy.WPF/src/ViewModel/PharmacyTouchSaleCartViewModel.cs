namespace Evvevo.POS.SaleCart.Pharmacy.WPF.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;

    using Core.Extension;

    using CoreHelper.DataBase.Models;
    using Model;
    using Evvevo.POS.WPF.Shared.ViewModel;

    /// <summary>
    /// Touch cart view model. It mirrors the model's BillItem and SelectedBillItem and writes
    /// selection changes back to the model.
    /// </summary>
    public class PharmacyTouchSaleCartViewModel : ViewModelBase<SaleCartBase>, ISaleCartModel
    {
        private ObservableCollection<Product> billItem;
        private Product selectedBillItem;

        /// <summary>
        /// callback, customization and lineItemCustomization are invoked without null checks later,
        /// so callers must pass non-null actions. update is not stored.
        /// </summary>
        public PharmacyTouchSaleCartViewModel(Action callback, Action<object> update, Action<object, string, bool> customization, Action lineItemCustomization, PharmacySaleCart model = null) : base(model)
        {
            this.CallBack = callback;
            this.Customization = customization;
            this.LineItemCustomization = lineItemCustomization;
            // Setting SelectedBillItem here runs its setter, which calls CallBack. CallBack must
            // therefore be assigned first.
            this.BillItem = (this.Model as PharmacySaleCart).BillItem;
            this.SelectedBillItem = (this.Model as PharmacySaleCart).SelectedBillItem;

        }

        /// <summary>
        /// Gets or sets more button in bill item touch view
        /// </summary>
        public ICommand ItemEditMoreClickCommand
        {
            get
            {
                return itemEditMoreClickCommand ?? (itemEditMoreClickCommand = new RelayCommand<Product>(this.ItemEditMoreButton));
            }
        }

        private ICommand itemEditMoreClickCommand;
        /// <summary>
        /// key down action
        /// </summary>
        private ICommand enterClickCommand;

        /// <summary>
        /// The command is created once, from the LineItemCustomization held at that time. Replacing
        /// the property later does not change it.
        /// </summary>
        public ICommand EnterClickCommand => enterClickCommand ??
            (enterClickCommand = new RelayCommand(this.LineItemCustomization));

        /// <summary>
        /// Clone bill item entire model
        /// </summary>
        public Product CloneBillItem { get; set; }

        /// <summary>
        /// Selected bill item call back action
        /// </summary>
        public Action CallBack { get; set; }

        /// <summary>
        /// call back action for bill item customization
        /// </summary>
        public Action LineItemCustomization { get; set; }

        /// <summary>
        /// restrict to edit on higher view
        /// </summary>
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
                this.OnPropertyChanged("IsrestrictEdit");
            }
        }

        /// <summary>
        /// Customization invokation
        /// </summary>
        public Action<object, string, bool> Customization { get; set; }

        /// <summary>
        /// Sets sales cart bill item touch
        /// </summary>
        public ObservableCollection<Product> BillItem
        {
            get
            {
                return this.billItem;
            }
            set
            {
                this.billItem = value;
                this.OnPropertyChanged("BillItem");
            }
        }

        /// <summary>
        /// Sets sales cart selected bill item
        /// </summary>
        public Product SelectedBillItem
        {
            get
            {
                return this.selectedBillItem;
            }
            set
            {
                this.selectedBillItem = value;
                (this.Model as PharmacySaleCart).SelectedBillItem = this.selectedBillItem;
                // Clone taken on every selection, so CustomizationTrigger can hand the model a
                // copy. A null selection throws here unless ToModel accepts null.
                this.CloneBillItem = this.selectedBillItem.ToModel();
                this.OnPropertyChanged("SelectedBillItem");
                // Runs on every selection change, including the ones made during construction and
                // in UpdateCartItems.
                this.CallBack.Invoke();
            }
        }

        /// <summary>
        /// MouseDoubleClick customization bill item
        /// </summary>
        /// <param name="sender">sender of the object</param>
        /// <param name="e">mouse button event</param>
        public void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.CustomizationTrigger();
        }

        /// <summary>
        /// Update Sales Cart Items
        /// </summary>
        public void UpdateCartItems()
        {
            this.BillItem = (this.Model as PharmacySaleCart).BillItem;
            // Re-reading SelectedBillItem also refreshes the clone and calls CallBack again.
            this.SelectedBillItem = (this.Model as PharmacySaleCart).SelectedBillItem;
        }

        /// <summary>
        /// invoke customization save the conversion, batch and serial
        /// </summary>
        private void CustomizationTrigger()
        {
            (this.Model as PharmacySaleCart).SelectedBillItem = this.CloneBillItem;
            // The model gets the clone, but Customization receives the selected original item.
            this.Customization.Invoke(this.selectedBillItem,string.Empty,false);
        }

        /// <summary>
        /// Item edit more button
        /// </summary>
        public void ItemEditMoreButton(Product product)
        {
            // A null product keeps the current selection, but LineItemCustomization still runs.
            if (product != null)
            {
                this.SelectedBillItem = product;
            }
            this.LineItemCustomization.Invoke();
        }
    }
}
