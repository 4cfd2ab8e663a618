/*
 * Code-behind that sets the given CollectionEntryViewModel as DataContext before
 * InitializeComponent, so bindings resolve on first load, and pushes keyboard focus forward once
 * the sales order grid loads.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View.CollectionEntry
{
    public partial class CollectionEntryLoadView : UserControl
    {
        public CollectionEntryLoadView(CollectionEntryViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }
        private void SalesOrderGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            // The sender is taken to be a DataGrid; focus moves to the next focusable element from
            // it.
            grid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
