using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for JobOrderView.xaml
    /// </summary>
    public partial class JobOrderView : UserControl
    {
        #region Constructor
        /// <summary>
        /// Constructor for this View
        /// </summary>
        /// <param name="jobOrderViewModel">Job order view model instance </param>
        public JobOrderView(JobOrderViewModel jobOrderViewModel)
        {
            // The view model is assigned before InitializeComponent so bindings find their source
            // when the markup loads.
            DataContext = jobOrderViewModel;
            InitializeComponent();
        }
        #endregion
    }
}
