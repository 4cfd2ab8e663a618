/*
 * Code-behind for the sale selection dialog content. It installs keyboard shortcuts taken from the
 * SalesView shortcut set, closes the shared dialog window on Escape or on any bound shortcut key,
 * and focuses the selected list item once loaded.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Collections.Generic;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class SaleSelectionView : UserControl
    {
        public SaleSelectionView(SaleSelectionViewModel salesViewModel)
        {
            // DataContext is set before InitializeComponent so XAML bindings resolve against this
            // view model as the elements are created.
            DataContext = salesViewModel;
            InitializeComponent();
            PreviewKeyDown += CloseOnEscape;
            // Command names passed to GetBindingCollection to select shortcuts from the SalesView
            // shortcut set.
            var showAccountKeyCommand = new List<string> { "search", "SalesCart", "Customer", "salesReturn", "CashDrawer", "lastSaleInfo", "createNew" };
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(salesViewModel.Model.Model, "Evvevo.POS.Client.View.SalesView", true, showAccountKeyCommand));
        }

        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            // Sender is this control, because the handler is attached to its own PreviewKeyDown.
            UIElement element = (UIElement)sender;
            KeyBinding keyBind = element.InputBindings.OfType<KeyBinding>().FirstOrDefault(kb => kb.Key == e.Key && kb.Modifiers == e.KeyboardDevice.Modifiers);
            // Nothing happens when no dialog window is open. Handled is set only for Escape, so a
            // matching shortcut key closes the dialog and still goes on to its KeyBinding command.
            if (e.Key == Key.Escape || keyBind != null)
            {
                if (ShowWindowHelper.DialogWindow != null)
                {
                    ShowWindowHelper.DialogWindow.Close();
                    e.Handled = keyBind == null;
                }
            }
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The container is null if the selected item has no generated container, and the
            // null-conditional Focus call then does nothing.
            var item = (ListBoxItem)listview.ItemContainerGenerator.ContainerFromItem(listview.SelectedItem);
            item?.Focus();
            Keyboard.Focus(item);
        }
    }
}
