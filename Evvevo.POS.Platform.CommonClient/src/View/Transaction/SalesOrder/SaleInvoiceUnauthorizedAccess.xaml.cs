/*
 * Code-behind for the screen shown when access to a sale invoice is refused. It binds the invoice
 * view model and attaches the same two shortcut binding sets as the sales order screen, using the
 * same names and flags. Once loaded, it moves focus to the try-again button.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View.Transaction.SalesOrder
{
    /// <summary>
    /// Interaction logic for SaleInvoiceUnauthorizedAccess.xaml
    /// </summary>
    public partial class SaleInvoiceUnauthorizedAccess : UserControl
    {
        public SaleInvoiceUnauthorizedAccess(SalesInvoiceViewModel salesInvoiceViewModel)
        {
            this.DataContext = salesInvoiceViewModel;
            // Bindings are built from the invoice view model's Model.Model, the same source the
            // sales order screen uses for its own bindings.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(salesInvoiceViewModel.Model.Model,
              "Evvevo.POS.Client.View.CollectionEntryView", false,
              new List<string>() {
            "Customer",
            "Payments",
            "Tender",
            "ClearCart",
            "CashDrawer",
            "viewShortcuts"
          }, false, false));

            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(salesInvoiceViewModel.Model.Model,
                "Evvevo.POS.Client.View.SalesView", false,
                new System.Collections.Generic.List<string>() {
                "ReprintSearch",
            "settings",
            "viewShortcuts",
            "ReprintCashDrawer"
               }, true, false));
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A focused button can be pressed with Enter or Space, so the user can retry without
            // the mouse.
            TryagainButton.Focus();
        }

        void FlyoutMenuSettings_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
