/*
 * Hosts the starting sales-invoice screen, bound to the view model passed in. Before the XAML is
 * built, the constructor adds keyboard shortcut bindings taken from two shortcut sets, each
 * limited to a named list of shortcuts. When the control loads, it picks which button gets initial
 * keyboard focus.
 */
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for InitialSalesInvoice.xaml
    /// </summary>
    public partial class InitialSalesInvoice : UserControl
    {
        public InitialSalesInvoice(SalesInvoiceViewModel model)
        {
            this.DataContext = model;
            // The shortcuts come from two view keys and are added to this control's own
            // InputBindings, so they fire from anywhere inside it.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model.Model, "Evvevo.POS.Client.View.CollectionEntryView", false,
                    new System.Collections.Generic.List<string> { "Customer", "Payments", "Tender", "ClearCart", "CashDrawer", "viewShortcuts" }, false, false));
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model.Model, "Evvevo.POS.Client.View.SalesView", false,
                    new System.Collections.Generic.List<string> { "ReprintSearch", "settings", "viewShortcuts", "ReprintCashDrawer" }, true, false));
            InitializeComponent();
        }

        /// <summary>
        /// Focus calls run in order, so the last one wins: if AddedButton is visible it takes
        /// focus, otherwise AddButton if visible, otherwise RefreshButton.
        /// </summary>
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
            if (AddedButton.Visibility == Visibility.Visible)
            {
                AddedButton.Focus();
            }
        }
    }
}
