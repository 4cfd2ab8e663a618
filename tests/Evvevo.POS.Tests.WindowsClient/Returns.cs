using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Tests.DataAccess;
using SQLiteNetExtensions.Extensions;
using Payment = Evvevo.POS.CoreHelper.DataBase.Models.Payment;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// A bill sold and part of it returned on the return screen: the goods and the cash
    /// tender as the sync brings them, the bill's lines found by the item search and paid in cash on
    /// the payment page, then the return screen opened from the menu, the bill picked, its lines
    /// ticked with the quantity coming back, Proceed, and the return paid on the payment page.
    /// </summary>
    internal static partial class Program
    {
        private static SalesViewModel Sales => Client.MainViewModel.SalesViewModel;

        /// <summary>
        /// The goods (prices inclusive of GST): Basmati Rice 425.00 at 5%, Olive Oil 389.50 at 18%,
        /// Rock Salt 22.00 at 5% and Cashew 250g 498.50 at 5% (the till's tax 1 is GST 18%, Shop's
        /// tax 2 GST 5%).
        /// </summary>
        private static Task stock(string argument)
        {
            // The formulas that tax the lines, total and round off the bill, as the sync brings them.
            syncedTaxFormulas(null);
            foreach (var (id, name, code, price, tax) in new[] { (301L, "Basmati Rice", "8902000000010", 425d, 2L), (302L, "Olive Oil", "8902000000027", 389.5d, 1L), (303L, "Rock Salt", "8902000000034", 22d, 2L), (304L, "Cashew 250g", "8902000000041", 498.5d, 2L) })
            {
                Till.AddProduct(id, name, code, price, 50);
                var product = Till.Connection.Find<Product>(id);
                product.TaxId = tax;
                Till.Connection.Update(product);
                // One batch in stock at this location, as Shop stocks its goods.
                Till.Connection.Insert(new SkuDetail
                {
                    Id = id * 10, ItemId = id, SkuNo = "B" + id, Price = price, Mrp = price, StockQuantity = 50, LocationId = 11,
                    PurchaseDate = DateTimeOffset.Now.AddMonths(-1), ExpiresAt = DateTimeOffset.Now.AddYears(1)
                });
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The cash tender as the sync brings it (offered to this product), and the tenders loaded
        /// again as the client loads them after a sync.
        /// </summary>
        private static async Task tenders(string argument)
        {
            int productCode = int.TryParse(ConfigFileResolver.ConfigInfo.ProductCode, out int code) ? code : 539;
            Till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 1, Name = "Cash", Type = "CASH", Status = "Active", AllowExcess = true, SupportedAddons = new List<SupportedAddons> { new SupportedAddons { ProductCode = productCode } } }, true);
            Till.Connection.InsertOrReplace(new PaymentGroup { Id = 1, Name = "CASH", Status = "ACTIVE", InvoicePrefix = "CA" });
            PaymentHelper.GetActivePayments(Till.SyncEngine);
            PaymentHelper.GetPaymentTypes(Till.SyncEngine);
            await Client.MainViewModel.SyncProcessViewModel.AssignClientHelper(CancellationToken.None);
            // A new bill begun, as after a sale (SaveSalesViewModel.ClearScreen): its payment page
            // takes the tenders loaded now.
            Client.MainViewModel.CreateNewSalesModel(false, Core.Domain.Models.CartType.Invoice, false, false);
            Trace("tenders " + string.Join(", ", PaymentHelper.PaymentAvailableTypes?.Select(i => i.CustomTypeName) ?? Enumerable.Empty<string>()));
        }

        /// <summary>
        /// A code scanned: the product the item search finds for it (GetSearchResult) put on the
        /// bill as the search puts a scanned product (ExecuteSearch, SearchModule.ProductSearch).
        /// </summary>
        private static async Task scan(string code)
        {
            double before = Sales.BillGridViewModel.ModelBillItem?.Sum(i => i.Quantity) ?? 0, total = Sales.TotalViewModel.TotalAmount;
            var search = Sales.SearchViewModel;
            var found = search.GetSearchResult(code);
            search.CurrentSearchModule = Core.Domain.Models.SearchModule.ProductSearch;
            search.ExecuteSearch(found.Single());
            await Idle(TimeSpan.FromSeconds(10), () => !Sales.BillGridViewModel.IsBindItemRunning && (Sales.BillGridViewModel.ModelBillItem?.Sum(i => i.Quantity) ?? 0) > before && Sales.TotalViewModel.TotalAmount != total);
            Trace("scan " + code);
        }

        /// <summary>
        /// Pay, the whole amount tendered in cash, Pay on the payment page, and the new sale (or
        /// return) begun from the page that shows the saved bill.
        /// </summary>
        private static async Task pay(string argument)
        {
            var page = Sales.PaymentViewModel.PaymentLibraryInstance.PaymentLibViewModel;
            Trace("pay");
            page.PayCommand.Execute(null);
            await Idle(TimeSpan.FromSeconds(15), () => page.IsPaymentPage && page.AvailableTypes?.Any() == true);
            page.PaymentClickCommand.Execute(page.AvailableTypes.First(i => i.CustomTypeName == "Cash"));
            await Idle(TimeSpan.FromSeconds(15), () => page.PaymentEdit?.Content != null);
            Report["tender"] = page.SelectedTenderPayment?.CustomTypeName;
            Report["toBePaid"] = page.ToBePaid;
            object cash = page.PaymentEdit.Content;
            cash.GetType().GetProperty("UIEnterAmount").SetValue(cash, page.ToBePaid.ToString("0.00", CultureInfo.InvariantCulture));
            page.TenderCommand.Execute(null);
            await Idle(TimeSpan.FromSeconds(15), () => page.SplitPayments?.Any() == true && page.IsPaySubmit);
            Report["tendered"] = page.SplitPayments?.Select(i => new { i.Payment.Type, i.PaidAmount }).ToList();
            page.PaymentCompleteCommand.Execute(false);
            await Idle(TimeSpan.FromSeconds(30), () => (Client.Content as FrameworkElement)?.DataContext is SaveSalesViewModel);
            Report["saved"] = (Client.Content as FrameworkElement)?.DataContext?.GetType().Name;
            if ((Client.Content as FrameworkElement)?.DataContext is SaveSalesViewModel saved)
            {
                saved.OkCommand.Execute(null);
            }
            // The sale posted, and a moment at the new bill before the cashier goes on (a close
            // at once after a sale hangs the client).
            await Idle(TimeSpan.FromSeconds(30), () => !Till.Connection.Table<Sale>().ToList().Any(i => i.Status == "InActive" || i.Status == "Pending"));
            await Task.Delay(TimeSpan.FromSeconds(10));
            Trace("paid");
        }

        /// <summary>
        /// Sales Return from the menu, and the bill of the total given picked from its list.
        /// </summary>
        private static async Task returnScreen(string total)
        {
            Client.MainViewModel.SettingsBasicViewModel.MenuViewModel.MenuLibViewModel.MenuAction.Execute(AppSettings.MenuList.NewSaleReturn.ToString());
            await Idle(TimeSpan.FromSeconds(15), () => Client.Content is SalesReturnView view && view.IsLoaded && Find<Button>(view)?.IsLoaded == true && Bills(view).Any());
            var screen = (SalesReturnView)Client.Content;
            Report["bills"] = Bills(screen).Select(i => ((Sale)i.DataContext).TotalAmount).ToList();
            Click(Bills(screen).First(i => ((Sale)i.DataContext).TotalAmount == double.Parse(total, CultureInfo.InvariantCulture)));
            await Idle(TimeSpan.FromSeconds(15), () => Find<SalesReturnSelection>(screen) is SalesReturnSelection selection && selection.IsLoaded);
        }

        /// <summary>
        /// A line of the picked bill ticked with the quantity coming back (NAME=QUANTITY): the
        /// quantity typed in its Qty cell, then its check box clicked.
        /// </summary>
        private static async Task returnLine(string argument)
        {
            string[] parts = argument.Split('=');
            var selection = Find<SalesReturnSelection>((DependencyObject)Client.Content);
            var grid = Find<DataGrid>(selection, "SkuViewGrid");
            var line = grid.Items.Cast<SaleProduct>().First(i => i.Name == parts[0]);
            grid.ScrollIntoView(line);
            grid.UpdateLayout();
            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromItem(line);
            grid.CurrentCell = new DataGridCellInfo(line, grid.Columns[2]);
            grid.BeginEdit();
            await Idle(TimeSpan.FromSeconds(2), () => Find<TextBox>(row) != null);
            Find<TextBox>(row).Text = parts[1];
            grid.CommitEdit(DataGridEditingUnit.Row, true);
            var tick = Find<CheckBox>(row);
            // A click: the box toggled, then its command run (ButtonBase.OnClick).
            ((IToggleProvider)new CheckBoxAutomationPeer(tick).GetPattern(PatternInterface.Toggle)).Toggle();
            tick.Command.Execute(tick.CommandParameter);
            await Idle(TimeSpan.FromSeconds(1), () => false);
            var screen = (SalesReturnSelectionViewModel)selection.DataContext;
            Trace("return line " + line.Name + " x" + line.Quantity + " ticked " + line.CheckStatus + " (box " + tick.IsChecked + "), proceed " + screen.IsButtonEnabled + ", toast " + screen.Model.ToastMessage + ", unit " + line.AllowUnit + ", refund " + line.AllowRefund);
        }

        /// <summary>
        /// Proceed on the return screen: the ticked lines loaded into the cart.
        /// </summary>
        private static async Task proceed(string argument)
        {
            var selection = Find<SalesReturnSelection>((DependencyObject)Client.Content);
            Click(Find<Button>(selection));
            await Idle(TimeSpan.FromSeconds(20), () => Client.Content is Evvevo.POS.Client.View.SalesView && Sales.BillGridViewModel.ModelBillItem?.Count > 0 && !Sales.BillGridViewModel.IsBindItemRunning);
            Report["cartType"] = Sales.CartSegment.CartType.ToString();
        }

        /// <summary>
        /// On the return screen TEXT typed into its search box (the box clicked first), then the
        /// search's Clear button clicked; the search's mode after it is reported (returnSearch).
        /// </summary>
        private static async Task returnSearchClear(string text)
        {
            var search = Find<SaleReturnSearchView>((DependencyObject)Client.Content);
            var box = Find<TextBox>(search);
            var model = (SaleReturnSearchViewModel)search.DataContext;
            box.Focus();
            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, box, text));
            await Idle(TimeSpan.FromSeconds(5), () => box.Text == text);
            Click(Buttons(search).First(i => i.Content as string == Core.Properties.Resources.Clear));
            await Idle(TimeSpan.FromSeconds(5), () => false);
            Report["returnSearch"] = model.CurrentSearchModule.ToString();
        }

        private static IEnumerable<Button> Bills(SalesReturnView view)
        {
            var list = (ItemsControl)view.FindName("LeftPaneItemsControl");
            return list.Items.Cast<object>().Select(i => list.ItemContainerGenerator.ContainerFromItem(i)).OfType<DependencyObject>().Select(i => Find<Button>(i)).Where(i => i != null);
        }
    }
}
