using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Client.View;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Menus.View;
using Evvevo.POS.Platform.Session.View;
using Evvevo.POS.Platform.Session.ViewModel;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// The menu: opened by the main window's menu button, an item of its flyout clicked,
    /// and the screen it shows; the session screen's own buttons for cash in, cash out and close.
    /// </summary>
    internal static partial class Program
    {
        private static readonly Dictionary<string, string> Screens = new Dictionary<string, string>();

        /// <summary>
        /// The menu opened by the main window's menu button and its item NAME clicked (pick:NAME,
        /// the menu's name as the item's button carries it). The items the flyout shows (menu) and
        /// the screen shown then (screens[NAME]) are reported.
        /// </summary>
        private static async Task pick(string name)
        {
            ICommand open = Client.MainViewModel.SettingsBasicViewModel.MenusettingsClickCommand;
            Click(Buttons(Application.Current.MainWindow).First(i => i.Command == open));
            Button item = null;
            await Idle(TimeSpan.FromSeconds(5), () => (item = MenuButtons().FirstOrDefault(i => (string)i.CommandParameter == name)) != null);
            Report["menu"] = MenuButtons().Select(i => i.CommandParameter).ToList();
            Report["screens"] = Screens;
            if (item == null)
            {
                Screens[name] = "not in the menu";
                return;
            }
            string before = Shown();
            Click(item);
            await Idle(TimeSpan.FromSeconds(30), () => Shown() is string shown && shown != before && shown != "MenusView");
            await Idle(TimeSpan.FromSeconds(3), () => false);
            Screens[name] = Shown();
            Trace("picked " + name + ": " + Screens[name]);
        }

        /// <summary>
        /// The profile panel opened by the main window's settings button; the texts of its buttons
        /// shown are reported (profile).
        /// </summary>
        private static async Task profile(string argument)
        {
            ICommand open = Client.MainViewModel.SettingsBasicViewModel.SettingsClickCommand;
            Click(Buttons(Application.Current.MainWindow).First(i => i.Command == open));
            await Idle(TimeSpan.FromSeconds(2), () => false);
            var panel = Find<SettingsBasicPanel>((DependencyObject)Client.Content);
            Report["profile"] = panel != null && panel.IsVisible ? Buttons(panel).Where(i => i.IsVisible).Select(i => i.Content).ToList() : null;
        }

        /// <summary>
        /// The screen's Back button clicked, back to the sales screen.
        /// </summary>
        private static async Task back(string argument)
        {
            Click(Buttons((DependencyObject)Client.Content).First(i => i.Content as string == Core.Properties.Resources.Back));
            await Idle(TimeSpan.FromSeconds(10), () => Client.Content is SalesView view && view.IsLoaded);
        }

        /// <summary>
        /// Cash in offered on the session screen, as the app types that show it do (EVDEZA's does,
        /// EVVEVO's not).
        /// </summary>
        private static Task cashInShown(string argument)
        {
            AppSettings.WebReporter.AppType.ShowCashInSession = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// On the session screen its cash button clicked, in the dialog cash in or out picked and
        /// the amount typed, OK (sessionCash:in=250, sessionCash:out=85.50).
        /// </summary>
        private static async Task sessionCash(string argument)
        {
            string[] move = argument.Split('=');
            Answer<CashOutView>(view =>
            {
                Click(Buttons(view).First(i => i.CommandParameter as string == "cash" + (move[0] == "in" ? "In" : "Out")));
                Enter(view, "UIAmount", move[1]);
            });
            Click(SessionButton(Sessions.CashOutCommand));
            await Idle(TimeSpan.FromSeconds(5), () => false);
            Trace("session cash " + argument);
        }

        /// <summary>
        /// On the session screen Close session clicked and the counted cash typed in the
        /// denomination dialog, OK; whether the session closed is reported, and the closed
        /// session's figures as the screen shows them (sessionFigures: "name: value | transactions")
        /// and the payment summary of its report (paymentSummary: "name amount").
        /// </summary>
        private static async Task sessionClose(string counted)
        {
            Answer<DenominationView>(view => Enter(view, "CashInHandTextBox", counted));
            Click(SessionButton(Sessions.CloseSessionCommand));
            await Idle(TimeSpan.FromSeconds(30), () => Sessions.IsCreateSession && Sessions.Content is SessionReport);
            Report["sessionClosed"] = Sessions.IsCreateSession;
            Report["sessionFigures"] = Sessions.ClosedSessionMenus?.Select(i => i.LabelName + ": " + i.LabelValues + " | " + i.Transactions).ToList();
            Report["paymentSummary"] = ((Sessions.Content as SessionReport)?.DataContext as SessionReportViewModel)?.PaymentSummaryList?.Select(i => i.Name + " " + i.AmountWithCurrency).ToList();
        }

        /// <summary>
        /// The items of the menu flyout open on the screen.
        /// </summary>
        private static IEnumerable<Button> MenuButtons()
        {
            var panel = Find<MenuSettingsBasicPanel>((DependencyObject)Client.Content);
            return panel != null && panel.IsVisible ? Buttons(panel) : Enumerable.Empty<Button>();
        }

        /// <summary>
        /// The type of the screen shown: the main window's content, or where that is the menus
        /// view, what its menu library view shows.
        /// </summary>
        private static string Shown()
        {
            var library = Client.Content is MenusView menus ? Find<MainMenuLibView>(menus) : null;
            return (library == null ? Client.Content : Find<ContentControl>(library)?.Content)?.GetType().Name;
        }

        private static Button SessionButton(ICommand command)
        {
            return Buttons((DependencyObject)Client.Content).First(i => i.Command == command && i.IsVisible);
        }
    }
}
