/*
 * Code-behind for the grid of collection entry rows, which manages keyboard focus and row
 * selection when the user moves into or out of the grid. The view model is passed in and used as
 * the DataContext, and the handlers read it back by casting. SetBillGridFocus is the public entry
 * point used by the host view. It chooses a row and then either moves focus through the private
 * SetFocusOnGrid helper or with a focus traversal request from the chosen row. Each handler that
 * touches the grid first checks that the grid has visual children, and a handler with a try block
 * logs any exception as a warning instead of rethrowing it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Exceptions;
using System.Reflection;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.CommonClient.Helpers;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for CollectionEntrySelectionView.xaml
    /// </summary>
    public partial class CollectionEntrySelectionView : UserControl
    {
        public CollectionEntrySelectionView(CollectionEntryViewModel model)
        {
            // DataContext is assigned before InitializeComponent, so bindings declared in the XAML
            // already resolve against the view model when they are first evaluated.
            this.DataContext = model;
            InitializeComponent();
        }

        private void SkuViewGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs args = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent
            };
        }

        /// <summary>
        /// When the grid is shown inside the saved-sales view, this swaps in the application-level
        /// "DisableRowStyle" resource as the row style.
        /// </summary>
        private void CollectionEntry_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CollectionEntryViewModel model = this.DataContext as CollectionEntryViewModel;
                // A DataGrid has no visual children until its template is applied, so this skips
                // the work on a load that happens before the grid is built.
                if (VisualTreeHelper.GetChildrenCount(CollectionEntryDataGrid) != 0)
                {
                    if (model.Model.IsSaveSalesView && this.DataContext != null)
                    {
                        CollectionEntryDataGrid.RowStyle = (Style)Application.Current.Resources["DisableRowStyle"];
                    }
                }
            }
            catch (Exception excep)
            {
                InternalException exc = ExceptionHandler.Exception(excep, excep.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.SalesView, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exc, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Clears the grid selection when keyboard focus leaves it by tabbing past either end, so
        /// the grid does not keep a highlighted row once focus is elsewhere.
        /// </summary>
        private void CollectionEntry_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(CollectionEntryDataGrid) != 0)
                {

                    // Covers two exits: Tab on the last row, or Shift+Tab on the first row (index
                    // 0). With 4 rows, Tab clears the selection only when SelectedIndex is 3.
                    if ((CollectionEntryDataGrid.SelectedIndex == CollectionEntryDataGrid.Items.Count - 1 && e.KeyboardDevice.IsKeyDown(Key.Tab)) || (CollectionEntryDataGrid.SelectedIndex == 0 && e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.KeyboardDevice.IsKeyDown(Key.Tab)))
                    {
                        CollectionEntryViewModel model = this.DataContext as CollectionEntryViewModel;
                        // The selection is reset only when the view model reports a selected sale,
                        // so an empty selection is left alone.
                        if (model != null && model.SelectedCollectionEntrySale != null)
                        {
                            CollectionEntryDataGrid.SelectedItem = null;                         
                        }
                    }

                }
            }
            catch (Exception excep)
            {
                InternalException exc = ExceptionHandler.Exception(excep, excep.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.SalesView, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exc, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Handles Up and Shift+Tab by moving focus forward from the selected row's container.
        /// Handles Down on the last row by calling CurrentViewOnFocus(false, false) on the
        /// sales-to-client bridge.
        /// </summary>
        private void CollectionEntryDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab))
            {
                if (this.DataContext is CollectionEntryViewModel)
                {
                    CollectionEntryDataGrid.SelectionMode = DataGridSelectionMode.Single;
                    CollectionEntryDataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
                    // Nothing happens on the first row (index 0) or with no selection (-1).
                    if (CollectionEntryDataGrid.SelectedIndex > 0)
                    {
                        // ContainerFromIndex returns null for a row with no generated container,
                        // such as a row virtualized out of view, so the method then exits without
                        // moving focus.
                        var itemAbove = (DataGridRow)CollectionEntryDataGrid.ItemContainerGenerator.ContainerFromIndex(CollectionEntryDataGrid.SelectedIndex);
                        if (itemAbove == null)
                        {
                            return;
                        }
                        itemAbove.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                CollectionEntryViewModel model;
                if ((model = this.DataContext as CollectionEntryViewModel) != null)
                {
                    // With 6 rows, Down reaches the bridge call only when SelectedIndex is 5. The
                    // key event is not marked handled, so the grid still processes it.
                    if (CollectionEntryDataGrid.SelectedIndex == CollectionEntryDataGrid.Items.Count - 1)
                    {
                        model.Model.SalesLibraryInstance.SalesToClientBridge.CurrentViewOnFocus(false, false);
                    }
                }
            }
        }

        /// <summary>
        /// An index of -1 means no row is selected, and the method then does nothing. Otherwise it
        /// switches to single full-row selection, selects the row, and gives keyboard focus to that
        /// row's container if one has been generated.
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            if (index != -1)
            {
                grid.SelectionMode = DataGridSelectionMode.Single;
                grid.SelectionUnit = DataGridSelectionUnit.FullRow;
                grid.SelectedIndex = index;

                var itemContainer = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
                if (itemContainer != null)
                {
                    // Rows may not be focusable by default, so this is set before FocusManager and
                    // Keyboard are asked to focus the row.
                    itemContainer.Focusable = true;
                    FocusManager.SetFocusedElement(itemContainer, itemContainer);
                    Keyboard.Focus(itemContainer);
                }
            }
        }

        /// <summary>
        /// Three modes: defaultValue selects the last row; an index of 0 or more selects that row,
        /// scrolls it into view and moves focus from it, then returns; otherwise focus goes to the
        /// row that is already selected.
        /// </summary>
        public void SetBillGridFocus(bool defaultValue = false, int index = -1)
        {

            try
            {
                if (VisualTreeHelper.GetChildrenCount(CollectionEntryDataGrid) != 0)
                {
                    if (defaultValue)
                    {
                        // With 3 rows this selects index 2. With no rows, Count - 1 is -1, which
                        // leaves nothing selected, so the SetFocusOnGrid call below does nothing.
                        CollectionEntryDataGrid.SelectedIndex = CollectionEntryDataGrid.Items.Count - 1;
                    }
                    else if (index > -1)
                    {
                        CollectionEntryDataGrid.SelectedIndex = index;
                        // If no row was selected at the requested index, the previous row is tried
                        // instead. For example, index 5 when only rows 0 to 4 remain selects row
                        // 4.
                        if (CollectionEntryDataGrid.SelectedIndex == -1)
                        {
                            CollectionEntryDataGrid.SelectedIndex = index - 1;
                        }
                        // ScrollIntoView realizes the row, which gives ContainerFromIndex below a
                        // chance to return a container.
                        if (CollectionEntryDataGrid.SelectedItem != null)
                        {
                            CollectionEntryDataGrid.ScrollIntoView(CollectionEntryDataGrid.SelectedItem);
                        }
                        CollectionEntryViewModel model;
                        if (this.DataContext != null && (model = this.DataContext as CollectionEntryViewModel) != null)
                        {
                            CollectionEntryDataGrid.SelectionMode = DataGridSelectionMode.Single;
                            CollectionEntryDataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
                            var itemAbove = (DataGridRow)CollectionEntryDataGrid.ItemContainerGenerator.ContainerFromIndex(CollectionEntryDataGrid.SelectedIndex);
                            if (itemAbove == null)
                            {
                                return;
                            }
                            itemAbove.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        // The index path ends here and does not fall through to SetFocusOnGrid.
                        return;
                    }
                    SetFocusOnGrid(CollectionEntryDataGrid, CollectionEntryDataGrid.SelectedIndex);
                }
            }
            catch (Exception excep)
            {
                InternalException exc = ExceptionHandler.Exception(excep, excep.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.SalesView, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exc, MethodBase.GetCurrentMethod());
            }
        }
    }
}
