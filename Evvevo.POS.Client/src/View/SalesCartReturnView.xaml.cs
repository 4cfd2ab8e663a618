using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Client.View
{
    /// <summary>
    /// Interaction logic for SalesCartReturnView.xaml
    /// </summary>
    public partial class SalesCartReturnView : UserControl
    {
        /// <summary>
        /// The sales cart while its CartType is a sales return: the bill grid and the item search
        /// of the same SalesViewModel, with the shortcut keys of the touch sales view.
        /// </summary>
        public SalesCartReturnView(SalesViewModel model)
        {
            DataContext = model;
            List<string> shortCutWords = new List<string>(){"search","SalesCart","Customer",
                "salesReturn","CashDrawer","lastSaleInfo", "createNew" };
            if (AppSettings.WebReporter.AppType.ShowRateHistoryShortcut)
            {
                shortCutWords.AddRange(new string[] { "rateHistory", "allCustomerRateHistory" });
            }
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model, "Evvevo.POS.Client.View.SalesView", true, shortCutWords, false, false));
            InputBindings.AddRange(Evvevo.POS.Platform.SalesCustomization.Helpers.ShortcutBindings.GetBindingCollection(model.SalesCustmizationViewModel, "Evvevo.POS.Client.View.SalesView", true, new List<string>(){ "holdBill","recallBill",
            "BillDiscount","ClearCart",
            "cashDiscount","percentageDiscount",
            "CashDrawer"}));
            InitializeComponent();
        }

        public void SalesCartReturnViewLoaded(object sender, RoutedEventArgs e)
        {
            OnFocus();
        }

        /// <summary>
        /// As on the touch view, focus is handed to the item search.
        /// </summary>
        public void OnFocus()
        {
            (DataContext as SalesViewModel)?.SearchViewModel?.Focus();
        }
    }
}
