using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.View;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ViewModel;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// A bill paid through the screens' own elements: the totals beside the bill, the
    /// pay element, a tender picked on the payment page and its amount typed into the tender's own
    /// field, its tender key, the complete key and the saved-bill page.
    /// </summary>
    internal static partial class Program
    {
        /// <summary>
        /// The cash, card and credit sale tenders as the sync brings them, loaded as after a sync.
        /// </summary>
        private static async Task payTenders(string argument)
        {
            foreach (var (id, name, type) in new[] { (1L, "Cash", "CASH"), (2L, "Card", "CREDIT CARD"), (4L, "Credit Sale", "CREDIT SALE") })
            {
                Till.Connection.InsertOrReplaceWithChildren(new CoreHelper.DataBase.Models.Payment { Id = id, Name = name, Type = type, Status = "Active", AllowExcess = id == 1, SupportedAddons = new List<SupportedAddons> { new SupportedAddons { ProductCode = 539 } } }, true);
                Till.Connection.InsertOrReplace(new PaymentGroup { Id = id, Name = type, Status = "ACTIVE", InvoicePrefix = type.Substring(0, 2) });
            }
            PaymentHelper.GetActivePayments(Till.SyncEngine);
            PaymentHelper.GetPaymentTypes(Till.SyncEngine);
            await Client.MainViewModel.SyncProcessViewModel.AssignClientHelper(CancellationToken.None);
            // A new bill begun and its screen shown, as after a sale (SaveSalesViewModel.Sales).
            Client.MainViewModel.CreateNewSalesModel(false, Core.Domain.Models.CartType.Invoice, false, false);
            Client.MainViewModel.AssignNewContent(Client.MainViewModel.GetView());
            await Idle(TimeSpan.FromSeconds(10), () => Client.Content is Evvevo.POS.Client.View.SalesView view && view.IsLoaded);
            Screen = (Evvevo.POS.Client.View.SalesView)Client.Content;
        }

        /// <summary>
        /// What the totals view beside the bill shows (Report["totals"]: its figures by what they
        /// are bound to), on the sales screen or the payment page.
        /// </summary>
        private static async Task totals(string argument)
        {
            await Idle(TimeSpan.FromSeconds(5), () => false);
            var view = Find<TotalView>((DependencyObject)Client.Content);
            Report["totals:" + argument] = view == null ? null : Elements<TextBlock>(view).Where(i => i.IsVisible && BindingOperations.GetBinding(i, TextBlock.TextProperty) != null)
                .ToDictionary(i => BindingOperations.GetBinding(i, TextBlock.TextProperty).Path.Path, i => i.Text);
        }

        /// <summary>
        /// The pay element beside the bill clicked: the payment page opens.
        /// </summary>
        private static async Task payElement(string argument)
        {
            var pay = Find<Button>(Find<PaymentExpress>(Screen));
            Report["payElement"] = new { pay.Content, pay.IsVisible, pay.IsEnabled };
            Click(pay);
            await Idle(TimeSpan.FromSeconds(20), () => Client.Content is PaymentView view && view.IsLoaded && Find<ListBox>(view, "Payment")?.HasItems == true);
            Report["paymentPage"] = Client.Content?.GetType().Name;
            Report["tenders"] = (Client.Content as PaymentView)?.PaymentViewModel.PaymentLibViewModel.AvailableTypes?.Select(i => i.CustomTypeName).ToList();
        }

        /// <summary>
        /// On the payment page (NAME=AMOUNT): the tender picked in the list, the amount typed into
        /// its own field (none when empty), its tender key pressed. Report["tender:NAME=AMOUNT"]:
        /// the tendered amounts, the balance shown and whether the tender's content was enabled.
        /// </summary>
        private static async Task tender(string argument)
        {
            string[] parts = argument.Split('=');
            if (!(Client.Content is PaymentView page))
            {
                return;
            }
            var model = page.PaymentViewModel.PaymentLibViewModel;
            var list = Find<ListBox>(page, "Payment");
            list.SelectedItem = list.Items.Cast<ExtensionViewModel>().First(i => i.CustomTypeName == parts[0]);
            NumericUpDown box = null;
            // The field of the tender picked, not that of the one shown before it.
            await Idle(TimeSpan.FromSeconds(15), () => model.PaymentBase?.CustomTypeName == parts[0] && Find<PaymentEditView>(page) is PaymentEditView edit && (box = Find<NumericUpDown>(edit)) != null && box.IsLoaded && box.DataContext == model.PaymentEdit?.Content);
            int before = model.SplitPayments?.Count() ?? 0;
            if (box != null)
            {
                box.Focus();
                box.SelectAll();
                box.SelectedText = parts[1];
            }
            var tenderKey = Buttons(page).FirstOrDefault(i => i.Command == model.TenderCommand);
            bool enabled = box?.IsEnabled == true && tenderKey?.IsEnabled == true && tenderKey.IsVisible;
            if (enabled)
            {
                Click(tenderKey);
            }
            await Idle(TimeSpan.FromSeconds(10), () => (model.SplitPayments?.Count() ?? 0) > before);
            Report["tender:" + argument] = new
            {
                Field = box?.Name,
                Enabled = enabled,
                AddCustomer = Find<Button>(page, "SelectCustomer")?.IsVisible == true,
                Tendered = model.SplitPayments?.Select(i => new { i.POSPaymentTypeName, i.PaidAmount }).ToList(),
                Balance = model.BalanceUIText + " " + model.ToBePaidWithCurrency,
                Complete = Buttons(page).FirstOrDefault(i => i.Command == model.PaymentCompleteCommand)?.IsEnabled
            };
        }

        /// <summary>
        /// The payment page's complete key: the saved-bill page shows.
        /// </summary>
        private static async Task complete(string argument)
        {
            if (!(Client.Content is PaymentView page))
            {
                return;
            }
            var model = page.PaymentViewModel.PaymentLibViewModel;
            var completeKey = Buttons(page).First(i => i.Command == model.PaymentCompleteCommand);
            if (!completeKey.IsEnabled)
            {
                return;
            }
            Click(completeKey);
            await Idle(TimeSpan.FromSeconds(30), () => Client.Content is SaveSales view && view.IsLoaded);
            Report["saved"] = Client.Content?.GetType().Name;
            Report["savedTransaction"] = Elements<TextBlock>(Find<SaveSalesTransactionView>((DependencyObject)Client.Content) ?? (DependencyObject)Client.Content).Select(i => i.Text).Where(i => !string.IsNullOrEmpty(i)).ToList();
        }

        /// <summary>
        /// The saved-bill page's done key: the next bill begins on the sales screen.
        /// </summary>
        private static async Task nextBill(string argument)
        {
            if (!(Client.Content is SaveSales page))
            {
                return;
            }
            Click(Buttons(page).Last());
            await Idle(TimeSpan.FromSeconds(20), () => Client.Content is Evvevo.POS.Client.View.SalesView view && view.IsLoaded);
            Screen = Client.Content as Evvevo.POS.Client.View.SalesView ?? Screen;
            Report["nextBill"] = new { Screen = Client.Content?.GetType().Name, Lines = Client.MainViewModel.SalesViewModel.BillGridViewModel.ModelBillItem?.Count ?? 0 };
        }

        /// <summary>
        /// The sales print profile as the sync brings it (the profile and its fields) and as the
        /// configuration's print settings choose it, loaded as after a sync; the export folder
        /// (the argument) as the configuration's.
        /// </summary>
        private static Task printProfile(string folder)
        {
            Till.Connection.InsertOrReplace(new PrintProfileDetail { ProfileCode = 1, ProfileType = "Sales", ProfileName = "Bill", FormName = "Roll80Mm", PaperWidth = 80, PaperHeight = 200, HeaderHeight = 20, FooterHeight = 20, DetailHeightTop = 20, DetailHeight = 150, FooterHeightTop = 170, NumberOfCopies = 1 });
            var fields = new[] { ("TAX INVOICE", "Label", "ReportHeader", 0), ("PrintModel.InvoiceNo", "Value", "ReportHeader", 8), ("PrintModel.Products.Name", "Decimal", "Detail", 0), ("PrintModel.TotalAmount", "Decimal", "ReportFooter", 0) };
            Till.Connection.InsertAll(fields.Select((f, i) => new PrintFieldDetail { Id = i + 1, ProfileId = 1, ColName = f.Item1, ColType = f.Item2, FieldPosition = f.Item3, YPosition = f.Item4, ControlWidth = 40, FontSize = 9, NumberFormat = f.Item1 == "PrintModel.TotalAmount" ? "#0.00" : null }));
            Till.Connection.InsertOrReplace(new PrintProfileSettings { Id = 1, SalesPrintProfileCode = "1" });
            Client.MainViewModel.SyncProcessViewModel.AssignPrintSettings();
            // The store's name, which the bill's print model takes from the location.
            AppSettings.WebReporter.ConfigurationFactory.Location.Name = "Evvevo Store";
            ConfigFileResolver.ConfigInfo.ExportFolderPath = folder;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The saved-bill page's Download (PDF export) clicked and its save dialog answered with
        /// Save, as the cashier would: Report["download"], the files in the export folder.
        /// </summary>
        private static async Task download(string argument)
        {
            if (!(Client.Content is SaveSales page))
            {
                return;
            }
            uint uiThread = GetCurrentThreadId();
            var watcher = new Thread(() =>
            {
                var name = new System.Text.StringBuilder(64);
                while (true)
                {
                    Thread.Sleep(300);
                    EnumThreadWindows(uiThread, (window, parameter) =>
                    {
                        // A Windows dialog (the save dialog): WM_COMMAND IDOK, its Save button.
                        if (IsWindowVisible(window) && GetClassName(window, name, name.Capacity) > 0 && name.ToString() == "#32770")
                        {
                            PostMessage(window, 0x0111, (IntPtr)1, IntPtr.Zero);
                        }
                        return true;
                    }, IntPtr.Zero);
                }
            }) { IsBackground = true };
            watcher.Start();
            string folder = ConfigFileResolver.ConfigInfo.ExportFolderPath;
            // The cashier clicks once the page has settled: the default export the completion
            // runs, and its message, first.
            await Idle(TimeSpan.FromSeconds(3), () => false);
            await Idle(TimeSpan.FromSeconds(10), () => !Application.Current.Windows.OfType<Window>().Any(i => i.IsVisible && i != Application.Current.MainWindow));
            Click(Buttons(page).First(i => i.Content as string == Core.Properties.Resources.Download));
            await Idle(TimeSpan.FromSeconds(30), () => Directory.GetFiles(folder, "*.pdf").Any(i => !Path.GetFileName(i).StartsWith("temp", StringComparison.Ordinal)));
            await Idle(TimeSpan.FromSeconds(3), () => false);
            Report["download"] = Directory.GetFiles(folder).Select(Path.GetFileName).ToList();
        }

        private delegate bool WindowProc(IntPtr window, IntPtr parameter);

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(uint threadId, WindowProc callback, IntPtr parameter);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr window);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr window, System.Text.StringBuilder name, int capacity);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr window, uint message, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        private static IEnumerable<T> Elements<T>(DependencyObject root) where T : DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(root, i);
                if (child is T found)
                {
                    yield return found;
                }
                foreach (T deeper in Elements<T>(child))
                {
                    yield return deeper;
                }
            }
        }
    }
}
