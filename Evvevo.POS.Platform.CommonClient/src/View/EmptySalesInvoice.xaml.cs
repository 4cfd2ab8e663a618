using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for EmptySalesInvoice.xaml
    /// </summary>
    public partial class EmptySalesInvoice : UserControl
    {
        /// <summary>
        /// Placeholder view with no data context; it shows the invoice area with nothing loaded.
        /// </summary>
        public EmptySalesInvoice()
        {
            InitializeComponent();
        }
    }
}
