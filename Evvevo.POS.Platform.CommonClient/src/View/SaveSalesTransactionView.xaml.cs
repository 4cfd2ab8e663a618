using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SaveSalesTransactionView.xaml
    /// Show view for sales save in Touch
    /// </summary>
    public partial class SaveSalesTransactionView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SaveSalesTransactionView"/> class.
        /// </summary>
        public SaveSalesTransactionView()
        {
            // Transaction part of the touch save screen; the constructor only loads the markup.
            InitializeComponent();
        }
    }
}
