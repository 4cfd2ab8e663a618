using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.Client.View;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// The sales screen worked from the keyboard: the focus once the session is open,
    /// codes typed where the focus is, and the screen's shortcut keys (the shortcuts the client
    /// ships, bound by the screen's key bindings) pressed as the keyboard presses them.
    /// </summary>
    internal static partial class Program
    {
        /// <summary>The dialog the last key opened, if it is still open.</summary>
        private static Window keyDialog;

        /// <summary>The key state before Keys held its modifiers.</summary>
        private static byte[] releasedKeys;

        [DllImport("user32.dll")]
        private static extern bool GetKeyboardState(byte[] state);

        [DllImport("user32.dll")]
        private static extern bool SetKeyboardState(byte[] state);

        /// <summary>
        /// The sales screen loaded again as sign-in loads it (its key bindings made anew, with the
        /// tenders loaded now).
        /// </summary>
        private static async Task salesView(string argument)
        {
            await Client.MainViewModel.RegisterViewModel.LoadSalesView();
            await Idle(TimeSpan.FromSeconds(60), () => Client.Content is SalesView view && view != Screen && view.IsLoaded && !AppSettings.WebReporter.IsLoginSync);
            Screen = Client.Content as SalesView;
        }

        /// <summary>
        /// What the sales screen shows now, as Report[LABEL]: whether the Open session button is
        /// shown, the focused element, the bill's lines, the selected line, and the tender picked.
        /// </summary>
        private static Task state(string label)
        {
            var screen = Client.Content as SalesView ?? Screen;
            Report[label] = new Dictionary<string, object>
            {
                ["openSessionShown"] = ((Button)screen.FindName("OpenSessionButton")).IsVisible,
                ["focused"] = (Keyboard.FocusedElement as FrameworkElement)?.Name,
                ["lines"] = Sales.BillGridViewModel.ModelBillItem?.OrderBy(i => i.RowNo).Select(i => i.Name + " x " + i.Quantity).ToList(),
                ["selected"] = Sales.BillGridViewModel.SelectedBillItem?.Name,
                ["tender"] = Sales.PaymentViewModel?.PaymentLibraryInstance?.PaymentLibViewModel?.SelectedTenderPayment?.CustomTypeName
            };
            return Task.CompletedTask;
        }

        /// <summary>
        /// A code typed where the focus is, then Enter, all through the keyboard's input.
        /// </summary>
        private static async Task typeKeys(string code)
        {
            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, Keyboard.FocusedElement, code));
            Keys("Enter");
            await Idle(TimeSpan.FromSeconds(10), () => !Sales.BillGridViewModel.IsBindItemRunning);
        }

        /// <summary>
        /// Keys (e.g. "Ctrl+F5") pressed where the focus is; a dialog they open is kept for
        /// answer: and described in Report["key:KEYS"].
        /// </summary>
        private static async Task key(string keys)
        {
            keyDialog = await OpenDialogAsync(() => Keys(keys), TimeSpan.FromSeconds(5));
            ReleaseKeys();
            Report["key:" + keys] = keyDialog == null ? null : new Dictionary<string, object>(DialogContents(keyDialog))
            {
                ["model"] = ((keyDialog.Content as FrameworkElement)?.DataContext ?? keyDialog.DataContext)?.GetType().Name,
                ["search"] = Sales.SearchViewModel?.CurrentsmartSearch?.Name
            };
        }

        /// <summary>
        /// The dialog the last key opened answered (argument LABEL=TEXT): TEXT retyped into the box
        /// under the label, then its default button clicked; with no argument, closed as such.
        /// </summary>
        private static async Task answer(string argument)
        {
            if (keyDialog == null || !keyDialog.IsVisible)
            {
                return;
            }
            string[] parts = argument.Split('=');
            if (parts.Length > 1 && Visible<TextBlock>(keyDialog).FirstOrDefault(i => i.Text == parts[0]) is TextBlock label)
            {
                await RetypeAsync(Find<TextBox>(VisualTreeHelper.GetParent(label)), parts[1]);
            }
            await CloseDialogAsync(keyDialog, argument.Length == 0 ? null : Visible<Button>(keyDialog).FirstOrDefault(i => i.IsDefault));
        }

        /// <summary>
        /// Keys pressed as the keyboard presses them: the modifiers held down (the thread's key
        /// state, which WPF reads), the key down and up through WPF's input manager to the
        /// focused element, the modifiers released once the key is handled.
        /// </summary>
        public static void Keys(string keys)
        {
            string[] parts = keys.Split('+');
            var key = (Key)Enum.Parse(typeof(Key), parts.Last());
            var released = new byte[256];
            GetKeyboardState(released);
            var held = (byte[])released.Clone();
            // Each modifier as the left key and as the key of either side (VK_CONTROL, VK_SHIFT,
            // VK_MENU).
            foreach (string modifier in parts.Take(parts.Length - 1))
            {
                held[KeyInterop.VirtualKeyFromKey(modifier == "Ctrl" ? Key.LeftCtrl : modifier == "Shift" ? Key.LeftShift : Key.LeftAlt)] = 0x80;
                held[modifier == "Ctrl" ? 0x11 : modifier == "Shift" ? 0x10 : 0x12] = 0x80;
            }
            SetKeyboardState(held);
            releasedKeys = released;
            var source = PresentationSource.FromVisual(Application.Current.MainWindow);
            try
            {
                foreach (RoutedEvent routedEvent in new[] { Keyboard.PreviewKeyDownEvent, Keyboard.PreviewKeyUpEvent })
                {
                    InputManager.Current.ProcessInput(new KeyEventArgs(Keyboard.PrimaryDevice, source, Environment.TickCount, key) { RoutedEvent = routedEvent });
                }
            }
            finally
            {
                ReleaseKeys();
            }
        }

        /// <summary>
        /// The modifiers Keys holds released (also once a dialog the key opened is up, as the key
        /// is still being handled under it).
        /// </summary>
        private static void ReleaseKeys()
        {
            if (releasedKeys != null)
            {
                SetKeyboardState(releasedKeys);
                releasedKeys = null;
            }
        }
    }
}
