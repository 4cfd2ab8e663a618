/*
 * Code-behind for the empty search result view, which only sets the shared sales order view model
 * as data context before loading its markup.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesOrderSearchEmpty.xaml
    /// </summary>
    public partial class SalesOrderSearchEmpty : UserControl
    {
        public SalesOrderSearchEmpty(SalesOrderViewModel salesOrderViewModel)
        {
            DataContext = salesOrderViewModel;
            InitializeComponent();
        }
    }
}
