using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for EmptyInvoiceView.xaml
    /// </summary>
    public partial class EmptyInvoiceView : UserControl
    {
        /// <summary>
        /// Static placeholder shown when there is no invoice; it has no view model.
        /// </summary>
        public EmptyInvoiceView()
        {
            InitializeComponent();
        }
    }
}
