using System;
using System.Collections.Generic;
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
using Evvevo.POS.Platform.BulkSalesOrder.View;
using Evvevo.POS.Platform.BulkSalesOrder.ViewModel;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Tests.DataAccess;
using SQLiteNetExtensions.Extensions;

using Payment = Evvevo.POS.CoreHelper.DataBase.Models.Payment;

namespace Evvevo.POS.Tests.WindowsClient
{
    internal static partial class Program
    {
        /// <summary>
        /// Bulk order conversion under the app type given: the till knows the orders' customers
        /// (Anand 21, Meena 22) and products (rice 301, salt 302, oil 303); the menu's Bulk Order
        /// Conversion opens the screen, where the cashier works its elements: Anand's orders loaded
        /// by his name and the dates, then all open orders, Convert tried with nothing ticked, then
        /// orders 5001 and 5002 ticked and converted. Reported: "byCustomer" (customer and order
        /// listed), "bulkOrders" (count, total and list), "nothingTickedRefused", "converted"
        /// (order number, status, total).
        /// </summary>
        private static async Task bulkOrders(string appType)
        {
            ConfigFileResolver.ConfigInfo.AppType = Enum.Parse<AppType>(appType);
            // The till's location, as sign-in (LoginLibViewModel) sets it from the registration.
            AppSettings.WebReporter.LocationId = Till.Registration.Register.LocationId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // What the sync brings: the round-off formula besides the tax formulas, the cash tender
            // (offered to this product), the customers and the products; the tenders are loaded
            // again as the client loads them after a sync.
            await syncedTaxFormulas(null);
            Till.Connection.InsertAll(new[]
            {
                new Customer { Id = 21, Name = "Anand", Mobile = "9000000021", Status = "A" },
                new Customer { Id = 22, Name = "Meena", Mobile = "9000000022", Status = "A" }
            });
            foreach (var (id, name, price) in new[] { (301L, "Basmati rice", 425d), (302L, "Rock salt", 22d), (303L, "Olive oil", 189.5d) })
            {
                Till.AddProduct(id, name, "89010000" + id, price, 100);
                Till.Connection.Insert(new SkuDetail { Id = id * 10, ItemId = id, SkuNo = "B" + id, Price = price, Mrp = price, StockQuantity = 100, LocationId = 11, PurchaseDate = DateTimeOffset.Now.AddMonths(-1), ExpiresAt = DateTimeOffset.Now.AddYears(1) });
            }
            int productCode = int.TryParse(ConfigFileResolver.ConfigInfo.ProductCode, out int code) ? code : 539;
            Till.Connection.InsertOrReplaceWithChildren(new Payment { Id = 1, Name = "Cash", Type = "CASH", Status = "Active", AllowExcess = true, SupportedAddons = new List<SupportedAddons> { new SupportedAddons { ProductCode = productCode } } }, true);
            Till.Connection.InsertOrReplace(new PaymentGroup { Id = 1, Name = "CASH", Status = "ACTIVE", InvoicePrefix = "CA" });
            PaymentHelper.GetActivePayments(Till.SyncEngine);
            PaymentHelper.GetPaymentTypes(Till.SyncEngine);
            await Client.MainViewModel.SyncProcessViewModel.AssignClientHelper(CancellationToken.None);

            // The menu's item (its button's command and parameter); the menus view holds the screen.
            var menus = Client.MainViewModel.SettingsBasicViewModel.MenuViewModel;
            menus.MenuLibViewModel.MenuAction.Execute("BulkOrder");
            await Idle(TimeSpan.FromSeconds(30), () => menus.MenusLibraryInstance.MenusLibInstanceViewModel.Content is BulkOrderView);
            if (!((menus.MenusLibraryInstance.MenusLibInstanceViewModel.Content as BulkOrderView)?.DataContext is BulkOrderViewModel screen))
            {
                return;
            }
            // Anand's orders: his name typed in the screen's customer search and Return, the
            // dates picked, Load Orders clicked; then Clear, Load Orders (today's orders).
            var view = (BulkOrderView)menus.MenusLibraryInstance.MenusLibInstanceViewModel.Content;
            await Idle(TimeSpan.FromSeconds(10), () => view.IsLoaded);
            var search = (TextBox)view.FindName("CustomerSearch");
            Write(search, "Anand");
            Press(search, Key.Return);
            ((DatePicker)view.FindName("FromDate")).SelectedDate = DateTime.Today.AddDays(-1);
            ((DatePicker)view.FindName("ToDate")).SelectedDate = DateTime.Today;
            Func<ICommand, Button> element = command => Buttons(view).First(i => i.Command == command);
            var list = (ItemsControl)view.FindName("CustomerOrders");
            Func<List<string>> listed = () => FindAll<DataGrid>(list).SelectMany(g => g.Items.OfType<SalesOrderCommon>().Select(i => ((BulkOrderViewModel.CustomerGroupingModel)g.DataContext).Name + " " + i.OrderNo)).ToList();
            int shown = Messages.Count;
            Click(element(screen.LoadOrdersCommand));
            await Idle(TimeSpan.FromSeconds(60), () => screen.CustomerOrders != null && screen.TotalOrders != 0 && listed().Count == screen.TotalOrders || Messages.Count > shown);
            Report["byCustomer"] = listed();
            Click(element(screen.ClearCommand));
            await Idle(TimeSpan.FromSeconds(10), () => screen.CustomerOrders == null);
            shown = Messages.Count;
            Click(element(screen.LoadOrdersCommand));
            await Idle(TimeSpan.FromSeconds(60), () => screen.CustomerOrders != null && screen.TotalOrders != 0 && listed().Count == screen.TotalOrders || Messages.Count > shown);
            Report["bulkOrders"] = new { screen.TotalOrders, screen.TotalAmount, Listed = listed() };
            if (screen.CustomerOrders == null)
            {
                return;
            }
            // Convert with nothing ticked, then 5001 and 5002 ticked in the list and Convert.
            Button convert = element(screen.ConvertToInvoicesCommand);
            Report["nothingTickedRefused"] = !convert.IsEnabled;
            var orders = screen.CustomerOrders.SelectMany(i => i.Orders).ToList();
            foreach (DataGridRow row in FindAll<DataGridRow>(list).Where(i => i.Item is SalesOrderCommon order && (order.OrderNo == 5001 || order.OrderNo == 5002)))
            {
                ((IToggleProvider)new CheckBoxAutomationPeer(Find<CheckBox>(row)).GetPattern(PatternInterface.Toggle)).Toggle();
            }
            await Settle();
            Click(convert);
            await Idle(TimeSpan.FromSeconds(120), () => orders.Where(i => i.CheckStatus).All(i => i.ConversionStatus != null));
            Report["converted"] = orders.Where(i => i.CheckStatus).Select(i => new { i.OrderNo, i.ConversionStatus, i.TotalAmount }).ToList();
        }
    }
}
