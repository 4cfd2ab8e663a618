/*
 * Manages selection and keyboard focus for a DataGrid of collection entries, mainly at its top and
 * bottom edges. On load, every row gets the DisableRowStyle style in the model's save-sales view.
 * Up or Shift+Tab moves focus on from the selected row. Down on the last row hands focus back
 * through the view model and clears its selection, and tabbing out past either end clears the
 * grid's selection. SetBillGridFocus lets callers select the last row or a given index and focus
 * it. Loaded, focus-loss and SetBillGridFocus catch and log their exceptions rather than
 * propagating them.
 */
#region

using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.CommonClient.ViewModel;

#endregion

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for CollectionEntrySelection.xaml
    /// </summary>
    public partial class CollectionEntrySelection
    {
        public CollectionEntrySelection()
        {
            InitializeComponent();
        }

        private void SkuViewGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var zoomEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent
            };
        }

        private void CollectionEntry_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = this.DataContext as CollectionEntryViewModel;
                // The grid has no visual children until its template is applied, so nothing is
                // done on a grid that has not been built yet.
                if (VisualTreeHelper.GetChildrenCount(this.CollectionEntryDataGrid) != 0)
                {
                    if (viewModel.Model.IsSaveSalesView && this.DataContext != null)
                    {
                        // The style comes from application-wide resources under the key
                        // DisableRowStyle and replaces the style of every row.
                        this.CollectionEntryDataGrid.RowStyle = (Style)Application.Current.Resources["DisableRowStyle"];
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is wrapped as an application view error and logged with the
                // current method, not rethrown to WPF.
                InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.View, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        private void CollectionEntry_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(this.CollectionEntryDataGrid) != 0)
                {
                    // Example with 5 items: SelectedIndex 4 with Tab down, or SelectedIndex 0 with
                    // Shift as the only modifier plus Tab, means focus is leaving an edge of the
                    // grid. The first test only checks Tab, so Shift+Tab on the last row also
                    // matches.
                    if ((this.CollectionEntryDataGrid.SelectedIndex == this.CollectionEntryDataGrid.Items.Count - 1 &&
                         e.KeyboardDevice.IsKeyDown(Key.Tab)) ||
                        (this.CollectionEntryDataGrid.SelectedIndex == 0 &&
                         e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.KeyboardDevice.IsKeyDown(Key.Tab)))
                    {
                        // The grid's selection is cleared only while the view model also reports a
                        // selected sale.
                        if (this.DataContext is CollectionEntryViewModel model && model.SelectedCollectionEntrySale != null)
                        {
                            this.CollectionEntryDataGrid.SelectedItem = null;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.View, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        private void CollectionEntryDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab))
            {
                if (this.DataContext is CollectionEntryViewModel)
                {
                    CollectionEntryDataGrid.SelectionMode = DataGridSelectionMode.Single;
                    CollectionEntryDataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
                    // ContainerFromIndex gives null when no row container exists for that index,
                    // for example a virtualized row; the handler then returns. e.Handled is never
                    // set, so the grid still handles the key itself afterwards.
                    DataGridRow item = (DataGridRow)CollectionEntryDataGrid.ItemContainerGenerator.ContainerFromIndex(CollectionEntryDataGrid.SelectedIndex);

                    if (item is null)
                    {
                        return;
                    }

                    item.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            else if (e.Key == Key.Down && this.DataContext is CollectionEntryViewModel context)
            {
                // Example with 3 items: SelectedIndex 2 is the last row, so Down there calls the
                // view model's Focus(false, -1) and sets its selected sale to null.
                if (CollectionEntryDataGrid.SelectedIndex == CollectionEntryDataGrid.Items.Count - 1)
                {
                    context.Focus(false, -1);
                    context.SelectedCollectionEntrySale = null;
                }
            }

           
        }
        /// <summary>
        /// Selects the row at index and gives it keyboard focus; -1 does nothing. If the row's
        /// container is not generated, the selection still changes but focus stays where it was.
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            if (index != -1)
            {
                grid.SelectionMode = DataGridSelectionMode.Single;
                grid.SelectionUnit = DataGridSelectionUnit.FullRow;
                grid.SelectedIndex = index;

                var item = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);

                if (item != null)
                {
                    item.Focusable = true;

                    // Both the logical focus within the row's focus scope and the keyboard focus
                    // are set to the row container.
                    FocusManager.SetFocusedElement(item, item);
                    Keyboard.Focus(item);
                }
            }
        }

        /// <summary>
        /// defaultValue true selects the last row and then focuses it. Otherwise an index above -1
        /// selects that row and moves focus into it. Otherwise the current selection is refocused.
        /// </summary>
        public void SetBillGridFocus(bool defaultValue = false, int index = -1)
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(this.CollectionEntryDataGrid) != 0)
                {
                    if (defaultValue)
                    {
                        this.CollectionEntryDataGrid.SelectedIndex = this.CollectionEntryDataGrid.Items.Count - 1;
                    }
                    else if (index > -1)
                    {
                        this.CollectionEntryDataGrid.SelectedIndex = index;
                        // If the grid could not select index, SelectedIndex stays -1 and the row
                        // before it is tried: with 3 items, index 3 falls back to row 2.
                        if (this.CollectionEntryDataGrid.SelectedIndex == -1)
                        {
                            this.CollectionEntryDataGrid.SelectedIndex = index - 1;
                        }
                        if (this.CollectionEntryDataGrid.SelectedItem != null)
                        {
                            // The null check below still returns without moving focus if the row's
                            // container is not generated after scrolling.
                            this.CollectionEntryDataGrid.ScrollIntoView(this.CollectionEntryDataGrid.SelectedItem);
                        }

                        if (this.DataContext != null && this.DataContext is CollectionEntryViewModel viewModel)
                        {
                            this.CollectionEntryDataGrid.SelectionMode = DataGridSelectionMode.Single;
                            this.CollectionEntryDataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
                            DataGridRow item = (DataGridRow)this.CollectionEntryDataGrid.ItemContainerGenerator.ContainerFromIndex(this.CollectionEntryDataGrid.SelectedIndex);

                            if (item is null)
                            {
                                return;
                            }

                            item.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        // This return keeps the index branch from also running SetFocusOnGrid.
                        return;
                    }

                    // Reached when defaultValue is true, or when index is -1, with whatever row is
                    // now selected; SetFocusOnGrid ignores -1.
                    SetFocusOnGrid(this.CollectionEntryDataGrid, this.CollectionEntryDataGrid.SelectedIndex);
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.View, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
    }
}
