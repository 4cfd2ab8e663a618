/*
 * Code-behind for the cash activity grid, bound to a CashOutViewModel. It adds shortcut key
 * bindings and takes over Up/Down movement in the grid. After each move it points the print
 * shortcut's command parameter at the selected activity. It clears the selection when Tab leaves
 * past either end of the grid and selects the first activity when Tab enters with nothing
 * selected. Errors in the focus handlers are logged, not rethrown.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Session.Helpers;
using Evvevo.POS.Platform.Session.ViewModel;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.Session.View.Session
{
    /// <summary>
    /// Interaction logic for CashInView.xaml
    /// </summary>
    public partial class CashInView : UserControl
    {
        public CashInView(CashOutViewModel cashOutViewModel)
        {
            DataContext = cashOutViewModel;
            // The bindings come from the shared shortcut helper for the "openSession" entry and
            // are added before InitializeComponent. ChangeShortcutCommand later searches this same
            // InputBindings collection.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection("Evvevo.POS.Client.View.SalesView", new System.Collections.Generic.List<string>() { "openSession" }, cashOutViewModel.Content, cashOutViewModel));
            InitializeComponent();
            // Marking Up/Down as handled on key-down stops the DataGrid's built-in row movement,
            // so only the key-up handler below changes the selection.
            CashActivityDatagrid.PreviewKeyDown += (sender, e) => { if (e.Key is Key.Down || e.Key is Key.Up) e.Handled = true; };
        }

        /// <summary>
        /// This fn is used to navigate next and previous item in the datagird
        /// </summary>
        private void DataGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // The view model's SelectedCashoutActivity, not the grid's own index, decides where
            // the move starts. IndexOf returns -1 when nothing is selected.
            var viewModel = DataContext as CashOutViewModel;

            if (e.Key is Key.Down)
            {
                var currentIndex = CashActivityDatagrid.Items.IndexOf(viewModel.SelectedCashoutActivity);

                // Set very first grid item as selected item
                if (currentIndex + 1 < viewModel.CashoutHistory.Count())
                    CashActivityDatagrid.SelectedIndex += 1;
                else
                    CashActivityDatagrid.SelectedIndex = 0;

                //update cashout activity in shortcut model
                ChangeShortcutCommand(viewModel);
            }
            else if (e.Key is Key.Up)
            {
                var index = CashActivityDatagrid.Items.IndexOf(viewModel.SelectedCashoutActivity);

                // Set very first grid item as selected item
                if (index - 1 >= 0)
                    CashActivityDatagrid.SelectedIndex -= 1;
                else
                    CashActivityDatagrid.SelectedIndex = 0;

                //update cashout activity in shortcut model
                ChangeShortcutCommand(viewModel);
            }
        }

        /// <summary>
        /// This fn is used to Change the ShortcutCommand
        /// </summary>
        private void ChangeShortcutCommand(CashOutViewModel cashOutViewModel)
        {
            // Runs only when the print shortcut exists and its Key text parses into a Key value.
            // Otherwise no binding is touched.
            Shortcut printShortcut = cashOutViewModel.PrintShortcut;
            Key printKey = Key.None;
            ModifierKeys modifier = ModifierKeys.None;
            bool parse = printShortcut != null && System.Enum.TryParse(printShortcut.Key, out printKey);
            if (parse)
            {
                if (printShortcut.Shift)
                {
                    modifier |= ModifierKeys.Shift;
                }

                if (printShortcut.Ctrl)
                {
                    modifier |= ModifierKeys.Control;
                }

                if (printShortcut.Alt)
                {
                    modifier |= ModifierKeys.Alt;
                }

                // A binding matches only when both the key and the full modifier set are equal. A
                // binding with Ctrl+Shift is not updated for a shortcut that sets only Ctrl.
                foreach (KeyBinding keyBinding in this.InputBindings)
                {
                    if (keyBinding != null && keyBinding.Key == printKey && keyBinding.Modifiers == modifier)
                    {
                        // The print command then receives the activity that is selected at this
                        // moment, so this call must follow each selection change.
                        keyBinding.CommandParameter = cashOutViewModel.SelectedCashoutActivity;
                    }
                }
            }
        }

        /// <summary>
        /// This function will invoke to set the focus in the Cashout Activity Datagrid
        /// </summary>
        private void CashActivityView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // With rows present, the view model's selection is cleared so the grid opens with
            // nothing selected. Tabbing in then picks the first row through the got-focus handler.
            if (CashActivityDatagrid.Items.Count > 0)
            {
                var viewModel = DataContext as CashOutViewModel;
                viewModel.SelectedCashoutActivity = null;
            }
            else
            {
                EmptyActivity.Focus();
                // Focusable is set before Keyboard.Focus so that the placeholder can take keyboard
                // focus. A null FocusVisualStyle hides the focus rectangle.
                EmptyActivity.Focusable = true;
                EmptyActivity.FocusVisualStyle = null;
                Keyboard.Focus(EmptyActivity);
            }
        }

        /// <summary>
        /// This fn is used to deselect the cashout activity when the datagrid lost the focus
        /// </summary>
        private void CashActivityDatagrid_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // The check is skipped until the grid has visual children.
                if (VisualTreeHelper.GetChildrenCount(CashActivityDatagrid) != 0)
                {
                    // && binds tighter than ||. The selection is cleared either on Tab from the
                    // last row, or on Tab with exactly Shift held from the first row. Leaving the
                    // grid from any other row keeps the selection.
                    if (CashActivityDatagrid.SelectedIndex == (CashActivityDatagrid.Items.Count - 1)
                      && e.KeyboardDevice.IsKeyDown(Key.Tab)
                      || CashActivityDatagrid.SelectedIndex == 0
                      && (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                      && e.KeyboardDevice.IsKeyDown(Key.Tab))
                    {
                        if (DataContext is CashOutViewModel viewModel && viewModel.SelectedCashoutActivity != null)
                            viewModel.SelectedCashoutActivity = null;
                    }
                }
            }
            catch (Exception exception)
            {
                var internalException = Core.Exceptions.ExceptionHandler.Exception(
                    exception,
                    exception.Message,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    Core.Exceptions.InternalExceptionType.UIException,
                    Core.Exceptions.ErrorCode.CashoutActivityDataGridItemSelectionFailed,
                    Core.Exceptions.ExceptionType.ERROR
                );

                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// This fn is used to select the cashout activity starting from the beginning when the datagrid gets the focus
        /// </summary>
        private void CashActivityDatagrid_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(CashActivityDatagrid) != 0)
                {
                    // Only the Tab key is tested, so Shift+Tab into an unselected grid also starts
                    // at the first activity. FirstOrDefault gives null for an empty history.
                    if (CashActivityDatagrid.SelectedIndex == -1
                        && e.KeyboardDevice.IsKeyDown(Key.Tab))
                    {
                        if (DataContext is CashOutViewModel viewModel && viewModel.SelectedCashoutActivity == null)
                            viewModel.SelectedCashoutActivity = viewModel.CashoutHistory.FirstOrDefault();
                    }
                }
            }
            catch (Exception exception)
            {
                var internalException = Core.Exceptions.ExceptionHandler.Exception(
                    exception,
                    exception.Message,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    Core.Exceptions.InternalExceptionType.UIException,
                    Core.Exceptions.ErrorCode.CashoutActivityDataGridItemSelectionFailed,
                    Core.Exceptions.ExceptionType.ERROR
                );

                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
    }
}
