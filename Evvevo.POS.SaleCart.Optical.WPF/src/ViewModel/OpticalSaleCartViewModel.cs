using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.SaleCart.Optical.Model;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.SaleCart.Optical.WPF.ViewModel
{
    /// <summary>
    /// View model for the optical cart grid. It relays edits and customisation requests to host
    /// callbacks and keeps the model's SelectedBillItem in step.
    /// </summary>
    public class OpticalSaleCartViewModel : ViewModelBase<SaleCartBase>, ISaleCartModel
    {
        #region Fields

        private ObservableCollection<Product> billItem;
        private Product selectedBillItem;
        private ICommand enterClickCommand;
        private ICommand rxClickCommand;        
        private ICommand discountClickCommand;
        private ICommand itemEditMoreClickCommand;
        private bool rxVisiblity;
        private Visibility isrestrictEdit;
        private DataGrid dataGrid;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OpticalSaleCartViewModel"/> class.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="update">The update.</param>
        /// <param name="customization">The customization.</param>
        /// <param name="lineItemCustomization">The line item customization.</param>
        /// <param name="model">The model.</param>
        public OpticalSaleCartViewModel(Action callback, Action<object> update, Action<object, string,bool> customization, Action lineItemCustomization, SaleCartBase model = null) :
            base(model)
        {
            this.CallBack = callback;
            this.Upadte = update;
            this.Customization = customization;
            this.LineItemCustomization = lineItemCustomization;
            // The model must be an OpticalSaleCart; otherwise the cast gives null and this line
            // throws.
            this.BillItem = (this.Model as OpticalSaleCart).BillItem;
            this.SelectedBillItem = (this.Model as OpticalSaleCart).SelectedBillItem;
            // The prescription (Rx) entry is offered only for regular sales.
            this.RxVisiblity = Model.CurrentCartType == CartType.Regular ? true : false;
        }

        /// <summary>
        /// Gets the item edit more click command.
        /// </summary>
        /// <value>
        /// The item edit more click command.
        /// </value>
        public ICommand ItemEditMoreClickCommand => this.itemEditMoreClickCommand ?? (this.itemEditMoreClickCommand = new RelayCommand<Product>(ItemEditMoreButton));
        
        /// <summary>
        /// Gets or sets a value indicating whether this instance is direct quantity edit.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is direct quantity edit; otherwise, <c>false</c>.
        /// </value>
        public bool IsDirectQuantityEdit { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is line item customization running.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is line item customization running; otherwise, <c>false</c>.
        /// </value>
        public bool IsLineItemCustomizationRunning { get; set; } = false;
        /// <summary>
        /// Gets the enter click command.
        /// </summary>
        /// <value>
        /// The enter click command.
        /// </value>
        public ICommand EnterClickCommand
        {
            get
            {
                // Enter runs the host's line-item customisation directly, without setting
                // IsLineItemCustomizationRunning.
                return enterClickCommand ?? (enterClickCommand = new RelayCommand(this.LineItemCustomization));
            }
        }

        /// <summary>
        /// Gets the rx click command.
        /// </summary>
        /// <value>
        /// The rx click command.
        /// </value>
        public ICommand RxClickCommand
        {
            //select product and input rx value
            get
            {
                return rxClickCommand ?? (rxClickCommand = new RelayCommand<object>(this.RxTrigger));
            }
        }

        /// <summary>
        /// Gets the clone bill item.
        /// </summary>
        /// <value>
        /// The clone bill item.
        /// </value>
        public Product CloneBillItem { get; set; }

        /// <summary>
        /// Gets the discount click command.
        /// </summary>
        /// <value>
        /// The discount click command.
        /// </value>
        public ICommand DiscountClickCommand
        {
            get
            {
                return discountClickCommand ?? (discountClickCommand = new RelayCommand(DiscountTrigger));
            }
        }

        /// <summary>
        /// For Cart Refresh
        /// </summary>
        public Action CallBack { get; set; }
        /// <summary>
        /// Gets or sets the line item customization.
        /// </summary>
        /// <value>
        /// The line item customization.
        /// </value>
        public Action LineItemCustomization { get; set; }

        /// <summary>
        /// For Cart Update
        /// </summary>
        public Action<object> Upadte { get; set; }
        /// <summary>
        /// Gets or sets the customization.
        /// </summary>
        /// <value>
        /// The customization.
        /// </value>
        public Action<object,string,bool> Customization { get; set; }

        /// <summary>
        /// Gets the restrict edit.
        /// </summary>
        /// <value>
        /// The restrict edit.
        /// </value>
        public Visibility IsrestrictEdit
        {
            get
            {
                return this.isrestrictEdit;
            }

            set
            {
                this.isrestrictEdit = value;
                OnPropertyChanged("IsrestrictEdit");
            }
        }

        /// <summary>
        /// Gets the bill item.
        /// </summary>
        /// <value>
        /// The bill item.
        /// </value>
        public ObservableCollection<Product> BillItem
        {
            get
            {
                return this.billItem;
            }

            set
            {
                this.billItem = value;
                OnPropertyChanged("BillItem");
            }
        }

        /// <summary>
        /// Gets the rx visiblity.
        /// </summary>
        /// <value>
        /// The rx visiblity.
        /// </value>
        public bool RxVisiblity
        {
            get
            {
                return this.rxVisiblity;
            }

            set
            {
                this.rxVisiblity = value;
                OnPropertyChanged("RxVisiblity");
            }
        }

        /// <summary>
        /// Gets the selected bill item.
        /// </summary>
        /// <value>
        /// The selected bill item.
        /// </value>
        public Product SelectedBillItem
        {
            get
            {
                return this.selectedBillItem;
            }

            set
            {
                this.selectedBillItem = value;
                // The clone is a snapshot taken on selection. The edit handlers below put it back
                // on the model, so the setter must not receive null, or ToModel() is called on
                // null.
                this.CloneBillItem = this.selectedBillItem.ToModel();
                (this.Model as OpticalSaleCart).SelectedBillItem = this.selectedBillItem;
                OnPropertyChanged("SelectedBillItem");
                // Every selection change refreshes the cart through the host callback, including
                // the one in the constructor.
                CallBack();
            }
        }

        /// <summary>
        /// Cells the changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridCellEditEndingEventArgs"/> instance containing the event data.</param>
        public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            (this.Model as OpticalSaleCart).SelectedBillItem = this.CloneBillItem;
            // Skipped during customisation, so an edit ending inside a customisation dialog does
            // not also push an update.
            if (!IsLineItemCustomizationRunning)
            {
                this.IsDirectQuantityEdit = false;
                // The model holds the pre-edit clone while the edited item is passed to Upadte, so
                // the host can compare old and new.
                this.Upadte(this.selectedBillItem);
            }
        }

        public void SelectionChanged(object sender, EventArgs e)
        {
            // The grid is captured only while nothing is selected.
            if (this.SelectedBillItem == null)
                this.dataGrid = sender as DataGrid;
        }

        public void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The flag is raised around the callback so CellChanged does not fire a second update.
            // The callback is synchronous, and the flag is not reset if it throws.
            this.IsLineItemCustomizationRunning = true;
            LineItemCustomization();
            IsLineItemCustomizationRunning = false;
        }

        public void BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Marks a quantity edit in progress. The next ItemEditMoreButton press then commits
            // that edit instead of opening customisation.
            this.IsDirectQuantityEdit = true;
        }

        public void ItemEditMoreButton(Product product)
        {
            // A pending direct edit is committed first, the same way CellChanged commits, and
            // customisation is not opened.
            if (this.IsDirectQuantityEdit)
            {
                (this.Model as OpticalSaleCart).SelectedBillItem = this.CloneBillItem;
                this.IsDirectQuantityEdit = false;
                this.Upadte(this.selectedBillItem);
            }
            else
            {
                // A null product keeps the current selection.
                if (product != null)
                    this.SelectedBillItem = product;

                IsLineItemCustomizationRunning = true;
                LineItemCustomization();
                IsLineItemCustomizationRunning = false;
            }
        }

        /// <summary>
        /// Customizations the trigger.
        /// </summary>
        private void CustomizationTrigger()
        {
            (this.Model as OpticalSaleCart).SelectedBillItem = this.CloneBillItem;
            Customization(this.selectedBillItem, string.Empty, false);
        }

        /// <summary>
        /// RXes the trigger.
        /// </summary>
        private void RxTrigger(object product)
        {
            // The true flag marks this as prescription entry. The clicked product is passed, not
            // the selection.
            Customization(product, string.Empty, true);
        }

        private void DiscountTrigger()
        {
            (this.Model as OpticalSaleCart).SelectedBillItem = CloneBillItem;
            IsLineItemCustomizationRunning = true;
            LineItemCustomization();
            IsLineItemCustomizationRunning = false;
        }

        /// <summary>
        /// Rebinds after the host replaces the model's items. Setting the selection again takes a
        /// fresh clone and calls CallBack.
        /// </summary>
        public void UpdateCartItems()
        {
            this.BillItem = (this.Model as OpticalSaleCart).BillItem;
            this.SelectedBillItem = (this.Model as OpticalSaleCart).SelectedBillItem;            
        }
    }
}
