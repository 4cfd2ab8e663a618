using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for JobOrderStockLookup.xaml
    /// </summary>
    public partial class JobOrderStockLookup : UserControl
    {
        /// <summary>
        /// Construct the JobOrderStockLookup control and bind controls.
        /// </summary>
        /// <param name="model">This instance is of type JobOrderStockLookupViewModel</param>
        public JobOrderStockLookup(JobOrderStockLookupViewModel model)
        {
            // DataContext is set before InitializeComponent so the bindings in the markup resolve
            // against the model as soon as they are created.
            DataContext = model;
            InitializeComponent();
        }
    }
}
