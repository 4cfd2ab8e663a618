using System.Windows.Controls;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for PaymentExpress.xaml
    /// </summary>
    public partial class PaymentExpress : UserControl
    {
        /// <summary>
        /// Express payment view; DataContext comes from its host.
        /// </summary>
        public PaymentExpress()
        {
            InitializeComponent();
        }
    }
}
