using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.View.SpotlightSearch;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Menus.View;
using Evvevo.POS.WPF.Shared.Controls;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// The customer of the bill and the About dialog.
    /// </summary>
    internal static partial class Program
    {
        /// <summary>
        /// A customer not found, added from the sales screen (argument NAME=MOBILE): the screen's
        /// Select Customer opens the spotlight, NAME is typed there and its add element clicked; in
        /// the add dialog OK is tried without a mobile number, then MOBILE is typed and OK clicked.
        /// The customer panel beside the bill is read, then its Remove clicked. Reported under
        /// "customer": the add element's text, the dialog's title, the name it was given, whether
        /// OK was refused without a mobile, the panel's texts, the bill's customer, and after the
        /// removal whether the bill and the panel still show one.
        /// </summary>
        private static async Task customer(string argument)
        {
            string[] parts = argument.Split('=');
            var report = new Dictionary<string, object>();
            Report["customer"] = report;
            var timer = AnswerEachWindow(window =>
            {
                if (Find<SpotlightSearchView>(window) is SpotlightSearchView spotlight && spotlight.IsLoaded)
                {
                    return async () =>
                    {
                        Write((TextBox)spotlight.FindName("AutoSearch"), parts[0]);
                        await Settle();
                        Button add = Find<Button>(spotlight, null, b => b.Command == ((SearchViewModel)spotlight.DataContext).AddNewCustomer);
                        report["addElement"] = add?.IsVisible == true ? add.Content : null;
                        // What it opens (the add dialog) is modal: the click runs on its own.
                        _ = Application.Current.Dispatcher.InvokeAsync(() => Click(add));
                    };
                }
                if (Find<AddCustomerEditView>(window) is AddCustomerEditView dialog && dialog.IsLoaded)
                {
                    return async () =>
                    {
                        List<TextBox> fields = FindAll<TextBox>(dialog);
                        report["dialog"] = window.Title;
                        report["nameGiven"] = fields[0].Text;
                        Button ok = Find<Button>(dialog, null, b => b.IsDefault);
                        await Settle();
                        report["refusedWithoutMobile"] = !ok.IsEnabled;
                        Write(fields[1], parts[1]);
                        await Settle();
                        Click(ok);
                    };
                }
                return null;
            });
            Click((Button)Screen.FindName("selectCustomerButton"));
            // The panel beside the bill, once it shows the bill's customer.
            CustomerView panel = null;
            Button shown = null;
            await Idle(TimeSpan.FromSeconds(30), () => (panel = Find<CustomerView>((DependencyObject)Screen.FindName("ScrollViewer"))) != null && (shown = Find<Button>(panel, "Customer"))?.IsVisible == true);
            timer.Stop();
            report["panel"] = shown?.IsVisible == true ? FindAll<TextBlock>(shown).Select(i => i.Text).Where(i => !string.IsNullOrEmpty(i)).ToList() : null;
            report["billCustomer"] = (Sales.CartSegment.Customer as Customer)?.Mobile;
            Button remove = panel == null ? null : Find<Button>(panel, null, b => b.Command == ((CustomerViewViewModel)panel.DataContext).CustomerRemoveCommand);
            if (remove != null)
            {
                Click(remove);
                await Idle(TimeSpan.FromSeconds(10), () => Sales.CartSegment.Customer == null);
                await Settle();
            }
            report["removed"] = Sales.CartSegment.Customer == null && shown?.IsVisible != true;
        }

        /// <summary>
        /// The menu's Help, About: the version its dialog shows (reported "aboutVersion"), then the
        /// dialog closed.
        /// </summary>
        private static async Task about(string argument)
        {
            Answer<AboutView>(view =>
            {
                Report["aboutVersion"] = ((Button)view.FindName("AppVersion")).Content;
                Window.GetWindow(view).Close();
            });
            Client.MainViewModel.SettingsBasicViewModel.MenuViewModel.MenuLibViewModel.HelpMenuAction.Execute("About");
            await Idle(TimeSpan.FromSeconds(10), () => Report.ContainsKey("aboutVersion"));
        }
    }
}
