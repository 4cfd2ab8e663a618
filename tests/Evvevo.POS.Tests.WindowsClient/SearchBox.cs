using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.View.SpotlightSearch;
using Evvevo.POS.Platform.Session.View;
using Evvevo.POS.WPF.Shared.Controls;

namespace Evvevo.POS.Tests.WindowsClient
{
    internal static partial class Program
    {
        /// <summary>
        /// The session opened as a cashier opens it on a till with none: the sales screen's Open
        /// session button, the counted opening cash (argument) typed into its dialog, OK.
        /// </summary>
        private static async Task session(string cash)
        {
            _ = Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                CashHand view = null;
                await Idle(TimeSpan.FromSeconds(60), () => (view = Application.Current.Windows.OfType<Window>().Select(i => Find<CashHand>(i)).FirstOrDefault(i => i != null)) != null && view.IsLoaded);
                if (view == null)
                {
                    return;
                }
                var box = (TextBox)view.FindName("CashInHandTextBox");
                box.Focus();
                box.SelectAll();
                TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, box, cash));
                Click(Find<StackPanel>(view).Children.OfType<Button>().First(i => i.IsDefault));
            });
            Click((Button)Screen.FindName("OpenSessionButton"));
            await Idle(TimeSpan.FromSeconds(20), () => !Client.MainViewModel.SalesViewModel.IsSessionAvialble);
            Report["sessionOpen"] = !Client.MainViewModel.SalesViewModel.IsSessionAvialble;
            // Until the messages the opening shows are read and closed.
            await Idle(TimeSpan.FromSeconds(10), () => Application.Current.Windows.OfType<Window>().All(i => i == Application.Current.MainWindow || !i.IsVisible));
        }

        /// <summary>
        /// The spotlight search as a cashier uses it (argument TYPED|MORE): TYPED, found by no code,
        /// typed into the sales screen's search box with Enter opens the spotlight with it; there the
        /// cashier goes to the end of the text and types MORE, and presses Return. Reported:
        /// "spotlightText" (what the box showed on opening), "suggestions" (the names it listed) and
        /// "spotlightSelected" (the one selected).
        /// </summary>
        private static Task spotlight(string argument)
        {
            string[] typed = argument.Split('|');
            // The spotlight is a modal dialog: its box is worked from here once it is open, while
            // the dialog's own loop runs.
            _ = Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                SpotlightSearchView view = null;
                await Idle(TimeSpan.FromSeconds(20), () => (view = Application.Current.Windows.OfType<Window>().Select(i => Find<SpotlightSearchView>(i)).FirstOrDefault(i => i != null)) != null && view.IsLoaded);
                if (view == null)
                {
                    return;
                }
                var box = (SpotLightLiveSearchTextBox)view.FindName("AutoSearch");
                Report["spotlightText"] = box.Text;
                Press(box, Key.End);
                TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, box, typed[1]));
                await Idle(TimeSpan.FromSeconds(10), () => box.IsDropDownOpen);
                var list = (ListBox)box.Template.FindName("PART_ListBox", box);
                Report["suggestions"] = list.Items.OfType<Product>().Select(i => i.Name).ToList();
                Report["spotlightSelected"] = (list.SelectedItem as Product)?.Name;
                Press(box, Key.Return);
            });
            Type((TextBox)Screen.FindName("ItemSearch"), typed[0]);
            return Task.CompletedTask;
        }
    }
}
