/*
 * Code-behind for the shortcut help screen: ShortcutList lists the shortcut groups and
 * ShortcutDesc shows their details. The constructor registers filtered sales-view shortcuts, then
 * sets the view model and loads the XAML. A tunnelling key handler moves between groups with
 * Shift+Up/Down, wrapping at either end. Ctrl+Left focuses the current group, Enter picks the
 * focused item, and Delete or Escape clears the search. The list's own handler swallows plain
 * arrows, so the list never moves its selection by itself.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using MenuItem = System.Windows.Controls.MenuItem;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class ShortcutView : UserControl
    {
        public ShortcutView(ShortcutViewModel model)
        {
            // The shortcut bindings are added before InitializeComponent. The filter list holds
            // "exitApp" and "shortcutScreenSearch".
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model, "Evvevo.POS.Client.View.SalesView", isGlobal: false, filters: new System.Collections.Generic.List<string> { "exitApp", "shortcutScreenSearch" }));
            ShortcutViewModel = model;
            PreviewKeyDown += CloseOnEscape;
            this.DataContext = model;
            InitializeComponent();
        }

        public ShortcutViewModel ShortcutViewModel { get; set; }
        public ListBoxItem SelectedList { get; set; }

        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            // Every key is copied to the view model, modifiers and key, before any branch runs.
            ShortcutViewModel.Modifiers = e.KeyboardDevice.Modifiers;
            ShortcutViewModel.KeyPressed = e.Key; 
            // The index comes from the first selected item and is -1 when nothing is selected.
            int SelectedIndex = ShortcutList.SelectedItems.Count > 0 ? ShortcutList.Items.IndexOf(ShortcutList.SelectedItems[0]) : -1;
            int CategoryCount = ShortcutList.Items.Count;

            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Left)
            {
                var cateIndex = ShortcutList.SelectedIndex;
                // ContainerFromIndex returns null when no container has been generated for that
                // index, and the null-conditional call then skips the focus.
                SelectedList = ShortcutList.ItemContainerGenerator.ContainerFromIndex(cateIndex)
              as ListBoxItem;
                SelectedList?.Focus();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down)
            {
                // With 5 groups and index 4, 4+1<5 fails, so the selection wraps to the first
                // group through the view model. Shift+Up at index 0 wraps to the last group the
                // same way.
                if ((SelectedIndex + 1) < CategoryCount)
                {
                    ShortcutList.SelectedIndex = ShortcutList.SelectedIndex + 1;
                }
                else
                {
                    ShortcutViewModel.SelectedShortcutGroup = ShortcutViewModel?.ShortcutsDisplay.First();
                }
                ScrollToSElection();
                OnFocus();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up)
            {
                if ((SelectedIndex - 1) >= 0)
                {
                    ShortcutList.SelectedIndex = ShortcutList.SelectedIndex - 1;
                }
                else
                {
                    ShortcutViewModel.SelectedShortcutGroup = ShortcutViewModel?.ShortcutsDisplay.Last();
                }
                ScrollToSElection();
                OnFocus();
            }
            // This is a separate if, not else-if, so Enter is checked even when an arrow branch
            // above did not match.
            if (e.Key == Key.Return)
            {
                if (Keyboard.FocusedElement != null && Keyboard.FocusedElement is ListViewItem listViewItem)
                {
                    ShortcutViewModel.SelectedShortcutGroup = (CoreHelper.DataBase.Models.Shortcut)listViewItem.Content;
                    ScrollToSElection();
                    OnFocus();
                }
            }
            else if (e.Key == Key.Delete || (ShortcutViewModel.SearchlTextClearButtonVisibility == System.Windows.Visibility.Visible && e.Key == Key.Escape))
            {
                ShortcutViewModel.SearchlTextClearMethod();

            }
        }
        /// <summary>
        /// Looks up the selected group's container in ListView, not in ShortcutList, and scrolls it
        /// into view. Nothing happens when nothing is selected.
        /// </summary>
        public void ScrollToSElection()
        {
            if (ShortcutList.SelectedItems?.Count > 0)
            {
                var SelectedInd = ShortcutList.Items.IndexOf(ShortcutList?.SelectedItems[0]);
                var item = ListView?.ItemContainerGenerator?.ContainerFromItem(ShortcutList?.Items?.GetItemAt(SelectedInd)) as FrameworkElement;
                item?.BringIntoView();
            }
        }
        private void ShortcutList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ScrollToSElection();
        }
        public void OnFocus()
        {
            // Focusable is set first because Focus does nothing on an element that cannot take
            // focus.
            ShortcutDesc.Focusable = true;
            ShortcutDesc.Focus();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Focusable = true;
            Keyboard.Focus(this);
            ShortcutList.Focus();
        }

        /// <summary>
        /// Tunnelling reaches the UserControl before this list, so CloseOnEscape has already
        /// handled Shift+Up/Down before they are marked handled here. Only Ctrl+Up/Down reach the
        /// list's own navigation.
        /// </summary>
        private void ShortcutList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Up) ||
                (e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Down))
            {
                e.Handled = true;
            }
        }
    }
}
