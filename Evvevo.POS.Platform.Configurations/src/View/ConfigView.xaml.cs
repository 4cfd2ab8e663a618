/*
 * Main configuration shell: a category list (ConfigList) beside a SelectedContent area, bound to
 * the configuration view model. Shortcut input bindings come from ShortcutBindings, and a
 * PreviewKeyDown handler on the control writes every key press to the model. Shift+Up/Down cycle
 * through categories and Ctrl+Left moves focus back into the list. Handlers on the UserControl run
 * before the list's own PreviewKeyDown during tunnelling, so the list's handler can swallow plain
 * arrows without blocking these chords. OnFocus returns keyboard focus to the selected content
 * after each category change and on load.
 */
using Evvevo.POS.Platform.Configurations.ViewModel;
using Evvevo.POS.Platform.Configurations.Helpers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Windows;
using System;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for ConfigView.xaml
    /// </summary>
    public partial class ConfigView : UserControl
    {
        public ConfigView(ConfigurationViewModel configurationViewModel)
        {
            InitializeComponent();
            DataContext = configurationViewModel;
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection(configurationViewModel, "Evvevo.POS.Client.View.SalesView"));
            // The handler is attached to PreviewKeyDown so it sees keys before child controls can
            // handle them.
            PreviewKeyDown += new KeyEventHandler(CloseOnEscape);
            OnFocus();
        }


        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            // The current modifiers and key are written to the model for every key press, before
            // any chord is checked.
            var model = this.DataContext as ConfigurationViewModel;
            model.Modifiers = e.KeyboardDevice.Modifiers;
            model.KeyPressed = e.Key;
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Left)
            {
                int index = ConfigList.SelectedIndex;
                // The container is null when no item is selected (index -1) or its container has
                // not been generated, and the null check covers both.
                ListBoxItem listBoxItem = (ListBoxItem)ConfigList.ItemContainerGenerator.ContainerFromIndex(index);
                if (listBoxItem != null)
                {
                    listBoxItem.Focus();
                }
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down)
            {
                var configurationCategoryList = model.ConfigurationCategories;
                // Selection wraps around. With 5 categories, index 4 gives 4+1<5, which is false,
                // so selection goes to 0. With no selection (-1), it goes to 0.
                if (ConfigList.SelectedIndex + 1 < configurationCategoryList.Count()) { ConfigList.SelectedIndex += 1; }
                else
                    ConfigList.SelectedIndex = 0;
                OnFocus();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up)
            {
                var configurationCategoryList = model.ConfigurationCategories;
                // Wrapping the other way: index 0 gives -1, which fails the check, so selection
                // goes to Count()-1, which is 4 for 5 categories.
                if (ConfigList.SelectedIndex - 1 >= 0) { ConfigList.SelectedIndex -= 1; }
                else
                    ConfigList.SelectedIndex = configurationCategoryList.Count() - 1;

                OnFocus();
            }
        }

        public void ConfigViewLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            OnFocus();
        }

        public void OnFocus()
        {
            // Focusable is set first so that Keyboard.Focus(this) can succeed, and focus then
            // moves on to SelectedContent.
            Focusable = true;
            Keyboard.Focus(this);
            SelectedContent.Focus();
        }

        private void ConfigList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down are swallowed unless the modifier is exactly Control, so plain or Shift
            // arrows do not change the list selection directly.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Up ||
           e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Down)
            {
                e.Handled = true;
            }
        }
    }
}
