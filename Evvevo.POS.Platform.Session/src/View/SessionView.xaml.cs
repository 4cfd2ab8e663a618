/*
 * Container for the session list, bound to a SessionViewModel. It adds shortcut key bindings for
 * the "sessionPrint" entry. On load and after each move it focuses itself and then its root
 * content. A PreviewKeyDown handler drives list navigation. Shift+Up/Down move the selection with
 * wrap-around, scroll it into view and refocus the view. Ctrl+Left moves focus into the selected
 * list item. Other Up/Down presses without Ctrl are swallowed.
 */
using Evvevo.POS.Platform.Session.Helpers;
using Evvevo.POS.Platform.Session.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Session.View
{
    /// <summary>
    /// Interaction logic for SessionView.xaml
    /// </summary>
    public partial class SessionView : UserControl
    {
        public SessionView(SessionViewModel sessionViewModel)
        {
            DataContext = sessionViewModel;
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection("Evvevo.POS.Client.View.SalesView", new System.Collections.Generic.List<string>() { "sessionPrint" }, sessionViewModel));
            // The handler is attached on PreviewKeyDown, so it runs before the list's own key
            // handling. Despite its name, it handles arrow keys rather than Escape.
            PreviewKeyDown += CloseOnEscape;
            InitializeComponent();
        }

        /// <summary>
        /// This function will invoked once SessionView is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SessionViewLoaded(object sender, RoutedEventArgs e)
        {
            OnFocus();
        }

        /// <summary>
        /// This function will invoke to set the focus in the container
        /// </summary>
        public void OnFocus()
        {
            // Focus goes to the control first and then to its Content, the root element of the
            // markup. Without Focusable set, Keyboard.Focus would not take effect.
            Focusable = true;
            Keyboard.Focus(this);
            Content.Focus();
        }

        /// <summary>
        /// This function handles the keyboard navigation in the session list
        /// </summary>
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            var sessionViewModel = DataContext as SessionViewModel;

            if (sessionViewModel != null && e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Left)
            {
                var selectedIndex = SessionList.SelectedIndex;
                // ContainerFromIndex returns null when no container exists for the index, for
                // example when the index is -1. The null check then leaves focus unchanged.
                var item = (ListBoxItem)SessionList.ItemContainerGenerator.ContainerFromIndex(selectedIndex);
                item?.Focus();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down)
            {
                var sessionItems = sessionViewModel.SessionItems;

                // Shift+Down wraps. With 4 sessions at index 3, 3+1 is not below 4, so the
                // selection goes to 0.
                if (SessionList.SelectedIndex + 1 < sessionItems.Count())
                    SessionList.SelectedIndex += 1;
                else
                    SessionList.SelectedIndex = 0;

                MoveScrollIntoView();
                OnFocus();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up)
            {
                var sessionItems = sessionViewModel.SessionItems;

                // Shift+Up wraps to the end. At index 0 with 4 sessions, the selection becomes 3.
                // With an empty list, Count()-1 gives -1, which means no selection.
                if (SessionList.SelectedIndex - 1 >= 0)
                    SessionList.SelectedIndex -= 1;
                else
                    SessionList.SelectedIndex = sessionItems.Count() - 1;

                MoveScrollIntoView();
                OnFocus();
            }
            else if ((e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Up)
                || (e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Down))
            {
                e.Handled = true;
            }
        }

        public void MoveScrollIntoView()
        {
            if (SessionList.SelectedItems?.Count > 0)
            {
                // Looks up the first selected item's index and fetches the item back at that index
                // before scrolling to it. With no selection, nothing scrolls.
                var index = SessionList.Items.IndexOf(SessionList.SelectedItems[0]);
                SessionList.ScrollIntoView(SessionList.Items.GetItemAt(index));
            }
        }
    }
}
