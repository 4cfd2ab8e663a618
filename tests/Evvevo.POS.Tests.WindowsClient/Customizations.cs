using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.BillGridCustomization.View;
using Evvevo.POS.Platform.SalesCustomization.View;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// The customization buttons of the sales screen's right-hand panel: the
    /// bill-grid plug-ins' and the sales customization's, and the dialogs these open, answered
    /// through their own boxes and the OK or Cancel of their window.
    /// </summary>
    internal static partial class Program
    {
        /// <summary>
        /// The buttons the panel shows: "billGridButtons" and "salesButtons" (their captions).
        /// </summary>
        private static Task customizations(string argument)
        {
            Report["billGridButtons"] = Buttons(Panel<BillGridCustomization>()).Where(i => i.IsVisible).Select(i => i.Content?.ToString()).ToList();
            Report["salesButtons"] = Buttons(Panel<SalesCustomization>()).Where(i => i.IsVisible).Select(i => i.Content as string ?? i.Name).ToList();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The cashier moves to the bill grid (its last line selected, and the buttons for that
        /// line offered) and clicks the bill-grid button of the caption: the title of the dialog
        /// it opens is reported ("billGridDialog") and the dialog closed.
        /// </summary>
        private static async Task billGridButton(string caption)
        {
            Sales.BillGridViewModel.Focus();
            await Idle(TimeSpan.FromSeconds(10), () => Sales.BillGridCustomizationViewModel.FilterAvailableTypes != null);
            Window dialog = null;
            _ = Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                await Idle(TimeSpan.FromSeconds(20), () => (dialog = Application.Current.Windows.OfType<Window>().FirstOrDefault(i => i.IsVisible && i != Application.Current.MainWindow)) != null);
                Report["billGridDialog"] = dialog?.Title;
                dialog?.Close();
            });
            Click(Buttons(Panel<BillGridCustomization>()).First(i => i.Content?.ToString() == caption));
            await Idle(TimeSpan.FromSeconds(25), () => Report.ContainsKey("billGridDialog"));
        }

        /// <summary>
        /// The bill discount button, the dialog's Percentage option chosen (Space on it), the
        /// percentage typed into its box and its OK pressed when enabled, else Cancel:
        /// "billDiscountPERCENT" gets the box and the dialog's message ("box|message"), whether OK
        /// was enabled, and the bill's total after.
        /// </summary>
        private static Task billDiscount(string percent) => Dialog<BillDiscount>("BillDiscount", "billDiscount" + percent, view =>
        {
            Press(Find<RadioButton>(view), Key.Space);
            Fill(view, "BillDiscountTextBox", percent);
            return ((TextBox)view.FindName("BillDiscountTextBox")).Text + "|" + ((TextBlock)view.FindName("validateResult")).Text;
        });

        /// <summary>
        /// The other charges button, charges typed into the dialog's boxes (BOX=AMOUNT,...), OK:
        /// "otherCharges" gets what the boxes show then, and the total after.
        /// </summary>
        private static Task otherCharges(string charges) => Dialog<OtherChargesView>("OtherCharges", "otherCharges", view =>
        {
            foreach (string[] charge in charges.Split(',').Select(i => i.Split('=')))
            {
                Fill(view, charge[0] + "ChargesTextBox", charge[1]);
            }
            return string.Join(",", charges.Split(',').Select(i => i.Split('=')[0]).Select(i => i + "=" + ((TextBox)view.FindName(i + "ChargesTextBox")).Text));
        });

        /// <summary>
        /// The hold button: "held" tells whether the bill left the screen for a new sale.
        /// </summary>
        private static async Task hold(string argument)
        {
            Click((Button)Panel<SalesCustomization>().FindName("HoldSale"));
            await Idle(TimeSpan.FromSeconds(20), () => !(Sales.BillGridViewModel.ModelBillItem?.Any() ?? false));
            Report["held"] = !(Sales.BillGridViewModel.ModelBillItem?.Any() ?? false);
        }

        /// <summary>
        /// The recall button, the held bill taken in the held carts' list with OK: "recall" gets
        /// whether the button showed, the list's rows (name and amount) and the total after.
        /// </summary>
        private static async Task recall(string argument)
        {
            // The hold put a new sales screen in place.
            Func<Button> button = () => Panel<SalesCustomization>()?.FindName("Recall") as Button;
            await Idle(TimeSpan.FromSeconds(10), () => button()?.IsVisible == true);
            Report["recallShown"] = button()?.IsVisible;
            await Dialog<HoldView>("Recall", "recall", view => string.Join(";", ((DataGrid)view.FindName("HoldViewGrid")).Items.OfType<CoreHelper.DataBase.Models.Hold>().Select(i => i.CustomerName + "=" + i.TotalAmount)));
            await Idle(TimeSpan.FromSeconds(20), () => Sales.BillGridViewModel.ModelBillItem?.Any() ?? false);
        }

        /// <summary>
        /// The panel's button clicked and its dialog answered: fill (which returns what to report)
        /// on the view, then the window's OK when it is enabled, else its Cancel. Reported under
        /// key: the answer, "ok" (OK pressed) and the bill's total after.
        /// </summary>
        private static async Task Dialog<TView>(string button, string key, Func<TView, string> fill) where TView : FrameworkElement
        {
            Answer<TView>(view => Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                string answer = fill(view);
                Window window = Window.GetWindow(view);
                CommandManager.InvalidateRequerySuggested();
                await Task.Delay(500);
                Button ok = Find<Button>(window, "OkButton");
                Report[key] = new { answer, ok = ok?.IsEnabled, okShown = ok?.IsVisible };
                Click(ok?.IsEnabled == true ? ok : Find<Button>(window, "CancelButton"));
            }));
            Click((Button)Panel<SalesCustomization>().FindName(button));
            await Idle(TimeSpan.FromSeconds(30), () => Report.ContainsKey(key) && Application.Current.Windows.OfType<Window>().All(i => i == Application.Current.MainWindow || !i.IsVisible));
            await Task.Delay(1000);
            Report[key + "Total"] = Sales.TotalViewModel?.TotalAmount;
        }

        /// <summary>
        /// Once the sales return's type dialog opens, the captions of the buttons its window
        /// shows ("returnTypeButtons"); the window is then closed (no return begun).
        /// </summary>
        private static Task returnTypeButtons(string argument)
        {
            Answer<Evvevo.POS.Platform.CommonClient.View.SalesReturnTypeSelectionView>(view => Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                Window window = Window.GetWindow(view);
                await Task.Delay(500);
                Report["returnTypeButtons"] = Buttons(window).Where(i => i.IsVisible).Select(i => i.Content as string).ToList();
                window.Close();
            }));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The panel of the type on the sales screen shown now.
        /// </summary>
        private static T Panel<T>() where T : FrameworkElement
        {
            return Find<T>((DependencyObject)Client.Content);
        }

        /// <summary>
        /// Text typed over a box of a view.
        /// </summary>
        private static void Fill(FrameworkElement view, string box, string text)
        {
            var textBox = (TextBox)view.FindName(box);
            textBox.Focus();
            textBox.SelectAll();
            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, textBox, text));
        }
    }
}
