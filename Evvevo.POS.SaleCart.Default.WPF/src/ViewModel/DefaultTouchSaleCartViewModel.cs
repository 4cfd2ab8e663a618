/*
 * Backs the touch-layout sale cart grid: it mirrors the cart model's bill items and selected item,
 * and turns grid events and commands into calls on callbacks supplied by its creator. Setting the
 * selection snapshots the item into CloneBillItem, writes it back to the model and fires CallBack.
 * After BeginningEdit, the next edit-more command restores the model's selection to that snapshot
 * and hands the current item to Upadte instead of opening line-item customization. Row-number and
 * scroll-viewer layout values follow the right-hand option in the config.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.SaleCart.Default.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.SaleCart.Default.WPF.ViewModel
{
    public class DefaultTouchSaleCartViewModel : ViewModelBase<Core.Extension.SaleCartBase>, ISaleCartModel
    {

        /// <summary>
        /// Set by BeginningEdit and cleared only by ItemEditMoreButton; while true, the edit-more
        /// command reports the edit instead of opening customization.
        /// </summary>
        public bool IsDirectQuantityEdit { get; set; } = false;

        private ObservableCollection<Product> billItem;
        private Product selectedBillItem;
        private ICommand enterClickCommand;
        private ICommand itemEditMoreClickCommand;
        /// <summary>
        /// Grid captured by SelectionChanged while nothing is selected; the next SelectedBillItem
        /// assignment refreshes its layout once and drops the reference.
        /// </summary>
        private DataGrid dataGrid;
        private Visibility isrestrictEdit;
        private ICommand scrollCommand;
        private Visibility emptyHeaderVisibility = Visibility.Collapsed;
        private Thickness scrollViewerMargin;
        private double rowNumberWidth;
        private Thickness rowNumberMargin;

        /// <summary>
        /// Every model access casts to DefaultSaleCart, so the model must be one. With the
        /// right-hand option, row numbers get width 28, the RHS margin resource and a visible empty
        /// header; otherwise they get width 23 and the LHS margin.
        /// </summary>
        public DefaultTouchSaleCartViewModel(Action callback, Action<object> update, Action<object, string, bool> customization, Action lineItemCustomization, DefaultSaleCart model = null) : base(model)
        {
            // Callbacks are assigned first because the SelectedBillItem assignment below already
            // invokes CallBack.
            this.CallBack = callback;
            this.Upadte = update;
            this.Customization = customization;
            this.LineItemCustomization = lineItemCustomization;
            this.BillItem = (Model as DefaultSaleCart).BillItem;
            // Goes through the setter, so construction itself takes a snapshot, writes the model
            // and fires CallBack.
            this.SelectedBillItem = (Model as DefaultSaleCart).SelectedBillItem;
            if (Core.Settings.ConfigFileResolver.ConfigInfo.EnableRightHandOption)
            {
                EmptyHeaderVisibility = Visibility.Visible;
                RowNumberWidth = 28;
                RowNumberMargin = (Thickness)Application.Current.Resources["SalescartRowNumberMarginRHS"];
            }
            else
            {
                EmptyHeaderVisibility = Visibility.Collapsed;
                RowNumberWidth = 23;
                RowNumberMargin = (Thickness)Application.Current.Resources["SalescartRowNumberMarginLHS"];
            }
        }

        /// <summary>
        /// All three commands are created on first access and then reused.
        /// </summary>
        public ICommand ItemEditMoreClickCommand
        {
            get { return itemEditMoreClickCommand ?? (itemEditMoreClickCommand = new RelayCommand<Product>(ItemEditMoreButton)); }
        }
        public ICommand EnterClickCommand
        {
            get { return enterClickCommand ?? (enterClickCommand = new RelayCommand(LineItemCustomization)); }
        }

        public ICommand ScrollCommand
        {
            get { return scrollCommand ?? (scrollCommand = new RelayCommand<ScrollChangedEventArgs>(Scroll)); }
        }

        /// <summary>
        /// Holds the ToModel result taken at each selection; after a direct edit it becomes the
        /// model's selected item again.
        /// </summary>
        public Product CloneBillItem { get; set; }
        public Action CallBack { get; set; }
        public Action<object> Upadte { get; set; }
        public Action LineItemCustomization { get; set; }
        public Action<object, string, bool> Customization { get; set; }

        public Visibility EmptyHeaderVisibility
        {
            get
            {
                return emptyHeaderVisibility;
            }
            set
            {
                emptyHeaderVisibility = value;
                OnPropertyChanged("EmptyHeaderVisibility");
            }
        }

        public Thickness ScrollViewerMargin
        {
            get
            {
                return scrollViewerMargin;
            }
            set
            {
                scrollViewerMargin = value;
                OnPropertyChanged("ScrollViewerMargin");
            }
        }
        public double RowNumberWidth
        {
            get
            {
                return rowNumberWidth;
            }
            set
            {
                rowNumberWidth = value;
                OnPropertyChanged("RowNumberWidth");
            }
        }
        public Thickness RowNumberMargin
        {
            get
            {
                return rowNumberMargin;
            }
            set
            {
                rowNumberMargin = value;
                OnPropertyChanged("RowNumberMargin");
            }
        }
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

        public Product SelectedBillItem
        {
            get
            {
                return selectedBillItem;
            }
            // Order matters: the snapshot is taken and the model updated before CallBack runs, so
            // the callback sees the new selection, and change notification follows it.
            set
            {
                selectedBillItem = value;
                CloneBillItem = selectedBillItem.ToModel();
                (Model as DefaultSaleCart).SelectedBillItem = selectedBillItem;
                CallBack.Invoke();
                OnPropertyChanged("SelectedBillItem");
                // Only a grid captured by SelectionChanged while the selection was empty is
                // refreshed, and only once.
                if (dataGrid != null)
                {
                    dataGrid.UpdateLayout();
                    dataGrid = null;
                }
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
                OnPropertyChanged("IsrestrictEdit");
            }
        }

        /// <summary>
        /// Re-reads both values from the model; reassigning the selection fires CallBack and
        /// retakes the snapshot.
        /// </summary>
        public void UpdateCartItems()
        {
            BillItem = (Model as DefaultSaleCart).BillItem;
            SelectedBillItem = (Model as DefaultSaleCart).SelectedBillItem;
        }

        /// <summary>
        /// Keeps the sender only while nothing is selected, so the selection setter can refresh
        /// that grid's layout.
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
            LineItemCustomization.Invoke();
        }

        /// <summary>
        /// Any cell edit begun in the grid sets the flag that changes what the edit-more command
        /// does.
        /// </summary>
        public void BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            IsDirectQuantityEdit = true;
        }

        /// <summary>
        /// Two paths. After a cell edit, the model's selection is set straight to the snapshot,
        /// bypassing the setter, so no CallBack fires and no new snapshot is taken. Without one,
        /// the given product is selected and customization opens.
        /// </summary>
        public void ItemEditMoreButton(Product product)
        {
            if (IsDirectQuantityEdit)
            {
                (Model as DefaultSaleCart).SelectedBillItem = CloneBillItem;
                IsDirectQuantityEdit = false;
                // Passes the view model's current item, not the snapshot the model now holds.
                Upadte.Invoke(selectedBillItem);
            }
            else
            {
                if (product != null)
                {
                    // A null product keeps the current selection; otherwise the setter fires
                    // CallBack before customization opens.
                    SelectedBillItem = product;
                }
                LineItemCustomization.Invoke();
            }
        }

        /// <summary>
        /// Accepts only ScrollChangedEventArgs raised by a ScrollViewer; anything else is ignored.
        /// With the vertical scrollbar shown, the right margin is 8 without the right-hand option
        /// and 0 with it, whichever AlwaysOnScrollBar is set. With the scrollbar hidden, left-hand
        /// layouts get 8 and right-hand layouts keep their previous margin.
        /// </summary>
        public void Scroll(object parameter)
        {
            ScrollChangedEventArgs e = parameter as ScrollChangedEventArgs;
            if (e != null)
            {
                ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
                if (scrollViewer != null)
                {
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        if (Core.Settings.ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                        {
                            if (!Core.Settings.ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                            {
                                ScrollViewerMargin = new Thickness(0, 0, 8, 0);
                            }
                            else
                            {
                                ScrollViewerMargin = new Thickness(0, 0, 0, 0);
                            }
                        }
                        else
                        {
                            if (!Core.Settings.ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                            {
                                ScrollViewerMargin = new Thickness(0, 0, 8, 0);
                            }
                            else
                            {
                                ScrollViewerMargin = new Thickness(0, 0, 0, 0);
                            }
                        }
                    }
                    else
                    {
                        // A right-hand layout falls through with its margin unchanged.
                        if (!Core.Settings.ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                        {
                            ScrollViewerMargin = new Thickness(0, 0, 8, 0);
                        }
                    }
                }
            }
        }
    }
}
