/*
 * Code-behind for a serial-number view with a search box (TextName) and a grid (SerialViewGrid).
 * The constructor registers the control as the view model's ContentView, so the view model can
 * call its public focus methods. It also loads a "search" shortcut that jumps back to the box. Key
 * handlers move focus between controls: Down or Tab goes from the box into the grid, Up or
 * Shift+Tab goes from the grid's top row back to the box, and Up or Shift+Tab in the item search
 * returns focus to the bill grid. Exceptions in FocusSearch and SetSerialViewFocus are logged, not
 * rethrown.
 */
using System;
using System.Reflection;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.Platform.SalesRetail.Helpers;
using Evvevo.POS.Platform.SalesRetail.Helper;
using Evvevo.POS.Platform.SalesRetail.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesRetail.View
{
    /// <summary>
    /// Interaction logic for SerialView.xaml
    /// </summary>
    public partial class SerialView : UserControl
    {
        /// <summary>
        /// The shortcut is read once in the constructor and compared as text against each key
        /// press.
        /// </summary>
        ShortcutKey shortcutKey;
        public SerialView(SerialViewModel model, RetailSalesMediater mainViewModel)
        {
            DataContext = model;
            model.ContentView = this;
            InitializeComponent();
            // PreviewKeyDown tunnels from this control down to the focused child, so the shortcut
            // is checked before the grid or text box handles the key.
            this.PreviewKeyDown += new KeyEventHandler(InvokeKeyEvent);
            TextName.Focus();
            shortcutKey = new ShortcutRepositry().GetShortcutKey(model.Content.Model.SyncEngine, "search");
        }
        public void InvokeKeyEvent(object sender, KeyEventArgs e)
        {
            // WPF fills SystemKey only for system keys such as Alt combinations and leaves it None
            // otherwise. For example, Alt+S matches when the stored Key is "S" and Modifiers is
            // "Alt".
            if (e.SystemKey.ToString() == shortcutKey.Key && e.KeyboardDevice.Modifiers.ToString() == shortcutKey.Modifiers)
            {
                FocusSearch();
            }
        }
        public void FocusSearch()
        {
            try
            {
                TextName.Focus();
            }
            catch (Exception ex)
            {
                // A focus failure is wrapped with code UI_SerialView_1 and logged, so the key
                // handler that called it keeps running.
                var ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Application, ErrorCode.UI_SerialView_1
                                                        , ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ie, MethodBase.GetCurrentMethod());
            }
        }
        public void SetSerialViewFocus()
        {
            try
            {
                DataGrid grid = this.SerialViewGrid;
                // A SelectedIndex of -1 is passed as is, and SetFocusOnGrid clamps it to row 0.
                SetFocusOnGrid(grid, grid.SelectedIndex);
            }
            catch (Exception ex)
            {
                var ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Application, ErrorCode.UI_SerialView_2
                                                        , ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ie, MethodBase.GetCurrentMethod());
            }
        }

        public void SetFirstFocusOnGrid(int index = 0)
        {
            DataGrid grid = this.SerialViewGrid;
            if (grid?.Items?.Count > 0)
            {
                // Only negative values are clamped, so -1 becomes 0. An index at or past Count
                // still throws from GetItemAt.
                index = index < 0 ? 0 : index;
                grid.ScrollIntoView(grid.Items.GetItemAt(index));
                grid.SelectionMode = DataGridSelectionMode.Single;
                grid.SelectionUnit = DataGridSelectionUnit.FullRow;
                grid.SelectedIndex = index;
                DataGridRow dataGridRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
                dataGridRow.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Unlike SetFirstFocusOnGrid, this does not scroll. If ContainerFromIndex returns null,
        /// selection still changes but focus stays where it was.
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            if (grid?.Items?.Count > 0)

            {
                index = index > 0 ? index : 0;
                grid.SelectionMode = DataGridSelectionMode.Single;
                grid.SelectionUnit = DataGridSelectionUnit.FullRow;
                grid.SelectedIndex = index;
                DataGridRow element = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
                if (element != null)
                {
                    // The row is made focusable so Keyboard.Focus can land on it. Focus is then
                    // set both logically within the row's focus scope and as keyboard focus.
                    element.Focusable = true;
                    FocusManager.SetFocusedElement(element, element);
                    Keyboard.Focus(element);
                }
            }
        }

        private void SerialViewGrid_Loaded(object sender, System.Windows.RoutedEventArgs e) { }
        private void ItemSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up or Shift+Tab in the item search gives focus back to the bill grid through the
            // sales view model chain. The null-conditional links stop quietly when the library or
            // its view models are absent.
            if (e.Key == Key.Up || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab))
            {
                if (DataContext != null)
                {
                    if (DataContext is SerialViewModel serialViewModel)
                    {
                        serialViewModel.Content.Model.SalesLibraryInstance?.SalesLibInstanceViewModel?.SalesViewModel?.BillGridViewModel.Focus(true);
                    }
                }
            }
        }

        private void TextName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Down or Tab from the search box lands on the selected grid row, or on row 0 when
            // nothing is selected.
            if (e.Key == Key.Down || e.Key == Key.Tab)
            {
                DataGrid grid = this.SerialViewGrid;
                SetFocusOnGrid(grid, grid.SelectedIndex);
            }
        }

        private void SerialViewGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGrid grid = this.SerialViewGrid;
            // Only on the top row (index 0) do Up or Shift+Tab leave the grid for the search box.
            // On other rows the grid handles the key itself.
            if (grid.SelectedIndex == 0 && (e.Key == Key.Up || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab)))
            {
                TextName.Focus();
            }
        }
    }
}
