/*
 * Shows a SKU search box above a result grid bound to a SkuViewModel, and moves keyboard focus
 * between the two. The constructor hands the model this view through ContentView and focuses the
 * search box when the model shows it. F5 anywhere in the view also returns focus to the box. In
 * the box, Tab or Down selects and focuses a grid row; in the grid, Up or Shift+Tab on the first
 * row goes back to the box, and Shift or Control with Up or Down is swallowed. Callers can use
 * SetFirstFocusOnGrid to select a row, scroll to it and focus it.
 */
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows; 
using System.Windows.Controls;
using System.Windows.Input;
namespace Evvevo.POS.Platform.Sales.View
{ 
    public partial class SkuView : UserControl
    { 
        public SkuView(SkuViewModel model)
        {
            DataContext = model;
            model.ContentView = this;
            InitializeComponent();
            // PreviewKeyDown tunnels from the view down to the element with focus, so F5 is caught
            // here even while the grid or the box holds focus.
            this.PreviewKeyDown += MoveIntoDatagrid;
            if (model?.ShowSearchForSku == Visibility.Visible)
            {
                SetFocusOnSearch();
            }
        }

        private void SkuViewGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid SkuGrid = sender as DataGrid;
            SkuGrid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); 
        }

        /// <summary>
        /// This method sets focus to the datagrid
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            //EDGE CASE HANDLING:
            index = (index > 0) ? index : 0;
            // With nothing selected the caller passes SelectedIndex -1, and the clamp above turns
            // it into 0, so the first row is chosen.
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            // ContainerFromIndex yields null for a row that has no generated container. The
            // selection still changes, but focus stays where it was.
            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);

            if (row != null)
            {
                row.Focusable = true;
                // Focus is set in two steps: the row becomes the focused element of its own focus
                // scope, and then it takes keyboard focus.
                FocusManager.SetFocusedElement(row, row);
                Keyboard.Focus(row);
            }
           
        }
        public void MoveIntoDatagrid(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {
                SetFocusOnSearch();
            }
        }
        public void SetFirstFocusOnGrid(int index = 0)
        {
            // This returns when the grid is null, Items is null or the grid is empty, because a
            // null Count makes the lifted comparison false.
            if (!(SkuViewGrid?.Items?.Count > 0))
            {
                return;
            }
            DataGrid grid = SkuViewGrid;
            index = (index < 0) ? 0 : index;
            // The item is scrolled into view before the container lookup so that a row far down
            // the list can be on screen. If no container exists yet, the lookup below gives null
            // and the method stops once the row is selected.
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);

            if (row == null)
            {
                return;
            }
            // Focus is moved on from the row toward the next element in traversal order, rather
            // than onto the row itself.
            row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        public void SetFocusOnSearch()
        {
            TextName.Focus();
            // This keeps the selected row in view after focus has moved up to the search box.
            if (SkuViewGrid.SelectedItems != null && SkuViewGrid.SelectedItems.Count > 0)
            {
                var index = SkuViewGrid.Items.IndexOf(SkuViewGrid.SelectedItems[0]);
                SkuViewGrid.ScrollIntoView(SkuViewGrid.Items.GetItemAt(index));
                
            }
        }
        /// <summary>
        /// Preview Keydown for the grid
        /// </summary>
        private void SkuViewGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGrid currentGrid = SkuViewGrid;
            // Up or Shift+Tab on the first row has no row above it to go to, so focus returns to
            // the search box.
            if (currentGrid.SelectedIndex == 0 && 
                (e.Key == Key.Up || 
                (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab)))
            {
                TextName.Focus();
            }
            else if ((e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up) ||
              (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down) ||
              (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Up) ||
              (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Down))
            {

                // Marking these chords handled stops the grid's own handling, which would extend
                // the selection or jump to the first or last row.
                e.Handled = true;
            }
        }
       
        /// <summary>
        /// Preview Keydown for the search text box
        /// </summary>
        private void TextName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.Down)
            {
                DataGrid grid = SkuViewGrid;
                // An empty selection passes -1 here, which SetFocusOnGrid clamps to row 0.
                SetFocusOnGrid(grid, grid.SelectedIndex);
            }
        }

    }
}
