/*
 * Code-behind that sets its SalesOrderViewModel as DataContext, then adds two shortcut binding
 * sets, first the collection-entry shortcuts and then the sales-view shortcuts, before
 * InitializeComponent. Once loaded, focus goes to the try-again button.
 */
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View.Transaction.SalesOrder
{
    public partial class SalesOrderUnauthorizedAccess : UserControl
    {
        public SalesOrderUnauthorizedAccess(SalesOrderViewModel salesOrderViewModel)
        {
            DataContext = salesOrderViewModel;
            // These bindings sit on this control, so they respond only to keys pressed while focus
            // is within it.
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection
                (salesOrderViewModel.Model.Model, "Evvevo.POS.Client.View.CollectionEntryView", false, new List<string>() { "Customer", "Payments", "Tender", "ClearCart", "CashDrawer", "viewShortcuts" }, false, false));
            // Only the fifth argument differs in kind from the first call: true here, false above.
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection
              (salesOrderViewModel.Model.Model, "Evvevo.POS.Client.View.SalesView", false, new List<string>() { "ReprintSearch", "settings", "viewShortcuts", "ReprintCashDrawer" }, true, false));
            InitializeComponent();
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus starts on the try-again button, so keyboard input goes to it without a click
            // first.
            TryagainButton.Focus();
        }

        private void FlyoutMenuSettings_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
