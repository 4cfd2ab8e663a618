/*
 * Indent list view whose constructor wires F5 to focus search and Shift+Down to focus the grid
 * before loading the XAML. On load it takes keyboard focus and hands it to the search view model.
 * IndentGridFocus instead selects the current grid row, scrolls to it and moves focus into it,
 * logging any failure rather than throwing.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for IndentView.xaml
    /// </summary>
    public partial class IndentView : UserControl
    {
        public IndentView(IndentViewModel model)
        {
            DataContext = model;
            // Shortcut definitions are built in code with fixed keys; only their Shortcut part
            // reaches the gesture helper.
            ShortcutEntry searchShortcutEntry = new ShortcutEntry
            {
                Id = 1,
                ClassNameSpace = "Evvevo.POS.Client.View.IndentView",
                Name = "search",
                Shortcut = new Shortcut
                {
                    ShortcutEntryId = 1,
                    Key = Key.F5.ToString()
                }
            };
            var searchGesture = ShortCutHelper.GetKeyGesture(searchShortcutEntry.Shortcut)?.Result;
            // If no gesture is produced, the binding is still added but has no key to fire on.
            KeyBinding search = new KeyBinding { Command = model.SearchViewModel?.AssignFocusCommand };
            if (searchGesture != null)
            {
                search.Gesture = searchGesture;
            }

            ShortcutEntry suggestionShortcutEntry = new ShortcutEntry
            {
                Id = 2,
                ClassNameSpace = "Evvevo.POS.Client.View.IndentView",
                Name = "SalesCart",
                Shortcut = new Shortcut
                {
                    ShortcutEntryId = 2,
                    Key = Key.Down.ToString(),
                    Shift = true
                }
            };
            KeyBinding suggestion = new KeyBinding(model.GridFocusCommand, ShortCutHelper.GetKeyGesture(suggestionShortcutEntry.Shortcut)?.Result);
            // Both bindings sit on this control, so they react only while keyboard focus is inside
            // it.
            InputBindings.Add(search);
            InputBindings.Add(suggestion);
            InitializeComponent();
        }

        public void IndentViewLoaded(object sender, RoutedEventArgs e)
        {
            OnFocus();
        }

        public void OnFocus()
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            // Keyboard focus goes to the control first; the search view model then gets its focus
            // request only when the DataContext is an IndentViewModel.
            if (DataContext != null && DataContext is IndentViewModel indentViewModel)
            {
                indentViewModel.SearchViewModel?.Focus();
            }
        }


        public void OnKeyboadFocus()
        {
            this.Focusable = true;
            Keyboard.Focus(this);
        }

        public void IndentGridFocus()
        {
            try
            {
                var grid = this.IndentViewGrid;
                this.SetFocusOnGrid(grid, grid.SelectedIndex);
            }
            catch (Exception ex)
            {
                // Failures such as an empty grid, where row 0 does not exist, are logged as UI
                // exceptions under the IndentList code instead of propagating.
                var internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.IndentList, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            grid.UpdateLayout();
            // SelectedIndex is -1 when nothing is selected, so negative values fall back to the
            // first row.
            index = index > 0 ? index : 0;
            // Scrolling realizes the row under virtualization so ContainerFromIndex can find its
            // container.
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            // Moving focus Next from the row lands on its first focusable cell.
            row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
