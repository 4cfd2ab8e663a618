/*
 * Code-behind for the payment bill view, which only loads its XAML and suppresses touch boundary
 * feedback on the sale cart.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class PaymentBillView : UserControl
    {
        public PaymentBillView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handling boundary feedback keeps the window from moving when a touch pan overruns the
        /// sale cart's scroll limits.
        /// </summary>
        private void SaleCart_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
