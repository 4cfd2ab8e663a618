/*
 * Code-behind for choosing products to return from a sale, built around the SkuViewGrid data grid.
 * When the view model raises PropertyChanged for SaleProducts, the grid is refreshed and focus
 * moves to the selected row, or to the first row when none is selected. SetSaleReturnGridFocus
 * offers the same focusing to callers and logs any failure instead of throwing. Mouse wheel input
 * over the grid is forwarded to the enclosing ScrollViewer.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class SalesReturnSelection : UserControl
    {
        public SalesReturnSelection(SalesReturnSelectionViewModel model)
        {
            DataContext = model;
            // Subscribes to the view model's PropertyChanged; the handler refreshes the grid and
            // moves focus.
            model.PropertyChanged += Model_PropertyChanged;
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model.Model.Model, "Evvevo.POS.Client.View.SalesReturnSelection", false, (new List<string> { "salesReturnProceed" })));
            InitializeComponent();
        }

        public void SetSaleReturnGridFocus()
        {
            try
            {
                var dataGrid = this.SkuViewGrid;
                // A SelectedIndex of -1 means no selection, so the first row (index 0) is used
                // instead.
                SetFocusOnGrid(dataGrid, dataGrid.SelectedIndex < 0 ? 0 : dataGrid.SelectedIndex);
            }
            catch (Exception exception)
            {
                // The exception is wrapped as an InternalException and logged, so focusing
                // failures do not reach the caller.
                InternalException exception1 = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.Application, ErrorCode.AdditionalDataSaveError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(exception1, System.Reflection.MethodBase.GetCurrentMethod());
            }
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("SaleProducts"))
            {
                SkuViewGrid.Items.Refresh();
                // The count check keeps SetFocusOnGrid away from an empty grid, where GetItemAt
                // would throw.
                if (SkuViewGrid.Items.Count > 0)
                    SetFocusOnGrid(SkuViewGrid, SkuViewGrid.SelectedIndex < 0 ? 0 : SkuViewGrid.SelectedIndex);
            }
        }

        /// <summary>
        /// GetItemAt throws when index is out of range, so an empty grid fails here; the row
        /// container exists only once the row is realized, and focus is not moved without it.
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            // Forces single full-row selection before selecting, so setting SelectedIndex selects
            // exactly one whole row.
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            DataGridRow dataGridRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            dataGridRow?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void SkuViewGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new wheel event is raised on the named ScrollViewer so the outer panel scrolls.
            // The grid's own handling would otherwise consume the wheel.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            ScrollViewer.RaiseEvent(eventArg);
        }
    }
}
