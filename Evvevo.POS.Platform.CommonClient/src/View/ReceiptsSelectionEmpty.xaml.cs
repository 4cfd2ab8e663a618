using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReceiptsSelectionEmpty.xaml
    /// </summary>
    public partial class ReceiptsSelectionEmpty : UserControl
    {
        /// <summary>
        /// Constructor for this View
        /// </summary>
        /// <param name="receiptsViewModel">Receipts view model instance </param>
        public ReceiptsSelectionEmpty(ReceiptsViewModel receiptsViewModel)
        {
            // Here DataContext is set after InitializeComponent, so bindings first evaluate
            // without a source and update once it is assigned.
            InitializeComponent();
            this.DataContext = receiptsViewModel;
        }
    }
}
