/*
 * Code-behind for a sales-order status screen. Before InitializeComponent it adds two sets of
 * keyboard shortcut bindings built from the main view model, each from a view name and a list of
 * shortcut names, and on load it puts focus on the refresh button.
 */
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View.Transaction.SalesOrder
{
    public partial class SalesOrderNoInternetView : UserControl
    {
        public SalesOrderNoInternetView(SalesOrderViewModel salesOrderViewModel)
        {
            DataContext = salesOrderViewModel;
            // The bindings go on this control's own InputBindings, so they act only while keyboard
            // focus is inside it.
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection
                (salesOrderViewModel.Model.Model, "Evvevo.POS.Client.View.CollectionEntryView", false, new List<string>() { "Customer", "Payments", "Tender", "ClearCart", "CashDrawer", "viewShortcuts" }, false, false));
            // The second set uses the sales view's shortcut names; its fifth argument is true,
            // where the first set passes false.
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection
              (salesOrderViewModel.Model.Model, "Evvevo.POS.Client.View.SalesView", false, new List<string>() { "ReprintSearch", "settings", "viewShortcuts", "ReprintCashDrawer" }, true, false));
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshButton.Focus();
        }
    }
}
