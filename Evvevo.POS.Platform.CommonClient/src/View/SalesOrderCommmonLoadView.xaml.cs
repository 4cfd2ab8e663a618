/*
 * Hosts a pageable sales order grid under a search box, bound to the view model passed in. The
 * constructor can add a search shortcut that sends focus to the search view model. Keyboard
 * handlers move focus between the search box and the grid's first row. Scrolling to the bottom
 * asks the view model for another page, then puts focus on the row that was last before loading.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesOrderCommonLoadView.xaml
    /// </summary>
    public partial class SalesOrderCommonLoadView : UserControl
    {
        /// <summary>
        /// Kept as a field, but only the constructor reads it.
        /// </summary>
        private Core.Domain.Interfaces.IShortcut shortcutKey;
        public SalesOrderCommonLoadView(SalesOrderCommonLoadViewModel model)
        {
            DataContext = model;
            // The search key gesture is looked up by the name "search"; if no gesture or command
            // is found, no binding is added.
            shortcutKey = new ShortcutRepositry().GetShortcutBasedonName(model.Model.Model.SyncHelper.SyncEngine, "search");
            // The null-conditional means that when GetKeyGesture returns null, no gesture is read;
            // otherwise Result waits for the gesture synchronously.
            var searchGesture = ShortCutHelper.GetKeyGesture(shortcutKey)?.Result;
            if (model.SalesOrderSearchViewModel?.AssignFocusCommand != null && searchGesture != null)
            {
                KeyBinding key = new KeyBinding(model.SalesOrderSearchViewModel.AssignFocusCommand, searchGesture);
                InputBindings.Add(key);
            }
            InitializeComponent();
        }

        private void SalesOrderGrid_Loaded(object sender, RoutedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // Clearing the selection on load leaves no row marked until the user moves into the
            // grid.
            dataGrid.SelectedItem = null;
        }

        /// <summary>
        /// Selects the first row and gives it keyboard focus; it does nothing when the grid is
        /// missing or empty.
        /// </summary>
        public void SetFirstFocusOnGrid()
        {
            var dataGrid = SkuViewGrid;
            int selectedIndex = 0;
            if (dataGrid?.Items?.Count > 0)
            {
                selectedIndex = selectedIndex < 0 ? 0 : selectedIndex;
                // Scrolling the first item into view first lets the grid create its row, which the
                // container lookup below needs.
                dataGrid.ScrollIntoView(dataGrid.Items.GetItemAt(selectedIndex));
                dataGrid.SelectionMode = DataGridSelectionMode.Single;
                dataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
                dataGrid.SelectedIndex = selectedIndex;
                // The container can still be null if the row was not created, so focus is set only
                // when it exists.
                DataGridRow dataGridRow = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(selectedIndex);
                if (dataGridRow != null)
                {
                    dataGridRow.Focusable = true;
                    System.Windows.Input.FocusManager.SetFocusedElement(dataGridRow, dataGridRow);
                    System.Windows.Input.Keyboard.Focus(dataGridRow);
                }
            }
        }

        /// <summary>
        /// Holds focus on the grid while a page loads, then decides whether focus goes back to the
        /// search box.
        /// </summary>
        private async void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;
            var salesInvoiceViewModel = this.DataContext as SalesOrderCommonLoadViewModel;

            // Paging runs only while no page load is showing and the scroll moved down to exactly
            // the end of the scrollable height.
            if (salesInvoiceViewModel.LoadingPrevious != Visibility.Visible)
                if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight && e.VerticalChange > 0)
                {
                    // Taken before loading, so it points at the old last row. For example, with 20
                    // rows it is 19, and after more rows load, row 19 gets focus. On an empty grid
                    // it is -1 and no row is focused.
                    int lastItemIndex = SkuViewGrid.Items.Count - 1;
                    await salesInvoiceViewModel.LoadMore();
                    SkuViewGrid.Focus();
                    // UpdateLayout creates the containers for the new rows so the lookup below can
                    // find row lastItemIndex.
                    SkuViewGrid.UpdateLayout();
                    if (!(lastItemIndex < 0))
                        if (SkuViewGrid.ItemContainerGenerator.ContainerFromIndex(lastItemIndex) is FrameworkElement lastItemContainer)
                        {
                            lastItemContainer.Focus();
                        }
                }
            // Runs on every scroll event, including ones that load nothing, so focus ends back in
            // the search box unless keyboard focus is inside the grid.
            if (!SkuViewGrid.IsKeyboardFocusWithin)
                salesInvoiceViewModel.SalesOrderSearchViewModel.Focus();
        }
        /// <summary>
        /// Tab or Down from the search area moves focus to the grid's first row.
        /// </summary>
        private void JobOrderSearchView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Tab || e.Key == System.Windows.Input.Key.Down)
            {
                SetFirstFocusOnGrid();
            }
        }

        /// <summary>
        /// Up and Shift+Tab do not check other modifiers, so Shift+Up on row 0 also returns focus
        /// to the search box.
        /// </summary>
        private void SkuViewGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var dataGrid = SkuViewGrid;
            if (dataGrid.SelectedIndex == 0 && (e.Key == System.Windows.Input.Key.Up || (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Shift && e.Key == System.Windows.Input.Key.Tab)))
            {
                var model = this.DataContext as SalesOrderCommonLoadViewModel;
                model.SalesOrderSearchViewModel?.Focus();
                dataGrid.SelectedItem = null;
            }
            else if ((e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Shift && e.Key == System.Windows.Input.Key.Up) ||
                (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Shift && e.Key == System.Windows.Input.Key.Down) ||
                (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control && e.Key == System.Windows.Input.Key.Up)
                || (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control && e.Key == System.Windows.Input.Key.Down))
            {
                // Shift or Control with Up or Down is marked handled so the grid does not act on
                // those keys.
                e.Handled = true;
            }
        }
    }
}
