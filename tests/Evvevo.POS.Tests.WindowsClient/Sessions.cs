using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Session.View;
using Evvevo.POS.Platform.Session.ViewModel;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// The cash session of the till, open at the cloud when the till signs in: cash in
    /// and out from the menu, and closed from the menu's Close Session with the cash counted in the
    /// denomination dialog; the session screen's figures of the closed session are reported.
    /// </summary>
    internal static partial class Program
    {
        /// <summary>
        /// What sign-in takes from the registration into the settings (MainRegisterLibViewModel
        /// after a login), which the harness's start leaves unset: the installation type, register
        /// and location that the session list and the cloud queries read.
        /// </summary>
        private static Task signedIn(string argument)
        {
            AppSettings.WebReporter.InstallationType = Till.Registration.InstallationType;
            AppSettings.WebReporter.RegisterId = Till.Registration.Register.Id.ToString(CultureInfo.InvariantCulture);
            AppSettings.WebReporter.RegisterName = Till.Registration.Register.Name;
            AppSettings.WebReporter.LocationId = Till.Registration.Register.LocationId.ToString(CultureInfo.InvariantCulture);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Cash in or out from the menu (cashIn:AMOUNT, cashOut:AMOUNT): the amount typed in its
        /// dialog and OK pressed.
        /// </summary>
        private static Task cashIn(string amount)
        {
            // Cash in is offered where the app type shows it (EVDEZA's does, EVVEVO's not).
            AppSettings.WebReporter.AppType.ShowCashInSession = true;
            return CashMove("cashIn", amount);
        }

        private static Task cashOut(string amount) => CashMove("cashOut", amount);

        /// <summary>
        /// The menu's Close Session, the counted cash typed in the denomination dialog and its OK
        /// pressed; a dialog still open after that is cancelled. The closed session's figures, as
        /// the session screen has them, are reported.
        /// </summary>
        private static async Task closeSession(string counted)
        {
            var session = Sessions.ActiveSession;
            Report["dialogLeftOpen"] = false;
            Answer<DenominationView>(view =>
            {
                Enter(view, "CashInHandTextBox", counted);
                Dispatcher.CurrentDispatcher.InvokeAsync(async () =>
                {
                    await Task.Delay(TimeSpan.FromSeconds(10));
                    if (Window.GetWindow(view)?.IsVisible == true)
                    {
                        Report["dialogLeftOpen"] = true;
                        Click(Find<Button>(view, "Cancel") ?? Buttons(view).Last());
                    }
                });
            });
            Client.MainViewModel.SettingsBasicViewModel.MenuViewModel.MenuLibViewModel.CloseSessionCommand.Execute(null);
            await Idle(TimeSpan.FromSeconds(30), () => Sessions.IsCreateSession || (bool)Report["dialogLeftOpen"]);
            Trace("closeSession " + counted);
            Report["sessionClosed"] = Sessions.IsCreateSession;
            var closed = Sessions.SessionItems?.FirstOrDefault(i => i.Id == session.Id);
            Report["session"] = closed == null ? null : new { closed.Status, closed.OpeningCash, closed.CloseCashInHand, closed.ExpectedCash, closed.Shortage };
        }

        private static SessionViewModel Sessions => Client.MainViewModel.SettingsBasicViewModel.MenuViewModel.MenuLibViewModel.Model.SessionViewModel;

        private static async Task CashMove(string type, string amount)
        {
            Answer<CashOutView>(view =>
            {
                Trace("cash dialog " + ((CashOutViewModel)view.DataContext).CashType);
                Enter(view, "UIAmount", amount);
            });
            Client.MainViewModel.SettingsBasicViewModel.MenuViewModel.MenuLibViewModel.CashOut(type);
            await Idle(TimeSpan.FromSeconds(5), () => false);
            Trace(type + " " + amount);
        }

        /// <summary>
        /// Text typed in a box of a dialog's view, then the dialog's first button (its OK) clicked.
        /// </summary>
        private static void Enter(FrameworkElement view, string box, string text)
        {
            var textBox = (TextBox)view.FindName(box);
            textBox.Focus();
            textBox.SelectAll();
            textBox.SelectedText = text;
            Click(Buttons(view).First(i => i.IsDefault));
        }

        private static System.Collections.Generic.IEnumerable<Button> Buttons(DependencyObject root)
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(root, i);
                if (child is Button button)
                {
                    yield return button;
                }
                foreach (Button deeper in Buttons(child))
                {
                    yield return deeper;
                }
            }
        }

        /// <summary>
        /// A step of an action noted on the console (to follow a run).
        /// </summary>
        private static void Trace(string step)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + " " + step + " | content " + Client.Content?.GetType().Name + ", cart " + Sales?.CartSegment?.CartType
                + ", lines " + string.Join(", ", Sales?.BillGridViewModel?.ModelBillItem?.Select(i => i.Name + " x" + i.Quantity) ?? Enumerable.Empty<string>()) + ", session " + (Sessions?.ActiveSession?.Id.ToString(CultureInfo.InvariantCulture) ?? "none") + ", total " + Sales?.TotalViewModel?.TotalAmount);
        }

        /// <summary>
        /// Each dialog window that shows, answered once: answerTo gives the cashier's answer to it,
        /// or null while there is none yet (the window is looked at again). Started here; the
        /// caller stops it.
        /// </summary>
        private static DispatcherTimer AnswerEachWindow(Func<Window, Func<Task>> answerTo)
        {
            var answered = new HashSet<Window>();
            var timer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher) { Interval = TimeSpan.FromMilliseconds(200) };
            timer.Tick += async (sender, e) =>
            {
                Window window = Application.Current.Windows.OfType<Window>().FirstOrDefault(i => i.IsVisible && i != Application.Current.MainWindow && !answered.Contains(i));
                Func<Task> answer = window == null ? null : answerTo(window);
                if (answer != null)
                {
                    answered.Add(window);
                    await answer();
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Once a window shows a view of the type, the cashier's answer to it (once).
        /// </summary>
        private static void Answer<TView>(Action<TView> answer) where TView : FrameworkElement
        {
            var timer = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromMilliseconds(200) };
            timer.Tick += (sender, e) =>
            {
                foreach (Window window in Application.Current.Windows.OfType<Window>().Where(i => i.IsVisible && i != Application.Current.MainWindow))
                {
                    if (Find<TView>(window) is TView view && view.IsLoaded)
                    {
                        timer.Stop();
                        Trace("dialog " + typeof(TView).Name);
                        try
                        {
                            answer(view);
                        }
                        catch (Exception exception)
                        {
                            Errors.Add(exception.ToString());
                            window.Close();
                        }
                        return;
                    }
                }
            };
            timer.Start();
        }
    }
}
