/*
 * Hosts the prescription editor with a PrescriptionViewModel as data context and, when loaded,
 * gives focus to its customer search part. Enter inside a data grid moves focus to the next
 * control instead of being handled by the grid, and an editable combo box shows a warning when its
 * typed text is not one of its listed power values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for PrescriptionView.xaml
    /// </summary>
    public partial class PrescriptionView : UserControl
    {
        public PrescriptionView(PrescriptionViewModel model)
        {
            // Assigned before InitializeComponent so XAML bindings resolve against the view model
            // from the start.
            DataContext = model;
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is PrescriptionViewModel vm)
            {
                // When there is no search view model, nothing receives focus.
                vm.CustomerPrescriptionSearchViewModel?.Focus();
            }
        }
        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var datePicker = sender as DatePicker;
        }
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is UIElement element)
            {
                if (e.Key == Key.Return)
                {
                    // Marking the key handled in the preview stage stops the grid from acting on
                    // Enter itself.
                    e.Handled = true;
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus bubbles, so this runs only when focus leaves an element inside the combo
            // box, such as its text box, not when the combo box itself is the source.
            if (e.OriginalSource != sender && sender != null)
            {
                var combo = sender as ComboBox;
                if (combo is null)
                {
                    return;
                }
                // Applies only to a List<string> source and compares case-insensitively: with
                // items "+1.25" and "-0.50", typing "+1.5" shows the warning, while empty text
                // shows none; the typed text is left as entered.
                if (!string.IsNullOrEmpty(combo.Text) && combo.ItemsSource is List<string> drpPowersource && !drpPowersource.Any(i => i.Equals(combo?.Text, StringComparison.OrdinalIgnoreCase)))
                {
                    ShowWindowHelper.ShowMessage(
                        Evvevo.POS.Core.Properties.Resources.Information,
                        "The entry {" + combo.Text + "} is not present in the powers! select correct power value. ",
                        MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true, false, false);
                }
            }

        }
    }
}
