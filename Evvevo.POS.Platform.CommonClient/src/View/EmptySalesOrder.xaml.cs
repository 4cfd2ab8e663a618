using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for EmptySalesOrder.xaml
    /// </summary>
    public partial class EmptySalesOrder : UserControl
    {
        /// <summary>
        /// Static placeholder for the case with no sales orders; it has no view model.
        /// </summary>
        public EmptySalesOrder()
        {
            InitializeComponent();
        }
    }
}
