using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.View.SpotlightSearch;
using Evvevo.POS.WPF.Shared.Controls;

namespace Evvevo.POS.Tests.WindowsClient
{
    internal static partial class Program
    {
        /// <summary>
        /// The spotlight search as a cashier uses it (argument TYPED|MORE): TYPED, found by no code,
        /// typed into the sales screen's search box with Enter opens the spotlight with it; there the
        /// cashier goes to the end of the text and types MORE, and presses Return. Reported:
        /// "spotlightText" (what the box showed on opening), "spotlightFocused" (whether it had the
        /// keyboard), "suggestions" (the names it listed) and "spotlightSelected" (the one selected).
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
                Report["spotlightFocused"] = box.IsKeyboardFocused;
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
