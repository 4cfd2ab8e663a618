/*
 * Drives keyboard focus for a denomination grid bound to a DenominationViewModel. On load, the
 * first denomination is selected and focus goes into that row's first TextBox. Each selection
 * change refreshes the grid and re-focuses the quantity box. A Shift+Tab press sets a shared flag
 * that stops this forward re-focus, then steps back one row.
 */
using Evvevo.POS.Platform.Session.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.Session.View
{
    /// <summary>
    /// Interaction logic for DenominationView.xaml
    /// </summary>
    public partial class DenominationView : UserControl
    {
        /// <summary>
        /// DenominationView
        /// </summary>
        /// <param name="denominationViewModel"></param>
        public DenominationView(DenominationViewModel denominationViewModel)
        {
            DataContext = denominationViewModel;
            InitializeComponent();
            // PreviewKeyDown tunnels down from the control, so Shift+Tab is seen here before the
            // focused cell can handle it.
            PreviewKeyDown += CloseOnEscape;
        }

        /// <summary>
        /// This flag is set by CloseOnEscape and read by SetFocusOnQuantity. It is reset on every
        /// key press, so it only blocks forward re-focus while a Shift+Tab is being handled.
        /// </summary>
        bool isShiftTab = false;

        #region Event Functions

        private void CashInHandTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // A read-only view model leaves focus untouched.
            if ((DataContext != null) && (DataContext as DenominationViewModel) is DenominationViewModel denominationViewModel && denominationViewModel.IsReadOnly)
                return;

            Focusable = true;
            Keyboard.Focus(this);
            CashInHandTextBox.Focus();
            // When the toggle is checked, focus ends on the toggle rather than the text box.
            if (DenominationToggle.IsChecked.Value)
            {
                DenominationToggle.Focus();
            }
        }

        #endregion

        #region Methods

        public void SetFocusOnGrid()
        {
            if (DenominationGrid.ItemsSource != null && DenominationGrid.Items.Count > 0)
            {
                // Any index of 0 or less, including -1 for no selection, maps to row 0. For
                // example, SelectedIndex 3 stays 3.
                int itemIndex = DenominationGrid.SelectedIndex > 0 ? DenominationGrid.SelectedIndex : 0;
                DenominationGrid.ScrollIntoView(DenominationGrid.Items.GetItemAt(itemIndex));
                DenominationGrid.SelectionMode = DataGridSelectionMode.Single;
                DenominationGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
                DenominationGrid.SelectedIndex = itemIndex;

                // The row container is null if that row has not been generated. In that case the
                // row is selected but not focused.
                if (DenominationGrid.ItemContainerGenerator.ContainerFromIndex(itemIndex) is DataGridRow row)
                {
                    row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            isShiftTab = false;
           // Only Shift+Tab is acted on. The key is not marked handled, so default tab navigation
           // still runs afterwards.
           if(e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab)
            {
                isShiftTab = true;
                SetFocusOnPreviousGrid(true);
            }
        }

        private void DenominationGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            SetFocusOnQuantity();
        }
        
        private void SetFocusOnQuantity()
        {
            if (!isShiftTab)
            {
                // Items.Refresh regenerates rows and can drop the selection, so the item is saved
                // and restored first.
                object SelectedItem = DenominationGrid.SelectedItem;
                DenominationGrid.Items.Refresh();
                DenominationGrid.SelectedItem = SelectedItem;

                var container = DenominationGrid.ItemContainerGenerator.ContainerFromItem(DenominationGrid.SelectedItem) as DataGridRow;
                
                if(container != null)
                {
                    var firstNonReadAndNoneDisabledCell = GetVisualChild<TextBox>(container);
                    firstNonReadAndNoneDisabledCell?.Focus();
                }
            }
        }

        private void SetFocusOnPreviousGrid(bool isShiftTab = true)
        {
            DenominationGrid.Items.Refresh();

            // With SelectedIndex 2 the selection moves to row 1. At row 0, or with no selection,
            // nothing changes.
            if (DenominationGrid.SelectedIndex > 0)
            {
                DenominationGrid.SelectedIndex -= 1;

                var container = DenominationGrid.ItemContainerGenerator.ContainerFromIndex(DenominationGrid.SelectedIndex) as DataGridRow;

                if (container != null)
                {
                    var firstNonReadAndNoneDisabledCell = GetVisualChild<TextBox>(container);
                    firstNonReadAndNoneDisabledCell?.Focus();
                    // After focusing the row's first TextBox, focus is moved one step forward from
                    // it.
                    firstNonReadAndNoneDisabledCell?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        // Helper method to retrieve a visual child of the specified type
        private static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // This is a depth-first search in child order that returns the first match, or null if
            // none is found.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;

                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }

                if (child != null)
                {
                    break;
                }
            }

            return child;
        }

        #endregion

        private void DenominationGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid senderGrid = sender as DataGrid;
            if (DataContext != null && (DataContext as DenominationViewModel) is DenominationViewModel denominationViewModel)
            {
                // FirstOrDefault gives null when there are no masters, which clears the selection.
                denominationViewModel.SelectedDenominationMaster = denominationViewModel.DenominationMasters.FirstOrDefault();
            }
            SetFocusOnQuantity();
        }
    }
}
