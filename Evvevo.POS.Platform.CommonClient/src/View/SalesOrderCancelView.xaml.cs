/*
 * Code-behind for the order cancellation prompt. It binds the shared sales order view model and
 * puts focus in the void reason field once the control has loaded. Return runs the view model's
 * cancel step and Escape closes the dialog window.
 */
#region NameSpaces

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;

#endregion NameSpaces

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesOrderCancelView.xaml
    /// </summary>
    public partial class SalesOrderCancelView : UserControl
    {
        #region constructor

        public SalesOrderCancelView(SalesOrderViewModel salesOrderViewModel)
        {
            InitializeComponent();
            DataContext = salesOrderViewModel;
        }

        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            VoidReason.Focus();
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var salesOrderViewModel = DataContext as SalesOrderViewModel;

            // Return is not marked handled, so the key keeps routing after ProceedToCancelOrder
            // runs. Escape is marked handled, so nothing under the closed dialog reacts to the
            // same key.
            if (e.Key == Key.Return)
            {
                salesOrderViewModel.ProceedToCancelOrder();
            }
            else if (e.Key == Key.Escape)
            {
                // Closes the window held by the shared helper, so this view assumes it is shown
                // inside that dialog.
                ShowWindowHelper.DialogWindow.Close();
                e.Handled = true;
            }
        }
    }
}
