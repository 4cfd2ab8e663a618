/*
 * Job order receipt search view whose constructor only loads the XAML, leaving DataContext to its
 * parent or creator.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for JobOrderReceiptSearchView.xaml
    /// </summary>
    public partial class JobOrderReceiptSearchView : UserControl
    {
        public JobOrderReceiptSearchView()
        {
            InitializeComponent();
        }
    }
}
