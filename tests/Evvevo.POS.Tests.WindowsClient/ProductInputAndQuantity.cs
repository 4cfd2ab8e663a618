using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Menus.ViewModel;
using Evvevo.POS.Tests.DataAccess;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// The department product-input dialog and the bill grid's Quantity editor, worked
    /// through the elements of the windows they open.
    /// </summary>
    internal static partial class Program
    {
        /// <summary>
        /// Loose vegetables: 80.00 inclusive of 5% GST (Shop's tax 2), sold in ones.
        /// </summary>
        private const string LooseVegetables = "8901000000301";

        /// <summary>
        /// The cashier's session opened with the cash given, as the session screen opens one: made
        /// by the session builder, kept open in the till, and the session history read again.
        /// </summary>
        private static async Task openCashSession(string openingCash)
        {
            // Sign-in sets it from the registration (MainRegisterLibViewModel); the session
            // history is read for it.
            AppSettings.WebReporter.InstallationType = Till.Registration.InstallationType;
            Session session = (await new SessionBuilderAccess().CreateSessionAsync(Till.Registration, double.Parse(openingCash, CultureInfo.InvariantCulture), CancellationToken.None)).Result;
            session.Id = 1;
            session.Status = "Open";
            await new SessionRepositryAccess().SaveSessionAsync(session, Till.SyncEngine, CancellationToken.None);
            MainMenusLibViewModel.Instance.SessionViewModel.GetAllSessionHistory();
        }

        /// <summary>
        /// The tax, net-amount and round-off formulas that the sync brings, by which the bill grid
        /// taxes and rounds the bill (the client runs them as scripts).
        /// </summary>
        private static Task syncedTaxFormulas(string argument)
        {
            Till.AddTaxFormulas();
            Till.Connection.Insert(new BusinessFormula { Id = 2, Name = "roundOff", Script = BillTaxTests.RoundOffScript });
            return Task.CompletedTask;
        }

        /// <summary>
        /// A code scanned: the scanner's input (the code and a line break) handed to the sales
        /// screen's AddItemCommand.
        /// </summary>
        private static async Task scanCode(string code)
        {
            var grid = Client.MainViewModel.SalesViewModel.BillGridViewModel;
            int lines = grid.ModelBillItem?.Count ?? 0;
            Client.MainViewModel.SalesViewModel.AddItemCommand.Execute(code + "\r\n");
            await Idle(TimeSpan.FromSeconds(10), () => (grid.ModelBillItem?.Count ?? 0) > lines && !grid.IsBindItemRunning);
        }

        /// <summary>
        /// The till's product input set to Department and Loose vegetables scanned: in the dialog
        /// that opens, each of the quantities (separated by |) typed into its box as the keyboard
        /// types it, what the box then shows and whether OK can be pressed noted, then OK pressed
        /// (Cancel when it can't). Report["department"]: the dialog's texts, boxes, buttons and
        /// the steps.
        /// </summary>
        private static async Task departmentItem(string quantities)
        {
            Till.AddProduct(301, "Loose vegetables", LooseVegetables, 80, 500);
            var product = Till.Connection.Find<Product>(301L);
            product.TaxId = 2;
            Till.Connection.Update(product);
            Till.Connection.Insert(new SkuDetail
            {
                Id = 3010, ItemId = 301, SkuNo = "B301", Price = 80, Mrp = 80, StockQuantity = 500, LocationId = 11, IU = 1,
                PurchaseDate = DateTimeOffset.Now.AddMonths(-1), ExpiresAt = DateTimeOffset.Now.AddYears(1)
            });
            ConfigFileResolver.ConfigInfo.HasProductInputField = true;
            ConfigFileResolver.ConfigInfo.ProductInputType = "Department";

            Window dialog = await OpenDialogAsync(() => Client.MainViewModel.SalesViewModel.AddItemCommand.Execute(LooseVegetables + "\r\n"), TimeSpan.FromSeconds(30));
            var department = DialogContents(dialog);
            Report["department"] = department;
            if (dialog == null)
            {
                return;
            }
            TextBox box = Find<TextBox>(dialog);
            Button ok = DialogButton(dialog, "OkCommand");
            if (box == null || ok == null)
            {
                await CloseDialogAsync(dialog, DialogButton(dialog, "CancelCommand"));
                return;
            }
            var steps = new List<object>();
            foreach (string quantity in quantities.Split('|'))
            {
                await RetypeAsync(box, quantity);
                steps.Add(new { typed = quantity, shown = box.Text, ok = ok.IsEnabled });
            }
            department["steps"] = steps;
            await CloseDialogAsync(dialog, ok.IsEnabled ? ok : DialogButton(dialog, "CancelCommand"));
        }

        /// <summary>
        /// The bill grid's Quantity button pressed on the selected line (its command,
        /// CustomizationClickCommand, with the Quantity extension): in the editor that opens, the
        /// quantity typed into the box under the Quantity label and OK pressed.
        /// Report["quantityEditor"]: the editor's texts, boxes and buttons as it opened.
        /// </summary>
        private static async Task quantityEditor(string quantity)
        {
            // The cashier moves to the bill grid: its last line selected, and the buttons for that
            // line offered (SalesViewModel.IsProductSelected).
            var customizations = Client.MainViewModel.SalesViewModel.BillGridCustomizationViewModel;
            Client.MainViewModel.SalesViewModel.BillGridViewModel.Focus();
            await Idle(TimeSpan.FromSeconds(10), () => customizations.FilterAvailableTypes != null);
            var button = customizations.FilterAvailableTypes.Single(i => i.UniqueName == "Quantity");
            Window dialog = await OpenDialogAsync(() => customizations.CustomizationClickCommand.Execute(button), TimeSpan.FromSeconds(30));
            Report["quantityEditor"] = DialogContents(dialog);
            if (dialog == null)
            {
                return;
            }
            TextBlock label = Visible<TextBlock>(dialog).FirstOrDefault(i => i.Text == "Quantity");
            if (label == null)
            {
                await CloseDialogAsync(dialog, DialogButton(dialog, "CancelCommand"));
                return;
            }
            await RetypeAsync(Find<TextBox>(VisualTreeHelper.GetParent(label)), quantity);
            await CloseDialogAsync(dialog, DialogButton(dialog, "OkCommand"));
        }

        /// <summary>
        /// Runs what opens a dialog as the UI thread runs a click (after this action's turn), and
        /// gives the dialog once its content is laid out (with its buttons, if it has any); null
        /// when none opened in the time given.
        /// </summary>
        private static async Task<Window> OpenDialogAsync(Action open, TimeSpan timeout)
        {
            var before = Application.Current.Windows.OfType<Window>().ToList();
            _ = Application.Current.Dispatcher.InvokeAsync(open);
            Window dialog = null;
            await Idle(timeout, () => (dialog = Application.Current.Windows.OfType<Window>().FirstOrDefault(i => i.IsVisible && !before.Contains(i) && i.IsLoaded)) != null);
            await Idle(TimeSpan.FromSeconds(5), () => dialog == null || Find<Button>(dialog) != null);
            return dialog;
        }

        /// <summary>
        /// The dialog closed by the button, or closed as such when it has none.
        /// </summary>
        private static async Task CloseDialogAsync(Window dialog, Button button)
        {
            if (button == null)
            {
                dialog.Close();
            }
            else
            {
                Click(button);
            }
            await Idle(TimeSpan.FromSeconds(10), () => !dialog.IsVisible);
            await Idle(TimeSpan.FromSeconds(10), () => !Client.MainViewModel.SalesViewModel.BillGridViewModel.IsBindItemRunning);
        }

        /// <summary>
        /// The box's text replaced by the keyboard: all of it selected, then each character typed,
        /// or Backspace pressed for none.
        /// </summary>
        private static async Task RetypeAsync(TextBox box, string text)
        {
            box.Focus();
            box.SelectAll();
            if (text.Length == 0)
            {
                Press(box, Key.Back);
            }
            foreach (char character in text)
            {
                TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, box, character.ToString()));
            }
            // The commands are asked again after input, as WPF does after a key.
            CommandManager.InvalidateRequerySuggested();
            await Task.Delay(500);
        }

        /// <summary>
        /// What a dialog shows: its title, the visible texts (button captions apart), the visible
        /// boxes' texts and the visible buttons' captions.
        /// </summary>
        private static Dictionary<string, object> DialogContents(Window dialog)
        {
            if (dialog == null)
            {
                return new Dictionary<string, object> { ["title"] = null };
            }
            return new Dictionary<string, object>
            {
                ["title"] = dialog.Title,
                ["texts"] = Visible<TextBlock>(dialog).Where(i => !(i.TemplatedParent is ContentPresenter presenter && presenter.TemplatedParent is Button)).Select(i => i.Text).ToList(),
                ["boxes"] = Visible<TextBox>(dialog).Select(i => i.Text).ToList(),
                ["buttons"] = Visible<Button>(dialog).Select(i => i.Content?.ToString()).ToList()
            };
        }

        /// <summary>
        /// The visible button bound to the dialog's command of that name; null without one.
        /// </summary>
        private static Button DialogButton(Window dialog, string command)
        {
            object model = dialog.DataContext ?? (dialog.Content as FrameworkElement)?.DataContext;
            var wanted = model?.GetType().GetProperty(command)?.GetValue(model);
            return Visible<Button>(dialog).FirstOrDefault(i => i.Command == wanted);
        }

        /// <summary>
        /// The visible elements of a type under an element, in the visual tree's order.
        /// </summary>
        private static IEnumerable<T> Visible<T>(DependencyObject root) where T : FrameworkElement
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is T found && found.IsVisible)
                {
                    yield return found;
                }
                foreach (T deeper in Visible<T>(child))
                {
                    yield return deeper;
                }
            }
        }
    }
}
