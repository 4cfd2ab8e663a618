/*
 * Hosts the job order loading screen, bound to the view model passed in, and moves keyboard focus
 * into the grid once it loads.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for JobOrderLoadView.xaml
    /// </summary>
    public partial class JobOrderLoadView : UserControl
    {
        public JobOrderLoadView(JobOrderLoadViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }

        private void JobOrderGrid_Loaded(object sender, RoutedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // Moving focus to the next element gives keyboard input to the grid at once.
            dataGrid.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
        }
    }
}
