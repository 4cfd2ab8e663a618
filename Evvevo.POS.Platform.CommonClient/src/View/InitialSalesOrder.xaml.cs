/*
 * Shows the initial sales-order screen bound to the given view model, registers two groups of
 * keyboard shortcuts, and on load focuses the add button, or the refresh button when add is
 * hidden.
 */
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.CommonClient.Helpers;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for InitialSalesOrder.xaml
    /// </summary>
    public partial class InitialSalesOrder : UserControl
    {
        public InitialSalesOrder(SalesOrderViewModel model)
        {
            DataContext = model;
            // Shortcuts are attached before InitializeComponent, and only the listed names are
            // taken from each group.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model.Model, "Evvevo.POS.Client.View.CollectionEntryView", false, new System.Collections.Generic.List<string> { "Customer", "Payments", "Tender", "ClearCart", "CashDrawer", "viewShortcuts" }));
            // The trailing true flag is passed only for this second group.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model.Model, "Evvevo.POS.Client.View.SalesView", false, new System.Collections.Generic.List<string> { "ReprintSearch", "settings", "viewShortcuts", "ReprintCashDrawer" }, true));
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (AddButton.Visibility == Visibility.Visible)
            {
                AddButton.Focus();
            }
            else
            {
                RefreshButton.Focus();
            }
        }
    }
}
